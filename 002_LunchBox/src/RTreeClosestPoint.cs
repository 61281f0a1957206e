/*
 * Finds, for each search point, the nearest stored point in an RTree wrapper produced elsewhere in
 * the definition, and keeps the search points' tree structure in both outputs. Each search branch
 * is paired with one RTree branch, which must hold exactly one item. The unwrapped helper's
 * ClosestIndex gives an index into its Points list, and that index drives both the point output
 * and the index output. Any branch that fails the one-item check stops the whole solve.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace LunchBox
{
  public class RTreeClosestPoint : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the RTreeClosestPoint class.
    /// </summary>
    public RTreeClosestPoint()
      : base("RTree Closest Point", "RTree CP", "Find the closest point in an RTree from search points",
          "LunchBox", "Util")
    {
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("a5287477-4326-442f-8ab3-904779ec720d"); }
    }

    public override GH_Exposure Exposure => GH_Exposure.quarternary;

    protected override Bitmap Icon => Properties.Resources.RTree_ClosestPt;

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddPointParameter("Search Points", "SPoints", "Points to search from", GH_ParamAccess.tree);
      pManager.AddGenericParameter("RTree", "RTree", "The RTree to search", GH_ParamAccess.tree);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddPointParameter("Closest Point", "CPoint", "The closest point in the RTree", GH_ParamAccess.tree);
      pManager.AddIntegerParameter("Closest Index", "Index", "The closest point index in the RTree", GH_ParamAccess.tree);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_Structure<GH_Point> searchPoints;
      GH_Structure<IGH_Goo> rTrees;

      DA.GetDataTree(0, out searchPoints);
      DA.GetDataTree(1, out rTrees);

      GH_Structure<GH_Integer> indexTree = new GH_Structure<GH_Integer>();
      GH_Structure<GH_Point> pointTree = new GH_Structure<GH_Point>();

      for (int i = 0; i < searchPoints.PathCount; i++)
      {
        GH_Path path = searchPoints.Paths[i];

        // Pairs search branch i with RTree branch i, or with the last RTree branch once i runs
        // past them; for example, with 3 search branches and 2 RTree branches, search branch 2
        // uses RTree branch 1, and a single RTree branch serves every search branch.
        List<IGH_Goo> rTree = rTrees.Branches[rTrees.PathCount <= i ? rTrees.PathCount - 1 : i];

        if (rTree.Count == 0)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No RTree has been supplied that corresponds to branch " + searchPoints.Paths[i].ToString());
          // Returning here skips both SetDataTree calls, so neither output receives anything, even
          // for branches handled earlier in the loop.
          return;
        }

        if (rTree.Count > 1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Multiple RTrees have been supplied for branch " + searchPoints.Paths[i].ToString() + ". If you want to search multiple RTrees, locate them on individual branches.");
          return;
        }

        clsRTreeHelper rt = ((GH_clsRTreeHelper)rTree[0]).Value;

        foreach (GH_Point sp in searchPoints.Branches[i])
        {
          int ci = rt.ClosestIndex(sp.Value);
          // An index of -1 falls back to the search point itself, while the index output keeps -1,
          // so both trees stay item-for-item aligned.
          pointTree.Append(new GH_Point(ci > -1 ? rt.Points[ci] : sp.Value), path);
          indexTree.Append(new GH_Integer(ci), path);
        }
      }

      DA.SetDataTree(0, pointTree);
      DA.SetDataTree(1, indexTree);
    }
  }
}
