/*
 * Static helpers and small stateful classes for Rhino geometry and Grasshopper data trees. The
 * tree helpers copy a GH_Structure into a DataTree, regroup curves by index, average points per
 * branch, sort branches by height and cluster points by distance. Most of them hand their result
 * back through a ref parameter. The geometry classes work in two steps: a constructor stores
 * inputs, then a method computes and writes its result to a public field (pline, lengths, side,
 * Frame, outputList). Callers must run that method before reading the field. Rebuild, EstimateSide
 * and computeFrame read their inputs from their own arguments, not from the fields the constructor
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino;
using Grasshopper;
using Grasshopper.Kernel.Types;
using Rhino.Collections;
using Grasshopper.Kernel.Data;
using Rhino.Geometry.Intersect;

namespace Porcupine.Core.Utils
{
  public static class MeshClean
  {
    public static Mesh Clean(Mesh mesh)
    {
      // Works on a copy, so the caller's mesh is left untouched.
      Rhino.Geometry.Mesh cleanMesh = new Rhino.Geometry.Mesh();
      cleanMesh.CopyFrom(mesh);
      // Degenerate faces are removed first so that vertices used only by them become unused and
      // are dropped by the next step.
      cleanMesh.Faces.CullDegenerateFaces();
      cleanMesh.Vertices.CullUnused();
      // Both flags are true, so vertices at the same location merge even when their normals or
      // other per-vertex data differ.
      cleanMesh.Vertices.CombineIdentical(true, true);
      // Normals are recomputed only after the topology changes, because merging and culling
      // invalidate the old ones.
      cleanMesh.Normals.ComputeNormals();
      cleanMesh.FaceNormals.ComputeFaceNormals();
      cleanMesh.Compact();
      return cleanMesh;
    }
  }
  public static class ComputeVecs
  {
    public static Vector3d ComputeVec(Line l)
    {
      // From minus To gives a vector pointing from the line's end back to its start, which is the
      // reverse of the line's direction.
      Vector3d vec = l.From - l.To;
      return vec;
    }
  }
  public class Merge
  {
    public DataTree<object> obj;
    public Merge(DataTree<object> Obj)
    {
      obj = Obj;
    }
    /// <summary>
    /// Copies every branch under its own path. The cast holds because each branch of a GH_Structure
    /// is a List of its item type.
    /// </summary>
    public Grasshopper.DataTree<Grasshopper.Kernel.Types.IGH_Goo> StructureToDataTree(Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.IGH_Goo> structure)
    {
      Grasshopper.DataTree<Grasshopper.Kernel.Types.IGH_Goo> dataTree =
                      new Grasshopper.DataTree<IGH_Goo>();
      for (int i = 0; i < structure.Branches.Count; ++i)
      {
        dataTree.AddRange(
            (System.Collections.Generic.List<IGH_Goo>)structure.get_Branch(i),
            structure.get_Path(i));
      }
      return dataTree;
    }

  }

  public static class PluginProperties
  {
    public static readonly int MAJOR_VERSION = 0; //breaking changes
    public static readonly int MINOR_VERSION = 5; //new features
    public static readonly int PATCH_VERSION = 2; //bug fix
    /// <summary>
    /// With the values above this yields "0.5.2".
    /// </summary>
    public static string Version => MAJOR_VERSION + "." + MINOR_VERSION + "." + PATCH_VERSION;
    public static string Author = "Alex Example";
    public static string Contact = "author@example.com\ntel: +00 000000000";

  }

  public class Range
  {
    public double low;
    public double high;
    public Grasshopper.Kernel.Types.UVInterval domain;
    public int number;

    /// <summary>
    /// Holds the list from the last GetRange call and stays empty until GetRange runs.
    /// </summary>
    public List<double> outputList = new List<double>();

    public Range(UVInterval dom, int num)
    {
      low = dom.U0;
      high = dom.U1;
      number = num;
    }


    /// <summary>
    /// Returns number + 1 evenly spaced values from low to high inclusive. For example, low 0, high
    /// 10 and number 4 give step 2.5 and the values 0, 2.5, 5, 7.5, 10. A number of zero or less
    /// returns an empty list.
    /// </summary>
    public List<double> GetRange()
    {
      List<double> domain = new List<double>();
      if (number > 0)
      {
        double step = (high - low) / number;
        for (int i = 0; i < number + 1; i++)
        {
          double param = low + (step * i);
          domain.Add(param);
        }
      }
      outputList = domain;
      return domain;
    }
  }

  public static class Tools
  {
    public static Grasshopper.DataTree<Grasshopper.Kernel.Types.IGH_Goo> StructureToDataTree(Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.IGH_Goo> structure)
    {
      Grasshopper.DataTree<Grasshopper.Kernel.Types.IGH_Goo> dataTree =
                      new Grasshopper.DataTree<IGH_Goo>();
      for (int i = 0; i < structure.Branches.Count; ++i)
      {
        dataTree.AddRange(
            (System.Collections.Generic.List<IGH_Goo>)structure.get_Branch(i),
            structure.get_Path(i));
      }
      return dataTree;
    }

    /// <summary>
    /// Maps each value linearly from the span [min, max] of x onto y. For example, x = 2, 4, 6 onto
    /// [0, 10] gives t = 0, 0.5, 1 and the output 0, 5, 10. An empty x makes Min throw
    /// InvalidOperationException.
    /// </summary>
    public static void Remap(List<double> x, Interval y, ref List<double> outRemap)
    {
      //Remaps a list a double to an Interval of doubles

      double t;
      double s;

      List<double> newRemap = new List<double>();

      double minX = x.Min();
      double maxX = x.Max();
      Interval intX = new Interval(minX, maxX);

      for (int i = 0; i < x.Count; i++)
      {
        t = (x[i] - intX.T0) / intX.Length;
        s = y.T0 + (t * y.Length);
        newRemap.Add(s);
      }

      outRemap = newRemap;
    }

    /// <summary>
    /// Each integer in ind is read as a position in the flattened list of all curves. The curve at
    /// that position is placed under the branch path of the integer. When the total counts differ,
    /// grouped receives an empty tree.
    /// </summary>
    public static void MatchByIndex(DataTree<int> ind, DataTree<Rhino.Geometry.Curve> crv,
        ref DataTree<Rhino.Geometry.Curve> grouped)
    {
      // The loop below addresses branch i by the path {i}.
      ind.RenumberPaths();
      List<int> indices = ind.AllData();
      List<Curve> curves = crv.AllData();
      Grasshopper.DataTree<Rhino.Geometry.Curve> groupedCrvs = new Grasshopper.DataTree<Rhino.Geometry.Curve>();
      if (indices.Count == curves.Count)
      {
        for (int i = 0; i < ind.BranchCount; i++)
        {
          GH_Path path = new GH_Path(i);
          for (int j = 0; j < ind.Branch(i).Count; j++)
          {
            if (ind.ItemExists(path, j))
            {
              int indexCrv = ind[path, j];
              Curve crvs = curves[indexCrv];
              groupedCrvs.Add(crvs, path);
            }
          }
        }
      }
      grouped = groupedCrvs;
    }

    /// <summary>
    /// For each branch, sums the coordinates of its points and divides by the branch item count,
    /// producing one averaged point per branch in branch order. An empty branch gives 0/0, which is
    /// NaN.
    /// </summary>
    public static void PointAverage(DataTree<Point3d> pts, ref DataTree<Point3d> average)
    {
      Grasshopper.DataTree<Rhino.Geometry.Point3d> points = new Grasshopper.DataTree<Rhino.Geometry.Point3d>();

      for (int i = 0; i < pts.BranchCount; i++)
      {
        double sumX = 0;
        double sumY = 0;
        double sumZ = 0;
        GH_Path path = new GH_Path(i);
        for (int j = 0; j < pts.Branch(i).Count; j++)
        {
          if (pts.ItemExists(path, j))
          {
            Point3d sPt = pts[path, j];
            double sX = sPt.X;
            sumX += sX;
            double sY = sPt.Y;
            sumY += sY;
            double sZ = sPt.Z;
            sumZ += sZ;
          }
        }
        double averageX = sumX / pts.Branch(i).Count;
        double averageY = sumY / pts.Branch(i).Count;
        double averageZ = sumZ / pts.Branch(i).Count;

        points.Add(new Point3d(averageX, averageY, averageZ));
      }
      average = points;
    }

    /// <summary>
    /// Only type 0 does any work: closed curves pass through, and open ones get a straight segment
    /// from end to start joined on. Any other type returns an empty list.
    /// </summary>
    public static List<Curve> CloseCurve(List<Curve> crvs, int type)
    {
      Curve[] crvsOutput = new Curve[crvs.Count];
      List<Curve> curveBranch = new List<Curve>();
      if (type == 0)
      {
        for (int j = 0; j < crvs.Count; j++)
        {
          if (crvs[j].IsClosed)
          {
            crvsOutput[j] = crvs[j];
          }
          else
          {
            Line extraLine = new Line(crvs[j].PointAtEnd, crvs[j].PointAtStart);
            Curve extrude = extraLine.ToNurbsCurve();
            Curve[] cut = Curve.JoinCurves(new List<Curve> { crvs[j], extrude });
            // If the join yields nothing, the open input curve is kept as it is.
            crvsOutput[j] = (cut != null && cut.Length > 0) ? cut[0] : crvs[j];
          }
          curveBranch.Add(crvsOutput[j]);
        }
      }
      return curveBranch;
    }

    /// <summary>
    /// Reorders branches by the height of the start point of each branch's first curve, highest
    /// first. The branches are then renumbered {0}, {1}, and so on. For example, branches starting
    /// at z 5, 20 and 10 come out as 20, 10, 5.
    /// </summary>
    public static void OrderPaths(DataTree<Curve> curves, ref DataTree<Curve> newC)
    {
      var crv = curves;
      Grasshopper.DataTree<Rhino.Geometry.Curve> crvList = new Grasshopper.DataTree<Rhino.Geometry.Curve>();

      for (int i = 0; i < crv.BranchCount; i++)
      {
        GH_Path path = new GH_Path(i);
        Curve c = crv[path, 0];
        crvList.Add(c, path);
      }

      List<double> zpts = new List<double>();
      RhinoList<int> indexes = new RhinoList<int>();
      RhinoList<List<Curve>> treeBranch = new RhinoList<List<Curve>>();

      for (int i = 0; i < crvList.BranchCount; i++)
      {
        Curve c = crvList[new GH_Path(i), 0];
        List<Curve> branch = crv.Branch(i);
        // With ends included, the first parameter is the curve's start, so only the start point's
        // Z drives the sort.
        double[] t = c.DivideByCount(10, true);
        double tMin = t[0];
        Point3d pOut = c.PointAt(tMin);
        double z = pOut.Z;
        zpts.Add(z);
        indexes.Add(i);
        treeBranch.Add(branch);
      }
      indexes.Sort(zpts.ToArray());
      // Sorting with the z array as keys puts the branches in ascending height. The Reverse call
      // then makes the order descending.
      treeBranch.Sort(zpts.ToArray());
      treeBranch.Reverse();

      DataTree<Curve> newCrv = new DataTree<Curve>();
      for (int i = 0; i < treeBranch.Count; i++)
      {
        GH_Path path = new GH_Path(i);
        newCrv.AddRange(treeBranch[i], path);
      }
      newC = newCrv;
    }
    /// <summary>
    /// Clusters points so that each group holds points linked by chains of neighbours no farther
    /// apart than D. Groups go to paths {0;n} and the original indices go to groupInd. For example,
    /// points at x = 0, 1, 5 with D = 1.5 scan from the last index. This gives {0;0} = [5] (index
    /// 2) and {0;1} = [1, 0] (indices 1, 0).
    /// </summary>
    public static void PointGroup(DataTree<Point3d> P, double D,
        ref DataTree<Point3d> groups, ref DataTree<int> groupInd)
    {
      // Flattens the caller's tree in place, so every point ends up in branch {0} and indices
      // refer to that flattened list.
      P.Flatten(new GH_Path(0));

      Grasshopper.DataTree<Rhino.Geometry.Point3d> output = new Grasshopper.DataTree<Rhino.Geometry.Point3d>();
      Grasshopper.DataTree<int> outputIndex = new Grasshopper.DataTree<int>();

      for (int i = 0; i < P.BranchCount; i++)
      {
        List<Point3d> points = P.Branches[i];
        GH_Path path = P.Paths[i];

        bool[] clustered = new bool[points.Count];
        for (int j = 0; j < points.Count; j++)
          clustered[j] = false;

        int remaining = points.Count;
        // Distances are compared squared to avoid square roots.
        double dsq = D * D;
        int pathIndex = 0;
        List<int> q = new List<int>();
        while (remaining > 0)
        {
          for (int j = points.Count - 1; j >= 0; j--)
          {
            if (!clustered[j])
            {
              GH_Path newPath = path.AppendElement(pathIndex);

              q.Add(j);

              // Breadth-first flood: each dequeued point pulls in every still-unclustered
              // neighbour within D, marking it at once so it is queued only once.
              while (q.Count > 0)
              {
                int k = q[0];
                q.RemoveAt(0);

                if (!clustered[k])
                {
                  output.Add(points[k], newPath);
                  outputIndex.Add(k, newPath);
                  clustered[k] = true;
                  remaining--;
                }
                for (int m = points.Count - 1; m >= 0; m--)
                {
                  double distsq = points[k].DistanceToSquared(points[m]);
                  // The distsq > 0 test leaves out points at exactly the same location. A
                  // coincident duplicate is therefore not pulled in through that point and can
                  // start its own group.
                  if (distsq > 0 && distsq <= dsq && clustered[m] == false)
                  {
                    q.Add(m);
                    output.Add(points[m], newPath);
                    outputIndex.Add(m, newPath);
                    clustered[m] = true;
                    remaining--;
                  }
                }
              }
              pathIndex++;
            }
          }
        }
      }
      groupInd = outputIndex;
      groups = output;
    }
  }

  public class CurveRebuilder
  {
    private Rhino.Geometry.GeometryBase StartCurve;
    /// <summary>
    /// Read from the active Rhino document when the object is created, so a document must be open
    /// at that time.
    /// </summary>
    private double tolerance = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
    private double angle_tolerance = Rhino.RhinoDoc.ActiveDoc.ModelAngleToleranceDegrees;
    public Rhino.Geometry.Polyline pline;
    private double minLen = 35;
    public List<double> lengths = new List<double>();

    public CurveRebuilder(Rhino.Geometry.GeometryBase geom)
    {
      StartCurve = geom;
    }

    public void Rebuild(Rhino.Geometry.GeometryBase StartCurve)
    {
      Rhino.Geometry.GeometryBase geom = StartCurve;
      if (StartCurve is null) { return; }

      // Any Curve passes this check. Line curves are then left out, leaving pline unset.
      if (!(geom is Rhino.Geometry.NurbsCurve || geom is Rhino.Geometry.Curve || geom is Rhino.Geometry.PolylineCurve)) { return; }
      if (geom is Rhino.Geometry.LineCurve) { return; }

      if (geom is Rhino.Geometry.PolylineCurve)
      {

        Rhino.Geometry.PolylineCurve plineCrv = (Rhino.Geometry.PolylineCurve)geom;
        plineCrv.TryGetPolyline(out pline);
      }
      else if (geom is Rhino.Geometry.NurbsCurve || geom is Rhino.Geometry.Curve)
      {
        Rhino.Geometry.Curve crv = (Rhino.Geometry.Curve)geom;
        if (crv.IsPolyline())
        { crv.TryGetPolyline(out pline); }
        else
        {
          // Arguments are tolerance, angle tolerance in radians, minimum segment length 35 and
          // maximum segment length 1000.
          Rhino.Geometry.Curve plineCrv = crv.ToPolyline(tolerance, Rhino.RhinoMath.ToRadians(angle_tolerance),
              minLen, 1000);
          plineCrv.TryGetPolyline(out pline);
        }
      }

      // Segment lengths are appended, so repeated Rebuild calls keep adding to the same list.
      for (int i = 0; i < pline.GetSegments().Length; i++)
      {
        double len = pline.GetSegments()[i].Length;
        lengths.Add(len);
      }
    }
  }

  public class CurveSide
  {
    private Point3d point;
    private Curve curve;
    private Plane plane;
    public int side;

    public CurveSide(Curve c, Point3d pt, Plane pln)
    {
      curve = c;
      point = pt;
      plane = pln;
    }

    /// <summary>
    /// Projects the test point and its closest curve point onto Frame and takes tangents just
    /// before and after the closest parameter, so kinks are handled. It then crosses the offset
    /// vector with each tangent. The result is stored in side, and an early return leaves side
    /// unchanged.
    /// </summary>
    public void EstimateSide(Curve Curve, Point3d Point, Plane Frame)
    {
      if (Curve is null) { return; }
      //Find the side of the Curve the Point is on. 
      //return.Value >0 (right) //returns. Value <0 (left) return.Value=0 on the curve
      Transform xform = Transform.PlanarProjection(Frame);

      Point3d pt = Point;//point on the side to test
      Curve.ClosestPoint(pt, out double t);//closest point on the Curve
      Point3d cp = Curve.PointAt(t);//point of the closest point on Curve
                                    // Transform everything onto the plane.

      pt.Transform(xform);
      cp.Transform(xform);
      Vector3d testVec = pt - cp;//vector from closest point on Curve to test point

      Vector3d v0 = Curve.DerivativeAt(t, 1, CurveEvaluationSide.Below)[1];//tangent to Curve from below the closest point
      Vector3d v1 = Curve.DerivativeAt(t, 1, CurveEvaluationSide.Above)[1];//tangent to Curve from above the closest point

      v0.Transform(xform);
      v1.Transform(xform);

      // Stops if either projected tangent is zero length, for example when the curve runs along
      // the frame's normal.
      if (!v0.Unitize() || !v1.Unitize()) { return; }

      Vector3d cross0 = Vector3d.CrossProduct(testVec, v0);
      Vector3d cross1 = Vector3d.CrossProduct(testVec, v1);

      if (!cross0.IsValid || !cross1.IsValid)
      {
        return;
      }

      double sq0 = cross0.SquareLength;
      double sq1 = cross1.SquareLength;
      // The longer cross product is the more reliable of the two when the point sits near a kink.
      Vector3d cross = (sq0 > sq1) ? cross0 : cross1;
      //Sometimes if it's close, the crossproduct is 0.0
      //in which picking either side might be wrong.
      int side = cross.IsParallelTo(Frame.ZAxis, Math.PI / 2);
      // IsParallelTo gives 1 when the cross product points along the frame's Z axis, -1 when it
      // points opposite, and 0 otherwise.
      this.side = side;
    }
  }

  class Line_Line_Frame
  {
    public Line LineA;
    public Line LineB;
    public Plane Frame;

    public Line_Line_Frame(Line line_a, Line line_b)
    {
      LineA = line_a;
      LineB = line_b;
    }

    /// <summary>
    /// Builds a plane at A.From whose X axis runs along A and whose Y axis lies in the plane
    /// spanned by both lines. For example, A along world X and B along world Y give the normal Z
    /// and Y = Z × X = world Y, so the result is the world XY plane moved to A.From.
    /// </summary>
    public void computeFrame(Line A, Line B)
    {
      Vector3d dirA = A.To - A.From;
      dirA.Unitize();
      Vector3d dirB = B.To - B.From;

      //using these 2 vectors from a plane
      Vector3d x = Vector3d.CrossProduct(dirA, dirB);
      x.Unitize();

      Vector3d y = Vector3d.CrossProduct(x, dirA);

      Plane plane = new Plane(A.From, dirA, y);
      Frame = plane;
    }
  }
}
