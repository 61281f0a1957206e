// Stand-in for RhinoCommon's Mesh and MeshFace (Rhino.Geometry): vertices and faces (triangles
// and quads), face normals, topology edges, DuplicateMesh and Reduce. Vertices.Add,
// Faces.AddFace, Faces[i], Faces.Count and Vertices.ToPoint3dArray also serve the tests to build
// input and read output.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  [Serializable]
  public struct MeshFace
  {
    public int A, B, C, D;
    public MeshFace(int a, int b, int c) : this(a, b, c, c) { }
    public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
    public bool IsQuad => C != D;
  }

  [Serializable]
  public class Mesh : GeometryBase
  {
    internal List<Point3d> vertices = new List<Point3d>();
    internal List<MeshFace> faces = new List<MeshFace>();
    internal List<Vector3f> faceNormals = new List<Vector3f>();

    public MeshVertexList Vertices => new MeshVertexList(this);
    public MeshFaceList Faces => new MeshFaceList(this);
    public MeshVertexNormalList Normals => new MeshVertexNormalList(this);
    public MeshFaceNormalList FaceNormals => new MeshFaceNormalList(this);
    public MeshTopologyEdgeList TopologyEdges => new MeshTopologyEdgeList(this);

    public Mesh DuplicateMesh() => new Mesh { vertices = vertices.ToList(), faces = faces.ToList(), faceNormals = faceNormals.ToList() };

    internal static int[] Corners(MeshFace f) => f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };

    // Topology vertices: mesh vertices at the same position count as one; map gives each one's index.
    internal List<Point3d> Weld(out int[] map)
    {
      var index = new Dictionary<Point3d, int>();
      var points = new List<Point3d>();
      map = new int[vertices.Count];
      for (int i = 0; i < vertices.Count; i++)
      {
        if (!index.TryGetValue(vertices[i], out int t)) { t = points.Count; index[vertices[i]] = t; points.Add(vertices[i]); }
        map[i] = t;
      }
      return points;
    }

    static Vector3d Normal(Point3d a, Point3d b, Point3d c) => Vector3d.CrossProduct(b - a, c - a);

    // Lowers the face count to desiredPolygonCount or below by collapsing the shortest edges into
    // triangles. A boundary vertex only slides along a straight boundary into its neighbour, so the
    // outline keeps its shape. Each triangle keeps the normal it had on the input mesh, and a
    // collapse is skipped where it would flatten a triangle or turn it 90 degrees or more from that
    // normal (10 degrees without allowDistortion), so no face turns over. accuracy and
    // normalizeSize tune the host's own routine; this plain search has no use for them.
    public bool Reduce(int desiredPolygonCount, bool allowDistortion, int accuracy, bool normalizeSize)
    {
      if (faces.Count <= desiredPolygonCount) return true;
      var pts = Weld(out int[] map);
      var tris = new List<int[]>();
      var start = new Dictionary<int[], Vector3d>();
      foreach (var f in faces)
      {
        var c = Corners(f).Select(i => map[i]).ToArray();
        for (int k = 1; k + 1 < c.Length; k++)
          if (c[0] != c[k] && c[k] != c[k + 1] && c[0] != c[k + 1])
          {
            var t = new[] { c[0], c[k], c[k + 1] };
            tris.Add(t);
            start[t] = Normal(pts[t[0]], pts[t[1]], pts[t[2]]);
          }
      }
      double minCos = allowDistortion ? 1e-9 : Math.Cos(10 * Math.PI / 180);
      int live = tris.Count;
      bool collapsed = true;
      while (live > desiredPolygonCount && collapsed)
      {
        collapsed = false;
        var inc = pts.Select(p => new List<int[]>()).ToArray();
        var edgeUse = new Dictionary<(int, int), int>();
        foreach (var t in tris)
          for (int k = 0; k < 3; k++)
          {
            inc[t[k]].Add(t);
            var e = (Math.Min(t[k], t[(k + 1) % 3]), Math.Max(t[k], t[(k + 1) % 3]));
            edgeUse[e] = edgeUse.TryGetValue(e, out int n) ? n + 1 : 1;
          }
        var naked = pts.Select(p => new List<int>()).ToArray();
        var locked = new bool[pts.Count];
        foreach (var kv in edgeUse)
        {
          if (kv.Value == 1) { naked[kv.Key.Item1].Add(kv.Key.Item2); naked[kv.Key.Item2].Add(kv.Key.Item1); }
          if (kv.Value > 2) locked[kv.Key.Item1] = locked[kv.Key.Item2] = true;
        }
        var touched = new bool[pts.Count];
        foreach (var e in edgeUse.Keys.OrderBy(e => pts[e.Item1].DistanceTo(pts[e.Item2])).ToList())
        {
          if (live <= desiredPolygonCount) break;
          if (touched[e.Item1] || touched[e.Item2]) continue;
          foreach (var (u, v) in new[] { (e.Item1, e.Item2), (e.Item2, e.Item1) })
          {
            if (!CanCollapse(u, v, pts, inc, naked, locked, edgeUse[e], start, minCos)) continue;
            foreach (var t in inc[u])
            {
              foreach (int w in t) touched[w] = true;
              if (t.Contains(v)) { t[0] = -1; live--; }
              else t[Array.IndexOf(t, u)] = v;
            }
            collapsed = true;
            break;
          }
        }
        tris.RemoveAll(t => t[0] < 0);
      }
      var used = new Dictionary<int, int>();
      vertices.Clear();
      faces.Clear();
      faceNormals.Clear();
      foreach (var t in tris)
      {
        var c = t.Select(i => used.TryGetValue(i, out int n) ? n : (used[i] = AddVertex(pts[i]))).ToArray();
        faces.Add(new MeshFace(c[0], c[1], c[2]));
      }
      return faces.Count <= desiredPolygonCount;
    }

    int AddVertex(Point3d p) { vertices.Add(p); return vertices.Count - 1; }

    static bool CanCollapse(int u, int v, List<Point3d> pts, List<int[]>[] inc, List<int>[] naked, bool[] locked, int use, Dictionary<int[], Vector3d> start, double minCos)
    {
      if (locked[u]) return false;
      if (naked[u].Count > 0)
      {
        if (use != 1 || naked[u].Count != 2) return false;
        Vector3d a = pts[naked[u][0]] - pts[u], b = pts[naked[u][1]] - pts[u];
        if (Vector3d.CrossProduct(a, b).Length > 1e-9 * a.Length * b.Length || a * b >= 0) return false;
      }
      var nu = new HashSet<int>(inc[u].SelectMany(t => t));
      var nv = new HashSet<int>(inc[v].SelectMany(t => t));
      nu.IntersectWith(nv);
      if (nu.Count - 2 != use) return false;
      foreach (var t in inc[u])
      {
        if (t.Contains(v)) continue;
        var p = t.Select(i => i == u ? pts[v] : pts[i]).ToArray();
        Vector3d before = start[t], after = Normal(p[0], p[1], p[2]);
        if (after.Length <= 1e-12 * (p[1] - p[0]).Length * (p[2] - p[0]).Length) return false;
        if (before * after < minCos * before.Length * after.Length) return false;
      }
      return true;
    }

    internal void ComputeFaceNormals()
    {
      faceNormals.Clear();
      foreach (var f in faces)
      {
        Point3d a = vertices[f.A], b = vertices[f.B], c = vertices[f.C], d = vertices[f.D];
        var n = f.IsQuad ? Vector3d.CrossProduct(c - a, d - b) : Normal(a, b, c);
        n.Unitize();
        faceNormals.Add(new Vector3f((float)n.X, (float)n.Y, (float)n.Z));
      }
    }
  }
}

