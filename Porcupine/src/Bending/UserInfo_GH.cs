/*
 * Builds a multi-line text summary from a RodSettings object, to be checked before running the
 * robot. The summary gives the material length, the first pull-out length, the tool number and
 * diameters, and the number of bends. Values are read straight from the settings fields and from
 * ToolSelection, with lengths rounded, and joined into one string. No calculation runs here, so
 * the component relies on settings whose bend calculation has already run upstream, as FabSettings
 * does before output.
 */
using Grasshopper.Kernel;
using Porcupine.Properties;
using System;
using System.Collections.Generic;
using Porcupine.Core;

namespace Porcupine.Bending
{
    public class UserInfo_GH : GH_Component
    {
        public UserInfo_GH()
          : base("UserInfo", "info",
                "Component that collects all fabrication informations in one place, check before working with robot",
                "Porcupine", "Bending")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Expects the RodSettings object produced by FabSettings, passed through a generic
            // parameter.
            pManager.AddGenericParameter("Settings", "SETT", "fabrication settings", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Info", "INFO", "Fab info - check before bending", GH_ParamAccess.item);
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quinary; }
        }
        public override void CreateAttributes()
        {
            m_attributes = new ComponentColor(this);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // default variables
            RodSettings settings = null;

            // get data
            if (!DA.GetData(0, ref settings)) return;

            // Lengths are rounded to one decimal place before formatting, so 1234.56 becomes
            // 1234.6.
            string rod_material = Math.Round(settings.rod_length, 1).ToString();
            string rod_first_material = (Math.Round(settings.first_line.Length, 1) + 125).ToString();
            string tool = settings.tools.ToString();
            (int,int) tool_Diam_Rotula = settings.ToolSelection(settings.tools);
            // The bend count is the number of entries in slideOut.
            string amount_Bend = settings.slideOut.Count.ToString();

            // kuka type
            string kuka_type = "KR60L30/HA";

            string info = $"For this task you need Big Kuka: {kuka_type}" +
                 $"\n1) For this rod you need: {rod_material} mm of material" +
                 $"\n2) Pull the rod out for {rod_first_material} mm of material" +
                 $"\n3) The tool you are using is tool number: {tool} with measurements: {tool_Diam_Rotula.Item1}|{tool_Diam_Rotula.Item2}" +
                 $"\n4) Amount of bends is: {amount_Bend}";

            // The whole summary goes out as a single text item.
            DA.SetData(0, info);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.userInfo3;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("849D8B36-EBF9-4A92-8176-0F875B78B436"); }
        }
    }



}
