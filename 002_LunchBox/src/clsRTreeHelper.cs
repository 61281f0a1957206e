using System.Collections.Generic;
using Rhino.Geometry;

namespace LunchBox
{
  /// <summary>
  /// Points from a point cloud, a mesh's vertices or a list, with an RTree over them for closest-point search.
  /// </summary>
  public class clsRTreeHelper
  {
    public enumRTreeSource Source { get; }
    public List<Point3d> Points { get; }
    readonly RTree tree;

    public clsRTreeHelper(PointCloud cloud) : this(cloud.GetPoints(), enumRTreeSource.PointCloud) { }
    public clsRTreeHelper(Mesh mesh) : this(mesh.Vertices.ToPoint3dArray(), enumRTreeSource.Mesh) { }
    public clsRTreeHelper(List<Point3d> points) : this(points, enumRTreeSource.Points) { }

    clsRTreeHelper(IEnumerable<Point3d> points, enumRTreeSource source)
    {
      Source = source;
      Points = new List<Point3d>(points);
      tree = RTree.CreateFromPointArray(Points);
    }

    /// <summary>Index in Points of the point nearest to the given one, -1 where there is none.</summary>
    public int ClosestIndex(Point3d point)
    {
      int closest = -1;
      tree.Search(new Sphere(point, double.PositiveInfinity), (sender, e) =>
      {
        closest = e.Id;
        e.SearchSphere = new Sphere(point, Points[e.Id].DistanceTo(point));
      });
      return closest;
    }
  }
}
