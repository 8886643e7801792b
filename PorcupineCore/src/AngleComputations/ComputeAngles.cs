/*
 * Measures two angles in degrees for each pair of consecutive lines in a chain. The first is a
 * signed angle between their directions (x_angles). The second is an angle measured in a frame
 * built from the lines (y_angles). ArrangeList must run first to split the input into pairs A[i] =
 * lines[i] and B[i] = lines[i+1]. ComputeX then continues each A past its end by B's length and
 * rotates that segment about world Z at A's end by the negated x angle. It measures y in the frame
 * of the rotated segment and B. Both methods append to fields, so repeat calls duplicate results.
 */
using System;
using System.Collections.Generic;
using Porcupine.Core.Utils;
using Rhino;
using Rhino.Geometry;

namespace Porcupine.Core.AngleComputations
{
    public class ComputeAngles
    {
        /// <summary>
        /// linesA[i] and linesB[i] form pair i: a line and its successor.
        /// </summary>
        private List<Line> linesA= new List<Line>();
        private List<Line> linesB= new List<Line>();
        private List<Line> lines = new List<Line>();
        List<Line> obj = new List<Line>();
        private List<Point3d> b_middles = new List<Point3d>();
        private List<Plane> a_planes = new List<Plane>();
        List<int> sides = new List<int>();
        public List<double> x_angles = new List<double>();
        private List<GeometryBase> y_rot = new List<GeometryBase>();
        private List<Plane> y_planes = new List<Plane>();
        List<GeometryBase> gb_list = new List<GeometryBase>();
        private List<Line> new_lines = new List<Line>();
        private List<Plane> planes = new List<Plane>();
        public List<double> y_angles = new List<double>();
        private List<Line> copyB = new List<Line>();


        public ComputeAngles(List<Line> o)
        {
            obj = o;
        }
        
        /// <summary>
        /// For n input lines this yields n-1 pairs; zero or one line gives none, and ComputeX then
        /// produces nothing.
        /// </summary>
        public void ArrangeList()
            {
                lines = obj;
                  
                for (int i = 0; i < lines.Count;i++)
                {
                 if (i>0)
                    {
                        linesB.Add(lines[i]); //linesB doesn't contain the first line
                    }
                    if (i < lines.Count - 1)
                    {
                        linesA.Add(lines[i]); //linesA doesn't contain the last line
                    }
                }
                // copyB refers to the same list as linesB, not a copy.
                copyB = linesB;
            }
            public void ComputeX()
            {

                
                // Each plane sits at B's midpoint with world X and Y axes. It is passed with the
                // midpoint to CurveSide, whose side value signs the x angle.
                for (int i = 0; i < linesB.Count; i++)
                {
                    Point3d middle = linesB[i].PointAt(0.5);
                    b_middles.Add(middle);
                    Point3d origin_a_plane = linesB[i].PointAt(0.5);
                    Vector3d x_axis_a_plane = new Vector3d(1, 0, 0);
                    Vector3d y_axis_a_plane = new Vector3d(0, 1, 0);
                    Plane a_plane = new Plane(origin_a_plane, x_axis_a_plane, y_axis_a_plane);
                    a_planes.Add(a_plane);
                }

                for (int i = 0; i < linesA.Count; i++)
                {
                    var a_length = linesA[i].Length;
                    var b_length = linesB[i].Length;

                    Vector3d a_loc = linesA[i].PointAt(1) - linesA[i].PointAt(0);
                    Vector3d b_loc =  linesB[i].PointAt(1)-linesB[i].PointAt(0);
                
                    // first-extend (by simulated length), then trim (by actual length)
                    Curve extensionCurveA = linesA[i].ToNurbsCurve().Extend(CurveEnd.End, b_length,CurveExtensionStyle.Line);
                    // Extending A's end by B's length and then trimming A's length off its start
                    // leaves a segment of B's length. It starts at A's end and continues in A's
                    // direction. Example: A of 10 and B of 4 give a 14-long curve trimmed to its
                    // last 4.
                    Curve trimmed = extensionCurveA.Trim(CurveEnd.Start, a_length);
                    y_rot.Add(trimmed);
                    CurveSide estimated_side = new CurveSide(linesA[i].ToNurbsCurve(), b_middles[i], a_planes[i]);
                    estimated_side.EstimateSide(linesA[i].ToNurbsCurve(), b_middles[i], a_planes[i]);
                    int side = estimated_side.side;
                    sides.Add(side);

                    // VectorAngle returns an unsigned angle from 0 to pi, so side supplies the
                    // sign; A along +X and B along +Y give 90 degrees times side.
                    double angle = Vector3d.VectorAngle(a_loc, b_loc) * side;
                    double x_degree = RhinoMath.ToDegrees(angle);
                    x_angles.Add(x_degree);
                    Line new_a_line = Line.Unset;
                    // Whatever kind of curve the extend and trim give (a PolyCurve, a NurbsCurve or
                    // a LineCurve), its ends set new_a_line.
                    if (trimmed != null)
                        {
                            Point3d start = trimmed.PointAtStart;
                            Point3d end = trimmed.PointAtEnd;
                            Line line = new Line(start, end);
                            new_a_line = line;

                        }
                    // This Transform.Rotation overload turns about the world Z axis through A's
                    // end point. If trimmed was null the line stays Line.Unset but is still added,
                    // keeping new_lines aligned with the pairs.
                    Transform rotation_a = Transform.Rotation(angle * -1, linesA[i].PointAt(1));
                    new_a_line.Transform(rotation_a);
                    new_lines.Add(new_a_line);
                }
                // new_lines[i] pairs with copyB[i], which is linesB[i], so y_angles stay
                // index-aligned with x_angles.
                for (int i = 0; i < new_lines.Count; i++)
                {
                    var each_a_line = new_lines[i];
                    var each_b_line = copyB[i];
                    Line_Line_Frame lineFrame = new Line_Line_Frame(each_a_line, each_b_line);
                    lineFrame.computeFrame(each_a_line, each_b_line);
                    var frame_f = lineFrame.Frame;
                    planes.Add(frame_f);
                    Vector3d v1 = ComputeVecs.ComputeVec(each_a_line);
                    Vector3d v2 = ComputeVecs.ComputeVec(each_b_line);
                    // This VectorAngle overload measures the angle within the given plane, so
                    // y_angles depend on the frame Line_Line_Frame builds from the two lines.
                    double y_angle = Vector3d.VectorAngle(v1, v2, frame_f);
                    double check_y_angle = RhinoMath.ToDegrees(y_angle);
                    y_angles.Add(check_y_angle);
                    
                }

            }
        }
    }
