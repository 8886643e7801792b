/*
 * Collects fabrication inputs into a RodSettings object, runs its bend calculation and outputs it
 * with a tool mesh. The inputs are a manual flag, the rod's line segments, a tool index, two
 * distances and a bending plane. The calls run in a fixed order: construct RodSettings, call
 * BendCalculation, check the tool index, then call Display for the mesh. The RodSettings output is
 * the object that PlaneComputation_GH and UserInfo_GH read through their Settings inputs.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Porcupine.Core;
using Porcupine.Properties;

namespace Porcupine.Bending
{
    public class FabSettings_GH : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the FabSettings_GH class.
        /// </summary>
        public FabSettings_GH()
          : base("FabSettings", "settings",
                "Component for set and collect all fabrication settings",
                "Porcupine", "Bending")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Every input except the segment list has a default value, so wiring the segments is
            // enough for the solve to proceed.
            pManager.AddBooleanParameter("If_Manual", "BOOL", "If you want to change default value, place your data in", GH_ParamAccess.item, false);
            pManager.AddLineParameter("Curve segments", "SEG", "Curve segments", GH_ParamAccess.list);
            // The index picks one of the five diameter pairs listed in the description. Values
            // outside 0–4 are rejected later in SolveInstance.
            pManager.AddIntegerParameter("Tool", "TOOL",
                "Tool selector where numbers represents tools diameters:\n0=> 18|32" +
                "\n1=> 32|25" +
                "\n2=> 32|18" +
                "\n3=> 25|25" +
                "\n4 => 25|18", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Rod_tool_distance", "RT", "Distance from rod to tool", GH_ParamAccess.item, 100);
            pManager.AddNumberParameter("Tool offset", "TO", "Offset from tool to rod", GH_ParamAccess.item, 150);
            // The default bending plane sits at a fixed world point, with its X and Y axes
            // parallel to the world axes.
            pManager.AddPlaneParameter("Bend Plane", "PLN", "Bending Plane", GH_ParamAccess.item, new Plane(new Rhino.Geometry.Point3d(895.28, 969.95, 643.7), Vector3d.XAxis, Vector3d.YAxis));

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // A generic parameter carries the custom RodSettings object, and downstream components
            // read it back into a RodSettings variable.
            pManager.AddGenericParameter("Settings", "SETT", "Fabrication Settings", GH_ParamAccess.item);
            pManager.AddMeshParameter("Tool", "TOOL", "Tool for robot, connect with kuka tool input", GH_ParamAccess.item);
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }
        public override void CreateAttributes()
        {
            m_attributes = new ComponentColor(this);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // default variables
            bool manual = false;
            List<Line> seg = new List<Line>();
            int tools = 0;
            double rod_tool = 0;
            double tool_offset = 0;
            // Plane.Unset is only a placeholder, replaced by input 5 or by that input's default.
            Plane bend_plane = Plane.Unset;

            // get data
            if (!DA.GetData(0, ref manual)) return;
            // A missing or empty segment list makes GetDataList fail, which ends the solve with no
            // outputs.
            if (!DA.GetDataList(1, seg)) return;
            if (!DA.GetData(2, ref tools)) return;
            if (DA.GetData(2, ref tools) && !DA.GetData(3, ref rod_tool)) return;
            if (!DA.GetData(4, ref tool_offset)) return;
            if (!DA.GetData(5, ref bend_plane)) return;

            // The segments are passed to RodSettings as an array, and BendCalculation runs on the
            // new object before the tool check, Display or any output.
            RodSettings settings = new RodSettings(manual, seg.ToArray(), tools, rod_tool, tool_offset, bend_plane);
            settings.BendCalculation();

            // The range check comes after BendCalculation, so an out-of-range index still goes
            // through the calculation. It then stops before Display and before either output is
            // set. For example, tools = 5 raises this error and leaves both outputs empty.
            if (tools < 0 || tools > 4)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Read component description you have only 5 tools to select -> from 0 to 4");
                return;
            }

            // make tool
            Mesh mesh = settings.Display(tools);

            // send data out
            DA.SetData(0, settings);
            DA.SetData(1, mesh);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.settings_rod;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("61617E3F-1F65-40AD-BE20-9F0D82DF8DE5"); }
        }
    }
}
