/*
 * Turns column/value dictionaries and AutoCAD entities into Oracle SQL text: INSERT, SELECT,
 * UPDATE and DELETE statements with WHERE clauses, plus MDSYS.SDO_GEOMETRY constructor
 * expressions. The statement builders pass every value through BuildValue with its column name,
 * and the columnTypes table filled by the constructor decides whether that value is quoted,
 * wrapped in TO_DATE or a point constructor, or written unchanged. Geometry-typed columns are
 * written unchanged, so text from the entity overloads can serve as their value. Every coordinate
 * goes through PointToString, which subtracts originPt and prints six decimals with the shared
 * numFormat, and every geometry carries the current SrId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AreaPlanningDatabase
{
    class SqlBuilder
    {
        /// <summary>
        /// Decides how BuildValue renders a value: Number, Line, Polygon and AnyGeometry are
        /// emitted verbatim, Date and Point are wrapped in SQL constructors, and String is
        /// single-quoted.
        /// </summary>
        public enum ColumnType
        {
            Number,
            String,
            Date,
            Point,
            Line,
            Polygon,
            AnyGeometry
        }

        /// <summary>
        /// Static, so all instances share one format; each constructor call rebuilds it with the
        /// same settings. Its decimal point is always "." and it has no group separator, whatever
        /// the machine culture.
        /// </summary>
        public static NumberFormatInfo numFormat;

        /// <summary>
        /// Subtracted from every X and Y in PointToString, shifting all output coordinates. For
        /// example, origin (1000,2000) and point (1500.25,2100) give "500.250000,100.000000"; the
        /// default (0,0) leaves them unchanged.
        /// </summary>
        public Point2d originPt = new Point2d(0.0, 0.0);
        /// <summary>
        /// Written as the SRID of every SDO_GEOMETRY this instance builds; set SrId before building
        /// values to change it.
        /// </summary>
        private string srId = "262148";

        /// <summary>
        /// Keys use the default case-sensitive comparer, so a column name must match the upper-case
        /// entries exactly or it is treated as String.
        /// </summary>
        private Dictionary<string, ColumnType> columnTypes = new Dictionary<string, ColumnType>();             

        public SqlBuilder()
        {
            // en-US is taken with user overrides disabled, then the separators are forced
            // explicitly so "F6" output is culture-independent.
            numFormat = new CultureInfo("en-US", false).NumberFormat;
            numFormat.NumberDecimalSeparator = ".";
            numFormat.NumberGroupSeparator = "";
            numFormat.NumberDecimalDigits = 6;

            // Built-in mapping of known column names; any name not listed here falls back to
            // ColumnType.String in BuildValue.
            columnTypes["PLANID"] = ColumnType.Number;
            columnTypes["PLANPROPOSED"] = ColumnType.Date;
            columnTypes["PLANAPPROVED"] = ColumnType.Date;
            columnTypes["PLANCONFIRMED"] = ColumnType.Date;
            columnTypes["PLANTOPRESENT"] = ColumnType.Date;
            columnTypes["PLANATPRESENT"] = ColumnType.Date;
            columnTypes["COMMUNENUMBER"] = ColumnType.Number;
            columnTypes["PLANPHASEID"] = ColumnType.Number;
            columnTypes["PLANTYPEID"] = ColumnType.Number;
            columnTypes["REGCOLLECTIONID"] = ColumnType.Number;
            columnTypes["INFOPOSITION"] = ColumnType.Point;
            columnTypes["PLANBOUNDARY"] = ColumnType.Polygon;
            columnTypes["BORDERTYPE"] = ColumnType.Number;
            columnTypes["BORDERID"] = ColumnType.Number;
            columnTypes["BORDERGEOMETRY"] = ColumnType.Line;

            columnTypes["REGLIBID"] = ColumnType.Number;
            columnTypes["USAGEID"] = ColumnType.Number;
            columnTypes["USAGETEXTSIZE"] = ColumnType.Number;
            columnTypes["USAGEPT"] = ColumnType.Point;

            columnTypes["LINEID"] = ColumnType.Number;
            columnTypes["LINETEXTANGLE"] = ColumnType.Number;
            columnTypes["LINETEXTSIZE"] = ColumnType.Number;
            columnTypes["LINETEXTPT"] = ColumnType.Point;
            columnTypes["LINEGEOMETRY"] = ColumnType.Line;

            columnTypes["TEXTID"] = ColumnType.Number;
            columnTypes["TEXTANGLE"] = ColumnType.Number;
            columnTypes["TEXTSIZE"] = ColumnType.Number;
            columnTypes["TEXTPT"] = ColumnType.Point;

            columnTypes["SYMBOLID"] = ColumnType.Number;
            columnTypes["SYMBOLANGLE"] = ColumnType.Number;
            columnTypes["SYMBOLSCALE"] = ColumnType.Number;
            columnTypes["SYMBOLPT"] = ColumnType.Point;
         
            columnTypes["GENREGPT"] = ColumnType.Point;
            columnTypes["GENREGROWNR"] = ColumnType.Number;

            columnTypes["PGGEOMETRY"] = ColumnType.Polygon;

            columnTypes["ROWNUM"] = ColumnType.Number;
            columnTypes["GEOMETRY"] = ColumnType.AnyGeometry;
        }

        public string SrId
        {
            get { return srId; }
            set { srId = value; }
        }

        /// <summary>
        /// Assigning a new dictionary replaces the whole table, including every built-in mapping
        /// from the constructor.
        /// </summary>
        public Dictionary<string, ColumnType> ColumnTypes
        {
            get { return columnTypes; }
            set { columnTypes = value; }
        }

        /// <summary>
        /// Builds "INSERT INTO table(c1,c2) VALUES (v1,v2)". columnData needs at least one entry,
        /// because each list is closed by removing its last character, which is a trailing comma
        /// only when a column was added.
        /// </summary>
        public string BuildInsert(string table, Dictionary<string, string> columnData)
        {
            string sqlCommand = "INSERT INTO " + table + "(";

            foreach (string column in columnData.Keys)
            {
                sqlCommand += column + ",";
            }

            sqlCommand = sqlCommand.Remove(sqlCommand.Length - 1);
            sqlCommand += ") VALUES (";

            // The same unmodified dictionary is enumerated again, so the values come out in the
            // same order as the column names above.
            foreach (KeyValuePair<string, string> pair in columnData)
            {
                sqlCommand += BuildValue(pair.Value, pair.Key) + ",";
            }

            sqlCommand = sqlCommand.Remove(sqlCommand.Length - 1);
            sqlCommand += ")";

            return sqlCommand;
        }

        /// <summary>
        /// Column names are written as given, comma-separated; the WHERE part comes from BuildWhere
        /// and is empty when whereData is empty.
        /// </summary>
        public string BuildSelect(string table, List<string> columns, Dictionary<string, string> whereData)
        {
            string sqlCommand = "SELECT ";

            foreach (string column in columns)
            {
                sqlCommand += column + ",";
            }

            sqlCommand = sqlCommand.Remove(sqlCommand.Length - 1);
            sqlCommand += " FROM " + table + BuildWhere(whereData);

            return sqlCommand;
        }

        /// <summary>
        /// With an empty whereData no WHERE clause is added, so the statement applies to every row
        /// of the table.
        /// </summary>
        public string BuildDelete(string table, Dictionary<string, string> whereData)
        {
            return "DELETE FROM " + table + BuildWhere(whereData);
        }

        /// <summary>
        /// Each pair becomes "column=value" rendered by the column's type; columnData must hold at
        /// least one pair for the trailing-comma removal to leave valid text.
        /// </summary>
        public string BuildUpdate(string table, Dictionary<string, string> columnData, Dictionary<string, string> whereData)
        {
            string sqlCommand = "UPDATE " + table + " SET ";

            foreach (KeyValuePair<string, string> pair in columnData)
            {
                string column = pair.Key;
                sqlCommand += column + "=" + BuildValue(pair.Value, column) + ",";
            }

            sqlCommand = sqlCommand.Remove(sqlCommand.Length - 1);
            sqlCommand += BuildWhere(whereData);

            return sqlCommand;
        }

        /// <summary>
        /// Joins "column=value" terms with AND, values rendered by column type. For example,
        /// {PLANID:"7", TEXTSIZE:""} gives " WHERE PLANID=7 AND TEXTSIZE=NULL". The leading space
        /// lets callers append the result directly to a table name.
        /// </summary>
        public string BuildWhere(Dictionary<string, string> whereData)
        {
            if (whereData.Count == 0)
            {
                return "";
            }

            string sqlCommand = " WHERE ";

            foreach (KeyValuePair<string, string> pair in whereData)
            {
                string column = pair.Key;
                sqlCommand += column + "=" + BuildValue(pair.Value, column) + " AND ";
            }

            // Strips the final " AND ", which is exactly five characters.
            sqlCommand = sqlCommand.Remove(sqlCommand.Length - 5);

            return sqlCommand;
        }

        /// <summary>
        /// Looks up the column's type and falls back to String, so an unknown column such as "NAME"
        /// with value "a" becomes 'a'.
        /// </summary>
        public string BuildValue(string value, string columnName)
        {
            ColumnType columnType;

            if (!columnTypes.TryGetValue(columnName, out columnType))
            {
                columnType = ColumnType.String;
            }

            return BuildValue(value, columnType);
        }

        /// <summary>
        /// A null or empty value always becomes NULL, before the type is considered.
        /// </summary>
        public string BuildValue(string value, ColumnType columnType)
        {
            if (value == null || value == "")
            {
                return "NULL";
            }

            // These types are emitted exactly as given, so the caller must supply valid SQL text
            // such as a number literal or an SDO_GEOMETRY expression.
            if (columnType == ColumnType.Number || columnType == ColumnType.Line || columnType == ColumnType.Polygon || columnType == ColumnType.AnyGeometry)
            {
                return value;
            }

            if (columnType == ColumnType.Date)
            {
                // The value must be in day.month.year form to match the 'DD.MM.YYYY' mask;
                // embedded quotes are doubled like any string literal.
                return "TO_DATE('" + value.Replace("'", "''") + "','DD.MM.YYYY')";
            }

            if (columnType == ColumnType.Point)
            {
                // The value is expected to hold "x,y" already, which becomes the first two
                // ordinates of a 2D point (gtype 2001) with a NULL Z.
                return "MDSYS.SDO_GEOMETRY(2001," + srId + ",MDSYS.SDO_POINT_TYPE(" + value + ",NULL),NULL,NULL)";
            }

            // Default String rendering: single quotes are doubled, so O'Neil becomes 'O''Neil'.
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Only X and Y are used; Z is dropped and the point is shifted by originPt.
        /// </summary>
        public string BuildValue(Point3d pt)
        {
            return "MDSYS.SDO_GEOMETRY(2001," + srId + ",MDSYS.SDO_POINT_TYPE(" + PointToString(pt) + ",NULL),NULL,NULL)";
        }

        public string BuildValue(Point2d pt)
        {
            return "MDSYS.SDO_GEOMETRY(2001," + srId + ",MDSYS.SDO_POINT_TYPE(" + PointToString(pt) + ",NULL),NULL,NULL)";
        }

        /// <summary>
        /// Always six decimals with no grouping, e.g. 1234567.5 gives "1234567.500000".
        /// </summary>
        public string DoubleToString(double fv)
        {
            return fv.ToString("F6", numFormat);
        }

        /// <summary>
        /// Dispatches on the runtime entity type to the matching geometry overload; any other
        /// entity type yields an empty string. isPolygon only reaches the Polyline and Circle
        /// overloads, and tr is only needed to open the vertices of a Polyline2d.
        /// </summary>
        public string BuildValue(Entity ent, bool isPolygon, Transaction tr)
        {
            if (ent is Polyline)
            {
                return BuildValue(ent as Polyline, isPolygon);
            }
            if (ent is Line)
            {
                return BuildValue(ent as Line);
            }
            if (ent is Circle)
            {
                return BuildValue(ent as Circle, isPolygon);
            }
            if (ent is Solid)
            {
                return BuildValue(ent as Solid);
            }
            if (ent is Hatch)
            {
                return BuildValue(ent as Hatch);
            }
            if (ent is Polyline2d)
            {
                return BuildValue(ent as Polyline2d, tr);
            }
            if (ent is Arc)
            {
                return BuildValue(ent as Arc);
            }
            if (ent is Face)
            {
                return BuildValue(ent as Face);
            }
            if (ent is MPolygon)
            {
                return BuildValue(ent as MPolygon);
            }

            return "";
        }

        /// <summary>
        /// Builds a compound polygon (gtype 2003) with one ring per non-annotation loop: 1005 for
        /// exterior loops and 2005 for interior ones. counter is the 1-based position in the
        /// ordinate array where the next subelement starts, as Oracle Spatial offsets are counted.
        /// </summary>
        public string BuildValue(MPolygon polygon)
        {
            int counter = 1;

            string sdoElemInfoArray = "";
            string sdoOrdinateArray = "";

            for (int i = 0; i < polygon.NumMPolygonLoops; i++)
            {
                if (polygon.GetLoopDirection(i) != LoopDirection.Annotation)
                {
                    MPolygonLoop curLoop = polygon.GetMPolygonLoopAt(i);
                    bool isInterior = polygon.GetLoopDirection(i) == LoopDirection.Interior;
                    string et = "1005";
                    if (isInterior)
                    {
                        et = "2005";
                    }
                    // The last loop entry is left out as a vertex; the ring is closed by appending
                    // the first vertex after the inner loop.
                    int numPts = curLoop.Count - 1;

                    // Ring header: start offset, ring type, and the number of subelements, which
                    // is one per vertex, straight or arc.
                    sdoElemInfoArray += (counter) + "," + et + "," + numPts + ",";

                    for (int j = 0; j < numPts; j++)
                    {
                        BulgeVertex curVertex = curLoop[j];

                        sdoOrdinateArray += PointToString(curVertex.Vertex) + ",";

                        // A bulge above 0.0001 makes this segment a three-point arc
                        // (interpretation 2), so its middle point is written after the start
                        // vertex.
                        if (Math.Abs(curVertex.Bulge) > 0.0001)
                        {
                            sdoElemInfoArray += (counter) + ",2,2,";

                            BulgeVertex nextVertex = curLoop[j + 1];

                            CircularArc2d arc = new CircularArc2d();

                            // For interior rings the arc is built from the next vertex back to
                            // this one with the bulge negated; only its middle point is used.
                            if (isInterior)
                            {
                                arc.Set(nextVertex.Vertex, curVertex.Vertex, -curVertex.Bulge, false);
                            }
                            else
                            {
                                arc.Set(curVertex.Vertex, nextVertex.Vertex, curVertex.Bulge, false);
                            }

                            sdoOrdinateArray += PointToString(ArcMiddlePoint(arc)) + ",";

                            // Four ordinates were consumed: the vertex (2) and the arc middle
                            // point (2). A straight segment consumes only its vertex, hence +2
                            // below.
                            counter += 4;
                        }
                        else
                        {
                            sdoElemInfoArray += (counter) + ",2,1,";
                            counter += 2;
                        }
                    }
                    // Closing point of the ring; the counter advances past it so the next ring's
                    // offset starts after it.
                    sdoOrdinateArray += PointToString(curLoop[0].Vertex) + ",";
                    counter += 2;
                }
            }

            // Trailing commas are removed here, so at least one non-annotation loop must exist;
            // with none, Remove is called with -1 and throws.
            return "MDSYS.SDO_GEOMETRY(2003," + srId + ",NULL,MDSYS.SDO_ELEM_INFO_ARRAY(" + sdoElemInfoArray.Remove(sdoElemInfoArray.Length - 1) + "),MDSYS.SDO_ORDINATE_ARRAY(" + sdoOrdinateArray.Remove(sdoOrdinateArray.Length - 1) + "))";
        }

        /// <summary>
        /// Builds either a compound line string (gtype 2002, etype 4) or a compound polygon ring
        /// (gtype 2003, etype 1005), with one subelement per segment, straight or three-point arc.
        /// </summary>
        public string BuildValue(Polyline pline, bool isPolygon)
        {
            int numberOfVertices = pline.NumberOfVertices;
            int counter = 1;
            string sdoElemInfoArray = "";
            string sdoOrdinateArray = "";

            for (int i = 0; i < numberOfVertices; i++)
            {
                sdoOrdinateArray += PointToString(pline.GetPoint2dAt(i)) + ",";

                // Only segments between consecutive vertices are handled here; the closing segment
                // from the last vertex back to the first is added after the loop when needed.
                if (i < (numberOfVertices - 1))
                {
                    // Arcs with a bulge of 0.0005 or less are written as straight segments.
                    if (pline.GetSegmentType(i) == SegmentType.Arc && Math.Abs(pline.GetBulgeAt(i)) > 0.0005)
                    {
                        sdoElemInfoArray += counter + ",2,2,";
                        CircularArc2d arc = pline.GetArcSegment2dAt(i);
                        sdoOrdinateArray += PointToString(ArcMiddlePoint(arc)) + ",";

                        counter += 4;
                    }
                    else
                    {
                        sdoElemInfoArray += counter + ",2,1,";

                        counter += 2;
                    }
                }
            }

            string et = "2002";
            string it = "4";

            if (isPolygon)
            {
                et = "2003";
                it = "1005";
            }

            // Number of subelements in the compound header: one per segment, so n-1 when open.
            int eii = numberOfVertices - 1;

            // Treats the shape as closed when the polyline is closed or a polygon is requested,
            // adding the closing segment, its arc middle point if it is an arc, and the first
            // vertex again.
            if (pline.Closed | isPolygon)
            {
                if (pline.GetSegmentType(numberOfVertices - 1) == SegmentType.Arc)
                {
                    CircularArc2d arc = pline.GetArcSegment2dAt(numberOfVertices - 1);
                    sdoOrdinateArray += PointToString(ArcMiddlePoint(arc)) + ",";
                    sdoElemInfoArray += counter + ",2,2";
                }
                else
                {
                    sdoElemInfoArray += counter + ",2,1";
                }

                sdoOrdinateArray += PointToString(pline.GetPoint2dAt(0));
                eii = numberOfVertices;
            }
            else
            {
                // Open case: only the trailing commas are dropped; no closing segment is added.
                sdoOrdinateArray = sdoOrdinateArray.Remove(sdoOrdinateArray.Length - 1);
                sdoElemInfoArray = sdoElemInfoArray.Remove(sdoElemInfoArray.Length - 1);
            }

            // Compound header "1,etype,count" followed by the subelement triplets. For an open
            // three-vertex polyline with straight segments: "1,4,2,1,2,1,3,2,1".
            string sdoElemString = "1," + it + "," + eii + "," + sdoElemInfoArray;
            // A two-vertex open polyline has one segment, so the compound header is dropped and a
            // plain line string such as "1,2,1" is emitted.
            if (numberOfVertices == 2 && !(pline.Closed | isPolygon))
            {
                sdoElemString = sdoElemInfoArray;
            }
            return "MDSYS.SDO_GEOMETRY(" + et + "," + srId + ",NULL,MDSYS.SDO_ELEM_INFO_ARRAY(" + sdoElemString + "),MDSYS.SDO_ORDINATE_ARRAY(" + sdoOrdinateArray + "))";
        }

        /// <summary>
        /// Reads every vertex through the transaction; if any vertex has a start or end width above
        /// 0.0001, the wide polyline is turned into an outline polygon instead of a line.
        /// </summary>
        public string BuildValue(Polyline2d pline2d, Transaction tr)
        {
            bool polygon = false;

            Point2dCollection pts = new Point2dCollection();
            DoubleCollection dcStart = new DoubleCollection();
            DoubleCollection dcEnd = new DoubleCollection();
          
            foreach (ObjectId oid in pline2d)
            {
                Vertex2d vertex = (Vertex2d)tr.GetObject(oid, OpenMode.ForRead);

                Point3d p = pline2d.VertexPosition(vertex);
                pts.Add(new Point2d(p.X, p.Y));

                double startWidth = vertex.StartWidth;
                double endWidth = vertex.EndWidth;

                if (startWidth > 0.0001 || endWidth > 0.0001)
                {
                    polygon = true;
                }

                dcStart.Add(startWidth);
                dcEnd.Add(endWidth);
            }

            // Each wide segment is offset by half its width to both sides: mpts collects one side
            // going forward and opts the other side, which is later appended in reverse to walk
            // back around the outline.
            if (polygon)
            {
                Point2dCollection mpts = new Point2dCollection();
                Point2dCollection opts = new Point2dCollection();

                int ccount = pts.Count;
                for (int i = 0; i < ccount; i++)
                {
                    Point2d pt = new Point2d(pts[i].X, pts[i].Y);
                    double start = dcStart[i];
                    double end = dcEnd[i];
                    if (i < (ccount - 1))
                    {
                        if (start > 0.0001 || end > 0.0001)
                        {
                            Point2d pt2 = new Point2d(pts[i + 1].X, pts[i + 1].Y);

                            double a = pt.GetVectorTo(pt2).Angle;

                            Vector2d diff = new Vector2d(1, 0);

                            // Subtracting 1.5708 (about a quarter turn) points the unit vector
                            // perpendicular to the segment. Example: segment (0,0) to (10,0) with
                            // start width 2 gives angle 0, offset (0,-1), so mpts gets (0,-1) and
                            // opts gets (0,1).
                            diff = diff.RotateBy(a - 1.5708);
                            diff *= start / 2;

                            mpts.Add(pt + diff);
                            opts.Add(pt - diff);

                            diff = new Vector2d(1, 0);
                            diff = diff.RotateBy(a - 1.5708);
                            diff *= end / 2;

                            mpts.Add(pt2 + diff);
                            opts.Add(pt2 - diff);
                        }
                        else
                        {
                            // Segments without width contribute their start vertex unchanged to
                            // both sides.
                            mpts.Add(pts[i]);
                            opts.Add(pts[i]);
                        }
                    }
                    else
                    {
                        // The last vertex has no following segment and is added only to the
                        // forward side.
                        mpts.Add(pts[i]);
                    }
                }
                pts.Clear();
                for (int i = 0; i < mpts.Count; i++) pts.Add(mpts[i]);
                for (int i = opts.Count - 1; i >= 0; i--) pts.Add(opts[i]);
            }

            int counter = 1;
            string sdoElemInfoArray = "";
            string sdoOrdinateArray = "";

            for (int i = 0; i < pts.Count; i++)
            {
                sdoOrdinateArray += PointToString(pts[i]) + ",";
                sdoElemInfoArray += counter + ",2,1,";
                counter += 2;
            }

            // Header "1,2,1" means a straight line string; "1,1003,1" means an exterior polygon
            // ring of straight segments.
            string et = "2002";
            string it = "2";

            if (polygon)
            {
                et = "2003";
                it = "1003";
            }

            // A closed line repeats its first point at the end; otherwise, including the polygon
            // case, only the trailing comma is removed.
            if (pline2d.Closed && !polygon)
            {
                sdoOrdinateArray += PointToString(pts[0]);
            }
            else
            {
                sdoOrdinateArray = sdoOrdinateArray.Remove(sdoOrdinateArray.Length - 1);
            }

            return "MDSYS.SDO_GEOMETRY(" + et + "," + srId + ",NULL,MDSYS.SDO_ELEM_INFO_ARRAY(1," + it + ",1),MDSYS.SDO_ORDINATE_ARRAY(" + sdoOrdinateArray + "))";
        }

        /// <summary>
        /// Encodes the circle as points at west, north, east, south and back to west, read with
        /// interpretation 2 as two three-point arcs. Example: center (10,10), radius 5 gives
        /// (5,10),(10,15),(15,10),(10,5),(5,10). With isPolygon it becomes an exterior ring (1003).
        /// </summary>
        public string BuildValue(Circle circle, bool isPolygon)
        {
            Point2d center = new Point2d(circle.Center.X, circle.Center.Y);
            double radius = circle.Radius;

            string sdoOrdinateArray = PointToString(new Point2d(center.X - radius, center.Y)) + "," +
                PointToString(new Point2d(center.X, center.Y + radius)) + "," +
                PointToString(new Point2d(center.X + radius, center.Y)) + "," +
                PointToString(new Point2d(center.X, center.Y - radius)) + "," +
                PointToString(new Point2d(center.X - radius, center.Y));

            string et = "2002";
            string it = "2";

            if (isPolygon)
            {
                et = "2003";
                it = "1003";
            }

            return "MDSYS.SDO_GEOMETRY(" + et + "," + srId + ",NULL,MDSYS.SDO_ELEM_INFO_ARRAY(1," + it + ",2),MDSYS.SDO_ORDINATE_ARRAY(" + sdoOrdinateArray + "))";
        }

        /// <summary>
        /// A single three-point arc line string: start point, parameter middle point, end point.
        /// </summary>
        public string BuildValue(Arc arc)
        {
            string sdoOrdinateArray = PointToString(arc.StartPoint) + "," + PointToString(ArcMiddlePoint(arc)) + "," + PointToString(arc.EndPoint);

            string et = "2002";
            string it = "2";

            return "MDSYS.SDO_GEOMETRY(" + et + "," + srId + ",NULL,MDSYS.SDO_ELEM_INFO_ARRAY(1," + it + ",2),MDSYS.SDO_ORDINATE_ARRAY(" + sdoOrdinateArray + "))";
        }

        /// <summary>
        /// A two-point straight line string; Z values are dropped.
        /// </summary>
        public string BuildValue(Line line)
        {
            Point2d p1 = new Point2d(line.StartPoint.X, line.StartPoint.Y);
            Point2d p2 = new Point2d(line.EndPoint.X, line.EndPoint.Y);

            string sdoOrdinateArray = PointToString(p1) + "," + PointToString(p2);

            return "MDSYS.SDO_GEOMETRY(2002," + srId + ",NULL,MDSYS.SDO_ELEM_INFO_ARRAY(1,2,1),MDSYS.SDO_ORDINATE_ARRAY(" + sdoOrdinateArray + "))";
        }

        /// <summary>
        /// Corners are visited in the order 1,2,4,3 and closed back to 1; when corners 3 and 4
        /// coincide, corner 4 is skipped, giving a triangle ring.
        /// </summary>
        public string BuildValue(Solid solid)
        {
            Point2d p1 = new Point2d(solid.GetPointAt(0).X, solid.GetPointAt(0).Y);
            Point2d p2 = new Point2d(solid.GetPointAt(1).X, solid.GetPointAt(1).Y);
            Point2d p3 = new Point2d(solid.GetPointAt(2).X, solid.GetPointAt(2).Y);
            Point2d p4 = new Point2d(solid.GetPointAt(3).X, solid.GetPointAt(3).Y);

            string sdoOrdinateArray = PointToString(p1) + "," + PointToString(p2) + "," + (p4 != p3 ? PointToString(p4) + "," : "") + PointToString(p3) + "," + PointToString(p1);

            return "MDSYS.SDO_GEOMETRY(2003," + srId + ",NULL,MDSYS.SDO_ELEM_INFO_ARRAY(1,1003,1),MDSYS.SDO_ORDINATE_ARRAY(" + sdoOrdinateArray + "))";
        }

        /// <summary>
        /// Written as a closed four-point line string, not a polygon.
        /// </summary>
        public string BuildValue(Face face)
        {
            Point2d p1 = new Point2d(face.GetVertexAt(0).X, face.GetVertexAt(0).Y);
            Point2d p2 = new Point2d(face.GetVertexAt(1).X, face.GetVertexAt(1).Y);
            Point2d p3 = new Point2d(face.GetVertexAt(2).X, face.GetVertexAt(2).Y);
            Point2d p4 = new Point2d(face.GetVertexAt(3).X, face.GetVertexAt(3).Y);

            string sdoOrdinateArray = PointToString(p1) + "," + PointToString(p2) + "," + PointToString(p3) + "," + PointToString(p4) + "," + PointToString(p1);

            return "MDSYS.SDO_GEOMETRY(2002," + srId + ",NULL,MDSYS.SDO_ELEM_INFO_ARRAY(1,2,1),MDSYS.SDO_ORDINATE_ARRAY(" + sdoOrdinateArray + "))";
        }

        /// <summary>
        /// The first polyline-type loop is converted into a temporary Polyline and encoded as a
        /// polygon, which ends the search. The result is empty when no loop qualifies.
        /// </summary>
        public string BuildValue(Hatch hatch)
        {
            string result = "";

            for (int j = 0; j < hatch.NumberOfLoops; j++)
            {
                HatchLoop loop = hatch.GetLoopAt(j);
                if ((loop.LoopType & HatchLoopTypes.Polyline) != 0)
                {
                    Polyline p = new Polyline();

                    int i = 0;
                    foreach (BulgeVertex bv in loop.Polyline)
                    {
                        p.AddVertexAt(i, bv.Vertex, bv.Bulge, 0, 0);
                        i++;
                    }

                    result = BuildValue(p, true);

                    p.Dispose();

                    // This break leaves the outer loop, so later loops are not examined.
                    break;
                }
                else if (loop.LoopType == HatchLoopTypes.Default || (loop.LoopType & (HatchLoopTypes.External | HatchLoopTypes.Outermost)) != 0)
                {
                    foreach (Curve2d curve in loop.Curves)
                    {
                        if (curve is CircularArc2d)
                        {
                            CircularArc2d arc = curve as CircularArc2d;
                            Circle circle = new Circle();

                            circle.Center = new Point3d(arc.Center.X, arc.Center.Y, 0);
                            circle.Radius = arc.Radius;

                            result = BuildValue(circle, true);

                            circle.Dispose();

                            // This break leaves only the curve loop, so a later qualifying loop
                            // can still replace result.
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Formats as "x,y" after subtracting originPt, six decimals each; this is the form
        /// expected inside every ordinate array and point constructor here.
        /// </summary>
        public string PointToString(Point2d pt)
        {
            return (pt.X - originPt.X).ToString("F6", numFormat) + "," + (pt.Y - originPt.Y).ToString("F6", numFormat);
        }

        public string PointToString(Point3d pt)
        {
            return (pt.X - originPt.X).ToString("F6", numFormat) + "," + (pt.Y - originPt.Y).ToString("F6", numFormat);
        }

        /// <summary>
        /// Evaluates the arc at the mean of its parameter interval, giving the point halfway along
        /// it, which serves as the middle point of an SDO three-point arc.
        /// </summary>
        public Point2d ArcMiddlePoint(CircularArc2d arc)
        {
            Interval range = arc.GetInterval();
            double middleParam = (range.UpperBound + range.LowerBound) / 2.0;
            return arc.EvaluatePoint(middleParam);
        }

        /// <summary>
        /// Uses the mean of StartParam and EndParam and drops Z.
        /// </summary>
        public Point2d ArcMiddlePoint(Arc arc)
        {
            double middleParam = (arc.EndParam + arc.StartParam) / 2.0;
            Point3d middlePt = arc.GetPointAtParameter(middleParam);

            return new Point2d(middlePt.X, middlePt.Y);
        }

        /// <summary>
        /// Left and Right map directly; every other horizontal mode becomes "Center".
        /// </summary>
        public string JustificationToString(TextHorizontalMode horizontalMode)
        {
            if (horizontalMode == TextHorizontalMode.TextLeft)
            {
                return "Left";
            }
            else if (horizontalMode == TextHorizontalMode.TextRight)
            {
                return "Right";
            }
            else
            {
                return "Center";
            }
        }

        /// <summary>
        /// Bottom and Top map directly; every other vertical mode becomes "Halfline".
        /// </summary>
        public string JustificationToString(TextVerticalMode verticalMode)
        {
            if (verticalMode == TextVerticalMode.TextBottom)
            {
                return "Bottom";
            }
            else if (verticalMode == TextVerticalMode.TextTop)
            {
                return "Top";
            }
            else
            {
                return "Halfline";
            }
        }

    }
}
