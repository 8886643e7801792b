/*
 * Wraps the curve rebuilder as a Grasshopper component. It reads one geometry item, hands it to
 * CurveRebuilder and publishes the rebuilt polyline twice: once as a list of line segments and
 * once whole. The input is registered as generic geometry rather than as a curve parameter, so any
 * conversion happens inside the rebuilder. Each solve builds a fresh rebuilder, and nothing is
 * kept between runs.
 */
using Grasshopper.Kernel;
using Porcupine.Core;
using Porcupine.Core.Utils;
using Porcupine.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Porcupine.Bending
{
    public class CurveRebuilder_GH : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the CurveRebuilder_GH class.
        /// </summary>
        public CurveRebuilder_GH()
          : base("CurveRebuilder", "curverebuild",
                "Component that rebuilds curve to polyline in accordance with fabrication requirements ",
                "Porcupine", "Bending")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Item access makes the component solve once per incoming object.
            pManager.AddGeometryParameter("Any type Curve", "CRV",
                "Component that rebuilds any type of curve to Polyline, if curve is Polyline and it's proprties" +
                " are compatible with fab-requirements it's passes the curve", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // The output order matters: SolveInstance writes the segment list to index 0 and the
            // polyline to index 1.
            pManager.AddLineParameter("Segments", "SEG", "Curve segments", GH_ParamAccess.list);
            pManager.AddCurveParameter("Polyline", "POLY", "Polyline that follows fab-requirements", GH_ParamAccess.item);
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }
        public override void CreateAttributes()
        {
            // Replaces the default Grasshopper attributes with ComponentColor, which the other
            // Bending components use as well.
            m_attributes = new ComponentColor(this);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Polyline pline;

            // If no geometry arrives, GetData returns false and the solve ends before a rebuilder
            // is created, leaving both outputs empty.
            GeometryBase crv = null;
            // fetch the data
            if (!DA.GetData(0, ref crv))
                return;

            // init solver
            Core.Utils.CurveRebuilder rebuilder = new CurveRebuilder(crv);
            // The geometry is given to both the constructor and Rebuild; pline is read only after
            // Rebuild has run.
            rebuilder.Rebuild(crv);
            pline = rebuilder.pline;

            // send data out
            DA.SetDataList(0, pline.GetSegments());
            // Both outputs come from the same rebuilt polyline, so the segments always match the
            // polyline that is sent out.
            DA.SetData(1, pline);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.Curve2;
            }
        }

        public override Guid ComponentGuid
        {
            // The fixed GUID identifies this component in saved definitions, so changing it breaks
            // files that already use it.
            get { return new Guid("CE24F1BC-270E-47F8-A6FE-E1CED8EFCBD3"); }
        }
    }
    
}
