/*
 * Draws sounding diagrams into the drawing through one GeoImageHandler, which the constructor
 * builds once with fixed render settings and the soil-type tables. For each sounding row, the
 * sounding data set is loaded and split into the sounding, common, measurement and optional
 * granularity tables, plus interpreted soil types when the first diagram option asks for them, and
 * these are handed to AddGeoImage. Map and cross-section diagrams reset, position and draw the
 * handler row by row, catching failures per row so that later rows still draw. The other types go
 * through DrawCommonDiagrams, which configures the handler once, adds every row, and then
 * positions and draws them together in a way chosen by diagram type.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Beldalio.SolteVel.Common;
using GARNOTRO.Base.Drawing;
using LanvoVioNet;
using System.Data;
using System.Globalization;

namespace Cyvovo.Beldalio.SolteVel
{
    class DataDrawHandler
    {
        /// <summary>
        /// Invariant culture keeps the decimal separator a dot in the F3 coordinates of error
        /// messages, whatever the user's locale.
        /// </summary>
        private static NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
        private ErrorHandler eh = new ErrorHandler();
        private AutocadInterface aci;
        /// <summary>
        /// The same settings object is given to the handler and later passed to DrawHeaders and
        /// DrawGrainity.
        /// </summary>
        private RenderSettings rs;
        private GeoImageHandler gihAcad;

        /// <summary>
        /// Loads the soil-type table and its symbol definitions from the shared database operations
        /// before delegating.
        /// </summary>
        public DataDrawHandler()
            : this(general.dbOps.GetSoilTypeTable(), general.dbOps.GetSoilTypeSymbolDefinitions())
        {
        }
        public DataDrawHandler(DataTable soilTypes, DataTable soilTypeSymbolDefinitions)
        {

            aci = new AutocadInterface();
            rs = new RenderSettings();
            // AutoCAD linetype generation is turned on, with a hatch scale of 10 and a linetype
            // scale of 1, for every diagram this handler draws.
            rs.AcadLinetypeGeneration = true;
            rs.HatchScale = 10.0;
            rs.LineTypeScale = 1.0;
            
            gihAcad = new GeoImageHandler(aci, rs, soilTypes, soilTypeSymbolDefinitions);
            // Drawing errors raised inside the handler are routed to diagramDrawError rather than
            // surfacing as exceptions here.
            gihAcad.ErrorEncountered += new GeoImageHandler.ErrorEncounteredEvent(diagramDrawError);
        }

        /// <summary>
        /// Writes the error message, followed by the handler's extra text, to the AutoCAD command
        /// line and reports true back to the handler.
        /// </summary>
        bool diagramDrawError(string str, Exception e)
        {
            aci.Utility.Write("\nVirhetilanne: " + e.Message + str);
           
            return true;

        }

        /// <summary>
        /// Doubles each single quote so a project name can sit inside a quoted SQL literal; for
        /// example a'b becomes a''b, and null stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void DrawPolyLineDiagrams(List<SoundingsRow> rows,  ref Globals g, NpSOptionsDs npsods)
        {
            DrawCommonDiagrams(rows, ref g, SoundingsDiagramType.PolyLine, npsods);
        }

        public void DrawMapDiagrams(ref Globals g, NpSOptionsDs npsods)
        {
            // The rows come from the globals rather than from a parameter.
            List<SoundingsRow> rows = g.Dia2MapSoundingsRows;

            SoundingTypeSelector sts = general.soundingTypes;
            foreach (SoundingsRow row in rows)
            {
                DataSet dso = DataBaseOperations.GetSoundingDataSet(row.Project, row.Snr.ToString(), row.ID, sts);
                // The selector maps the row's ID to the table names used for that sounding type.
                DataTable so = dso.Tables[sts.Soundings[row.ID]];
                DataTable com = dso.Tables["SO_ALLCOMMON"];
                DataTable typ = dso.Tables[sts.Measurements[row.ID]];
                DataTable granularity = null;
                if (dso.Tables.Contains("SO_GRANULARITY"))
                {
                    granularity = dso.Tables["SO_GRANULARITY"];
                }
                DataTable interpretedSoilTypes = null;
                // Only the first diagram option entry decides whether interpreted soil types are
                // loaded, and that choice applies to every row.
                if (npsods.Diagram[0].InterpretatedSoilTypes == true)
                {
                    // Interpreted soil types are selected by project and sounding number.
                    interpretedSoilTypes = DataBaseOperations.GetDataTableUsingSoColsDef("TU_MEASURE", " where PROJEKTI = '" + EscapeSqlLiteral(row.Project) + "' and SNR = " + row.Snr.ToString(), sts);
                }
                try
                {


                    // The handler is cleared before each row, so each map diagram is drawn on its
                    // own at its own location.
                    gihAcad.Clear();
                    gihAcad.SetGlobals(ref g);
                    gihAcad.DrawOptions = npsods;

                    gihAcad.DepthAxisMode = GeoImage.Axis.VerticalY;
                    gihAcad.DiagramType = SoundingsDiagramType.SoundingMapDiagram;
                    gihAcad.ScaleVector = new Point3d(2.0, 0.1, 2.0);
                    gihAcad.SetScales(ref g, SoundingsDiagramType.SoundingMapDiagram);
                    // Places the diagram at the sounding's map position with Y and X swapped, then
                    // moves it down by the elevation times the total Y scale so depth lines up
                    // with the ground level. For example, with X 200, Z 5 and a total Y scale of
                    // 2, the draw Y is 200 − 10 = 190.
                    gihAcad.DrawPoint = new Point3d(row.Y, row.X - gihAcad.GetTotalScaleVector().Y * row.Z, row.Z);
                    // Only the first row of the sounding and common tables is used; an empty table
                    // throws and ends up in the catch below.
                    gihAcad.AddGeoImage(so.Rows[0], com.Rows[0], typ, interpretedSoilTypes, granularity, row);
                    gihAcad.DrawGeoImages();
                  
                }
                catch (Exception ex)
                {
                    // The message names the diagram by the first two letters of its sounding table
                    // and gives project, sounding number and coordinates, then the loop goes on
                    // with the next row.
                    eh.ShowMessage("\nVirhetilanne: " + ex.Message + "\n" + row.SoundingsTable.Substring(0, 2).ToUpper() + "-diagrammi jäi pois tai on puutteellinen.\nProjekti: " + 
                        row.Project + ", snr: " + row.Snr + ", (x:" + row.X.ToString("F3", nfi) + ", y:" + 
                        row.Y.ToString("F3", nfi) + ", z:" + row.Z.ToString("F3", nfi) + ")");
                }
            }
        }



        public void DrawCrossSectionDiagrams(List<SoundingsRow> rows, ref Globals g, CrossSectionProperties csp, NpSOptionsDs npsods, double? stationNumber)
        {
            SoundingTypeSelector sts = general.soundingTypes;
            foreach (SoundingsRow row in rows)
            {
                DataSet dso = DataBaseOperations.GetSoundingDataSet(row.Project, row.Snr.ToString(), row.ID, sts);
                DataTable so = dso.Tables[sts.Soundings[row.ID]];
                DataTable com = dso.Tables["SO_ALLCOMMON"];
                DataTable typ = dso.Tables[sts.Measurements[row.ID]];
                DataTable granularity = null;
                if (dso.Tables.Contains("SO_GRANULARITY"))
                {
                    granularity = dso.Tables["SO_GRANULARITY"];
                }
                DataTable interpretedSoilTypes = null;
                if (npsods.Diagram[0].InterpretatedSoilTypes == true)
                {
                    interpretedSoilTypes = DataBaseOperations.GetDataTableUsingSoColsDef("TU_MEASURE", " where PROJEKTI = '" + EscapeSqlLiteral(row.Project) + "' and SNR = " + row.Snr.ToString(), sts);
                }
                try {
                    gihAcad.Clear();
                    // The station number is passed on as given and may be null.
                    gihAcad.StationNumber = stationNumber;

                    gihAcad.SetGlobals(ref g);
                    gihAcad.DrawOptions = npsods;

                    gihAcad.DepthAxisMode = GeoImage.Axis.VerticalY;
                    gihAcad.DiagramType = SoundingsDiagramType.CrossSection;
                    gihAcad.ScaleVector = new Point3d(2.0, 0.1, 2.0);
                    // For cross sections, the draw point and scales come from the section
                    // properties and the row, instead of from SetScales and the row's map
                    // coordinates.
                    gihAcad.SetDrawPointAndScalesForCrossSectionDiagram(ref csp, row);
                    gihAcad.AddGeoImage(so.Rows[0], com.Rows[0], typ, interpretedSoilTypes, granularity, row);
                    gihAcad.DrawGeoImages();
               }
               catch (Exception ex)
               {
                      eh.ShowMessage("\nVirhetilanne: " + ex.Message + "\n" + row.SoundingsTable.Substring(0, 2).ToUpper() + "-diagrammi jäi pois tai on puutteellinen.\nProjekti: " +
                        row.Project + ", snr: " + row.Snr + ", (x:" + row.X.ToString("F3", nfi) + ", y:" +
                        row.Y.ToString("F3", nfi) + ", z:" + row.Z.ToString("F3", nfi) + ")");
                }
         }
      }

        public void DrawProfileDiagrams(List<SoundingsRow> rows, ref Globals g, NpSOptionsDs npsods)
        {
            DrawCommonDiagrams(rows, ref g, SoundingsDiagramType.ProfileDiagram, npsods);
        }

        public void DrawLineDiagrams(List<SoundingsRow> rows, ref Globals g, NpSOptionsDs npsods)
        {
            DrawCommonDiagrams(rows, ref g, SoundingsDiagramType.Line, npsods);
        }
        public void DrawPointDiagrams(List<SoundingsRow> rows, ref Globals g, NpSOptionsDs npsods)
        {
            DrawCommonDiagrams(rows, ref g, SoundingsDiagramType.Point, npsods);
        }

        public void DrawSheetDiagrams(List<SoundingsRow> rows, Point3d insertionPoint, ref Globals g, NpSOptionsDs npsods)
        {
            DrawCommonDiagrams(rows, ref g, SoundingsDiagramType.SoundingSheet, npsods, insertionPoint);
        }

        /// <summary>
        /// Passes a null insertion point, so the SoundingSheet branch leaves the draw point
        /// unchanged.
        /// </summary>
        private void DrawCommonDiagrams(List<SoundingsRow> rows, ref Globals g, SoundingsDiagramType type, NpSOptionsDs npsods)
        {
            DrawCommonDiagrams(rows, ref g, type, npsods, null);
        }

        /// <summary>
        /// Unlike the map and cross-section methods, the handler is configured once and collects
        /// every row before anything is drawn. Exceptions are not caught here, so they propagate to
        /// the caller.
        /// </summary>
        private void DrawCommonDiagrams(List<SoundingsRow> rows, ref Globals g, SoundingsDiagramType type, NpSOptionsDs npsods, Point3d insertionPoint)
        {
            gihAcad.Clear();
            gihAcad.SetGlobals(ref g);
            gihAcad.DrawOptions = npsods;
            gihAcad.DepthAxisMode = GeoImage.Axis.VerticalY;
            gihAcad.DiagramType = type;
            gihAcad.ScaleVector = new Point3d(2.0, 0.1, 2.0);
            gihAcad.SetScales(ref g, type);
            
            SoundingTypeSelector sts = general.soundingTypes;
            foreach(SoundingsRow row in rows)
            {
                DataSet dso = DataBaseOperations.GetSoundingDataSet(row.Project, row.Snr.ToString(), row.ID, sts);
                DataTable so = dso.Tables[sts.Soundings[row.ID]];
                DataTable com = dso.Tables["SO_ALLCOMMON"];
                DataTable typ = dso.Tables[sts.Measurements[row.ID]];
                DataTable granularity = null;
                if (dso.Tables.Contains("SO_GRANULARITY"))
                {
                    granularity = dso.Tables["SO_GRANULARITY"];
                }
                DataTable interpretedSoilTypes = null;
                if (npsods.Diagram[0].InterpretatedSoilTypes == true)
                {
                    interpretedSoilTypes = DataBaseOperations.GetDataTableUsingSoColsDef("TU_MEASURE", " where PROJEKTI = '" + EscapeSqlLiteral(row.Project) + "' and SNR = " + row.Snr.ToString(), sts);
                }
                gihAcad.AddGeoImage(so.Rows[0], com.Rows[0], typ, interpretedSoilTypes, granularity, row);
            }
            // Read after all rows are added and before positioning, because the Point and
            // SoundingSheet placements below scale the first row's elevation by it.
            Point3d totalScaleVector = gihAcad.GetTotalScaleVector();
            switch (type)
            {
                case SoundingsDiagramType.Point:
                    // With no rows, the draw point is left as it was and drawing still proceeds.
                    if (rows.Count > 0)
                    {
                        if (gihAcad.DepthAxisMode == GeoImage.Axis.VerticalY)
                        {
                            // Anchors the first sounding's elevation at the configured corner. For
                            // example, with a corner Y of 500, Z of 12 and a total Y scale of 1,
                            // the draw Y is 488.
                            gihAcad.DrawPoint = new Point3d(g.PointDiagramsCornerX, g.PointDiagramsCornerY - rows[0].Z * totalScaleVector.Y, 0);
                        }
                        else
                        {
                            gihAcad.DrawPoint = new Point3d(g.PointDiagramsCornerX, 0, g.PointDiagramsCornerY - rows[0].Z * totalScaleVector.Z);
                        }
                    }
                    
                    gihAcad.DrawGeoImages();
                    gihAcad.DrawHeaders(rs, ref g);
                    gihAcad.DrawGrainity(rs, ref g);
                    break;
                case SoundingsDiagramType.PolyLine:
                    // This call draws the grid and sets the draw point and scales itself, so it
                    // must run before DrawGeoImages.
                    gihAcad.DrawGridAndSetDrawPointAndScalesForPolyLineDiagram(ref g);
                    gihAcad.DrawGeoImages();
                    gihAcad.DrawHeaders(rs, ref g);
                    gihAcad.DrawGrainity(rs, ref g);
                    break;
                case SoundingsDiagramType.Line:
                    gihAcad.DrawGridAndSetDrawPointAndScalesForLineDiagram(ref g);
                    gihAcad.DrawGeoImages();
                    gihAcad.DrawHeaders(rs, ref g);
                    gihAcad.DrawGrainity(rs, ref g);
                    break;
                case SoundingsDiagramType.ProfileDiagram:
                    gihAcad.SetDrawPointAndScalesForProfileDiagram(ref g);
                    gihAcad.DrawGeoImages();
                    gihAcad.DrawHeaders(rs, ref g);
                    gihAcad.DrawGrainity(rs, ref g);
                    break;
                // Sheets and the default case draw only the images, with no headers or grain-size
                // output.
                case SoundingsDiagramType.SoundingSheet:
                    if (insertionPoint != null)
                    {
                        // Aligns the first row's elevation with the given insertion point, using
                        // the same offset as the Point case.
                        gihAcad.DrawPoint = new Point3d(insertionPoint.X, insertionPoint.Y - rows[0].Z * totalScaleVector.Y, 0);
                    
                    }
                    gihAcad.DrawGeoImages();
                    break;
                default:
                    gihAcad.DrawGeoImages();
                    break;
            }
        }
    }
}
