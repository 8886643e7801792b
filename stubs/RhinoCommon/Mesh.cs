// Stand-in for Rhino (RhinoCommon): the geometry base class and the mesh container.
// Rhino is not available here; this is a plain replacement written from the project's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  /// <summary>
  /// Holds a mesh as lists of vertices, faces, vertex normals, face normals and vertex colours. A
  /// triangle is stored as a face whose last two corners are the same index. Culling and welding
  /// build a new vertex order and pass it to Remap, which renumbers the faces. Vertex normals are
  /// the unitised sums of area-weighted face normals. Contouring slices each face with planes and
  /// chains the crossing points into polylines.
  /// </summary>
  public abstract class GeometryBase
  {
    public abstract BoundingBox GetBoundingBox(bool accurate);
    public abstract bool Transform(Transform xform);
    public abstract GeometryBase Duplicate();
    public bool Translate(Vector3d translationVector) { return Transform(Geometry.Transform.Translation(translationVector)); }
    public virtual bool HasBrepForm => false;
  }

  public struct MeshFace
  {
    public int A, B, C, D;
    public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
    public bool IsQuad => C != D;
    internal int[] Indices => IsQuad ? new[] { A, B, C, D } : new[] { A, B, C };
  }

  public class Mesh : GeometryBase
  {
    public Mesh()
    {
      Vertices = new MeshVertexList(this);
      Faces = new MeshFaceList(this);
      Normals = new MeshVertexNormalList(this);
      FaceNormals = new MeshFaceNormalList(this);
      VertexColors = new MeshVertexColorList();
    }
    public MeshVertexList Vertices { get; }
    public MeshFaceList Faces { get; }
    public MeshVertexNormalList Normals { get; }
    public MeshFaceNormalList FaceNormals { get; }
    public MeshVertexColorList VertexColors { get; }

    public override GeometryBase Duplicate() { var copy = new Mesh(); copy.CopyFrom(this); return copy; }

    public void CopyFrom(Mesh other)
    {
      Vertices.Items = new List<Point3f>(other.Vertices.Items);
      Faces.Items = new List<MeshFace>(other.Faces.Items);
      Normals.Items = new List<Vector3f>(other.Normals.Items);
      FaceNormals.Items = new List<Vector3f>(other.FaceNormals.Items);
      VertexColors.Items = new List<Color>(other.VertexColors.Items);
    }

    /// <summary>Drops normals or colours whose count no longer matches the vertices.</summary>
    public bool Compact()
    {
      // Unlike RhinoCommon, whose Compact also removes unreferenced vertices and reindexes the
      // faces, this stub only clears normal and colour lists whose counts no longer match, and it
      // keeps unused vertices.
      if (Normals.Count != Vertices.Count) Normals.Items.Clear();
      if (VertexColors.Count != Vertices.Count) VertexColors.Items.Clear();
      if (FaceNormals.Count != Faces.Count) FaceNormals.Items.Clear();
      return true;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var box = BoundingBox.Empty;
      foreach (var v in Vertices.Items) box.Union(v);
      return box;
    }

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < Vertices.Count; i++)
      {
        Point3d p = Vertices[i];
        p.Transform(xform);
        Vertices[i] = new Point3f((float)p.X, (float)p.Y, (float)p.Z);
      }
      if (Normals.Count > 0) Normals.ComputeNormals();
      if (FaceNormals.Count > 0) FaceNormals.ComputeFaceNormals();
      return true;
    }

    /// <summary>A quad grid over each face's parameter space, about TargetQuadCount quads in all,
    /// its sides in proportion to the face's extent along u and v.</summary>
    public static Mesh QuadRemeshBrep(Brep brep, QuadRemeshParameters parameters)
    {
      // Unlike RhinoCommon's quad remesher, which builds one adaptive quad mesh, this stub lays a
      // plain grid over each face's parameter space. Grids of neighbouring faces are not welded
      // together, so shared edges carry repeated vertices.
      var mesh = new Mesh();
      int perFace = Math.Max(1, parameters.TargetQuadCount / Math.Max(1, brep.faces.Count));
      foreach (var f in brep.faces)
      {
        Interval du = f.Domain(0), dv = f.Domain(1);
        Func<Func<double, Point3d>, double> extent = at => Enumerable.Range(0, 16).Sum(k => at(k / 16.0).DistanceTo(at((k + 1) / 16.0)));
        double lu = extent(t => f.PointAt(du.ParameterAt(t), dv.ParameterAt(0.5))), lv = extent(t => f.PointAt(du.ParameterAt(0.5), dv.ParameterAt(t)));
        int nu = Math.Max(1, (int)Math.Round(Math.Sqrt(perFace * lu / Math.Max(lv, 1e-12))));
        int nv = Math.Max(1, (int)Math.Round((double)perFace / nu));
        int start = mesh.Vertices.Count;
        for (int i = 0; i <= nu; i++)
          for (int j = 0; j <= nv; j++)
            mesh.Vertices.Add(f.PointAt(du.ParameterAt((double)i / nu), dv.ParameterAt((double)j / nv)));
        for (int i = 0; i < nu; i++)
          for (int j = 0; j < nv; j++)
          {
            int a = start + i * (nv + 1) + j;
            mesh.Faces.AddFace(a, a + nv + 1, a + nv + 2, a + 1);
          }
      }
      mesh.Normals.ComputeNormals();
      return mesh;
    }
    /// <summary>Sections by planes normal to start-to-end, from start every interval up to end.</summary>
    public static Curve[] CreateContourCurves(Mesh meshToContour, Point3d contourStart, Point3d contourEnd, double interval, double tolerance)
    {
      Vector3d axis = contourEnd - contourStart;
      double length = axis.Length;
      axis.Unitize();
      var curves = new List<Curve>();
      for (double d = 0; d <= length + 1e-9; d += interval)
      {
        var origin = contourStart + axis * d;
        var a = Vector3d.CrossProduct(axis, Math.Abs(axis.Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis);
        curves.AddRange(CreateContourCurves(meshToContour, new Plane(origin, a, Vector3d.CrossProduct(axis, a)), tolerance));
      }
      return curves.ToArray();
    }

    /// <summary>Slices each triangle (a quad is two) with the plane and chains the pieces into
    /// polylines: a piece joins two crossed edges, so pieces meet where they share an edge. Chains
    /// no longer than the tolerance (a plane touching a vertex) are dropped.</summary>
    public static Curve[] CreateContourCurves(Mesh meshToContour, Plane sectionPlane, double tolerance)
    {
      var m = meshToContour;
      var dist = m.Vertices.Items.Select(v => Vector3d.Dot((Point3d)v - sectionPlane.Origin, sectionPlane.ZAxis)).ToArray();
      var points = new Dictionary<(int, int), Point3d>();
      var links = new Dictionary<(int, int), List<(int, int)>>();
      Func<int, int, (int, int)?> cross = (i, j) =>
      {
        if ((dist[i] >= 0) == (dist[j] >= 0)) return null;
        var key = (Math.Min(i, j), Math.Max(i, j));
        Point3d a = m.Vertices[key.Item1], b = m.Vertices[key.Item2];
        points[key] = a + (b - a) * (dist[key.Item1] / (dist[key.Item1] - dist[key.Item2]));
        return key;
      };
      foreach (var f in m.Faces.Items)
        foreach (var t in f.IsQuad ? new[] { new[] { f.A, f.B, f.C }, new[] { f.A, f.C, f.D } } : new[] { new[] { f.A, f.B, f.C } })
        {
          var ends = new[] { cross(t[0], t[1]), cross(t[1], t[2]), cross(t[2], t[0]) }.Where(e => e != null).Select(e => e.Value).ToList();
          if (ends.Count != 2) continue;
          foreach (var (x, y) in new[] { (ends[0], ends[1]), (ends[1], ends[0]) })
          {
            if (!links.ContainsKey(x)) links[x] = new List<(int, int)>();
            links[x].Add(y);
          }
        }
      var curves = new List<Curve>();
      var used = new HashSet<(int, int)>();
      // Open chains start at an edge with one link; what is left are closed loops.
      foreach (var start in links.Keys.OrderBy(k => links[k].Count == 1 ? 0 : 1).ToList())
      {
        if (used.Contains(start)) continue;
        var chain = new List<(int, int)> { start };
        used.Add(start);
        for (var next = links[start].FirstOrDefault(n => !used.Contains(n)); links.ContainsKey(next) && !used.Contains(next); next = links[next].FirstOrDefault(n => !used.Contains(n)))
        {
          chain.Add(next);
          used.Add(next);
        }
        var pts = chain.Select(k => points[k]).ToList();
        if (links[start].Count == 2 && links[chain[chain.Count - 1]].Contains(start)) pts.Add(pts[0]);
        var curve = new PolylineCurve(pts);
        if (pts.Count > 1 && curve.GetLength() > tolerance) curves.Add(curve);
      }
      return curves.ToArray();
    }

    /// <summary>The face's area-weighted normal (not unitised).</summary>
    internal Vector3d FaceNormal(MeshFace f)
    {
      Point3d a = Vertices[f.A], b = Vertices[f.B], c = Vertices[f.C], d = Vertices[f.D];
      return f.IsQuad ? Vector3d.CrossProduct(c - a, d - b) : Vector3d.CrossProduct(b - a, c - a);
    }

    internal static Vector3f Unit(Vector3d v)
    {
      v.Unitize();
      return new Vector3f((float)v.X, (float)v.Y, (float)v.Z);
    }

    /// <summary>Keeps only the vertices in keep, in order, and renumbers the faces.</summary>
    internal void Remap(int[] newIndex, List<int> keep)
    {
      Vertices.Items = keep.Select(i => Vertices.Items[i]).ToList();
      if (Normals.Items.Count > 0) Normals.Items = keep.Select(i => Normals.Items[i]).ToList();
      if (VertexColors.Items.Count > 0) VertexColors.Items = keep.Select(i => VertexColors.Items[i]).ToList();
      Faces.Items = Faces.Items.Select(f => new MeshFace(newIndex[f.A], newIndex[f.B], newIndex[f.C], newIndex[f.D])).ToList();
    }
  }
}

