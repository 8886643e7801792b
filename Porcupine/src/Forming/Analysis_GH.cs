/*
 * Grasshopper component that remeshes an input Brep or surface and colors each mesh vertex, either
 * by Gaussian curvature sampled on the Brep's first face or by how steeply the surface slopes
 * against a tool angle. SolveInstance reads and validates five inputs, builds and cleans a quad
 * mesh, fills its vertex colors, and outputs either that mesh or the Brep. It also stores the
 * mesh, the per-vertex slopes, the threshold and the analysis type in fields. The preview
 * overrides read those fields on each redraw to draw the colored mesh and, for draft analysis, a
 * warning text.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.UI;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using Grasshopper.Kernel.Attributes;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Special;
using Porcupine.Core.Utils;
using Porcupine.Core;

namespace Porcupine.Forming
{
    /// <summary>
    /// The fields are shared by the solve and the viewport preview and hold the result of the last
    /// solve that reached the end, so a later solve that returns early leaves the preview showing
    /// the older result.
    /// </summary>
    public class Analysis_GH : GH_Component
    {
        #region Fields
        /// <summary>
        /// Color of the warning text drawn by DrawViewportWires.
        /// </summary>
        System.Drawing.Color col = System.Drawing.Color.Black;
        /// <summary>
        /// Per-vertex slope in degrees, the angle between the vertex normal and the vertical axis;
        /// filled only in draft analysis and left as zeros in curvature analysis.
        /// </summary>
        double[] _angles;
        /// <summary>
        /// Colored mesh from the last completed solve; it is null until then, and the preview
        /// overrides check for that before drawing.
        /// </summary>
        Mesh renderMesh;
        /// <summary>
        /// Analysis type of the last completed solve; DrawViewportWires draws text only when it is
        /// 1, and the default 0 keeps it from reading the other fields before any solve.
        /// </summary>
        int Type;

        // Angle for drawing suggestion message
        double _Angle;
        #endregion
        #region Constructor
        public Analysis_GH()
          : base("Analyser", "analyser",
              "component for geometry analysis before DALDELOR",
              "Porcupine", "Forming")
        {
        }
        #endregion

        #region Exposure
        /// <summary>
        /// Places the component in the second group of its panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        #endregion

        #region Inputs/Outputs


        /// <summary>
        /// The order of registration fixes the indices 0 to 4 that SolveInstance passes to
        /// DA.GetData; Geometry is the only input without a default.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "GEO", "Brep or mesh to anayze - component works with curvature analysis and tool-plane analysis\n remember sailor about shrinking geometry domain when it's need!", GH_ParamAccess.item);
            // With the default 0.05, SolveInstance asks the remesher for 2000 quads.
            pManager.AddNumberParameter("Tolerance", "TOL", "tolerance of geometry - decrease to have better resolution", GH_ParamAccess.item, 0.05);
            // SolveInstance turns the entered value into a slope threshold of 90 minus it, so 35
            // becomes 55 degrees.
            pManager.AddNumberParameter("Angle", "ANGLE", "Maximum angle at which tool enters the material' sheet ", GH_ParamAccess.item, 35);
            pManager.AddIntegerParameter("Type", "TYPE", "Select type of analysis you want: \n0 = Curvatrue analysis,\n 1 = Draft Angle Analysis", GH_ParamAccess.item, 1);
            // 0 outputs the colored mesh and 1 outputs the Brep whose first face was shrunk.
            pManager.AddIntegerParameter("PassType", "PASS", "Select type of output you want,\n0 = Mesh\n1 = Surface\n", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // A generic parameter, because the output is either a Mesh or a Brep depending on
            // PassType.
            pManager.AddGenericParameter("Geometry", "GEO", "output mesh", GH_ParamAccess.item);

        }
        #endregion

        #region "Colortest"
        // Colors for component
        public override void CreateAttributes()
        {
            // Replaces the default canvas attributes with DALDELORComponentColor, the same class
            // BigKuka uses.
            m_attributes = new DALDELORComponentColor(this);

        }
        #endregion

        #region Solver
        /// <summary>
        /// Steps run in this order: read inputs, convert the angle, validate, remesh, color
        /// vertices, store the preview fields, set the output. An early return skips the field
        /// updates.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get items from inputs
            GeometryBase geometry = null;
            double tol = 0.05;
            int type = 0;
            int pass = 0;
            double angle = 0;

            // If any input yields no data, the solve stops before any field changes.
            if (!DA.GetData(0, ref geometry)) return;
            if (!DA.GetData(1, ref tol)) return;
            if (!DA.GetData(2, ref angle)) return;
            if (!DA.GetData(3, ref type)) return;
            if (!DA.GetData(4, ref pass)) return;

            // Calculate Draft Angle
            angle = 90 - angle;
            // Looking for right inputs
            if(type > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Choose value 0 or 1");
                return;
            }

            if (pass > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Choose value 0 or 1");
                return;
            }
            if (!(geometry is Brep) && !(geometry is Surface)) 
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "This object is not Brep or Surface");
                return;
            }
            // angle already holds 90 minus the entry, so entries from -90 to 90 pass: an entry of
            // 100 gives -10 and -100 gives 190, and both are rejected.
            if (angle > 180 || angle < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Your angle is too big");
                return;
            }
            // Checking the input type
            Brep gBrep = new Brep();
            Surface gSurface;

            bool isBrep = (geometry).HasBrepForm;

            if (isBrep)
            {
                gBrep = Brep.TryConvertBrep(geometry);
                // Shrinks the first face's underlying surface to its trimmed edges, which affects
                // both the face sampled below and the Brep that PassType 1 outputs.
                gBrep.Faces[0].ShrinkSurfaceToEdge();
            }

            // Curvature is sampled on this first face only, however many faces the Brep has.
            gSurface = gBrep.Faces[0];
            // Creating a mesh for calculations - using QuadRemesh method for cool mesh
            QuadRemeshParameters qpar = new QuadRemeshParameters();
            // The target count grows as tolerance shrinks: 100 / 0.05 = 2000, 100 / 0.1 = 1000,
            // and the cast drops any fraction.
            qpar.TargetQuadCount = (int)(100 / tol);
            qpar.AdaptiveQuadCount = true;
            qpar.DetectHardEdges = true;
            qpar.GuideCurveInfluence = 0;
            // Remeshes the whole Brep, not only its first face.
            Mesh f = Mesh.QuadRemeshBrep(gBrep, qpar);
            Mesh m = MeshClean.Clean(f);
            // Sized from the cleaned mesh, so its indices match m.Vertices, m.Normals and the
            // vertex colors added below.
            double[] Ang = new double[m.Vertices.Count];

            // Looking for the calculation type
            if(type == 0)
            {
                // Curvature analysis
                double[] gaus = new double[m.Vertices.Count];
                // Starting at opposite extremes lets the first sampled value set both the minimum
                // and the maximum.
                double _min = double.MaxValue;
                double _max = double.MinValue;

                for(int i=0;i<m.Vertices.Count;i++)
                {
                    // Casting the points
                    var p = m.Vertices[i];

                    // Looking for a closest point
                    double u;
                    double v;
                    // Each vertex is pulled back to the u,v parameters of its closest point on the
                    // face, and the curvature is evaluated there.
                    gSurface.ClosestPoint(p, out u, out v);

                    // Getting gau
                    SurfaceCurvature curvature = gSurface.CurvatureAt(u, v);
                    gaus[i] = curvature.Gaussian;
                    // Reading max and min
                    if (curvature.Gaussian > _max) _max = curvature.Gaussian;
                    if (curvature.Gaussian < _min) _min = curvature.Gaussian;
                }

                // Rebuilding Gaussian - easier for mapping
                double[] gausNet = new double[m.Vertices.Count];
                // The scale is the largest magnitude on either side of zero, so signs are kept and
                // the extreme value maps to 1 or -1; with a minimum of -0.02 and a maximum of 0.01
                // the scale is 0.02. A scale of zero maps every vertex to 0.
                double maxGaus = Math.Max(Math.Abs(_min), Math.Abs(_max));

                for (int i=0;i<gausNet.Length;i++)
                {
                    // Getting gausNet 
                    double d = gaus[i];

                    // Rebuilding gausNet to range -1 to 1
                    double remap = maxGaus > 0 ? d / maxGaus : 0;
                    gausNet[i] = remap;

                }

                for (int i=0;i<m.Vertices.Count;i++)
                {
                    double d = gausNet[i];
                    // The cast truncates toward zero: with scale 0.02, a value of 0.01 gives 0.5
                    // and then 127, so red 127; -0.02 gives -255, so blue 255; zero curvature
                    // stays black.
                    int remap = (int)(255 * d);
                    if(d >= 0)
                    {
                        m.VertexColors.Add(remap, 0, 0);
                    }
                    else
                    {
                        m.VertexColors.Add(0, 0, remap * -1);
                    }
                }
            }
            else
            {
                for (int i=0;i<m.Vertices.Count;i++)
                {
                    // Casting the points
                    var p = (Point3d)m.Vertices[i];
                    // Getting normals
                    var n = m.Normals[i];

                    // Creating tool-plane
                    Plane plXY = Plane.WorldXY;
                    // Only the plane's orientation matters for the projection below, because
                    // transforming a vector ignores translation.
                    plXY.Origin = p;

                    // Creating projection transform
                    var trans = Transform.PlanarProjection(plXY);

                    // Create projection
                    Vector3d projection = new Vector3d(n);
                    // Projecting onto the world XY plane drops the normal's vertical component and
                    // keeps its horizontal part.
                    projection.Transform(trans);

                    // Calculate angle between normal and projection
                    var angl = Rhino.Geometry.Vector3d.VectorAngle(n, projection);
                    // A vertical normal (a flat area) projects to a zero vector, whose angle is
                    // unset: it stands at 90 degrees to the plane.
                    if (angl == Rhino.RhinoMath.UnsetValue) angl = Math.PI / 2;
                    // angl is the normal's elevation above the horizontal, from 0 to 90 degrees.
                    // Ninety minus it is the surface slope: a flat area gives 0 and a vertical
                    // wall gives 90.
                    angl = Rhino.RhinoMath.ToDegrees(angl);
                    // Getting Draft Angle
                    Ang[i] = 90 - angl;
                }

                for (int i=0;i <Ang.Length;i++)
                {
                    var d = Ang[i];
                    // Slopes at or above the threshold are flagged red. With the default entry 35
                    // the threshold is 55, so a 60 degree slope is red and a 40 degree slope is
                    // light grey.
                    if(d >= angle)
                    {
                        m.VertexColors.Add(255, 0, 40);
                    }
                    else
                    {
                        m.VertexColors.Add(230, 230, 230);
                    }

                }
            }
            // Assigning values for drawing messages
            _Angle = angle;
            _angles = Ang;
            // These assignments happen only at the end of a full solve; the preview reads them on
            // every redraw.
            renderMesh = m;
            Type = type;

            // Setting output

           if(pass == 0)
           {
                // pass 0 outputs the colored mesh; any other value that passed validation outputs
                // the Brep with its shrunk first face.
                DA.SetData(0, m);
           }
           else
           {
                DA.SetData(0, gBrep);
           }
           
        }

        #endregion

        #region Preview

        /// <summary>
        /// Gives the viewport the region the preview draws in, so the mesh is not clipped; the box
        /// is empty until a solve has stored a mesh.
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get
            {
                if (renderMesh == null) return BoundingBox.Empty;
                return renderMesh.GetBoundingBox(false);
            }
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (renderMesh == null) return;
            // Draws the mesh with its vertex colors, which is how the analysis result shows in the
            // viewport.
            args.Display.DrawMeshFalseColors(renderMesh);
            return;
        }
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {

            // Type becomes 1 only in the same solve that fills renderMesh and _angles, so both are
            // set when this branch runs.
            if(Type == 1)
            {
                Point3d[] box = renderMesh.GetBoundingBox(false).GetCorners();
                // The first corner of the mesh's bounding box, its minimum corner, anchors the
                // warning text.
                Point3d b = box[0];
                for (int i = 0; i < _angles.Length; i++)
                {

                    double d = _angles[i];

                    // Uses the same test as the red coloring in SolveInstance; the text is drawn
                    // once per flagged vertex, at the same anchor each time.
                    if (d >= _Angle)
                    {
                        string text = "Angles are under" + _Angle.ToString() + "\nSurface is not valid for DALDELOR,\nrebuild the geometry";
                        Plane plane;
                        // Taking the camera frame as the text plane keeps the text facing the
                        // viewer; the height of 4 is in model units.
                        args.Viewport.GetCameraFrame(out plane);
                        plane.Origin = b;
                        args.Display.Draw3dText(text, col, plane, 4, "Courier New");
                    }

                }

            }

            return;
        }
        #endregion

        #region Icon and Guid
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                
                return Properties.Resources.analysis_new2;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper finds this component in saved definitions by this GUID, so it has to
            // stay unchanged.
            get { return new Guid("34B21848-7FA9-4700-9DAE-67B7EE5B5050"); }
        }
        #endregion
    }
}
