// Stand-in for Grasshopper's kernel (Grasshopper.Kernel): document objects, components and their
// parameters, as the host drives them. The host's part (tests, example) gives inputs with
// AddVolatileData/AddVolatileDataList, solves with ExpireSolution(true) and reads each output's
// VolatileData, RuntimeMessages and Message. Solving calls SolveInstance once with all that the
// inputs hold (their data, else their persistent default); an exception that leaves it becomes an
// Error message and the outputs stay empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Runtime;

namespace Grasshopper.Kernel
{
  /// <summary>
  /// Components register their parameters from the base constructor through the two managers. These
  /// give each parameter attributes whose parent is the component, so expiring a parameter
  /// re-solves its owner. Inputs reach SolveInstance through GH_DataAccess, which reads an input's
  /// volatile tree with nulls skipped and casts each goo with CastGoo; outputs are filled by
  /// wrapping values with ToGoo. ExpireSolution(true) computes at once with no document, where
  /// Grasshopper schedules a solution of the owning document.
  /// </summary>
  public enum GH_Exposure { hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16, quinary = 32, senary = 64, septenary = 128 }
  public enum GH_ParamAccess { item, list, tree }
  public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }

  public static class GH_FontServer
  {
    public static Font StandardItalic { get; } = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Italic);
  }

  public static class GH_Convert
  {
    public static T ByteArrayToCommonObject<T>(byte[] data) where T : CommonObject => CommonObject.FromByteArray(data) as T;

    /// <summary>Wraps a value into the goo that the host gives it.</summary>
    public static IGH_Goo ToGoo(object data)
    {
      switch (data)
      {
        case null: return null;
        case IGH_Goo goo: return goo;
        case Point3d p: return new GH_Point(p);
        case int i: return new GH_Integer(i);
        case Mesh m: return new GH_Mesh(m);
        case PointCloud c: return new GH_Cloud(c);
        default: return new GH_ObjectWrapper(data);
      }
    }

    /// <summary>Converts a goo as a target of type T needs it.</summary>
    internal static bool CastGoo<T>(IGH_Goo goo, out T target)
    {
      target = default(T);
      if (goo == null) return false;
      if (goo is T same)
      {
        target = same;
        return true;
      }
      object raw = goo.ScriptVariable();
      object result = null;
      if (typeof(T) == typeof(GH_ObjectWrapper)) result = new GH_ObjectWrapper(raw);
      else if (typeof(IGH_Goo).IsAssignableFrom(typeof(T))) result = ToGoo(raw);
      else if (raw is T) result = raw;
      else if (IsNumber(raw) && IsNumber(typeof(T))) result = Convert.ChangeType(raw, typeof(T), CultureInfo.InvariantCulture);
      if (!(result is T)) return false;
      target = (T)result;
      return true;
    }

    static bool IsNumber(object o) => o != null && IsNumber(o.GetType());
    static bool IsNumber(Type t) => t == typeof(int) || t == typeof(double) || t == typeof(float);
  }

  public interface IGH_Attributes
  {
    IGH_Attributes Parent { get; }
    IGH_DocumentObject DocObject { get; }
  }

  class GH_Attributes : IGH_Attributes
  {
    public GH_Attributes(IGH_DocumentObject owner, IGH_Attributes parent) { DocObject = owner; Parent = parent; }
    public IGH_Attributes Parent { get; }
    public IGH_DocumentObject DocObject { get; }
  }

  public interface IGH_DocumentObject
  {
    string Name { get; }
    Guid ComponentGuid { get; }
    void ExpireSolution(bool recompute);
  }

  public abstract class GH_DocumentObject : IGH_DocumentObject
  {
    protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
    {
      Name = name;
      NickName = nickname;
      Description = description;
      Category = category;
      SubCategory = subCategory;
      Attributes = new GH_Attributes(this, null);
    }

    public string Name { get; set; }
    public string NickName { get; set; }
    public string Description { get; set; }
    public string Category { get; set; }
    public string SubCategory { get; set; }
    public IGH_Attributes Attributes { get; set; }
    public abstract Guid ComponentGuid { get; }
    public virtual GH_Exposure Exposure => GH_Exposure.primary;
    protected virtual Bitmap Internal_Icon_24x24 => null;
    protected virtual Bitmap Icon => Internal_Icon_24x24;
    public Bitmap Icon_24x24 => Icon;

    public abstract void ExpireSolution(bool recompute);
    public virtual bool Write(GH_IWriter writer) => true;
    public virtual bool Read(GH_IReader reader) => true;
    public virtual void AppendAdditionalMenuItems(ToolStripDropDown menu) { }

    public static void Menu_AppendSeparator(ToolStrip menu) => menu.Items.Add(new ToolStripSeparator());

    public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled, bool @checked) =>
      Menu_AppendItem(menu, text, click, null, enabled, @checked);

    public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, Image icon) =>
      Menu_AppendItem(menu, text, click, icon, true, false);

    public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, Image icon, bool enabled, bool @checked)
    {
      var item = new ToolStripMenuItem(text, icon) { Enabled = enabled, Checked = @checked };
      if (click != null) item.Click += click;
      menu.Items.Add(item);
      return item;
    }
  }

  public interface IGH_Param : IGH_DocumentObject
  {
    string NickName { get; set; }
    string Description { get; set; }
    GH_ParamAccess Access { get; set; }
    IGH_Attributes Attributes { get; set; }
    GH_Structure<IGH_Goo> VolatileData { get; }
    int SourceCount { get; }
    void AddVolatileData(GH_Path path, int index, object data);
    void AddVolatileDataList(GH_Path path, IEnumerable list);
    void ClearData();
    void CollectData();
  }

  /// <summary>A parameter; SourceCount counts the data that the host fed it as one source.</summary>
  public abstract class GH_Param<T> : GH_DocumentObject, IGH_Param where T : class, IGH_Goo
  {
    protected GH_Param(string name, string nickname, string description, GH_ParamAccess access)
      : base(name, nickname, description, "Params", "Primitive") { Access = access; }

    public GH_ParamAccess Access { get; set; }
    public GH_Structure<IGH_Goo> VolatileData { get; } = new GH_Structure<IGH_Goo>();
    public int SourceCount { get; private set; }

    public void AddVolatileData(GH_Path path, int index, object data)
    {
      VolatileData.Insert(GH_Convert.ToGoo(data), path, index);
      SourceCount = 1;
    }

    public void AddVolatileDataList(GH_Path path, IEnumerable list)
    {
      VolatileData.EnsurePath(path);
      foreach (object data in list) VolatileData.Append(GH_Convert.ToGoo(data), path);
      SourceCount = 1;
    }

    public void ClearData()
    {
      VolatileData.Clear();
      SourceCount = 0;
    }

    public virtual void CollectData() { }

    public override void ExpireSolution(bool recompute) => Attributes.Parent?.DocObject.ExpireSolution(recompute);
  }

  public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
  {
    protected GH_PersistentParam(string name, string nickname, string description, GH_ParamAccess access)
      : base(name, nickname, description, access) { }

    public GH_Structure<T> PersistentData { get; } = new GH_Structure<T>();

    public void SetPersistentData(params object[] values)
    {
      PersistentData.Clear();
      foreach (object value in values)
        if (GH_Convert.CastGoo(GH_Convert.ToGoo(value), out T goo)) PersistentData.Append(goo, new GH_Path(0));
    }

    /// <summary>Keeps a whole-number persistent value, the one kind that the plug-ins give.</summary>
    public override bool Write(GH_IWriter writer)
    {
      // Only the first non-null persistent item is kept, and only when its script value is an int,
      // whereas Grasshopper writes every persistent item of any type.
      if (PersistentData.AllData(true).FirstOrDefault()?.ScriptVariable() is int value) writer.SetInt32("PersistentData", value);
      return base.Write(writer);
    }

    public override bool Read(GH_IReader reader)
    {
      int value = 0;
      if (reader.TryGetInt32("PersistentData", ref value)) SetPersistentData(value);
      return base.Read(reader);
    }

    /// <summary>Without a source, the persistent data becomes the volatile data.</summary>
    public override void CollectData()
    {
      if (SourceCount > 0) return;
      VolatileData.Clear();
      for (int i = 0; i < PersistentData.PathCount; i++)
        foreach (T goo in PersistentData[i]) VolatileData.Append(goo, PersistentData.Paths[i]);
    }
  }

  public interface IGH_DataAccess
  {
    bool GetData<T>(int index, ref T destination);
    bool GetDataList<T>(int index, List<T> list);
    bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
    bool SetData(int index, object data);
    bool SetDataList(int index, IEnumerable data);
    bool SetDataTree(int index, IGH_Structure tree);
  }

  class GH_DataAccess : IGH_DataAccess
  {
    readonly GH_Component m_owner;
    public GH_DataAccess(GH_Component owner) { m_owner = owner; }

    IEnumerable<IGH_Goo> Input(int index) => m_owner.Params.Input[index].VolatileData.AllData(true);
    GH_Structure<IGH_Goo> Output(int index) => m_owner.Params.Output[index].VolatileData;

    public bool GetData<T>(int index, ref T destination)
    {
      IGH_Goo goo = Input(index).FirstOrDefault();
      if (!GH_Convert.CastGoo(goo, out T value)) return false;
      destination = value;
      return true;
    }

    public bool GetDataList<T>(int index, List<T> list)
    {
      List<IGH_Goo> data = Input(index).ToList();
      if (data.Count == 0) return false;
      foreach (IGH_Goo goo in data)
        if (GH_Convert.CastGoo(goo, out T value)) list.Add(value);
      return true;
    }

    public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
    {
      GH_Structure<IGH_Goo> data = m_owner.Params.Input[index].VolatileData;
      tree = new GH_Structure<T>();
      for (int i = 0; i < data.PathCount; i++)
      {
        tree.EnsurePath(data.Paths[i]);
        foreach (IGH_Goo goo in data[i])
          if (GH_Convert.CastGoo(goo, out T value)) tree.Append(value, data.Paths[i]);
      }
      return true;
    }

    public bool SetData(int index, object data)
    {
      Output(index).Append(GH_Convert.ToGoo(data), new GH_Path(0));
      return true;
    }

    public bool SetDataList(int index, IEnumerable data)
    {
      GH_Path path = new GH_Path(0);
      Output(index).EnsurePath(path);
      foreach (object item in data) Output(index).Append(GH_Convert.ToGoo(item), path);
      return true;
    }

    public bool SetDataTree(int index, IGH_Structure tree)
    {
      for (int i = 0; i < tree.Paths.Count; i++)
      {
        Output(index).EnsurePath(tree.Paths[i]);
        foreach (object item in tree.get_Branch(i)) Output(index).Append(GH_Convert.ToGoo(item), tree.Paths[i]);
      }
      return true;
    }
  }

  public class GH_ComponentParamServer
  {
    public List<IGH_Param> Input { get; } = new List<IGH_Param>();
    public List<IGH_Param> Output { get; } = new List<IGH_Param>();
  }

  public abstract class GH_Component : GH_DocumentObject
  {
    readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> m_messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

    protected GH_Component(string name, string nickname, string description, string category, string subCategory)
      : base(name, nickname, description, category, subCategory)
    {
      RegisterInputParams(new GH_InputParamManager(this, Params.Input));
      RegisterOutputParams(new GH_OutputParamManager(this, Params.Output));
    }

    public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();
    public string Message { get; set; }

    protected abstract void RegisterInputParams(GH_InputParamManager pManager);
    protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
    protected abstract void SolveInstance(IGH_DataAccess DA);

    public override void AppendAdditionalMenuItems(ToolStripDropDown menu) => AppendAdditionalComponentMenuItems(menu);
    protected virtual void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) { }

    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => m_messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
    public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) => m_messages.Where(m => m.Key == level).Select(m => m.Value).ToList();

    public override void ExpireSolution(bool recompute)
    {
      if (recompute) ComputeData();
    }

    public void ComputeData()
    {
      m_messages.Clear();
      Params.Input.ForEach(p => p.CollectData());
      Params.Output.ForEach(p => p.ClearData());
      try
      {
        // Grasshopper calls SolveInstance once per iteration over matched item and list inputs,
        // while this stub makes a single call. GetData therefore returns the first non-null item
        // of an input whatever its tree holds, and every SetData and SetDataList call lands on
        // path {0}.
        SolveInstance(new GH_DataAccess(this));
      }
      catch (Exception e)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
        Params.Output.ForEach(p => p.ClearData());
      }
    }

    public abstract class GH_ParamManager
    {
      readonly GH_Component m_owner;
      readonly List<IGH_Param> m_params;
      protected GH_ParamManager(GH_Component owner, List<IGH_Param> list) { m_owner = owner; m_params = list; }

      public int AddParameter(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
      {
        ((GH_DocumentObject)param).Name = name;
        param.NickName = nickname;
        param.Description = description;
        param.Access = access;
        param.Attributes = new GH_Attributes(param, m_owner.Attributes);
        m_params.Add(param);
        return m_params.Count - 1;
      }

      /// <summary>
      /// Each Add overload builds a Param_GenericObject, whereas Grasshopper builds a typed
      /// parameter (integer, point, number, text and so on) that converts incoming data to its
      /// type. Here data stays as given until GetData casts it, and only AddIntegerParameter with a
      /// default gives a Param_Integer.
      /// </summary>
      protected int Add(string name, string nickname, string description, GH_ParamAccess access, bool hasDefault = false, object value = null)
      {
        var param = new Param_GenericObject();
        if (hasDefault) param.SetPersistentData(value);
        return AddParameter(param, name, nickname, description, access);
      }

      public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
      public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
      public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
      public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
    }

    public class GH_InputParamManager : GH_ParamManager
    {
      internal GH_InputParamManager(GH_Component owner, List<IGH_Param> list) : base(owner, list) { }

      public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default)
      {
        var param = new Param_Integer();
        param.SetPersistentData(@default);
        return AddParameter(param, name, nickname, description, access);
      }

      public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add(name, nickname, description, access, true, @default);
      public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add(name, nickname, description, access, true, @default);
      public int AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access, Interval @default) => Add(name, nickname, description, access, true, @default);
      public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access, Plane @default) => Add(name, nickname, description, access, true, @default);
      public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
      public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
      public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
      public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
    }

    public class GH_OutputParamManager : GH_ParamManager
    {
      internal GH_OutputParamManager(GH_Component owner, List<IGH_Param> list) : base(owner, list) { }
      public void Register_GenericParam(string name, string nickname, string description) => AddGenericParameter(name, nickname, description, GH_ParamAccess.item);
    }
  }
}

namespace Grasshopper.Kernel.Parameters
{
  public class Param_GenericObject : GH_PersistentParam<IGH_Goo>
  {
    public Param_GenericObject() : base("Data", "D", "Any data", GH_ParamAccess.item) { }
    public override Guid ComponentGuid => new Guid("8ec86459-bf01-4409-baee-174d0d2b13d0");
  }

  public class Param_Integer : GH_PersistentParam<GH_Integer>
  {
    public Param_Integer() : base("Integer", "Int", "Whole numbers", GH_ParamAccess.item) { }
    public override Guid ComponentGuid => new Guid("2e3ab970-8545-46bb-836c-1c11e5610bce");
  }
}

namespace Grasshopper.Kernel.Special
{
  /// <summary>Holds the namespace that the plug-ins import; none of its types is called.</summary>
  static class GH_SpecialObjects { }
}
