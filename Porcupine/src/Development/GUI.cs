using Grasshopper;
using Grasshopper.Kernel;
using Porcupine.Core;

using Rhino.Geometry;
using System;
using System.Drawing;

namespace Porcupine.Development
{
    /// <summary>
    /// Hidden development component with a single integer input and no outputs. Its solve does
    /// nothing with the input.
    /// </summary>
    public class GUI : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GUI class.
        /// </summary>
        public GUI()
          : base("GUI", "Nickname",
              "Description",
              "Porcupine", "Dev")
        {
        }

        public override void CreateAttributes()
        {
            m_attributes = new ComponentColor(this);
        }
        
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The default of 0 gives the input a value even when nothing is connected.
            pManager.AddIntegerParameter("in", "in", "integer", GH_ParamAccess.item, 0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }



        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("B4E4615E-8E5A-47D4-B343-848F1B3D4EB6"); }
        }
    }


    /// <summary>
    /// Grasshopper runs this once when the assembly loads, before the components are used. The
    /// category name must match the "Porcupine" string in each component constructor for the icon
    /// and symbol to apply.
    /// </summary>
    public class PorupinefishCategoryIcon : GH_AssemblyPriority
    {
        public override GH_LoadingInstruction PriorityLoad()
        {
            Instances.ComponentServer.AddCategoryIcon("Porcupine", Porcupine.Properties.Resources.porcupine_file);
            Instances.ComponentServer.AddCategorySymbolName("Porcupine", 'P');
            // Proceed lets loading of this assembly continue.
            return GH_LoadingInstruction.Proceed;
        }
    }
}
