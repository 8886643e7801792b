using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Porcupine.Bending
{

    /// <summary>
    /// This class will be instantiated on demand by the Script Component.
    /// </summary>
    public class AngleComputation_GH : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public AngleComputation_GH()
          : base("AngleComputation", "anglecomp",
              "Component for angle computation in x and y direction",
              "Porcupine", "Bending")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Segments are passed unchanged to ComputeAngles.
            pManager.AddLineParameter("Segments", "SEG", "Segments from Curve Rebuilder", GH_ParamAccess.list);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("X_angles", "X (*)", "Computed angles in x direction", GH_ParamAccess.list);
            pManager.AddNumberParameter("Y_angles", "Y (*)", "Computed angles in y direction", GH_ParamAccess.list);
        }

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
            List<Line> segments = new List<Line>();

            if (!DA.GetDataList(0, segments)) { return; }

            // The computation is delegated entirely to Core.AngleComputations.ComputeAngles.
            var computeAngles = new Core.AngleComputations.ComputeAngles(segments);
            // ArrangeList runs before ComputeX, so the angles are computed on the arranged list.
            computeAngles.ArrangeList();
            // Only ComputeX is called here. Both outputs are read from the object afterwards.
            computeAngles.ComputeX();

            // The x and y lists are set in that order to match the output parameters.
            DA.SetDataList(0, computeAngles.x_angles);
            DA.SetDataList(1, computeAngles.y_angles);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.angle_comp;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("EA3A660C-91D0-4FB8-915C-9447CB469451");
    }
}
