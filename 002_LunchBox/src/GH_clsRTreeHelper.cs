/*
 * Wraps a clsRTreeHelper as Grasshopper goo so an RTree can travel along wires. A null value makes
 * the goo invalid. Duplicate passes the same m_value into a new goo.
 */
using Grasshopper.Kernel.Types;

namespace LunchBox
{
  /// <summary>
  /// Goo that carries a clsRTreeHelper between components.
  /// </summary>
  public class GH_clsRTreeHelper : GH_Goo<clsRTreeHelper>
  {
    public GH_clsRTreeHelper() { }
    public GH_clsRTreeHelper(clsRTreeHelper value) : base(value) { }

    public override string TypeName => "RTree";
    public override string TypeDescription => "A searchable RTree of points";
    public override bool IsValid => m_value != null;
    public override IGH_Goo Duplicate() => new GH_clsRTreeHelper(m_value);
    public override string ToString() => m_value == null ? "Null RTree" : $"RTree of {m_value.Points.Count} points ({m_value.Source})";
  }
}
