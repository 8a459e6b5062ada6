/*
 * Collects borehole sounding diagrams and renders them, together with a surrounding grid, header
 * texts and grain-size curves, through the renderer of a DrawingInterface. AddGeoImage reads
 * columns from the info and meterings DataTables into GeoImageParameters and builds a GeoImage
 * from them. Along the way it widens the shared height and pole-count ranges. The grid, header and
 * grain methods later derive their bounds and positions from those ranges, from the three scale
 * factors and from scaleVector and drawPoint. Scales should be set before images are added,
 * because each image takes a snapshot of them. drawPoint must be set before DrawGeoImages, because
 * that method scales, rotates and moves each stored image by it before drawing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GARNOTRO.Base.Drawing;
using GARNOTRO.Base.Drawing.Entity;
using System.Globalization;
using System.Collections;
using System.Windows.Forms;

namespace Cyvovo.Beldalio.SolteVel.Common
{
  public partial class GeoImageHandler
  {
      /// <summary>
      /// Spacing between diagram groups before scaleVector.X is applied; with the constructor's
      /// default X of 2.0, offsetXperGeoImage becomes 500. Half of this value, 125, is also the
      /// side margin the grid keeps around the outermost pole-count positions.
      /// </summary>
      private const double offsetXperGeoImageUnscaled = 250.0;
      private const double pointDiagramsCoordinatesHeaderDistance = 1.0;
      private const double coordinatesHeaderDistance = 5.0;
      private const double coordinatesHeaderRowSpace = 0.5;
      private const double grainityOffset = -70.0;//35 - 15 mm 
      private const double grainityDistance = 70.0;//35+the in mm
      private const double grainityToLeftFromCenter = 66.0;//distance from the start of the grainity data to the relative position of center of drill hole
      private const double grainityTextSize = 2.5;//text size in mm in picture
      /// <summary>
      /// Inside one compressed row of five samples, label n (n from 1 to 4) starts n*25 + 15 to the
      /// right of the block. Its underline begins 5 to the right of the label start (20 for the
      /// first label) and is 15 long.
      /// </summary>
      private const double grainityTextOffsetPerSample = 25.0;
      private const double grainityLineDistanceFromFirstText = 20.0;
      private const double grainityLineDistanceFromText = 5.0;
      private const double grainityTextOffsetFromFirstText = 15.0;
      private const double grainityLineLenght = 15.0;
      /// <summary>
      /// Description tags for header and grain components; DrawHeaders puts components tagged with
      /// descHeaderScale on the grid layer.
      /// </summary>
      private const string descHeaderCoordinates = "HeaderCoordinates";
      private const string descHeaderScale = "HeaderScale";
      private const string layerGrid = "G01761";
      private const string descGrainity = "Grainity";

      private DrawingInterface di;
      private RenderSettings rs;
      /// <summary>
      /// Base scale multiplied into every component (default (2, 0.1, 2)) and the offset added
      /// after scaling; the diagram, grid, header and grain paths all read these two fields.
      /// </summary>
      private LanvoVioNet.Point3d scaleVector;
      private LanvoVioNet.Point3d drawPoint;
      private double offsetXperGeoImage;
      private GeoImage.Axis depthAxisMode;
      private List<GeoImage> geoImages;
      /// <summary>
      /// Stored as 100 divided by the percentage given to SetScales, so 1.0 means 100 %; the
      /// GetHumanReadable methods turn them back into percentages.
      /// </summary>
      private double XPositionScale = 1.0, HeightScale = 1.0, WidthScale = 1.0;
      public Dictionary<string, string> soilTypeToSymbolMapping = new Dictionary<string, string>();
      NpSOptionsDs npsods;
      SoundingsDiagramType diagramType;
      /// <summary>
      /// Switches AddGeoImage between two ruler and end-type formulas. SetScales sets it to 0.2 for
      /// map, profile, editor-default and cross-section diagrams and otherwise leaves it unchanged.
      /// </summary>
      double RulerDistanceFactorSpecial = 1;
      LanvoVioNet.Line lineDiagramsSectionLine;
      /// <summary>
      /// Elevation range over the added soundings; GetLineFromMaxToMinScaleHeight rounds the grid's
      /// top and bottom outward from it.
      /// </summary>
      double maxHeight = 0, minHeight = 0;
      /// <summary>
      /// Reference value for the pipe-drawing thresholds in AddGeoImage: 500/125 = 4, 500/62.5 = 8
      /// and 500/6.25 = 80.
      /// </summary>
      private double drawPipeScale500Value = 500;
      /// <summary>
      /// Leftmost and rightmost pole-count positions seen so far. Both start at 0, so the range
      /// includes 0, and Clear does not reset them.
      /// </summary>
      double minPoleCount = 0, maxPoleCount = 0;
      /// <summary>
      /// Section length from the last grid call; when nonzero, the grid spans 0 to geometryLength *
      /// XPositionScale instead of the pole-count range.
      /// </summary>
      double geometryLength = 0;
      public double? StationNumber = null;
      double gridTopHeaderRowSpace = 0.8;
      double profileDiagramsCornerY;

      Globals g;
    
      //pääkonstruktori
    public GeoImageHandler(DrawingInterface di, RenderSettings rs, Dictionary<string, string> SoilTypeToSymbolMapping)
    {
      this.di = di;
      this.rs = rs;
      this.soilTypeToSymbolMapping = SoilTypeToSymbolMapping;
      // Set on rs before any GetCopy call, so every copy taken later for grid lines or components
      // carries Z as elevation.
      this.rs.UseZForElevation = true;
      this.geoImages = new List<GeoImage>();
      diagramType = SoundingsDiagramType.Point;
      // Default base scale; with X = 2.0 the per-group offset becomes 250 * 2 = 500.
      scaleVector = new LanvoVioNet.Point3d(2.0, 0.1, 2.0);
      offsetXperGeoImage = offsetXperGeoImageUnscaled * scaleVector.X;
      npsods = new NpSOptionsDs();
      // One row is added to each options table because later code reads Diagram[0], Section[0] and
      // Map[0]; a set assigned through DrawOptions needs those rows too.
      npsods.Diagram.AddDiagramRow(true, true, true, false, 0, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, 0, true);
      npsods.Section.AddSectionRow(1, true, 1.0, true, 1.0, true, true, true, new DateTime(), new DateTime(), false, true);
      npsods.Map.AddMapRow(1000, 1, true, true, true, true, 1, true, true, true, true, true, true);
    }


      /// <summary>
      /// Main method. Adds a diagram with the given parameters to the handler. The diagram can be drawn with DrawGeoImages.
      /// </summary>
      /// <param name="meteringsTable"></param>
      /// <param name="p"></param>
      /// <returns></returns>
    private bool AddGeoImage(DataTable meteringsTable, GeoImageParameters p)
    {
        //height attribute must be set.

        if (NpConverter.Eq(p.Depth, -9999.0) || NpConverter.Eq(p.Depth, 9999.0))
            return false;

        //read parameters:
        GeoImage gi = new GeoImage(p, meteringsTable.TableName);
        // Interpretation soundings are never stored as diagrams of their own; false tells the
        // caller nothing was added.
        if (gi.DrillingType == GeoImage.DrillingTypes.Interpretation)
            return false;
        
        // Copies the current axis mode; later changes reach stored images through the
        // DepthAxisMode setter.
        gi.DepthAxis = depthAxisMode;

        // Chooses a bare hole base without soil columns. With DrawPipe 0 this happens when
        // XPositionScale is below 4 for cross-section, line and polyline diagrams, below 8 for
        // profiles and below 80 for point diagrams; the 0.00001 keeps exact boundary values out.
        // With DrawPipe 2 it happens for those five types at any scale. Map, sheet and
        // editor-default diagrams always get the full base.
        if ((npsods.Diagram[0].DrawPipe == 0 && (
            (XPositionScale < drawPipeScale500Value / 125.0 - 0.00001 && diagramType == SoundingsDiagramType.CrossSection) ||
            (XPositionScale < drawPipeScale500Value / 125.0 - 0.00001 && diagramType == SoundingsDiagramType.Line) ||
            (XPositionScale < drawPipeScale500Value / 6.25 - 0.00001 && diagramType == SoundingsDiagramType.Point) ||
            (XPositionScale < drawPipeScale500Value / 125.0 - 0.00001 && diagramType == SoundingsDiagramType.PolyLine) ||
            (XPositionScale < drawPipeScale500Value / 62.5 - 0.00001 && diagramType == SoundingsDiagramType.Profile))) ||
            (npsods.Diagram[0].DrawPipe == 2 && (
            diagramType == SoundingsDiagramType.CrossSection ||
            diagramType == SoundingsDiagramType.Line || 
            diagramType == SoundingsDiagramType.Point || 
            diagramType == SoundingsDiagramType.PolyLine || 
            diagramType == SoundingsDiagramType.Profile)))
        {
            gi.AddDrillHoleBaseWithZeroBoreHole();
        }
        else
        {
            // Soil types receive HeightScale / WidthScale as their aspect ratio, for example 0.5 /
            // 1.0 = 0.5.
            gi.AddDrillHoleBase();
            gi.AddSoilTypesToDrillHole(meteringsTable, HeightScale / WidthScale);
        }
        if (npsods.Diagram[0].InterpretatedSoilTypes && gi.DrillingType != GeoImage.DrillingTypes.Interpretation)
            gi.AddInterpretation(p.InterpretationMeterings);

        // A ground-water surface is added if any of the line, date or value options is on; the
        // three flags then choose which parts appear.
        if (npsods.Diagram[0].GWLine || npsods.Diagram[0].GWDate || npsods.Diagram[0].GWValue)
            gi.AddGroundWaterSurface(npsods.Diagram[0].GWLine, npsods.Diagram[0].GWDate, npsods.Diagram[0].GWValue);
        // With the special factor 0.2 the ruler position reduces to 1/(5W) * H * 0.2 * 25 = H/W,
        // so H 0.5 and W 1.0 give 0.5. With factor 1.0 the plain HeightScale is used.
        if (!NpConverter.Eq(RulerDistanceFactorSpecial, 1.0))
            gi.SetRulerPosition(1 / (5.0 * WidthScale) * HeightScale * RulerDistanceFactorSpecial * 25.0);//grainityTextOffsetPerSample
        else
            gi.SetRulerPosition(HeightScale);
        if (npsods.Diagram[0].SoundingsScales)
            gi.AddRuler();

        // && binds tighter than ||. B-length text is added for line and polyline diagrams with
        // distance text type 1, or for profiles with left-right text on.
        if ((diagramType == SoundingsDiagramType.Line || diagramType == SoundingsDiagramType.PolyLine) &&
            npsods.Section[0].DistanceTextType == 1 ||
            diagramType == SoundingsDiagramType.Profile && npsods.Diagram[0].LeftRightText)
            gi.AddBLength();
        // Cross-section style distance text applies to line and polyline diagrams with distance
        // text type 3, or to cross sections with distance text on. Both B-length branches can
        // apply to the same image.
        if ((diagramType == SoundingsDiagramType.Line || diagramType == SoundingsDiagramType.PolyLine) &&
            npsods.Section[0].DistanceTextType == 3 || 
            diagramType == SoundingsDiagramType.CrossSection && npsods.Diagram[0].DistanceText)
            gi.AddBLengthCrossSection();

        if (npsods.Diagram[0].YearText)
            gi.AddYearText();

        if (npsods.Diagram[0].GroudLevel)
        {
            // Ground-water and perched-water soundings pass true to AddHeightText; all other types
            // pass false.
            if (gi.DrillingType == GeoImage.DrillingTypes.GroundWater ||
                gi.DrillingType == GeoImage.DrillingTypes.PerchedWater)
                gi.AddHeightText(true);
            else
                gi.AddHeightText(false);
        }
        if (npsods.Diagram[0].TerminationLevel)
            gi.AddTerminationLevel();
        // Meterings are added after the base, ruler and level texts; the remark texts that follow
        // read the same table.
        gi.AddMeterings(meteringsTable);
        if (npsods.Diagram[0].RemarkText)
            gi.AddRemarkTexts(meteringsTable);
        // The end type uses the same special-factor switch as the ruler: (H/W, 1.0) against (H,
        // W).
        if (!NpConverter.Eq(RulerDistanceFactorSpecial, 1.0))
            gi.AddEndType(p.EndType, HeightScale / WidthScale, 1.0);
        else
            gi.AddEndType(p.EndType, HeightScale, WidthScale);
        if (npsods.Diagram[0].Identifications && p.PointId != "")
            gi.AddPointId(HeightScale);
        if (gi.DrillingType == GeoImage.DrillingTypes.CoreDrilling)
            gi.AddCoreDrillingDirectionTexts(HeightScale);
        // Tracks the pole-count span used for the grid width; for example, positions 30, -10 and
        // 55 leave minPoleCount at -10 and maxPoleCount at 55.
        if (!NpConverter.Eq(p.PoleCountPosition, -9999.0) || !NpConverter.Eq(p.PoleCountPosition, 0.0))
        {
            if (p.PoleCountPosition < minPoleCount)
                minPoleCount = p.PoleCountPosition;
            if (p.PoleCountPosition > maxPoleCount)
                maxPoleCount = p.PoleCountPosition;

            // Station numbers appear on cross sections only when neither distance text nor
            // coordinates will be drawn in the header.
            if (diagramType == SoundingsDiagramType.CrossSection && !npsods.Diagram[0].DistanceText && !npsods.Diagram[0].Coordinates)
                gi.AddStationNumber();
        }
        if (gi.DrillingType == GeoImage.DrillingTypes.TrialPit)
            gi.DrawTrialPitDataTexts(HeightScale);
        // An image with no components is discarded and reported as false. The first stored image
        // resets maxHeight and minHeight to its own range, dropping anything widened earlier by
        // soundings that were rejected before it. Later images only widen the range.
        if (gi.GetComponents().Count > 0)
        {
            if (geoImages.Count == 0)
            {
                maxHeight = p.Height;
                SetMinHeight(p.Height, p.Depth, p.DrillingDirection, true);
            }
            geoImages.Add(gi);
        }
        else
        {
            return false;
        }
        return true;
    }

      /// <summary>
      /// Adds a diagram with the given parameters to the handler. Height is read pretty low. 
      /// </summary>
      /// <param name="meteringsTable"></param>
      /// <param name="infoTable"></param>
      /// <returns></returns>
    public bool AddGeoImage(DataTable meteringsTable, DataTable infoTable, DataTable interpretationMeterings, List<KeyValuePair<int, DataTable>> grainityMeterings,
        double x, double y, double z, double poleCountPosition, double distanceFromCrossSectionLine)
    {
        // Builds a SoundingsRow from the first info row. The table needs at least one row with
        // projekti and snr columns, and a non-numeric snr makes Int64.Parse throw out of this
        // method.
        SoundingsRow sr = new SoundingsRow(Mining.SoundingsSymId(infoTable.TableName));
        sr.Project = infoTable.Rows[0]["projekti"].ToString();
        sr.Snr = Int64.Parse(infoTable.Rows[0]["snr"].ToString());
        sr.SoundingsTable = infoTable.TableName;
        sr.MeteringsTable = meteringsTable.TableName;
        sr.X = x;
        sr.Y = y;
        sr.Z = z;
        // Alength carries the pole-count position and Blength the distance from the section line;
        // the next overload reads them back from these fields.
        sr.Alength = poleCountPosition;
        sr.Blength = distanceFromCrossSectionLine;
        return AddGeoImage(meteringsTable, infoTable, interpretationMeterings, grainityMeterings, sr);
    }




      /// <summary>
      /// Main support method for adding of geoimage row to the handler. Makes the parameters out of given row and tables
      /// and calls the main AddGeoImage method with parameters.
      /// </summary>
      /// <param name="meteringsTable"></param>
      /// <param name="infoTable"></param>
      /// <param name="sr"></param>
      /// <returns></returns>
    public bool AddGeoImage(DataTable meteringsTable, DataTable infoTable, DataTable interpretationMeterings, 
        List<KeyValuePair<int, DataTable>> grainityMeterings, SoundingsRow sr)
    {
        GeoImageParameters p = new GeoImageParameters();
        // The drilling type comes from the meterings table name and decides the depth fallback,
        // the trial-pit data and the core-drilling sign below.
        GeoImage.DrillingTypes dt = GeoImage.TranslateToDrillingType(meteringsTable.TableName);

        p.Srow = sr;
        // Returns the start-hole depth and may write a start soil type into p through ref.
        p.StartHole = Mining.GetStartHoleDepthAndPossibleStartSoilType(meteringsTable, ref p.StartSoilType);
       
        p.Height = sr.Z;
        // Snapshot of the current scales; scales changed after this call do not reach images
        // already added.
        p.InitialScales = new ScalePacket(0.1, WidthScale, XPositionScale, HeightScale);
        p.DiagramType = diagramType;
        p.SoilTypeToSymbolMapping = this.soilTypeToSymbolMapping;

        if (interpretationMeterings != null)
            p.InterpretationMeterings = interpretationMeterings;

        if (grainityMeterings != null)
            p.GrainityMeterings = grainityMeterings;
        
        // Each optional column is read in its own try block, so a failure on one column leaves
        // only that field unset while the rest still load.
        try
        {
            if (infoTable.Columns.Contains("PTUNNUS"))
                p.PointId = infoTable.Rows[0]["PTUNNUS"].ToString();
        }
        catch { } 
        try 
        {
            if (infoTable.Columns.Contains("PORAUSSUUNTA"))
                p.DrillingDirection = NpConverter.StringToDouble(infoTable.Rows[0]["PORAUSSUUNTA"].ToString(), true);
        }
        catch { }
        try
        {
            if (infoTable.Columns.Contains("KARTTASUUNTA"))
                p.MapDirection = NpConverter.StringToDouble(infoTable.Rows[0]["KARTTASUUNTA"].ToString(), true);
        }
        catch { }
        try
        {
            if (infoTable.Columns.Contains("KALLIOPINTA"))
                p.RockSurface = NpConverter.StringToDouble(infoTable.Rows[0]["KALLIOPINTA"].ToString(), true);
        }
        catch { }
        try
        {
            if (infoTable.Columns.Contains("POHJAVPINTA"))
                p.GroundWaterSurface = NpConverter.StringToDouble(infoTable.Rows[0]["POHJAVPINTA"].ToString(), true);
        }
        catch { }
        try
        {
            if (infoTable.Columns.Contains("TUTKPVM"))
            {
                // The date is taken only when the cell already holds a DateTime; strings are not
                // parsed.
                if (infoTable.Rows[0]["TUTKPVM"] is DateTime)
                    p.InspectionDate = (DateTime)infoTable.Rows[0]["TUTKPVM"];
            }
        }
        catch { }
        try
        {
            // The start type comes from the first meterings row, and only when that table has
            // rows.
            if (meteringsTable.Columns.Contains("MAALAJI") && meteringsTable.Rows.Count > 0)
            {
                string stryp = meteringsTable.Rows[0]["MAALAJI"].ToString();
                p.StartType = Mining.GetStartType(stryp);
            }
        }
        catch { }
        try
        {
            if (infoTable.Columns.Contains("PAATTYMISTAPA"))
            {
                string strpt = infoTable.Rows[0]["PAATTYMISTAPA"].ToString();
                p.EndType = Mining.GetEndType(strpt);
            }
        }
        catch { }
        //nämä ovat pakollisia
        try
        {
            if (infoTable.Columns.Contains("PUTKENYLAPKORKO"))
                p.PipeTop = NpConverter.StringToDouble(infoTable.Rows[0]["PUTKENYLAPKORKO"].ToString(), true);
        }
        catch { }
        try
        {
            if (infoTable.Columns.Contains("SIIVILAOSANPIT"))
                p.PipeIntakeLength = NpConverter.StringToDouble(infoTable.Rows[0]["SIIVILAOSANPIT"].ToString(), true);
        }
        catch { }
        try
        {
            // Unlike the other fields, WorkNumber falls back to an empty string on an exception;
            // AddReturnHeaderCoordinatesFields checks for that value before drawing a work-number
            // text.
            if (infoTable.Columns.Contains("LAHDETYO"))
                p.WorkNumber = infoTable.Rows[0]["LAHDETYO"].ToString();
        }
        catch { p.WorkNumber = ""; }

        // Depth falls back in steps. The end-depth column is used first. Only if reading it throws
        // does depth become ground level minus pipe-bottom elevation (Z 12.0 and pipe bottom 4.5
        // give 7.5). For trial pits and samples, that value is then replaced by the deepest
        // meterings row.
        try
        {
            p.Depth = NpConverter.StringToDouble(infoTable.Rows[0]["PAATTYMISSYV"].ToString(), true);
        }
        catch
        {
            try
            {
                if (infoTable.Columns.Contains("PUTKENALAPKORKO"))
                    p.Depth = sr.Z - NpConverter.StringToDouble(infoTable.Rows[0]["PUTKENALAPKORKO"].ToString(), true);
            }
            catch
            {
            }
            try
            {
                if (dt == GeoImage.DrillingTypes.TrialPit || 
                    dt == GeoImage.DrillingTypes.UndisturbedSample || 
                    dt == GeoImage.DrillingTypes.DisturbedSample) //Kaivuilla max syvyys lasketaan maalajirivien syvyyksien perusteella.
                    p.Depth = Mining.GetMaxDepth(meteringsTable);
            }
            catch
            {
            }
        }
        // Trial pits keep both tables in a data packet, which DrawTrialPitDataTexts uses later.
        if (dt == GeoImage.DrillingTypes.TrialPit)
            p.TrialPitDataPacket = new TrialPitDataPacket(infoTable, meteringsTable);
        // Widens the handler's height range before the image is built, so soundings later rejected
        // by the private AddGeoImage still affect maxHeight and minHeight.
        SetHeightsIfBroader(sr.Z, p.Depth, p.DrillingDirection);
        // The image is built at local x 0 with only its ground elevation; DrawGeoImages applies
        // the horizontal placement.
        p.InsertionPoint = new LanvoVioNet.Point3d(0, 0, sr.Z);

        p.PoleCountPosition = sr.Alength;
        p.DistanceFromCrossSectionLine = sr.Blength;
        p.StationNumber = StationNumber;
        // Core drillings are placed on the opposite side of the section line by negating the
        // distance.
        if (dt == GeoImage.DrillingTypes.CoreDrilling)
        {
            p.DistanceFromCrossSectionLine = -sr.Blength;
        }
        p.npsods = npsods;

        return AddGeoImage(meteringsTable, p);
    }

      /// <summary>
      /// Sets max height and min height
      /// </summary>
      /// <param name="height"></param>
      /// <param name="depth"></param>
      /// <param name="drillingDirection"></param>
    private void SetHeightsIfBroader(double height, double depth, double drillingDirection)
    {
        // minHeight only moves down and maxHeight only up. For example, range 2.0..10.0 plus a
        // sounding at 12.0 with depth 15.0 becomes -3.0..12.0.
        SetMinHeight(height, depth, drillingDirection, false);
        if (height > maxHeight)
            maxHeight = height;
    }
    

      /// <summary>
      /// Sets minimum height with given parameters.
      /// </summary>
      /// <param name="height"></param>
      /// <param name="depth"></param>
      /// <param name="drillingDirection"></param>
      /// <param name="forceSetAnyway">If true, sets value regardless of current value.</param>
    private void SetMinHeight(double height, double depth, double drillingDirection, bool forceSetAnyway)
    {
        // For inclined holes, the depth vector (0, 0, depth) is rotated by the drilling direction
        // and its Z is subtracted, so a slanted hole ends higher than its length suggests.
        // Vertical holes subtract depth directly, for example 12.0 - 7.5 = 4.5.
        if (!NpConverter.Eq(drillingDirection, 0.0))
        {
            GeoImageTranslator rotator = new GeoImageRotator();
            rotator.SetRotations(drillingDirection, 0.0);
            // forceSetAnyway lets the first stored image replace minHeight even when the old value
            // was lower.
            if (forceSetAnyway || height - rotator.Translate(new LanvoVioNet.Point3d(0, 0, depth)).Z < minHeight)
                minHeight = height - rotator.Translate(new LanvoVioNet.Point3d(0, 0, depth)).Z;
        }
        else
        {
            if (forceSetAnyway || height - depth < minHeight)
                minHeight = height - depth;
        }
    }

      /// <summary>
      /// Draws all geomrenderpairs to di.Renderer.
      /// </summary>
      /// <returns></returns>
    public string DrawGeoImages(string layer)
    {
      // Both scale vectors are computed once for the loop: the total scale uses WidthScale in X,
      // the position-only scale uses XPositionScale.
      LanvoVioNet.Point3d scale = GetTotalScaleVector();
      LanvoVioNet.Point3d posOnlyScale = GetPositionScaleVector();
      // Group index per image, used only for images whose pole-count position is -9999.
      Dictionary<int, int> projSnrToGroup = MapProjectAndSnrToGroups();

      string errors = string.Empty;
      
      for (int i = 0; i < geoImages.Count; i++)
      {
          GeoImage gi = geoImages[i];
          try
          {
              // Scaling comes first, so the later moves by drawPoint and pole-count offsets are
              // not themselves scaled.
              if (scale != null && scale != new LanvoVioNet.Point3d(1.0, 1.0, 1.0))
                  gi.Scale(scale);
              // Rotators pivot at the image's scaled elevation and tilt by the drilling direction,
              // converted from gradians as (100 - d) * π/200: d = 100 gives 0 and d = 0 gives π/2.
              if (gi.Gt is GeoImageRotator)
                  ((GeoImageRotator)gi.Gt).BasePoint = new LanvoVioNet.Point3d(0, gi.Z * scale.Y, 0);
              if (gi.Gt is GeoImageRotator)
                  ((GeoImageRotator)gi.Gt).RotateVectorRadians = new LanvoVioNet.Point3d(  (100.0 - gi.Parameters.DrillingDirection) * Math.PI / 200.0, 0, 0);
              // In line diagrams the hole's tilt and its map direction are projected onto the
              // section plane, replacing the rotation set just above.
              if (this.DiagramType == SoundingsDiagramType.Line)
              {
                  double deltaAlpha = (100.0 - gi.Parameters.DrillingDirection) * Math.PI / 200.0;
                  // Map direction is also in gradians. Subtracting the section line's angle gives
                  // the azimuth relative to the section, then π flips it. For example, map
                  // direction 100 and line angle 0 give 300 * π/200 = 1.5π, plus π = 2.5π, wrapped
                  // to 0.5π.
                  double deltaBeta = (400.0 - gi.Parameters.MapDirection) * Math.PI / 200.0 - lineDiagramsSectionLine.Angle;
                  deltaBeta += Math.PI; //flip local diagram normal so it's facing the drill hole.
                  if (deltaBeta < 0.0)
                      deltaBeta += 2 * Math.PI;
                  if (deltaBeta > 2 * Math.PI)
                      deltaBeta -= 2 * Math.PI;
                  if (deltaBeta > 2 * Math.PI)
                      deltaBeta -= 2 * Math.PI;
                  LanvoVioNet.Point3d alignmentNormalUnitVector = new LanvoVioNet.Point3d(0.0, 1.0, 0.0);
                  
                  CoordinateTranslator coordTrans = new CoordinateTranslator();
                  coordTrans.RotateVectorRadians = new LanvoVioNet.Point3d(deltaAlpha, deltaBeta, 0.0);
                  coordTrans.Translate(alignmentNormalUnitVector);

                  // alpha is the tilt seen in the section plane and beta the remaining turn;
                  // alpha's sign is flipped before use. For drilling direction 100, deltaAlpha is
                  // 0 and both angles come out 0.
                  double alpha = Math.Asin(Math.Cos(deltaBeta) * Math.Sin(deltaAlpha));
            
                  double beta = Math.Asin(1.0 / Math.Cos(alpha) * Math.Sin(deltaAlpha) * Math.Sin(deltaBeta));
                  if (alpha > Math.PI)
                      alpha -= Math.PI;
                  if (beta > Math.PI)
                      beta -= Math.PI;

                  alpha *= -1;
                  if (gi.Gt is GeoImageRotator)
                  {
                      GeoImageRotator grot = (GeoImageRotator)gi.Gt;
                      // The rotator switches to XYZC order with the (alpha, 0, beta) vector, and
                      // texts and blocks receive beta separately so they turn with the hole.
                      grot.RotateOrder = CoordinateTranslator.RotateOrders.XYZC;
                      grot.RotateVectorRadians = new LanvoVioNet.Point3d(alpha, 0.0, beta);
                      gi.Gt = grot;
                  }
                  gi.TextAndBlockRotateAngle = beta;
              }
              // Core drillings apply their own translation before placement.
              if (gi.DrillingType == GeoImage.DrillingTypes.CoreDrilling)
                  gi.Translate();
              // drawPoint moves the image onto the grid corner set by the grid or SetDrawPoint
              // methods.
              if (drawPoint != null)
                  gi.Move(drawPoint);
              // Images without a pole-count position are spread by group; with the default offset
              // of 500, the second distinct project/snr pair lands 500 units to the right of the
              // first.
              if (NpConverter.Eq(gi.PoleCountPosition, -9999.0))
                gi.Move(new LanvoVioNet.Point3d(projSnrToGroup[i] * offsetXperGeoImage, 0.0, 0.0));
              else
              {
                  // The divisor differs per type. Profiles divide by 8 and cross sections by 50,
                  // both using the position-only X scale; other types use the total X scale
                  // undivided. For example, a profile with position 40, XPositionScale 20 and X
                  // scale 0.5 moves 40*20*0.5/8 = 50.
                  if (diagramType == SoundingsDiagramType.Profile)
                      gi.Move(new LanvoVioNet.Point3d(gi.PoleCountPosition*XPositionScale*posOnlyScale.X/8.0, 0.0, 0.0));//Ordinary sounding diagram type drawing
                  else if (diagramType == SoundingsDiagramType.CrossSection)
                      gi.Move(new LanvoVioNet.Point3d(gi.PoleCountPosition * XPositionScale * posOnlyScale.X / 50.0, 0.0, 0.0));//Ordinary sounding diagram type drawing
                  else
                      gi.Move(new LanvoVioNet.Point3d(gi.PoleCountPosition * XPositionScale * scale.X, 0.0, 0.0));//Ordinary sounding diagram type drawing
              }
              // The distance from the section line becomes a Z offset scaled like the pole-count
              // positions; a zero distance skips the move.
              if (!NpConverter.Eq(gi.DistanceFromCrossSectionLine, 0.0))
                  gi.Move(new LanvoVioNet.Point3d(0.0, 0.0, gi.DistanceFromCrossSectionLine * XPositionScale * scale.X));//from cross section line. distance multiplyed by scale to makes sure it's right.
              // With no layer given, each image goes to the layer derived from its drilling type.
              if (layer == null || layer == "")
                  DrawGeoImage(ref gi, Mining.TranslateToLayerString(gi.DrillingType));
              else
                  DrawGeoImage(ref gi, layer);
          }
          catch (Exception ex)
          {
              // A failing image is reported and skipped so the others still draw. The entry starts
              // with a newline and the first two letters of the soundings table name in upper
              // case, and ends with project, snr and invariant-formatted coordinates. An empty
              // result means no image threw.
              SoundingsRow sr = gi.Parameters.Srow;
              errors += "\n" + sr.SoundingsTable.Substring(0, 2).ToUpper() + "-diagrammi jäi pois tai on puutteellinen. Virhe: " + ex.Message + ".\n  Projekti: " + sr.Project + ", snr: " + sr.Snr.ToString() + "(x:" + sr.X.ToString("F3", nfi) + ", y:" + sr.Y.ToString("F3", nfi) + ", z:" + sr.Z.ToString("F3", nfi) + ")";
          }
      }

      return errors;
    }
    public string DrawGeoImages()
    {
        // A null layer selects the per-drilling-type layers.
        return DrawGeoImages(null);
    }
    /// <summary>
    /// Translate, rotate and draw with attached xdata given gi.
    /// Adds grid geomrenderpairs to renderer with di and rs.
    /// </summary>
    /// <param name="gi"></param>
    private void DrawGeoImage(ref GeoImage gi, string layer)
    {
        // Reapplies the handler's current axis mode before the components are fetched.
        gi.DepthAxis = depthAxisMode;
        ArrayList comps = gi.GetComponents();
        List<GeomRenderPair> grp = new List<GeomRenderPair>();
        for (int i = 0; i < comps.Count; i++)
        {
            // Each component gets its own settings copy, so its layer, line type, colour and fill
            // do not carry over to the next one.
            RenderSettings rs = this.rs.GetCopy();
            rs.Layer = layer;
            object o = comps[i];
            if (o is GeoImageComponent)
            {
                GeoImageComponent gic = (GeoImageComponent)o;
                LineType lt = gic.GetLineType();
                rs.LineType = lt;
                // Exploratory and interpretation markings are forced to pure red.
                if (gic.GetDescription() == "ExploratoryMarking" ||
                    gic.GetDescription() == "InterpretationMarking")
                {
                    rs.ColorRgb = new RenderColor(255, 0, 0);
                }
                rs.FillMode = gic.GetFillModeType();
            }

            // Only components that are geometries become render pairs.
            if (o is LanvoVioNet.Geometry)
            {
                GeomRenderPair gp = new GeomRenderPair((LanvoVioNet.Geometry)o, rs);
                grp.Add(gp);
            }
            // Blocks get their symbol name expanded into a full path from g, so SetGlobals has to
            // be called before drawing.
            if (o is GeoImageBlock)
            {
                GeoImageBlock gib = (GeoImageBlock)o;
                if (!gib.UsingFullPathName)
                    CompleteBlockSymbolPath(ref gib, di, ref g);
            }
        }
        if (grp.Count > 0)
        {
            List<ObjectId> oids;
            // Core drillings are drawn in 3D only on the AutocadInterface, and xdata is attached
            // only there, matching the returned ids to the components.
            if (gi.DrillingType == GeoImage.DrillingTypes.CoreDrilling && di is AutocadInterface)
                oids = di.Renderer.Draw3D(grp);
            else
                oids = di.Renderer.Draw(grp);
            if (di is AutocadInterface)
            {
                InsertXdataForComponents(ref gi, oids);
            }
        }
    }

    /// <summary>
    /// Gets or sets differential vector for point to draw the final image for. Multiplies with the scale vector.
    /// </summary>
    public LanvoVioNet.Point3d DrawPoint
    {
        // Stored and returned as is; the grid and diagram methods add it after scaling their
        // components.
        get { return drawPoint; }
        set { drawPoint = value; }
    }

    /// <summary>
    /// Sets or gets scaling vector for the element.
    /// </summary>
      public LanvoVioNet.Point3d ScaleVector
      {
          get { return scaleVector; }
          set
          {
              // Changing the scale vector also recomputes the group offset from the unscaled 250
              // (X 3.0 gives 750), replacing any value set through OffsetXperGeoImage.
              scaleVector = value;
              offsetXperGeoImage = offsetXperGeoImageUnscaled * value.X;
          }
      }

    /// <summary>
    /// Sets or gets the horizontal offset between diagrams.
    /// </summary>
    public double OffsetXperGeoImage
    {
        get { return offsetXperGeoImage; }
        // The setter multiplies by scaleVector.X and the getter returns the stored product, so
        // setting 100 with X 2.0 reads back as 200.
        set { offsetXperGeoImage = value * scaleVector.X; }
    }
    /// <summary>
    /// Sets or gets data needed for rotation and such
    /// </summary>
    public void SetGlobals(ref Globals g)
    {
        // Kept for symbol-path completion in DrawGeoImage.
        this.g = g;
    }

    /// <summary>
    /// Gets or sets the drawing options.
    /// </summary>
    public NpSOptionsDs DrawOptions
    {
        get { return npsods; }
        set { npsods = value; }
    }

        /// <summary>
        /// Sets one set of scales for the diagram. normal size 100%.
        /// </summary>
        /// <returns></returns>
    public void SetScales(double XPositionScale, double HeightScale, double WidthScale)
    {
        // Each argument is a percentage turned into a factor: 200 gives 0.5, 50 gives 2.0, and a
        // zero argument gives infinity.
        this.XPositionScale = 100.0 / XPositionScale;
        this.HeightScale = 100.0 / HeightScale ;
        this.WidthScale = 100.0 / WidthScale;
    }
    /// <summary>
    /// Sets scale with the global type of diagram.
    /// </summary>
    /// <returns></returns>
    public void SetScales(ref Globals g, SoundingsDiagramType type)
{
    // Converts the global settings for each diagram type. Point, polyline and line diagrams pass
    // WidthScale * 100, which makes the new WidthScale the reciprocal of the current one; from the
    // default 1.0 it stays 1.0.
    switch (type)
    {
        case SoundingsDiagramType.Point:
            // Point diagrams divide X by 400, so PointDiagramsScaleX 2000 gives an argument of 5
            // and an XPositionScale of 20.
            SetScales(g.PointDiagramsScaleX/ 400.0,
                                    (double)g.PointDiagramsScaleY,
                                    WidthScale*100);
            break;
        case SoundingsDiagramType.PolyLine:
            SetScales(g.PlineDiagramsScaleX / 20.0,
                                    (double)g.PlineDiagramsScaleY,
                                     WidthScale * 100);
            break;
        case SoundingsDiagramType.Line:
            SetScales(g.LineDiagramsScaleX / 20.0,
                                    (double)g.LineDiagramsScaleY,
                                    WidthScale*100);
            // The section line is kept for the line-diagram rotation in DrawGeoImages.
            this.lineDiagramsSectionLine = g.LineDiagramsSectionLine;
            break;
        case SoundingsDiagramType.Map:
            SetScales(g.Dia2MapScaleX / 20.0,
                                    (double)g.Dia2MapScaleY,
                                    g.Dia2MapMarkingScale * 5.0 / 2.0);
            this.RulerDistanceFactorSpecial = 0.2;
            break;
        case SoundingsDiagramType.Profile:
            // The profile width argument 100000 / markings makes WidthScale equal to markings /
            // 1000; for example, 500 gives 0.5.
            SetScales(g.ProfileDiagramsScaleX / 40.0,
                                     (double)g.ProfileDiagramsScaleY,
                                     100000.0 / g.ProfileDiagramsScaleMarkings
                                       );
            this.RulerDistanceFactorSpecial = 0.2;
            break;
        // Sheets use a fixed XPositionScale of 0.5 and a WidthScale of 1.0.
        case SoundingsDiagramType.Sheet:
            SetScales(200.0,
                    (double)g.SheetScaleY,
                    100.0);
            break;
        case SoundingsDiagramType.SoundingsEditorDefault:
            SetScales(g.PlineDiagramsScaleX / 20.0,
                                    (double)g.PlineDiagramsScaleY,
                                    g.Dia2MapMarkingScale * 25.0 / 40.0);
            this.RulerDistanceFactorSpecial = 0.2;
            break;
        // Cross sections are scaled through the CrossSectionProperties overload instead; this case
        // changes nothing.
        case SoundingsDiagramType.CrossSection:
            break;
    }
}
    public void SetScales(ref CrossSectionProperties csp)
    {
        // Cross-section XPositionScale becomes 10000 / ScaleX (ScaleX 500 gives 20); the width
        // comes from the markings as in the profile case.
        SetScales(csp.ScaleX / 100.0,
                                (double)csp.ScaleY,
                                 100000.0 / (double) csp.ScaleMarkings);
        this.RulerDistanceFactorSpecial = 0.2;
    }

    /// <summary>
    /// Resets only the images and the height range; the pole-count range, geometry length, scales
    /// and drawPoint carry into the next batch.
    /// </summary>
    public void Clear()
    {
        geoImages = new List<GeoImage>();
        
        maxHeight = 0; minHeight = 0;
    }

    public GeoImage.Axis DepthAxisMode
    {
        get { return depthAxisMode; }
        set
        {
            // Only an actual change is pushed into every stored image.
            if (depthAxisMode != value)
            {
                depthAxisMode = value;
                for (int i = 0; i < geoImages.Count; i++)
                {
                    GeoImage gi = geoImages[i];
                    gi.DepthAxis = DepthAxisMode;
                }
            }
        }
    }

    public double MaxHeight
    {
        get
        {
            return maxHeight;
        }
        set { maxHeight = value; }
    }
    /// <summary>
    /// MaxDepth reads and writes minHeight, the lowest elevation reached by the added holes.
    /// </summary>
    public double MaxDepth
    {
        get
        {
            return minHeight;
        }
        set { minHeight = value; }
    }
    public SoundingsDiagramType DiagramType
    {
        get { return diagramType; }
        set { diagramType = value; }
    }
    /// <summary>
    /// Section id printed in the line and polyline header text; only the line and polyline grid
    /// methods set it.
    /// </summary>
    string sectionId = "";
    /// <summary>
    /// Scales are set before the grid is built because the grid bounds and drawPoint use them. The
    /// elevations are passed both by value and by ref so the default-elevation path can write back
    /// what it used.
    /// </summary>
    public List<GeomRenderPair> DrawGridAndSetDrawPointAndScalesForLineDiagram(ref Globals g)
    {
        sectionId = g.LineDiagramsID;
        SetScales(ref g, SoundingsDiagramType.Line);
        return DrawGridAndSetDrawPointForDiagram(g.LineDiagramsCornerX, g.LineDiagramsCornerY, g.LineDiagramsSectionLine.Length, g.LineDiagramsDefaultElevations,
            g.LineDiagramsLowerElevation,
            g.LineDiagramsUpperElevation,
            ref g.LineDiagramsLowerElevation,
            ref g.LineDiagramsUpperElevation);
    }
    public List<GeomRenderPair> DrawGridAndSetDrawPointAndScalesForPolyLineDiagram(ref Globals g)
    {
        sectionId = g.PlineDiagramsID;
        SetScales(ref g, SoundingsDiagramType.PolyLine);
        return DrawGridAndSetDrawPointForDiagram(g.PlineDiagramsCornerX, g.PlineDiagramsCornerY, g.PlineDiagramsParc.GeomLength, g.PlineDiagramsDefaultElevations,
            g.PlineDiagramsLowerElevation,
            g.PlineDiagramsUpperElevation,
            ref g.PlineDiagramsLowerElevation,
            ref g.PlineDiagramsUpperElevation);
    }
    /// <summary>
    /// The profile origin height is put on the corner as cornerY - heightAtOrigin * scale.Y; for
    /// example, corner 1000, height 50 and scale.Y 10 give 500.
    /// </summary>
    public void SetDrawPointAndScalesForProfileDiagram(ref Globals g)
    {
        SetScales(ref g, SoundingsDiagramType.Profile);
        LanvoVioNet.Point3d scaleEx = GetTotalScaleVector();
        if (depthAxisMode == GeoImage.Axis.Y)
            drawPoint = new LanvoVioNet.Point3d(g.ProfileDiagramsCornerX, g.ProfileDiagramsCornerY - (g.ProfileDiagramsHeightAtOrigin) * scaleEx.Y, 0);
        else
            drawPoint = new LanvoVioNet.Point3d(g.ProfileDiagramsCornerX, 0, g.ProfileDiagramsCornerY - (g.ProfileDiagramsHeightAtOrigin) * scaleEx.Y);
        profileDiagramsCornerY = g.ProfileDiagramsCornerY;
    }

    /// <summary>
    /// Sets the scales and the draw point from the given cross section properties.
    /// </summary>
    public void SetDrawPointAndScalesForCrossSectionDiagram(ref CrossSectionProperties csp, SoundingsRow sr)
    {
        // The corner height is origin Y - heightAtOrigin * 1000 / ScaleY; for example, origin Y
        // 200, height 10 and ScaleY 200 give 150.
        SetScales(ref csp);
        GetTotalScaleVector();
        double cornerX = csp.CrossSectionGridOrigin.X;
        double offsetY = 0.0;
        double cornerHeight = csp.CrossSectionGridOrigin.Y - csp.HeightAtOrigin * 1000.0 / csp.ScaleY;
        if (depthAxisMode == GeoImage.Axis.Y)
            drawPoint = new LanvoVioNet.Point3d(cornerX, cornerHeight, offsetY);
        else
            drawPoint = new LanvoVioNet.Point3d(cornerX, offsetY, cornerHeight);
    }

        /// <summary>
    /// Adds linedrawings, returns the geomrenderpairs.
    /// </summary>
    /// <returns></returns>
    public List<GeomRenderPair> DrawGridAndSetDrawPointAndScalesForSoundingsEditorDefaultDiagram(ref Globals g)
    {
        // The editor default reuses the polyline grid settings with its own scales.
        SetScales(ref g, SoundingsDiagramType.SoundingsEditorDefault);
        return DrawGridAndSetDrawPointForDiagram(g.PlineDiagramsCornerX, g.PlineDiagramsCornerY, g.PlineDiagramsParc.GeomLength, g.PlineDiagramsDefaultElevations,
            g.PlineDiagramsLowerElevation,
            g.PlineDiagramsUpperElevation,
            ref g.PlineDiagramsLowerElevation,
            ref g.PlineDiagramsUpperElevation);
    }
    /// <summary>
    /// Currently works for line, polyline and default too. Profile has different settings so in it's case this is just used to get the widening lines.
    /// </summary>
    public List<GeomRenderPair> DrawGridAndSetDrawPointForDiagram(double GridCornerX, double GridCornerY, double GeometryLength, bool UseDefaultElevations, 
        double GridLowerElevation, double GridUpperElevation,
        ref double ReturnLowerElevation, ref double ReturnUpperElevation)
    {
        // Stored so GetLineFromGridMinXToMaxX and the headers use the same horizontal extent.
        geometryLength = GeometryLength;
        //gridxy and heights then
        LanvoVioNet.Line gridLowerLeftToUpperRight;
        LanvoVioNet.Line gridXminToXmax;
        // When both pole counts are still 0 the span is fixed at -125 to 250; it is used only when
        // GeometryLength is 0.
        if (NpConverter.Eq(minPoleCount, 0.0) && NpConverter.Eq(maxPoleCount, 0.0))
        {
            gridXminToXmax = new LanvoVioNet.Line(new LanvoVioNet.Point3d(minPoleCount * XPositionScale - offsetXperGeoImageUnscaled / 2, 0, 0), new LanvoVioNet.Point3d(maxPoleCount*XPositionScale + offsetXperGeoImageUnscaled, 0, 0));
        }
        else
            gridXminToXmax = GetLineFromGridMinXToMaxX();
        LanvoVioNet.Line minMax;
        // With default elevations, the data range rounded to the grid spacing is used and written
        // back to the caller. Otherwise the given elevations overwrite minHeight and maxHeight,
        // which also moves the header and grain positions derived from them.
        if (UseDefaultElevations)
        {
            minMax = GetLineFromMaxToMinScaleHeight();
            ReturnLowerElevation = minMax.Point2.Z;
            ReturnUpperElevation = minMax.Point1.Z;
            // Without a geometry length the grid spans the pole-count range; with one it spans 0
            // to length * XPositionScale, for example 120 * 20 = 2400.
            if (NpConverter.Eq(GeometryLength, 0.0))
                gridLowerLeftToUpperRight = new LanvoVioNet.Line(new LanvoVioNet.Point3d(gridXminToXmax.Point1.X, 0, minMax.Point2.Z),
                                                          new LanvoVioNet.Point3d(gridXminToXmax.Point2.X, 0, minMax.Point1.Z));
            else
                gridLowerLeftToUpperRight = new LanvoVioNet.Line(new LanvoVioNet.Point3d(0.0, 0.0, minMax.Point2.Z),
                                                          new LanvoVioNet.Point3d(GeometryLength * XPositionScale, 0.0, minMax.Point1.Z));

        }
        else
        {
            minHeight = GridLowerElevation;
            maxHeight = GridUpperElevation;
            if (NpConverter.Eq(GeometryLength, 0.0))
                gridLowerLeftToUpperRight = new LanvoVioNet.Line(new LanvoVioNet.Point3d(gridXminToXmax.Point1.X, 0, GridLowerElevation),
                                                          new LanvoVioNet.Point3d(gridXminToXmax.Point2.X, 0, GridUpperElevation));    
            else
                gridLowerLeftToUpperRight = new LanvoVioNet.Line(new LanvoVioNet.Point3d(0.0, 0.0, GridLowerElevation),
                                                          new LanvoVioNet.Point3d(GeometryLength * XPositionScale, 0.0, GridUpperElevation));
        }
        LanvoVioNet.Point3d scale = GetTotalScaleVector();
        // Shifts the grid so its lower elevation sits on the corner: cornerY - lower * scale.Y,
        // for example 1000 - (-2 * 10) = 1020.
        if (depthAxisMode == GeoImage.Axis.Y)
            drawPoint = new LanvoVioNet.Point3d(GridCornerX, GridCornerY - (gridLowerLeftToUpperRight.Point1.Z) * scale.Y, 0.0);
        else
            drawPoint = new LanvoVioNet.Point3d(GridCornerX, 0.0, GridCornerY - (gridLowerLeftToUpperRight.Point1.Z) * scale.Y);

        // The grid goes to its own layer on a copy, leaving the shared settings unchanged.
        RenderSettings rs = this.rs.GetCopy();
        rs.Layer = layerGrid;

        return DrawGrid(rs, gridLowerLeftToUpperRight);
    }

      /// <summary>
      /// Drawing method
      /// </summary>
      /// <param name="r"></param>
      /// <param name="gridLowerLeftToUpperRight"></param>
      /// <returns></returns>
    public List<GeomRenderPair> DrawGrid(RenderSettings r, LanvoVioNet.Line gridLowerLeftToUpperRight)
    {
        List<GeomRenderPair> ret = new List<GeomRenderPair>();
        double maxY = gridLowerLeftToUpperRight.Point2.Z;
        double lowY = gridLowerLeftToUpperRight.Point1.Z;
        double X1 = gridLowerLeftToUpperRight.Point1.X;
        double X2 = gridLowerLeftToUpperRight.Point2.X;
        // Horizontal spacing is in elevation units. The vertical step becomes VertLinesDistance *
        // 10 * XPositionScale / 10, which is VertLinesDistance * XPositionScale.
        double gridHorDistance = npsods.Section[0].HorLinesDistance;
        double gridVertDistance = npsods.Section[0].VertLinesDistance * 10.0;
        // Horizontal lines and their labels extend 50 units past each side of the grid.
        double margin = 50.0;
        LanvoVioNet.Point3d scaleVector = GetTotalScaleVector();
        if (npsods.Section[0].HorizontalLines)
        {
            double y;
            // The 1e-7 tolerance keeps the top line despite floating-point accumulation. Labels
            // are whole numbers with '+' for positive values: 3 gives '+3', 0 gives '0' and -2
            // gives '-2'.
            for (y = lowY; y <= maxY + 0.0000001; y += gridHorDistance)
            {
                string desc = "";
                if (y > 0)
                    desc += "+";
                desc += y.ToString("F0", nfi);
                GeoImageLine line = new GeoImageLine(new LanvoVioNet.Point3d(X1 - margin, 0, y), new LanvoVioNet.Point3d(X2 + margin, 0, y), layerGrid, new LineType(LineTypeName.DASHED), new GeoImageRotator());
                GeoImageText tl = new GeoImageText(new LanvoVioNet.Point3d(X1 - margin, 0, y), desc, layerGrid, Text.JustifyType.TextLeft);
                GeoImageText tr = new GeoImageText(new LanvoVioNet.Point3d(X2 + margin, 0, y), desc, layerGrid, Text.JustifyType.TextRight);

                // Order matters: the axis swap comes first, then scaling, then the move, so
                // drawPoint is added in drawing units.
                if (depthAxisMode == GeoImage.Axis.Y)
                {
                    line.SwapZandY();
                    tl.SwapZandY();
                    tr.SwapZandY();
                }
                if (scaleVector != null && scaleVector != new LanvoVioNet.Point3d(1.0, 1.0, 1.0))
                {
                    line.Scale(scaleVector);
                    tl.Scale(scaleVector);
                    tr.Scale(scaleVector);
                }
                if (this.drawPoint != null && this.drawPoint != new LanvoVioNet.Point3d(0, 0, 0))
                {
                    line.Move(this.drawPoint);
                    tl.Move(this.drawPoint);
                    tr.Move(this.drawPoint);
                }
                // Each pair gets its own settings copy.
                ret.Add(new GeomRenderPair(line, r.GetCopy()));
                ret.Add(new GeomRenderPair(tl, r.GetCopy()));
                ret.Add(new GeomRenderPair(tr, r.GetCopy()));
            }
        }
        if (npsods.Section[0].VerticalLines)
        {
            double x;
            // Vertical lines start at the left edge X1 and step up to X2; the last step can fall
            // short of X2.
            for (x = X1; x <= X2; x += gridVertDistance * (XPositionScale / 10.0))
            {
                GeoImageLine line = AddReturnVerticalLine(x, lowY, maxY, scaleVector);
                ret.Add(new GeomRenderPair(line, r.GetCopy()));
            }
        }
        // The right edge is always drawn. The left edge is added separately only when vertical
        // lines are off, because otherwise the loop already drew X1.
        if(npsods.Section[0].HorizontalLines || npsods.Section[0].VerticalLines)
        {
            GeoImageLine line = AddReturnVerticalLine(X2, lowY, maxY, scaleVector);
            ret.Add(new GeomRenderPair(line, r.GetCopy()));
            if (!npsods.Section[0].VerticalLines)
            {
                line = AddReturnVerticalLine(X1, lowY, maxY, scaleVector);
                ret.Add(new GeomRenderPair(line, r.GetCopy()));
            }
        }
        // The list is drawn here and also returned; drawing the returned list again would render
        // the grid twice.
        di.Renderer.Draw(ret);
        return ret;
    }

    
      /// <summary>
      /// Support method for creating vertical lines
      /// </summary>
      /// <param name="x"></param>
      /// <param name="lowerY"></param>
      /// <param name="upperY"></param>
      /// <param name="totalScaleVector"></param>
      /// <returns></returns>
    private GeoImageLine AddReturnVerticalLine(double x, double lowerY, double upperY, LanvoVioNet.Point3d totalScaleVector)
    {
        // Lines run from upper to lower elevation and get the same swap, scale and move sequence
        // as the horizontal grid lines.
        GeoImageLine line = new GeoImageLine(new LanvoVioNet.Point3d(x, 0, upperY),
                                        new LanvoVioNet.Point3d(x, 0, lowerY), layerGrid, new LineType(LineTypeName.DASHED), new GeoImageRotator());
        if (depthAxisMode == GeoImage.Axis.Y)
            line.SwapZandY();
        if (totalScaleVector != null && totalScaleVector != new LanvoVioNet.Point3d(1.0, 1.0, 1.0))
            line.Scale(totalScaleVector);
        if (this.drawPoint != null && this.drawPoint != new LanvoVioNet.Point3d(0, 0, 0))
            line.Move(this.drawPoint);
        return line;
    }

    public List<GeomRenderPair> DrawHeaders(RenderSettings r, ref Globals g)
    {
        LanvoVioNet.Point3d drawVector = GetTotalScaleVector();
        List<KeyValuePair<GeoImageComponent, XDataPacket>> header = new List<KeyValuePair<GeoImageComponent, XDataPacket>>();
        List<GeomRenderPair> grp = new List<GeomRenderPair>();
        // Profiles and sheets get no scale text. Section text appears only for line and polyline
        // diagrams, and coordinate fields for every type.
        if (DiagramType != SoundingsDiagramType.Profile && DiagramType != SoundingsDiagramType.Sheet)
            header.AddRange(AddReturnHeaderScale());
        header.AddRange(AddReturnHeaderSectionText());
        header.AddRange(AddReturnHeaderCoordinatesFields(npsods.Diagram[0].Coordinates, npsods.Section[0].DistanceTextType, ref g));
        
        for (int i = 0; i < header.Count; i++)
        {
            GeoImageComponent gic = header[i].Key;
            XDataPacket xp = header[i].Value;
            // Headers are built in unscaled grid coordinates and transformed like the grid lines.
            if (depthAxisMode == GeoImage.Axis.Y)
                gic.SwapZandY();
            if (drawVector != null && drawVector != new LanvoVioNet.Point3d(1.0, 1.0, 1.0))
                gic.Scale(drawVector);
            if (drawPoint != null && drawPoint != new LanvoVioNet.Point3d(0, 0, 0))
                gic.Move(drawPoint);
            RenderSettings rs = r.GetCopy();
            // Texts linked to a sounding go to that drilling type's layer and scale headers go to
            // the grid layer; other texts keep r's layer.
            if (xp != null)
            {
                rs.Layer = Mining.TranslateToLayerString(Mining.TranslateToDrillingType(xp.SymbolId));
            }
            else if (gic.GetDescription() == descHeaderScale)
            {
                rs.Layer = layerGrid;
            }
            if (gic is GeoImageText)
                grp.Add(new GeomRenderPair((GeoImageText)gic, rs));
            if (gic is GeoImageLine)
                grp.Add(new GeomRenderPair((GeoImageLine)gic, rs));
        }
        //Draws the drill holes. Amazingly with this, material gets attached to the lines. Must draw those.
        List<ObjectId> oids = di.Renderer.Draw(grp);
        // Xdata is matched by position: the i-th returned id gets the i-th header entry's xdata.
        // The pairing holds only while Draw returns one id per pair in order and every header
        // entry became a pair.
        if (oids.Count > 0)
        {
            int i = 0;
            foreach (ObjectId oid in oids)
            {
                if (header.Count > i)
                {
                    KeyValuePair<GeoImageComponent,XDataPacket> gic = header[i];
                    if(gic.Value != null)
                        CadOperation.InsertSoundingsXdata(header[i].Value, di, oid);
                }
                i++;
            }
        }
        return grp;
    }
    /// <summary>
    /// Adds the soilscale. It's in ratio.
    /// </summary>
    /// <returns></returns>
    private List<KeyValuePair<GeoImageComponent, XDataPacket>> AddReturnHeaderScale()
    {
        // The scale text sits 3 / HeightScale above the grid top at the grid's midpoint;
        // XPositionScale 20 and HeightScale 0.5 give '1:100/1:200' placed 6 units above the top.
        double periodicScaleYOffset = 3.0 / HeightScale;
        List<KeyValuePair<GeoImageComponent, XDataPacket>> header = new List<KeyValuePair<GeoImageComponent, XDataPacket>>();
        LanvoVioNet.Line gridLowerLeftToUpperRight = GetLineFromGridMinXToMaxX();
        LanvoVioNet.Line minMax = GetLineFromMaxToMinScaleHeight();

        GeoImageText scaleText =
            new GeoImageText(new LanvoVioNet.Point3d(gridLowerLeftToUpperRight.MidPoint.X,
                                    0.0,
                                    minMax.Point1.Z + periodicScaleYOffset),
                                    "1:" + GetHumanReadableXPositionScale().ToString("F0", nfi) + "/1:" + GetHumanReadableHeightScale().ToString("F0", nfi), descHeaderScale, Text.JustifyType.TextCenterAlign);
        header.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(scaleText, null));

        return header;
    }
    /// <summary>
    /// Adds the typecoding and linenumber in header.
    /// </summary>
    /// <returns></returns>
    private List<KeyValuePair<GeoImageComponent, XDataPacket>> AddReturnHeaderSectionText()
    {
        // The section text sits half a row above the scale text: 3/H + 0.8/(2H), so H 0.5 gives
        // 6.8.
        double periodicScaleYOffset = 3.0 / HeightScale + gridTopHeaderRowSpace * 1.0 / (2 * HeightScale);
        List<KeyValuePair<GeoImageComponent, XDataPacket>> header = new List<KeyValuePair<GeoImageComponent, XDataPacket>>();
        LanvoVioNet.Line gridLowerLeftToUpperRight = GetLineFromGridMinXToMaxX();
        LanvoVioNet.Line minMax = GetLineFromMaxToMinScaleHeight();
        GeoImageText scaleText;
        switch (DiagramType)
        {
            case SoundingsDiagramType.Line:
                scaleText =
                    new GeoImageText(new LanvoVioNet.Point3d(gridLowerLeftToUpperRight.MidPoint.X,
                                            0.0,
                                            minMax.Point1.Z + periodicScaleYOffset),
                                            "LEIKKAUS " + sectionId + " - " + sectionId, descHeaderScale, Text.JustifyType.TextCenterAlign);
                break;
            case SoundingsDiagramType.PolyLine:
                scaleText =
                    new GeoImageText(new LanvoVioNet.Point3d(gridLowerLeftToUpperRight.MidPoint.X,
                                            0.0,
                                            minMax.Point1.Z + periodicScaleYOffset),
                                            "LEIKKAUS " + sectionId + " - " + sectionId, descHeaderScale, Text.JustifyType.TextCenterAlign);
                break;
            // Other types return an empty list.
            default:
                return header;

        }

        header.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(scaleText, null));

        return header;
    }
    /// <summary>
    /// Adds the coordinates and possibly the distance in header.
    /// </summary>
    /// <returns></returns>
    private List<KeyValuePair<GeoImageComponent, XDataPacket>> AddReturnHeaderCoordinatesFields(bool coordinates, int distType, ref Globals g)
    {
        // Distance type 4 selects front-back under the grid and 2 left-right under the grid. Any
        // other code leaves front-back under the soundings, which adds distance text here only for
        // cross sections.
        DistanceTextType distanceT = DistanceTextType.FbUnderSoundings;
        if (distType == 4)
            distanceT = DistanceTextType.FbUnderGrid;
        else if (distType == 2)
            distanceT = DistanceTextType.LrUnderGrid;
        double zPos;
        switch (diagramType)
        {
            // Point and default diagrams hang headers under the grid bottom; profiles use the
            // globals' origin height and header distance.
            case SoundingsDiagramType.Point:
                zPos = GetGeoImageHeaderDepth();
                return AddReturnHeaderCoordinatesFields(coordinates, distanceT, zPos, pointDiagramsCoordinatesHeaderDistance);
            case SoundingsDiagramType.Profile:
                zPos = g.ProfileDiagramsHeightAtOrigin;
                return AddReturnHeaderCoordinatesFields(coordinates, distanceT, zPos, g.ProfileDiagramsHeaderDistance);
            default:
                zPos = GetGeoImageHeaderDepth();
                return AddReturnHeaderCoordinatesFields(coordinates, distanceT, zPos, coordinatesHeaderDistance);
        }
    }
    /// <summary>
    /// Support method. Adds coordinate and distance fields to righthand header.
    /// </summary>
    /// <param name="coordinates"></param>
    /// <param name="distType"></param>
    /// <param name="zPos"></param>
    /// <param name="headerOffsetFromZpos"></param>
    /// <returns></returns>
    private List<KeyValuePair<GeoImageComponent, XDataPacket>> AddReturnHeaderCoordinatesFields(bool coordinates, DistanceTextType distType, double zPos, double headerOffsetFromZpos)
    {
        List<KeyValuePair<GeoImageComponent, XDataPacket>> header = new List<KeyValuePair<GeoImageComponent, XDataPacket>>();
        double xPos;
        double yPos;
        foreach (GeoImage gi in geoImages)
        {
            //Näytteille ei piirretä koordinaatteja.
            if (gi.DrillingType != GeoImage.DrillingTypes.UndisturbedSample && gi.DrillingType != GeoImage.DrillingTypes.DisturbedSample
                || npsods.Diagram[0].GeneralDataInSamples)
            {
                // Rows stack downward from zPos in steps of 0.5 / HeightScale. With offset 5 and H
                // 0.5, the identification sits at zPos - 10, x at -11, y at -12, and the distance
                // text above them at -9.
                xPos = GetScaledGeoImageXpos(gi);
                yPos = GetScaledGeoImageYpos(gi);
                // The identification row shows the work number (skipped when empty) or the
                // project, depending on ProjOrWork.
                if (npsods.Diagram[0].Identifications && npsods.Diagram[0].ProjOrWork != (int)Cyvovo.Beldalio.SolteVel.DrawingConfigurationSectionDs.ProjOrWorkEnum.None)
                {
                    if (npsods.Diagram[0].ProjOrWork == (int)Cyvovo.Beldalio.SolteVel.DrawingConfigurationSectionDs.ProjOrWorkEnum.Work)
                    {
                        if (gi.Parameters.WorkNumber != "")
                        {
                            GeoImageText wn = new GeoImageText(xPos, yPos, zPos - headerOffsetFromZpos / HeightScale, gi.Parameters.WorkNumber, descHeaderCoordinates, Text.JustifyType.TextCenterAlign);
                            header.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(wn, gi.Xdata));
                        }
                    }
                    else
                    {
                        GeoImageText wn = new GeoImageText(xPos, yPos, zPos - headerOffsetFromZpos / HeightScale, gi.Xdata.Project, descHeaderCoordinates, Text.JustifyType.TextCenterAlign);
                        header.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(wn, gi.Xdata));
                    }
                }
                if (coordinates)
                {
                    GeoImageText x = new GeoImageText(xPos, yPos, zPos - (headerOffsetFromZpos + 0.5) / HeightScale, "x " + gi.Parameters.Srow.X.ToString("F1", nfi), descHeaderCoordinates, Text.JustifyType.TextCenterAlign);
                    GeoImageText y = new GeoImageText(xPos, yPos, zPos - (headerOffsetFromZpos + 1.0) / HeightScale, "y " + gi.Parameters.Srow.Y.ToString("F1", nfi), descHeaderCoordinates, Text.JustifyType.TextCenterAlign);
                    header.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(x, gi.Xdata));
                    header.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(y, gi.Xdata));
                }
                
                if(distType == DistanceTextType.LrUnderGrid)
                {
                    if (diagramType == SoundingsDiagramType.Line ||
                        diagramType == SoundingsDiagramType.PolyLine)
                    {//lr
                        GeoImageComponent lr = gi.GetBLengthComponentLr(xPos, yPos, zPos - (headerOffsetFromZpos - 0.5) / HeightScale, Text.JustifyType.TextCenterAlign);
                        header.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(lr, gi.Xdata));
                    }
                }
                // Because of precedence, cross sections always get the front-back distance
                // whatever the distance type; line and polyline diagrams need FbUnderGrid.
                if (distType == DistanceTextType.FbUnderGrid && (diagramType == SoundingsDiagramType.Line ||
                     diagramType == SoundingsDiagramType.PolyLine) ||
                     diagramType == SoundingsDiagramType.CrossSection)
                {//fb
                    GeoImageComponent fb = gi.GetBLengthComponentFb(xPos, yPos, zPos - (headerOffsetFromZpos - 0.5) / HeightScale, Text.JustifyType.TextCenterAlign);
                    header.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(fb, gi.Xdata));
                }
            }
        }
        return header;
    }
    /// <summary>
    /// Support method. Gets the middle point of a sounding drill hole scaled for drawing?
    /// </summary>
    /// <param name="gi"></param>
    /// <returns></returns>
    private double GetScaledGeoImageXpos(GeoImage gi)
    {
        LanvoVioNet.Point3d scaleVector = GetTotalScaleVector();
        LanvoVioNet.Point3d scaleVectorWposition = GetPositionScaleVector();
        double xPos = 0;
        // Profiles and cross sections divide the pole-count position by their X scale. Other types
        // multiply it by XPositionScale, the total X scale and 2; AddReturnGrainity halves that
        // result again.
        switch (diagramType)
        {
            case SoundingsDiagramType.Profile:
                xPos = gi.PoleCountPosition / scaleVector.X;
                break;
            case SoundingsDiagramType.CrossSection:
                xPos = gi.PoleCountPosition / scaleVectorWposition.X;
                break;
            default:
                xPos = gi.PoleCountPosition * XPositionScale * scaleVector.X*2.0;
                break;
        }
        return xPos;
    }
    /// <summary>
    /// Support method. Gets the middle point of a sounding drill hole scaled for drawing?
    /// </summary>
    /// <param name="gi"></param>
    /// <returns></returns>
    private double GetScaledGeoImageYpos(GeoImage gi)
    {
        LanvoVioNet.Point3d scaleVector = GetTotalScaleVector();
        LanvoVioNet.Point3d scaleVectorWposition = GetPositionScaleVector();
        // The Y position is the section-line distance scaled like the default X case, including
        // the factor 2.
        double yPos = gi.DistanceFromCrossSectionLine * XPositionScale * scaleVector.X * 2.0;
        return yPos;
    }

      /// <summary>
      /// Gets the minimum depth relative to the origin. 
      /// </summary>
      /// <returns></returns>
    private double GetScaledGeoImageZUnderGridPos()
    {
        LanvoVioNet.Point3d scaleVector = GetTotalScaleVector();
        LanvoVioNet.Line minMax = GetLineFromMaxToMinScaleHeight();
        // Returns a point one full grid height below the grid bottom: lower * s - (upper - lower)
        // * s, so lower -2, upper 3 and s 10 give -70.
        double zSubLine = minMax.Point2.Z;
        double zGridToSubline = minMax.Point1.Z - minMax.Point2.Z;
        if (depthAxisMode == GeoImage.Axis.Y)
            return zSubLine * scaleVector.Y - zGridToSubline * scaleVector.Y;
        return zSubLine * scaleVector.Z - zGridToSubline * scaleVector.Z;
    }
    private double GetGeoImageHeaderDepth()
    { 
        // Header depth is the grid's lower elevation in unscaled units.
        LanvoVioNet.Line minMax = GetLineFromMaxToMinScaleHeight();
        return minMax.Point2.Z;
    }


    /// <summary>
    /// Fills the grainity geomrenderpairs to argument.
    /// </summary>
    /// <param name="grainity"></param>
    /// <returns></returns>
    public List<GeomRenderPair> DrawGrainity(RenderSettings r, ref Globals g)
    {
        List<GeomRenderPair> grp = new List<GeomRenderPair>();
        // Components are built before the DrawGrainCurves check, so the option only stops the
        // drawing.
        List<KeyValuePair<GeoImageComponent,XDataPacket>> grainity = AddReturnGrainity(npsods.Section[0].CompactGrainCurves);
       
        if (!npsods.Section[0].DrawGrainCurves)
            return grp;
         
        for (int i = 0; i < grainity.Count; i++)
        {
            GeoImageComponent gic = grainity[i].Key;
            XDataPacket xp = grainity[i].Value;
            if (this.depthAxisMode == GeoImage.Axis.Y)
                gic.SwapZandY();
            // Curves are moved below the grid by the under-grid position minus 110 along Y. This
            // happens only when drawPoint is set and nonzero; otherwise they stay in local
            // coordinates.
            LanvoVioNet.Point3d plus = new LanvoVioNet.Point3d(0, GetScaledGeoImageZUnderGridPos() - 110.0, 0);
            if (this.drawPoint != null && this.drawPoint != new LanvoVioNet.Point3d(0, 0, 0))
                gic.Move(this.drawPoint + plus);
            RenderSettings rs = r.GetCopy();
            if (xp != null)
            {
                rs.Layer = Mining.TranslateToLayerString(Mining.TranslateToDrillingType(xp.SymbolId));
            }

            LineType lt = gic.GetLineType();
            rs.LineType = lt;

            // Blocks get their full symbol path from g before drawing.
            if (gic is GeoImageBlock)
            { 
                GeoImageBlock gib = (GeoImageBlock)gic;
                if (!gib.UsingFullPathName)
                    CompleteBlockSymbolPath(ref gib, this.di, ref g);
                grp.Add(new GeomRenderPair(gib, rs));
            }
            if (gic is GeoImageText)
                grp.Add(new GeomRenderPair((GeoImageText)gic, rs));
            if (gic is GeoImageLine)
                grp.Add(new GeomRenderPair((GeoImageLine)gic, rs));
            if (gic is GeoImagePolyLine)
                grp.Add(new GeomRenderPair((GeoImagePolyLine)gic, rs));
        }
        //Draws the drill holes. Amazingly with this, material gets attached to the lines. Must draw those.
        List<ObjectId> oids = di.Renderer.Draw(grp);
        // Xdata is paired by index as in DrawHeaders; components of any other kind are not added
        // to grp.
        if (oids.Count > 0)
        {
            int i = 0;
            foreach (ObjectId oid in oids)
            {
                if (grainity.Count > i)
                {
                    KeyValuePair<GeoImageComponent, XDataPacket> gic = grainity[i];
                    if (gic.Value != null)
                        CadOperation.InsertSoundingsXdata(grainity[i].Value, di, oid);
                }
                i++;
            }
        }
        return grp;
    }
    /// <summary>
    /// Support method. Returns the grainity textfields for the given sounding with right height.
    /// </summary>
    /// <param name="gi"></param>
    /// <returns></returns>
    private List<KeyValuePair<GeoImageComponent, XDataPacket>> AddReturnGrainity(bool compressed)
    {
        List<KeyValuePair<GeoImageComponent, XDataPacket>> grainity = new List<KeyValuePair<GeoImageComponent, XDataPacket>>();
        foreach (GeoImage gi in geoImages)
        {
            // Only sample soundings with grain meterings contribute; xPos is half the header X
            // position.
            double xPos = GetScaledGeoImageXpos(gi) / 2.0;
            double yPos = GetScaledGeoImageYpos(gi);
            double zPos = 0;
            if (gi.DrillingType == GeoImage.DrillingTypes.DisturbedSample || gi.DrillingType == GeoImage.DrillingTypes.UndisturbedSample)
            {
                if (gi.Parameters.GrainityMeterings.Count > 0)
                {
                    LanvoVioNet.Point3d blockIns = new LanvoVioNet.Point3d();
                    int sampleCount = 0;
                    foreach (KeyValuePair<int, DataTable> sample in gi.Parameters.GrainityMeterings)
                    {
                        // Compressed mode groups five samples per block. Samples 0, 5 and 10 start
                        // blocks at z 70, 0 and -70. Samples 1 to 4 of a group get labels at x
                        // +40, +65, +90 and +115 from the block, each underlined in that sample's
                        // line style.
                        if (compressed)
                        {
                            string text = "";
                            LanvoVioNet.Point3d textIns = new LanvoVioNet.Point3d(blockIns);
                            double lineNegXOffset = grainityLineDistanceFromText;
                            if (sampleCount % 5 == 0)
                            {
                                blockIns = new LanvoVioNet.Point3d(xPos - grainityToLeftFromCenter, yPos, zPos - grainityOffset - (sampleCount / 5) * grainityDistance);
                                GeoImageBlock gib = new GeoImageBlock(blockIns, "rakk", 1.0, 1.0, 1.0, 0, descGrainity, new GeoImageRotator());
                                grainity.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(gib, gi.Xdata));
                                text += "Näyte ";
                                lineNegXOffset = grainityLineDistanceFromFirstText;
                                // Labels sit 58 above the block insertion point.
                                textIns = new LanvoVioNet.Point3d(blockIns.X, blockIns.Y, blockIns.Z + 58.0);

                            }
                            else
                                textIns = new LanvoVioNet.Point3d(blockIns.X + (sampleCount % 5) * grainityTextOffsetPerSample + grainityTextOffsetFromFirstText, blockIns.Y, blockIns.Z + 58.0);
                            text += sample.Key.ToString();
                            LanvoVioNet.Line textUnder = new LanvoVioNet.Line(textIns + new LanvoVioNet.Point3d(lineNegXOffset, 0, 0), textIns + new LanvoVioNet.Point3d(lineNegXOffset + grainityLineLenght, 0, 0));
                            GeoImageText gct = new GeoImageText(textIns, text, descGrainity, Text.JustifyType.TextLeft, grainityTextSize, new GeoImageRotator());
                            grainity.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(gct, gi.Xdata));
                            GeoImageLine line = new GeoImageLine(textUnder.Point1, textUnder.Point2, descGrainity, GetGrainityLineType(sampleCount), new GeoImageRotator());
                            grainity.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(line, gi.Xdata));
                            // Each sample's curve is drawn into its group's block in the style
                            // chosen by sample index, matching its underline.
                            grainity.AddRange(AddReturnGrainityLines(gi, sample.Value, blockIns, GetGrainityLineType(sampleCount)));

                        }
                        else
                        {
                            
                            // Uncompressed mode stacks one block per sample, 70 apart, with every
                            // curve dashed.
                            blockIns = new LanvoVioNet.Point3d(xPos - grainityToLeftFromCenter, yPos, zPos - grainityOffset - sampleCount * grainityDistance);
                            LanvoVioNet.Point3d textins = new LanvoVioNet.Point3d(blockIns.X, blockIns.Y, blockIns.Z + 58.0);
                            GeoImageBlock gib = new GeoImageBlock(blockIns, "rakk", 1.0, 1.0, 1.0, 0, descGrainity, new GeoImageRotator());
                            grainity.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(gib, gi.Xdata));
                            GeoImageText gct = new GeoImageText(textins, "Näyte " + sample.Key.ToString(), descGrainity, Text.JustifyType.TextLeft, grainityTextSize, new GeoImageRotator());
                            grainity.Add(new KeyValuePair<GeoImageComponent, XDataPacket>(gct, gi.Xdata));
                            grainity.AddRange(AddReturnGrainityLines(gi, sample.Value, blockIns, new LineType(LineTypeName.DASHED)));

                        }
                        sampleCount++;
                    }
                }
            }
        }
        return grainity;
    }
    /// <summary>
    /// Support method. Returns the grainity textfields for the given sounding with right height.
    /// </summary>
    /// <param name="gi"></param>
    /// <returns></returns>
    private List<KeyValuePair<GeoImageComponent, XDataPacket>> AddReturnGrainityLines(GeoImage gi, DataTable dt, LanvoVioNet.Point3d blockIns
        , LineType lineType)
    {
        LanvoVioNet.PolyLine line = new LanvoVioNet.PolyLine();
        double scalefor1 = 22.354;
        double diam = 0;
        double laipa = 0;
        double yOffsetVirhe = 0;
        double yPos = GetScaledGeoImageYpos(gi);
        List<KeyValuePair<GeoImageComponent, XDataPacket>> grainity = new List<KeyValuePair<GeoImageComponent, XDataPacket>>();
        // A curve is built only when the table has rows and both the sieve-size and passing
        // columns; otherwise the list stays empty.
        if (dt.Rows.Count > 0 && dt.Columns.Contains("seulakoko") && dt.Columns.Contains("lapaisy"))
        {
            DataView dv = new DataView(dt);
            // Points run from the largest sieve down.
            dv.Sort = "seulakoko desc";
            bool first = false;
            foreach (DataRowView row in dv)
            {
                diam = NpConverter.StringToDouble(row["seulakoko"].ToString());
                laipa = NpConverter.StringToDouble(row["lapaisy"].ToString());
                // Sizes below 0.001 are skipped, since log10 would drop below -3 or be undefined
                // at 0. x = block x + (log10(d) + 3) * 22.354 + 7, so d 0.001 gives +7 and d 1
                // gives +74.06. z = block z + passing * 0.45 + 3, so 100 % gives +48 and 0 % gives
                // +3.
                if (diam >= 0.001)
                {
                    LanvoVioNet.Point3d nextPoint = new LanvoVioNet.Point3d(blockIns.X + (Math.Log10(diam)+3.0) * scalefor1 + 7.0, 0.0, blockIns.Z + laipa * 45.0 / 100.0 + 3.0 + yOffsetVirhe);
                    // The first kept point also becomes the polyline's start through Move before
                    // it is appended.
                    if (!first) 
                    {
                        line.Move(nextPoint);
                    }
                    line.Append(nextPoint);
                    first = true;
                }
            }
            grainity.Add(new KeyValuePair<GeoImageComponent,XDataPacket>(new GeoImagePolyLine(line, descGrainity, lineType), gi.Xdata));
        }
        return grainity;
    }
    /// <summary>
    /// Support method. Returns a proper linetype for grainity lines
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    private LineType GetGrainityLineType(int i)
    {
        // Cycles through five styles by sample index; a negative index gives a negative remainder
        // and falls to the dashed default.
        int jako = i % 5;
        switch (jako)
        { 
            case 0:
                return new LineType(LineTypeName.DASHED);
            case 1:
                return new LineType("VIA2", LineTypeName.MISC);
            case 2:
                return new LineType("VIA10", LineTypeName.PHANTOM2);
            case 3:
                return new LineType("VIA27", LineTypeName.MISC);
            case 4:
                return new LineType("VIA14", LineTypeName.DASHEDX2);
            default:
                return new LineType(LineTypeName.DASHED);
        }
    }

    /// <summary>
    /// Sequences the order integers of the given keyvaluepair to a new one, overwriting the key-column order-numbers
    /// </summary>
    /// <param name="sampleOrder"></param>
    /// <returns></returns>
    private List<KeyValuePair<int, KeyValuePair<int, string>>> SequenceSampleOrder(List<KeyValuePair<int, string>> sampleOrder)
    {
        // Wraps each input pair with a running index starting at 0 in input order, keeping the
        // input's own keys inside; an empty list gives an empty list.
        List<KeyValuePair<int, KeyValuePair<int, string>>> kvp = new List<KeyValuePair<int,KeyValuePair<int,string>>>();
        int i = 0;
        foreach (KeyValuePair<int, string> nameAndOrder in sampleOrder)
        {
            kvp.Add(new KeyValuePair<int,KeyValuePair<int,string>>(i++,nameAndOrder));
        }
        return kvp;
    }

      /// <summary>
      /// Gets different types of presentations of the scales.
      /// </summary>
      /// <returns></returns>
    public double GetHumanReadableXPositionScale()
    {
        // Inverse of SetScales for X: 2000 / XPositionScale, so 20 gives 100. Height and width
        // return the original percentages, for example HeightScale 0.5 gives 200.
        return 2000 / XPositionScale;
    }
    public double GetHumanReadableHeightScale()
    {
        return 100 / HeightScale;
    }
      
    public double GetHumanReadableWidthScale()
    {
        return 100 / WidthScale;
    }



    

      /// <summary>
      /// Support method
      /// </summary>
      /// <returns></returns>
    public LanvoVioNet.Point3d GetPositionScaleVector()
    {
        // Same as GetTotalScaleVector but with XPositionScale in X, giving (XPositionScale / sv.X,
        // 1 / sv.Y, HeightScale / sv.Z) in Z-axis mode. It also replaces a null scaleVector with
        // (1, 1, 1).
        LanvoVioNet.Point3d standardScale = new LanvoVioNet.Point3d(1.0 / XPositionScale, 1.0, 1.0 / HeightScale);
        if (depthAxisMode == GeoImage.Axis.Y)
        {
            standardScale = AxisSwapper.SwapZandY(standardScale);
        }
        if (scaleVector == null)
            scaleVector = new LanvoVioNet.Point3d(1, 1, 1);
        LanvoVioNet.Point3d newScale = new LanvoVioNet.Point3d(1.0 / (scaleVector.X * standardScale.X), 1.0 / (scaleVector.Y * standardScale.Y), 1.0 / (scaleVector.Z * standardScale.Z));
        return newScale;
    }

    /// <summary>
    /// Support method
    /// </summary>
    /// <returns></returns>
    public LanvoVioNet.Point3d GetTotalScaleVector()
    {
        // In Z-axis mode the result is (WidthScale / sv.X, 1 / sv.Y, HeightScale / sv.Z); the
        // default (2, 0.1, 2) with W 1 and H 0.5 gives (0.5, 10, 0.25). In Y-axis mode AxisSwapper
        // swaps the standard factors before the division.
        LanvoVioNet.Point3d standardScale = new LanvoVioNet.Point3d(1.0 / WidthScale, 1.0, 1.0 / HeightScale);
        if (depthAxisMode == GeoImage.Axis.Y)
        {
            standardScale = AxisSwapper.SwapZandY(standardScale);
        }
        if (scaleVector == null)
            scaleVector = new LanvoVioNet.Point3d(1, 1, 1);
        LanvoVioNet.Point3d newScale = new LanvoVioNet.Point3d(1.0 / (scaleVector.X * standardScale.X), 1.0 / (scaleVector.Y * standardScale.Y), 1.0 / (scaleVector.Z * standardScale.Z));
        return newScale;
    }

    /// <summary>
    /// Gets the left and right edges of the two dimensional grid.
    /// </summary>
    /// <returns></returns>
    public LanvoVioNet.Line GetLineFromGridMinXToMaxX()
    {
        double minX;
        double maxX;
        // Without a geometry length, the span is the pole-count range widened by 125 on each side.
        // A minimum at or below -9998 falls back to -125, and a maximum of 0 falls back to 125.
        // For example, min 0, max 30 and XPositionScale 20 give -125 to 725.
        if (NpConverter.Eq(geometryLength, 0))
        {
            
            if (minPoleCount > -9998)
                minX = minPoleCount * XPositionScale - offsetXperGeoImageUnscaled / 2;
            else
                minX = -offsetXperGeoImageUnscaled / 2;
            maxX = 0.0;
            if (maxPoleCount != 0)
                maxX = maxPoleCount * XPositionScale + offsetXperGeoImageUnscaled / 2;
            else
                maxX = offsetXperGeoImageUnscaled / 2;
        }
        else
        {
            minX = 0;
            maxX = geometryLength * XPositionScale;
        }
        return new LanvoVioNet.Line(new LanvoVioNet.Point3d(minX, 0, 0), new LanvoVioNet.Point3d(maxX, 0, 0));
    }

    /// <summary>
    /// Gets the upper and lower edges of the two dimensional grid.
    /// </summary>
    /// <returns></returns>
    public LanvoVioNet.Line GetLineFromMaxToMinScaleHeight()
    {
        double h = npsods.Section[0].HorLinesDistance;
        double i;
        double gridLowerY=0;
        double gridUpperY = 0;
        // Rounds the range outward to multiples of h. The top becomes the first multiple at or
        // above maxHeight, or 0 when maxHeight ≤ 0. The second loop continues from that index down
        // to the last multiple at or below minHeight. h 1, max 2.5 and min -1.2 give 3 and -2;
        // Point1 holds the top and Point2 the bottom.
        for (i = 0; i * h < maxHeight; i++)
        {
            gridUpperY = (i + 1) * h;
        }
        for (; i * h > minHeight; i--)
        {
            gridLowerY = (i - 1) * h;
        }
        return new LanvoVioNet.Line(new LanvoVioNet.Point3d(0, 0, gridUpperY), new LanvoVioNet.Point3d(0, 0, gridLowerY));
    }


    /// <summary>
    /// Makes the full path name for the given gib if full path name is not used.
    /// </summary>
    /// <param name="gib"></param>
    /// <param name="di"></param>
    /// <param name="g"></param>
    public void CompleteBlockSymbolPath(ref GeoImageBlock gib, DrawingInterface di, ref Globals g)
    {
        if (gib.UsingFullPathName)
            return;
        // Turns a bare name into SymbolPath/name.extension once; the flag keeps a second call from
        // prefixing the path again.
        gib.Name = System.IO.Path.Combine(g.SymbolPath, gib.Name + "." + g.SymbolExtension);
        gib.UsingFullPathName = true;
    }
    /// <summary>
    /// Maps the project and snr to int group values. Returns the mapped dictionary.
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, int> MapProjectAndSnrToGroups()
    {
        Dictionary<int,int> iiMap = new Dictionary<int,int>();
        Dictionary<KeyValuePair<string,long>, int> psMap = new Dictionary<KeyValuePair<string,long>,int>();
        int groupCount = 0;
        // Groups are numbered in first-seen order, so pairs (A,1), (A,2), (A,1) map to 0, 1, 0.
        // The result is keyed by list index, matching the loop in DrawGeoImages.
        for (int i = 0; i < geoImages.Count; i++)
        {
            GeoImage gi = geoImages[i];
            KeyValuePair<string,long> psKvp = new KeyValuePair<string,long>(gi.Xdata.Project, gi.Xdata.Snr);
            if (!psMap.ContainsKey(psKvp))
            {
                psMap.Add(psKvp, groupCount++);
            }
            iiMap.Add(i, psMap[psKvp]);
        }
        return iiMap;
    }
    /// <summary>
    /// Used in texts for number formatting.
    /// </summary>
    private static NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;

    
    
    
  }
}
