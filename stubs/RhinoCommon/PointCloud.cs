// Stand-in for RhinoCommon's PointCloud (Rhino.Geometry): a set of points.
// The constructor from points also serves the tests to build input.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
  [Serializable]
  public class PointCloud : GeometryBase
  {
    readonly List<Point3d> points = new List<Point3d>();
    public PointCloud() { }
    public PointCloud(IEnumerable<Point3d> points) { this.points.AddRange(points); }
    public Point3d[] GetPoints() => points.ToArray();
  }
}
