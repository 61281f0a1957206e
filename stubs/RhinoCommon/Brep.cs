// Stand-in for RhinoCommon's Brep (Rhino.Geometry): faces with straight edges over shared
// vertices (a face of a surface keeps the surface's corner outline). The host reads a Brep through
// Vertices, its distinct corners, and Faces, each face the loop of its corners' indices in Vertices.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  [Serializable]
  public class Brep : GeometryBase
  {
    // Planarity tolerance of CreatePlanarBreps, a document's usual absolute tolerance.
    internal const double Tolerance = 0.001;
    public List<Point3d> Vertices { get; } = new List<Point3d>();
    public List<int[]> Faces { get; } = new List<int[]>();

    // One planar face bounded by the curve; null where it is open or not planar.
    public static Brep[] CreatePlanarBreps(Curve inputLoop)
    {
      var loop = inputLoop.PlanarLoop(Tolerance, out _);
      if (loop == null) return null;
      var brep = new Brep();
      brep.AddFace(loop, 0);
      return new[] { brep };
    }

    // Where other shares an edge with this Brep within tolerance, its faces join this one (their
    // corners merged with this Brep's within tolerance); else nothing changes.
    public bool Join(Brep otherBrep, double tolerance, bool compact)
    {
      var mine = Edges().ToList();
      if (!otherBrep.Edges().Any(e => mine.Any(f => Same(e, f, tolerance)))) return false;
      foreach (var face in otherBrep.Faces)
        AddFace(face.Select(i => otherBrep.Vertices[i]).ToList(), tolerance);
      return true;
    }

    internal void AddFace(IList<Point3d> corners, double tolerance)
    {
      var face = new List<int>();
      foreach (var p in corners)
      {
        int k = Vertices.FindIndex(v => v.DistanceTo(p) <= tolerance);
        if (k < 0) { k = Vertices.Count; Vertices.Add(p); }
        if (face.Count == 0 || face[face.Count - 1] != k) face.Add(k);
      }
      if (face.Count > 1 && face[0] == face[face.Count - 1]) face.RemoveAt(face.Count - 1);
      Faces.Add(face.ToArray());
    }

    IEnumerable<Point3d[]> Edges() =>
      Faces.SelectMany(f => f.Select((v, i) => new[] { Vertices[v], Vertices[f[(i + 1) % f.Length]] }));

    static bool Same(Point3d[] e, Point3d[] f, double tol) =>
      e[0].DistanceTo(f[0]) <= tol && e[1].DistanceTo(f[1]) <= tol || e[0].DistanceTo(f[1]) <= tol && e[1].DistanceTo(f[0]) <= tol;
  }
}
