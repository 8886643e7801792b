/*
 * Turns two lists of bend angles and a RodSettings object into a tree of robot planes. All three
 * inputs are required. A PlaneComputation is built from them, Compute is called, and its
 * kuka_planes tree is published unchanged. The output uses tree access, so whatever branch layout
 * PlaneComputation produces reaches the canvas as is.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using Porcupine.Core.AngleComputations;
using Porcupine.Core;
using Porcupine.Properties;
using Rhino.Display;

using Grasshopper.Kernel.Data;

namespace Porcupine.Bending
{
    public class PlaneComputation_GH : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the PlaneComputation_GH class.
        /// </summary>
        public PlaneComputation_GH()
          : base("PlaneComputation", "planecomp",
                "Component that calulates planes rotations in each part of rod bending fabrication, divide data into data structrue.",
                "Porcupine", "Bending")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The X and Y angle lists are passed to PlaneComputation as separate lists, together
            // with the settings.
            pManager.AddNumberParameter("X_angles", "X (*)", "angles in x direction", GH_ParamAccess.list);
            pManager.AddNumberParameter("y_angles", "Y (*)", "angles in y direction", GH_ParamAccess.list);
            pManager.AddGenericParameter("Settings", "SETT", "fabrication Settings", GH_ParamAccess.item);
        }
        public override GH_Exposure Exposure
        {
            // Quinary exposure places the component in the fifth toolbar group of the Bending tab,
            // alongside UserInfo.
            get { return GH_Exposure.quinary; }
        }
        public override void CreateAttributes()
        {
            m_attributes = new ComponentColor(this);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Tree access lets this single output carry planes grouped into branches rather than a
            // flat list.
            pManager.AddGenericParameter("Planes", "PLN", "Planes for robot", 
                GH_ParamAccess.tree); 
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> angleX = new List<double>();
            List<double> angleY= new List<double>();
            // Settings arrive through a generic parameter, typically wired from the FabSettings
            // output.
            RodSettings settings = null;

            // get data
            if (!DA.GetDataList(0, angleX)) return;
            if (!DA.GetDataList(1,angleY)) return;
            // If any input is missing, the solve ends here and no tree is written.
            if (!DA.GetData(2, ref settings)) return;

            PlaneComputation computation = new PlaneComputation(angleX, angleY,settings);
            // kuka_planes is read only after Compute has run on the computation object.
            computation.Compute();


            DA.SetDataTree(0, computation.kuka_planes);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.plane_com;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("75076DE2-8824-427D-B1C3-EB56E853B6C1"); }
        }
    }
}
