/*
 * Checks that the plugin loads with the expected identity and component set, then drives single
 * components through the Gh helpers and compares their outputs with fixed values. The angle
 * prediction tests also call the core class directly and trace its band table and sign rules. The
 * counter tests re-solve one instance, so each result depends on the solves before it. The canvas
 * tests draw component attributes onto a bitmap and read back chosen pixels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Porcupine.Bending;
using Porcupine.Development;
using Porcupine.FabUtils;
using Porcupine.Utils;
using Porcupine.Version;
using Rhino.Geometry;
using Xunit;

namespace Porcupine.Tests
{
  public class PluginTests
  {
    [Fact]
    public void Loading_gives_assembly_info_category_and_every_component()
    {
      var info = new PorcupineInfo();
      Assert.Equal(("Porcupine", "0.5.1"), (info.Name, info.Version));
      Assert.Equal(new Guid("4EDE77B5-F508-43F2-BB49-3C68AFBEA148"), info.Id);

      Assert.Equal(GH_LoadingInstruction.Proceed, new PorupinefishCategoryIcon().PriorityLoad());
      Assert.Equal('P', Instances.ComponentServer.GetCategorySymbolName("Porcupine"));
      Assert.Equal(24, Instances.ComponentServer.GetCategoryIcon("Porcupine").Width);

      var components = typeof(PorcupineInfo).Assembly.GetTypes()
        .Where(t => typeof(GH_Component).IsAssignableFrom(t) && !t.IsAbstract)
        .Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();
      // The count covers every concrete GH_Component subclass in the assembly, so adding or
      // removing a component changes it.
      Assert.Equal(22, components.Count);
      Assert.All(components, c => Assert.NotNull(c.Attributes));
      var prediction = components.OfType<AnglePrediction_GH>().Single();
      Assert.Equal((4, 3), (prediction.Params.Input.Count, prediction.Params.Output.Count));
      Assert.Equal(24, components.OfType<Info>().Single().Icon_24x24.Height);
      Assert.Null(components.OfType<GUI>().Single().Icon_24x24);
      // Workspace is left out, so only its category may differ.
      Assert.All(components.Where(c => !(c is Workspace)), c => Assert.Equal("Porcupine", c.Category));
    }

    [Fact]
    public void Info_outputs_version_author_and_contact()
    {
      var c = Gh.Solve(new Info());
      Assert.Equal("0.5.2", c.Item<string>(0));
      Assert.Equal(Core.Utils.PluginProperties.Author, c.Item<string>(1));
      Assert.Equal(Core.Utils.PluginProperties.Contact, c.Item<string>(2));
    }

    [Fact]
    public void AnglePrediction_adds_springback_and_manual_corrections()
    {
      // Angles 40 and -40 fall in the 22.2 band: -(40 + 10.322 + 22.2) = -72.522, and the sign
      // flips for -40; the second input is echoed and the third output holds k, signed like its
      // angle.
      var c = Gh.Solve(new AnglePrediction_GH(), new[] { 40.0, -40.0 }, new[] { 1.0, 2.0 });
      Assert.Equal(new[] { -72.522, 72.522 }, c.Out(0).Cast<double>().Select(x => Math.Round(x, 3)));
      Assert.Equal(new object[] { 1.0, 2.0 }, c.Out(1));
      Assert.Equal(new object[] { 22.2, -22.2 }, c.Out(2));

      // Null inputs are skipped, so the earlier angles stay; with corrections on, 22.2 + 1 = 23.2
      // and -22.2 - 2 = -24.2, so each correction adds to the size of k.
      Gh.Solve(c, null, null, new[] { 1.0, 2.0 }, true);
      Assert.Equal(new object[] { 23.2, -24.2 }, c.Out(2));
      Assert.Empty(c.Errors());

      // One correction for two angles raises a single error, and the uncorrected k values come
      // out.
      Gh.Solve(c, null, null, new[] { 1.0 }, true);
      Assert.Single(c.Errors());
      Assert.Equal(new object[] { 22.2, -22.2 }, c.Out(2));
    }

    [Theory]
    [InlineData(10, 30)]
    [InlineData(35, 30)]
    [InlineData(45, 22.2)]
    [InlineData(50, 21)]
    [InlineData(60, 20)]
    [InlineData(80, 19)]
    [InlineData(100, 18.5)]
    [InlineData(120, 23)]
    [InlineData(135, 24.5)]
    [InlineData(150, 26)]
    [InlineData(151, 28)]
    public void AnglePrediction_bands_give_k_by_the_absolute_angle(double angle, double k)
    {
      // Called directly with zero second inputs and corrections off, so new_x depends only on the
      // angle and its band.
      var p = new Core.AngleComputations.AnglePrediction(new[] { angle, -angle }.ToList(), new[] { 0.0, 0.0 }.ToList(), new[] { 0.0 }.ToList(), false);
      p.Estimate();
      // The pairs 35/45 and 150/151 pin the band edges; 150 still gives 26.
      Assert.Equal(new[] { k, -k }, p.k_list);
      // For 100: -(100 + 10.322 + 18.5) = -128.822.
      Assert.Equal(-(angle + 10.322 + k), p.new_x[0], 9);
      Assert.Equal(-p.new_x[0], p.new_x[1], 9);
    }

    [Fact]
    public void AnglePrediction_zero_angle_keeps_previous_k_and_counts_as_positive()
    {
      var p = new Core.AngleComputations.AnglePrediction(new[] { 40.0, 0.0 }.ToList(), new[] { 0.0, 0.0 }.ToList(), new[] { 0.0 }.ToList(), false);
      p.Estimate();
      Assert.Equal(new[] { 22.2, 22.2 }, p.k_list);
      // The zero angle takes 22.2 from the 40 before it and gets the positive form of new_x.
      Assert.Equal(-(10.322 + 22.2), p.new_x[1], 9);
    }

    [Fact]
    public void Updater_counts_solves_and_resets_to_one()
    {
      var c = new Updater();
      // With reset false, each solve adds one to the count.
      Assert.Equal(new[] { 1, 2, 3 }, new[] { 0, 1, 2 }.Select(_ => Gh.Solve(c, "tick", false).Item<int>(0)));
      Assert.Equal(1, Gh.Solve(c, "tick", true).Item<int>(0));
      Assert.Equal(1, Gh.Solve(c, "tick", true).Item<int>(0));
      // After a reset, counting starts again from 1.
      Assert.Equal(2, Gh.Solve(c, "tick", false).Item<int>(0));
      Gh.Solve(c, null, null);
      // Clearing the reset input alone leaves the output empty.
      c.Params.Input[1].ClearData();
      c.ComputeData();
      Assert.Empty(c.Out(0));
    }

    [Fact]
    public void SolverLike_resolves_itself_while_AutoUpdate_is_true()
    {
      var doc = new GH_Document();
      var c = new SolverLike();
      doc.AddObject(c, false);
      // First solve with the third input false counts 1; the next, with it true, counts 2 and
      // starts the timed solves.
      Gh.Solve(c, "tick", true, false, 30);
      Assert.Equal(1, c.Item<int>(0));
      Gh.Solve(c, "tick", false, true, 30);
      Assert.Equal(2, c.Item<int>(0));
      // The timed solves run during this pause and should raise the count well past 2.
      Thread.Sleep(1000);
      c.Params.Input[2].ClearData();
      // AutoUpdate is set straight on the parameter so that only ExpireSolution runs a solve.
      c.Params.Input[2].AddVolatileData(new Grasshopper.Kernel.Data.GH_Path(0), 0, false);
      c.ExpireSolution(true);
      // A solve already scheduled may still come, late when the thread pool is busy: wait until
      // the count stands still for half a second, and fail if it never does.
      int stopped = -1;
      // stopped starts at -1, so the loop runs at least once; it ends when a 500 ms sleep leaves
      // the count unchanged, or after 10 seconds.
      for (int waited = 0; waited < 10000 && stopped != c.Item<int>(0); waited += 500)
      {
        stopped = c.Item<int>(0);
        Thread.Sleep(500);
      }
      // More than 4 solves shows the component solved itself during the pause.
      Assert.True(stopped > 4, $"only {stopped} solves");
      Assert.Equal(stopped, c.Item<int>(0));
    }

    [Theory]
    [InlineData(0, 800)]
    [InlineData(3, 1100)]
    public void Kuka_components_output_the_selected_table_set(int table, double width)
    {
      var small = Gh.Solve(new SmallKuka(), table);
      // BigKuka takes the table set as its third input; both components must give the same width.
      var big = Gh.Solve(new BigKuka(), 1, 700.0, table);
      foreach (var mesh in new[] { small.Item<Mesh>(0), big.Item<Mesh>(0) })
        Assert.Equal(width, mesh.GetBoundingBox(true).GetEdges()[0].Length, 3);
    }

    [Fact]
    public void Kuka_index_outside_the_sets_gives_an_empty_mesh()
    {
      // Indexes 5 and -1 fall outside the sets and give an empty mesh.
      Assert.Equal(0, Gh.Solve(new SmallKuka(), 5).Item<Mesh>(0).Vertices.Count);
      Assert.Equal(0, Gh.Solve(new BigKuka(), 0, 700.0, -1).Item<Mesh>(0).Vertices.Count);
    }

    /// <summary>Draws the attributes at (10, 10): edge pixel, fill pixel, and whether any text pixel is white.</summary>
    static (int edge, int fill, bool whiteText) Draw(GH_ComponentAttributes attributes)
    {
      using (var bitmap = new Bitmap(140, 80))
      using (var g = Graphics.FromImage(bitmap))
      {
        // The black background stays wherever the attributes draw nothing.
        g.Clear(Color.Black);
        attributes.Pivot = new PointF(10, 10);
        attributes.RenderToCanvas(new GH_Canvas(g), GH_CanvasChannel.Objects);
        // Scans x 14 to 93 and y 40 to 54, where the component's text is drawn.
        bool white = Enumerable.Range(14, 80).Any(x => Enumerable.Range(40, 15).Any(y => bitmap.GetPixel(x, y).ToArgb() == Color.White.ToArgb()));
        return (bitmap.GetPixel(10, 40).ToArgb(), bitmap.GetPixel(100, 20).ToArgb(), white);
      }
    }

    [Fact]
    public void Canvas_colours_come_from_each_components_attributes()
    {
      var blue = (Color.FromArgb(0, 115, 255).ToArgb(), Color.FromArgb(124, 183, 255).ToArgb(), true);
      var plain = Draw(new Workspace().Attributes);
      foreach (var hidden in new[] { false, true })
      {
        // The blue edge, light fill and white text do not change with Hidden.
        Assert.Equal(blue, Draw(new BigKuka { Hidden = hidden }.Attributes));
        Assert.Equal(blue, Draw(new CurveRebuilder_GH { Hidden = hidden }.Attributes));
      }
      // Wrapping a Workspace in ComponentsColor gives a grey edge and white fill.
      var grey = Draw(new Core.ComponentsColor(new Workspace()));
      Assert.Equal((Color.Gray.ToArgb(), Color.White.ToArgb()), (grey.edge, grey.fill));
      // Wrapping does not change the colours of a fresh Workspace.
      Assert.Equal(plain, Draw(new Workspace().Attributes));
      Assert.NotEqual(plain, Draw(new Workspace { Hidden = true }.Attributes));
    }

    [Fact]
    public void Empty_components_construct_and_solve_without_error()
    {
      foreach (var c in new GH_Component[] { new GUI(), new Workspace(), new AutoInput() })
      {
        // Every input gets the value 3.
        Gh.Solve(c, c.Params.Input.Select(_ => (object)3).ToArray());
        Assert.Empty(c.Errors());
        Assert.Empty(c.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
      }
    }
  }
}
