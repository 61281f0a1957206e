/*
 * Runs the surface, solid, flatness and wireframe components through Host.Solve, which fills input
 * i from argument i, and checks their outputs against values worked out here. Surfaces are checked
 * by control grid size and by their four corners against the formula's first and last samples;
 * solids by counts and by every vertex lying on a sphere. Too few divisions or an empty domain
 * must give an error and no output, without hanging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using LunchBox;
using Rhino.Geometry;
using Xunit;

public class FormTests
{
  // divU rows of divV samples, row by row over u, from each domain's start to its end.
  static List<List<Point3d>> Samples(Interval d1, Interval d2, int divU, int divV, Func<double, double, Point3d> f) =>
    Enumerable.Range(0, divU).Select(i => Enumerable.Range(0, divV)
      .Select(j => f(d1.ParameterAt(i / (divU - 1.0)), d2.ParameterAt(j / (divV - 1.0)))).ToList()).ToList();

  static void AssertNear(Point3d expected, Point3d actual, double tol = 1e-9) => Assert.True(expected.DistanceTo(actual) <= tol, $"{expected} != {actual}");

  /// <summary>
  /// A clamped surface passes through its corner control points, so each domain corner must give
  /// the first or last sample of the first or last row.
  /// </summary>
  static void AssertCorners(object output, List<List<Point3d>> rows)
  {
    var s = Assert.IsType<NurbsSurface>(output);
    Assert.Equal(rows.Count, s.Points.GetLength(0));
    Assert.Equal(rows[0].Count, s.Points.GetLength(1));
    Interval u = s.Domain(0), v = s.Domain(1);
    AssertNear(rows[0][0], s.PointAt(u.Min, v.Min));
    AssertNear(rows.Last()[0], s.PointAt(u.Max, v.Min));
    AssertNear(rows[0].Last(), s.PointAt(u.Min, v.Max));
    AssertNear(rows.Last().Last(), s.PointAt(u.Max, v.Max));
  }

  [Fact]
  public void MobiusSurfaceRunsThroughFirstAndLastSamples()
  {
    var c = Host.Solve(new Mobius(), 4, 3, 3.0, 0.5, 2.0, null, new Interval(-2, 1));
    // The fifth input is empty and the samples run u over -π..π, so the component must pick that
    // range itself. At u = -π, v = -2, cos(u/2) = 0, so the first corner is (3·cos(-π)·2, ≈0,
    // -2·sin(-π/2)·2) = (-6, 0, 4).
    AssertCorners(Host.Out(c, 0).Single(), Samples(new Interval(-Math.PI, Math.PI), new Interval(-2, 1), 4, 3, (u, v) =>
      new Point3d((3 + v * Math.Cos(0.5 * u)) * Math.Cos(u) * 2, (3 + v * Math.Cos(0.5 * u)) * Math.Sin(u) * 2, v * Math.Sin(0.5 * u) * 2)));
  }

  [Fact]
  public void ParaboloidRunsThroughFirstAndLastSamples()
  {
    var c = Host.Solve(new Paraboloid(), 3, 5, 1.0, 2.0, 3.0, new Interval(-1, 2));
    // Here v is not given and is sampled over -4..4; at u = -1, v = -4 the formula gives (-3, -12,
    // (16/4 - 1)·3) = (-3, -12, 9).
    AssertCorners(Host.Out(c, 0).Single(), Samples(new Interval(-1, 2), new Interval(-4, 4), 3, 5, (u, v) =>
      new Point3d(u * 3, v * 3, (v * v / 4 - u * u) * 3)));
  }

  [Theory]
  [InlineData(1, 3, 2.0)]
  [InlineData(3, 0, 2.0)]
  [InlineData(3, 3, 0.0)]
  public void FormsRefuseTooFewDivisionsOrAnEmptyDomain(int divU, int divV, double length)
  {
    foreach (var form in new GH_Component[] { new Mobius(), new Paraboloid() })
    {
      // Each row breaks one thing: one u division, no v division, or the domain 1..1. The
      // 10-second wait turns a hang into a failure.
      Assert.True(Task.Run(() => Host.Solve(form, divU, divV, null, null, null, null, new Interval(1, 1 + length))).Wait(10000), "no hang");
      Assert.NotEmpty(form.RuntimeMessages(GH_RuntimeMessageLevel.Error));
      Assert.Empty(Host.Out(form, 0));
    }
  }

  // Every vertex on the sphere of the radius around the plane's origin, each used by `perVertex` faces.
  static void AssertSolid(object output, Point3d center, double radius, int faces, int corners, int vertices, int perVertex)
  {
    var b = Assert.IsType<Brep>(output);
    Assert.Equal(faces, b.Faces.Count);
    Assert.All(b.Faces, f => Assert.Equal(corners, f.Length));
    Assert.Equal(vertices, b.Vertices.Count);
    Assert.All(b.Vertices, p => Assert.Equal(radius, p.DistanceTo(center), 9));
    // Pairs more than 1 apart rule out repeated vertices; faces hold vertex indices, so the loop
    // below counts the faces meeting at each vertex.
    for (int i = 1; i < vertices; i++)
      for (int j = 0; j < i; j++) Assert.True(b.Vertices[i].DistanceTo(b.Vertices[j]) > 1);
    for (int i = 0; i < vertices; i++) Assert.Equal(perVertex, b.Faces.Count(f => f.Contains(i)));
  }

  [Fact]
  public void DodecahedronIsTwelvePentagonsOnTheSphere()
  {
    var center = new Point3d(1, 2, 3);
    var c = Host.Solve(new PlatoDodec(), new Plane(center, new Vector3d(1, 1, 1)), 7.0);
    // 20 vertices, 30 edges and 12 faces give 20 - 30 + 12 = 2, and 3 pentagons per vertex matches
    // 20·3 = 12·5.
    AssertSolid(Host.Out(c, 0).Single(), center, 7, 12, 5, 20, 3);
  }

  /// <summary>
  /// No truncation gives the full icosahedron; 1.0 leaves 8 triangles on 6 vertices, 4 at each; 1.5
  /// leaves nothing, without an error.
  /// </summary>
  [Theory]
  [InlineData(null, 20, 12, 5)]
  [InlineData(1.0, 8, 6, 4)]
  [InlineData(1.5, 0, 0, 0)]
  public void IcosahedronFollowsTruncation(double? truncation, int faces, int vertices, int perVertex)
  {
    // The plane is left empty, so the solid is expected about the world origin.
    var c = Host.Solve(new PlatoIcosa(), null, 10.0, truncation);
    var output = Host.Out(c, 0);
    Assert.Empty(c.RuntimeMessages(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error));
    if (faces == 0) Assert.Empty(output);
    else AssertSolid(output.Single(), Point3d.Origin, 10, faces, 3, vertices, perVertex);
  }

  [Fact]
  public void FlatnessCheckMeasuresAndFlattensTheFourthCorner()
  {
    Point3d a = new Point3d(0, 0, 0), b = new Point3d(2, 0, 0), c = new Point3d(2, 1, 0);
    var flat = NurbsSurface.CreateFromCorners(a, b, c, new Point3d(0, 1, 0));
    var lifted = NurbsSurface.CreateFromCorners(a, b, c, new Point3d(0, 1, 0.25));
    var comp = Host.Solve(new FlatCheck(), new List<Surface> { flat, lifted });
    // Output 2 is the fourth corner's distance: 0 for the flat surface, 0.25 for the lifted one;
    // rounding to 12 places drops float noise.
    Assert.Equal(new[] { 0, 0.25 }, Host.Out(comp, 2).Cast<double>().Select(d => Math.Round(d, 12)));
    // Each plane goes through a with a +Z normal: the plane of a, b and c.
    foreach (Plane p in Host.Out(comp, 1))
    {
      AssertNear(a, p.Origin);
      AssertNear(new Point3d(0, 0, 1), Point3d.Origin + p.ZAxis);
    }
    // Output 0 keeps the first three corners and moves the fourth back to (0, 1, 0), into that
    // plane.
    foreach (NurbsSurface s in Host.Out(comp, 0))
    {
      Interval u = s.Domain(0), v = s.Domain(1);
      AssertNear(a, s.PointAt(u.Min, v.Min));
      AssertNear(b, s.PointAt(u.Max, v.Min));
      AssertNear(c, s.PointAt(u.Max, v.Max));
      AssertNear(new Point3d(0, 1, 0), s.PointAt(u.Min, v.Max));
    }
  }

  static Curve Line(double x0, double y0, double x1, double y1) =>
    Curve.CreateInterpolatedCurve(new[] { new Point3d(x0, y0, 0), new Point3d(x1, y1, 0) }, 1);

  /// <summary>
  /// One branch per curve, in curve order, holding indices into output 0 of the nodes on that
  /// curve.
  /// </summary>
  static List<List<int>> NodesOnCurves(DeconstructWireframe c) =>
    c.Params.Output[1].VolatileData.Branches.Select(b => b.Select(g => Convert.ToInt32(g.ScriptVariable())).ToList()).ToList();

  [Fact]
  public void WireframeGivesUniqueNodesAndTheNodesOfEachCurve()
  {
    var c = Host.Solve(new DeconstructWireframe(), new List<Curve> { Line(0, 0, 1, 0), Line(1, 0, 1, 1), Line(1, 1, 0, 1), Line(0, 1, 0, 0), Line(0, 0, 1, 1) });
    // Nodes follow the sorted text of their coordinates.
    Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(0, 1, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0) }, Host.Out(c, 0).Cast<Point3d>());
    // With nodes (0,0), (0,1), (1,0), (1,1) numbered 0 to 3, the bottom edge joins 0 and 2 and the
    // diagonal 0 and 3.
    var expected = new[] { new[] { 0, 2 }, new[] { 2, 3 }, new[] { 1, 3 }, new[] { 0, 1 }, new[] { 0, 3 } };
    Assert.Equal(expected.Select(e => e.ToList()), NodesOnCurves(c));
  }

  [Theory]
  [InlineData(0.0004, true)]
  [InlineData(0.0006, false)]
  public void WireframeListsANodeWithinHalfAThousandthOfACurve(double gap, bool listed)
  {
    // The second line starts gap above the first line's midpoint, so that node lies exactly gap
    // from curve 0: 0.0004 is within half a thousandth, 0.0006 is not.
    var c = Host.Solve(new DeconstructWireframe(), new List<Curve> { Line(0, 0, 2, 0), Line(1, gap, 1, 1) });
    var nodes = Host.Out(c, 0).Cast<Point3d>().ToList();
    int t = nodes.IndexOf(new Point3d(1, gap, 0));
    Assert.Equal(listed, NodesOnCurves(c)[0].Contains(t));
    // A near node is not merged away: both ends of each line remain, four nodes in all.
    Assert.Equal(4, nodes.Count);
  }
}
