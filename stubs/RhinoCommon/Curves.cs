// Stand-in for Rhino (RhinoCommon): curves (NURBS, polyline, line, poly-curve, arc) and polylines.
// Rhino is not available here; this is a plain replacement written from the project's calls.
// Lengths, closest points and divisions are computed on a fine sampling of the curve.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  public enum CurveEnd { None, Start, End, Both }
  public enum CurveExtensionStyle { Line, Arc, Smooth }
  public enum CurveEvaluationSide { Default, Below, Above }

  public abstract class Curve : GeometryBase
  {
    Interval? domain;
    /// <summary>The kind's own parameter range; Domain maps onto it linearly.</summary>
    internal abstract Interval NativeDomain { get; }
    internal abstract Point3d Evaluate(double s);
    /// <summary>Native parameters where the curve may have a kink (span ends).</summary>
    internal abstract double[] Breaks { get; }
    internal abstract Curve Copy();

    internal static NotSupportedException Later(string issue)
    {
      return new NotSupportedException("This stand-in member comes with " + issue);
    }

    public Interval Domain { get { return domain ?? NativeDomain; } set { domain = value; } }
    internal double ToNative(double t) { return NativeDomain.ParameterAt(Domain.NormalizedParameterAt(t)); }
    internal double FromNative(double s) { return Domain.ParameterAt(NativeDomain.NormalizedParameterAt(s)); }

    public Point3d PointAt(double t) { return Evaluate(ToNative(t)); }
    public Point3d PointAtStart => Evaluate(NativeDomain.T0);
    public Point3d PointAtEnd => Evaluate(NativeDomain.T1);
    public bool IsClosed => PointAtStart.DistanceTo(PointAtEnd) < 1e-9;

    /// <summary>Native parameters of a fine sampling: every break, with steps between.</summary>
    internal virtual List<double> SampleParameters(int perSpan = 32)
    {
      var b = Breaks;
      var s = new List<double> { b[0] };
      for (int i = 0; i + 1 < b.Length; i++)
        for (int k = 1; k <= perSpan; k++) s.Add(b[i] + (b[i + 1] - b[i]) * k / perSpan);
      return s;
    }
    internal List<Point3d> Sample() { return SampleParameters().Select(Evaluate).ToList(); }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var box = BoundingBox.Empty;
      foreach (var p in Sample()) box.Union(p);
      return box;
    }

    public bool IsArc() { return this is ArcCurve; }

    public virtual NurbsCurve ToNurbsCurve() { throw Later("issue 4 (Bend_Vizualization)"); }
    public double GetLength() { throw Later("issue 5 (Forming)"); }
    public bool ClosestPoint(Point3d testPoint, out double t) { throw Later("issue 3 (Bending)"); }
    public Vector3d[] DerivativeAt(double t, int derivativeCount, CurveEvaluationSide side) { throw Later("issue 3 (Bending)"); }
    public double[] DivideByCount(int segmentCount, bool includeEnds) { throw Later("issue 5 (Forming)"); }
    public Point3d[] DivideEquidistant(double distance) { throw Later("issue 7 (Contouring)"); }
    public bool IsPolyline() { throw Later("issue 3 (Bending)"); }
    public bool TryGetPolyline(out Polyline polyline) { throw Later("issue 3 (Bending)"); }
    public PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength) { throw Later("issue 3 (Bending)"); }
    public Curve Extend(CurveEnd side, double length, CurveExtensionStyle style) { throw Later("issue 3 (Bending)"); }
    public Curve Trim(CurveEnd side, double length) { throw Later("issue 3 (Bending)"); }
    public Curve[] DuplicateSegments() { throw Later("issue 4 (Bend_Vizualization)"); }
    public bool MakeClosed(double tolerance) { throw Later("issue 7 (Contouring)"); }
    public Curve Fit(int degree, double fitTolerance, double angleTolerance) { throw Later("issue 7 (Contouring)"); }
    public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves) { throw Later("issue 7 (Contouring)"); }
    public static Curve CreateFilletCornersCurve(Curve curve, double radius, double tolerance, double angleTolerance) { throw Later("issue 4 (Bend_Vizualization)"); }
  }

  public class Polyline : List<Point3d>
  {
    public Polyline() { }
    public Polyline(IEnumerable<Point3d> points) : base(points) { }
    public Line[] GetSegments()
    {
      var s = new Line[Math.Max(0, Count - 1)];
      for (int i = 0; i < s.Length; i++) s[i] = new Line(this[i], this[i + 1]);
      return s;
    }
  }

  public class PolylineCurve : Curve
  {
    internal Polyline points;
    public PolylineCurve(IEnumerable<Point3d> points) { this.points = new Polyline(points); }
    internal override Interval NativeDomain => new Interval(0, points.Count - 1);
    internal override double[] Breaks => Enumerable.Range(0, points.Count).Select(i => (double)i).ToArray();
    internal override List<double> SampleParameters(int perSpan = 32) { return Breaks.ToList(); }
    internal override Point3d Evaluate(double s)
    {
      int i = Math.Max(0, Math.Min(points.Count - 2, (int)Math.Floor(s)));
      return new Line(points[i], points[i + 1]).PointAt(s - i);
    }
    internal override Curve Copy() { return new PolylineCurve(points) { Domain = Domain }; }
    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < points.Count; i++) { var p = points[i]; p.Transform(xform); points[i] = p; }
      return true;
    }
  }

  public class LineCurve : Curve
  {
    internal Line line;
    public LineCurve(Line line) { this.line = line; }
    public Line Line => line;
    internal override Interval NativeDomain => new Interval(0, line.Length);
    internal override double[] Breaks => new[] { 0, line.Length };
    internal override Point3d Evaluate(double s) { return line.Length == 0 ? line.From : line.PointAt(s / line.Length); }
    internal override Curve Copy() { return new LineCurve(line) { Domain = Domain }; }
    public override bool Transform(Transform xform) { return line.Transform(xform); }
  }

  /// <summary>Clamped uniform knots: span i of a degree-p curve with n points runs over [i, i+1], n - p spans.</summary>
  public class NurbsCurve : Curve
  {
    internal List<Point3d> cvs;
    internal int degree;
    NurbsCurve(int degree, IEnumerable<Point3d> points)
    {
      cvs = points.ToList();
      this.degree = Math.Min(degree, cvs.Count - 1);
    }
    public static NurbsCurve Create(bool periodic, int degree, IEnumerable<Point3d> points) { return new NurbsCurve(degree, points); }
    public int Degree => degree;
    public NurbsCurvePointList Points => new NurbsCurvePointList(cvs);
    int Spans => cvs.Count - degree;
    internal override Interval NativeDomain => new Interval(0, Spans);
    internal override double[] Breaks => Enumerable.Range(0, Spans + 1).Select(i => (double)i).ToArray();
    internal override List<double> SampleParameters(int perSpan = 32) { return base.SampleParameters(degree == 1 ? 1 : perSpan); }
    double Knot(int i) { return Math.Max(0, Math.Min(Spans, i - degree)); }
    /// <summary>De Boor's algorithm.</summary>
    internal override Point3d Evaluate(double s)
    {
      s = Math.Max(0, Math.Min(Spans, s));
      int k = Math.Min(Spans - 1, (int)Math.Floor(s)) + degree;
      var d = new Point3d[degree + 1];
      for (int j = 0; j <= degree; j++) d[j] = cvs[j + k - degree];
      for (int r = 1; r <= degree; r++)
        for (int j = degree; j >= r; j--)
        {
          int i = j + k - degree;
          double den = Knot(i + degree - r + 1) - Knot(i);
          double a = den == 0 ? 0 : (s - Knot(i)) / den;
          d[j] = d[j - 1] * (1 - a) + d[j] * a;
        }
      return d[degree];
    }
    internal override Curve Copy() { return new NurbsCurve(degree, cvs) { Domain = Domain }; }
    public override NurbsCurve ToNurbsCurve() { return (NurbsCurve)Copy(); }
    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < cvs.Count; i++) { var p = cvs[i]; p.Transform(xform); cvs[i] = p; }
      return true;
    }
  }

  /// <summary>Segments joined end to end; segment i runs over [i, i+1].</summary>
  public class PolyCurve : Curve
  {
    internal List<Curve> segments = new List<Curve>();
    public PolyCurve() { }
    internal PolyCurve(IEnumerable<Curve> segs) { segments = segs.ToList(); }
    internal override Interval NativeDomain => new Interval(0, segments.Count);
    internal override double[] Breaks => Enumerable.Range(0, segments.Count + 1).Select(i => (double)i).ToArray();
    internal override List<double> SampleParameters(int perSpan = 32)
    {
      var s = new List<double> { 0 };
      for (int i = 0; i < segments.Count; i++)
      {
        var seg = segments[i];
        var sp = seg.SampleParameters(perSpan);
        var dom = seg.NativeDomain;
        s.AddRange(sp.Skip(1).Select(x => i + dom.NormalizedParameterAt(x)));
      }
      return s;
    }
    internal override Point3d Evaluate(double s)
    {
      int i = Math.Max(0, Math.Min(segments.Count - 1, (int)Math.Floor(s)));
      var seg = segments[i];
      return seg.Evaluate(seg.NativeDomain.ParameterAt(s - i));
    }
    internal override Curve Copy() { return new PolyCurve(segments.Select(c => c.Copy())) { Domain = Domain }; }
    public override bool Transform(Transform xform)
    {
      foreach (var c in segments) c.Transform(xform);
      return true;
    }
  }

  /// <summary>An arc on a plane, centred on its origin, from its X axis through angle radians.</summary>
  public class ArcCurve : Curve
  {
    internal Plane plane;
    internal double radius, angle;
    internal ArcCurve(Plane plane, double radius, double angle) { this.plane = plane; this.radius = radius; this.angle = angle; }
    internal override Interval NativeDomain => new Interval(0, angle);
    internal override double[] Breaks => new[] { 0, angle };
    internal override Point3d Evaluate(double s) { return plane.Origin + plane.XAxis * (radius * Math.Cos(s)) + plane.YAxis * (radius * Math.Sin(s)); }
    internal override Curve Copy() { return new ArcCurve(plane, radius, angle) { Domain = Domain }; }
    public override bool Transform(Transform xform)
    {
      var o = plane.Origin; o.Transform(xform); plane.Origin = o;
      plane.XAxis.Transform(xform); plane.YAxis.Transform(xform); plane.ZAxis.Transform(xform);
      return true;
    }
  }

  public struct ControlPoint
  {
    public double X, Y, Z;
    internal ControlPoint(Point3d p) { X = p.X; Y = p.Y; Z = p.Z; }
  }
}

namespace Rhino.Geometry.Collections
{
  public class NurbsCurvePointList : IEnumerable<ControlPoint>
  {
    readonly List<Point3d> cvs;
    internal NurbsCurvePointList(List<Point3d> cvs) { this.cvs = cvs; }
    public int Count => cvs.Count;
    public ControlPoint this[int index] => new ControlPoint(cvs[index]);
    public IEnumerator<ControlPoint> GetEnumerator() { return cvs.Select(p => new ControlPoint(p)).GetEnumerator(); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }
}
