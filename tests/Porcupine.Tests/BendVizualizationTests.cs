using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Porcupine.Bending;
using Rhino.Display;
using Rhino.Geometry;
using Xunit;

namespace Porcupine.Tests
{
  public class BendVizualizationTests
  {
    static readonly Color Background = Color.FromArgb(160, 160, 160);
    static readonly Color LongRun = Color.FromArgb(222, 218, 210), ShortRun = Color.FromArgb(224, 119, 119);
    static readonly Color GoodArc = Color.FromArgb(0, 115, 255), WrongArc = Color.FromArgb(255, 13, 0);

    /// <summary>A U-shaped rod: 100 along X, up by height, 100 back; fillets of radius 5.</summary>
    static Bend_Vizualization_GH Solve(double height, params double[] x)
    {
      var rod = new Polyline { new Point3d(0, 0, 0), new Point3d(100, 0, 0), new Point3d(100, height, 0), new Point3d(0, height, 0) };
      return Gh.Solve(new Bend_Vizualization_GH(), x.ToList(), x.Select(_ => 0.0).ToList(), rod, 3, 5.0);
    }

    /// <summary>The preview in plan view over x -10..210, y -10..70, four pixels a unit.</summary>
    static Bitmap Preview(GH_Component c)
    {
      var bitmap = new Bitmap(880, 320);
      using (var g = Graphics.FromImage(bitmap))
      {
        g.Clear(Background);
        var args = new GH_PreviewArgs(new DisplayPipeline(g, bitmap.Size, new RectangleF(-10, -10, 220, 80)), new RhinoViewport());
        c.DrawViewportMeshes(args);
        c.DrawViewportWires(args);
      }
      return bitmap;
    }

    /// <summary>True when a pixel within two of world (x, y) has the colour.</summary>
    static bool Near(Bitmap b, double x, double y, Color colour)
    {
      int px = (int)Math.Round((x + 10) * 4), py = (int)Math.Round((70 - y) * 4);
      for (int i = -2; i <= 2; i++)
        for (int j = -2; j <= 2; j++)
          if (b.GetPixel(px + i, py + j).ToArgb() == colour.ToArgb()) return true;
      return false;
    }

    [Fact]
    public void Preview_colours_runs_and_arcs_and_labels_each_corner()
    {
      var b = Preview(Solve(20, 90, -170));
      Assert.True(Near(b, 50, 0, LongRun));
      Assert.True(Near(b, 100, 10, ShortRun));
      Assert.True(Near(b, 50, 20, LongRun));
      Assert.True(Near(b, 98.54, 1.46, GoodArc));
      Assert.True(Near(b, 98.54, 18.54, WrongArc));
      foreach (var corner in new[] { 0, 20 })
        Assert.Contains(Enumerable.Range(0, 40), i => Near(b, 101 + i / 4.0, corner - 2, Color.Black));

      var blank = Preview(new Bend_Vizualization_GH());
      var unread = Preview(Gh.Solve(new Bend_Vizualization_GH(), new List<double> { 90 }, new List<double> { 0 }));
      foreach (var empty in new[] { blank, unread })
        Assert.All(Enumerable.Range(0, 88), i => Assert.Equal(Background.ToArgb(), empty.GetPixel(i * 10, 160 - i).ToArgb()));
    }

    [Theory]
    [InlineData(45.05, 160, true, true)]
    [InlineData(44.95, 160.5, false, false)]
    public void Runs_under_35_and_bends_over_160_are_marked(double height, double angle, bool longRun, bool goodArc)
    {
      var b = Preview(Solve(height, 90, angle));
      Assert.True(Near(b, 100, height / 2, longRun ? LongRun : ShortRun));
      Assert.True(Near(b, 95 + 5 * Math.Sqrt(0.5), height - 5 + 5 * Math.Sqrt(0.5), goodArc ? GoodArc : WrongArc));
    }
  }
}
