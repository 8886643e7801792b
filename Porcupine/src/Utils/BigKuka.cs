/*
 * Hidden Grasshopper component that outputs one stored table-set mesh chosen by number.
 * SolveInstance picks one of five strings on str by TableNum, decodes it from Base64 into bytes,
 * deserializes the bytes into Rhino geometry, converts that to a mesh and sets it as the output. A
 * number outside 0 to 4 gives an empty mesh.
 */
using System;
using Grasshopper.Kernel;
using Porcupine.Core;
using Porcupine.Core.Tools_str;

using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace Porcupine.Utils
{
    /// <summary>
    /// Holds no fields, so each solve depends only on the TableNum input.
    /// </summary>
    public class BigKuka : GH_Component
    {


        public BigKuka()
          : base("BigKuka", "bigKuka",
              "Tableset for big kuka",
              "Porcupine", "Utils")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Robot Selector", "robot", "Robot selector: 0=> big kuka, 1 => small kuka", GH_ParamAccess.item);
            pManager.AddNumberParameter("Table heught", "height", "height of a table", GH_ParamAccess.item);
            pManager.AddIntegerParameter("TableNum", "table", "Selected table set", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("TableSet", "TS", "Table set vizualization", GH_ParamAccess.item);
        }

        public override void CreateAttributes()
        {
            // Uses the same DALDELORComponentColor attributes as the Analyser component.
            m_attributes = new DALDELORComponentColor(this);
        }
        /// <summary>
        /// Only TableNum (input 2) is read here: it decides which table set is output, and the
        /// other inputs have no effect.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int num = 0;
            // With no value on TableNum the solve stops and sets no output.
            if (!DA.GetData(2, ref num)) return;

            // Starts as an empty mesh, and that is what gets output when num matches none of the
            // branches below.
            Rhino.Geometry.Mesh tableSet = new Mesh();
            if (num == 0)
            {
                string compo = str.tableSet_0;
                // Convert.FromBase64String throws a FormatException if the stored string is not
                // valid Base64, which would end the solve without output.
                byte[] bytes = Convert.FromBase64String(compo);
                // Deserializes the bytes as a Rhino common object and treats it as GeometryBase.
                var geo = GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.GeometryBase>(bytes);
                // GH_Conversion.Both lets Grasshopper use secondary conversions too when the
                // decoded geometry is not already a mesh.
                GH_Convert.ToMesh(geo, ref tableSet, GH_Conversion.Both);
            }
            else if (num == 1)
            {
                string compo = str.tableSet_1;
                byte[] bytes = Convert.FromBase64String(compo);
                var geo = GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.GeometryBase>(bytes);
                GH_Convert.ToMesh(geo, ref tableSet, GH_Conversion.Both);
            }
            else if (num == 2)
            {
                // Each branch repeats the same decode-and-convert steps and differs only in which
                // str field it reads.
                string compo = str.tableSet_2;
                byte[] bytes = Convert.FromBase64String(compo);
                var geo = GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.GeometryBase>(bytes);
                GH_Convert.ToMesh(geo, ref tableSet, GH_Conversion.Both);
            }
            else if (num == 3)
            {
                string compo = str.tableSet_3;
                byte[] bytes = Convert.FromBase64String(compo);
                var geo = GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.GeometryBase>(bytes);
                GH_Convert.ToMesh(geo, ref tableSet, GH_Conversion.Both);
            }
            else if (num == 4)
            {
                string compo = str.tableSet_4;
                byte[] bytes = Convert.FromBase64String(compo);
                var geo = GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.GeometryBase>(bytes);
                GH_Convert.ToMesh(geo, ref tableSet, GH_Conversion.Both);
            }

            // Runs for every number that got past GetData, so the output is never left unset.
            DA.SetData(0, tableSet);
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
            // Saved definitions find this component by this GUID, so it must stay fixed.
            get { return new Guid("FF325764-A3DD-4787-8187-49EFC863B3DA"); }
        }
    }
}
