// Stand-in for RhinoCommon's RTree (Rhino.Geometry): a tree of boxes over points, built at once.
// As in the host, the callback may shrink RTreeEventArgs.SearchSphere to close in on the nearest point.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  /// <summary>
  /// Unlike RhinoCommon, whose RTreeEventArgs has a Cancel flag that ends the search, these args
  /// have none, so a callback here cannot stop the search early.
  /// </summary>
  public class RTreeEventArgs : EventArgs
  {
    public int Id { get; internal set; }
    public Sphere SearchSphere { get; set; }
  }

  public class RTree
  {
    const int LeafSize = 8;
    Point3d min, max;
    RTree[] children;
    (Point3d p, int id)[] items;

    public static RTree CreateFromPointArray(IEnumerable<Point3d> points)
      => Build(points.Select((p, i) => (p, i)).ToArray());

    static RTree Build((Point3d p, int id)[] items)
    {
      var node = new RTree { items = items };
      if (items.Length == 0) return node;
      node.min = new Point3d(items.Min(x => x.p.X), items.Min(x => x.p.Y), items.Min(x => x.p.Z));
      node.max = new Point3d(items.Max(x => x.p.X), items.Max(x => x.p.Y), items.Max(x => x.p.Z));
      if (items.Length <= LeafSize) return node;
      var size = node.max - node.min;
      Func<Point3d, double> axis = size.X >= size.Y && size.X >= size.Z ? (p => p.X) : size.Y >= size.Z ? (Func<Point3d, double>)(p => p.Y) : (p => p.Z);
      var sorted = items.OrderBy(x => axis(x.p)).ToArray();
      int half = sorted.Length / 2;
      node.children = new[] { Build(sorted.Take(half).ToArray()), Build(sorted.Skip(half).ToArray()) };
      node.items = null;
      return node;
    }

    // Calls back for each point within the sphere; returns false where none was found.
    public bool Search(Sphere sphere, EventHandler<RTreeEventArgs> callback)
    {
      var args = new RTreeEventArgs { SearchSphere = sphere };
      bool found = false;
      Search(args, callback, ref found);
      return found;
    }

    void Search(RTreeEventArgs args, EventHandler<RTreeEventArgs> callback, ref bool found)
    {
      if (items != null && items.Length == 0) return;
      var c = args.SearchSphere.Center;
      var gap = new Vector3d(Math.Max(0, Math.Max(min.X - c.X, c.X - max.X)), Math.Max(0, Math.Max(min.Y - c.Y, c.Y - max.Y)), Math.Max(0, Math.Max(min.Z - c.Z, c.Z - max.Z)));
      if (gap.Length > args.SearchSphere.Radius) return;
      if (children != null)
      {
        foreach (var child in children) child.Search(args, callback, ref found);
        return;
      }
      foreach (var (p, id) in items)
        if (p.DistanceTo(args.SearchSphere.Center) <= args.SearchSphere.Radius)
        {
          found = true;
          args.Id = id;
          callback(this, args);
        }
    }
  }
}
