// Stand-in for Rhino (RhinoCommon): points, vectors, lines, planes, intervals, transforms and boxes.
// Rhino is not available here; this is a plain replacement written from the project's calls.
using System;

namespace Rhino.Geometry
{
  public struct Point3d
  {
    public double X, Y, Z;
    public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public static Point3d Unset => new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);
    public static Point3d Origin => new Point3d(0, 0, 0);
    public double DistanceTo(Point3d p) { return (this - p).Length; }
    public double DistanceToSquared(Point3d p) { return (this - p).SquareLength; }
    public void Transform(Transform xform) { this = xform.Apply(this); }
    public static Point3d operator +(Point3d p, Vector3d v) { return new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z); }
    public static Point3d operator -(Point3d p, Vector3d v) { return new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z); }
    public static Vector3d operator -(Point3d a, Point3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
    public static Point3d operator +(Point3d a, Point3d b) { return new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
    public static Point3d operator *(Point3d p, double s) { return new Point3d(p.X * s, p.Y * s, p.Z * s); }
    public static implicit operator Point3d(Point3f p) { return new Point3d(p.X, p.Y, p.Z); }
    public override string ToString() { return $"{X},{Y},{Z}"; }
  }

  public struct Point3f
  {
    public float X, Y, Z;
    public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }
  }

  public struct Vector3d
  {
    public double X, Y, Z;
    public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public Vector3d(Vector3f v) { X = v.X; Y = v.Y; Z = v.Z; }
    public static Vector3d XAxis => new Vector3d(1, 0, 0);
    public static Vector3d YAxis => new Vector3d(0, 1, 0);
    public static Vector3d ZAxis => new Vector3d(0, 0, 1);
    public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);
    public double Length => Math.Sqrt(SquareLength);
    public double SquareLength => X * X + Y * Y + Z * Z;
    /// <summary>
    /// Only X is tested against the unset value, and infinities pass, unlike Rhino, where IsValid
    /// needs each of X, Y and Z to be a valid double (not unset, NaN or infinite).
    /// </summary>
    public bool IsValid => X != RhinoMath.UnsetValue && !double.IsNaN(X) && !double.IsNaN(Y) && !double.IsNaN(Z);
    public bool Unitize()
    {
      double l = Length;
      if (!(l > 0) || !IsValid) return false;
      X /= l; Y /= l; Z /= l;
      return true;
    }
    public void Transform(Transform xform) { this = xform.Apply(this); }
    public static Vector3d CrossProduct(Vector3d a, Vector3d b)
    {
      return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    }
    internal static double Dot(Vector3d a, Vector3d b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
    /// <summary>The angle between a and b, in [0, pi].</summary>
    public static double VectorAngle(Vector3d a, Vector3d b)
    {
      if (!a.Unitize() || !b.Unitize()) return RhinoMath.UnsetValue;
      return Math.Acos(Math.Max(-1, Math.Min(1, Dot(a, b))));
    }
    /// <summary>The angle from a to b about the plane's normal, in [0, 2pi).</summary>
    public static double VectorAngle(Vector3d a, Vector3d b, Plane plane)
    {
      double ax = Dot(a, plane.XAxis), ay = Dot(a, plane.YAxis);
      double bx = Dot(b, plane.XAxis), by = Dot(b, plane.YAxis);
      double angle = Math.Atan2(by, bx) - Math.Atan2(ay, ax);
      if (angle < 0) angle += 2 * Math.PI;
      return angle >= 2 * Math.PI ? 0 : angle;
    }
    /// <summary>1 when parallel within the angle tolerance, -1 when anti-parallel, else 0.</summary>
    public int IsParallelTo(Vector3d other, double angleTolerance)
    {
      double angle = VectorAngle(this, other);
      if (angle == RhinoMath.UnsetValue) return 0;
      if (angle <= angleTolerance) return 1;
      if (angle >= Math.PI - angleTolerance) return -1;
      return 0;
    }
    public static Vector3d operator *(Vector3d v, double s) { return new Vector3d(v.X * s, v.Y * s, v.Z * s); }
    public static Vector3d operator *(double s, Vector3d v) { return v * s; }
    public static Vector3d operator /(Vector3d v, double s) { return new Vector3d(v.X / s, v.Y / s, v.Z / s); }
    public static Vector3d operator +(Vector3d a, Vector3d b) { return new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
    public static Vector3d operator -(Vector3d a, Vector3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
    public static Vector3d operator -(Vector3d v) { return new Vector3d(-v.X, -v.Y, -v.Z); }
    public static implicit operator Vector3d(Vector3f v) { return new Vector3d(v); }
    public override string ToString() { return $"{X},{Y},{Z}"; }
  }

  public struct Vector3f
  {
    public float X, Y, Z;
    public Vector3f(float x, float y, float z) { X = x; Y = y; Z = z; }
  }

  public struct Interval
  {
    public double T0, T1;
    public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
    public double Length => T1 - T0;
    /// <summary>The parameter at the normalised position t (0 at T0, 1 at T1).</summary>
    public double ParameterAt(double t) { return T0 + t * (T1 - T0); }
    public double NormalizedParameterAt(double value) { return Length == 0 ? 0 : (value - T0) / Length; }
  }

  public struct Line
  {
    public Point3d From, To;
    public Line(Point3d from, Point3d to) { From = from; To = to; }
    public Line(Point3d start, Vector3d direction, double length)
    {
      From = start;
      direction.Unitize();
      To = start + direction * length;
    }
    public static Line Unset => new Line(Point3d.Unset, Point3d.Unset);
    public double Length => From.DistanceTo(To);
    public Vector3d Direction => To - From;
    public Point3d PointAt(double t) { return From + (To - From) * t; }
    /// <summary>Lengthens the line by a at its start and b at its end.</summary>
    public bool Extend(double distanceFrom, double distanceTo)
    {
      Vector3d d = Direction;
      if (!d.Unitize()) return false;
      From = From - d * distanceFrom;
      To = To + d * distanceTo;
      return true;
    }
    public bool Transform(Transform xform)
    {
      From.Transform(xform);
      To.Transform(xform);
      return true;
    }
    public NurbsCurve ToNurbsCurve() { return NurbsCurve.Create(false, 1, new[] { From, To }); }
  }

  public struct Plane
  {
    Point3d origin;
    public Vector3d XAxis, YAxis, ZAxis;
    /// <summary>A plane through origin; the axes are orthonormalised from the two directions.</summary>
    public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
    {
      this.origin = origin;
      xDirection.Unitize();
      Vector3d z = Vector3d.CrossProduct(xDirection, yDirection);
      z.Unitize();
      XAxis = xDirection;
      ZAxis = z;
      YAxis = Vector3d.CrossProduct(z, xDirection);
    }
    public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
    public static Plane Unset => new Plane { origin = Point3d.Unset, XAxis = Vector3d.Unset, YAxis = Vector3d.Unset, ZAxis = Vector3d.Unset };
    public Point3d Origin { get { return origin; } set { origin = value; } }
    public Vector3d Normal => ZAxis;
    /// <summary>Rotates the axes by angle (radians) about axis through the origin.</summary>
    public bool Rotate(double angle, Vector3d axis)
    {
      if (!axis.Unitize()) return false;
      Transform r = Geometry.Transform.Rotation(angle, axis, origin);
      XAxis.Transform(r);
      YAxis.Transform(r);
      ZAxis.Transform(r);
      return true;
    }
    public bool Translate(Vector3d delta)
    {
      origin = origin + delta;
      return true;
    }
    public override string ToString() { return $"O({origin}) Z({ZAxis})"; }
  }

  /// <summary>An affine 4x4 transformation; the matrix is never changed after creation.</summary>
  public struct Transform
  {
    /// <summary>
    /// A default Transform here has a null matrix, so applying it throws, unlike Rhino, where the
    /// matrix entries are fields of the struct itself.
    /// </summary>
    readonly double[] m;
    Transform(double[] m) { this.m = m; }
    public static Transform Translation(Vector3d motion)
    {
      return new Transform(new double[] { 1, 0, 0, motion.X, 0, 1, 0, motion.Y, 0, 0, 1, motion.Z });
    }
    /// <summary>Rotation by angle (radians) about world Z through center.</summary>
    public static Transform Rotation(double angle, Point3d center) { return Rotation(angle, Vector3d.ZAxis, center); }
    internal static Transform Rotation(double angle, Vector3d axis, Point3d center)
    {
      axis.Unitize();
      double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
      double x = axis.X, y = axis.Y, z = axis.Z;
      var r = new double[]
      {
        t * x * x + c, t * x * y - s * z, t * x * z + s * y, 0,
        t * x * y + s * z, t * y * y + c, t * y * z - s * x, 0,
        t * x * z - s * y, t * y * z + s * x, t * z * z + c, 0
      };
      for (int i = 0; i < 3; i++)
        r[4 * i + 3] = (i == 0 ? center.X : i == 1 ? center.Y : center.Z) - (r[4 * i] * center.X + r[4 * i + 1] * center.Y + r[4 * i + 2] * center.Z);
      return new Transform(r);
    }
    /// <summary>Projects onto the plane along its normal.</summary>
    public static Transform PlanarProjection(Plane plane)
    {
      Vector3d n = plane.ZAxis;
      double d = Vector3d.Dot(new Vector3d(plane.Origin.X, plane.Origin.Y, plane.Origin.Z), n);
      return new Transform(new double[]
      {
        1 - n.X * n.X, -n.X * n.Y, -n.X * n.Z, d * n.X,
        -n.Y * n.X, 1 - n.Y * n.Y, -n.Y * n.Z, d * n.Y,
        -n.Z * n.X, -n.Z * n.Y, 1 - n.Z * n.Z, d * n.Z
      });
    }
    /// <summary>
    /// Only the three top rows are stored and points are never divided by a fourth coordinate,
    /// unlike Rhino, which keeps the full 4x4 matrix and divides transformed points by w.
    /// </summary>
    internal Point3d Apply(Point3d p)
    {
      return new Point3d(m[0] * p.X + m[1] * p.Y + m[2] * p.Z + m[3], m[4] * p.X + m[5] * p.Y + m[6] * p.Z + m[7], m[8] * p.X + m[9] * p.Y + m[10] * p.Z + m[11]);
    }
    internal Vector3d Apply(Vector3d v)
    {
      return new Vector3d(m[0] * v.X + m[1] * v.Y + m[2] * v.Z, m[4] * v.X + m[5] * v.Y + m[6] * v.Z, m[8] * v.X + m[9] * v.Y + m[10] * v.Z);
    }
  }

  public struct BoundingBox
  {
    public Point3d Min, Max;
    public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }
    public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
    public bool IsValid => Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
    public Point3d Center => new Point3d((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);
    internal void Union(Point3d p)
    {
      if (!IsValid) { Min = Max = p; return; }
      Min = new Point3d(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
      Max = new Point3d(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
    }
    /// <summary>The bottom ring (0-3) counter-clockwise from Min, then the top ring (4-7).</summary>
    public Point3d[] GetCorners()
    {
      var c = new Point3d[8];
      for (int i = 0; i < 8; i++)
      {
        int r = i % 4;
        c[i] = new Point3d(r == 1 || r == 2 ? Max.X : Min.X, r >= 2 ? Max.Y : Min.Y, i < 4 ? Min.Z : Max.Z);
      }
      return c;
    }
    /// <summary>Edges 0-3 ring the bottom, 4-7 the top, 8-11 run from bottom to top.</summary>
    public Line[] GetEdges()
    {
      var c = GetCorners();
      var e = new Line[12];
      for (int i = 0; i < 4; i++)
      {
        e[i] = new Line(c[i], c[(i + 1) % 4]);
        e[i + 4] = new Line(c[i + 4], c[(i + 1) % 4 + 4]);
        e[i + 8] = new Line(c[i], c[i + 4]);
      }
      return e;
    }
  }
}
