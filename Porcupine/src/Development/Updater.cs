using Grasshopper.Kernel;
using System;



namespace Porcupine.Development
{
    public class Updater : GH_Component
    {

        /// <summary>
        /// Keeps its count across solutions like SolverLike. It has no timer, so it advances only
        /// when an input changes or something else expires it.
        /// </summary>
        int update;
        /// <summary>
        /// Initializes a new instance of the Updater class.
        /// </summary>
        public Updater()
          : base("Updater", "Updt",
              "Component that works with persistent data",
              "Porcupine", "Development")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {

            pManager.AddGenericParameter("Ticker", "T", "thing to update", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Bool", "B", "bool to star updating", GH_ParamAccess.item);
        }
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Update", "U", "updated value", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            
            object thing = null;
            bool clock = false;

            
            // Both inputs must have data. Otherwise the counter and output stay as they were.
            if (!DA.GetData(0, ref thing)) return;
            if (!DA.GetData(1, ref clock)) return;

            // The reset comes before the increment. A true Bool therefore outputs 1 on every
            // solution, and counting resumes from 2 once it turns false.
            if (clock)
            {
                update = 0;

            }

            update++;

            DA.SetData(0, update);
        }

        ///// <summary>
        ///// Provides an Icon for the component.
        ///// </summary>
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
            get { return new Guid("A2ABBF3A-133A-4A7C-9090-E52DBB1A9F13"); }
        }
    }
}
