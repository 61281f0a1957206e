using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Ghp = Grasshopper.Kernel.Parameters;

// In order to load the result of this wizard, you will also need to
// add the output bin/ folder of this project to the list of loaded
// folder in Grasshopper.
// You can use the _GrasshopperDeveloperSettings Rhino command for that.

namespace LunchBox
{
  /// <summary>
  /// Returns naked edges and interior edges whose adjacent face normals differ by more than the
  /// angle threshold.
  /// </summary>
  public class MeshEdgeByAngle : GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public MeshEdgeByAngle()
      : base("Mesh Edges (with Tolerance)", "MshEdge",
          "Finds naked mesh edges and edges between faces greater than a specified angle.",
          "LunchBox", "Mesh")
    {
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("{55bd2794-8fb8-4752-9014-8ecea132a611}"); }
    }

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    protected override Bitmap Internal_Icon_24x24 { get { return LunchBox.Properties.Resources.UTIL_MeshEdges; } }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddMeshParameter("Mesh", "Mesh", "A mesh object.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Angle Threshold", "Angle", "Edges between faces that are greater than this angle will be returned.", GH_ParamAccess.item, 45.0);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.Register_GenericParam("Interior Edges", "IntEdges", "Interior edges.");
      pManager.Register_GenericParam("Naked Edges", "NakedEdges", "Naked edges.");
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Mesh mesh = null;
      double angle_thresh = 0.0;
      if (!DA.GetData(0, ref mesh)) return;
      DA.GetData(1, ref angle_thresh);
      MeshTopologyEdgeList edges = mesh.TopologyEdges;

      // Face normals are read below, so normals are computed first.
      mesh.Normals.ComputeNormals();

      List<Line> lines = new List<Line>();
      List<Line> naked_lines = new List<Line>();

      for (int i = 0; i <= edges.Count - 1; i++)
      {
        int[] ccFaces = edges.GetConnectedFaces(i);
        // Fewer than two connected faces means the edge lies on an open boundary.
        if (ccFaces.Length < 2)
        {
          var naked_line = edges.EdgeLine(i);
          naked_lines.Add(naked_line);
        }
        // Edges shared by three or more faces are neither naked nor tested for angle, so they
        // appear in no output.
        if (ccFaces.Length == 2)
        {
          Vector3f n1 = mesh.FaceNormals[ccFaces[0]];
          Vector3f n2 = mesh.FaceNormals[ccFaces[1]];
          // The radian angle is multiplied by about 180/pi, so the threshold is in degrees; e.g.
          // normals at 0.785 rad give about 45.
          double angle = Vector3d.VectorAngle(new Vector3d(n1.X, n1.Y, n1.Z), new Vector3d(n2.X, n2.Y, n2.Z)) * 57.2958;
          // The comparison is strict, so with the default 45 an edge at exactly 45 degrees is not
          // returned.
          if (angle > angle_thresh)
          {
            var line = edges.EdgeLine(i);
            lines.Add(line);
          }
        }
      }
      DA.SetDataList(0, lines);
      DA.SetDataList(1, naked_lines);
    }
  }
}
