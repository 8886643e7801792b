/*
 * Reports plugin metadata. With no inputs, each solve writes the version, author and contact text
 * from PluginProperties to three outputs, in that order. The component draws with
 * DALDELORComponentColor instead of the ComponentColor used by the Bending components.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Porcupine.Core;
using Porcupine.Properties;
using Porcupine.Core.Utils;

namespace Porcupine.Version
{
    public class Info : GH_Component
    {
        public Info()
          : base("a_Info", "a_Info",
              "Author info",
              "Porcupine", "a_Info")
        {
        }

        /// <summary>
        /// No inputs are registered, so the component has nothing to wait for and produces its text
        /// on every solve.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }
        public override void CreateAttributes()
        {
            m_attributes = new DALDELORComponentColor(this);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Version", "VER", "Plugin version (semantic).", GH_ParamAccess.item);
            pManager.AddTextParameter("Author", "AUTHOR", "Plugin's author", GH_ParamAccess.item);
            pManager.AddTextParameter("Contact", "CONTACT", "Contact data", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

                // Output indices 0 to 2 follow the registration order of Version, Author and
                // Contact.
                DA.SetData(0, PluginProperties.Version);
                DA.SetData(1, PluginProperties.Author);
                DA.SetData(2, PluginProperties.Contact);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.info;
            }
        }
        public override Guid ComponentGuid
        {
            // The fixed GUID keeps saved definitions linked to this component.
            get { return new Guid("009BDA06-047C-4C16-AEA4-1CCD97FC7F16"); }
        }
    }
    
        

    
}
