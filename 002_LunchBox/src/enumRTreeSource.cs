/*
 * Lists three source kinds: point cloud, points and mesh.
 */
namespace LunchBox
{
    public enum enumRTreeSource
    {
        PointCloud,
        Points,
        Mesh
    }
}
