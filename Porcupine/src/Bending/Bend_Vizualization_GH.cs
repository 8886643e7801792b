using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry.Collections;

namespace Porcupine.Bending
{

    /// <summary>
    /// This class will be instantiated on demand by the Script Component.
    /// </summary>
    public class Bend_Vizualization_GH : GH_Component
    {
        /// <summary>
        /// These fields carry the results of SolveInstance to DrawViewportMeshes, which runs later
        /// and takes no inputs.
        /// </summary>
        int _t;
        double _r;
        List<Curve> good_segments;
        List<Curve> wrong_segments;
        List<Curve> line_seg;
        List<Curve> goodLenC;
        List<Curve> wrongLenC;
        Curve crv;
        List<double> angles;
        Color _wrong;
        Color _good;

        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public Bend_Vizualization_GH()
          : base("Bend_Vizualization", "bendviz",
              "Compnent for bend vizualization and check if angle between segments is big enough for fabrication requirements",
              "Porcupine", "Bending")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // One x angle is read for each filleted arc, by index. There must be at least as many
            // angles as arcs.
            pManager.AddNumberParameter("X angles", "X (*)", "Angles in x direction", GH_ParamAccess.list);
            pManager.AddNumberParameter("Y angles", "Y (*)", "Angles in Y direction", GH_ParamAccess.list);
            pManager.AddCurveParameter("Polyline", "POLY", "Curve", GH_ParamAccess.item);
            // The thickness in pixels for every curve drawn in the preview.
            pManager.AddIntegerParameter("Thickness", "THICK", "Line thickness", GH_ParamAccess.item, 5);
            // The fillet radius used to round each corner of the polyline.
            pManager.AddNumberParameter("Radius", "RADII", "Fillets Radius", GH_ParamAccess.item, 1.0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        public override void CreateAttributes()
        {
            m_attributes = new Core.ComponentColor(this);
        }
        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> x = new List<double>();
            List<double> y = new List<double>();
            Curve p = null;
            int t = 0;
            double r = 0.0;

            if (!DA.GetDataList(0, x)) { return; }
            if (!DA.GetDataList(1, y)) { return; }
            if (!DA.GetData(2, ref p)) { return; }
            if (!DA.GetData(3, ref t)) { return; }
            if (!DA.GetData(4, ref r)) { return; }
            

            List<Curve> arc_list;
            List<Curve> line_list;

            // The polyline is split into fillet arcs and straight runs, in the order of its
            // segments.
            ComputeArcs(p, r,out arc_list, out line_list);

            List<Curve> goodLen = new List<Curve>();
            List<Curve> wrongLen = new List<Curve>();

            foreach(Curve l in line_list)
            {
                // Straight parts shorter than 35 are marked as too short to fabricate.
                if (l.GetLength() < 35)//check resulted line segmant length 
                {
                    wrongLen.Add(l);
                }
                else
                {
                    goodLen.Add(l);
                }

            }



            List<Curve> goodList = new List<Curve>();
            List<Curve> wrongList = new List<Curve>();

            for (int i = 0; i < arc_list.Count; ++i)
            {
                Curve crv = arc_list[i];
                // Arc i is paired with x[i], so the angle order must follow the order of the
                // fillet arcs.
                double ang = x[i];

                // Bends with an absolute angle above 160 are drawn in the wrong colour. Exactly
                // 160 passes.
                if (Math.Abs(ang) > 160)//check resulted bending angle for fabrication constrains
                {
                    wrongList.Add(crv);
                }
                else
                {
                    goodList.Add(crv);

                }

            }


            //Transfer everything;

            _t = t;
            _r = r;

            wrongLenC = wrongLen;
            goodLenC = goodLen;
            _wrong = System.Drawing.Color.FromArgb(255, 13, 0);
            _good = System.Drawing.Color.FromArgb(0, 115, 255);
            good_segments = goodList;
            wrong_segments = wrongList;
            line_seg = line_list;
            // The angles and curve are stored last. DrawViewportMeshes only checks these two, so
            // the other fields must be set whenever they are.
            angles = x;
            crv = p;
        }


        //fillet the curve corners and split the result into arcs and straight segments
        public void ComputeArcs(Curve polyline,double r, out List<Curve> arc_List, out List<Curve> line_list)
        {

            List<Curve> arcs = new List<Curve>();
            List<Curve> lines = new List<Curve>();

            double tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            double angle_tol = RhinoDoc.ActiveDoc.ModelAngleToleranceRadians;


            // Each corner is replaced by an arc of radius r, using the document absolute and angle
            // tolerances.
            Curve seg = Curve.CreateFilletCornersCurve(polyline, r, tol, angle_tol);
            // A radius too large for the segments gives no filleted curve.
            if (seg == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The corners could not be filleted: the radius is too large for the segments");
                arc_List = arcs;
                line_list = lines;
                return;
            }
            Curve[] segments = seg.DuplicateSegments();
            foreach (Curve s in segments) 
            {
                // Segments that are not arcs count as lines. Both kinds are converted to NURBS for
                // drawing.
                if(s.IsArc())
                {
                    arcs.Add(s.ToNurbsCurve());
                }
                else
                {
                    lines.Add(s.ToNurbsCurve());
                }
            }

            arc_List = arcs;
            line_list = lines;

        }

        //Draw lines adn arcs with color indication + 3d text feedback showing current bending angle
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // Before the first successful solve there is nothing to draw.
            if (crv == null || angles == null) { return; }

            if (goodLenC.Count>0) 
            { 
                for(int l =0; l<goodLenC.Count; ++l)
                {
                    args.Display.DrawCurve(goodLenC[l], Color.FromArgb(222, 218, 210), _t);
                }
            }

            if (wrongLenC.Count>0)
            {
                for (int l = 0; l < wrongLenC.Count; ++l)
                {

                    args.Display.DrawCurve(wrongLenC[l], Color.FromArgb(224, 119, 119), _t);
                }

            }

            for (int i = 0; i < good_segments.Count; ++i)
            {
                Curve arc = good_segments[i];
                
                args.Display.DrawCurve(arc, _good, _t);

            }

            for (int i = 0; i < wrong_segments.Count; ++i)
            {
                Curve arc = wrong_segments[i];
                
                args.Display.DrawCurve(arc, _wrong, _t);
            }


            NurbsCurvePointList cPts = crv.ToNurbsCurve().Points;
            List<Point3d> newPts = new List<Point3d>();
            
            foreach (ControlPoint pn in cPts)
            { 
                Point3d p = new Point3d(pn.X, pn.Y, pn.Z);
                newPts.Add(p);
            }
            // Dropping the end control points leaves only the corners, one for each bend label.
            newPts.RemoveAt(0);
            newPts.RemoveAt(newPts.Count-1);

            List<string> newangs = new List<string>();

            foreach(double angle in angles)
            {
                var am = Math.Abs(angle);
                // The label shows the angle between the segments. An x angle of -30 is shown as
                // 150.
                string ang = Math.Round(180 - am, 1).ToString();
                newangs.Add(ang);

            }

            // Label j is drawn at corner j, so there must be at least as many angles as corners.
            for(int j = 0; j < newPts.Count; ++j)
            {
                // The camera frame turns each label to face the view, at text height 4.
                args.Viewport.GetCameraFrame(out var cam_pl);
                cam_pl.Origin = newPts[j];
                args.Display.Draw3dText(newangs[j], System.Drawing.Color.Black, cam_pl, 4, "Courier New");
            }
        }
        

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.bend_viz;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("22C0E143-32CF-48F7-964B-5FEBFA6E594D");
    }
}
