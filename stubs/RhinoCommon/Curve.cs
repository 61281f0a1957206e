// Stand-in for RhinoCommon's Curve and AreaMassProperties (Rhino.Geometry). A curve here is the
// polyline through its points (the callers only make degree-1 interpolated curves); its parameter
// runs 0..n-1, i at point i, as on a polyline curve. The host builds curves with CreateInterpolatedCurve.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  [Serializable]
  public class Curve : GeometryBase
  {
    readonly Point3d[] pts;
    Curve(Point3d[] points) { pts = points; }

    public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree)
    {
      if (degree != 1) throw new NotSupportedException("The stand-in interpolates degree 1 (polylines) only.");
      var p = points.ToArray();
      return p.Length < 2 ? null : new Curve(p);
    }

    public Point3d PointAtStart => pts[0];
    public Point3d PointAtEnd => pts[pts.Length - 1];

    public Point3d PointAt(double t)
    {
      int i = Math.Max(0, Math.Min(pts.Length - 2, (int)Math.Floor(t)));
      return pts[i] + (pts[i + 1] - pts[i]) * (t - i);
    }

    public bool ClosestPoint(Point3d testPoint, out double t)
    {
      t = 0;
      double best = double.MaxValue;
      for (int i = 0; i + 1 < pts.Length; i++)
      {
        var d = pts[i + 1] - pts[i];
        double l2 = d * d, s = l2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((testPoint - pts[i]) * d) / l2));
        double dist = testPoint.DistanceTo(pts[i] + d * s);
        if (dist < best) { best = dist; t = i + s; }
      }
      return true;
    }

    // The points of a closed loop lying in one plane within tolerance, without the closing point,
    // and the loop's unit normal (Newell's); null where the curve is open, encloses no area or is not planar.
    internal Point3d[] PlanarLoop(double tolerance, out Vector3d normal)
    {
      normal = new Vector3d();
      if (pts.Length < 4 || PointAtStart.DistanceTo(PointAtEnd) > tolerance) return null;
      var p = pts.Take(pts.Length - 1).ToArray();
      for (int i = 0; i < p.Length; i++)
        normal += Vector3d.CrossProduct(p[i] - p[0], p[(i + 1) % p.Length] - p[0]);
      if (!normal.Unitize()) return null;
      foreach (var q in p)
        if (Math.Abs((q - p[0]) * normal) > tolerance) return null;
      return p;
    }
  }

  [Serializable]
  public class AreaMassProperties
  {
    public Point3d Centroid { get; private set; }

    // The area centroid of a closed planar curve: the centroids of a fan of triangles, weighted by
    // their signed areas.
    public static AreaMassProperties Compute(Curve closedPlanarCurve)
    {
      var p = closedPlanarCurve.PlanarLoop(Brep.Tolerance, out Vector3d n);
      if (p == null) return null;
      double area = 0;
      var sum = new Vector3d();
      for (int i = 1; i + 1 < p.Length; i++)
      {
        double a = Vector3d.CrossProduct(p[i] - p[0], p[i + 1] - p[0]) * n;
        area += a;
        sum += ((p[0] + p[i] + p[i + 1]) / 3 - p[0]) * a;
      }
      return area == 0 ? null : new AreaMassProperties { Centroid = p[0] + sum * (1 / area) };
    }
  }
}