namespace Rhino.Geometry.Collections
{
  public class MeshVertexList
  {
    readonly Mesh mesh;
    internal List<Point3f> Items = new List<Point3f>();
    internal MeshVertexList(Mesh m) { mesh = m; }
    public int Count => Items.Count;
    public Point3f this[int index] { get { return Items[index]; } set { Items[index] = value; } }
    public int Add(double x, double y, double z)
    {
      Items.Add(new Point3f((float)x, (float)y, (float)z));
      return Items.Count - 1;
    }
    public int Add(Point3d p) { return Add(p.X, p.Y, p.Z); }

    /// <summary>Removes vertices that no face uses; returns how many went.</summary>
    public int CullUnused()
    {
      var used = new bool[Count];
      foreach (var f in mesh.Faces.Items) foreach (int i in f.Indices) used[i] = true;
      var keep = Enumerable.Range(0, Count).Where(i => used[i]).ToList();
      var newIndex = new int[Count];
      for (int k = 0; k < keep.Count; k++) newIndex[keep[k]] = k;
      int culled = Count - keep.Count;
      mesh.Remap(newIndex, keep);
      return culled;
    }

    /// <summary>Welds vertices at the same location into one.</summary>
    public bool CombineIdentical(bool ignoreNormals, bool ignoreAdditional)
    {
      // Both flags are ignored here, and vertices merge only when their float positions match
      // exactly. In RhinoCommon, passing false for either flag also requires the normals or the
      // other vertex data to match before vertices are combined.
      var first = new Dictionary<(float, float, float), int>();
      var keep = new List<int>();
      var newIndex = new int[Count];
      for (int i = 0; i < Count; i++)
      {
        var key = (Items[i].X, Items[i].Y, Items[i].Z);
        if (!first.TryGetValue(key, out int k))
        {
          k = keep.Count;
          first[key] = k;
          keep.Add(i);
        }
        newIndex[i] = k;
      }
      bool changed = keep.Count != Count;
      mesh.Remap(newIndex, keep);
      return changed;
    }
  }

