using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Porcupine.Core.Settings;
using Porcupine.Development;
using Porcupine.Forming;
using Rhino.Geometry;
using Xunit;

namespace Porcupine.Tests
{
  /// <summary>
  /// Tests of the contouring components and the Tools helpers they use. With these settings the
  /// shape's top is moved to z 100, which is why the 40-high box gives sections at 100, 85 and 70
  /// for a spacing of 15.
  /// </summary>
  public class ContouringTests
  {
    /// <summary>A degree-2 patch over 200 x 200 (u along X) with control heights z(i, j).</summary>
    internal static Brep Patch(int uCount, int vCount, Func<int, int, double> z)
    {
      // Points are listed with i outer and j inner, to match uCount then vCount. Degree 2 needs
      // each count to be at least 3, and a count of 1 would divide by zero.
      var points = new List<Point3d>();
      for (int i = 0; i < uCount; i++)
        for (int j = 0; j < vCount; j++) points.Add(new Point3d(200.0 * i / (uCount - 1), 200.0 * j / (vCount - 1), z(i, j)));
      return Brep.CreateFromSurface(NurbsSurface.CreateFromPoints(points, uCount, vCount, 2, 2));
    }
    /// <summary>
    /// Heights are 60 on the middle row and column and 120 at the centre, so z is 60·B(u) +
    /// 60·B(v). The middle basis weight is 0.5 at the centre, giving a peak of 30 + 30 = 60, as
    /// asserted below.
    /// </summary>
    static Brep Dome() { return Patch(3, 3, (i, j) => (i == 1 ? 60 : 0) + (j == 1 ? 60 : 0)); }
    /// <summary>
    /// Only the middle row in v is raised: two highs of 160 either side of a 40 saddle. The upper
    /// levels therefore cut two separate loops and the lower levels one.
    /// </summary>
    static Brep TwinPeaks() { return Patch(5, 3, (i, j) => j == 1 ? new[] { 0, 160, 40, 160, 0 }[i] : 0); }
    /// <summary>
    /// The last argument adds the tool branches. Each plane branch is followed by one holding a
    /// single plane 100 above that group's last plane.
    /// </summary>
    static DALDELOR_Settings Settings(bool offset = false) { return new DALDELOR_Settings(true, new Point3d(0, 0, 100), 0, null, 0, 0, offset); }

    /// <summary>Closed boxes in one mesh, each x, y, width, depth and height from z 0; by default
    /// one of 100 x 50 x 40.</summary>
    static Mesh Box(params double[][] boxes)
    {
      var m = new Mesh();
      // With no boxes given, a single 100 x 50 x 40 box at the origin is used.
      foreach (var b in boxes.Length > 0 ? boxes : new[] { new[] { 0.0, 0, 100, 50, 40 } })
      {
        // Face indices are offset by the vertices already added, so each box uses only its own
        // eight.
        int n = m.Vertices.Count;
        // The bottom ring comes first, then the top, so vertex k + 4 sits straight above vertex k.
        foreach (var z in new[] { 0.0, b[4] })
          foreach (var (x, y) in new[] { (0.0, 0.0), (b[2], 0.0), (b[2], b[3]), (0.0, b[3]) }) m.Vertices.Add(b[0] + x, b[1] + y, z);
        // Windings give every face an outward normal: the bottom runs clockwise seen from above
        // and the top anticlockwise.
        foreach (var f in new[] { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 } })
          m.Faces.AddFace(n + f[0], n + f[1], n + f[2], n + f[3]);
      }
      return m;
    }

    static List<List<T>> Tree<T>(GH_Component c, int output)
    {
      // Branches keep the output tree's order. The cast throws if an item's script value is not a
      // T.
      return c.Params.Output[output].VolatileData.Branches.Select(b => b.Select(g => (T)g.ScriptVariable()).ToList()).ToList();
    }

    static bool OnCurve(Point3d p, IEnumerable<Curve> curves)
    {
      // A point counts as on a curve when the closest point of any of the curves is within 1e-6.
      return curves.Any(k => { k.ClosestPoint(p, out double t); return k.PointAt(t).DistanceTo(p) < 1e-6; });
    }