namespace Rhino.Geometry.Collections
{
  public class MeshVertexList
  {
    readonly Mesh mesh;
    internal MeshVertexList(Mesh m) { mesh = m; }
    public int Count => mesh.vertices.Count;
    public int Add(double x, double y, double z) { mesh.vertices.Add(new Point3d(x, y, z)); return Count - 1; }
    public Point3d[] ToPoint3dArray() => mesh.vertices.ToArray();
  }

  public class MeshFaceList
  {
    readonly Mesh mesh;
    internal MeshFaceList(Mesh m) { mesh = m; }
    public int Count => mesh.faces.Count;
    public MeshFace this[int i] => mesh.faces[i];
    public int AddFace(int a, int b, int c) { mesh.faces.Add(new MeshFace(a, b, c)); return Count - 1; }
    public int AddFace(int a, int b, int c, int d) { mesh.faces.Add(new MeshFace(a, b, c, d)); return Count - 1; }
  }

  // Only the face normals that ComputeNormals also gives are read by callers, so only those are kept.
  public class MeshVertexNormalList
  {
    readonly Mesh mesh;
    internal MeshVertexNormalList(Mesh m) { mesh = m; }
    public bool ComputeNormals() { mesh.ComputeFaceNormals(); return true; }
  }

  public class MeshFaceNormalList
  {
    readonly Mesh mesh;
    internal MeshFaceNormalList(Mesh m) { mesh = m; }
    public Vector3f this[int i] => mesh.faceNormals[i];
  }

  // Each edge between topology vertices once, with the faces that share it, in order of first use.
  public class MeshTopologyEdgeList
  {
    readonly List<Point3d> points;
    readonly List<(int, int)> ends = new List<(int, int)>();
    readonly List<List<int>> edgeFaces = new List<List<int>>();

    internal MeshTopologyEdgeList(Mesh m)
    {
      points = m.Weld(out int[] map);
      var index = new Dictionary<(int, int), int>();
      for (int f = 0; f < m.faces.Count; f++)
      {
        var c = Mesh.Corners(m.faces[f]);
        for (int k = 0; k < c.Length; k++)
        {
          int a = map[c[k]], b = map[c[(k + 1) % c.Length]];
          var key = (Math.Min(a, b), Math.Max(a, b));
          if (!index.TryGetValue(key, out int e)) { e = ends.Count; index[key] = e; ends.Add(key); edgeFaces.Add(new List<int>()); }
          if (!edgeFaces[e].Contains(f)) edgeFaces[e].Add(f);
        }
      }
    }

    public int Count => ends.Count;
    public int[] GetConnectedFaces(int i) => edgeFaces[i].ToArray();
    public Line EdgeLine(int i) => new Line(points[ends[i].Item1], points[ends[i].Item2]);
  }
}
