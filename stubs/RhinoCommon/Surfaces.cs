// Stand-in for Rhino (RhinoCommon): surfaces, Breps, remeshing and plane intersections.
// Rhino is not available here; this is a plain replacement written from the project's calls.
using System;
using System.Collections.Generic;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  public struct SurfaceCurvature
  {
    public double Gaussian { get; internal set; }
  }

  public class Surface : GeometryBase
  {
    public Interval Domain(int direction) { throw Curve.Later("issue 6 (Analyser)"); }
    public Point3d PointAt(double u, double v) { throw Curve.Later("issue 6 (Analyser)"); }
    public bool ClosestPoint(Point3d testPoint, out double u, out double v) { throw Curve.Later("issue 6 (Analyser)"); }
    public SurfaceCurvature CurvatureAt(double u, double v) { throw Curve.Later("issue 6 (Analyser)"); }
    public override BoundingBox GetBoundingBox(bool accurate) { throw Curve.Later("issue 5 (Forming)"); }
    public override bool Transform(Transform xform) { throw Curve.Later("issue 5 (Forming)"); }
  }

  public class NurbsSurface : Surface
  {
    public static NurbsSurface CreateFromPoints(IEnumerable<Point3d> points, int uCount, int vCount, int uDegree, int vDegree) { throw Curve.Later("issue 5 (Forming)"); }
  }

  public class BrepFace : Surface
  {
    public bool ShrinkSurfaceToEdge() { throw Curve.Later("issue 6 (Analyser)"); }
  }

  public class Brep : GeometryBase
  {
    public BrepFaceList Faces => throw Curve.Later("issue 6 (Analyser)");
    public static Brep CreateFromSurface(Surface surface) { throw Curve.Later("issue 5 (Forming)"); }
    public static Brep TryConvertBrep(GeometryBase geometry) { throw Curve.Later("issue 6 (Analyser)"); }
    public static Curve[] CreateContourCurves(Brep brepToContour, Point3d contourStart, Point3d contourEnd, double interval) { throw Curve.Later("issue 7 (Contouring)"); }
    public override BoundingBox GetBoundingBox(bool accurate) { throw Curve.Later("issue 5 (Forming)"); }
    public override bool Transform(Transform xform) { throw Curve.Later("issue 5 (Forming)"); }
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
    public BrepFace this[int index] => throw Curve.Later("issue 6 (Analyser)");
  }
}

namespace Rhino.Geometry.Intersect
{
  public static class Intersection
  {
    public static bool BrepPlane(Brep brep, Plane plane, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints) { throw Curve.Later("issue 7 (Contouring)"); }
  }
}
