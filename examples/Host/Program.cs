// The example host: does Grasshopper's part for the Porcupine plug-in through the stand-ins, and
// no more. It loads Porcupine.gha from the plug-in's build output, prints the assembly info, runs
// each GH_AssemblyPriority, lists every component and draws them all onto canvas.png.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

static class Program
{
  static void Main()
  {
    string gha = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../001_Porcupine/bin/Debug/net48/Porcupine.gha"));
    // Like Grasshopper, resolve the plug-in's own dependencies from its folder.
    AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
    {
      string dll = Path.Combine(Path.GetDirectoryName(gha), new AssemblyName(e.Name).Name + ".dll");
      return File.Exists(dll) ? Assembly.LoadFrom(dll) : null;
    };
    var asm = Assembly.LoadFrom(gha);
    var types = asm.GetTypes().Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();

    var info = (GH_AssemblyInfo)Activator.CreateInstance(types.First(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
    Console.WriteLine($"{info.Name} {info.Version} {info.Id}");
    Console.WriteLine($"  by {info.AuthorName} ({info.AuthorContact})");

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
    using (var bitmap = new Bitmap(columns * 120, (components.Count + columns - 1) / columns * 70))
    using (var graphics = Graphics.FromImage(bitmap))
    {
      graphics.Clear(Color.FromArgb(212, 208, 200));
      var canvas = new GH_Canvas(graphics);
      for (int i = 0; i < components.Count; i++)
      {
        components[i].Attributes.Pivot = new PointF(i % columns * 120 + 10, i / columns * 70 + 10);
        components[i].Attributes.RenderToCanvas(canvas, GH_CanvasChannel.Objects);
      }
      bitmap.Save("canvas.png", ImageFormat.Png);
    }
    Console.WriteLine("wrote canvas.png");
  }
}
