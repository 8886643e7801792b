using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Porcupine.Core.Settings;
using Porcupine.Forming;
using Rhino.Geometry;
using Xunit;

namespace Porcupine.Tests
{
  public class FormingTests
  {
    /// <summary>
    /// This centre is used when the manual flag is off.
    /// </summary>
    static readonly Point3d DefaultCentre = new Point3d(1319.6, -580.9, 570.6);

    /// <summary>A 300 x 200 sheet, its middle raised: a surface of 3 by 3 points, degree 2.</summary>
    internal static Brep Sheet(double rise = 40)
    {
      var points = new List<Point3d>();
      for (int i = 0; i < 3; i++)
        for (int j = 0; j < 3; j++) points.Add(new Point3d(150 * i, 100 * j, i == 1 && j == 1 ? rise : 0));
      return Brep.CreateFromSurface(NurbsSurface.CreateFromPoints(points, 3, 3, 2, 2));
    }

    static Mesh Plate()
    {
      var m = new Mesh();
      // One flat quad, 100 x 50, at z 5.
      m.Vertices.Add(0, 0, 5); m.Vertices.Add(100, 0, 5); m.Vertices.Add(100, 50, 5); m.Vertices.Add(0, 50, 5);
      m.Faces.AddFace(0, 1, 2, 3);
      return m;
    }

    static FabSettings_GH Settings(object manual, object geometry, object size, object offset = null, int tool = 2)
    {
      // The vector (0, 0, 10) is added to the centre for output 2.
      return Gh.Solve(new FabSettings_GH(), manual, new Point3d(1, 2, 3), tool, geometry, size, offset, null, new Vector3d(0, 0, 10));
    }

    [Fact]
    public void FabSettings_builds_settings_tool_mesh_and_centre_point()
    {
      var c = Settings(false, Sheet(), "600x400");
      var s = c.Item<DALDELOR_Settings>(0);
      // "600x400" gives a limit of 400, the smaller side.
      Assert.Equal((400.0, 2, DefaultCentre), (s.limit, s.tool, s.centerPoint));
      var box = c.Item<Mesh>(1).GetBoundingBox(true);
      // The tool mesh is centred on the origin in X and Y, with its base at z 0.
      Assert.Equal(new Point3d(0, 0, 0), new Point3d(Math.Round(box.Center.X, 6), Math.Round(box.Center.Y, 6), box.Min.Z));
      Assert.Equal(18, box.GetEdges()[0].Length, 6);
      Assert.Equal(DefaultCentre + new Vector3d(0, 0, 10), c.Item<Point3d>(2));
      Assert.Empty(c.Errors());
      Assert.Empty(c.RuntimeMessages(GH_RuntimeMessageLevel.Warning));

      // With the manual flag on, the input point (1, 2, 3) becomes the centre.
      Gh.Solve(c, true);
      Assert.Equal(new Point3d(1, 2, 3), c.Item<DALDELOR_Settings>(0).centerPoint);
      Assert.Equal(new Point3d(1, 2, 13), c.Item<Point3d>(2));
    }

    [Theory]
    [InlineData("600x400", 400)]
    [InlineData("400/600", 400)]
    [InlineData("600 400", 400)]
    [InlineData("600", 600)]
    [InlineData("six", 0)]
    public void FabSettings_reads_the_smaller_side_of_the_size_text(string size, double limit)
    {
      // Text that is not a number gives a limit of 0 without an error.
      var c = Settings(false, Plate(), size);
      Assert.Equal(limit, c.Item<DALDELOR_Settings>(0).limit);
      Assert.Empty(c.Errors());
    }

    [Fact]
    public void FabSettings_checks_size_offset_and_tool()
    {
      var c = Settings(false, Plate(), "600x400x300");
      // Three sizes are an error, and nothing is output.
      Assert.Single(c.Errors());
      Assert.All(Enumerable.Range(0, 3), i => Assert.Empty(c.Out(i)));

      // A 300 x 200 sheet against a limit of 250 warns, and so does an offset of 250.
      Assert.Single(Settings(false, Sheet(), "250").RuntimeMessages(GH_RuntimeMessageLevel.Warning));
      Assert.Single(Settings(false, Plate(), "600", 250.0).RuntimeMessages(GH_RuntimeMessageLevel.Warning));
      var negative = Settings(false, Plate(), "600", -5.0);
      Assert.Single(negative.Errors());
      // A negative offset is an error, yet the settings still come out carrying it.
      Assert.Equal(-5, negative.Item<DALDELOR_Settings>(0).offset);

      var tool5 = Settings(false, Plate(), "600", null, 5);
      // Tools run from 0 to 4. Tool 5 is an error with empty outputs.
      Assert.Single(tool5.Errors());
      Assert.All(Enumerable.Range(0, 3), i => Assert.Empty(tool5.Out(i)));
    }

