/*
 * Builds the fabrication settings object that the other forming components read, plus a tool mesh
 * and a reference point for preview. SolveInstance reads eight inputs and rejects tool numbers
 * outside 0–4. It parses the sheet size text into its smaller side and constructs the settings
 * from these values. The settings' own checks then drive the size warning and provide the tool
 * mesh, which is moved so the bottom centre of its bounding box sits at the world origin. The
 * returned point is the settings centre point shifted by the Move Base Point vector.
 */
using System;
using Rhino;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;
using Porcupine.Core;
using Porcupine.Core.Settings;

namespace Porcupine.Forming
{
  //--------------------------------------
  public class FabSettings_GH : GH_Component
  {
    //default component constructor
    public FabSettings_GH()
      : base("FabSettings_GH", "settgins",
             "Component with default or user-set settings for fabrication purpose",
             "Porcupine", "Forming")
    {
    }
    //--------
    // Component INputs
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddBooleanParameter("IfManual", "BOOL", "If manualk setting. False => default settings", GH_ParamAccess.item, false);
      pManager.AddPointParameter("Center Point", "PT", "Center Point of material", GH_ParamAccess.item, new Point3d(1319.6, -580.9, 570.6));
      // This is the only input without a default, so a tool number must be supplied.
      pManager.AddIntegerParameter("Tool", "TOOL", "Selected tool\nTool 0: 6.0 mm\nTool 1: 10.2 mm\nTool 2: 13.3 mm\nTool 3: 16.8 mm\nTool 4: 24.4 mm", GH_ParamAccess.item);
      pManager.AddGeometryParameter("Geometry", "GEO", "Geometry", GH_ParamAccess.item);
      // Read as text in SolveInstance, e.g. "600x400", "600/400" or one whole number.
      pManager.AddGenericParameter("Size", "SIZE", "Your metal sheet size", GH_ParamAccess.item);
      pManager.AddNumberParameter("Offest", "OFF", "Tool offset before each tree branch in the data tree", GH_ParamAccess.item, 100);
      pManager.AddBooleanParameter("Tool_Axis_Offset", "T_OFF", "automatic tool axis offset component", GH_ParamAccess.item, false);
      pManager.AddVectorParameter("Move Base Point", "M_PT", "Move point", GH_ParamAccess.item, new Vector3d(0, 0, 0));
      //---------
    }

    //---------
    //Component OUTPUTS
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Settings", "SETT", "Fabrication Settings", GH_ParamAccess.item);
      pManager.AddMeshParameter("Mesh Tool", "TOOL", "Tool", GH_ParamAccess.item);
      pManager.AddPointParameter("Point", "PT", "Geometry center point", GH_ParamAccess.item);
    }

    //----
    //hide or show component
    public override GH_Exposure Exposure
    {
      get { return GH_Exposure.secondary; }
    }
    // CHANGE COLOR OF COMPONENT
    public override void CreateAttributes() // Changes Component color
    {
      m_attributes = new DALDELORComponentColor(this);
    }
    //
    //--------------------
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      int tool = 0;
      Point3d center_point = new Point3d(1319.6, -580.9, 570.6);
      bool default_manual = false;
      GeometryBase bakingGeo = null;
      string sizeText = null;
      double offset = 0;
      Point3d presetPoint = Point3d.Unset;
      bool toolOffset = false;
      Vector3d baseMove = Vector3d.Unset;

      // Any missing input ends the solve before anything is built.
      if (!DA.GetData(0, ref default_manual)) { return; }
      if (!DA.GetData(1, ref center_point)) { return; }
      if (!DA.GetData(2, ref tool)) { return; }
      if (!DA.GetData(3, ref bakingGeo)) { return; }
      if (!DA.GetData(4, ref sizeText)) { return; }
      if (!DA.GetData(5, ref offset)) { return; }
      if (!DA.GetData(6, ref toolOffset)) { return; }
      if (!DA.GetData(7, ref baseMove)) { return; }

      // Only tools 0 to 4 are allowed.
      if (tool < 0 || tool > 4)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "You only have 4 tools to select");
        return;
      }
      string containerForSizeText = null;
      // Only the replacement for the last separator character found in the text is applied, e.g.
      // "600x400" becomes "600 400", while a space leaves the text unchanged.
      for (int i = 0; i < sizeText.Length; i++)
      {
        if (sizeText[i] == 'x')
        {
          containerForSizeText = sizeText.Replace("x", " ");
        }
        else if (sizeText[i] == '/')
        {
          containerForSizeText = sizeText.Replace("/", " ");
        }
        else if (sizeText[i] == ' ')
        {
          containerForSizeText = sizeText.Replace(" ", " ");
        }
      }
      // Text with no separator, including an empty string, is split as it is and gives one part.
      if (containerForSizeText == null) { containerForSizeText = sizeText; }
      string[] sizeForPars = containerForSizeText.Split(' ');
      int x = 0;
      int y = 0;
      int size_min = 0;
      // With two parts the smaller side is kept, e.g. "600x400" gives 400; if parsing fails,
      // size_min stays 0 without an error.
      if (sizeForPars.Length == 2)
      {
        if (int.TryParse(sizeForPars[0], out x) && int.TryParse(sizeForPars[1], out y))
        {
          size_min = Math.Min(x, y);
        }
      }
      else if (sizeForPars.Length == 1)
      {
        if (int.TryParse(sizeForPars[0], out x))
        {
          size_min = x;
        }
      }
      else
      {
        // Three or more parts, such as "600 x 400", stop the solve with an error.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The value should be text in format f.e 600x400 or 600/400 or int value that represents smaller side of your sheet");
        return;
      }
      DALDELOR_Settings settingsForFab = new DALDELOR_Settings(default_manual, center_point, tool, bakingGeo, size_min, offset, toolOffset);

      //check max size
      bool isTooBig = settingsForFab.SizeCalculation(bakingGeo, size_min);
      if (isTooBig)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Your geometry is too big,forget all that stuff, find a rich girl and marry her " + sizeText);
      }
      if (offset > 200)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "don't ovedro with the offset");
      }
      else if (offset < 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "offset must be grater than 0");
      }
      Mesh toolMesh = settingsForFab.Display(tool);
      //Lets move tool mesh to offset
      Vector3d direction = Vector3d.ZAxis;
      // The first move takes the bounding-box centre to the origin; adding half the box height
      // then lifts it so the bottom centre sits at the origin, e.g. centre (5, 5, 10) and height 4
      // give a move of (−5, −5, −8).
      Vector3d editDistance = new Point3d(0, 0, 0) - toolMesh.GetBoundingBox(false).Center;
      double zMove = (toolMesh.GetBoundingBox(false).GetEdges()[11].Length) / 2;
      direction = direction * zMove;
      editDistance += direction;
      var translate = Transform.Translation(editDistance);
      toolMesh.Transform(translate);
      //lets move center point to offset
      presetPoint = settingsForFab.centerPoint;
      // Only this local copy is shifted, so the settings object is output with its centre point
      // unchanged.
      presetPoint += baseMove;

      DA.SetData(0, settingsForFab);
      DA.SetData(1, toolMesh);
      DA.SetData(2, presetPoint);
    }//---------------
    //-----------
    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return Properties.Resources.settings_form;
      }
    }
    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("427114FF-53D1-43F0-A420-8E40194A89E9"); }
    }
    //---------
  }
  //-------------
  //end of component
};
