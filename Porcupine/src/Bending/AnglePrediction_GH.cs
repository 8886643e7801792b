using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

using Rhino;
using Rhino.Geometry;

using System.Drawing;

using Porcupine.Core.AngleComputations;

namespace Porcupine.Bending
{
    /// <summary>
    /// This class will be instantiated on demand by the Script Component.
    /// </summary>
    public class AnglePrediction_GH : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public AnglePrediction_GH()
          : base("AnglePrediction", "anglepredict",
              "Component for angle prediction, curve bend side direction and spring force value estimation",
              "Porcupine", "Bending")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // X angles, usually taken from AngleComputation.
            pManager.AddNumberParameter("x_angles", "X (*)", "angles to rotate in x direction", GH_ParamAccess.list);
            pManager.AddNumberParameter("y_angles", "Y (*)", "angles to rotate in y direction", GH_ParamAccess.list);
            // Defaults to a single 0. When manual mode is on, it should have one value for each x
            // angle.
            pManager.AddNumberParameter("add_angles", "ADD", "Add angles if manually", GH_ParamAccess.list, 0.0);
            // Manual mode enables the length check against x and passes add to AnglePrediction.
            pManager.AddBooleanParameter("if_manual", "BOOL", "Turn on possibility to change computed angles - you can add/substract values to have betterbending result", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("x_angles", "X (*)", "angles to rotate in x direction after computation", GH_ParamAccess.list);
            pManager.AddNumberParameter("y_angles", "Y (*)", "angles to rotate in y direction", GH_ParamAccess.list);
            // One spring force value per estimate, filled by AnglePrediction.Estimate.
            pManager.AddNumberParameter("k_value", "K_VAL", "k - value parameter - spring force value, increase/decrease manually if bend is not properly estimated", GH_ParamAccess.list);
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        public override void CreateAttributes()
        {
            m_attributes = new Core.ComponentColor(this);
        }
        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // 1. Declare placeholder variables and assign initial invalid data.
            //    This way, if the input parameters fail to supply valid data, we know when to abort.
            List<double> x = new List<double>();
            List<double> y = new List<double>();
            List<double> add = new List<double>();
            

            bool man = false;
            

            // 2. Attempt to read the input parameters
            if (!DA.GetDataList(0, x)) { return; }
            if (!DA.GetDataList(1, y)) { return; }
            if (!DA.GetDataList(2, add)) { return; }
            if (!DA.GetData(3, ref man)) { return; }


            // The count check runs only in manual mode, since add is otherwise left at its
            // default.
            if (man == true)
            {
                if (add.Count != x.Count)
                {
                    // A mismatch only raises an error message. The solve still continues and sets
                    // the outputs below.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "too many inputs cowboy, forget all that stuff, find a rich girl and marry her");
                }


            }


            // Estimate must run before new_x and k_list are read.
            var anglePrediction = new AnglePrediction(x, y, add, man);
            anglePrediction.Estimate();


            DA.SetDataList(0, anglePrediction.new_x);
            // The y angles are returned through the prediction object rather than as the input
            // list.
            DA.SetDataList(1, anglePrediction.y_angles);
            DA.SetDataList(2, anglePrediction.k_list);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.prediction;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A1B105EC-A4DE-4729-996F-5D2804A05700");
    }
}
