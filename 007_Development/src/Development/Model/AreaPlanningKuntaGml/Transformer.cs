/*
 * Supports conversion between plan-drawing regulations and the mapping file. The constructor
 * prepares a plan database and a regulation database for a general or a detailed plan, and
 * GetDbRegulationCode and GetRegulationText turn mapping codes into database codes and texts.
 * Static helpers place labels: GetInternalPoint finds a point strictly inside a polygon with holes
 * by testing candidates against a temporary MPolygon, and GetTextPosition puts text beside a
 * line's first segment. FindFile resolves support files through AutoCAD's search path first and
 * then relative to the assembly folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.IO;

namespace AreaPlanningKuntaGml
    {
    /**************************************************************
     * Näihin yleisiin määräysten muunnos/VID kaavojen muunnos
     * 
     * 
     * 
     * 
     * */
    public class Transformer
        {
        internal static string MappingFileName { get { return "YleiskaavaKuntaGMLVastaavuudet.xml"; } }
        /// <summary>
        /// Resolves to the user's Personal (Documents) folder.
        /// </summary>
        internal static string DefaultFileName { get { return Path.Combine( System.Environment.GetFolderPath( Environment.SpecialFolder.Personal ), "YleiskaavaKuntaGMLExport.gml" ); } }

        internal bool IsVIDPlan { get; set; } = false;

        /// <summary>
        /// Selects the "Y_" or "A_" prefix in GetDbRegulationCode.
        /// </summary>
        protected bool _isGeneralPlan = true;
        private AreaPlanningDatabase.PlanDatabase _planDb = new AreaPlanningDatabase.PlanDatabase();
        private AreaPlanningRegulations.RegulationDatabase _regulations = new AreaPlanningRegulations.RegulationDatabase();
        private readonly HashSet<string> _noGuideLineRegulations = new HashSet<string>()
            {
            "002", "004", "005", "006", "008", // VR-kapea
            "092", // kesk osuus maatal onkel
            "094", "095", "096", "097",
            "099", // pienta liiker
            "100","101","103", "104", // merkille pantava rakennus
            "108","109","110", // luonnonsuojelualue
            "120","122" // muinaismuistoalue
            };

        /// <summary>
        /// PlanType is set before the menu file name is copied to the plan database. Setup failures
        /// are only written out, so construction succeeds even without settings or descriptions.
        /// </summary>
        public Transformer( bool isGeneralPlan )
            {
            _isGeneralPlan = isGeneralPlan;

            _regulations.PlanType = isGeneralPlan ? AreaPlanningRegulations.PlanType.GeneralPlan : AreaPlanningRegulations.PlanType.DetailedPlan;
            _planDb.regulationMenuFileName = _regulations.regulationMenuFileName;

            try
                {
                if (!_planDb.FindGARNOTROSettings())
                    Drawing.WriteLine( " ValuePack-asennustietoja ei löytynyt." );

                if (!_planDb.ReadDescriptionsFromRegulationFile())
                    Drawing.WriteLine( " Määräystietojen luku ei onnistunut." );
                }
            catch (Exception ex)
                {
                Drawing.WriteLine( " Virhe tiedonsiirron alustuksessa : " + ex.ToString() );
                }
            }


        internal AreaPlanningDatabase.PlanDatabase Plan
            {
            get { return _planDb; }
            }

        internal string GetDbRegulationCode( string mappingRegulationCode )
            {
            if (mappingRegulationCode == null)
                return null;

            // For example, "101" becomes "Y_101" for a general plan and "A_101" for a detailed
            // plan.
            return (_isGeneralPlan ? "Y_" : "A_") + mappingRegulationCode;
            }

        /// <summary>
        /// Usage areas take their text from the section's text map, and other sections take the
        /// database template. A template containing a %s placeholder yields null, and a missing
        /// template passes through as null.
        /// </summary>
        internal string GetRegulationText( MappingSection section, string mappingRegulationCode )
            {
            if (section.IsUsageArea)
                return section.GetDwgTextMappingValue( mappingRegulationCode );

            string template = AreaPlanningDatabase.PlanDatabase.GetRegulationTextTemplate( GetDbRegulationCode( mappingRegulationCode ) );
            if (template?.Contains( "%s" ) == true)
                template = null;

            return template;
            }

        /// <summary>
        /// Tries the bounding-box centre of the first (outer) ring first. If that point is not
        /// strictly inside, for example because it falls in a hole or a concave notch, circles
        /// around the ring's first vertex are probed. Counts 4, 20 and 100 form the outer loop and
        /// radii 0.5, 0.1 and 0.01 the inner loop, for at most 12+60+300=372 tests, and the first
        /// hit is returned.
        /// </summary>
        internal static Point2d? GetInternalPoint( List<List<GeometryCurve>> polygonRings )
            {
            if ((polygonRings == null) || !polygonRings.Any())
                return null;

            Point2d? areaPt = GetAreaPoint( polygonRings[0] );
            if (areaPt == null)
                return null;


            // The MPolygon is only a test object and is disposed when the search ends.
            using (MPolygon polygon = CreateMPolygon( polygonRings ))
                {
                if (IsInsideMPolygon( areaPt.Value, polygon ))
                    return areaPt;

                Point2d origPt = polygonRings[0][0].BulgeVertices[0].Vertex;
                int[] checkNums = new int[] { 4, 20, 100 };
                double[] checkRadii = new double[] { 0.5, 0.1, 0.01 };
                foreach (int num in checkNums)
                    {
                    foreach (double r in checkRadii)
                        {
                        // Probing starts straight above the vertex and turns counterclockwise by
                        // 2π/num, so num 4 tests above, left, below and right.
                        Vector2d offset = new Vector2d( 0, r );
                        double angleIncrement = (2 * Math.PI) / num;
                        for (int n = 0; n < num; ++n)
                            {
                            Point2d pt = origPt + offset;
                            if (IsInsideMPolygon( pt, polygon ))
                                return pt;

                            offset = offset.RotateBy( angleIncrement );
                            }
                        }
                    }
                }

            //luennon aikana/ennen esiintyneetkin hienojakoiset kuviot voivat olla jäljellä, eikä IsInside löydä sopivaa pistettä
            return null;

            }

        /// <summary>
        /// Builds the extents of all curve points. Points (0,0) and (4,2) give the centre (2,1), or
        /// (4,2) when getUpperRightCorner is set.
        /// </summary>
        internal static Point2d? GetAreaPoint( List<GeometryCurve> curves, bool getUpperRightCorner = false )
            {
            if ((curves == null) || !curves.Any())
                return null;

            Extents3d extents = new Extents3d();
            foreach (GeometryCurve curve in curves)
                {
                foreach (Point2d pt in curve.Pts)
                    {
                    extents.AddPoint( new Point3d( pt.X, pt.Y, 0 ) );
                    }
                }

            Extents2d extents2d = new Extents2d( extents.MinPoint.X, extents.MinPoint.Y, extents.MaxPoint.X, extents.MaxPoint.Y );
            return getUpperRightCorner ? extents2d.MaxPoint : (extents2d.MinPoint + ((extents2d.MaxPoint - extents2d.MinPoint) / 2.0));
            }

        /// <summary>
        /// Each loop joins the bulge vertices of its curves in order. The first ring is marked
        /// exterior and every later ring interior, so callers must pass the outer boundary first.
        /// </summary>
        private static MPolygon CreateMPolygon( List<List<GeometryCurve>> curves )
            {
            MPolygon mpoly = new MPolygon();
            int ringNumber = 0;

            LoopDirection loopDir = LoopDirection.Exterior;
            foreach (List<GeometryCurve> ring in curves)
                {
                // Create MPolygonLoops
                MPolygonLoop boundary = new MPolygonLoop();

                //Create BulgeVertices
                foreach (GeometryCurve curve in ring)
                    {
                    foreach (BulgeVertex pt in curve.BulgeVertices)
                        {
                        boundary.Add( pt );
                        }
                    }

                // Insert the MPolygonLoops sequentially outer/inner
                mpoly.InsertMPolygonLoopAt( ringNumber, boundary, false, 0.0001 );

                //ainakin joskus MPolygon muuttaa loopin suuntaa annettuun verrattuna, annetaan ajan mukana olevan suunnan pysyä samana
                mpoly.SetLoopDirection( ringNumber, loopDir );
                loopDir = LoopDirection.Interior;

                ++ringNumber;
                }

            return mpoly;
            }

        //This function checks whether a point is strictly inside or strictly outside of an MPolygon.
        private static bool IsInsideMPolygon( Point2d pt, MPolygon polygon )
            {
            // A point counts as inside only if exactly one loop is hit and that loop is marked
            // exterior; boundary hits return two indices and fail.
            IntegerCollection indices = polygon.IsPointInsideMPolygon( new Point3d( pt.X, pt.Y, 0 ), 0.0001 );

            //If we have 1 result, then the point is inside the MPolygon
            //If we have 2 results, then the point is on the boundary of hatching within the MPolygon
            //If we have 0 results, the point lies ouside the MPolygon
            return ((indices.Count == 1) && (polygon.GetLoopDirection( indices[0] ) == LoopDirection.Exterior));
            }

        /// <summary>
        /// Only the first curve's bulge vertices are used.
        /// </summary>
        internal static Point2d? GetTextPosition( List<GeometryCurve> curves, double distFromLine, out double textAngle )
            {
            textAngle = 0;
            if ((curves == null) || !curves.Any())
                return null;

            return GetTextPosition( curves.First().BulgeVertices, distFromLine, out textAngle );
            }

        /// <summary>
        /// A single vertex is returned as is with angle 0. Otherwise the midpoint of the first
        /// segment is moved distFromLine to the left of its direction. For (0,0)→(10,0) with
        /// distance 2, the angle is 0 and the result is (5,2).
        /// </summary>
        internal static Point2d? GetTextPosition( List<BulgeVertex> linePts, double distFromLine, out double textAngle )
            {
            textAngle = 0;
            if ((linePts == null) || !linePts.Any())
                return null;

            Point2d startPt = linePts[0].Vertex;
            if (linePts.Count == 1)
                return startPt;

            Vector2d v = linePts[1].Vertex - startPt;
            textAngle = v.Angle;

            Point2d midPt = startPt + (v / 2.0);

            Vector2d vOffset = (new Vector2d( distFromLine, 0.0 )).RotateBy( textAngle + (Math.PI / 2.0 /*kohtisuoraan*/) );
            // An angle between π/2 and the fixed bound is turned by π, which flips the offset side
            // too. For (10,0)→(0,0) the angle π gives the offset (0,-2), which becomes (0,2) with
            // angle 2π, so the text again lands at (5,2).
            if ((textAngle > Math.PI / 2.0) && (textAngle < 4.71238898038469))
                {
                // vältetään rivin kirjoittamista "ylösalaisin"
                vOffset = vOffset.RotateBy( Math.PI );
                textAngle += Math.PI;
                }

            return midPt + vOffset;
            }

        /// <summary>
        /// A result from AutoCAD's search is returned without an existence check, and its
        /// exceptions are ignored. Otherwise the path is built from the assembly folder: ..\Kaava
        /// for ordinary files, and ..\base\kaava\sym then ..\base\geo\sym for symbols. Null is
        /// returned if that file does not exist.
        /// </summary>
        internal static string FindFile( string fileName, bool isSymbol = false )
            {
            string foundFile = null;
            try
                {
                foundFile = HostApplicationServices.Current.FindFile( fileName, null, FindFileHint.Default );
                }
            catch (Exception)
                {
                }
            if (foundFile == null)
                {
                //ValuePack puuttuu / ei löydy, testataan projektispesifisstä sijainnista (esim. back/Yleiskaavat/Yleiskaava/Kaava/yleiskaavat.mnu
                UriBuilder uri = new UriBuilder( System.Reflection.Assembly.GetExecutingAssembly().CodeBase );
                // CodeBase is a URI, so its path is unescaped to get a usable folder name.
                string dir = Path.GetDirectoryName( Uri.UnescapeDataString( uri.Path ) );

                if (isSymbol)
                    {
                    foundFile = Path.Combine( new string[] { dir, "..", "base", "kaava", "sym", fileName } );
                    if (!File.Exists( foundFile ))
                        foundFile = Path.Combine( new string[] { dir, "..", "base", "geo", "sym", fileName } );
                    }
                else
                    foundFile = Path.Combine( dir, "..", "Kaava", fileName );

                if (!File.Exists( foundFile ))
                    return null;
                }

            return foundFile;
            }
        }
    }