    [Theory]
    [InlineData(301, false)]
    [InlineData(300, true)]
    [InlineData(200, true)]
    public void SizeCalculation_counts_the_limit_itself_as_too_big(double limit, bool tooBig)
    {
      var s = new DALDELOR_Settings(false, Point3d.Origin, 0, null, limit, 0, false);
      // True when the limit is at or below the larger side, 300. So 300 counts as too big and 301
      // does not.
      Assert.Equal(tooBig, s.SizeCalculation(Sheet(), limit));
      Assert.Equal("300 x 200", s.GeometrySize);
    }

    [Fact]
    public void ToolSelection_maps_tools_to_diameters_and_keeps_the_last_otherwise()
    {
      var expected = new[] { 6.0, 10.2, 13.3, 16.8, 24.4 };
      var s = new DALDELOR_Settings(false, Point3d.Origin, 7, null, 0, 0, false);
      // Argument 1 gives 0, and argument 0 gives the tool's diameter.
      Assert.Equal(0, s.ToolSelection(1));
      for (int tool = 0; tool < 5; tool++)
      {
        s.tool = tool;
        Assert.Equal(expected[tool], s.ToolSelection(0));
      }
      s.tool = 9;
      // A tool past the table gives the last diameter, 24.4.
      Assert.Equal(24.4, s.ToolSelection(9));
    }

    [Fact]
    public void UserInfo_prints_geometry_size_sheet_and_tool()
    {
      var settings = Settings(false, Sheet(), "600x400").Item<DALDELOR_Settings>(0);
      var text = Gh.Solve(new DALDELOR_UserInfo(), settings).Item<string>(0);
      Assert.Contains("size for this fabrication is:300 x 200", text);
      Assert.Contains("material shee size is: 400", text);
      Assert.Contains("tool number: 2 with fi= 13.3", text);
    }

    [Fact]
    public void Pattern_moves_the_shape_and_places_planes_along_each_curve()
    {
      var centre = new Point3d(10, 20, 30);
      var settings = new DALDELOR_Settings(true, centre, 0, null, 0, 0, false);
      var curves = new List<Curve>
      {
        new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(9.7, 0, 0) }),
        NurbsCurve.Create(false, 3, new[] { new Point3d(0, 0, 0), new Point3d(10, 10, 0), new Point3d(20, 0, 0), new Point3d(30, 10, 0) }),
        new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(1.5, 0, 0) })
      };
      foreach (GeometryBase shape in new GeometryBase[] { Sheet(), Plate() })
      {
        var before = shape.GetBoundingBox(true).Max;
        var c = Gh.Solve(new Pattern_GH(), shape, curves, settings);
        // The input shape is not moved.
        Assert.Equal(before, shape.GetBoundingBox(true).Max);
        var box = c.Item<GeometryBase>(1).GetBoundingBox(true);
        // The moved copy's X and Y centre and its top land on the centre point.
        Assert.Equal(centre, new Point3d(Math.Round(box.Center.X, 9), Math.Round(box.Center.Y, 9), Math.Round(box.Max.Z, 9)));

        var tree = c.Params.Output[0].VolatileData;
        // The 1.5-long line gets no branch, because 1.5 / 2 rounds down to 0 divisions.
        Assert.Equal("{0} {1}", string.Join(" ", tree.Paths));
        var line = tree.Branches[0].Select(g => (Plane)g.ScriptVariable()).ToList();
        // 9.7 / 2 rounds down to 4 divisions, giving 5 planes 2.425 apart.
        Assert.Equal(new[] { 0, 2.425, 4.85, 7.275, 9.7 }, line.Select(p => Math.Round(p.Origin.X, 9)));
        Assert.All(line, p => Assert.Equal(Vector3d.ZAxis, p.ZAxis));
        var smooth = tree.Branches[1].Select(g => ((Plane)g.ScriptVariable()).Origin).ToList();
        int div = (int)(curves[1].GetLength() / 2);
        Assert.Equal(div + 1, smooth.Count);
        Assert.Equal((curves[1].PointAtStart, curves[1].PointAtEnd), (smooth[0], smooth[div]));
        // The count follows floor(length / 2). The gaps stay near 2 but are not equal.
        Assert.All(smooth.Skip(1).Zip(smooth, (a, b) => a.DistanceTo(b)), d => Assert.InRange(d, 1.9, 2.2));
      }
    }

    [Fact]
    public void Pattern_rejects_other_shapes_and_items_that_are_not_curves()
    {
      var settings = new DALDELOR_Settings(false, Point3d.Origin, 0, null, 0, 0, false);
      var line = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(9.7, 0, 0) });
      var surface = Gh.Solve(new Pattern_GH(), Sheet().Faces[0], new List<GeometryBase> { line }, settings);
      var notCurve = Gh.Solve(new Pattern_GH(), Plate(), new List<GeometryBase> { line, Plate() }, settings);
      foreach (var c in new[] { surface, notCurve })
      {
        // A Brep face as the shape, or a mesh among the curves, gives one error and no outputs.
        Assert.Single(c.Errors());
        Assert.Empty(c.Out(0));
        Assert.Empty(c.Out(1));
      }
    }
  }
}
