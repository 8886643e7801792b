using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

using Porcupine.Core.Utils;
using Porcupine.Core;
using Porcupine.Core.Settings;

using Rhino;
using Rhino.Geometry;
using System.Drawing;
using static Porcupine.Core.Utils.Tools;


namespace Porcupine.Development
{
    /// <summary>
    /// This class will be instantiated on demand by the Script Component.
    /// </summary>
    public class ContouringDevcs : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public ContouringDevcs()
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
            // A copy of the input geometry is translated further down, so the referenced object
            // stays where it is.
            pManager.AddGeometryParameter("Geometry", "GEO", "Geometry for contouring", GH_ParamAccess.item);
            // The spacing between contour curves. It must be positive; zero or less is rejected in
            // SolveInstance.
            pManager.AddNumberParameter("Step Down", "STEPD", "Curve distances approximation, STEP_DOWN", GH_ParamAccess.item, 0.5);
            // Only 1 to 4 are accepted. With type 0, a higher density gives a shorter spacing
            // between planes, through 5 - dense.
            pManager.AddIntegerParameter("Density", "DENSE", "Planes denisty on curve", GH_ParamAccess.item, 3);
            // The distance passed to Tools.PointGroup for pairing curve centres.
            pManager.AddNumberParameter("Group Distance", "GRP_DIST", "Distance in which geometries will be grouped in pairs", GH_ParamAccess.item, 0.0);
            // Values above 1 are rejected. Negative values are not caught and fall into the
            // curvature branch.
            pManager.AddIntegerParameter("Type", "TYPE", "Type of planes distribution." +
                                                                     "int = 0 => regular distribution" +
                                                                     "int = 1 => curvatrue distribution - more straight curve means less planes ", GH_ParamAccess.item,0);
            // This is read as DALDELOR_Settings and supplies offset, tool_axis_offset and centerPoint.
            pManager.AddGenericParameter("Settings", "SETT", "Fabrication Settings", GH_ParamAccess.item);
            pManager.AddBooleanParameter("CloseCurve", "CLS", "True, if you want to close open curves", GH_ParamAccess.item, false);
            
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // The ordered contour curves, one branch per group from OrderPaths.
            pManager.AddGenericParameter("Sections", "CRV", "All contouring curves", GH_ParamAccess.tree);
            // When tool_axis_offset is on, each plane branch is spread over two paths; see the end
            // of SolveInstance.
            pManager.AddPlaneParameter("Planes", "PLN", "All sorted planes", GH_ParamAccess.tree);
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        public override void CreateAttributes()
        {
            m_attributes = new DALDELORComponentColor(this);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //contouring variables
            GeometryBase geo = null;
            double gdist = 0;
            int dense = 0;
            //tolerance for combining planes
            double group_dist = 0;
            int type = 0;
            DALDELOR_Settings settings = null;
            bool if_close = false;

            
            // Every input is required in turn. The first one that fails ends the solve with no
            // output and no message.
            if (!DA.GetData(0, ref geo)) { return; }
            if (!DA.GetData(1, ref gdist)) { return; }
            if (!DA.GetData(2, ref dense)) { return; }
            if (!DA.GetData(3, ref group_dist)) { return; }
            if (!DA.GetData(4, ref type)) { return; }
            if (!DA.GetData(5, ref settings)) { return; }
            if (!DA.GetData(6, ref if_close)) { return; }

            //some error checking first
            if (type > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Choose value 0 or 1");
                return;
            }

            // Zero would stop the contouring from stepping, and a negative spacing has no meaning.
            if (gdist <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Contour distance must be larger than the document absolute tolerance, forget all that stuff, find a rich girl and marry her");
                return;
            }
            if (dense <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Density must be grater than 0");
                return;
            }
            // Density is capped at 4 because 5 - dense must stay positive for DivideEquidistant.
            if (dense >= 5)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "This will consume lot's of you computation power... remebmer a rich girl?");
                return;
            }
            // Only Brep and Mesh can be contoured further down; any other geometry is rejected
            // here.
            if (!((geo is Brep) || (geo is Mesh)))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Shape must be a Mesh or a Brep, forget all that stuff, find a rich girl and marry her");
                return;
            }


            //unpack settings and shape dimensions for later 
            bool if_add_branch = settings.tool_axis_offset;

            //compute vector of movement and bounding box dimensions
            double dz = geo.GetBoundingBox(false).GetEdges()[11].Length / 2;
            Point3d center = geo.GetBoundingBox(false).Center;
            // This is the top centre of the box. For a height of 10 with its centre at z 5,
            // new_center sits at z 10.
            Point3d new_center = new Point3d(center.X, center.Y, center.Z + dz);
            // Moving by this vector places the top centre of the geometry on settings.centerPoint.
            Vector3d moveVec = settings.centerPoint - new_center;
            geo = geo.Duplicate();
            geo.Translate(moveVec);

            // The box is taken again after the move, so the sweep line is in the new position.
            BoundingBox bbox = geo.GetBoundingBox(false);
            Line sweep = bbox.GetEdges()[11];

            //extend slightly to contour
            sweep.Extend(0.1, 0.1);
            Point3d To = sweep.To;
            Point3d From = sweep.From;



            //Create a tree of Curves for Curve Contouring
            DataTree<Curve> crvTree = new DataTree<Curve>();
            List<Curve> crvlist = new List<Curve>();
            //And for crv for orientation
            DataTree<Curve> circles = new DataTree<Curve>();

            //Create curve for Brep based on distance
            //contouring of possible shape
            if (geo is Brep)
            {
                // Only the Brep branch fills circles. The mesh branch also passes the document
                // absolute tolerance.
                Curve[] contourCurves = Brep.CreateContourCurves(geo as Brep, To, From, gdist);
                for (int i = 0; i < contourCurves.Length; i++)
                {
                    GH_Path path = new GH_Path(i);
                    circles.Add(contourCurves[i], path);
                }
                foreach (Curve crv in contourCurves)
                {
                    crvlist.Add(crv);
                }
               
            }
            else
            {
                //Create curve for mesh based on distance

                Curve[] contourCurves = Mesh.CreateContourCurves(geo as Mesh, To, From, gdist,RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                foreach (Curve crv in contourCurves)
                {
                    crvlist.Add(crv);
                }
                
            }
            List<Curve> closedList = new List<Curve>();
            // When CLS is false, closedList is the same list instance as crvlist.
            if (if_close)
            {
                 closedList = Tools.CloseCurve(crvlist, 0);
            }
            else { closedList = crvlist; }

            
            // Each curve gets its own branch i, which keeps the branch index equal to the curve
            // order.
            for (int i = 0; i < closedList.Count; i++)
            {
                GH_Path path = new GH_Path(i);
                crvTree.Add(closedList[i], path);
            }
            

            //Flatten to have a data structure per Curve
            DataTree<Curve> crvs = crvTree;
            DataTree<Curve> pathPrepare = new DataTree<Curve>();
            DataTree<Curve> flattenTree = new DataTree<Curve>();
            
            for (int i = 0; i < crvs.BranchCount; i++)
            {
                GH_Path path = new GH_Path(i);
                List<Curve> list = crvs.Branch(i);
                for (int t = 0; t < list.Count; t++)
                {
          
                    Curve crv = list[t];
                    if (list.Count == 1||list.Count==0)
                    {
                        pathPrepare.Add(list[t], new GH_Path(0));
                    }
                    else 
                    {
                        flattenTree.Add(crv, path);
                    }
                }
            }
            // All curves are flattened into branch 0. Their item index i is what the grouping
            // indices refer to.
            DataTree<Curve> flatTree = new DataTree<Curve>(crvs);
            flatTree.Flatten(new GH_Path(0));

            int dense_par = 20;
            //Create a tree for evaluation points
            DataTree<Point3d> ptofCrv = new DataTree<Point3d>();
            Interval interval = new Interval(0.0, 1.0);
            //compute evalpoints data structure is based on each curve so 
            //each group of evaluation points belongs to one branch
            for (int i = 0; i < flatTree.DataCount; i++)
            {
                Curve C = flatTree[new GH_Path(0), i];
                // Each curve is reparameterised to 0..1 before being divided into 20 parts for its
                // centre point.
                C.Domain = interval;
                GH_Path path = new GH_Path(i);
                // Every branch of ptofCrv holds the sample points of one curve, with the same
                // index as in flatTree.
                double[] tVal = C.DivideByCount(dense_par, false);
                for (int e = 0; e < tVal.Length; e++)
                {
                    Point3d ptG = C.PointAt(tVal[e]);
                    ptofCrv.Add(ptG, path);
                }
            }

            DataTree<Point3d> avrgPtTree = new DataTree<Point3d>();
            Tools.PointAverage(ptofCrv, ref avrgPtTree); //Average all evalPoints on a curve to get Center of curve


            DataTree<Point3d> crv_center = new DataTree<Point3d>();
            DataTree<int> idxTree = new DataTree<int>();
            // Curves whose centres are within group_dist of each other are grouped. idxTree holds
            // flatTree indices for each group.
            Tools.PointGroup(avrgPtTree, group_dist, ref crv_center, ref idxTree); //Group closest curves

            //Sort the group pairs in every branch
            for (int i = 0; i < idxTree.BranchCount; i++)
            {
                GH_Path path = new GH_Path(i);
                // Every branch is sorted on each outer pass. The outer loop only repeats this
                // work.
                foreach (List<int> g in idxTree.Branches)
                {
                    // Sorting the indices keeps curves within a group in contour order before
                    // MatchByIndex.
                    g.Sort();
                }
            }
            //Match a tree of contour curves with the grouped indicies
            DataTree<Curve> branchedTree = new DataTree<Curve>();
            Tools.MatchByIndex(idxTree, flatTree, ref branchedTree);
            //Sort an order a tree of contour curves

            DataTree<Curve> orderedPaths = new DataTree<Curve>();
            Tools.OrderPaths(branchedTree, ref orderedPaths);

            //Divide created curves into equal amount of divisions for corresponding segments
            DataTree<Plane> planesTree = new DataTree<Plane>();

            DataTree<Curve> neworCrvTree = orderedPaths;

            if(type == 0)
            {

                for (int i = 0; i < neworCrvTree.BranchCount; i++)
                {
                    GH_Path path = new GH_Path(i);
                    for (int l = 0; l < neworCrvTree.Branch(i).Count; l++)
                    {
                        if (neworCrvTree.ItemExists(path, l))
                        {
                            Curve curve = neworCrvTree[path, l];
                            // The distance between points is 5 - dense. Density 1 spaces planes 4
                            // units apart, and density 4 spaces them 1 unit apart.
                            Point3d[] seg = curve.DivideEquidistant(5 - dense);
                            // A curve shorter than that distance gives null and no planes.
                            if (seg == null) { continue; }
                            foreach (Point3d p in seg)
                            {
                                // All planes keep the WorldXY orientation; only the origin
                                // changes.
                                Plane pln = Plane.WorldXY;
                                pln.Origin = p;
                                planesTree.Add(pln, path);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < neworCrvTree.BranchCount; i++)
                {
                    GH_Path path = new GH_Path(i);
                    for (int l = 0; l < neworCrvTree.Branch(i).Count; l++)
                    {
                        if (neworCrvTree.ItemExists(path, l))
                        {
                            Curve curve = neworCrvTree[path, l];
                            
                            
                            // Fitting with degree 3 and tolerance 0.1 gives straighter curves
                            // fewer control points, and so fewer planes.
                            Curve pol = curve.Fit(3, 0.1, 0.1);
                            NurbsCurve nurbs = pol.ToNurbsCurve();

                            int nrCount = nurbs.Points.Count;
                            for (int m = 0; m <nrCount; m++)
                            {
                                double pnt = 0.0;
                                Point3d ptpt = new Point3d(nurbs.Points[m].X, nurbs.Points[m].Y, nurbs.Points[m].Z);
                                // Each control point is projected onto the curve, so the plane
                                // origins lie on the fitted curve.
                                nurbs.ClosestPoint(ptpt, out pnt);
                                Point3d evalPt = nurbs.PointAt(pnt);

                                Plane pln = Plane.WorldXY;
                                pln.Origin = evalPt;
                                planesTree.Add(pln, path);

                            }
                        }
                    }
                }

            }

            
            DataTree<Plane> closedTree = new DataTree<Plane>();
            // With the offset on, branch i moves to path i*2, and path i*2+1 gets one extra plane.
            // For i = 3 these are paths 6 and 7.
            if (if_add_branch)
            {
                for (int i = 0; i < planesTree.BranchCount; i++)
                {
                    GH_Path g_path = planesTree.Paths[i];
                    GH_Path new_path = new GH_Path(i * 2);
                    closedTree.AddRange(planesTree.Branch(i), new_path);
                    GH_Path offset_path = new GH_Path(i * 2 + 1);
                    // The last plane of the branch is copied and raised 100 units along world Z.
                    // An empty branch would make this index -1.
                    Plane pl = planesTree[g_path, planesTree.Branch(i).Count -1];
                    Vector3d vect = new Vector3d(0,0,100);
                    pl.Translate(vect);
                    closedTree.Add(pl, offset_path);


                }
                

            }
            else
            {
                closedTree = planesTree;
            }


            // The curves output comes before the plane offset, so its branch numbering does not
            // follow the doubled plane paths.
            DA.SetDataTree(0, orderedPaths);
            DA.SetDataTree(1, closedTree);
           

        }


        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.new_form;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5F1FB14A-71F8-4527-824D-671CAE96CF7A");
    }
}
