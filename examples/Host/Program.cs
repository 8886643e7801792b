// The example host: does Grasshopper's part for the Porcupine plug-in through the stand-ins, and
// no more. It loads Porcupine.gha from the plug-in's build output, prints the assembly info, runs
// each GH_AssemblyPriority, lists every component and draws them all onto canvas.png. Given a
// file of rod points (one x,y,z a line), it also solves the Bending tab's definition on that rod
// and draws Bend_Vizualization's preview of it onto preview.png.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

static class Program
{
  static void Main(string[] args)
  {
    // Five parent steps climb from the host's output folder (for example up through net48, Debug,
    // bin, Host and examples) to the folder holding both projects; run from any other depth, the
    // LoadFrom below throws FileNotFoundException.
    string gha = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../Porcupine/bin/Debug/net48/Porcupine.gha"));
    // Like Grasshopper, resolve the plug-in's own dependencies from its folder.
    AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
    {
      // AssemblyName.Name drops version, culture and key, so a dependency is matched by file name
      // alone next to the .gha; returning null leaves the failure to the runtime.
      string dll = Path.Combine(Path.GetDirectoryName(gha), new AssemblyName(e.Name).Name + ".dll");
      return File.Exists(dll) ? Assembly.LoadFrom(dll) : null;
    };
    var asm = Assembly.LoadFrom(gha);
    // GetTypes throws ReflectionTypeLoadException if a type's dependency cannot load, so the
    // resolve handler must be registered first; only concrete types with a public parameterless
    // constructor are kept, since each is built with Activator.CreateInstance.
    var types = asm.GetTypes().Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();

    // First throws InvalidOperationException when no assembly-info type exists; with several, the
    // first one wins.
    var info = (GH_AssemblyInfo)Activator.CreateInstance(types.First(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
    Console.WriteLine($"{info.Name} {info.Version} {info.Id}");
    Console.WriteLine($"  by {info.AuthorName} ({info.AuthorContact})");

    // This runs before the category queries below, so a tab icon or symbol that a PriorityLoad
    // registers on the shared ComponentServer is visible to them.
    foreach (var t in types.Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)))
      Console.WriteLine($"{t.Name}.PriorityLoad: {((GH_AssemblyPriority)Activator.CreateInstance(t)).PriorityLoad()}");
    var server = Grasshopper.Instances.ComponentServer;
    Console.WriteLine($"Porcupine tab: symbol '{server.GetCategorySymbolName("Porcupine")}', icon {(server.GetCategoryIcon("Porcupine") != null ? "set" : "none")}");

    var components = types.Where(t => typeof(GH_Component).IsAssignableFrom(t))
      .Select(t => (GH_Component)Activator.CreateInstance(t))
      .OrderBy(c => c.Category).ThenBy(c => c.SubCategory).ThenBy(c => c.Name).ToList();
    Console.WriteLine($"{components.Count} components:");
    foreach (var c in components)
      Console.WriteLine($"  {c.Category} / {c.SubCategory} / {c.Name} ({c.Exposure})");

    const int columns = 6;
    // Cells are 120 by 70 pixels, six to a row, with rows counted by ceiling division: 13
    // components give (13 + 5) / 6 = 3 rows, a 720 by 210 bitmap.
    using (var bitmap = new Bitmap(columns * 120, (components.Count + columns - 1) / columns * 70))
    using (var graphics = Graphics.FromImage(bitmap))
    {
      graphics.Clear(Color.FromArgb(212, 208, 200));
      var canvas = new GH_Canvas(graphics);
      for (int i = 0; i < components.Count; i++)
      {
        // Component i goes to column i % 6 and row i / 6, inset 10 pixels, so i = 7 gives pivot
        // (130, 80).
        components[i].Attributes.Pivot = new PointF(i % columns * 120 + 10, i / columns * 70 + 10);
        components[i].Attributes.RenderToCanvas(canvas, GH_CanvasChannel.Objects);
      }
      bitmap.Save("canvas.png", ImageFormat.Png);
    }
    Console.WriteLine("wrote canvas.png");

    if (args.Length > 0) Bending(asm, args[0]);
  }

