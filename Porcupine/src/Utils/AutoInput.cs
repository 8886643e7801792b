/*
 * Registers a hidden Grasshopper component with one integer input and one output that is a list of
 * numbers; its solve step reads nothing and sets nothing, so the output stays empty.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace Porcupine.Utils
{
    public class AutoInput : GH_Component
    {


        public AutoInput()
          : base("AutoInput", "autoinput",
              "autoinputer",
              "Porcupine", "Utils")
        {
        }

        /// <summary>
        /// Keeps the component off the toolbar panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registered without a default value.
            pManager.AddIntegerParameter("Num of inputs", "num", "number of inputs int the component", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Angles", "angles", "angles", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
           
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
               
                return null;
            }
        }

        public override Guid ComponentGuid
        {
            // Saved definitions refer to this component by this GUID, so it must not change.
            get { return new Guid("BC04D60E-2C69-448D-BD8A-F8A57927B305"); }
        }
    }
}
