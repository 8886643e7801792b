using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

// One test at a time, as the host has one solving thread: drawing with libgdiplus from several
// threads at once can crash the test process, and busy threads delay SolverLike's timed solves.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Porcupine.Tests
{
  /// <summary>Drives components as the host does: data on inputs, one solve, outputs read back.</summary>
  static class Gh
  {
    /// <summary>Sets each non-null input (a list goes in as a list) and solves once.</summary>
    public static T Solve<T>(T component, params object[] inputs) where T : GH_Component
    {
      for (int i = 0; i < inputs.Length; i++)
      {
        if (inputs[i] == null) continue;
        var param = component.Params.Input[i];
        param.ClearData();
        if (inputs[i] is IList list && !(inputs[i] is Polyline)) param.AddVolatileDataList(new GH_Path(0), list);
        else param.AddVolatileData(new GH_Path(0), 0, inputs[i]);
      }
      component.ComputeData();
      return component;
    }

    public static List<object> Out(this GH_Component component, int index)
    {
      return component.Params.Output[index].VolatileData.AllData(true).Select(g => g.ScriptVariable()).ToList();
    }

    public static T Item<T>(this GH_Component component, int index) { return (T)component.Out(index).Single(); }

    public static IList<string> Errors(this GH_Component component) { return component.RuntimeMessages(GH_RuntimeMessageLevel.Error); }
  }
}
