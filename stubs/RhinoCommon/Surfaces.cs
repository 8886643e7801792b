// Stand-in for Rhino (RhinoCommon): surfaces, Breps, remeshing and plane intersections.
// Rhino is not available here; this is a plain replacement written from the project's calls.
// Boxes, closest points and curvature are computed from samples and finite differences.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  public struct SurfaceCurvature
  {
    public double Gaussian { get; internal set; }
  }

  public abstract class Surface : GeometryBase
  {
    public abstract Interval Domain(int direction);
    public abstract Point3d PointAt(double u, double v);
    public override bool HasBrepForm => true;

    /// <summary>Parameters of a grid of n by n spans over the domain.</summary>
    internal IEnumerable<(double u, double v)> Grid(int n)
    {
      for (int i = 0; i <= n; i++)
        for (int j = 0; j <= n; j++)
          yield return (Domain(0).ParameterAt((double)i / n), Domain(1).ParameterAt((double)j / n));
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var box = BoundingBox.Empty;
      foreach (var (u, v) in Grid(24)) box.Union(PointAt(u, v));
      return box;
    }

    internal List<(double u, double v, Point3d p)> samples;
    /// <summary>The nearest grid sample, then coordinate-wise golden-section refinement.</summary>
    public bool ClosestPoint(Point3d testPoint, out double u, out double v)
    {
      if (samples == null) samples = Grid(32).Select(g => (g.u, g.v, PointAt(g.u, g.v))).ToList();
      var nearest = samples.OrderBy(s => testPoint.DistanceToSquared(s.p)).First();
      double bu = nearest.u, bv = nearest.v;
      double du = Domain(0).Length / 32, dv = Domain(1).Length / 32;
      for (int pass = 0; pass < 3; pass++)
      {
        bu = Golden(Math.Max(Domain(0).T0, bu - du), Math.Min(Domain(0).T1, bu + du), x => testPoint.DistanceTo(PointAt(x, bv)));
        bv = Golden(Math.Max(Domain(1).T0, bv - dv), Math.Min(Domain(1).T1, bv + dv), y => testPoint.DistanceTo(PointAt(bu, y)));
        du /= 2; dv /= 2;
      }
      (u, v) = (bu, bv);
      return true;
    }

    static double Golden(double a, double b, Func<double, double> f)
    {
      double g = (Math.Sqrt(5) - 1) / 2;
      for (int k = 0; k < 30; k++)
      {
        double c = b - g * (b - a), d = a + g * (b - a);
        if (f(c) < f(d)) b = d; else a = c;
      }
      return (a + b) / 2;
    }

    /// <summary>Gaussian curvature from the first and second fundamental forms, by central
    /// differences (the stencil is kept inside the domain).</summary>
    public SurfaceCurvature CurvatureAt(double u, double v)
    {
      double hu = Domain(0).Length * 1e-3, hv = Domain(1).Length * 1e-3;
      u = Math.Max(Domain(0).T0 + hu, Math.Min(Domain(0).T1 - hu, u));
      v = Math.Max(Domain(1).T0 + hv, Math.Min(Domain(1).T1 - hv, v));
      Func<double, double, Vector3d> P = (a, b) => { var p = PointAt(a, b); return new Vector3d(p.X, p.Y, p.Z); };
      Vector3d su = (P(u + hu, v) - P(u - hu, v)) / (2 * hu), sv = (P(u, v + hv) - P(u, v - hv)) / (2 * hv);
      Vector3d suu = (P(u + hu, v) - 2 * P(u, v) + P(u - hu, v)) / (hu * hu);
      Vector3d svv = (P(u, v + hv) - 2 * P(u, v) + P(u, v - hv)) / (hv * hv);
      Vector3d suv = (P(u + hu, v + hv) - P(u + hu, v - hv) - P(u - hu, v + hv) + P(u - hu, v - hv)) / (4 * hu * hv);
      Vector3d n = Vector3d.CrossProduct(su, sv);
      n.Unitize();
      double E = Vector3d.Dot(su, su), F = Vector3d.Dot(su, sv), G = Vector3d.Dot(sv, sv);
      double L = Vector3d.Dot(suu, n), M = Vector3d.Dot(suv, n), N = Vector3d.Dot(svv, n);
      return new SurfaceCurvature { Gaussian = (L * N - M * M) / (E * G - F * F) };
    }
  }

  /// <summary>Control points in rows of constant u: point (i, j) is points[i * vCount + j].</summary>
  public class NurbsSurface : Surface
  {
    internal List<Point3d> points;
    internal int uCount, vCount, uDegree, vDegree;
    public static NurbsSurface CreateFromPoints(IEnumerable<Point3d> points, int uCount, int vCount, int uDegree, int vDegree)
    {
      return new NurbsSurface { points = points.ToList(), uCount = uCount, vCount = vCount, uDegree = Math.Min(uDegree, uCount - 1), vDegree = Math.Min(vDegree, vCount - 1) };
    }
    public override Interval Domain(int direction) { return direction == 0 ? new Interval(0, uCount - uDegree) : new Interval(0, vCount - vDegree); }
    /// <summary>Each row evaluated at v, then a curve through those points evaluated at u.</summary>
    public override Point3d PointAt(double u, double v)
    {
      var column = new Point3d[uCount];
      for (int i = 0; i < uCount; i++) column[i] = NurbsCurve.DeBoor(points.GetRange(i * vCount, vCount), vDegree, v);
      return NurbsCurve.DeBoor(column, uDegree, u);
    }
    public override bool Transform(Transform xform)
    {
      samples = null;
      for (int i = 0; i < points.Count; i++) { var p = points[i]; p.Transform(xform); points[i] = p; }
      return true;
    }
    internal NurbsSurface Copy() { return CreateFromPoints(points, uCount, vCount, uDegree, vDegree); }
    public override GeometryBase Duplicate() { return Copy(); }
  }

  /// <summary>An untrimmed face: the whole of its surface.</summary>
  public class BrepFace : Surface
  {
    internal NurbsSurface surface;
    public override Interval Domain(int direction) { return surface.Domain(direction); }
    public override Point3d PointAt(double u, double v) { return surface.PointAt(u, v); }
    public override bool Transform(Transform xform) { samples = null; return surface.Transform(xform); }
    public override GeometryBase Duplicate() { return new BrepFace { surface = surface.Copy() }; }
    /// <summary>Faces here are never trimmed, so there is nothing to shrink.</summary>
    public bool ShrinkSurfaceToEdge() { return true; }
  }

  public class Brep : GeometryBase
  {
    internal List<BrepFace> faces = new List<BrepFace>();
    public BrepFaceList Faces => new BrepFaceList(faces);
    public override bool HasBrepForm => true;
    public static Brep CreateFromSurface(Surface surface)
    {
      var s = surface as NurbsSurface ?? ((BrepFace)surface).surface;
      var brep = new Brep();
      brep.faces.Add(new BrepFace { surface = s.Copy() });
      return brep;
    }
    /// <summary>A Brep passes, a surface becomes a one-face Brep, anything else gives null.</summary>
    public static Brep TryConvertBrep(GeometryBase geometry)
    {
      if (geometry is Brep b) return b;
      return geometry is Surface s ? CreateFromSurface(s) : null;
    }
    Mesh fine;
    /// <summary>A fine quad mesh of the faces, which sections of the Brep are cut from.</summary>
    internal Mesh FineMesh()
    {
      return fine ?? (fine = Mesh.QuadRemeshBrep(this, new QuadRemeshParameters { TargetQuadCount = 4096 * Math.Max(1, faces.Count) }));
    }
    public static Curve[] CreateContourCurves(Brep brepToContour, Point3d contourStart, Point3d contourEnd, double interval)
    {
      return Mesh.CreateContourCurves(brepToContour.FineMesh(), contourStart, contourEnd, interval, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
    }
    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var box = BoundingBox.Empty;
      foreach (var f in faces) { var fb = f.GetBoundingBox(accurate); box.Union(fb.Min); box.Union(fb.Max); }
      return box;
    }
    public override GeometryBase Duplicate()
    {
      var copy = new Brep();
      copy.faces.AddRange(faces.Select(f => (BrepFace)f.Duplicate()));
      return copy;
    }
    public override bool Transform(Transform xform)
    {
      fine = null;
      foreach (var f in faces) f.Transform(xform);
      return true;
    }
  }

  public class QuadRemeshParameters
  {
    public int TargetQuadCount { get; set; }
    public bool AdaptiveQuadCount { get; set; }
    public bool DetectHardEdges { get; set; }
    public double GuideCurveInfluence { get; set; }
  }
}

namespace Rhino.Geometry.Collections
{
  public class BrepFaceList
  {
    readonly List<BrepFace> faces;
    internal BrepFaceList(List<BrepFace> faces) { this.faces = faces; }
    public BrepFace this[int index] => faces[index];
  }
}

namespace Rhino.Geometry.Intersect
{
  public static class Intersection
  {
    /// <summary>The section of the Brep's fine mesh by the plane; no points.</summary>
    public static bool BrepPlane(Brep brep, Plane plane, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints)
    {
      intersectionCurves = Mesh.CreateContourCurves(brep.FineMesh(), plane, tolerance);
      intersectionPoints = new Point3d[0];
      return true;
    }
  }
}
