/*
 * Turns per-joint x and y angles and the rod settings into a Grasshopper tree of planes, one
 * branch per joint. Compute starts each plane as world XY at a slide-out point and turns it ±90
 * degrees about Z by the x angle's sign. It tilts the plane about its own Y axis by the signed y
 * angle and shifts it sideways by a tool-dependent amount. It then sweeps through the x angle in
 * three steps, offsets along world X by the rod length and lifts by 35 degrees. The x and y lists
 * are rewritten in place, so the caller's lists change and a second Compute shifts them again.
 */
using System;
using System.Collections.Generic;
using Porcupine.Core.Utils;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

namespace Porcupine.Core.AngleComputations
{
    public class PlaneComputation
    {
        List<double> x_angle;
        List<double> y_angle;
        RodSettings fab;
        public List<Plane> planes;

        /// <summary>
        /// Filled only by Compute; branch i holds the planes for joint i in the order they were
        /// appended.
        /// </summary>
        public DataTree<Grasshopper.Kernel.Types.IGH_Goo> kuka_planes = new DataTree<Grasshopper.Kernel.Types.IGH_Goo>();
        public PlaneComputation(List<double>x_angles, List<double>y_angles, RodSettings _fab)
        {
            x_angle = x_angles;
            y_angle = y_angles;
            fab = _fab;

        }
        public void Compute()
        {
            List<Plane> planes_1 = new List<Plane>();
            double quarter_turn = 90;
            List<double> z_diffs = fab.z_differences;
            var id_lens = fab.lengths;
            var id_slideOut = fab.slideOut;
            var tool = fab.ToolSelection(fab.tools);
            double tool_align = fab.tool_alignment;
            var toolSize = tool.Item2;

            // Example: tool_alignment 40 gives alignment 10. Then x = -25 becomes -35 with a +90
            // turn, and x = 25 becomes 35 with a -90 turn; zero counts as positive.
            double alignment = tool_align - 30;

            List<double> rotations = new List<double>();
            for (int i = 0; i < x_angle.Count; i++)
            {
                if (x_angle[i] < 0)
                {
                    x_angle[i] = x_angle[i] - alignment;
                    rotations.Add(quarter_turn);
                }
                else
                {
                    x_angle[i] = x_angle[i] + alignment;
                    rotations.Add(quarter_turn * -1);
                }
            }

            // Each slide-out point needs a rotation, so there must be at least as many x angles as
            // points. y_angle, z_differences and lengths are later indexed by the same plane
            // index, and a shorter list throws.
            for (int l = 0; l < id_slideOut.Count; l++)
            {
                var lpln = Plane.WorldXY;
                lpln.Origin = id_slideOut[l];
                lpln.Rotate(RhinoMath.ToRadians(rotations[l]), lpln.Normal);

                planes_1.Add(lpln);

            }
            for (int i = 0; i < y_angle.Count; i++)
            {
                // A zero difference becomes NaN, which fails the < 0 test, so it negates the y
                // angle just as a positive difference does.
                if (z_diffs[i] == 0)
                { z_diffs[i] = double.NaN; }
                if (z_diffs[i] < 0)
                {
                    y_angle[i] = y_angle[i];

                }
                else
                {
                    y_angle[i] = -y_angle[i];

                }


            }

            List<Plane> pln_holder = new List<Plane>();
            for (int i = 0; i < planes_1.Count; i++)
            {

                var pln_first = planes_1[i];
                var pln_firstYaxis = pln_first.YAxis;
                var rotateY = y_angle[i];
                // The rotation is about the plane's own Y axis, so the sign of the angle alone sets
                // the direction.
                pln_first.Rotate(RhinoMath.ToRadians(rotateY), pln_firstYaxis);
                pln_holder.Add(pln_first); //future saves
            }
            List<Plane> backup_pln = new List<Plane>();
            double set_y = 0;
            // set_y is half the tool size plus a per-tool clearance, and is the distance each
            // plane moves along its own X axis below.
            if (toolSize == (int)RodSettings.Tools.Tool_32)
            { set_y = toolSize /2 +2.3; }
            else if (toolSize == (int)RodSettings.Tools.Tool_18)
            { set_y = toolSize / 2 + 2.0; }
            else
            { set_y = toolSize / 2 + 2.1;

            }

            for (int i = 0; i < pln_holder.Count; i++) //sideway end plane
            {
                var pln = pln_holder[i];
                var pln_x = pln.XAxis;
                pln_x = pln_x * set_y;
                pln.Translate(pln_x);
                backup_pln.Add(pln);
            }

            DataTree<Plane> y_endplanes = new DataTree<Plane>();
            int sub_segment = 3;

            // Plane is a value type, so each step rotates a fresh copy of the shifted plane by the
            // absolute range value rather than adding up turns. Index 0 of the range is skipped,
            // and the loops below read three planes per branch, so GetRange must return at least
            // four values.
            for (int i = 0; i < backup_pln.Count; i++)
            {
                Interval x_dom = new Interval(0, x_angle[i]);
                Grasshopper.Kernel.Types.UVInterval UVdomain = new Grasshopper.Kernel.Types.UVInterval(x_dom, x_dom);
                Porcupine.Core.Utils.Range range = new Porcupine.Core.Utils.Range(UVdomain, sub_segment);
                GH_Path path = new GH_Path(i);
                List<double> _data = range.GetRange();
                for (int j = 1; j < _data.Count; j++)
                {
                    var data = _data[j];
                    Plane current_backup = backup_pln[i];
                    current_backup.Rotate(RhinoMath.ToRadians(data), current_backup.Normal); //rotate after translation
                    y_endplanes.Add(current_backup, path);


                }

            }
            int count = backup_pln.Count;


            DataTree<Plane> at_table_from_top_planes = new DataTree<Plane>();
            GH_Structure<Grasshopper.Kernel.Types.IGH_Goo> ghg = new GH_Structure<Grasshopper.Kernel.Types.IGH_Goo>();

            var rodOffset = fab.Bending_offset;
            // Each branch starts with two planes: the shifted plane moved by Bending_offset along
            // its normal, then the shifted plane itself.
            for (int i = 0; i < count; i++)
            {
                GH_Path path = new GH_Path(i);
                Plane for_plane = backup_pln[i];


                Plane tool_plane = backup_pln[i];
                Vector3d tool_plane_Zaxis = tool_plane.Normal;
                for_plane.Translate(tool_plane_Zaxis * rodOffset);


                Plane current_backup = backup_pln[i];

                ghg.Append(Grasshopper.Kernel.GH_Convert.ToGoo(for_plane), path);
                ghg.Append(Grasshopper.Kernel.GH_Convert.ToGoo(current_backup), path);

            }
            for (int i = 0; i < y_endplanes.BranchCount; i++)
            {
                GH_Path path = y_endplanes.Paths[i];

                for (int j = 0; j < sub_segment; j++)
                {
                    ghg.Append(Grasshopper.Kernel.GH_Convert.ToGoo(y_endplanes[path, j]), path);
                }
            }

            // The last swept plane moves by the joint's length along negative world X. new
            // GH_Path(i) matches the branch paths above because they were built from the same
            // index.
            for (int i = 0; i < y_endplanes.BranchCount; i++)
            {
                GH_Path path = new GH_Path(i);
                Plane to_translate = y_endplanes[path, sub_segment - 1];
                double offset = id_lens[i];     //off using f-d plane
                Vector3d pre_translate = Vector3d.XAxis * offset*-1;
                to_translate.Translate(pre_translate);
                ghg.Append(Grasshopper.Kernel.GH_Convert.ToGoo(to_translate), path);
                at_table_from_top_planes.Add(to_translate, path);

            }

            double lift_offseting = 35;
            // Example: with x = -35 the end plane turns +35 degrees about its normal, otherwise
            // -35. The branch then gets that plane and a copy moved Bending_offset along its new
            // normal.
            for (int i = 0; i < x_angle.Count; i++)
            {
                GH_Path path = new GH_Path(i);
                Plane current_end = at_table_from_top_planes[path, 0];
                //plane rotate 
                if (x_angle[i] < 0 )
                { current_end.Rotate(RhinoMath.ToRadians(lift_offseting), current_end.Normal); }
                else
                { current_end.Rotate(RhinoMath.ToRadians(lift_offseting *-1), current_end.Normal); }
                ghg.Append(GH_Convert.ToGoo(current_end), path);

                Vector3d final_bending = current_end.Normal *rodOffset;
                current_end.Translate(final_bending);
                ghg.Append(GH_Convert.ToGoo(current_end), path);
            }

            // Each branch ends up with eight planes: offset and plain shifted planes, three swept
            // planes, the length-shifted plane, the lifted plane and its offset copy.
            kuka_planes = Utils.Tools.StructureToDataTree(ghg);

        }
    }
}