    [Fact]
    public void Contouring_groups_sections_top_down_and_places_planes_along_them()
    {
      var c = Gh.Solve(new ContouringDevcs(), TwinPeaks(), 10.0, 3, 15.0, 0, Settings(), false);
      var sections = Tree<Curve>(c, 0);
      // Three branches of sections, highest first, each starting with its top section.
      Assert.Equal(new[] { 2, 2, 3 }, sections.Select(b => b.Count));
      var tops = sections.Select(b => b[0].PointAtStart.Z).ToList();
      Assert.Equal(tops.OrderByDescending(z => z), tops);
      Assert.InRange(tops[0], 90, 100);
      Assert.All(sections.SelectMany(b => b), k => Assert.True(k.IsClosed));

      var planes = Tree<Plane>(c, 1);
      Assert.Equal(3, planes.Count);
      for (int b = 0; b < 3; b++)
      {
        Assert.Equal(sections[b][0].PointAtStart, planes[b][0].Origin);
        Assert.All(planes[b], p => Assert.True(OnCurve(p.Origin, sections[b]) && p.ZAxis.Z == 1));
        var steps = planes[b].Skip(1).Zip(planes[b], (p, q) => p.Origin.DistanceTo(q.Origin)).ToList();
        // Planes are 2 apart along a section. At most one step per section may differ from 2.
        Assert.True(steps.Count(d => Math.Abs(d - 2) < 1e-9) >= steps.Count - sections[b].Count);
      }

      // Type 1 keeps about the corners of the box's rectangular sections.
      Gh.Solve(c, Box(), null, null, null, 1);
      var boxSections = Tree<Curve>(c, 0);
      var box = Tree<Plane>(c, 1);
      Assert.All(Enumerable.Range(0, box.Count), b => Assert.InRange(box[b].Count, 4 * boxSections[b].Count, 6 * boxSections[b].Count));
      // Back to type 0. Planes 2 apart around a 300-long rectangle give about 150 per section,
      // hence more than 100 per branch.
      Gh.Solve(c, null, null, null, null, 0);
      Assert.All(Tree<Plane>(c, 1), b => Assert.True(b.Count > 100));
    }

    [Fact]
    public void Contouring_closes_open_sections_and_offsets_branches_for_the_tool()
    {
      var dome = Dome();
      var open = Gh.Solve(new ContouringDevcs(), dome, 10.0, 3, 0.0, 0, Settings(), false);
      // The solve leaves the input dome in place: its top is still 60, not moved to 100.
      Assert.Equal(60, dome.GetBoundingBox(true).Max.Z, 6);
      // Levels lower than the dome's edges, which reach 30 above its base, run off the patch, so
      // some sections stay open.
      Assert.Contains(Tree<Curve>(open, 0).SelectMany(b => b), k => !k.IsClosed);
      var closed = Gh.Solve(new ContouringDevcs(), Dome(), 10.0, 3, 0.0, 0, Settings(true), true);
      Assert.All(Tree<Curve>(closed, 0).SelectMany(b => b), k => Assert.True(k.IsClosed));

      var plain = Tree<Plane>(open, 1);
      var offset = Tree<Plane>(closed, 1);
      var paths = closed.Params.Output[1].VolatileData.Paths.Select(p => p.ToString());
      // There are twice as many branches, numbered from {0} without gaps. Even branches hold a
      // group's planes and odd branches its raised plane.
      Assert.Equal(Enumerable.Range(0, 2 * plain.Count).Select(i => "{" + i + "}"), paths);
      for (int i = 0; i < plain.Count; i++)
      {
        var last = offset[2 * i][offset[2 * i].Count - 1];
        // The raised plane is exactly 100 above the group's last plane.
        Assert.Equal(last.Origin + new Vector3d(0, 0, 100), offset[2 * i + 1].Single().Origin);
      }

      // The thin post's sections, 2 long, come first and are too short for planes 4 apart.
      var post = Gh.Solve(new ContouringDevcs(), Box(new[] { 0.0, 0, 100, 50, 20 }, new[] { 150.0, 0, 0.5, 0.5, 40 }), 10.0, 1, 0.0, 0, Settings(true), false);
      Assert.Empty(post.Errors());
      // Only the two box levels give planes: 300 around at spacing 4 is 75 each, each followed by
      // its raised plane. The post's short sections leave no branch and no error.
      Assert.Equal(new[] { 75, 1, 75, 1 }, Tree<Plane>(post, 1).Select(b => b.Count));
    }

