// Stand-in for Rhino (RhinoCommon): the document, math helpers and the list type the project uses.
// Rhino is not available here; this is a plain replacement written from the project's calls.
using System;
using System.Collections.Generic;

namespace Rhino
{
  public class RhinoDoc
  {
    public static RhinoDoc ActiveDoc { get; } = new RhinoDoc();
    public double ModelAbsoluteTolerance { get; set; } = 0.001;
    public double ModelAngleToleranceRadians { get; set; } = Math.PI / 180;
    public double ModelAngleToleranceDegrees
    {
      get { return RhinoMath.ToDegrees(ModelAngleToleranceRadians); }
      set { ModelAngleToleranceRadians = RhinoMath.ToRadians(value); }
    }
  }

  public static class RhinoMath
  {
    public const double UnsetValue = -1.23432101234321e+308;
    public static double ToDegrees(double radians) { return radians * 180.0 / Math.PI; }
    public static double ToRadians(double degrees) { return degrees * Math.PI / 180.0; }
  }
}

namespace Rhino.Collections
{
  public class RhinoList<T> : List<T>
  {
    /// <summary>Reorders the items by the matching keys, ascending.</summary>
    public void Sort(double[] keys)
    {
      var k = (double[])keys.Clone();
      var items = ToArray();
      Array.Sort(k, items);
      Clear();
      AddRange(items);
    }
  }
}

// Namespaces the project names in its usings; nothing in them is called.
namespace Rhino.Commands { internal class Placeholder { } }
namespace Rhino.DocObjects { internal class Placeholder { } }
namespace Rhino.Input { internal class Placeholder { } }
namespace Rhino.Input.Custom { internal class Placeholder { } }
namespace Rhino.Runtime { internal class Placeholder { } }
namespace Rhino.UI { internal class Placeholder { } }
