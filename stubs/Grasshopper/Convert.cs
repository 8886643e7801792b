// Stand-in for Grasshopper: conversions between plain values, goo and geometry.
// Grasshopper is not available here; this is a plain replacement written from the project's calls.
using System;
using System.Globalization;
using System.Text;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
  public static class GH_Convert
  {
    /// <summary>A curve becomes GH_Curve, goo stays as it is, anything else is wrapped.</summary>
    public static IGH_Goo ToGoo(object data)
    {
      if (data == null || data is IGH_Goo) return (IGH_Goo)data;
      if (data is Curve c) return new GH_Curve(c);
      return new GH_ObjectWrapper(data);
    }

    /// <summary>Unwraps goo; numbers convert between int and double; a Polyline or Line becomes a
    /// PolylineCurve or LineCurve where a curve or geometry is asked for.</summary>
    internal static bool TryCast<T>(object data, out T value)
    {
      if (data is IGH_Goo goo) data = goo.ScriptVariable();
      object result = null;
      var target = typeof(T);
      if (data is T t) { value = t; return true; }
      if (data is int i && target == typeof(double)) result = (double)i;
      else if (data is double d && target == typeof(int)) result = (int)Math.Round(d);
      else if (data is Polyline pl && target.IsAssignableFrom(typeof(PolylineCurve))) result = new PolylineCurve(pl);
      else if (data is Line ln && target.IsAssignableFrom(typeof(LineCurve))) result = new LineCurve(ln);
      value = result == null ? default(T) : (T)result;
      return result != null;
    }

    public static bool ToGHCurve_Primary(object data, ref GH_Curve target)
    {
      if (!TryCast(data, out Curve curve)) return false;
      target = new GH_Curve(curve);
      return true;
    }

    /// <summary>A mesh passes as it is; a Brep is meshed as a grid of about 400 quads.</summary>
    public static bool ToMesh(object data, ref Mesh rc, GH_Conversion conversion_level)
    {
      if (data is IGH_Goo goo) data = goo.ScriptVariable();
      if (data is Brep brep) data = Mesh.QuadRemeshBrep(brep, new QuadRemeshParameters { TargetQuadCount = 400 });
      if (!(data is Mesh mesh)) return false;
      rc = mesh;
      return true;
    }

    /// <summary>Reads the stand-in's own plain serialisation: UTF-8 text, a first line "mesh",
    /// then "v x y z" for each vertex and "f a b c [d]" for each face.</summary>
    public static T ByteArrayToCommonObject<T>(byte[] data) where T : GeometryBase
    {
      var lines = Encoding.UTF8.GetString(data).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
      if (lines.Length == 0 || lines[0].Trim() != "mesh") return null;
      var mesh = new Mesh();
      foreach (var line in lines)
      {
        var p = line.Trim().Split(' ');
        Func<int, double> num = k => double.Parse(p[k], CultureInfo.InvariantCulture);
        if (p[0] == "v") mesh.Vertices.Add(num(1), num(2), num(3));
        else if (p[0] == "f" && p.Length == 4) mesh.Faces.AddFace((int)num(1), (int)num(2), (int)num(3));
        else if (p[0] == "f") mesh.Faces.AddFace((int)num(1), (int)num(2), (int)num(3), (int)num(4));
      }
      return mesh as T;
    }
  }
}
