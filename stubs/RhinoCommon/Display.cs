// Stand-in for Rhino (RhinoCommon): the display pipeline, viewport and HSL colour.
// Rhino is not available here. This pipeline draws in plan view (world X right, Y up) onto a
// Graphics the host hands it, over a world rectangle the host hands it.
using System;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.Display
{
  public class DisplayPipeline
  {
    readonly Graphics graphics;
    readonly RectangleF world;
    readonly SizeF size;
    public DisplayPipeline(Graphics graphics, SizeF pixels, RectangleF world)
    {
      this.graphics = graphics;
      this.world = world;
      size = pixels;
    }
    PointF Map(Point3d p)
    {
      return new PointF((float)((p.X - world.Left) / world.Width * size.Width), (float)((world.Bottom - p.Y) / world.Height * size.Height));
    }
    public void DrawCurve(Curve curve, Color color, int thickness)
    {
      using (var pen = new Pen(color, thickness))
        graphics.DrawLines(pen, curve.Sample().Select(Map).ToArray());
    }
    public void Draw3dText(string text, Color color, Plane textPlane, double height, string fontface)
    {
      float px = (float)(height / world.Height * size.Height);
      using (var font = new Font(FontFamily.GenericMonospace, Math.Max(px, 1f), GraphicsUnit.Pixel))
      using (var brush = new SolidBrush(color))
        graphics.DrawString(text, font, brush, Map(textPlane.Origin));
    }
    /// <summary>Fills each face with the average of its vertices' colours.</summary>
    public void DrawMeshFalseColors(Mesh mesh)
    {
      for (int i = 0; i < mesh.Faces.Count; i++)
      {
        var idx = mesh.Faces[i].Indices;
        var cols = idx.Select(k => mesh.VertexColors[k]).ToList();
        var c = Color.FromArgb((int)cols.Average(k => k.R), (int)cols.Average(k => k.G), (int)cols.Average(k => k.B));
        using (var brush = new SolidBrush(c))
          graphics.FillPolygon(brush, idx.Select(k => Map(mesh.Vertices[k])).ToArray());
      }
    }
  }

  public class RhinoViewport
  {
    /// <summary>The plan-view camera frame: world XY.</summary>
    public bool GetCameraFrame(out Plane frame)
    {
      frame = Plane.WorldXY;
      return true;
    }
  }

  public struct ColorHSL
  {
    readonly double a, h, s, l;
    public ColorHSL(double alpha, double hue, double saturation, double luminance) { a = alpha; h = hue; s = saturation; l = luminance; }
    public static implicit operator Color(ColorHSL c)
    {
      double q = c.l < 0.5 ? c.l * (1 + c.s) : c.l + c.s - c.l * c.s, p = 2 * c.l - q;
      Func<double, int> channel = t =>
      {
        t = t - Math.Floor(t);
        double v = t < 1.0 / 6 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2.0 / 3 ? p + (q - p) * (2.0 / 3 - t) * 6 : p;
        return (int)Math.Round(v * 255);
      };
      return Color.FromArgb((int)Math.Round(c.a * 255), channel(c.h + 1.0 / 3), channel(c.h), channel(c.h - 1.0 / 3));
    }
  }
}
