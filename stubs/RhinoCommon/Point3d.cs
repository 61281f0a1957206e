// Stand-in for RhinoCommon's point and vector value types (Rhino.Geometry).
// Called members only; the operators and constructors also build the tests' input.
using System;

namespace Rhino.Geometry
{
  [Serializable]
  public struct Point3d : IEquatable<Point3d>
  {
    public double X, Y, Z;
    public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public static Point3d Unset => new Point3d(-1.23432101234321e+308, -1.23432101234321e+308, -1.23432101234321e+308);
    public static Point3d Origin => new Point3d(0, 0, 0);
    public double DistanceTo(Point3d other) => (this - other).Length;
    public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Point3d operator +(Point3d a, Vector3d v) => new Point3d(a.X + v.X, a.Y + v.Y, a.Z + v.Z);
    public static Point3d operator -(Point3d a, Vector3d v) => new Point3d(a.X - v.X, a.Y - v.Y, a.Z - v.Z);
    public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Point3d operator *(Point3d a, double t) => new Point3d(a.X * t, a.Y * t, a.Z * t);
    public static Point3d operator /(Point3d a, double t) => new Point3d(a.X / t, a.Y / t, a.Z / t);
    public static bool operator ==(Point3d a, Point3d b) => a.Equals(b);
    public static bool operator !=(Point3d a, Point3d b) => !a.Equals(b);
    public bool Equals(Point3d o) => X == o.X && Y == o.Y && Z == o.Z;
    public override bool Equals(object obj) => obj is Point3d p && Equals(p);
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
    public override string ToString() => FormattableString.Invariant($"{X},{Y},{Z}");
  }

  [Serializable]
  public struct Vector3d
  {
    public double X, Y, Z;
    public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
    public bool Unitize()
    {
      double l = Length;
      if (l == 0) return false;
      X /= l; Y /= l; Z /= l;
      return true;
    }
    public static Vector3d CrossProduct(Vector3d a, Vector3d b) => new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    /// <summary>
    /// A zero-length vector gives NaN in this stub, unlike RhinoCommon, which returns
    /// RhinoMath.UnsetValue.
    /// </summary>
    public static double VectorAngle(Vector3d a, Vector3d b)
    {
      double d = a.Length * b.Length;
      if (d == 0) return double.NaN;
      return Math.Acos(Math.Max(-1, Math.Min(1, (a * b) / d)));
    }
    public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
    public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
  }

  [Serializable]
  public struct Vector3f
  {
    public float X, Y, Z;
    public Vector3f(float x, float y, float z) { X = x; Y = y; Z = z; }
  }

  [Serializable]
  public struct Interval
  {
    public double T0, T1;
    public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
    public double Min => Math.Min(T0, T1);
    public double Max => Math.Max(T0, T1);
    public double Length => T1 - T0;
    public double ParameterAt(double normalized) => T0 + normalized * (T1 - T0);
    public double NormalizedParameterAt(double t) => T1 == T0 ? 0 : (t - T0) / (T1 - T0);
  }

  [Serializable]
  public struct Line
  {
    public Point3d From, To;
    public Line(Point3d from, Point3d to) { From = from; To = to; }
    public double Length => From.DistanceTo(To);
  }
}