  /// <summary>Wires CurveRebuilder -> AngleComputation -> AnglePrediction -> FabSettings ->
  /// PlaneComputation and UserInfo as a user would, solves, and prints each output.</summary>
  static void Bending(Assembly asm, string pointsFile)
  {
    // Each non-blank line is parsed in the invariant culture, so decimals need a dot; values after
    // the third are ignored and fewer than three throw. The query is lazy, so the file's lines are
    // parsed again for the bounding box.
    var points = File.ReadAllLines(pointsFile).Where(l => l.Trim().Length > 0)
      .Select(l => l.Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray())
      .Select(v => new Point3d(v[0], v[1], v[2]));
    var doc = new GH_Document();
    // Each component is added after every one it reads from, since the document computes each once
    // in the order added; placed earlier, it would collect its source's still-empty output and
    // skip solving with a missing-data warning.
    Func<string, GH_Component> add = name =>
    {
      var c = (GH_Component)Activator.CreateInstance(asm.GetType("Porcupine.Bending." + name));
      doc.AddObject(c, false);
      return c;
    };
    var rebuilder = add("CurveRebuilder_GH");
    var angles = add("AngleComputation_GH");
    var prediction = add("AnglePrediction_GH");
    var settings = add("FabSettings_GH");
    var planes = add("PlaneComputation_GH");
    var info = add("UserInfo_GH");
    var preview = add("Bend_Vizualization_GH");
    rebuilder.Params.Input[0].AddVolatileData(new GH_Path(0), 0, new PolylineCurve(points));
    angles.Params.Input[0].AddSource(rebuilder.Params.Output[0]);
    prediction.Params.Input[0].AddSource(angles.Params.Output[0]);
    prediction.Params.Input[1].AddSource(angles.Params.Output[1]);
    // Unwired inputs, like the settings' input 0 and the preview's input 3, fall back to their
    // registered default; without one, that component skips solving with a warning.
    settings.Params.Input[1].AddSource(rebuilder.Params.Output[0]);
    planes.Params.Input[0].AddSource(prediction.Params.Output[0]);
    planes.Params.Input[1].AddSource(prediction.Params.Output[1]);
    planes.Params.Input[2].AddSource(settings.Params.Output[0]);
    info.Params.Input[0].AddSource(settings.Params.Output[0]);
    preview.Params.Input[0].AddSource(angles.Params.Output[0]);
    preview.Params.Input[1].AddSource(angles.Params.Output[1]);
    preview.Params.Input[2].AddSource(rebuilder.Params.Output[1]);
    preview.Params.Input[4].AddVolatileData(new GH_Path(0), 0, 10.0);
    // Every component starts expired, so this single pass computes all seven.
    doc.NewSolution(false);

    foreach (var c in new[] { rebuilder, angles, prediction, settings, planes, info, preview })
    {
      Console.WriteLine($"\n{c.Name}");
      foreach (var m in c.RuntimeMessages(GH_RuntimeMessageLevel.Error).Concat(c.RuntimeMessages(GH_RuntimeMessageLevel.Warning)))
        Console.WriteLine($"  ! {m}");
      foreach (var output in c.Params.Output)
        for (int b = 0; b < output.VolatileData.Paths.Count; b++)
          Console.WriteLine($"  {output.Name} {output.VolatileData.Paths[b]}: " +
            string.Join("; ", output.VolatileData.Branches[b].Select(g => Format(g.ScriptVariable()))));
    }

    // The viewport in plan view over the rod, 2 pixels a unit.
    var box = new PolylineCurve(points).GetBoundingBox(true);
    // Plan view of the rod's x and y bounds padded 30 units on each side: a rod over x 0 to 100
    // and y 0 to 50 gives a 160 by 110 rectangle at (-30, -30), drawn on a 320 by 220 bitmap.
    var world = new RectangleF((float)box.Min.X - 30, (float)box.Min.Y - 30, (float)(box.Max.X - box.Min.X) + 60, (float)(box.Max.Y - box.Min.Y) + 60);
    using (var bitmap = new Bitmap((int)world.Width * 2, (int)world.Height * 2))
    using (var graphics = Graphics.FromImage(bitmap))
    {
      graphics.Clear(Color.FromArgb(160, 160, 160));
      var args = new GH_PreviewArgs(new Rhino.Display.DisplayPipeline(graphics, bitmap.Size, world), new Rhino.Display.RhinoViewport());
      // Meshes are drawn first so the wires lie on top of them.
      preview.DrawViewportMeshes(args);
      preview.DrawViewportWires(args);
      bitmap.Save("preview.png", ImageFormat.Png);
    }
    Console.WriteLine("\nwrote preview.png");
  }

  /// <summary>
  /// Turns one unwrapped output value into text: numbers round to three decimals in the invariant
  /// culture, so 1.23456 prints as 1.235; unlisted types print only their type name, and null
  /// prints null.
  /// </summary>
  static string Format(object value)
  {
    Func<double, string> n = x => Math.Round(x, 3).ToString(System.Globalization.CultureInfo.InvariantCulture);
    Func<Point3d, string> pt = p => $"({n(p.X)}, {n(p.Y)}, {n(p.Z)})";
    switch (value)
    {
      case double d: return n(d);
      case Line l: return $"{pt(l.From)}-{pt(l.To)}";
      // Only the origin and x axis are printed; the y axis and normal are left out.
      case Plane p: return $"plane at {pt(p.Origin)} x {pt(new Point3d(p.XAxis.X, p.XAxis.Y, p.XAxis.Z))}";
      case Polyline pl: return "polyline " + string.Join(" ", pl.Select(pt));
      case Mesh m: return $"mesh of {m.Vertices.Count} vertices, {m.Faces.Count} faces";
      case string s: return s.Replace("\n", "\n    ");
      default: return value?.GetType().Name ?? "null";
    }
  }
}
