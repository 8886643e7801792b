// Stand-in for Grasshopper: data paths and trees, goo wrappers.
// Grasshopper is not available here; this is a plain replacement written from the project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Data
{
  public class GH_Path : IComparable<GH_Path>
  {
    readonly int[] indices;
    public GH_Path(params int[] args) { indices = (int[])args.Clone(); }
    public GH_Path AppendElement(int index) { return new GH_Path(indices.Concat(new[] { index }).ToArray()); }
    public int CompareTo(GH_Path other)
    {
      for (int i = 0; i < Math.Min(indices.Length, other.indices.Length); i++)
        if (indices[i] != other.indices[i]) return indices[i].CompareTo(other.indices[i]);
      return indices.Length.CompareTo(other.indices.Length);
    }
    public override bool Equals(object obj) { return obj is GH_Path p && CompareTo(p) == 0; }
    public override int GetHashCode() { return indices.Aggregate(17, (h, i) => h * 31 + i); }
    public override string ToString() { return "{" + string.Join(";", indices) + "}"; }
  }

  /// <summary>Branches of items keyed by path, kept in path order.</summary>
  public abstract class GH_TreeBase<T>
  {
    internal SortedList<GH_Path, List<T>> branches = new SortedList<GH_Path, List<T>>();
    internal List<T> EnsurePath(GH_Path path)
    {
      if (!branches.TryGetValue(path, out var list)) branches.Add(path, list = new List<T>());
      return list;
    }
    public IList<GH_Path> Paths => branches.Keys.ToList();
    public List<List<T>> Branches => branches.Values.ToList();
    public int DataCount => branches.Values.Sum(b => b.Count);
  }

  public class GH_Structure<T> : GH_TreeBase<T> where T : IGH_Goo
  {
    public void Append(T data, GH_Path path) { EnsurePath(path).Add(data); }
    public IList get_Branch(int index) { return branches.Values[index]; }
    public GH_Path get_Path(int index) { return branches.Keys[index]; }
    public IEnumerable<T> AllData(bool skipNulls) { return branches.Values.SelectMany(b => b).Where(x => !skipNulls || x != null); }
    public void Clear() { branches.Clear(); }
  }
}

namespace Grasshopper
{
  public class DataTree<T> : GH_TreeBase<T>
  {
    public DataTree() { }
    public DataTree(DataTree<T> other)
    {
      foreach (var b in other.branches) branches.Add(b.Key, new List<T>(b.Value));
    }
    public int BranchCount => branches.Count;
    public void Add(T data) { Add(data, branches.Count > 0 ? branches.Keys[branches.Count - 1] : new GH_Path(0)); }
    public void Add(T data, GH_Path path) { EnsurePath(path).Add(data); }
    public void AddRange(IEnumerable<T> data, GH_Path path) { EnsurePath(path).AddRange(data); }
    public List<T> Branch(int index) { return branches.Values[index]; }
    public bool ItemExists(GH_Path path, int index)
    {
      return branches.TryGetValue(path, out var b) && index >= 0 && index < b.Count;
    }
    public T this[GH_Path path, int index]
    {
      get { return branches[path][index]; }
      set { branches[path][index] = value; }
    }
    public List<T> AllData() { return branches.Values.SelectMany(b => b).ToList(); }
    public void Flatten(GH_Path path)
    {
      var all = AllData();
      branches.Clear();
      branches.Add(path ?? new GH_Path(0), all);
    }
    /// <summary>Each item moves to its own branch: its path with its index appended.</summary>
    public void Graft(bool ignoreEmptyBranches)
    {
      var old = branches;
      branches = new SortedList<GH_Path, List<T>>();
      foreach (var b in old)
      {
        if (b.Value.Count == 0 && !ignoreEmptyBranches) EnsurePath(b.Key);
        for (int i = 0; i < b.Value.Count; i++) EnsurePath(b.Key.AppendElement(i)).Add(b.Value[i]);
      }
    }
    public void RenumberPaths()
    {
      var lists = branches.Values.ToList();
      branches.Clear();
      for (int i = 0; i < lists.Count; i++) branches.Add(new GH_Path(i), lists[i]);
    }
  }
}

namespace Grasshopper.Kernel.Types
{
  public interface IGH_Goo
  {
    object ScriptVariable();
  }

  public class GH_Curve : IGH_Goo
  {
    public GH_Curve() { }
    public GH_Curve(Curve curve) { Value = curve; }
    public Curve Value { get; set; }
    public object ScriptVariable() { return Value; }
  }

  public class GH_ObjectWrapper : IGH_Goo
  {
    public GH_ObjectWrapper(object value) { Value = value; }
    public object Value { get; set; }
    public object ScriptVariable() { return Value; }
  }

  /// <summary>
  /// Only U0 and U1 exist here, while Grasshopper's UVInterval also offers V0 and V1.
  /// </summary>
  public struct UVInterval
  {
    readonly Interval u, v;
    public UVInterval(Interval u, Interval v) { this.u = u; this.v = v; }
    public double U0 => u.T0;
    public double U1 => u.T1;
  }
}