  public class MeshFaceList
  {
    readonly Mesh mesh;
    internal List<MeshFace> Items = new List<MeshFace>();
    internal MeshFaceList(Mesh m) { mesh = m; }
    public int Count => Items.Count;
    public MeshFace this[int index] => Items[index];
    public int AddFace(int a, int b, int c) { return AddFace(a, b, c, c); }
    public int AddFace(int a, int b, int c, int d)
    {
      Items.Add(new MeshFace(a, b, c, d));
      return Items.Count - 1;
    }

    /// <summary>Removes faces with repeated corners or no area; returns how many went.</summary>
    public int CullDegenerateFaces()
    {
      int before = Count;
      Items = Items.Where(f => f.Indices.Distinct().Count() == f.Indices.Length && mesh.FaceNormal(f).Length > 0).ToList();
      return before - Count;
    }
  }

  public class MeshVertexNormalList
  {
    readonly Mesh mesh;
    internal List<Vector3f> Items = new List<Vector3f>();
    internal MeshVertexNormalList(Mesh m) { mesh = m; }
    public int Count => Items.Count;
    public Vector3f this[int index] => Items[index];

    /// <summary>Each vertex normal is the unitised sum of its faces' area-weighted normals.</summary>
    public bool ComputeNormals()
    {
      var sums = new Vector3d[mesh.Vertices.Count];
      foreach (var f in mesh.Faces.Items)
      {
        var n = mesh.FaceNormal(f);
        foreach (int i in f.Indices) sums[i] += n;
      }
      Items = sums.Select(Mesh.Unit).ToList();
      return true;
    }
  }

  public class MeshFaceNormalList
  {
    readonly Mesh mesh;
    internal List<Vector3f> Items = new List<Vector3f>();
    internal MeshFaceNormalList(Mesh m) { mesh = m; }
    public int Count => Items.Count;
    public bool ComputeFaceNormals()
    {
      Items = mesh.Faces.Items.Select(f => Mesh.Unit(mesh.FaceNormal(f))).ToList();
      return true;
    }
  }

  public class MeshVertexColorList
  {
    internal List<Color> Items = new List<Color>();
    public int Count => Items.Count;
    public Color this[int index] => Items[index];
    public int Add(int red, int green, int blue)
    {
      Items.Add(Color.FromArgb(red, green, blue));
      return Items.Count - 1;
    }
  }
}
