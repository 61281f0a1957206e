// Stand-in for RhinoCommon's Surface and NurbsSurface (Rhino.Geometry): a clamped B-spline
// surface with uniform knots. The host reads a surface through Points, its control points
// [u index, v index], and through PointAt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  [Serializable]
  public abstract class Surface : GeometryBase
  {
    public abstract Interval Domain(int direction);
    public abstract bool SetDomain(int direction, Interval domain);
    public abstract Point3d PointAt(double u, double v);

    // A Brep of one face bounded by the surface's corners (coincident corners count once).
    public Brep ToBrep()
    {
      Interval u = Domain(0), v = Domain(1);
      var brep = new Brep();
      brep.AddFace(new[] { PointAt(u.T0, v.T0), PointAt(u.T1, v.T0), PointAt(u.T1, v.T1), PointAt(u.T0, v.T1) }, 0);
      return brep;
    }
  }

  [Serializable]
  public class NurbsSurface : Surface
  {
    public Point3d[,] Points { get; }
    readonly int[] degree;
    readonly Interval[] domain;

    NurbsSurface(Point3d[,] points, int uDegree, int vDegree)
    {
      Points = points;
      degree = new[] { uDegree, vDegree };
      domain = new[] { new Interval(0, points.GetLength(0) - uDegree), new Interval(0, points.GetLength(1) - vDegree) };
    }

    // corner1 at (u min, v min), corner2 at (u max, v min), corner3 at (u max, v max), corner4 at (u min, v max).
    public static NurbsSurface CreateFromCorners(Point3d corner1, Point3d corner2, Point3d corner3, Point3d corner4) =>
      new NurbsSurface(new[,] { { corner1, corner4 }, { corner2, corner3 } }, 1, 1);

    // The points run row by row: all v for the first u, then all v for the next u.
    public static NurbsSurface CreateFromPoints(IEnumerable<Point3d> points, int uCount, int vCount, int uDegree, int vDegree)
    {
      var list = points.ToList();
      if (list.Count != uCount * vCount || uDegree < 1 || vDegree < 1 || uDegree >= uCount || vDegree >= vCount) return null;
      var grid = new Point3d[uCount, vCount];
      for (int i = 0; i < uCount; i++)
        for (int j = 0; j < vCount; j++)
          grid[i, j] = list[i * vCount + j];
      return new NurbsSurface(grid, uDegree, vDegree);
    }

    public override Interval Domain(int direction) => domain[direction];

    public override bool SetDomain(int direction, Interval domain)
    {
      if (direction < 0 || direction > 1 || !(domain.T0 < domain.T1)) return false;
      this.domain[direction] = domain;
      return true;
    }

    public override Point3d PointAt(double u, double v)
    {
      double[] bu = Basis(0, u), bv = Basis(1, v);
      var p = new Point3d();
      for (int i = 0; i < Points.GetLength(0); i++)
        for (int j = 0; j < Points.GetLength(1); j++)
          p += Points[i, j] * (bu[i] * bv[j]);
      return p;
    }

    // Cox-de Boor on the clamped knots 0,..,0,1,2,..,m,..,m (m = count - degree), t mapped from the domain onto 0..m.
    double[] Basis(int dir, double t)
    {
      int n = Points.GetLength(dir), p = degree[dir], m = n - p;
      t = Math.Max(0, Math.Min(m, domain[dir].NormalizedParameterAt(t) * m));
      Func<int, double> k = i => Math.Max(0, Math.Min(m, i - p));
      var N = new double[n + p];
      N[p + Math.Min((int)t, m - 1)] = 1;
      for (int d = 1; d <= p; d++)
        for (int i = 0; i + d < n + p; i++)
        {
          double a = k(i + d) - k(i), b = k(i + d + 1) - k(i + 1);
          N[i] = (a > 0 ? (t - k(i)) / a * N[i] : 0) + (b > 0 ? (k(i + d + 1) - t) / b * N[i + 1] : 0);
        }
      return N;
    }
  }
}
