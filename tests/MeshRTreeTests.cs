/*
 * Checks the mesh edge, mesh reduce and RTree components on meshes built here: a flat grid, which
 * can be bent into a bowl, and a unit cube. RTreeCreate builds the trees, then RTreeClosestPoint
 * gets them together with search points, branch by branch; its results are compared with nearest
 * vertices and indices worked out by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using LunchBox;
using Rhino.Geometry;
using Xunit;

public class MeshRTreeTests
{
  /// <summary>
  /// Vertex (i, j) gets index j·(n+1)+i; each quad runs a, a+1, a+n+2, a+n+1, counterclockwise from
  /// +Z (n = 3: the first is 0, 1, 5, 4).
  /// </summary>
  static Mesh Grid(int n, Func<int, int, Point3d> at = null)
  {
    var m = new Mesh();
    for (int j = 0; j <= n; j++)
      for (int i = 0; i <= n; i++)
      {
        var p = at?.Invoke(i, j) ?? new Point3d(i, j, 0);
        m.Vertices.Add(p.X, p.Y, p.Z);
      }
    for (int j = 0; j < n; j++)
      for (int i = 0; i < n; i++)
      {
        int a = j * (n + 1) + i;
        m.Faces.AddFace(a, a + 1, a + n + 2, a + n + 1);
      }
    return m;
  }

  static Mesh Box()
  {
    var m = new Mesh();
    // k / 4 puts vertices 0-3 at z = 0 and 4-7 at z = 1; the bottom runs 0, 3, 2, 1, so its normal
    // (0,1,0)×(1,1,0) = (0,0,-1) points out.
    for (int k = 0; k < 8; k++) m.Vertices.Add(new[] { 0, 1, 1, 0 }[k % 4], new[] { 0, 0, 1, 1 }[k % 4], k / 4);
    foreach (var f in new[] { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 } })
      m.Faces.AddFace(f[0], f[1], f[2], f[3]);
    return m;
  }

  /// <summary>
  /// The cube's 12 edges all meet at 90°, so 45° lists each as interior and 91° none; the flat 3×3
  /// grid has no sharp edges and 12 naked ones, 3 per side, each on x or y = 0 or 3.
  /// </summary>
  [Theory]
  [InlineData("box", 45.0, 12, 0)]
  [InlineData("box", 91.0, 0, 0)]
  [InlineData("grid", 45.0, 0, 12)]
  public void MeshEdgesSplitsNakedAndSharpEdges(string kind, double angle, int interior, int naked)
  {
    var c = Host.Solve(new MeshEdgeByAngle(), kind == "box" ? Box() : Grid(3), angle);
    var inner = Host.Out(c, 0).Cast<Line>().ToList();
    var outer = Host.Out(c, 1).Cast<Line>().ToList();
    Assert.Equal(interior, inner.Count);
    Assert.Equal(naked, outer.Count);
    Assert.All(inner.Concat(outer), l => Assert.Equal(1.0, l.Length, 9));
    Assert.All(outer, l => Assert.True(l.From.X == l.To.X && l.From.X % 3 == 0 || l.From.Y == l.To.Y && l.From.Y % 3 == 0));
  }

  static Point3d Bowl(double x, double y) => new Point3d(x, y, (x * x + y * y) / 20);

  [Fact]
  public void MeshReduceKeepsBowlFacingUpUnderTarget()
  {
    // 25×25 vertices half a unit apart over -6..6: 576 quads over a 12×12 footprint.
    var input = Grid(24, (i, j) => Bowl(i / 2.0 - 6, j / 2.0 - 6));
    int inputFaces = input.Faces.Count;
    var c = Host.Solve(new MeshReduce(), input, 200);
    var m = (Mesh)Host.Out(c, 0).Single();
    Assert.Equal(inputFaces, input.Faces.Count);
    Assert.InRange(m.Faces.Count, 1, 200);
    var v = m.Vertices.ToPoint3dArray();
    // Points are compared exactly, so every kept vertex must lie on the bowl.
    Assert.All(v, p => Assert.Equal(Bowl(p.X, p.Y), p));
    double area = 0;
    for (int i = 0; i < m.Faces.Count; i++)
    {
      var f = m.Faces[i];
      var n = Vector3d.CrossProduct(v[f.B] - v[f.A], v[f.C] - v[f.A]);
      double x = (v[f.A].X + v[f.B].X + v[f.C].X) / 3, y = (v[f.A].Y + v[f.B].Y + v[f.C].Y) / 3;
      // (-x/10, -y/10, 1) is the bowl's upward normal at the face centre, from dz/dx = x/10; a
      // positive dot means the face still points up.
      Assert.True(n * new Vector3d(-x / 10, -y / 10, 1) > 0, "no face turned over");
      area += n.Z / 2;
    }
    // n.Z/2 is triangle A, B, C's area seen from above, so 144 = 12×12 holds only if the faces are
    // triangles covering the footprint once.
    Assert.Equal(144, area, 6);
  }

  static List<GH_clsRTreeHelper> Trees(params object[] geometry)
    => Host.Solve(new RTreeCreate(), geometry.ToList()).Params.Output[0].VolatileData.AllData(true).Cast<GH_clsRTreeHelper>().ToList();

  [Fact]
  public void CreateRTreeMakesOneTreePerMeshOrCloudAndPointsLast()
  {
    // Loose points go into one Points tree after the mesh and cloud trees; Grid(1) gives the mesh
    // tree 4 vertices.
    var trees = Trees(new Point3d(5, 5, 5), Grid(1), new PointCloud(new[] { new Point3d(1, 2, 3) }), new Point3d(6, 6, 6));
    Assert.Equal(new[] { enumRTreeSource.Mesh, enumRTreeSource.PointCloud, enumRTreeSource.Points }, trees.Select(t => t.Value.Source).ToArray());
    Assert.Equal(4, trees[0].Value.Points.Count);
    Assert.Equal(new[] { new Point3d(5, 5, 5), new Point3d(6, 6, 6) }, trees[2].Value.Points);
  }

  [Fact]
  public void CreateRTreeRejectsOtherItems()
  {
    var c = Host.Solve(new RTreeCreate(), new List<object> { new Point3d(1, 1, 1), 2.5 });
    Assert.Contains(c.RuntimeMessages(GH_RuntimeMessageLevel.Error), m => m.StartsWith("Unrecognized object type"));
    // One bad item leaves no tree at all, not even for the valid point.
    Assert.Empty(Host.Out(c, 0));
  }

  /// <summary>
  /// Search list i and tree list i both go to path {i}, pairing each branch of points with the tree
  /// branch on the same path.
  /// </summary>
  static RTreeClosestPoint Search(List<Point3d>[] search, List<GH_clsRTreeHelper>[] trees)
  {
    var c = new RTreeClosestPoint();
    for (int i = 0; i < search.Length; i++) c.Params.Input[0].AddVolatileDataList(new GH_Path(i), search[i]);
    for (int i = 0; i < trees.Length; i++) c.Params.Input[1].AddVolatileDataList(new GH_Path(i), trees[i]);
    c.ExpireSolution(true);
    return c;
  }

  [Fact]
  public void ClosestPointSearchesEachBranchInItsTree()
  {
    var t = Trees(Grid(2), new Point3d(10, 0, 0), new Point3d(0, 10, 0), new Point3d(-3, -3, 0));
    var c = Search(new[] { new List<Point3d> { new Point3d(0.2, 1.9, 0.5), new Point3d(1.6, 0.4, 0) }, new List<Point3d> { new Point3d(1, 8, 0) }, new List<Point3d> { new Point3d(9, 1, 0) } },
      new[] { new List<GH_clsRTreeHelper> { t[0] }, new List<GH_clsRTreeHelper> { t[1] } });
    Assert.Empty(c.RuntimeMessages(GH_RuntimeMessageLevel.Error));
    // (0.2, 1.9, 0.5) is nearest grid vertex (0, 2), index 2·3+0 = 6; (1.6, 0.4) is nearest (2,
    // 0), index 2; (1, 8) in t[1] finds (0, 10), index 1; the third branch has no tree branch and
    // is expected to use t[1], giving (10, 0), index 0.
    Assert.Equal(new object[] { new Point3d(0, 2, 0), new Point3d(2, 0, 0), new Point3d(0, 10, 0), new Point3d(10, 0, 0) }, Host.Out(c, 0));
    Assert.Equal(new object[] { 6, 2, 1, 0 }, Host.Out(c, 1));
    Assert.Equal(3, c.Params.Output[1].VolatileData.PathCount);
  }

  [Theory]
  [InlineData(0, GH_RuntimeMessageLevel.Error, "No RTree")]
  [InlineData(2, GH_RuntimeMessageLevel.Warning, "Multiple RTrees")]
  public void ClosestPointNeedsOneTreePerBranch(int count, GH_RuntimeMessageLevel level, string message)
  {
    var t = Trees(new Point3d(1, 1, 1));
    var c = Search(new[] { new List<Point3d> { Point3d.Origin } }, new[] { Enumerable.Repeat(t[0], count).ToList() });
    // No tree is an error, the same tree twice a warning; either way there is no output.
    Assert.Contains(c.RuntimeMessages(level), m => m.StartsWith(message));
    Assert.Empty(Host.Out(c, 0));
  }
}
