// Stand-in for Grasshopper: the canvas, its palettes and a component's canvas attributes.
// Grasshopper is not available here; this is a plain replacement written from the project's calls.
using System.Drawing;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.GUI.Canvas
{
  public enum GH_CanvasChannel { Wires, Objects }

  public class GH_Canvas
  {
    public GH_Canvas(Graphics graphics) { Graphics = graphics; }
    public Graphics Graphics { get; }
  }

  public class GH_PaletteStyle
  {
    public GH_PaletteStyle(Color edge, Color fill, Color text) { Edge = edge; Fill = fill; Text = text; }
    public Color Edge { get; }
    public Color Fill { get; }
    public Color Text { get; }
  }

  /// <summary>The palettes every component on the canvas is drawn with.</summary>
  public static class GH_Skin
  {
    public static GH_PaletteStyle palette_normal_standard = new GH_PaletteStyle(Color.Black, Color.FromArgb(200, 200, 200), Color.Black);
    public static GH_PaletteStyle palette_hidden_standard = new GH_PaletteStyle(Color.Black, Color.FromArgb(140, 140, 140), Color.Black);
    public static GH_PaletteStyle palette_pink_standard = new GH_PaletteStyle(Color.DarkRed, Color.LightPink, Color.Black);
  }
}

namespace Grasshopper.Kernel.Attributes
{
  public class GH_ComponentAttributes
  {
    public GH_ComponentAttributes(IGH_Component component) { Owner = component; }
    public IGH_Component Owner { get; }
    public PointF Pivot { get; set; }
    public RectangleF Bounds => new RectangleF(Pivot, new SizeF(100, 48));

    public void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel) { Render(canvas, canvas.Graphics, channel); }

    /// <summary>On the Objects channel: the box in the hidden palette when preview is off, else the
    /// normal one, with the icon and nick name in the palette's text colour.</summary>
    protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
    {
      if (channel != GH_CanvasChannel.Objects) return;
      var palette = Owner.Hidden ? GH_Skin.palette_hidden_standard : GH_Skin.palette_normal_standard;
      var box = Bounds;
      using (var fill = new SolidBrush(palette.Fill)) graphics.FillRectangle(fill, box);
      using (var edge = new Pen(palette.Edge, 2)) graphics.DrawRectangle(edge, box.X, box.Y, box.Width, box.Height);
      if (Owner.Icon_24x24 != null) graphics.DrawImage(Owner.Icon_24x24, box.X + (box.Width - 24) / 2, box.Y + 4, 24, 24);
      using (var font = new Font(FontFamily.GenericSansSerif, 8))
      using (var text = new SolidBrush(palette.Text))
        graphics.DrawString(Owner.NickName, font, text, box.X + 4, box.Y + 30);
    }
  }
}

// Namespaces the project names in its usings; nothing in them is called.
namespace Grasshopper.GUI { internal class Placeholder { } }
namespace Grasshopper.GUI.Gradient { internal class Placeholder { } }
namespace Grasshopper.Kernel.Special { internal class Placeholder { } }
namespace Grasshopper.Kernel.Parameters { internal class Placeholder { } }
