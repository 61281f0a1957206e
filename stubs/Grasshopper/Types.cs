// Stand-in for Grasshopper's data types (Grasshopper.Kernel.Types): the goo that wraps each value
// that flows between parameters.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
  public interface IGH_Goo
  {
    string TypeName { get; }
    string TypeDescription { get; }
    bool CastTo<Q>(out Q target);
    object ScriptVariable();
  }

  public abstract class GH_Goo<T> : IGH_Goo
  {
    protected T m_value;
    protected GH_Goo() { }
    protected GH_Goo(T value) { m_value = value; }
    public virtual T Value { get => m_value; set => m_value = value; }
    public abstract string TypeName { get; }
    public abstract string TypeDescription { get; }
    public abstract bool IsValid { get; }
    public abstract IGH_Goo Duplicate();
    public abstract override string ToString();

    public virtual bool CastTo<Q>(out Q target)
    {
      if (m_value is Q q)
      {
        target = q;
        return true;
      }
      target = default(Q);
      return false;
    }

    public virtual object ScriptVariable() => m_value;
  }

  public class GH_ObjectWrapper : GH_Goo<object>
  {
    public GH_ObjectWrapper() { }
    public GH_ObjectWrapper(object value) : base(value) { }
    public override string TypeName => "Generic Data";
    public override string TypeDescription => "Any object";
    public override bool IsValid => m_value != null;
    public override IGH_Goo Duplicate() => new GH_ObjectWrapper(m_value);
    public override string ToString() => m_value == null ? "Null" : m_value.ToString();
  }

  public class GH_Point : GH_Goo<Point3d>
  {
    public GH_Point() { }
    public GH_Point(Point3d value) : base(value) { }
    public override string TypeName => "Point";
    public override string TypeDescription => "A 3D point";
    /// <summary>
    /// Always true here, even for Point3d.Unset; Grasshopper's GH_Point reports whether the wrapped
    /// point is valid.
    /// </summary>
    public override bool IsValid => true;
    public override IGH_Goo Duplicate() => new GH_Point(m_value);
    public override string ToString() => m_value.ToString();
  }

  public class GH_Integer : GH_Goo<int>
  {
    public GH_Integer() { }
    public GH_Integer(int value) : base(value) { }
    public override string TypeName => "Integer";
    public override string TypeDescription => "A whole number";
    public override bool IsValid => true;
    public override IGH_Goo Duplicate() => new GH_Integer(m_value);
    public override string ToString() => m_value.ToString();
  }

  public class GH_Mesh : GH_Goo<Mesh>
  {
    public GH_Mesh() { }
    public GH_Mesh(Mesh value) : base(value) { }
    public override string TypeName => "Mesh";
    public override string TypeDescription => "A polygon mesh";
    public override bool IsValid => m_value != null;
    /// <summary>
    /// The copy wraps the same Mesh object, whereas Grasshopper's GH_Mesh duplicates the mesh.
    /// </summary>
    public override IGH_Goo Duplicate() => new GH_Mesh(m_value);
    public override string ToString() => m_value == null ? "Null" : m_value.ToString();
  }

  public class GH_Cloud : GH_Goo<PointCloud>
  {
    public GH_Cloud() { }
    public GH_Cloud(PointCloud value) : base(value) { }
    public override string TypeName => "Cloud";
    public override string TypeDescription => "A point cloud";
    public override bool IsValid => m_value != null;
    /// <summary>
    /// The copy wraps the same PointCloud object, whereas Grasshopper's GH_Cloud duplicates the
    /// cloud.
    /// </summary>
    public override IGH_Goo Duplicate() => new GH_Cloud(m_value);
    public override string ToString() => m_value == null ? "Null" : m_value.ToString();
  }
}
