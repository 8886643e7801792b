/*
 * Custom Grasshopper component attributes and rod-bending settings. Each attributes class swaps
 * the global GH_Skin palettes only while the Objects channel is drawn, then restores them so that
 * other components keep their usual colours. RodSettings holds the tool distance, bending offset
 * and bend plane, with defaults unless manual mode is chosen. ToolSelection maps a tool index to a
 * pair of tool sizes and an alignment value. BendCalculation turns the rod's line segments into
 * lengths, height differences and slide-out points. Display decodes a stored Base64 geometry
 * string into a mesh for the chosen tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;
using Rhino.Collections;
using Grasshopper.Kernel.Attributes;
using Grasshopper.GUI.Canvas;
using Rhino;

namespace Porcupine.Core
{
  /// <summary>
  /// Attributes that draw a component in grey with white fill. The normal and pink palettes are put
  /// back after drawing.
  /// </summary>
  public class ComponentsColor : GH_ComponentAttributes
  {
    public ComponentsColor(IGH_Component component) : base(component) { }
    protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
    {
      if (channel == GH_CanvasChannel.Objects)
      {
        // The palettes are static and shared by every component, so the originals are saved before
        // the swap and put back after base.Render.
        var initial_palette_normal = GH_Skin.palette_normal_standard;
        var initial_palette_pink = GH_Skin.palette_pink_standard;
        GH_Skin.palette_normal_standard = new GH_PaletteStyle(Color.Gray, Color.White, Color.Gray);
        GH_Skin.palette_pink_standard = new GH_PaletteStyle(Color.DeepPink, Color.Pink, Color.Black);
        base.Render(canvas, graphics, channel);
        GH_Skin.palette_normal_standard = initial_palette_normal;
        GH_Skin.palette_pink_standard = initial_palette_pink;
        
      }
      else
      {
        // Other channels, such as wires, draw with the normal palettes.
        base.Render(canvas, graphics, channel);
      }
    }  
  }
  public class DALDELORComponentColor : GH_ComponentAttributes
  {
    public DALDELORComponentColor(IGH_Component component) : base(component) { }
    protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
    {
      if (channel == GH_CanvasChannel.Objects)
      {
        // The hidden and normal palettes are both replaced, so the component looks the same
        // whether its preview is on or off.
        var initial_palette_hidden = GH_Skin.palette_hidden_standard;
        var initial_palette_normal = GH_Skin.palette_normal_standard;
        System.Drawing.Color edge = System.Drawing.Color.FromArgb(0, 115, 255);
        System.Drawing.Color fill = System.Drawing.Color.FromArgb(124, 183, 255);
        GH_Skin.palette_hidden_standard = new GH_PaletteStyle(edge, fill, Color.White);
        GH_Skin.palette_normal_standard = new GH_PaletteStyle(edge, fill, Color.White);
        base.Render(canvas, graphics, channel);
        GH_Skin.palette_hidden_standard = initial_palette_hidden;
        GH_Skin.palette_normal_standard = initial_palette_normal;
      }
      else
      {
        base.Render(canvas, graphics, channel);
      }
    }
  }
  /// <summary>
  /// Same colouring as DALDELORComponentColor.
  /// </summary>
  public class ComponentColor : GH_ComponentAttributes
  {
    public ComponentColor(IGH_Component component) : base(component) { }
    protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
    {
      if (channel == GH_CanvasChannel.Objects)
      {
        var initial_palette_hidden = GH_Skin.palette_hidden_standard;
        var initial_palette_normal = GH_Skin.palette_normal_standard;
        System.Drawing.Color edge = System.Drawing.Color.FromArgb(0, 115, 255);
        System.Drawing.Color fill = System.Drawing.Color.FromArgb(124, 183, 255);
        GH_Skin.palette_hidden_standard = new GH_PaletteStyle(edge, fill, Color.White);
        GH_Skin.palette_normal_standard = new GH_PaletteStyle(edge, fill, Color.White);
        base.Render(canvas, graphics, channel);
        GH_Skin.palette_hidden_standard = initial_palette_hidden;
        GH_Skin.palette_normal_standard = initial_palette_normal;
      }
      else
      {
        base.Render(canvas, graphics, channel);
      }
    }
  }
  public class RodSettings
  {
    public bool IsManual;
    private double rod_tool_distance = 100;
    private double bending_offset = 150;

    public double Tool_alignment => tool_alignment;
    public double Bending_offset => bending_offset;

    private Point3d rod_bend_Point = new Point3d(895.28, 969.95, 643.7);
    private Plane rod_Plane = new Plane(new Point3d(895.28, 969.95, 643.7), Vector3d.XAxis, Vector3d.YAxis);
    public List<Point3d> bendPoints = new List<Point3d>();
    public List<Point3d> slideOut = new List<Point3d>();
    public List<double> lengths = new List<double>();

    public List<Line> bend_segments = new List<Line>();
    public List<double> z_differences = new List<double>();
    public double tool_alignment;
    private Line[] segments;

    private (int, int) selectTuple = (0, 0);
    public int tools;

    public double rod_length;
    public Line first_line;

    /// <summary>
    /// In manual mode the given distance, offset and plane replace the defaults. Otherwise the
    /// field defaults above stay in effect and the three arguments are not used.
    /// </summary>
    public RodSettings(bool isManual, Line[] seg, int tool, double rod_tool_dist, double bending_off, Plane bend_pos)
    {
      IsManual = isManual;
      segments = seg;
      tools = tool;
      if (!isManual)
      {
        rod_tool_dist = rod_tool_distance;
        bending_off = bending_offset;
        bend_pos = rod_Plane;
      }
      else
      {
        rod_tool_distance = rod_tool_dist;
        bending_offset = bending_off;
        rod_Plane = bend_pos;
      }
    }
    /// <summary>
    /// The choice is driven by the tools field set in the constructor, and it also sets
    /// tool_alignment. For example, tools = 1 returns (32, 25) with alignment 50. A value outside 0
    /// to 4 returns the previous tuple, initially (0, 0), and leaves tool_alignment as it was.
    /// </summary>
    public (int, int) ToolSelection(int tool)
    {
      tool = tools;
      switch (tools)
      {
        case 0:
          tool_alignment = 44;
          selectTuple = ((int)Tools.Tool_18, (int)Tools.Tool_32);
          break;
        case 1:
          selectTuple = ((int)Tools.Tool_32, (int)Tools.Tool_25);
          tool_alignment = 50;
          break;
        case 2:
          selectTuple = ((int)Tools.Tool_32, (int)Tools.Tool_18);
          tool_alignment = 44;
          break;
        case 3:
          selectTuple = ((int)Tools.Tool_25, (int)Tools.Tool_25);
          tool_alignment = 50;
          break;
        case 4:
          selectTuple = ((int)Tools.Tool_25, (int)Tools.Tool_18);
          tool_alignment = 50;
          break;
      }

      return selectTuple;

    }
    /// <summary>
    /// Needs at least one segment. With lengths 10, 20 and 30, rod_length becomes 60 and lengths
    /// ends as [20, 30]. There is one slide-out point and one height difference for each segment
    /// but the last. Calling it again appends to the same lists.
    /// </summary>
    public void BendCalculation()
    {
      foreach (Line line in segments)
      {
        double len = line.Length;
        lengths.Add(len);
      }
      rod_length = lengths.Sum();
      first_line = segments[0];
      for (int i = 0; i < segments.Length - 1; i++)
      {
        // Every slide-out point is the same: the bend plane origin moved by rod_tool_distance in
        // negative X.
        Point3d slidePt = new Point3d(rod_Plane.Origin.X - rod_tool_distance, rod_Plane.Origin.Y, rod_Plane.Origin.Z);
        slideOut.Add(slidePt);
        Point3d from = segments[i].From;
        Point3d to = segments[i].To;
        double z_diff = to.Z - from.Z;
        z_differences.Add(z_diff);
      }
      // Dropped only after the sum, so rod_length still counts the first segment.
      lengths.RemoveAt(0);

    }
    /// <summary>
    /// Indices 0 to 4 decode their stored Base64 string into geometry and convert it to a mesh. Any
    /// other index returns an empty mesh.
    /// </summary>
    public Mesh Display(int tool)
    {
      Mesh mesh = new Mesh();
      if (tool == 0)
      {
        string mesh_str = Porcupine.Core.Tools_str.str.tool_0;
        GeometryBase tool_geom = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(mesh_str));
        Grasshopper.Kernel.GH_Convert.ToMesh(tool_geom, ref mesh, GH_Conversion.Both);
      }
      else if (tool == 1)
      {
        string mesh_str = Porcupine.Core.Tools_str.str.tool_1;
        GeometryBase tool_geom = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(mesh_str));
        Grasshopper.Kernel.GH_Convert.ToMesh(tool_geom, ref mesh, GH_Conversion.Both);
      }
      else if (tool == 2)
      {
        string mesh_str = Porcupine.Core.Tools_str.str.tool_2;
        GeometryBase tool_geom = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(mesh_str));
        Grasshopper.Kernel.GH_Convert.ToMesh(tool_geom, ref mesh, GH_Conversion.Both);
      }
      else if (tool == 3)
      {
        string mesh_str = Porcupine.Core.Tools_str.str.tool_3;
        GeometryBase tool_geom = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(mesh_str));
        Grasshopper.Kernel.GH_Convert.ToMesh(tool_geom, ref mesh, GH_Conversion.Both);
      }
      else if (tool == 4)
      {
        string mesh_str = Porcupine.Core.Tools_str.str.tool_4;
        GeometryBase tool_geom = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<GeometryBase>(Convert.FromBase64String(mesh_str));
        Grasshopper.Kernel.GH_Convert.ToMesh(tool_geom, ref mesh, GH_Conversion.Both);
      }
      return mesh;
    }
    /// <summary>
    /// Tool_2525 and Tool_2518 share the values of Tool_25 and Tool_18, so an int cast cannot tell
    /// them apart.
    /// </summary>
    public enum Tools
    {
      Tool_32 = 32,
      Tool_25 = 25,
      Tool_18 = 18,
      Tool_2525 = 25,
      Tool_2518 = 18,
    }
  }
}
