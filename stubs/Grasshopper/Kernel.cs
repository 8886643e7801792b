// Stand-in for Grasshopper: components, parameters, data access, the document and the plug-in
// loading hooks. Grasshopper is not available here; this is a plain replacement written from the
// project's calls, doing Grasshopper's part for a host that wires and solves components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper
{
  public static class Instances
  {
    public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
  }

  public class GH_ComponentServer
  {
    readonly Dictionary<string, Bitmap> icons = new Dictionary<string, Bitmap>();
    readonly Dictionary<string, char> symbols = new Dictionary<string, char>();
    public void AddCategoryIcon(string category, Bitmap icon) { icons[category] = icon; }
    public void AddCategorySymbolName(string category, char symbol) { symbols[category] = symbol; }
    public Bitmap GetCategoryIcon(string category) { return icons.TryGetValue(category, out var b) ? b : null; }
    public char GetCategorySymbolName(string category) { return symbols.TryGetValue(category, out var c) ? c : '\0'; }
  }
}

namespace Grasshopper.Kernel
{
  public enum GH_ParamAccess { item, list, tree }
  public enum GH_RuntimeMessageLevel { Remark, Warning, Error }
  /// <summary>
  /// Grasshopper's enum also has senary and septenary levels and an obscure flag; here the levels
  /// stop at quinary.
  /// </summary>
  public enum GH_Exposure { hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16, quinary = 32 }
  public enum GH_Conversion { Primary, Secondary, Both }
  public enum GH_LoadingInstruction { Proceed, Abort }

  public abstract class GH_AssemblyInfo
  {
    public abstract string Name { get; }
    public abstract string Version { get; }
    public abstract Bitmap Icon { get; }
    public abstract string Description { get; }
    public abstract Guid Id { get; }
    public abstract string AuthorName { get; }
    public abstract string AuthorContact { get; }
  }

  public abstract class GH_AssemblyPriority
  {
    public abstract GH_LoadingInstruction PriorityLoad();
  }

  public interface IGH_Component
  {
    string NickName { get; }
    bool Hidden { get; }
    Bitmap Icon_24x24 { get; }
  }

  public interface IGH_PreviewArgs
  {
    DisplayPipeline Display { get; }
    RhinoViewport Viewport { get; }
  }

  public class GH_PreviewArgs : IGH_PreviewArgs
  {
    public GH_PreviewArgs(DisplayPipeline display, RhinoViewport viewport) { Display = display; Viewport = viewport; }
    public DisplayPipeline Display { get; }
    public RhinoViewport Viewport { get; }
  }

  /// <summary>One input or output of a component, with its collected data.</summary>
  public class GH_Param
  {
    internal GH_Component Owner;
    internal List<object> Default = new List<object>();
    readonly GH_Structure<IGH_Goo> hostData = new GH_Structure<IGH_Goo>();
    internal List<GH_Param> Recipients = new List<GH_Param>();
    public string Name { get; internal set; }
    public List<GH_Param> Sources { get; } = new List<GH_Param>();
    public GH_Structure<IGH_Goo> VolatileData { get; } = new GH_Structure<IGH_Goo>();

    public void AddVolatileData(GH_Path path, int index, object data)
    {
      lock (GH_Document.Solving)
      {
        var branch = hostData.EnsurePath(path);
        branch.Insert(Math.Min(index, branch.Count), GH_Convert.ToGoo(data));
      }
    }
    public void AddVolatileDataList(GH_Path path, IEnumerable list)
    {
      lock (GH_Document.Solving)
      {
        var branch = hostData.EnsurePath(path);
        foreach (var item in list) branch.Add(GH_Convert.ToGoo(item));
      }
    }
    public void AddSource(GH_Param source)
    {
      lock (GH_Document.Solving)
      {
        Sources.Add(source);
        source.Recipients.Add(this);
      }
    }
    public void ClearData()
    {
      lock (GH_Document.Solving)
      {
        hostData.Clear();
        VolatileData.Clear();
      }
    }

    /// <summary>Fills VolatileData from the sources, else the host's data, else the default.</summary>
    internal void Collect()
    {
      VolatileData.Clear();
      if (Sources.Count > 0)
      {
        foreach (var s in Sources)
          foreach (var b in s.VolatileData.branches) VolatileData.EnsurePath(b.Key).AddRange(b.Value);
      }
      else if (hostData.DataCount > 0)
      {
        foreach (var b in hostData.branches) VolatileData.EnsurePath(b.Key).AddRange(b.Value);
      }
      else if (Default.Count > 0)
      {
        VolatileData.EnsurePath(new GH_Path(0)).AddRange(Default.Select(GH_Convert.ToGoo));
      }
    }
  }

