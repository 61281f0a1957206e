using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Ghp = Grasshopper.Kernel.Parameters;
using System.Drawing;
// In order to load the result of this wizard, you will also need to
// add the output bin/ folder of this project to the list of loaded
// folder in Grasshopper.
// You can use the _GrasshopperDeveloperSettings Rhino command for that.

namespace LunchBox
{
  /// <summary>
  /// Reduces a mesh toward a target face count through the RhinoCommon reduce routine.
  /// </summary>
  public class MeshReduce : Grasshopper.Kernel.GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public MeshReduce()
      : base("Mesh Reduce", "MshReduce",
          "Reduce mesh polygons to simplify.",
          "LunchBox", "Mesh")
    {
    }
    public override Guid ComponentGuid
    {
      get { return new Guid("{a3c33654-0db2-4aeb-8551-d7a48b763128}"); }
    }
    public override GH_Exposure Exposure => GH_Exposure.secondary;

    protected override Bitmap Internal_Icon_24x24 { get { return LunchBox.Properties.Resources.UTIL_MeshReduce; } }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddMeshParameter("Mesh", "Mesh", "A mesh to reduce.", GH_ParamAccess.item);
      // The target is a face count, defaulting to 2000.
      pManager.AddIntegerParameter("Target Size", "Size", "Reduce to desired target face count.", GH_ParamAccess.item, 2000);
      pManager.AddBooleanParameter("Distort", "Dist", "Distort the mesh after reducing.", GH_ParamAccess.item, true);
      pManager.AddNumberParameter("Accuracy", "Accuracy", "Accuracy of the new mesh. (0 = Less accurate, 10 = More accurate.", GH_ParamAccess.item, 5.0);
      pManager.AddBooleanParameter("Normalize Size", "Normalize", "Normalize the mesh after reducing.", GH_ParamAccess.item, false);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.Register_GenericParam("Reduced Mesh", "RedMsh", "The reduced mesh.");
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Mesh mesh = null;
      int count = 0;
      bool distort = true;
      // These starting values apply only if an input provides nothing; registered defaults
      // otherwise replace them.
      double accuracy = 100;
      bool normalize = true;
      if (!DA.GetData(0, ref mesh)) return;
      DA.GetData(1, ref count);
      DA.GetData(2, ref distort);
      DA.GetData(3, ref accuracy);
      DA.GetData(4, ref normalize);
      // Accuracy is rounded to the nearest integer, e.g. 5.6 becomes 6, because the reduce call
      // takes an integer level.
      // The reduction acts on a copy, so the mesh that came in is left as it was.
      mesh = mesh.DuplicateMesh();
      mesh.Reduce(count, distort, Convert.ToInt32(Math.Round(accuracy)), normalize);
      DA.SetData(0, mesh);
    }
  }
}