    [Fact]
    public void Contouring_rejects_bad_inputs()
    {
      var curve = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0) });
      // Each case breaks one rule: type 2, spacing 0, the third input at 0 or at 5, and a curve in
      // place of a shape.
      var cases = new[]
      {
        new object[] { Dome(), 10.0, 3, 0.0, 2 }, new object[] { Dome(), 0.0, 3, 0.0, 0 }, new object[] { Dome(), 10.0, 0, 0.0, 0 },
        new object[] { Dome(), 10.0, 5, 0.0, 0 }, new object[] { curve, 10.0, 3, 0.0, 0 }
      };
      foreach (var inputs in cases)
        foreach (var c in new GH_Component[] { new ContouringDevcs(), new Contouring_GH_OBSOLETE() })
        {
          Gh.Solve(c, inputs.Concat(new object[] { Settings(), false }).ToArray());
          // Both components must give exactly one error and leave both outputs empty.
          Assert.Single(c.Errors());
          Assert.Empty(c.Out(0));
          Assert.Empty(c.Out(1));
        }
    }

    [Fact]
    public void Older_contouring_gathers_single_levels_first_then_split_groups()
    {
      var c = Gh.Solve(new Contouring_GH_OBSOLETE(), TwinPeaks(), 10.0, 3, 15.0, 0, Settings(true), false);
      var sections = Tree<Curve>(c, 0);
      Assert.Equal(3, sections.Count);
      // Levels cut as one loop come first in branch 0. The split upper levels follow, each group
      // ordered from its top down.
      Assert.Equal(new[] { 70.0, 60, 50 }, sections[0].Select(k => Math.Round(k.PointAtStart.Z, 6)));
      foreach (var group in sections.Skip(1))
        Assert.Equal(new[] { 100.0, 90, 80 }, group.Select(k => Math.Round(k.PointAtStart.Z, 6)));
      // A negative product puts the two upper groups on opposite sides of x 0.
      Assert.True(sections[1][0].PointAtStart.X * sections[2][0].PointAtStart.X < 0);

      var planes = Tree<Plane>(c, 1);
      // Each of the three groups gives a plane branch and a raised-plane branch.
      Assert.Equal(6, planes.Count);
      Assert.All(Enumerable.Range(0, 3), b => Assert.All(planes[2 * b], p => Assert.True(OnCurve(p.Origin, sections[b]))));
      Assert.Equal(planes[4].Last().Origin.Z + 100, planes[5].Single().Origin.Z);

      var box = Box();
      var mesh = Tree<Curve>(Gh.Solve(c, box, 15.0), 0);
      // The 40-high box is moved to span z 60 to 100, so levels 15 apart give 100, 85 and 70, all
      // in one branch.
      Assert.Equal(new[] { 40.0, 25, 10 }, mesh.Single().Select(k => Math.Round(k.PointAtStart.Z - 60, 6)));
      // The input mesh itself stays at 0 to 40.
      Assert.Equal(40, box.GetBoundingBox(true).Max.Z);

      // Each of 3 levels of two boxes holds two sections, so branch 0 has none and each of the 6
      // groups gets its planes and the raised one.
      var two = Gh.Solve(new Contouring_GH_OBSOLETE(), Box(new[] { 0.0, 0, 100, 50, 40 }, new[] { 200.0, 0, 100, 50, 40 }), 15.0, 3, 0.0, 0, Settings(true), false);
      Assert.Empty(two.Errors());
      Assert.Equal(12, Tree<Plane>(two, 1).Count);
      // The lowest level, 0.5 above the dome's base, cuts pieces shorter than the spacing of 4.
      var low = Gh.Solve(new Contouring_GH_OBSOLETE(), Dome(), 11.9, 1, 0.0, 0, Settings(), false);
      // The dome is moved to span 40 to 100, and five steps of 11.9 down from 100 reach 40.5.
      Assert.Empty(low.Errors());
      Assert.NotEmpty(low.Out(1));
    }

    [Fact]
    public void DisplaySections_draws_each_branch_in_its_own_hue()
    {
      var c = new DisplaySections();
      for (int b = 0; b < 3; b++)
        c.Params.Input[0].AddVolatileData(new Grasshopper.Kernel.Data.GH_Path(b), 0, new LineCurve(new Line(new Point3d(0, 10 * b, 0), new Point3d(100, 10 * b, 0))));
      c.ComputeData();
      using (var bitmap = new System.Drawing.Bitmap(120, 40))
      using (var g = System.Drawing.Graphics.FromImage(bitmap))
      {
        g.Clear(System.Drawing.Color.Black);
        c.DrawViewportWires(new GH_PreviewArgs(new Rhino.Display.DisplayPipeline(g, bitmap.Size, new System.Drawing.RectangleF(-10, -10, 120, 40)), new Rhino.Display.RhinoViewport()));
        // The view spans x -10 to 110 and y -10 to 30. Pixel column 60 is x 50, and row 29 - y is
        // the line at y, since rows count downward.
        var hues = new[] { 0, 10, 20 }.Select(y => bitmap.GetPixel(60, 29 - y)).ToList();
        // Three branches spread their hues evenly over 0.1 to 0.9, as Remap does below.
        Assert.Equal(new[] { 0.1, 0.5, 0.9 }, hues.Select(h => Math.Round(h.GetHue() / 360.0, 2)));
      }
    }
  }

  public class ToolsTests
  {
    static Grasshopper.DataTree<T> Tree<T>(params T[][] branches)
    {
      var tree = new Grasshopper.DataTree<T>();
      // Branch i goes under path {i}.
      for (int i = 0; i < branches.Length; i++) tree.AddRange(branches[i], new Grasshopper.Kernel.Data.GH_Path(i));
      return tree;
    }
    static Curve At(double z) { return new PolylineCurve(new[] { new Point3d(0, 0, z), new Point3d(10, 0, z) }); }

    [Fact]
    public void PointGroup_chains_points_within_the_distance()
    {
      var points = Tree(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(2, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 0, 0) });
      var groups = new Grasshopper.DataTree<Point3d>();
      var indices = new Grasshopper.DataTree<int>();
      // Points 0, 1 and 2 chain into one group even though the ends are 2 apart, more than 1.5,
      // because each step is 1.
      Core.Utils.Tools.PointGroup(points, 1.5, ref groups, ref indices);
      // Groups sit under sub-paths of the source branch and come out last point first.
      Assert.Equal("{0;0} {0;1} {0;2}", string.Join(" ", indices.Paths));
      Assert.Equal(new[] { new[] { 4 }, new[] { 3 }, new[] { 2, 1, 0 } }, indices.Branches.Select(b => b.ToArray()));
      Assert.Equal(new Point3d(2, 0, 0), groups.Branch(2)[0]);
    }

    [Fact]
    public void MatchByIndex_places_curves_by_grouped_index()
    {
      var curves = Tree(new[] { At(0), At(1), At(2) });
      var grouped = new Grasshopper.DataTree<Curve>();
      Core.Utils.Tools.MatchByIndex(Tree(new[] { 2, 0 }, new[] { 1 }), curves, ref grouped);
      // Each index branch picks curves from the curve list in its own order.
      Assert.Equal(new[] { new[] { 2.0, 0 }, new[] { 1.0 } }, grouped.Branches.Select(b => b.Select(k => k.PointAtStart.Z).ToArray()));
      // The output tree is reused, and after this call it holds nothing from the first call.
      Core.Utils.Tools.MatchByIndex(Tree(new[] { 0 }), curves, ref grouped);
      Assert.Equal(0, grouped.DataCount);
    }

    [Fact]
    public void OrderPaths_puts_the_highest_branch_first()
    {
      var ordered = new Grasshopper.DataTree<Curve>();
      // Branches are sorted by the height of their first curve, highest first. A branch keeps all
      // of its curves.
      Core.Utils.Tools.OrderPaths(Tree(new[] { At(0), At(5) }, new[] { At(20) }, new[] { At(10) }), ref ordered);
      Assert.Equal(new[] { 20.0, 10, 0 }, ordered.Branches.Select(b => b[0].PointAtStart.Z));
      Assert.Equal(2, ordered.Branch(2).Count);
    }

    [Fact]
    public void PointAverage_gives_one_centre_per_branch_and_Remap_rescales()
    {
      var average = new Grasshopper.DataTree<Point3d>();
      Core.Utils.Tools.PointAverage(Tree(new[] { new Point3d(0, 0, 0), new Point3d(2, 4, 6) }, new[] { new Point3d(1, 1, 1) }), ref average);
      // All centres land in branch 0, one per input branch. The midpoint of (0,0,0) and (2,4,6) is
      // (1,2,3).
      Assert.Equal(new[] { new Point3d(1, 2, 3), new Point3d(1, 1, 1) }, average.Branch(0));

      var remapped = new List<double>();
      Core.Utils.Tools.Remap(new List<double> { 2, 4, 6 }, new Interval(0.1, 0.9), ref remapped);
      // The mapping is linear: 2, 4 and 6 map to 0.1, 0.5 and 0.9. Rounding hides floating error.
      Assert.Equal(new[] { 0.1, 0.5, 0.9 }, remapped.Select(x => Math.Round(x, 12)));
    }

    [Fact]
    public void CloseCurve_joins_a_closing_line_only_for_type_0()
    {
      var open = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0) });
      var square = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 0, 0) });
      var closed = Core.Utils.Tools.CloseCurve(new List<Curve> { open, square }, 0);
      Assert.All(closed, k => Assert.True(k.IsClosed));
      // The closing line from (10, 10) back to (0, 0) adds √200 to the open length of 20.
      Assert.Equal(20 + Math.Sqrt(200), closed[0].GetLength(), 9);
      // An already closed curve is passed through as the same instance.
      Assert.Same(square, closed[1]);
      // Type 1 gives an empty list rather than the open curve.
      Assert.Empty(Core.Utils.Tools.CloseCurve(new List<Curve> { open }, 1));
    }

    [Fact]
    public void Range_spreads_number_plus_one_values_over_u()
    {
      var uv = new Grasshopper.Kernel.Types.UVInterval(new Interval(0, 10), new Interval(5, 6));
      // Only the U interval is used: 4 steps give 5 values, 10 / 4 = 2.5 apart. A count of 0 gives
      // none.
      Assert.Equal(new[] { 0, 2.5, 5, 7.5, 10 }, new Core.Utils.Range(uv, 4).GetRange());
      Assert.Empty(new Core.Utils.Range(uv, 0).GetRange());
    }
  }
}
