/*
 * Turns text back into a single Rhino geometry object, using the JSON, XML or Binary format chosen
 * from the component menu. The format is held in _serializer. The menu handlers and Read keep it
 * in step with the checkmark flags and the on-canvas Message, and Write saves it with the
 * document. SolveInstance reads one string and either parses it as Rhino JSON directly or loads it
 * into a GH_LooseChunk. In the chunk case, it converts the byte array stored in the chunk's first
 * item into geometry.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Runtime;
using GH_IO.Serialization;
using GH_IO.Types;

namespace LunchBox.Nodes.Utility
{
    public class Deserialize : GH_Component
    {
        private List<System.Windows.Forms.ToolStripMenuItem> customMenuItems;
        /// <summary>
        /// Format name that SolveInstance branches on; the flags below only drive the menu
        /// checkmarks.
        /// </summary>
        private string _serializer = "Binary"; // default as Binary
        private bool useJSON = false;
        private bool useXML = false;
        private bool useBinary = true;

        public Deserialize() :
            base("Deserialize Geometry", "Deserialize",
                "Deserialize string (JSON, XML, or Binary) to Grasshopper geometry.",
                "LunchBox", "Serialization")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        public override Guid ComponentGuid => new Guid("{22643c83-7db2-46fd-bf0a-36801978754c}");
        protected override System.Drawing.Bitmap Internal_Icon_24x24 => Properties.Resources.DATA_DeSerialize;

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetString("Encryption", _serializer);
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // The format is saved and restored under the "Encryption" key, the same name Write
            // uses, so the two must change together.
            reader.TryGetString("Encryption", ref _serializer);
            EnableSerializer(_serializer);
            AssignMessage();
            return base.Read(reader);
        }

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            customMenuItems = new List<System.Windows.Forms.ToolStripMenuItem>();
            // Rebuilt on every menu opening, each item checked from its flag so the ticked entry
            // follows the current format.
            customMenuItems.Add(Menu_AppendItem(menu, "Binary", SetBinary, true, useBinary));
            customMenuItems.Add(Menu_AppendItem(menu, "JSON", SetJSON, true, useJSON));
            customMenuItems.Add(Menu_AppendItem(menu, "XML", SetXML, true, useXML));
        }

        private void SetJSON(object sender, EventArgs e)
        {
            _serializer = "JSON";
            EnableSerializer(_serializer);
            AssignMessage();
            ExpireSolution(true);
        }

        private void SetXML(object sender, EventArgs e)
        {
            _serializer = "XML";
            EnableSerializer(_serializer);
            AssignMessage();
            ExpireSolution(true);
        }

        private void SetBinary(object sender, EventArgs e)
        {
            _serializer = "Binary";
            EnableSerializer(_serializer);
            AssignMessage();
            ExpireSolution(true);
        }

        /// <summary>
        /// Marks exactly one format flag for a known name; an unknown name leaves the flags
        /// unchanged.
        /// </summary>
        private void EnableSerializer(string option)
        {
            if (option == "JSON")
            {
                useJSON = true;
                useXML = false;
                useBinary = false;
            }
            else if (option == "XML")
            {
                useJSON = false;
                useXML = true;
                useBinary = false;
            }
            else if (option == "Binary")
            {
                useJSON = false;
                useXML = false;
                useBinary = true;
            }
        }

        private void AssignMessage()
        {
            Message = _serializer;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Serialized Text", "Text", "Text (Binary, XNL, or JSON) to deserialize to geometry", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Geometry", "Geo", "Geometry.");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string serializedText = null;
            if (!DA.GetData(0, ref serializedText)) return;

            if (_serializer == "JSON")
            {
                // An object that is not a GeometryBase makes this cast throw.
                GeometryBase geometry = (GeometryBase)Rhino.Runtime.CommonObject.FromJSON(serializedText);
                DA.SetData(0, geometry);
            }
            else if (_serializer == "XML" || _serializer == "Binary")
            {
                GH_LooseChunk data = new GH_LooseChunk("geometry"); 
                if (_serializer == "XML")
                {
                    data.Deserialize_Xml(serializedText);
                }
                else if (_serializer == "Binary")
                {
                    // Encoding.Default turns the text back into bytes, so the text must map to the
                    // original chunk bytes under that encoding for Deserialize_Binary to read it.
                    byte[] bytes = System.Text.Encoding.Default.GetBytes(serializedText);
                    data.Deserialize_Binary(bytes);
                }

                // Only the first item of the chunk is used; the geometry is expected as its raw
                // byte array.
                GH_Item item = data.Items[0];
                byte[] geo = item._bytearray;

                // GH_Convert rebuilds the Rhino object from those bytes, typed as GeometryBase.
                GeometryBase geometry = GH_Convert.ByteArrayToCommonObject<GeometryBase>(geo);
                DA.SetData(0, geometry);
            }
            // Any other _serializer value skips both branches, leaving the output unset, but the
            // label is still refreshed.
            AssignMessage();
        }
    }
}
