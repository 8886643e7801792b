/*
 * Hidden Grasshopper component that outputs one stored table-set mesh chosen by its only input.
 * The number picks one of five strings on str, which is decoded from Base64 into bytes,
 * deserialized into Rhino geometry and converted to a mesh for output; numbers outside 0 to 4 give
 * an empty mesh. It reads the same five str fields as BigKuka, so both output the same mesh for
 * the same number.
 */
using System;
using Grasshopper.Kernel;
using Porcupine.Core;
using Porcupine.Core.Tools_str;

using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace Porcupine.Utils
{
    public class SmallKuka : GH_Component
    {


        public SmallKuka()
          : base("SmallKuka", "Nickname",
              "Tableset for small kuka",
              "Porcupine", "Utils")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The default of 0 means table set 0 is output when nothing is connected.
            pManager.AddIntegerParameter("TableNum", "table", "Selected table set", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("TableSet", "TS", "Table set vizualization", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int num = 0;
            // The only input sits at index 0 here, unlike BigKuka, where TableNum is at index 2.
            if (!DA.GetData(0, ref num)) return;

            // Stays empty, and is output that way, when num matches none of the branches.
            Rhino.Geometry.Mesh tableSet = new Mesh();
            if (num == 0)
            {
                string compo = str.tableSet_0;
                // Convert.FromBase64String throws a FormatException on a string that is not valid
                // Base64, which stops the solve.
                byte[] bytes = Convert.FromBase64String(compo);
                var geo = GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.GeometryBase>(bytes);
                // GH_Conversion.Both also allows secondary conversions when the decoded geometry
                // is not already a mesh.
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

            // Sets the output for every number that got past GetData, including out-of-range ones.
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
            get { return new Guid("A665C26E-AE63-488C-84F1-8851F74FCDC7"); }
        }
    }
}
