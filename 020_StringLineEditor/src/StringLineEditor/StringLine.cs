/*
 * Holds one 3D string line as a point list with an infra code and an alignment name, and moves it
 * between XML point text, AutoCAD 3D polylines and a layer naming scheme. Points come in through
 * ReadPoints from XML text or through Read from an existing polyline, whose layer name also sets
 * InfraCode, AlignmentName and the centerline flag. They go out through AddToXml or Draw; Draw
 * edits the linked polyline in place while PlineObjId still names a live object. The layer name
 * and colour Draw uses are built from InfraCode and AlignmentName in a form Read can parse back.
 * The remaining helpers compare lines, split off runs of points that lie on another line, and
 * project points onto the line in plan view, and the database methods work inside a transaction
 * the caller supplies.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace StringLineEditor
{
    class StringLine : InfraModelXml
    {
        /// <summary>
        /// Init uses this value, and LayerName uses it unpadded when InfraCode is null, which gives
        /// a "T127_" prefix that Read's three-digit branch can parse back.
        /// </summary>
        private static string infraCodeDefault = "127";
        private static string alignmentNameDefault = "line";

        internal string InfraCode { get; set; }
        internal List<Autodesk.AutoCAD.Geometry.Point3d> Points { get; set; }
        internal string AlignmentName { get; set; }
        /// <summary>
        /// Links this object to a polyline in the drawing. Read and Draw set it, and EraseFromDwg
        /// resets it to Null so the next Draw creates a new polyline.
        /// </summary>
        internal Autodesk.AutoCAD.DatabaseServices.ObjectId PlineObjId { get; set; }
        /// <summary>
        /// Centerline lines have SurfaceNr 0, count as being on every side in IsOnSameSideAs, and
        /// make IsCoPlanarWith and RemoveDuplicatePoints return false at once.
        /// </summary>
        internal bool IsCenterline { get; set; }

        internal StringLine()
        {
            Init();
        }

        /// <summary>
        /// Init runs first so that Points is created, and the given values then replace the default
        /// code and name.
        /// </summary>
        internal StringLine(string infraCode, string alignmentName, bool isCenterline)
        {
            Init();
            InfraCode = infraCode;
            AlignmentName = alignmentName;
            IsCenterline = isCenterline;
        }

        private void Init()
        {
            Points = new List<Point3d>();
            InfraCode = infraCodeDefault;
            AlignmentName = alignmentNameDefault;
        }

        public override string ToString()
        {
            // SurfaceNr is always 0 for a centerline, so such a line prints as, for example, "0
            // 0_cl  CL", with a double space before CL.
            return string.Format("{0} {1} {2}", this.SurfaceNr, this.AlignmentName, this.IsCenterline ? " CL" : "");
        }

        /// <summary>
        /// Turns the first word of AlignmentName into a signed integer. For "-5.7_200m": the main
        /// part -5.7 gives (int)(-570.001) = -570; "200m" fails int.TryParse, so nothing is added
        /// and the result is -570. "5.7_30" gives 570 + 30 = 600. A line with no points, no name,
        /// or the centerline flag gives 0.
        /// </summary>
        internal int SurfaceNr
        {
            get
            {
                if (Points.Count == 0 || AlignmentName == null || IsCenterline)
                {
                    return 0;
                }
                try
                {
                    var infraCodeAndRest = AlignmentName.Split(' ')[0]; // esim. -5.7_200m etc.
                    var codeParts = infraCodeAndRest.Split('_');
                    double mainCode;
                    double.TryParse(codeParts[0], NumberStyles.Any, NumberFormatInfo.InvariantInfo, out mainCode);
                    // The ±0.001 nudge away from zero keeps a product such as 569.9999… from
                    // truncating to 569. A main part that fails to parse leaves mainCode at 0.
                    var code = (int)(mainCode * 100 + (mainCode < 0 ? -0.001 : 0.001));
                    if (codeParts.Length > 1)
                    {
                        int subCode;
                        int.TryParse(codeParts[1].Split(' ')[0], out subCode);
                        code += subCode;
                    }
                    return code;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Only the signs of SurfaceNr are compared, so a line with SurfaceNr 0 that is not a
        /// centerline is on a different side from every line with a non-zero SurfaceNr.
        /// </summary>
        internal bool IsOnSameSideAs(StringLine otherLine)
        {
            if (this.IsCenterline || otherLine.IsCenterline)
            {
                return true;
            }

            if (Math.Sign(this.SurfaceNr) != Math.Sign(otherLine.SurfaceNr))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sums the 3D distances between consecutive points. AddToXml writes it as the alignment
        /// length.
        /// </summary>
        private double Length
        {
            get
            {
                if (Points.Count < 2)
                {
                    return 0;
                }

                var length = 0d;
                var prevPt = Points[0];

                foreach (var pt in Points.Skip(1))
                {
                    length += pt.DistanceTo(prevPt);
                    prevPt = pt;
                }

                return length;
            }
        }

        private Point3d StartPt
        {
            // An empty list gives the origin rather than throwing. EndPt below does the same.
            get { return Points.Count == 0 ? new Point3d() : Points[0]; }
        }

        private Point3d EndPt
        {
            get { return Points.Count == 0 ? new Point3d() : Points[Points.Count - 1]; }
        }

        /// <summary>
        /// The code is padded to five digits, so InfraCode "127" with name "-5.7" gives
        /// "T00127_-5.7". Read recognises that pattern and gets back 127 and "-5.7".
        /// </summary>
        private string LayerName
        {
            get
            {
                var code = this.InfraCode == null ? infraCodeDefault : this.InfraCode.PadLeft(5, '0');
                var name = string.Format("T{0}_{1}", code, this.AlignmentName);
                try
                {
                    // ValidateSymbolName throws when the name is not a valid AutoCAD symbol name.
                    // The name then falls back to the code with the fixed suffix "_line".
                    SymbolUtilityServices.ValidateSymbolName(name, false);
                }
                catch
                {
                    name = string.Format("T{0}_line", code);
                }
                return name;
            }
        }

        /// <summary>
        /// Uses the first digit of the alignment name as the colour index, after skipping a leading
        /// minus: "-5.7" gives 5 and "12_a" gives 1. A null or empty name gives 9, and a name whose
        /// first character is not a digit gives 8.
        /// </summary>
        private int DrawColor
        {
            get
            {
                var name = this.AlignmentName;
                if (name == null || name == "")
                {
                    return 9;
                }
                name = name.Substring(name.StartsWith("-") ? 1 : 0,1);
                int res;
                if (int.TryParse(name, out res))
                {
                    return res;
                }
                return 8;
            }
        }

        internal bool ReadPoints(string xmlPts)
        {
            // Tokens are taken in groups of three. A trailing incomplete group is dropped, so
            // seven tokens give two points. A token that is not a number makes double.Parse throw,
            // and nothing here catches it.
            var ptCoords = xmlPts.Split(null as Char[], StringSplitOptions.RemoveEmptyEntries); // splits by all white space chars.
            if (ptCoords.Length < 6)
            {
                return false;
            }
            var i = 0;
            var coords = new double[3];
            // The list is cleared only after the token count check passes, so a rejected short
            // input leaves the old points in place.
            this.Points.Clear();

            foreach (var coord in ptCoords)
            {
                coords[i++] = double.Parse(coord.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
                if (i == 3)
                {
                    // The first value of each triple becomes Y and the second becomes X.
                    // AsString(Point3d) writes Y before X, so text that is read and then written
                    // keeps its order.
                    Points.Add(new Point3d(coords[1], coords[0], coords[2]));
                    i = 0;
                }
            }
            if (Points.Count < 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the vertices of a 3D polyline, then takes the code, the name and the centerline
        /// flag from its layer name. It returns false for a non-3D polyline, for fewer than two
        /// vertices, or for a layer name shorter than three characters.
        /// </summary>
        internal bool Read(Transaction tr, ObjectId objId)
        {
            // The last argument opens the object even when it sits on a locked layer.
            var pline = tr.GetObject(objId, OpenMode.ForRead, false, true) as Polyline3d;
            if (pline == null)
            {
                return false;
            }
            foreach(ObjectId id in pline)
            {
                var point = (tr.GetObject(id, OpenMode.ForRead) as PolylineVertex3d).Position;
                Points.Add(new Point3d(point.X, point.Y, point.Z));
            }
            if (Points.Count < 2)
            {
                return false;
            }

            // Base the alignment name and infra code on the layer of the pline
            var layer = pline.Layer;
            if (layer.Length < 3) // Checks if there is fewer than 3 characters in the string and then exits the function if that is the case.
            {
                return false;
            }

            int code;
            int infraCodeLength = 0;
            string nameFromLayer = null;
            int? start = null;
            // The layer is checked in this order: the whole name as a number, then characters 1–5,
            // then characters 1–3. "T00127_x" gives 127 and the name "x" after 7 characters.
            // "T127_x" fails the five-digit test because "127_x" is not a number, then gives 127
            // and "x". A plain "122" gives code 122 and also the name "122", because
            // infraCodeLength stays 0.
            if (int.TryParse(layer, out code)) // Esim. If layer name is 122
            {
                start = code;
            }
            else if (layer.Length >= 6 && int.TryParse(layer.Substring(1, 5), out code))
            {
                start = code;
                infraCodeLength = 7;
            }
            else if (layer.Length >= 4 && int.TryParse(layer.Substring(1, 3), out code))
            {
                start = code;
                infraCodeLength = 5;
            }
            if (start != null)
            {
                this.InfraCode = start.ToString();
                nameFromLayer = layer.Length > infraCodeLength ? layer.Substring(infraCodeLength) : null;
            }
            else
            {
                // When the layer has no numeric code, the text before the first underscore is
                // split on 'D'. A single piece is used as it stands and two pieces give "D" plus
                // the second piece. Any other count rejects the layer. The text after the first
                // underscore becomes the name.
                var parts = layer.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries); // No codes found and splits String in with '_' and no white space chars.
                var infraCodeParts = parts[0].Split(new char[] { 'D' }, StringSplitOptions.RemoveEmptyEntries);
                if (infraCodeParts.Length == 1)
                {
                    this.InfraCode = infraCodeParts[0];
                }
                else if (infraCodeParts.Length == 2)
                {
                    this.InfraCode = "D" + infraCodeParts[1];
                }
                else
                {
                    return false;
                }
                if (parts.Length > 1)
                {
                    nameFromLayer = parts[1];
                }
            }
            // The name counts as a centerline when its first word parses to zero. A first word
            // that does not parse also leaves codeD at 0, so it marks the line as a centerline
            // too.
            if (!string.IsNullOrWhiteSpace(nameFromLayer))
            {
                this.AlignmentName = nameFromLayer;
                var wordsInAlignmentName = nameFromLayer.Split(new char[] { '_', ' ' });
                var code2 = wordsInAlignmentName[0];

                double codeD;
                double.TryParse(code2, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out codeD);
                if (Math.Abs(codeD) < 0.00001)
                {
                    this.IsCenterline = true;
                }
            }
            // Storing the id lets a later Draw update this same polyline instead of adding a new
            // one.
            this.PlineObjId = objId;
            return true;
        }

        /// <summary>
        /// Builds one child of parentNode. With ExportLinesAsSourceData set, it is a Breakline
        /// holding the point list directly. Otherwise it is an Alignment with station and length
        /// attributes, and a CoordGeom/IrregularLine child that holds Start, End and the point
        /// list. A null parent writes a message and returns false.
        /// </summary>
        internal bool AddToXml(XmlNode parentNode, bool hasProprietaryCode)
        {
            if (parentNode == null)
            {
                Drawing.WriteLine("Taiteviivojen talletuspaikka puuttuu tiedostosta.");
                return false;
            }
            var asSourceData = Settings.ExportLinesAsSourceData;
            var name = asSourceData ? "Breakline" : "Alignment";
            var node = AddNode(parentNode, name, false);
            if (asSourceData)
            {
                AddAttribute(node, "brkType", "standard", false);
            }
            AddAttribute(node, "name", this.AlignmentName, false);
            // Holds the node that receives PntList3D: the Breakline itself, or the IrregularLine
            // inside an Alignment.
            XmlNode parentNode2 = node;
            if (!asSourceData)
            {
                AddAttribute(node, "staStart", AsString(0), false);
                AddAttribute(node, "length", AsString(Length), false);
                var coordGeom = AddNode(node, "CoordGeom", false);
                parentNode2 = AddNode(coordGeom, "IrregularLine", false);
                AddAttribute(parentNode2, "staStart", AsString(0), false);
                AddAttribute(parentNode2, "length", AsString(Length), false);
                AddNode(parentNode2, "Start", AsString(StartPt));
                AddNode(parentNode2, "End", AsString(EndPt));
            }
            var textSb = new StringBuilder();
            foreach (var pt in Points)
            {
                textSb.AppendFormat("{0} ", AsString(pt));
            }
            // Points are joined with single spaces, and the trailing space from the loop is
            // trimmed off.
            AddNode(parentNode2, "PntList3D", textSb.ToString().TrimEnd(' '));

            // The coding info goes on the outer Breakline or Alignment node, not on the
            // IrregularLine, and InfraCode is passed as both of the first two arguments.
            var infraInfo = new InfraCoding(this.InfraCode, this.InfraCode, "10090", "3D-taiteviiva kartalla");
            infraInfo.UpdateInfraDesc();
            infraInfo.WriteTo(node, hasProprietaryCode);

            return true;
        }

        private string AsString(double dd)
        {
            // Fixed six decimals with invariant culture, so the decimal separator is always a dot.
            return dd.ToString("0.000000", NumberFormatInfo.InvariantInfo);
        }

        private string AsString(Point3d pt)
        {
            return string.Format(NumberFormatInfo.InvariantInfo, "{0:0.000000} {1:0.000000} {2:0.000000}", pt.Y, pt.X, pt.Z);
        }

        /// <summary>
        /// Draws the string line from a list of points to AutoCAD.
        /// </summary>
        internal ObjectId Draw(Transaction tr)
        {
            // Returns Null without drawing when there are fewer than two points or the layer
            // cannot be created. If the linked polyline is missing, invalid, erased, or does not
            // open as a Polyline3d, a new polyline is added instead.
            if (Points.Count < 2)
            {
                return ObjectId.Null;
            }

            var layerId = Drawing.CreateLayer(this.LayerName, tr, this.DrawColor);
            if (layerId.IsNull)
            {
                return ObjectId.Null;
            }
            var vertexCollection = new Point3dCollection(Points.ToArray());
            if (this.PlineObjId.IsNull || !this.PlineObjId.IsValid || this.PlineObjId.IsErased)
            {
                return Draw(tr, layerId, vertexCollection);
            }
            var pline = tr.GetObject(this.PlineObjId, OpenMode.ForWrite) as Polyline3d;
            if (pline == null)
            {
                Drawing.WriteLine("Failed opening polyline for write, drawing new.");
                return Draw(tr, layerId, vertexCollection);
            }
            // The layer is set again each time, because LayerName may have changed since the
            // polyline was read.
            pline.SetLayerId(layerId, true);
            var count = 0;
            var maxCount = Points.Count;
            // Existing vertices are reused in order. With 5 vertices and 3 points, the first 3 are
            // moved and the last 2 erased. With 5 vertices and 6 points, all 5 are moved and the
            // loop below appends 1.
            foreach (ObjectId id in pline) 
            {
                var vertex = tr.GetObject(id, OpenMode.ForWrite) as PolylineVertex3d;
                if (count < maxCount)
                {
                    vertex.Position = Points[count++];
                }
                else
                {
                    vertex.Erase();
                }
            }
            if (maxCount > count)
            {
                foreach (var pt in Points.Skip(count))
                {
                    var vertex = new PolylineVertex3d(pt);
                    vertex.LayerId = layerId;
                    pline.AppendVertex(vertex);
                }
            }
            // Marks the polyline's graphics as changed after its vertices were edited.
            pline.RecordGraphicsModified(true);
            return this.PlineObjId;
        }

        /// <summary>
        /// Creates an open, simple 3D polyline on the given layer and relinks this object to it.
        /// </summary>
        internal ObjectId Draw(Transaction tr, ObjectId layerId, Point3dCollection vertices)
        {
            var pline = new Polyline3d(Poly3dType.SimplePoly, vertices, false);
            this.PlineObjId = Drawing.AddToModelSpace(tr, layerId, pline);
            return this.PlineObjId;
        }

        /// <summary>
        /// Points are compared pairwise by index with an inclusive 3D tolerance, so the same points
        /// in reverse order do not count as equal.
        /// </summary>
        internal bool IsEqualTo(StringLine line2, double accuracy)
        {
            if (this.Points.Count != line2.Points.Count)
            {
                return false;
            }
            for (var i = 0; i < this.Points.Count; i++)
            {
                if (this.Points[i].DistanceTo(line2.Points[i]) > accuracy)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each point i of this line must lie within maxDistance of the segment from line1's point
        /// i to line2's point i. This means all three lines need the same number of points.
        /// </summary>
        internal bool IsCoPlanarWith(StringLine line1, StringLine line2, double maxDistance)
        {
            if (this.IsCenterline)
            {
                return false;
            }
            if (this.Points.Count != line1.Points.Count)
            {
                return false;
            }
            if (this.Points.Count != line2.Points.Count)
            {
                return false;
            }
            if (line1.Points.Count < 2 || line2.Points.Count < 2)
            {
                return false;
            }
            for (var i = 0; i < this.Points.Count; i++)
            {
                if (!IsOnLineSegment(this.Points[i], line1.Points[i], line2.Points[i], maxDistance))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Marks each point that lies within accuracy of line2 (see IsCloseTo), then lets the
        /// overload below cut those runs out.
        /// </summary>
        internal bool RemoveDuplicatePoints(StringLine line2, double accuracy, out List<StringLine> newLines)
        {
            newLines = new List<StringLine>();
            if (IsCenterline)
            {
                return false;
            }
            var pointStatuses = new Dictionary<int, bool>();

            for (var i = 0; i < this.Points.Count; i++)
            {
                var pt = this.Points[i];
                pointStatuses[i] = IsCloseTo(pt, line2, accuracy);
            }
            return RemoveDuplicatePoints(pointStatuses, accuracy, out newLines);
        }

        /// <summary>
        /// Removes runs of marked points and splits this line where they were. It returns false,
        /// with nothing changed, when fewer than two points are marked. Trace for marks F F T T F
        /// F: points 0, 1 and 2 stay in this line, and a new line starts at point 3 and takes 4 and
        /// 5. The first and last points of a marked run therefore survive as ends of the two
        /// pieces.
        /// </summary>
        internal bool RemoveDuplicatePoints(Dictionary<int, bool> pointStatuses, double accuracy, out List<StringLine> newLines)
        {
            newLines = new List<StringLine>();
            if (!pointStatuses.Values.Contains(true))
            {
                return false;
            }
            if (pointStatuses.Count(p => p.Value) == 1)
            {
                return false;
            }

            var allDistinctPoints = new List<Point3d>();
            StringLine currLine = null;
            var ptCount = this.Points.Count;

            for (var i = 0; i < ptCount; i++)
            {
                var pt = this.Points[i];
                bool hasElevation;
                // Indices -1 and ptCount are not keys, so TryGetValue leaves false for the
                // neighbours of the end points.
                pointStatuses.TryGetValue(i, out hasElevation);
                bool hasElevationOnPreviousPt;
                pointStatuses.TryGetValue(i - 1, out hasElevationOnPreviousPt);
                bool hasElevationOnNextPt;
                pointStatuses.TryGetValue(i + 1, out hasElevationOnNextPt);

                // The first point is dropped only when it and the next point are both marked.
                // Otherwise it always starts the kept points.
                if (i == 0)
                {
                    if (hasElevation && hasElevationOnNextPt)
                    {
                        continue;
                    }
                    else
                    {
                        allDistinctPoints.Add(pt);
                        continue;
                    }
                }
                else if (i == ptCount - 1)
                {
                    if (hasElevation && hasElevationOnPreviousPt)
                    {
                        continue;
                    }
                }
                else
                { // middle point
                    if (hasElevationOnPreviousPt && hasElevation && hasElevationOnNextPt) // single duplicate point in between, skip it.
                    {
                        continue;
                    }
                    // A marked point whose next point is unmarked closes a run. Any piece already
                    // collected is stored, and a new piece starts at this point, so the points
                    // after it no longer go to allDistinctPoints.
                    if (hasElevationOnPreviousPt && hasElevation && !hasElevationOnNextPt) // Last duplicate point of a series, start a new line from it.
                    {
                        if (currLine != null)
                        {
                            newLines.Add(currLine);
                        }
                        currLine = new StringLine(this.InfraCode, this.AlignmentName, false);
                        currLine.Points.Add(pt);
                        continue;
                    }
                }
                // Middle or last point -> add to distinct points or to the current new line.
                if (currLine == null)
                {
                    allDistinctPoints.Add(pt);
                }
                else
                {
                    currLine.Points.Add(pt);
                }
            }
            // When every point was dropped, the line is emptied but still reports a change.
            if (currLine == null && allDistinctPoints.Count == 0)
            {
                this.Points.Clear();
                return true;
            }
            if (currLine != null)
            {
                // When no points came before the first run, the last piece replaces this line's
                // points instead of being returned as a new line.
                if (allDistinctPoints.Count == 0)
                {
                    this.Points = currLine.Points;
                    return true;
                }
                newLines.Add(currLine);
            }
            this.Points = allDistinctPoints;
            return true;
        }

        /// <summary>
        /// First checks the distance to line2's start point, then checks each segment. Needs at
        /// least two points on line2.
        /// </summary>
        private bool IsCloseTo(Point3d pt, StringLine line2, double maxDistance)
        {
            if (line2.Points.Count < 2)
            {
                return false;
            }

            var point1 = line2.Points[0];
            if (pt.DistanceTo(point1) < maxDistance)
            {
                return true;
            }

            var xCoord = pt.X;
            foreach (var point2 in line2.Points.Skip(1))
            {
                var segmentStart = point1; point1 = point2;
                // A cheap X-range test skips segments that cannot be within maxDistance before the
                // exact distance check runs.
                if (xCoord < Math.Min(segmentStart.X, point2.X) - maxDistance || xCoord > Math.Max(segmentStart.X, point2.X) + maxDistance)
                {
                    continue;
                }
                if (IsOnLineSegment(pt, segmentStart, point2, maxDistance))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A linear search over the vertices only, not over the segments between them. It gives
        /// false and the origin when there are fewer than two points.
        /// </summary>
        private bool FindClosestPoint(Point3d pt, out Point3d closestPt)
        {
            closestPt = Autodesk.AutoCAD.Geometry.Point3d.Origin;
            if (Points.Count < 2)
            {
                return false;
            }
            var closestDistance = 1e99;
            foreach (var currPt in Points)
            {
                var distance = pt.DistanceTo(currPt);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestPt = currPt;
                }
            }
            return true;
        }

        internal static bool IsOnLineSegment(Point3d pt, Point3d pt1, Point3d pt2, double maxDistance)
        {
            // The closest point is clamped to the segment, so a point beyond an end is measured to
            // that end. The test is strictly less than maxDistance.
            var closestPoint = new LineSegment3d(pt1, pt2).GetClosestPointTo(pt);
            return pt.DistanceTo(closestPoint.GetPoint()) < maxDistance;
        }

        internal void EraseFromDwg(Transaction tr)
        {
            if (this.PlineObjId.IsNull || !this.PlineObjId.IsValid || this.PlineObjId.IsErased)
            {
                return;
            }
            // Opening for write needs a transaction from a caller that can write to the drawing.
            var pline = tr.GetObject(this.PlineObjId, OpenMode.ForWrite);
            if (pline != null)
            {
                pline.Erase();
            }
            else
            {
                Drawing.WriteLine("Failed opening polyline for write when erasing from dwg.");
            }
            // The id is reset even when opening failed, so this object no longer refers to that
            // polyline.
            this.PlineObjId = ObjectId.Null;
        }

        /// <summary>
        /// The line of this StringLine object is assumed to be a complementary line, like a right-side line of the route.
        /// </summary>
        internal bool GetProjection(Point3d ptCl, double tangentAngle, double accuracy, out double offset, out int intPtIndex)
        {
            // Casts two 500-unit rays in plan from ptCl, at +90° and −90° from the tangent, and
            // finds where they cross this line's segments. Lines farther than 500 units away are
            // never found. The crossing nearest ptCl is kept: a hit on the +90° ray gives a
            // negative offset and a hit on the −90° ray a positive one.
            offset = 0;
            intPtIndex = 0;
            if (this.Points.Count < 2)
            {
                return false;
            }
            var v = new Vector2d(500, 0);
            var ptCl2D = new Point2d(ptCl.X, ptCl.Y);
            var normalLine = new LineSegment2d(ptCl2D, v.RotateBy(tangentAngle + (Math.PI / 2.0)));
            var normalLine2 = new LineSegment2d(ptCl2D, v.RotateBy(tangentAngle - (Math.PI / 2.0)));
            var tol = new Tolerance(accuracy, accuracy);

            var smallestDistance = 1e30;
            var found = false;
            var index = 0;

            var pt1 = this.Points[0];
            var lastPt = new Point2d(pt1.X, pt1.Y);

            foreach(var pt2 in this.Points.Skip(1))
            {
                var line = new Point2d(pt2.X, pt2.Y);
                var tempLineSeg = new LineSegment2d(lastPt, line);
                var isAtRight = true;
                // The −90° ray is tried only when the +90° ray misses the segment, so one segment
                // yields at most one hit.
                var pts = tempLineSeg.IntersectWith(normalLine, tol);
                if (pts == null || pts.Count() == 0)
                {
                    isAtRight = false;
                    pts = tempLineSeg.IntersectWith(normalLine2, tol);
                }
                if (pts != null && pts.Count() != 0)
                {
                    found = true;
                    var intPt = pts[0];
                    var distance = intPt.GetDistanceTo(ptCl2D);
                    if (distance < smallestDistance)
                    {
                        smallestDistance = distance;
                        // intPtIndex becomes the nearer end of the hit segment. A crossing on
                        // segment 2, closer to Points[3] than to Points[2], gives 3.
                        var isPtTo2ndPtCloser = intPt.GetDistanceTo(line) < intPt.GetDistanceTo(lastPt); // Jos se on lähempänä point2(indeksi 1) kuin point1 (indeksi 0)
                        intPtIndex = isPtTo2ndPtCloser ? (index + 1) : index;
                        offset = isAtRight ? -distance : distance;
                    }
                }
                index++;
                lastPt = line;
            }
            return found;
        }

        /// <summary>
        /// Gets the closest line element a point belongs to. 0 first, 1 second, 2 third etc.
        /// </summary>
        internal int GetProjection(Point3d pt, double accuracy, out double offset)
        {
            // Returns the first segment onto which pt projects at right angles, moved to index + 1
            // when the foot of the projection is in the segment's end half. It returns -1 when no
            // segment qualifies or there are fewer than two points.
            offset = 0;
            if (this.Points.Count < 2)
            {
                return -1;
            }
            offset = 0;
            var index = 0;
            var point1 = this.Points[0];

            foreach (var point2 in this.Points.Skip(1))
            {
                var isAtEndHalf = false;
                if (GetProjection(pt, point1, point2, accuracy, out offset, out isAtEndHalf))
                {
                    return isAtEndHalf ? (index + 1) : (index);
                }
                point1 = point2;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Works in plan (X, Y only). A point lying beyond either end has an endpoint as its
        /// closest point, so the offset vector is generally not perpendicular and the segment is
        /// rejected.
        /// </summary>
        private bool GetProjection(Point3d pt, Point3d pt1, Point3d pt2, double accuracy, out double offset, out bool isAtEndHalf)
        {
            isAtEndHalf = false;
            var ptInCL = new Point2d(pt.X, pt.Y);
            var ptMp = new Point2d(pt1.X, pt1.Y);
            var ptEp = new Point2d(pt2.X, pt2.Y);
            var plDir = new LineSegment2d(ptMp, ptEp);
            var v1 = ptEp - ptMp;
            var closestPoint = plDir.GetClosestPointTo(ptInCL);
            var vOffset = ptInCL - closestPoint.Point;
            offset = vOffset.Length;
            if (!v1.IsPerpendicularTo(vOffset, new Tolerance(0.01, 0.01)))
            {
                return false;
            }
            // An offset pointing to the left of the segment direction, that is along the direction
            // rotated +90°, is made negative.
            if (v1.RotateBy(Math.PI / 2).IsCodirectionalTo(vOffset, new Tolerance(0.1, 0.1)))
            {
                offset = -offset;
            }
            if (closestPoint.Point.GetDistanceTo(ptEp) < closestPoint.Point.GetDistanceTo(ptMp))
            {
                isAtEndHalf = true;
            }
            return true;
        }

        /// <summary>
        /// Gives a plan-view direction angle in radians. The first and last points use the
        /// direction of their single segment. An interior point uses the sum of the unit vectors of
        /// its two segments: coming in east and going out north gives (1,1), which is π/4. An index
        /// past the end returns false.
        /// </summary>
        internal bool GetTangentAt(int ptIndex, out double angle)
        {
            angle = 0;
            var infraPointCount = this.Points.Count;
            if (infraPointCount < 2)
            {
                return false;
            }
            if (ptIndex >= infraPointCount)
            {
                return false;
            }
            if (ptIndex == 0)
            {
                var ptPrev = this.Points[0];
                var ptNext = this.Points[1];
                angle = new Point2d(ptPrev.X, ptPrev.Y).GetVectorTo(new Point2d(ptNext.X, ptNext.Y)).Angle;
            }
            else if (ptIndex == this.Points.Count - 1)
            {
                var ptPrev = this.Points[ptIndex - 1];
                var ptNext = this.Points[ptIndex];
                angle = new Point2d(ptPrev.X, ptPrev.Y).GetVectorTo(new Point2d(ptNext.X, ptNext.Y)).Angle;
            }
            else
            {
                var ptPrev = this.Points[ptIndex - 1];
                var pt = this.Points[ptIndex];
                var ptNext = this.Points[ptIndex + 1];

                var v1 = new Point2d(pt.X, pt.Y) - new Point2d(ptPrev.X, ptPrev.Y);
                var v2 = new Point2d(ptNext.X, ptNext.Y) - new Point2d(pt.X, pt.Y);
                angle = ((v1.GetNormal()) + (v2.GetNormal())).Angle;
            }
            return true;
        }
    }
}