  public class GH_ComponentParamServer
  {
    public List<GH_Param> Input { get; } = new List<GH_Param>();
    public List<GH_Param> Output { get; } = new List<GH_Param>();
  }

  public interface IGH_DataAccess
  {
    bool GetData<T>(int index, ref T destination);
    bool GetDataList<T>(int index, List<T> list);
    bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
    bool SetData(int paramIndex, object data);
    bool SetDataList(int paramIndex, IEnumerable data);
    bool SetDataTree<T>(int paramIndex, GH_TreeBase<T> tree);
  }

  /// <summary>One solve's access: item reads the first item of the first branch, list the first
  /// branch, tree the whole tree. Output goes to path {0}, or the tree's own paths.</summary>
  class GH_DataAccess : IGH_DataAccess
  {
    readonly GH_Component component;
    public GH_DataAccess(GH_Component component) { this.component = component; }
    GH_Structure<IGH_Goo> In(int index) { return component.Params.Input[index].VolatileData; }
    GH_Structure<IGH_Goo> Out(int index) { return component.Params.Output[index].VolatileData; }

    bool Cast<T>(IGH_Goo item, out T value)
    {
      if (GH_Convert.TryCast(item, out value)) return true;
      object plain = item?.ScriptVariable();
      component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {plain?.GetType().Name ?? "null"} to {typeof(T).Name}");
      return false;
    }

    public bool GetData<T>(int index, ref T destination)
    {
      var data = In(index);
      if (data.DataCount == 0 || data.branches.Values[0].Count == 0) return false;
      if (!Cast(data.branches.Values[0][0], out T value)) return false;
      destination = value;
      return true;
    }
    public bool GetDataList<T>(int index, List<T> list)
    {
      var data = In(index);
      if (data.branches.Count == 0) return false;
      var values = new List<T>();
      foreach (var item in data.branches.Values[0])
      {
        if (!Cast(item, out T value)) return false;
        values.Add(value);
      }
      list.AddRange(values);
      return true;
    }
    public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
    {
      tree = new GH_Structure<T>();
      foreach (var b in In(index).branches)
        tree.EnsurePath(b.Key).AddRange(b.Value.OfType<T>());
      return true;
    }
    public bool SetData(int paramIndex, object data)
    {
      Out(paramIndex).Append(GH_Convert.ToGoo(data), new GH_Path(0));
      return true;
    }
    public bool SetDataList(int paramIndex, IEnumerable data)
    {
      var branch = Out(paramIndex).EnsurePath(new GH_Path(0));
      foreach (var item in data) branch.Add(GH_Convert.ToGoo(item));
      return true;
    }
    public bool SetDataTree<T>(int paramIndex, GH_TreeBase<T> tree)
    {
      foreach (var b in tree.branches)
        Out(paramIndex).EnsurePath(b.Key).AddRange(b.Value.Select(x => GH_Convert.ToGoo(x)));
      return true;
    }
  }

  public abstract class GH_Component : IGH_Component
  {
    readonly Dictionary<GH_RuntimeMessageLevel, List<string>> messages = new Dictionary<GH_RuntimeMessageLevel, List<string>>();
    GH_Document document;
    internal bool Expired = true;
    protected GH_ComponentAttributes m_attributes;

    protected GH_Component(string name, string nickname, string description, string category, string subCategory)
    {
      Name = name;
      NickName = nickname;
      Description = description;
      Category = category;
      SubCategory = subCategory;
      RegisterInputParams(new GH_InputParamManager(Params.Input));
      RegisterOutputParams(new GH_OutputParamManager(Params.Output));
      foreach (var p in Params.Input.Concat(Params.Output)) p.Owner = this;
      CreateAttributes();
    }

    public string Name { get; }
    public string NickName { get; }
    public string Description { get; }
    public string Category { get; }
    public string SubCategory { get; }
    /// <summary>True when the component's preview is off.</summary>
    public bool Hidden { get; set; }
    public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();
    public GH_ComponentAttributes Attributes => m_attributes;
    public virtual GH_Exposure Exposure => GH_Exposure.primary;
    public abstract Guid ComponentGuid { get; }
    protected virtual Bitmap Icon => null;
    public Bitmap Icon_24x24 => Icon;
    public virtual BoundingBox ClippingBox => BoundingBox.Empty;

