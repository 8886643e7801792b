using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace Porcupine
{
    /// <summary>
    /// Grasshopper identifies this assembly by the Id below, so it must stay the same across builds
    /// or saved definitions lose their link to these components.
    /// </summary>
    public class PorcupineInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get
            {
                return "Porcupine";
            }
        }

        public override string Version
        {
            get
            {
                return "0.5.1";
            }
        }

        /// <summary>
        /// Returning null leaves the library with no icon in the Grasshopper UI.
        /// </summary>
        public override Bitmap Icon
        {
            get
            {
                //Return a 24x24 pixel bitmap to represent this GHA library.
                return null;
            }
        }

        public override string Description
        {
            get
            {
                //Return a short string describing the purpose of this GHA library.
                return "";
            }
        }

        /// <summary>
        /// Keep this GUID fixed: a new value makes Grasshopper treat the plug-in as a different
        /// assembly.
        /// </summary>
        public override Guid Id
        {
            get
            {
                return new Guid("4EDE77B5-F508-43F2-BB49-3C68AFBEA148");
            }
        }

        public override string AuthorName
        {
            get
            {
                //Return a string identifying you or your company.
                return "Jane Doe";
            }
        }

        public override string AuthorContact
        {
            get
            {
                //Return a string representing your preferred contact details.
                return "email: jane.doe@mail.example, Whatsapp: +00 000000000";
            }
        }
    }

    
}
