using Grasshopper.Kernel;
using System;

namespace Porcupine.Development
{
    public class SolverLike : GH_Component
    {

        /// <summary>
        /// This is an instance field, so the count survives between solutions of the same
        /// component. It is cleared only by Reset.
        /// </summary>
        int update;
        /// <summary>
        /// Initializes a new instance of the SolverLike class.
        /// </summary>
        public SolverLike()
          : base("SolverLike", "Solver",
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
            pManager.AddBooleanParameter("Reset", "R", "bool to star updating", GH_ParamAccess.item);
            pManager.AddBooleanParameter("AutoUpdate", "AU", "if selfupdating applied", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Interval", "I", "upadte Interval in milis", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Update", "U", "updated value", GH_ParamAccess.item);
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            object thing = null;
            bool reset = false;
            bool autoUpdate = false;
            int interval = 1000;
            

            // All four inputs must have data. If one is missing, the counter stays unchanged and
            // no new solution is scheduled, so the self-update loop stops.
            if (!DA.GetData(0, ref thing)) return;
            if (!DA.GetData(1, ref reset)) return;
            if (!DA.GetData(2, ref autoUpdate)) return;
            if (!DA.GetData(3, ref interval)) return;

            // The reset happens before the increment, so while Reset is true every solution
            // outputs 1.
            if (reset)
            {
                update = 0;

            }

            // Example: after a reset, three more solutions with Reset false output 2, 3 and 4.
            update++;

            DA.SetData(0, update);

            if (autoUpdate)
            {
                // After the given number of milliseconds, the document expires this component and
                // runs a new solution. That solve schedules the next one again, so the loop
                // continues only while AutoUpdate stays true.
                OnPingDocument().ScheduleSolution(interval, doc =>
                {
                    // Passing false only marks the component expired. The scheduled solution then
                    // does the recompute.
                    this.ExpireSolution(false);
                    return;
                }
                 );
            }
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
            get { return new Guid("E1B21BD8-0C65-4B43-A92D-A4F77DFFD19A"); }
        }
    }
}
