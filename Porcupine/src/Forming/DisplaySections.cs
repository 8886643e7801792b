/*
 * Colours curve sections by branch and draws them in the Rhino viewport, with no data outputs.
 * SolveInstance collects every item that converts to a curve, keeping its original branch path. It
 * then turns each branch index into a hue through Tools.Remap and stores curves, colours and line
 * thickness in public fields. DrawViewportWires reads those fields on each redraw, so the fields
 * carry state from the last solve to the display.
 */
using System;
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Porcupine.Core;
using Porcupine.Core.Settings;
using Porcupine.Core.Utils;

namespace Porcupine.Forming
{
  public class DisplaySections : GH_Component
  {
    /// <summary>
    /// Written by SolveInstance and read by DrawViewportWires; branches keep the input paths.
    /// </summary>
    public DataTree<Curve> colorCurves;
    public int thickness;
    /// <summary>
    /// One colour per branch, stored under path {i} by branch index rather than by the curve paths.
    /// </summary>
    public DataTree<System.Drawing.Color> colors;

    public DisplaySections()
      : base("DisplaySections", "DisplaySec", "Component that color sections based on geometry division, for multi dimensional bedning", "Porcupine", "Forming")
    {
    }
    //hide or show component
    public override GH_Exposure Exposure
    {
      get { return GH_Exposure.quarternary; }
    }
    // CHANGE COLOR OF COMPONENT
    public override void CreateAttributes() // Changes Component color
    {
      m_attributes = new DALDELORComponentColor(this);
    }
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Curve sections", "CRV", "Curve Sections in given data structure", GH_ParamAccess.tree);
    }
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
    }
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_Structure<IGH_Goo> sections = new GH_Structure<IGH_Goo>();
      // The return value is not checked; an empty tree gives no branches, so nothing is drawn.
      DA.GetDataTree(0, out sections);




      DataTree<Curve> sectionCurves = new DataTree<Curve>();

      //paths and its content
      for (int i = 0; i < sections.Branches.Count; i++)
      {
        var Blist = sections.Branches[i];
        GH_Path Bpath = sections.Paths[i];
        {
          foreach (var item in Blist)
          {
            GH_Curve crvTemp = new GH_Curve();
            // Each item is converted to a curve through the primary cast only; an item that is not
            // a curve is skipped.
            if (!GH_Convert.ToGHCurve_Primary(item, ref crvTemp)) { continue; }
            Curve crv = crvTemp.Value;
            sectionCurves.Add(crv, Bpath);

          }
        }
      }

      //move on COLOR IMPLEMENTATION
      List<double> listOfColors = new List<double>();
      // Each colour list entry is just the branch index 0, 1, 2, …, one per curve branch.
      for (int i = 0; i < sectionCurves.BranchCount; i++)
      {
        listOfColors.Add(i);
      }
      List<double> tempRemap = new List<double>();
      Interval defined = new Interval(0.1, 0.9);

      // Branch indices are remapped into 0.1–0.9 so each branch gets its own hue inside that
      // range.
      Tools.Remap(listOfColors, defined, ref tempRemap);
      DataTree<System.Drawing.Color> colorsTree = new DataTree<System.Drawing.Color>();


      for (int i = 0; i < listOfColors.Count; i++)
      {
        GH_Path tempPath = new GH_Path(i);
        //remapped color from HUE difference 
        ColorHSL colorHNew = new ColorHSL(1, tempRemap[i], 1, 0.5);
        System.Drawing.Color color = colorHNew;
        colorsTree.Add(color, tempPath);
      }
      colors = colorsTree;
      colorCurves = sectionCurves;
      thickness = 2;
    }//--------------------------------------------------

    //------------------------------------------------
    public override void DrawViewportWires(IGH_PreviewArgs args)
    {
      base.DrawViewportWires(args);
      // Colours are looked up by path {i} and curves by branch index i, so curve branch i is drawn
      // in the colour made for index i whatever its real path is.
      for (int i = 0; i < colors.BranchCount; i++)
      {
        GH_Path path = new GH_Path(i);
        if (colors.ItemExists(path, 0))
        {
          foreach (var curve in colorCurves.Branch(i))
          {
            args.Display.DrawCurve(curve, colors[path, 0], thickness);
          }
        }
      }
    }
    //-------------------------
    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return Properties.Resources.form_viz;
      }
    }
    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("44CB74A7-866A-452E-81F0-21D0282D8850"); }
    }
    //------------------------------------------------
  }
}
