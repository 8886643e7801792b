/*
 * Base for settings types: stores a tool index and a start point. build_Tool hands back the mesh
 * it is given, and DisplayTool is an empty virtual hook that derived settings may override.
 */
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Porcupine.Core.Utils;
using Grasshopper.Kernel.Types;
using Rhino;

namespace Porcupine.Core.Settings
{
    public abstract class SettingsBase
    {
        Mesh meshTool;

        public int tools;
        public Point3d start_Point;

        bool isManual;
        public SettingsBase(int tool, Point3d s_pt)
        {
            tools = tool;
            start_Point = s_pt;
        }

        public Mesh build_Tool(Mesh meshTool)
        {
            return meshTool;
        }
        public virtual void DisplayTool()
        {

        }

    }
}
