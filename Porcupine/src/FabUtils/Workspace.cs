using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Porcupine.FabUtils
{
    /// <summary>
    /// A component with no inputs or outputs and placeholder names. Solving it does nothing.
    /// </summary>
    public class Workspace : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the Workspace class.
        /// </summary>
        public Workspace()
          : base("Workspace", "Nickname",
              "Description",
              "Category", "Subcategory")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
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
                // Returning null leaves Grasshopper to draw its default icon.
                return null;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Saved documents find this component by this GUID. Changing it breaks existing files
            // that use it.
            get { return new Guid("25D25F01-4871-4C20-B102-23D07DF09B1F"); }
        }
    }
}
