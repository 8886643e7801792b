/*
 * Turns a fabrication settings object into one text report for the user. It reads the sheet limit,
 * the geometry size text and the tool number from the settings. It asks the settings for the
 * tool's fi value and outputs the fixed robot model name together with these values as a numbered
 * multi-line string.
 */
using System;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Porcupine.Core;
using Porcupine.Core.Settings;

namespace Porcupine.Forming
{
  public class DALDELOR_UserInfo : GH_Component
  {
    //------------------------
    //conctructor
    public DALDELOR_UserInfo()
      : base("DALDELOR_UserInfo", "info",
        "Component that collects all fabrication informations in one place, check before working with robot",
        "Porcupine", "Forming")
    {
    }
    //hide or show component
    public override GH_Exposure Exposure
    {
      get { return GH_Exposure.quarternary; }
    }
    //------------------
    //Solving components
    // CHANGE COLOR OF COMPONENT
    public override void CreateAttributes() // Changes Component color
    {
      m_attributes = new DALDELORComponentColor(this);
    }
    //registering input parameteer for coponent
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      //accepting fabrication settings
      pManager.AddGenericParameter("Settings", "SETT", "fabrication settings", GH_ParamAccess.item);
    }
    //--------
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddTextParameter("Info", "INFO", "Fab info - check before bending", GH_ParamAccess.item);
    }//-------
    //--------------
    //actual component solving AKA METHOD
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      DALDELOR_Settings settings = null;
      // Without settings the component stops and outputs nothing.
      if (!DA.GetData(0, ref settings)) { return; }

      // The value printed as the given sheet size comes from settings.limit, while
      // settings.GeometrySize is printed as the minimal material size.
      string limit = settings.limit.ToString();
      string size = settings.GeometrySize;
      int tool = settings.tool;
      // The tool number is passed back into the same settings object to look up the value printed
      // after "fi=".
      double fiTool = settings.ToolSelection(tool);

      string kuka = "KR60L30/HA";

      string printout = "For this fabrication technique you need Big Kuka: "
                            + kuka +
                            "\n1)Minimal material size for this fabrication is:"
                                + size +
                            "\n2)Your given material shee size is: "
                                + limit +
                            "\n3)The tool you are using for this forming is the tool number: "
                                + tool.ToString() + " with fi= " + fiTool.ToString();
      // The string is the single text output; it does not change the settings.
      DA.SetData(0, printout);
    }
    //method
    //------------------
    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return Properties.Resources.userInfo3;
      }
    }
    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("CB9A7073-4661-41AA-8A71-697F777FC265"); }
    }
  }
}
