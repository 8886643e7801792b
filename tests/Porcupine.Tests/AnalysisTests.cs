using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Porcupine.Forming;
using Rhino.Display;
using Rhino.Geometry;
using Xunit;

namespace Porcupine.Tests
{
  public class AnalysisTests
  {
    /// <summary>A 200 x 200 degree-2 patch, its control heights z(i, j) over a 3 by 3 grid.</summary>
    static Brep Patch(Func<int, int, double> z)
    {
      var points = new List<Point3d>();
      for (int i = 0; i < 3; i++)
        for (int j = 0; j < 3; j++) points.Add(new Point3d(100 * i, 100 * j, z(i, j)));
      return Brep.CreateFromSurface(NurbsSurface.CreateFromPoints(points, 3, 3, 2, 2));
    }
    static double Bump(int i) { return i == 1 ? 60 : 0; }
    static Brep Dome() { return Patch((i, j) => Bump(i) + Bump(j)); }
    static Brep Saddle() { return Patch((i, j) => Bump(i) - Bump(j)); }
    /// <summary>Nearly flat at x 0, rising steeply towards x 200.</summary>
    static Brep Flank() { return Patch((i, j) => new[] { 0, 10, 300 }[i]); }

    static Analysis_GH Solve(GeometryBase geometry, double tol, double angle, int type, int pass)
    {
      return Gh.Solve(new Analysis_GH(), geometry, tol, angle, type, pass);
    }

    static List<Color> Colours(Mesh m) { return Enumerable.Range(0, m.VertexColors.Count).Select(i => m.VertexColors[i]).ToList(); }

    [Fact]
    public void Analyser_colours_curvature_and_draft_and_previews_them()
    {
      var dome = Solve(Dome(), 0.5, 35, 0, 0).Item<Mesh>(0);
      Assert.Equal(dome.Vertices.Count, dome.VertexColors.Count);
      Assert.All(Colours(dome), c => Assert.True(c.R > 0 && c.G == 0 && c.B == 0, c.ToString()));
      Assert.Equal(255, Colours(dome).Max(c => c.R));
      var saddle = Colours(Solve(Saddle(), 0.5, 35, 0, 0).Item<Mesh>(0));
      Assert.All(saddle, c => Assert.True(c.R == 0 && c.G == 0 && c.B > 0, c.ToString()));
      Assert.Equal(255, saddle.Max(c => c.B));

      var c1 = Solve(Flank(), 0.5, 35, 1, 0);
      var flank = c1.Item<Mesh>(0);
      var colours = Colours(flank);
      Assert.Contains(Color.FromArgb(255, 0, 40), colours);
      Assert.Contains(Color.FromArgb(230, 230, 230), colours);
      // Slope atan((20 + 560 t) / 200) at x = 200 t reaches 90 - 35 at x = 94.9.
      Assert.All(Enumerable.Range(0, flank.Vertices.Count).Where(i => Math.Abs(flank.Vertices[i].X - 94.9) > 3), i =>
        Assert.Equal(flank.Vertices[i].X > 94.9, colours[i].G == 0));

      Assert.True(Solve(Flank(), 0.25, 35, 1, 0).Item<Mesh>(0).Vertices.Count > flank.Vertices.Count);
      Assert.All(Colours(Solve(Patch((i, j) => 0), 0.5, 35, 1, 0).Item<Mesh>(0)), c => Assert.Equal(Color.FromArgb(230, 230, 230), c));
      Assert.IsType<Brep>(Solve(Flank(), 0.5, 35, 1, 1).Item<object>(0));

      using (var bitmap = new Bitmap(300, 300))
      using (var g = Graphics.FromImage(bitmap))
      {
        g.Clear(Color.White);
        var args = new Grasshopper.Kernel.GH_PreviewArgs(new DisplayPipeline(g, bitmap.Size, new RectangleF(-50, -50, 300, 300)), new RhinoViewport());
        Assert.Equal(300, c1.ClippingBox.Max.Z, 6);
        c1.DrawViewportMeshes(args);
        c1.DrawViewportWires(args);
        Assert.Equal(Color.FromArgb(230, 230, 230).ToArgb(), bitmap.GetPixel(60, 150).ToArgb());
        Assert.Equal(Color.FromArgb(255, 0, 40).ToArgb(), bitmap.GetPixel(245, 150).ToArgb());
        Assert.Contains(Enumerable.Range(50, 100), x => Enumerable.Range(250, 15).Any(y => bitmap.GetPixel(x, y).R < 100));
      }
    }

    [Theory]
    [InlineData(49, false)]
    [InlineData(51, true)]
    public void Draft_limit_is_90_less_the_tool_angle(double angle, bool steep)
    {
      // A plane tilted 40 degrees about the Y axis.
      double rise = 100 * Math.Tan(40 * Math.PI / 180);
      var tilted = Patch((i, j) => rise * i);
      var colours = Colours(Solve(tilted, 0.5, angle, 1, 0).Item<Mesh>(0));
      Assert.All(colours, c => Assert.Equal(steep ? Color.FromArgb(255, 0, 40) : Color.FromArgb(230, 230, 230), c));
    }

    [Fact]
    public void Analyser_rejects_bad_type_pass_geometry_and_angle()
    {
      var plate = new Mesh();
      plate.Vertices.Add(0, 0, 0); plate.Vertices.Add(1, 0, 0); plate.Vertices.Add(1, 1, 0);
      plate.Faces.AddFace(0, 1, 2);
      foreach (var c in new[] { Solve(Dome(), 0.5, 35, 2, 0), Solve(Dome(), 0.5, 35, 0, 2), Solve(plate, 0.5, 35, 0, 0), Solve(Dome(), 0.5, 100, 0, 0) })
      {
        Assert.Single(c.Errors());
        Assert.Empty(c.Out(0));
      }
      Assert.Equal("This object is not Brep or Surface", Solve(plate, 0.5, 35, 0, 0).Errors().Single());
    }
  }
}
