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
    public override GeometryBase Duplicate() { return Copy(); }

    /// <summary>Degree 1 through the vertices of a straight-piece curve; any other curve (an arc)
    /// comes back as a fine degree-1 approximation.</summary>
    public virtual NurbsCurve ToNurbsCurve()
    {
      return NurbsCurve.Create(false, 1, (IEnumerable<Point3d>)AsPolyline() ?? SampleParameters(64).Select(Evaluate));
    }

    /// <summary>The curve's own points when it is made of straight pieces, else null.</summary>
    internal virtual Polyline AsPolyline() { return null; }
    /// <summary>The piece between two native parameters, of the same kind where it can be.</summary>
    internal abstract Curve SubCurve(double s0, double s1);

    /// <summary>Sample points with their native parameters and running arc length.</summary>
    internal List<(double s, Point3d p, double length)> LengthTable()
    {
      var table = new List<(double, Point3d, double)>();
      double length = 0;
      Point3d last = Point3d.Unset;
      foreach (double s in SampleParameters())
      {
        var p = Evaluate(s);
        if (table.Count > 0) length += p.DistanceTo(last);
        table.Add((s, p, length));
        last = p;
      }
      return table;
    }

    /// <summary>The native parameter at the given arc length from the start.</summary>
    internal double LengthParameter(double length)
    {
      var table = LengthTable();
      for (int i = 1; i < table.Count; i++)
        if (table[i].length >= length)
        {
          double span = table[i].length - table[i - 1].length;
          double f = span > 0 ? (length - table[i - 1].length) / span : 0;
          return table[i - 1].s + f * (table[i].s - table[i - 1].s);
        }
      return NativeDomain.T1;
    }

    public double GetLength() { var table = LengthTable(); return table[table.Count - 1].length; }

    /// <summary>The parameter of the nearest point: the nearest chord of the sampling, then a
    /// golden-section search on the curve around it.</summary>
    public bool ClosestPoint(Point3d testPoint, out double t)
    {
      var table = LengthTable();
      double best = double.MaxValue;
      int nearest = 0;
      for (int i = 0; i + 1 < table.Count; i++)
      {
        Vector3d d = table[i + 1].p - table[i].p;
        double f = d.SquareLength > 0 ? Math.Max(0, Math.Min(1, Vector3d.Dot(testPoint - table[i].p, d) / d.SquareLength)) : 0;
        double dist = testPoint.DistanceTo(table[i].p + d * f);
        if (dist < best) { best = dist; nearest = i; }
      }
      double a = table[Math.Max(0, nearest - 1)].s, b = table[Math.Min(table.Count - 1, nearest + 2)].s, g = (Math.Sqrt(5) - 1) / 2;
      for (int k = 0; k < 60; k++)
      {
        double c = b - g * (b - a), e = a + g * (b - a);
        if (testPoint.DistanceTo(Evaluate(c)) < testPoint.DistanceTo(Evaluate(e))) b = e; else a = c;
      }
      t = FromNative((a + b) / 2);
      return true;
    }

    /// <summary>{point, first derivative}; Below and Above take the span on that side of t, and an
    /// end of the curve takes its own span.</summary>
    public Vector3d[] DerivativeAt(double t, int derivativeCount, CurveEvaluationSide side)
    {
      double s = ToNative(t), h = 1e-7 * Math.Max(1, NativeDomain.Length);
      double a = s - h, b = s + h;
      if (side == CurveEvaluationSide.Below || b > NativeDomain.T1) b = s;
      if (side == CurveEvaluationSide.Above || a < NativeDomain.T0) a = s;
      if (a == b) { a = Math.Max(NativeDomain.T0, s - h); b = Math.Min(NativeDomain.T1, s + h); }
      Vector3d d = (Evaluate(b) - Evaluate(a)) / (b - a) * (NativeDomain.Length / Domain.Length);
      var p = Evaluate(s);
      return new[] { new Vector3d(p.X, p.Y, p.Z), d };
    }

    /// <summary>Parameters at equal arc length; a closed curve does not repeat its start.</summary>
    public double[] DivideByCount(int segmentCount, bool includeEnds)
    {
      if (segmentCount < 1) return null;
      double length = GetLength();
      int last = IsClosed || !includeEnds ? segmentCount - 1 : segmentCount;
      var result = new List<double>();
      for (int k = includeEnds ? 0 : 1; k <= last; k++)
        result.Add(FromNative(LengthParameter(length * k / segmentCount)));
      return result.ToArray();
    }

    /// <summary>From the start, each point the straight distance away from the one before; null
    /// when no point lies that far from the start (a curve shorter than the distance).</summary>
    public Point3d[] DivideEquidistant(double distance)
    {
      var pts = Sample();
      var result = new List<Point3d> { pts[0] };
      for (int i = 1; i < pts.Count; i++)
        while (result[result.Count - 1].DistanceTo(pts[i]) >= distance)
        {
          // The point on chord (i-1, i) at the distance from the last one: a root of |a + f d - c| = distance.
          Point3d c = result[result.Count - 1], a = pts[i - 1];
          Vector3d d = pts[i] - a, ac = a - c;
          double qa = d.SquareLength, qb = 2 * Vector3d.Dot(ac, d), qc = ac.SquareLength - distance * distance;
          double f = (-qb + Math.Sqrt(Math.Max(0, qb * qb - 4 * qa * qc))) / (2 * qa);
          result.Add(a + d * f);
        }
      return result.Count > 1 ? result.ToArray() : null;
    }
    public bool IsPolyline() { return AsPolyline() != null; }
    public bool TryGetPolyline(out Polyline polyline)
    {
      polyline = AsPolyline();
      return polyline != null;
    }

    /// <summary>Vertices placed along the curve: each segment is as long as the curve stays within
    /// tolerance of it, but no shorter than minimumLength (a short last piece joins the one before)
    /// and no longer than maximumLength.</summary>
    public PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength)
    {
      var pts = SampleParameters(256).Select(Evaluate).ToList();
      var vertices = new List<Point3d> { pts[0] };
      int i = 0;
      while (i < pts.Count - 1)
      {
        int best = i + 1;
        for (int j = i + 1; j < pts.Count; j++)
        {
          double chord = pts[i].DistanceTo(pts[j]);
          if (chord > maximumLength) break;
          var line = new Line(pts[i], pts[j]);
          double deviation = 0;
          for (int k = i + 1; k < j; k++)
          {
            Vector3d d = line.Direction;
            double f = Vector3d.Dot(pts[k] - line.From, d) / d.SquareLength;
            deviation = Math.Max(deviation, pts[k].DistanceTo(line.PointAt(f)));
          }
          if (deviation > tolerance && pts[i].DistanceTo(pts[best]) >= minimumLength) break;
          best = j;
        }
        vertices.Add(pts[best]);
        i = best;
      }
      if (vertices.Count > 2 && vertices[vertices.Count - 1].DistanceTo(vertices[vertices.Count - 2]) < minimumLength)
        vertices.RemoveAt(vertices.Count - 2);
      return new PolylineCurve(vertices);
    }

    /// <summary>A PolyCurve of this curve and a straight piece along the tangent at its end (the
    /// only end the project extends).</summary>
    public Curve Extend(CurveEnd side, double length, CurveExtensionStyle style)
    {
      var parts = this is PolyCurve pc ? pc.segments.Select(c => c.Copy()).ToList() : new List<Curve> { Copy() };
      Vector3d tangent = DerivativeAt(Domain.T1, 1, CurveEvaluationSide.Below)[1];
      tangent.Unitize();
      parts.Add(new LineCurve(new Line(PointAtEnd, PointAtEnd + tangent * length)));
      return new PolyCurve(parts);
    }

    /// <summary>Cuts that arc length off the start (the only end the project trims); null when
    /// nothing would be left.</summary>
    public Curve Trim(CurveEnd side, double length)
    {
      if (length >= GetLength()) return null;
      return SubCurve(LengthParameter(length), NativeDomain.T1);
    }

    /// <summary>The vertices of a straight-piece curve between two native parameters.</summary>
    internal List<Point3d> PiecePoints(double s0, double s1)
    {
      var pts = new List<Point3d> { Evaluate(s0) };
      pts.AddRange(Breaks.Where(b => b > s0 && b < s1).Select(Evaluate));
      pts.Add(Evaluate(s1));
      return pts;
    }

    /// <summary>A poly-curve's pieces, or a polyline's straight pieces, as separate curves.</summary>
    public Curve[] DuplicateSegments()
    {
      if (this is PolyCurve pc) return pc.segments.SelectMany(c => c.DuplicateSegments()).ToArray();
      var pl = AsPolyline();
      if (pl != null) return pl.GetSegments().Select(l => (Curve)new LineCurve(l)).ToArray();
      return new[] { Copy() };
    }
    /// <summary>Moves the end onto the start when the gap is within tolerance (any gap when the
    /// tolerance is not positive); false when the gap is larger or the kind can't move its end.</summary>
    public bool MakeClosed(double tolerance)
    {
      if (IsClosed) return true;
      if (tolerance > 0 && PointAtStart.DistanceTo(PointAtEnd) > tolerance) return false;
      return MoveEnd(PointAtStart);
    }
    internal virtual bool MoveEnd(Point3d end) { return false; }

    /// <summary>A NurbsCurve of that degree whose control points are the curve's samples less
    /// those within fitTolerance of a straight run (Douglas-Peucker), so straighter curves keep
    /// fewer.</summary>
    public Curve Fit(int degree, double fitTolerance, double angleTolerance)
    {
      var pts = Sample();
      var keep = new bool[pts.Count];
      keep[0] = keep[pts.Count - 1] = true;
      var spans = new Stack<(int, int)>();
      spans.Push((0, pts.Count - 1));
      while (spans.Count > 0)
      {
        var (a, b) = spans.Pop();
        var chord = new Line(pts[a], pts[b]);
        int worst = -1;
        double far = fitTolerance;
        for (int k = a + 1; k < b; k++)
        {
          Vector3d d = chord.Direction;
          double f = d.SquareLength > 0 ? Vector3d.Dot(pts[k] - chord.From, d) / d.SquareLength : 0;
          double off = pts[k].DistanceTo(chord.PointAt(f));
          if (off > far) { far = off; worst = k; }
        }
        if (worst < 0) continue;
        keep[worst] = true;
        spans.Push((a, worst));
        spans.Push((worst, b));
      }
      return NurbsCurve.Create(false, degree, pts.Where((p, k) => keep[k]));
    }

    /// <summary>Chains curves whose ends meet within the document's tolerance, in the order given
    /// and without reversing any; each chain of two or more becomes a PolyCurve.</summary>
    public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves)
    {
      double tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
      var left = inputCurves.ToList();
      var joined = new List<Curve>();
      while (left.Count > 0)
      {
        var chain = new List<Curve> { left[0] };
        left.RemoveAt(0);
        for (bool grew = true; grew;)
        {
          grew = false;
          foreach (var c in left.ToList())
          {
            if (chain[chain.Count - 1].PointAtEnd.DistanceTo(c.PointAtStart) <= tol) chain.Add(c);
            else if (c.PointAtEnd.DistanceTo(chain[0].PointAtStart) <= tol) chain.Insert(0, c);
            else continue;
            left.Remove(c);
            grew = true;
          }
        }
        joined.Add(chain.Count == 1 ? chain[0].Copy() : new PolyCurve(chain.SelectMany(c => c is PolyCurve p ? p.segments : new List<Curve> { c }).Select(c => c.Copy())));
      }
      return joined.ToArray();
    }
    /// <summary>A PolyCurve of line pieces and, at each interior corner that turns by more than
    /// angleTolerance, an arc of that radius tangent to both sides.</summary>
    public static Curve CreateFilletCornersCurve(Curve curve, double radius, double tolerance, double angleTolerance)
    {
      var pl = curve.AsPolyline();
      if (pl == null) return null;
      var parts = new List<Curve>();
      Point3d from = pl[0];
      for (int i = 1; i < pl.Count - 1; i++)
      {
        Vector3d u = pl[i] - pl[i - 1], v = pl[i + 1] - pl[i];
        double turn = Vector3d.VectorAngle(u, v);
        if (!(turn > angleTolerance)) continue;
        u.Unitize();
        v.Unitize();
        double d = radius * Math.Tan(turn / 2);
        Point3d t1 = pl[i] - u * d;
        Vector3d inward = v - u * Vector3d.Dot(u, v);
        inward.Unitize();
        Point3d centre = t1 + inward * radius;
        if (t1.DistanceTo(from) > tolerance) parts.Add(new LineCurve(new Line(from, t1)));
        parts.Add(new ArcCurve(new Plane(centre, t1 - centre, u), radius, turn));
        from = pl[i] + v * d;
      }
      if (pl[pl.Count - 1].DistanceTo(from) > tolerance) parts.Add(new LineCurve(new Line(from, pl[pl.Count - 1])));
      return new PolyCurve(parts);
    }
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
    internal override Polyline AsPolyline() { return new Polyline(points); }
    internal override bool MoveEnd(Point3d end) { points[points.Count - 1] = end; return true; }
    internal override Curve SubCurve(double s0, double s1) { return new PolylineCurve(PiecePoints(s0, s1)); }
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
    internal override Interval NativeDomain => new Interval(0, line.Length);
    internal override double[] Breaks => new[] { 0, line.Length };
    internal override Point3d Evaluate(double s) { return line.Length == 0 ? line.From : line.PointAt(s / line.Length); }
    internal override Curve Copy() { return new LineCurve(line) { Domain = Domain }; }
    internal override Polyline AsPolyline() { return new Polyline { line.From, line.To }; }
    internal override Curve SubCurve(double s0, double s1) { return new LineCurve(new Line(Evaluate(s0), Evaluate(s1))); }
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
    public NurbsCurvePointList Points => new NurbsCurvePointList(cvs);
    int Spans => cvs.Count - degree;
    internal override Interval NativeDomain => new Interval(0, Spans);
    internal override double[] Breaks => Enumerable.Range(0, Spans + 1).Select(i => (double)i).ToArray();
    internal override List<double> SampleParameters(int perSpan = 32) { return base.SampleParameters(degree == 1 ? 1 : perSpan); }
    internal override Point3d Evaluate(double s) { return DeBoor(cvs, degree, s); }
    /// <summary>De Boor's algorithm on clamped uniform knots.</summary>
    internal static Point3d DeBoor(IList<Point3d> cvs, int degree, double s)
    {
      int spans = cvs.Count - degree;
      Func<int, double> knot = i => Math.Max(0, Math.Min(spans, i - degree));
      s = Math.Max(0, Math.Min(spans, s));
      int k = Math.Min(spans - 1, (int)Math.Floor(s)) + degree;
      var d = new Point3d[degree + 1];
      for (int j = 0; j <= degree; j++) d[j] = cvs[j + k - degree];
      for (int r = 1; r <= degree; r++)
        for (int j = degree; j >= r; j--)
        {
          int i = j + k - degree;
          double den = knot(i + degree - r + 1) - knot(i);
          double a = den == 0 ? 0 : (s - knot(i)) / den;
          d[j] = d[j - 1] * (1 - a) + d[j] * a;
        }
      return d[degree];
    }
    internal override Curve Copy() { return new NurbsCurve(degree, cvs) { Domain = Domain }; }
    public override NurbsCurve ToNurbsCurve() { return (NurbsCurve)Copy(); }
    internal override Polyline AsPolyline() { return degree == 1 ? new Polyline(cvs) : null; }
    internal override bool MoveEnd(Point3d end) { cvs[cvs.Count - 1] = end; return true; }
    /// <summary>Exact for degree 1; a higher degree comes back as a fine degree-1 approximation.</summary>
    internal override Curve SubCurve(double s0, double s1)
    {
      var pts = degree == 1 ? PiecePoints(s0, s1) : Enumerable.Range(0, 257).Select(k => Evaluate(s0 + (s1 - s0) * k / 256)).ToList();
      return Create(false, 1, pts);
    }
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
    internal override Polyline AsPolyline()
    {
      var parts = segments.Select(c => c.AsPolyline()).ToList();
      if (parts.Any(p => p == null)) return null;
      var all = new Polyline(parts[0]);
      foreach (var p in parts.Skip(1)) all.AddRange(p.Skip(1));
      return all;
    }
    internal override bool MoveEnd(Point3d end) { return segments[segments.Count - 1].MoveEnd(end); }
    /// <summary>Keeps the pieces inside [s0, s1], cut at the ends; pieces of no length are dropped.</summary>
    internal override Curve SubCurve(double s0, double s1)
    {
      var parts = new List<Curve>();
      for (int i = 0; i < segments.Count; i++)
      {
        double a = Math.Max(s0, i), b = Math.Min(s1, i + 1);
        if (b - a < 1e-9) continue;
        var dom = segments[i].NativeDomain;
        parts.Add(segments[i].SubCurve(dom.ParameterAt(a - i), dom.ParameterAt(b - i)));
      }
      return new PolyCurve(parts);
    }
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
    internal override Curve SubCurve(double s0, double s1)
    {
      var p = plane;
      p.Rotate(s0, p.ZAxis);
      return new ArcCurve(p, radius, s1 - s0);
    }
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
