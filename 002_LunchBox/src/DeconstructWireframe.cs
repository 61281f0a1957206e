using System;
using System.Collections.Generic;
using System.Globalization;
using Grasshopper;
using Rhino.Geometry;
using System.Linq;


// In order to load the result of this wizard, you will also need to
// add the output bin/ folder of this project to the list of loaded
// folder in Grasshopper.
// You can use the _GrasshopperDeveloperSettings Rhino command for that.

namespace LunchBox
{
  /// <summary>
  /// Splits a curve network into unique end nodes and, per curve, the node indices lying on it.
  /// </summary>
  public class DeconstructWireframe : Grasshopper.Kernel.GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public DeconstructWireframe()
      : base("Deconstruct Wireframe", "DeWire",
          "Organizes a wireframe curve structure into nodes and centerlines",
          "LunchBox", "Util")
    {
    }
    public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.primary; } }

    public override Guid ComponentGuid
    {
      get { return new Guid("{c311580b-a32b-43e3-b594-e313b313fe28}"); }
    }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddCurveParameter("Curves", "Crvs", "Curve network to organize.", Grasshopper.Kernel.GH_ParamAccess.list);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.Register_GenericParam("Nodes", "Nodes", "List of nodes.");
      pManager.Register_GenericParam("Curve Definition", "CrvDef", "Definition of curve by end point index.");
    }
    protected override System.Drawing.Bitmap Internal_Icon_24x24 { get { return LunchBox.Properties.Resources.UTIL_DeconWireframe; } }
    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
      List<Curve> c = new List<Curve>();
      DA.GetDataList(0, c);
      List<Point3d> pts = new List<Point3d>();
      foreach (Curve l in c)
      {
        Point3d p1 = l.PointAtStart;
        Point3d p2 = l.PointAtEnd;
        pts.Add(p1); pts.Add(p2);
      }
      List<string> check = new List<string>();
      foreach (Point3d p in pts)
      {
        double x = p.X; double y = p.Y; double z = p.Z;
        // Invariant culture keeps the decimal separator a period, so the commas here only ever
        // separate the three coordinates.
        string text = x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture) + "," + z.ToString(CultureInfo.InvariantCulture);
        check.Add(text);
      }
      // Any exception leaves both outputs unset rather than reporting an error.
      try
      {
        //test for duplicates
        SortedDictionary<string, string> positions = new SortedDictionary<string, string>();
        for (int i = 0; i <= check.Count - 1; i++)
        {
          // Points are matched by exact text, so ends that differ by any rounding are kept as
          // separate nodes.
          bool dup = positions.ContainsKey(check[i]);
          if (dup == true)//if already currently contains string
          {
            positions[check[i]] = positions[check[i]] + "," + i;
          }
          else { positions.Add(check[i], i + ""); }
        }
        DataTree<string> line_defs = new DataTree<string>();
        for (int i = 0; i <= positions.Values.Count - 1; i++)
        {
          // Each value is the comma-joined list of endpoint indices for one unique point, so a
          // point shared by two curve ends yields e.g. "1,4" and gets two entries in its branch.
          string[] triad = positions.Values.ElementAtOrDefault(i).Split(',');
          Grasshopper.Kernel.Data.GH_Path p = new Grasshopper.Kernel.Data.GH_Path().AppendElement(i);
          foreach (string s in triad)
          {
            line_defs.Add(s, p);
          }
        }
        List<Point3d> final = new List<Point3d>();
        // Keys come out in sorted string order, so node indices follow that text order, not the
        // order of the input curves.
        foreach (string j in positions.Keys)
        {
          string[] parts = j.Split(',');
          // The key text is parsed back with the same culture it was written in, which keeps the
          // round trip exact.
          Point3d pt = new Point3d(Convert.ToDouble(parts[0], CultureInfo.InvariantCulture), Convert.ToDouble(parts[1], CultureInfo.InvariantCulture), Convert.ToDouble(parts[2], CultureInfo.InvariantCulture));
          final.Add(pt);
        }
        DataTree<double> noded_lines = new DataTree<double>();
        for (int i = 0; i <= c.Count - 1; i++)
        {
          Curve ln = c[i];
          Grasshopper.Kernel.Data.GH_Path p = new Grasshopper.Kernel.Data.GH_Path().AppendElement(i);
          for (int j = 0; j <= final.Count - 1; j++)
          {
            Point3d pt = final[j];
            double crv_pt; ln.ClosestPoint(pt, out crv_pt);
            Point3d pt_cls = ln.PointAt(crv_pt);
            // Rounding to 3 places means any node within 0.0005 of a curve is listed for it,
            // including nodes that touch the curve between its ends.
            double dst = Math.Round((pt.DistanceTo(pt_cls)), 3);
            if (dst == 0)
            {
              // Each curve's branch holds the indices into the node list of every node found on
              // it.
              noded_lines.Add(j, p);
            }
          }
        }
        DA.SetDataList(0, final);
        DA.SetDataTree(1, noded_lines);
      }
      catch (Exception) { }
    }
  }
}
