using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace LunchBox
{
  /// <summary>
  /// Builds searchable trees: one per mesh or point cloud, plus one shared tree for all loose
  /// points.
  /// </summary>
  public class RTreeCreate : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the RTreeCreate class.
    /// </summary>
    public RTreeCreate()
      : base("Create RTree", "RTree", "Creates a searchable RTree",
          "LunchBox", "Util")
    {
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("25c345c7-9bd6-471a-974c-8fd901adf4b5"); }
    }

    public override GH_Exposure Exposure => GH_Exposure.quarternary;

    protected override Bitmap Icon => Properties.Resources.RTree_Create;

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Input geometry", "Geo", "Input geometry for creating RTree (List of Points, Mesh, or PointCloud)", GH_ParamAccess.list);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("RTree", "RTree", "The solved RTree for rapid search", GH_ParamAccess.list);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<IGH_Goo> gooInput = new List<IGH_Goo>();
      DA.GetDataList(0, gooInput);
      List<GH_clsRTreeHelper> itemsForTree = new List<GH_clsRTreeHelper>();
      List<Point3d> plainPoints = new List<Point3d>();
      for (int i = 0; i < gooInput.Count; i++)
      {
        // Inputs are dispatched by the Grasshopper type name, so only these three names are
        // accepted.
        string type = gooInput[i].TypeName;
          switch (type)
          {
            case "Point":
              gooInput[i].CastTo<Point3d>(out Point3d point);
              plainPoints.Add(point);
              // Loose points are gathered here and turned into one tree after the loop.
              continue;
            case "Cloud":
              gooInput[i].CastTo<PointCloud>(out PointCloud pc);
              itemsForTree.Add(new GH_clsRTreeHelper(new clsRTreeHelper(pc)));
              continue;
            case "Mesh":
              gooInput[i].CastTo<Mesh>(out Mesh m);
              itemsForTree.Add(new GH_clsRTreeHelper(new clsRTreeHelper(m)));
              continue;
            default:
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unrecognized object type (please supply a list of points, a mesh, or a point cloud object)");
              // One unrecognized item stops the solve with no output, even if other items were
              // valid.
              return;
          }
      }
      // The point tree is added last, so it follows all mesh and cloud trees in the output list.
      if (plainPoints.Count > 0)
        itemsForTree.Add(new GH_clsRTreeHelper(new clsRTreeHelper(plainPoints)));

      DA.SetDataList(0, itemsForTree);
    }
  }
}
