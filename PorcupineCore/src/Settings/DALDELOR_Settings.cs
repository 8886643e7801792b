/*
 * Holds a setup of a center point, a tool index, a geometry with a size limit and an offset. The
 * constructor keeps the given center only in manual mode and otherwise uses fixed coordinates
 * equal to the field's default. SizeCalculation measures the geometry's X and Y extents, records
 * them as text and reports whether either reaches the limit. ToolSelection maps the stored tool
 * index to a size, and Display rebuilds the matching tool mesh from embedded data.
 */
using System;
using Rhino;
using Grasshopper;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Geometry.Intersect;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Porcupine.Core;
using Porcupine.Core.Utils;
using Grasshopper.Kernel;

namespace Porcupine.Core.Settings
{
    public class DALDELOR_Settings
    {

        public Point3d centerPoint = new Point3d(1319.6, -580.9, 570.6);

        bool IsManual;
        public int tool;
        Rhino.Geometry.GeometryBase geom;
        public double limit;
        public string GeometrySize;
        public double offset;
        public bool tool_axis_offset;
        
        public double selectedTool;
        /// <summary>
        /// Last value chosen by ToolSelection; it stays in place when the index matches no case.
        /// </summary>
        double selected;
        public DALDELOR_Settings(bool isManual, Point3d centerPoint, int tool, GeometryBase geom, double limit, double offset, bool tool_axis_off)
        {
            IsManual = isManual;
            this.tool = tool; 
            this.geom = geom; 
            this.limit = limit;
            this.offset = offset;
            tool_axis_offset = tool_axis_off;
            if (!isManual)
            {
                var center = new Point3d(1319.6, -580.9, 570.6);

                this.centerPoint = center;

            }
            else
            {
                this.centerPoint = centerPoint;

            }

        }
        /// <summary>
        /// Uses the first two bounding-box edges, which run along world X and Y from the minimum
        /// corner, so height is not checked. Example: a 120.04 by 80 box with limit 100 sets
        /// GeometrySize to "120 x 80" and returns true. A length equal to the limit also counts.
        /// </summary>
        public bool SizeCalculation(GeometryBase g, double limit)
        {
            var bbox = g.GetBoundingBox(false);
            var bb_edges = bbox.GetEdges();
            var sideA = bb_edges[0];
            var sideB = bb_edges[1];
            var bb_lengths = new double[] { sideA.Length, sideB.Length };
            GeometrySize = Math.Round(sideA.Length, 1).ToString() + " x " + Math.Round(sideB.Length, 1).ToString();
            foreach (double i in bb_lengths)
            {
                if (i >= limit)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The argument is overwritten with the stored tool, so the value passed in has no effect.
        /// Indices 0 to 4 map to sizes; any other index returns the previous selection, or 0 before
        /// any.
        /// </summary>
        public double ToolSelection(int tool)
        {
            tool = this.tool;

            switch (tool)
            {
                case 0:
                    selected = 6.0;
                    break;
                case 1:
                    selected = 10.2;
                    break;
                case 2:
                    selected = 13.3;
                    break;
                case 3:
                    selected = 16.8;
                    break;
                case 4:
                    selected = 24.4;
                    break;

            }
            return selected;
        }
        /// <summary>
        /// Indices 0 to 3 each pick their own embedded string, and every other value falls to the
        /// last one. The chosen Base64 text is decoded to a geometry object and converted into the
        /// new mesh.
        /// </summary>
        public Mesh Display(int tool)
        {
            var m = new Mesh();

            if (tool == 0)
            {
                string tools_str = Porcupine.Core.Tools_str.str.forming0;
                GeometryBase objRef = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(tools_str));
                GH_Convert.ToMesh(objRef, ref m, GH_Conversion.Both);

            }
            else if (tool == 1)
            {
                string tools_str = Porcupine.Core.Tools_str.str.forming1;
                GeometryBase objRef = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(tools_str));
                GH_Convert.ToMesh(objRef, ref m, GH_Conversion.Both);

            }
            else if (tool == 2)
            {
                string tools_str = Porcupine.Core.Tools_str.str.forming2;
                GeometryBase objRef = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(tools_str));
                GH_Convert.ToMesh(objRef, ref m, GH_Conversion.Both);

            }
            else if (tool == 3)
            {
                string tools_str = Porcupine.Core.Tools_str.str.forming3;
                GeometryBase objRef = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(tools_str));
                GH_Convert.ToMesh(objRef, ref m, GH_Conversion.Both);

            }
            else
            {
                string tools_str = Porcupine.Core.Tools_str.str.forming4;
                GeometryBase objRef = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(tools_str));
                GH_Convert.ToMesh(objRef, ref m, GH_Conversion.Both);

            }
            return m;
        }
    }
}
