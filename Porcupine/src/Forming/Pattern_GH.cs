using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using Porcupine.Properties;
using Porcupine.Core;
using Porcupine.Core.Settings;

namespace Porcupine.Forming
{
    /// <summary>
    /// Takes one Mesh or Brep and a list of curves. It moves the shape onto the centre point from
    /// the settings and returns a tree of planes, one branch per curve, with points spaced about
    /// two units apart.
    /// </summary>
    public class Pattern_GH : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the Pattern_GH class.
        /// </summary>
        public Pattern_GH()
          : base("Pattern", "pattern",
              "Coponent for drawings pattern on base geometry",
              "Porcupine", "Forming")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "GEO", "Mesh or Brep from analysis", GH_ParamAccess.item);
            pManager.AddGeometryParameter("Curves", "CRV", "Pattern curves", GH_ParamAccess.list);
            pManager.AddGenericParameter("Settings", "SETT", "Fabrication settings", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("Planes", "PLN", "Pattern planes for robot", GH_ParamAccess.tree);
            pManager.AddGeometryParameter("Geometry", "GEO", "Your geometry now just draw a pattern on it", GH_ParamAccess.item);
        }

        public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.tertiary; } }

        public override void CreateAttributes()
        {
            m_attributes = new DALDELORComponentColor(this);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)  // <- Core of the component
        {
            GeometryBase geo = null;
            List<GeometryBase> curves = new List<GeometryBase>();
            DALDELOR_Settings sett = null;
            // All three inputs are required. If any one is missing, the solve ends with no outputs
            // set.
            if (!DA.GetData(0, ref geo)) return;
            if (!DA.GetDataList(1, curves)) return;
            if (!DA.GetData(2, ref sett)) return;


            GeometryBase shape = geo.Duplicate();
            
            if  (shape is Brep || shape is Mesh)
            {

            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Shape must be a Mesh or a Brep,forget all that stuff and find a rich girl and marry her");
                return;
            }

            // Every curve is checked before the shape is moved. A single non-curve item stops the
            // whole solve, so no curve gets partial output.
            for (int i = 0; i < curves.Count; i++) {

                GeometryBase geometry = curves[i];
                if(geometry is Curve)
                {

                }
                else
                {

                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Object must be curve type or polyline type");
                    return;
                
                }

            }


            double offset = sett.offset;

            // Edge 11 of a bounding box is one of its vertical edges, so this is half the box
            // height. Raising the centre by that amount gives the centre of the top face. Example:
            // a box from Z=0 to Z=10 has centre Z=5, and newCenter Z=10.
            double transVector = shape.GetBoundingBox(false).GetEdges()[11].Length/2;
            Point3d center = shape.GetBoundingBox(false).Center;
            Point3d newCenter = new Point3d(center.X, center.Y, center.Z + transVector);
            // The top-face centre is moved onto sett.centerPoint, so the top of the shape sits
            // level with that point.
            Vector3d translate = sett.centerPoint - newCenter;

            // The move happens before the shape is written to output 1, so the output geometry is
            // the moved one. The curves are not moved.
            shape.Translate(translate);
            
            //build a List<> of curves that will generate planes on it
            List<Curve> curvesP = new List<Curve>();

            for (int i = 0; i < curves.Count; i++)
            {

                GeometryBase geometry = curves[i];
                if (geometry is Curve)
                {
                    Curve crv = (Curve)geometry;
                    curvesP.Add(crv);

                }

            }


            DataTree<Plane> planes = new DataTree<Plane>();

            for (int i = 0; i < curvesP.Count; i++)
            {
                // The branch index equals the curve's position in the input list.
                GH_Path path = new GH_Path(i);
                Curve cr = curvesP[i];


                // The count is truncated toward zero. Example: a length of 9.7 gives 4 segments,
                // each 2.425 long. A curve shorter than 2 gives 0.
                int div = (int)(cr.GetLength() / 2);

                // Passing true includes the end points. An open curve with 4 segments yields 5
                // points, and a closed curve yields 4.
                double[] divPramas = cr.DivideByCount(div, true);
                // If the division fails, for example with 0 segments, that curve is skipped and
                // its branch gets no planes.
                if (divPramas == null) continue;
                for (int j = 0; j < divPramas.Length; j++)
                {
                    Point3d crvPt = cr.PointAt(divPramas[j]);
                    // Each plane keeps the world XY orientation and only takes the curve point as
                    // its origin. It is not aligned to the curve direction.
                    Plane refPlane = Plane.WorldXY;
                    refPlane.Origin = crvPt;
                    planes.Add(refPlane, path);

                }


            }

            DA.SetDataTree(0, planes);
            DA.SetData(1, shape);


        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.pattern1;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("843CAB44-E11E-4248-B0CB-C36082614F1D"); }
        }
    }
}
