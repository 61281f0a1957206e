// Stand-in for RhinoCommon's Plane, Sphere and Box (Rhino.Geometry).
// Called members only; XAxis, YAxis and ZAxis also let the host read a plane.
using System;

namespace Rhino.Geometry
{
  [Serializable]
  public struct Plane
  {
    public Point3d Origin { get; set; }
    public Vector3d XAxis { get; set; }
    public Vector3d YAxis { get; set; }
    public Vector3d ZAxis { get; set; }

    public Plane(Point3d origin, Vector3d normal)
    {
      var z = normal;
      z.Unitize();
      // X is the world axis least aligned with the normal made square to it: +Z gives the world XY plane.
      double ax = Math.Abs(z.X), ay = Math.Abs(z.Y), az = Math.Abs(z.Z);
      var helper = ay <= ax && ay <= az ? new Vector3d(0, 1, 0) : ax <= az ? new Vector3d(1, 0, 0) : new Vector3d(0, 0, 1);
      var x = Vector3d.CrossProduct(helper, z);
      x.Unitize();
      Origin = origin;
      XAxis = x;
      YAxis = Vector3d.CrossProduct(z, x);
      ZAxis = z;
    }

    public Plane(Point3d origin, Point3d xPoint, Point3d yPoint)
    {
      Vector3d x = xPoint - origin, z = Vector3d.CrossProduct(x, yPoint - origin);
      x.Unitize();
      z.Unitize();
      Origin = origin;
      XAxis = x;
      YAxis = Vector3d.CrossProduct(z, x);
      ZAxis = z;
    }

    public Point3d ClosestPoint(Point3d testPoint) => testPoint - ZAxis * ((testPoint - Origin) * ZAxis);

    internal Point3d PointAt(double x, double y, double z) => Origin + XAxis * x + YAxis * y + ZAxis * z;
  }

  [Serializable]
  public struct Sphere
  {
    readonly Point3d center;
    readonly double radius;
    public Sphere(Point3d center, double radius) { this.center = center; this.radius = radius; }
    public Point3d Center => center;
    public double Radius => radius;

    public Point3d ClosestPoint(Point3d testPoint)
    {
      var v = testPoint - center;
      v.Unitize();
      return center + v * radius;
    }
  }

  [Serializable]
  public struct Box
  {
    readonly Plane plane;
    readonly Interval x, y, z;
    public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize) { plane = basePlane; x = xSize; y = ySize; z = zSize; }

    // Corners 0-3 go round the ring at the low z, 4-7 the ring at the high z, i + 4 above i.
    public Point3d[] GetCorners()
    {
      var c = new Point3d[8];
      for (int k = 0; k < 2; k++)
      {
        double h = k == 0 ? z.Min : z.Max;
        c[4 * k] = plane.PointAt(x.Min, y.Min, h);
        c[4 * k + 1] = plane.PointAt(x.Max, y.Min, h);
        c[4 * k + 2] = plane.PointAt(x.Max, y.Max, h);
        c[4 * k + 3] = plane.PointAt(x.Min, y.Max, h);
      }
      return c;
    }

    public Brep ToBrep()
    {
      var c = GetCorners();
      var brep = new Brep();
      foreach (var f in new[] { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 } })
        brep.AddFace(Array.ConvertAll(f, i => c[i]), 0);
      return brep;
    }
  }
}
