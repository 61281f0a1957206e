// Stand-in for Grasshopper's data trees (Grasshopper.DataTree, Grasshopper.Kernel.Data).
// Branches keep the order in which their paths first appear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
  /// <summary>
  /// Stores items in branches keyed by paths that compare by their index sequences; every write
  /// goes through EnsurePath, which reuses the branch of an equal path or adds one at the end,
  /// whereas Grasshopper's trees keep their paths sorted.
  /// </summary>
  public class GH_Path : IEquatable<GH_Path>
  {
    public GH_Path(params int[] indices) { Indices = indices ?? new int[0]; }
    public int[] Indices { get; }
    public GH_Path AppendElement(int index) => new GH_Path(Indices.Concat(new[] { index }).ToArray());
    public bool Equals(GH_Path other) => other != null && Indices.SequenceEqual(other.Indices);
    public override bool Equals(object obj) => Equals(obj as GH_Path);
    public override int GetHashCode() => Indices.Aggregate(17, (h, i) => h * 31 + i);
    public override string ToString() => "{" + string.Join(";", Indices) + "}";
  }

  public interface IGH_Structure
  {
    IList<GH_Path> Paths { get; }
    IList get_Branch(int index);
  }

  /// <summary>Branches of items, one per path.</summary>
  public class GH_Tree<T> : IGH_Structure
  {
    readonly List<GH_Path> m_paths = new List<GH_Path>();
    readonly List<List<T>> m_branches = new List<List<T>>();

    public IList<GH_Path> Paths => m_paths;
    public IList<List<T>> Branches => m_branches;
    public int PathCount => m_paths.Count;
    public List<T> this[int index] => m_branches[index];
    public IList get_Branch(int index) => m_branches[index];

    public List<T> EnsurePath(GH_Path path)
    {
      int i = m_paths.IndexOf(path);
      if (i >= 0) return m_branches[i];
      m_paths.Add(path);
      m_branches.Add(new List<T>());
      return m_branches[m_branches.Count - 1];
    }

    public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);
    public void Add(T data, GH_Path path) => Append(data, path);

    public void Insert(T data, GH_Path path, int index)
    {
      List<T> branch = EnsurePath(path);
      while (branch.Count <= index) branch.Add(default(T));
      branch[index] = data;
    }

    public void Clear()
    {
      m_paths.Clear();
      m_branches.Clear();
    }
  }

  public class GH_Structure<T> : GH_Tree<T> where T : IGH_Goo
  {
    public IEnumerable<IGH_Goo> AllData(bool skipNulls) => Branches.SelectMany(b => b).Where(g => !skipNulls || g != null).Cast<IGH_Goo>();
    public int DataCount => Branches.Sum(b => b.Count);
  }
}

namespace Grasshopper
{
  public class DataTree<T> : GH_Tree<T>
  {
    public int BranchCount => PathCount;
  }
}
