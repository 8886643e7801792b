/*
 * Slices a Brep or Mesh into horizontal sections and places world-XY planes along those sections
 * for the forming tool. SolveInstance does all the work in order: it validates the inputs, moves a
 * copy of the geometry so the top centre of its bounding box lands on the settings centre point,
 * and cuts it with planes stepping down from the top. Levels that give one curve go into a shared
 * branch. Levels that give several curves are flattened and regrouped through the Tools point
 * helpers. Planes are then spread over every section and, if the settings ask for it, each branch
 * gets an extra lifted plane.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Porcupine.Core;
using Porcupine.Core.Utils;
using Porcupine.Core.Settings;

namespace Porcupine.Forming
{
  /// <summary>
  /// Dividing base geometry into segments
  /// </summary>
  public class Contouring_GH_OBSOLETE : GH_Component
  {
    //default component constructor
    public Contouring_GH_OBSOLETE()
      : base("Contouring", "contour",
             "A component that divides the base geometry into equally spaced segments. Outputs plane for kuka and segments as polylines or nurbscurves",
             "Porcupine", "Forming")
    {
    }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // Item access throughout, so one geometry and one value per input are solved per run; every
      // input except Settings has a default.
      pManager.AddGeometryParameter("Geometry", "GEO", "Geometry for contouring", GH_ParamAccess.item);
      pManager.AddNumberParameter("Step Down", "STEPD", "Curve distances approximation, STEP_DOWN", GH_ParamAccess.item, 0.5);
      pManager.AddIntegerParameter("Density", "DENSE", "Planes denisty on curve", GH_ParamAccess.item, 3);
      pManager.AddNumberParameter("Group Distance", "GRP_DIST", "Distance in which geometries will be grouped in pairs", GH_ParamAccess.item, 0.0);
      // Only values above 1 are rejected below; 0 selects equidistant planes and any other
      // accepted value selects the fitted-curve branch.
      pManager.AddIntegerParameter("Type", "TYPE", "Type of planes distribution." +
                                              "int = 0 => regular distribution" +
                                              "int = 1 => curvatrue distribution - more straight curve means less planes "
                                              , GH_ParamAccess.item, 0);
      pManager.AddGenericParameter("Settings", "SETT", "Fabrication Settings", GH_ParamAccess.item);
      pManager.AddBooleanParameter("CloseCurve", "CLS", "True, if you want to close open curves", GH_ParamAccess.item, false);

    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      // Curves come out in branch {0} for single-curve levels and branches {1}, {2}, … for grouped
      // curves; planes follow the same branch order.
      pManager.AddGenericParameter("Sections", "CRV", "All contouring curves", GH_ParamAccess.tree);
      pManager.AddPlaneParameter("Planes", "PLN", "All sorted planes", GH_ParamAccess.tree);
    }
    //hide or show component
    public override GH_Exposure Exposure
    {
      // Hidden exposure keeps the component off the toolbar while existing definitions that use it
      // still load.
      get { return GH_Exposure.hidden; }
    }
    // CHANGE COLOR OF COMPONENT
    public override void CreateAttributes() // Changes Component color
    {
      m_attributes = new DALDELORComponentColor(this);

    }
    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GeometryBase geo = null;
      double STEP_DOWN = 0;
      int DENSE = 0;
      double GROUP_DISTANCE = 0;
      int TYPE = 0;
      DALDELOR_Settings settings = null;
      bool CLOSE_CURVE = false;
      // A missing input ends the solve with no output and no message.
      if (!DA.GetData(0, ref geo)) { return; }
      if (!DA.GetData(1, ref STEP_DOWN)) { return; }
      if (!DA.GetData(2, ref DENSE)) { return; }
      if (!DA.GetData(3, ref GROUP_DISTANCE)) { return; }
      if (!DA.GetData(4, ref TYPE)) { return; }
      if (!DA.GetData(5, ref settings)) { return; }
      if (!DA.GetData(6, ref CLOSE_CURVE)) { return; }

      if (TYPE > 1)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Choose value 0 or 1");
        return;
      }
      if (STEP_DOWN <= 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Contour distance must be larger than the document absolute tolerance, forget all that stuff, find a rich girl and marry her");
        return;
      }
      if (DENSE <= 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Density must be grater than 0");
        return;
      }
      // Density is limited to 1–4 because the equidistant spacing below is 5 − DENSE, which must
      // stay positive.
      if (DENSE >= 5)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "This will consume lot's of you computation power... remebmer a rich girl?");
        return;
      }
      // Working on a duplicate keeps the Translate below from moving the caller's geometry.
      GeometryBase geometry = geo.Duplicate();
      if (!(geometry is Brep) && !(geometry is Mesh))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Shape must be a Mesh or a Brep, forget all that stuff, find a rich girl and marry her");
        return;
      }
      //from the fabrications settings take center point and move 
      bool zAxisOffset = settings.tool_axis_offset;
      // GetEdges index 11 is taken as a vertical edge, so half its length is half the box height;
      // adding it to the centre Z gives the top centre, e.g. centre Z 10 and height 20 give Z 20.
      double zOffset = (geometry.GetBoundingBox(false).GetEdges()[11].Length) / 2;
      Point3d bounds = geometry.GetBoundingBox(false).Center;
      Point3d moveCenter = new Point3d(bounds.X, bounds.Y, bounds.Z + zOffset);
      Vector3d directionALT = settings.centerPoint - moveCenter;

      // Translate moves this copy of the input geometry, so every later bounding box and section
      // is measured after this move.
      geometry.Translate(directionALT);
      BoundingBox bakinBOX = geometry.GetBoundingBox(false);

      //define top edge as colling axis (approximation)
      Line edge = bakinBOX.GetEdges()[11];
      // The edge's end point is used as the top from which the cutting planes step down.
      Point3d top = edge.To;
      //create baking direction 
      Vector3d bakingDirection = new Vector3d(0, 0, -1);
      bakingDirection.Unitize();
      //generate list of planes
      double numPlanes = Math.Ceiling(edge.Length / STEP_DOWN);

      DataTree<Curve> planeCurves = new DataTree<Curve>();

      //loops to generate bakingPlanes and create baking geometry 
      for (int i = 0; i < numPlanes; i++)
      {
        double stepdistance = STEP_DOWN * i;
        Point3d plattOrigin = top + (bakingDirection * stepdistance);
        Plane bakingplane = Plane.WorldXY;
        bakingplane.Origin = plattOrigin;

        GH_Path path = new GH_Path(i);
        //BAKING
        //if Geometry is Brep

        Curve[] curvesAlt = new Curve[0];
        Point3d[] pts = new Point3d[0];

        if (geometry is Brep)
        {
          // A failed intersection adds nothing, so that level gets no branch in planeCurves.
          bool ifIntersectionAlt = Rhino.Geometry.Intersect.Intersection.BrepPlane((Brep)geometry, bakingplane, 0.01, out curvesAlt, out pts);
          if (ifIntersectionAlt)
          {
            foreach (var c in curvesAlt)
            {
              planeCurves.Add(c, path);
            }
          }
        }
        //if geometry is Mesh
        else if (geometry is Mesh)
        {
          // Mesh contours shorter than or equal to 10 units are dropped as fragments; Breps get no
          // such length filter.
          Curve[] curvesIF = Mesh.CreateContourCurves((Mesh)geometry, bakingplane, 0.1);
          foreach (var c in curvesIF)
          {
            double cLength = c.GetLength();
            if (cLength > 10)
            {
              planeCurves.Add(c, path);
            }
          }
        }
      }
      var rawCurve = planeCurves;
      DataTree<Curve> rawSection = new DataTree<Curve>();
      DataTree<Curve> seperatedCurves = new DataTree<Curve>();


      DataTree<Curve> dataFinal = new DataTree<Curve>();
      // Branches are read by index, and the separated curves are stored under path {i} by that
      // index, not under the original level path.
      for (int i = 0; i < rawCurve.BranchCount; i++)
      {
        GH_Path path = new GH_Path(i);
        List<Curve> List = rawCurve.Branch(i);

        for (int j = 0; j < List.Count; j++)
        {
          Curve c = List[j];
          // A level with one curve is a single section and joins branch {0} of the output
          // directly; only levels with several curves go on to grouping.
          if (List.Count == 1 || List.Count == 0)
          {
            rawSection.Add(c, new GH_Path(0));
            
          }
          else
          {
            seperatedCurves.Add(c, path);

          }
        }
      }

      DataTree<Curve> seperatedCurvesFlatten = new DataTree<Curve>(seperatedCurves);
      // All separated curves end up in one branch {0}, so later lookups use index i in path {0}.
      seperatedCurvesFlatten.Flatten(new GH_Path(0));

      //poits division
      int ptAmount = 20;
      DataTree<Point3d> dividePointsTree = new DataTree<Point3d>();
      Interval crvInterval = new Interval(0, 1);
      for (int i = 0; i < seperatedCurvesFlatten.DataCount; i++)
      {
        Curve tempCrv = seperatedCurvesFlatten[new GH_Path(0), i];
        // Reparameterising to 0–1 gives every curve the same domain before division, so the
        // parameters from DivideByCount are comparable across curves.
        tempCrv.Domain = crvInterval;
        GH_Path tempPath = new GH_Path(i);
        // includeEnds false leaves out the curve ends, and each curve's division points go into
        // their own branch {i}.
        double[] divisionPars = tempCrv.DivideByCount(ptAmount, false);
        for (int j = 0; j < divisionPars.Length; j++)
        {
          Point3d divisionPt = tempCrv.PointAt(divisionPars[j]);
          dividePointsTree.Add(divisionPt, tempPath);
        }
      }
      DataTree<Point3d> sortedPtsTree = new DataTree<Point3d>();
      Tools.PointAverage(dividePointsTree, ref sortedPtsTree);
      DataTree<Point3d> groupedPointTree = new DataTree<Point3d>();
      DataTree<int> indexTree = new DataTree<int>();
      // The index tree from PointGroup, built with the Group Distance input, decides which
      // flattened curves are put together below.
      Tools.PointGroup(sortedPtsTree, GROUP_DISTANCE, ref groupedPointTree, ref indexTree);
      //short the list of curves to close as suricly as possible
      for (int i = 0; i < indexTree.BranchCount; i++)
      {
        GH_Path path = new GH_Path(i);
        // Each branch of indices is sorted ascending before it is passed to MatchByIndex; the
        // outer loop repeats the same sort.
        foreach (var item in indexTree.Branches)
        {
          item.Sort();
        }
      }
      DataTree<Curve> newSectionsTree = new DataTree<Curve>();
      if (CLOSE_CURVE)
      {
        for (int i = 0; i < seperatedCurvesFlatten.AllData().Count; i++)
        {
          Curve c = seperatedCurvesFlatten[new GH_Path(0), i];
          if (!c.IsClosed)
          {
            // MakeClosed changes the curves in the flat list in place, and it must run before
            // MatchByIndex copies them into groups. A zero tolerance closes any gap.
            c.MakeClosed(0);
          }
        }
      }
      Tools.MatchByIndex(indexTree, seperatedCurvesFlatten, ref newSectionsTree);
      // Branch {0} of the result holds every single-curve section; grouped sections follow from
      // branch {1}.
      dataFinal.AddRange(rawSection.AllData(), new GH_Path(0));
      for (int i = 0; i < newSectionsTree.BranchCount; i++)
      {
        dataFinal.AddRange(newSectionsTree.Branch(i), new GH_Path(i + 1));
      }
      //
      DataTree<Plane> dataPlanes = new DataTree<Plane>();
      DataTree<Curve> parameterCurves = dataFinal;    // This is the curve for dividing !!
      if (TYPE == 0)

      {
        for (int i = 0; i < parameterCurves.BranchCount; i++)
        {
          GH_Path path = new GH_Path(i);
          for (int j = 0; j < parameterCurves.Branch(i).Count; j++)
          {
            // Lookups use path {i} while the loop runs over branch index i, so ItemExists skips
            // positions where the path at that index differs.
            if (parameterCurves.ItemExists(path, j))
            {
              Curve c = parameterCurves[path, j];
              // Spacing is 5 − DENSE units along the curve, e.g. DENSE 3 places a point every 2
              // units.
              Point3d[] pts = c.DivideEquidistant(5 - DENSE);
              // A section shorter than that spacing gives null and no planes.
              if (pts == null) { continue; }
              foreach (Point3d pt in pts)
              {
                Plane plane = Plane.WorldXY;
                plane.Origin = pt;
                dataPlanes.Add(plane, path);
              }
            }

          }
        }
      }
      else
      {
        for (int i = 0; i < parameterCurves.BranchCount; i++)
        {
          GH_Path path = new GH_Path(i);
          for (int j = 0; j < parameterCurves.Branch(i).Count; j++)
          {
            if (parameterCurves.ItemExists(path, j))
            {
              Curve c = parameterCurves[path, j];
              // A degree-3 fit with 0.1 tolerances; the plane count then equals the fitted curve's
              // control-point count rather than depending on length.
              Curve cf = c.Fit(3, 0.1, 0.1);
              NurbsCurve ncf = cf.ToNurbsCurve();
              for (int ptCount = ncf.Points.Count, k = 0; k < ptCount; k++)
              {
                double t = 0;
                Point3d pt = new Point3d(ncf.Points[k].X, ncf.Points[k].Y, ncf.Points[k].Z);
                // Each control point is projected onto the fitted curve, because control points
                // usually lie off the curve.
                ncf.ClosestPoint(pt, out t);
                Point3d pp = ncf.PointAt(t);
                Plane plane = Plane.WorldXY;
                plane.Origin = pp;
                dataPlanes.Add(plane, path);
              }
            }

          }
        }
      }

      DataTree<Plane> dataPlanesFinal = new DataTree<Plane>();
      if (zAxisOffset)
      {
        for (int i = 0; i < dataPlanes.BranchCount; i++)
        {
          GH_Path path = dataPlanes.Paths[i];
          // Plane branch i goes to path 2i and its lifted copy to path 2i+1, e.g. two branches
          // give paths 0, 1, 2, 3.
          GH_Path path2 = new GH_Path(i * 2); //0
          dataPlanesFinal.AddRange(dataPlanes.Branch(i), path2);
          GH_Path path3 = new GH_Path(i * 2 + 1); //1
          // Only the last plane of each branch is copied and raised by a fixed 100 units in Z,
          // into its own branch.
          Plane plane = dataPlanes[path, dataPlanes.Branch(i).Count - 1];
          Vector3d toolOffset = new Vector3d(0, 0, 100);
          plane.Translate(toolOffset);
          dataPlanesFinal.Add(plane, path3);
        }
      }
      else
      {
        // Without the axis offset the plane tree is output with its original branch paths.
        dataPlanesFinal = dataPlanes;
      }


      DA.SetDataTree(0, dataFinal);
      DA.SetDataTree(1, dataPlanesFinal);

    }//end of solve method
    //-------------------------------------------------
    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return Properties.Resources.new_form;
      }
    }
    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
    {
      // The GUID identifies the component in saved definitions, so changing it breaks files that
      // use it.
      get { return new Guid("1D706DD9-B53F-43DC-BFDD-7805773B1FB3"); }
    }
  }
}