    protected abstract void RegisterInputParams(GH_InputParamManager pManager);
    protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
    protected abstract void SolveInstance(IGH_DataAccess DA);
    public virtual void CreateAttributes() { m_attributes = new GH_ComponentAttributes(this); }
    public virtual void DrawViewportWires(IGH_PreviewArgs args) { }
    public virtual void DrawViewportMeshes(IGH_PreviewArgs args) { }

    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
    {
      if (!messages.ContainsKey(level)) messages[level] = new List<string>();
      messages[level].Add(text);
    }
    public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
    {
      return messages.TryGetValue(level, out var list) ? list.ToList() : new List<string>();
    }

    public GH_Document OnPingDocument() { return document; }
    internal void SetDocument(GH_Document doc) { document = doc; }

    /// <summary>Marks this and every component downstream expired; true also solves the document.</summary>
    public void ExpireSolution(bool recompute)
    {
      Expire();
      if (recompute) document?.NewSolution(false);
    }
    void Expire()
    {
      Expired = true;
      foreach (var r in Params.Output.SelectMany(p => p.Recipients)) r.Owner.Expire();
    }

    /// <summary>Collects every input and runs SolveInstance once, catching what it throws.</summary>
    public void ComputeData()
    {
      lock (GH_Document.Solving) Compute();
    }
    void Compute()
    {
      messages.Clear();
      Expired = false;
      foreach (var p in Params.Output) p.VolatileData.Clear();
      foreach (var p in Params.Input) p.Collect();
      var missing = Params.Input.Where(p => p.VolatileData.DataCount == 0).ToList();
      foreach (var p in missing) AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {p.Name} failed to collect data");
      if (missing.Count > 0) return;
      try
      {
        // SolveInstance runs once per solve here, while Grasshopper runs it once for each item or
        // branch the access levels call for, so inputs holding several items or branches only
        // contribute what the data access reads on this single pass.
        SolveInstance(new GH_DataAccess(this));
      }
      catch (Exception e)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
      }
    }

    public abstract class GH_ParamManager
    {
      readonly List<GH_Param> list;
      internal GH_ParamManager(List<GH_Param> list) { this.list = list; }
      /// <summary>
      /// The nick name and access level are dropped, and every parameter counts as required;
      /// Grasshopper keeps both, and the access level decides how many times SolveInstance runs.
      /// </summary>
      int Add(string name, string nickname, GH_ParamAccess access, params object[] defaults)
      {
        list.Add(new GH_Param { Name = name, Default = defaults.ToList() });
        return list.Count - 1;
      }
      public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) { return Add(name, nickname, access, @default); }
      public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) { return Add(name, nickname, access, @default); }
      public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) { return Add(name, nickname, access, @default); }
      public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access, Plane @default) { return Add(name, nickname, access, @default); }
      public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access, Point3d @default) { return Add(name, nickname, access, @default); }
      public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, access); }
      public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access, Vector3d @default) { return Add(name, nickname, access, @default); }
    }
    public class GH_InputParamManager : GH_ParamManager { internal GH_InputParamManager(List<GH_Param> list) : base(list) { } }
    public class GH_OutputParamManager : GH_ParamManager { internal GH_OutputParamManager(List<GH_Param> list) : base(list) { } }
  }

  public delegate void GH_ScheduleDelegate(GH_Document doc);

  public class GH_Document
  {
    readonly List<GH_Component> objects = new List<GH_Component>();
    readonly List<Timer> timers = new List<Timer>();
    /// <summary>Held by every solve and every change of a parameter's data: Grasshopper runs both on
    /// its one UI thread, and this stand-in's scheduled solutions come on a timer's thread.</summary>
    internal static readonly object Solving = new object();

    public bool AddObject(GH_Component obj, bool update)
    {
      objects.Add(obj);
      obj.SetDocument(this);
      return true;
    }

    /// <summary>Computes every expired object, in the order they were added.</summary>
    public void NewSolution(bool expireAllObjects)
    {
      lock (Solving)
      {
        // Each object is computed only in its turn, in added order; unlike Grasshopper, which
        // solves an expired source before collecting from it, a component listed before its
        // sources reads their old or empty data.
        foreach (var o in objects)
        {
          if (expireAllObjects) o.Expired = true;
          if (o.Expired) o.ComputeData();
        }
      }
    }

    /// <summary>After delay ms, on a timer, calls callback and then solves the document.</summary>
    public void ScheduleSolution(int delay, GH_ScheduleDelegate callback)
    {
      Timer timer = null;
      timer = new Timer(_ =>
      {
        lock (timers) timers.Remove(timer);
        lock (Solving) callback(this);
        NewSolution(false);
      });
      lock (timers) timers.Add(timer);
      timer.Change(delay, Timeout.Infinite);
    }
  }
}
