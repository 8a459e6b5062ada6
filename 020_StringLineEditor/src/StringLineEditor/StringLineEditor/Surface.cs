/*
 * Holds a triangulated surface as integer-keyed points plus triangles that refer to those points
 * by key. It fills the surface either from selected 3DFACE entities or from text point records. It
 * draws the surface back as faces on a generated layer, and it trims or extends lines and 3D
 * polylines to where they meet it. Selection calls ReadTriangle for each face, which merges
 * vertices through a coordinate key so that neighbouring faces share keys; the text path instead
 * stores points under their parsed ids. Draw and the intersection routines both walk the triangles
 * and skip any triangle with a key missing from the points dictionary, so triangles and points
 * must agree before either is used.
 */
using System;
// Access path to AutoCAD API functionality
using Autodesk.AutoCAD.ApplicationServices;
// Access path to AutoCAD's editor
using Autodesk.AutoCAD.EditorInput;
// Access path to transaction-based DWG database
using Autodesk.AutoCAD.DatabaseServices;
// Access path to basic AutoCAD data types
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace StringLineEditor
{
    /// <summary>
    /// Triangular surface model with points.
    /// </summary>
    class Surface : Drawing
    {
        /// <summary>
        /// Outcome of testing a segment against the surface. The two extension values say which end
        /// had to be lengthened to reach a triangle, and they are returned only when no triangle
        /// crosses the unextended segment.
        /// </summary>
        internal enum IntersectionMode
        {
            NoIntersect = 0,
            Intersects = 1,
            ExtendsAtStart = 2,
            ExtendsAtEnd = 3
        }

        /// <summary>
        /// Surface geometry is saving in this list.
        /// </summary>
        List<Triangle> triangles = new List<Triangle>();

        /// <summary>
        /// Points in imported triangles.
        /// </summary>
        Dictionary<int, Point3d> points = new Dictionary<int, Point3d>();

        /// <summary>
        /// Big tolerance check points for importing point from the text file.
        /// </summary>
        Dictionary<int, Point3d> chkPoints = new Dictionary<int, Point3d>();

        /// <summary>
        /// Point index to find point data with x,y,z indexes.
        /// </summary>
        Dictionary<string, int> ptIndexes = new Dictionary<string, int>();

        /// <summary>
        /// Point index to find point data with x,y,z indexes. For big tolerance check points.
        /// </summary>
        Dictionary<string, int> chkPtIndexes = new Dictionary<string, int>();

        /// <summary>
        /// Last key handed out by the coordinate-merging AddPoint. It starts at 0, so the first
        /// merged point gets key 1, and Select does not reset it.
        /// </summary>
        int pointIndex;

        /// <summary>
        /// Infra code for saving to DB.
        /// </summary>
        internal string InfraCode { get; set; }

        /// <summary>
        /// Surface name for saving to DB.
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// Surface triangles.
        /// </summary>
        internal List<Triangle> Triangles 
        { get { return triangles; } 
          set { triangles = value; } }

        internal Dictionary<int, Point3d> Points { get { return points; } set { points = value; } }

        internal int NumTriangles { get { return triangles.Count; } }
        internal int NumPoints { get { return points.Count; } }

        /// <summary>
        /// Builds the layer for drawn faces from the infra code, padded to five digits, and the
        /// surface name; for example InfraCode "123" and Name "road" give "T00123_road". A null
        /// InfraCode gives the prefix "T11". When ValidateSymbolName throws on the combined name,
        /// the name part is replaced by "line".
        /// </summary>
        string LayerName
        {
            get
            {
                string classCode = InfraCode == null ? "11" : InfraCode.PadLeft(5, '0');
                string layerName = string.Format("T{0}_{1}", classCode,Name);
                try
                {
                    SymbolUtilityServices.ValidateSymbolName(layerName, false);

                }
                catch
                {
                    layerName = string.Format("T{0}_line", classCode);
                }
                return layerName;
            }
        }

        /// <summary>
        /// Select 3DFACE elements and add them to Surface triangles.
        /// </summary>
        /// <returns></returns>
        internal bool Select(string prompt)
        {
            // Get all 3Dface entities.
            ObjectId[] objIds = SelectObjects(prompt, "3DFACE", null);

            // A null selection ends the command before the current triangles are cleared.
            if (objIds == null)
                return false;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                // Previous triangles are discarded, but the points dictionary and the merge keys
                // are kept, so vertices from an earlier selection can be reused by key.
                triangles.Clear();
                int nErr = 0;
                foreach (ObjectId id in objIds)
                {
                    // ReadTriangle returns false for objects that are not faces and for faces
                    // whose corners merge into fewer than three distinct keys; these are only
                    // counted and reported.
                    if (!ReadTriangle(tr,id))
                        nErr++;
                }
                tr.Commit();
                if (nErr > 0)
                    WriteLine("Hylättiin {0} virheellistä kolmiota.", nErr);
            }
            return true;
        }
        /// <summary>
        /// Draw triangles to AutoCAD.
        /// </summary>
        /// <returns></returns>
        internal bool Draw()
        {
            if (NumTriangles < 1) return false;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return false;

            Editor ed = doc.Editor;

            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                // Create layer for lines.
                ObjectId layerId = CreateLayer(LayerName,tr, 253);
                // A null layer id returns before anything is added, and the transaction is
                // disposed without a commit.
                if (layerId.IsNull)
                    return false;

                foreach (Triangle trinlge in triangles)
                {
                    bool usePoints = true;
                    List<Point3d> linePts = new List<Point3d>(3);
                    // A triangle is drawn only when all three of its keys resolve; one missing key
                    // skips that triangle rather than stopping the whole draw.
                    foreach (int index in trinlge.Indexes)
                    {
                        Point3d pt;
                        if (!points.TryGetValue(index, out pt))
                        {
                            usePoints = false;
                            break;
                        }
                        // Switch back X Y because Surfer had them switched.
                        linePts.Add(new Point3d(pt.Y,pt.X,pt.Z));
                    }

                    if (usePoints)
                    {
                        // The three-point constructor gives a triangular face, and the four flags
                        // set the visibility of its edges.
                        Face face = new Face(linePts[0], linePts[1], linePts[2],true,true,true,true);
                        AddToModelSpace(tr, layerId,face);
                    }
                }
                tr.Commit();
            }
            return true;
        }

        /// <summary>
        /// Dispatches on the opened entity type; any entity other than a 3D polyline or a line is
        /// left unchanged and reported as NoIntersect. extensionDistance is how far, in drawing
        /// units, an end may be lengthened while searching for the surface.
        /// </summary>
        internal IntersectionMode TrimOrExtendToSurface(Transaction tr, ObjectId lineObjId, double extensionDistance = 100.0)
        {
            DBObject obj = tr.GetObject(lineObjId, OpenMode.ForRead);
            IntersectionMode retValue = IntersectionMode.NoIntersect;
            if (obj is Polyline3d)
            {
                Polyline3d line3d = obj as Polyline3d;
                retValue = TrimOrExtendToSurface(tr, line3d, extensionDistance);
            }
            else if (obj is Line)
            {
                Line line = obj as Line;
                retValue = TrimOrExtendToSurface(line, extensionDistance);
            }
            return retValue;
        }

        /// <summary>
        /// Walks the vertices in order and tests each segment against the surface until the first
        /// hit, then moves one vertex of that segment onto the hit point. Only the first segment
        /// may be extended backward, and only the last segment forward. Vertices before the end of
        /// the hit segment collect in keepObjIds and vertices after it in eraseObjIds. On a true
        /// crossing the part on the side farther from the hit is erased.
        /// </summary>
        private IntersectionMode TrimOrExtendToSurface(Transaction tr, Polyline3d pline, double extensionDistance)
        {
            // Vertex ids are copied into an array so that the chosen vertex can be reopened by
            // position after the walk.
            ObjectId[] allIds = pline.Cast<ObjectId>().ToArray();

            int polyVertices = allIds.Length;
            // With fewer than two vertices there is no segment to test.
            if (polyVertices < 2)
                return IntersectionMode.NoIntersect;

            int? intersectionVertex = null;
            Point3d? intersectionPt = null;
            ObjectIdCollection keepObjIds = new ObjectIdCollection();
            ObjectIdCollection eraseObjIds = new ObjectIdCollection();
            IntersectionMode meet = IntersectionMode.NoIntersect;
            Point3d? prevPt = null;
            Point3d? firstPt = null;
            Point3d? lastPt = null;
            Point3d? actPt = null;
            int actVertex = 0;
            foreach (ObjectId objId in pline)
            {
                // actVertex is the 1-based count of vertices visited so far.
                actVertex++;

                // The vertex is opened even on a locked layer. Any id that does not open as a
                // PolylineVertex3d stops the edit before anything is written.
                PolylineVertex3d vertex3D = tr.GetObject(objId, OpenMode.ForRead, false, true) as PolylineVertex3d;
                if (vertex3D == null)
                {
                    WriteLine("\nPolyline vertex open for read failed. Polyline not changed");
                    return IntersectionMode.NoIntersect;                    
                }
                // Once a hit is found, every later vertex goes to the erase list.
                if (meet == IntersectionMode.NoIntersect)
                {
                    keepObjIds.Add(objId);
                }
                else
                    eraseObjIds.Add(objId);

                if (prevPt == null)
                {
                    firstPt = prevPt = vertex3D.Position;                    
                }
                else
                {
                    // actPt is still null only while the second vertex is handled, so firstVertex
                    // marks the first segment, which is the only one allowed to extend backward
                    // from its start.
                    bool firstVertex = actPt == null;
                    bool lastVertex = actVertex == polyVertices;
                    actPt = vertex3D.Position;
                    if (lastVertex)
                        lastPt = actPt;

                    if (meet == IntersectionMode.NoIntersect)
                    {
                        // Segments after the first hit are not tested, so only the first crossing
                        // along the polyline is used.
                        meet = IntersectsLine(prevPt.Value, actPt.Value, firstVertex, lastVertex, extensionDistance, out intersectionPt);
                        if (meet != IntersectionMode.NoIntersect)
                        {
                            // Example: for vertices v0 to v4 with the hit on v1–v2, the hit is
                            // found at actVertex 3, giving intersectionVertex 1. v2 is taken back
                            // out of keep, which leaves keep {v0, v1} and erase {v3, v4}.
                            intersectionVertex = actVertex - 2;
                            keepObjIds.Remove(objId);
                        }
                    }
                    prevPt = actPt;
                }
            }

            if (!intersectionVertex.HasValue || !intersectionPt.HasValue)
                return IntersectionMode.NoIntersect;

            // Chooses the side to keep by comparing the hit's distance to the last vertex with its
            // distance to the first vertex. In the example, a hit nearer v4 moves v2 and erases v3
            // and v4, while a hit nearer v0 moves v1 and erases v0.
            bool meetLast = lastPt.HasValue && lastPt.Value.DistanceTo(intersectionPt.Value) < firstPt.Value.DistanceTo(intersectionPt.Value);
            int actualVerticeIndex = meetLast ? intersectionVertex.Value + 1 : intersectionVertex.Value;
            // Open the vertex to update its position.
            PolylineVertex3d actualVertex = tr.GetObject(allIds[actualVerticeIndex], OpenMode.ForWrite) as PolylineVertex3d;

            if (actualVertex == null)
            {
                WriteLine("\nPolyline vertex move failed : open for write failed.");
                return IntersectionMode.NoIntersect;                
            }
            else
            {
                // Update its position.
                actualVertex.Position = intersectionPt.Value;
            }
            // Vertices are erased only on a true crossing; an extension result moves one vertex
            // and leaves the vertex count unchanged.
            if(meet == IntersectionMode.Intersects)
            {
                if(meetLast)
                {
                    EraseObjects(tr, eraseObjIds);
                }
                else
                {
                    //Last item is the point that doesn't cross
                    if(keepObjIds.Count != 0)
                        keepObjIds.RemoveAt(keepObjIds.Count - 1);
                    EraseObjects(tr, keepObjIds);

                }
            }

            // Flag the polyline as modified and fire off a new
            // Object Modified event.
            pline.UpgradeOpen();
            pline.RecordGraphicsModified(true);

            return meet;
        }

        /// <summary>
        /// Opens and erases each id separately; an id that does not open as an Entity is reported
        /// and skipped, so the remaining ids are still erased.
        /// </summary>
        private void EraseObjects(Transaction tr, ObjectIdCollection objIds)
        {
            foreach(ObjectId id in objIds)
            {
                var erp = tr.GetObject(id, OpenMode.ForWrite) as Entity;
                if (erp == null)
                {
                    WriteLine("\nObject erase failed : open for write failed.");
                    continue;
                }
                erp.Erase();
            }
        }

        /// <summary>
        /// Moves one end of the line onto the surface. An extension mode moves the end it names,
        /// and a true crossing moves whichever end is nearer the hit. For example, start (0,0,0),
        /// end (10,0,0) and a hit at (3,0,0) move the start, so the line becomes 3 to 10.
        /// </summary>
        private IntersectionMode TrimOrExtendToSurface(Line line, double extensionDistance)
        {
            Point3d? intersectionPt;
            // Both ends may be extended because a single line is both the first and the last
            // segment.
            IntersectionMode meet = IntersectsLine(line.StartPoint, line.EndPoint, true, true, extensionDistance, out intersectionPt);
            if (!intersectionPt.HasValue)
                return IntersectionMode.NoIntersect;
            // The caller opened the line for read, so it is upgraded before its points are
            // changed.
            line.UpgradeOpen();
            if (meet == IntersectionMode.ExtendsAtStart)
                line.StartPoint = intersectionPt.Value;
            else if (meet == IntersectionMode.ExtendsAtEnd)
                line.EndPoint = intersectionPt.Value;
            else if (meet == IntersectionMode.Intersects)
            {
                if (line.StartPoint.DistanceTo(intersectionPt.Value) < line.EndPoint.DistanceTo(intersectionPt.Value))
                    line.StartPoint = intersectionPt.Value;
                else
                    line.EndPoint = intersectionPt.Value;
            }
            return meet;
        }

        /// <summary>
        /// Tests the segment against every triangle whose keys all resolve. A real crossing returns
        /// at once as Intersects with its point. Otherwise the code remembers the first triangle
        /// reached by the segment lengthened past its end or, failing that, past its start, and
        /// returns it after the loop. For each triangle the end extension is checked first, so it
        /// wins when both would reach the same triangle.
        /// </summary>
        private IntersectionMode IntersectsLine(
            Point3d pt1, Point3d pt2, bool extendAtStart, bool extendAtEnd, 
            double extensionDistance, out Point3d? intersectionPt)
        {
            // Unit direction from pt1 to pt2, scaled to the allowed extension length.
            Vector3d extensionVec = (pt2 - pt1).GetNormal() * extensionDistance;
            intersectionPt = new Point3d();
            Point3d? extPt = null;
            IntersectionMode extMode = IntersectionMode.NoIntersect;
            foreach (Triangle trinlge in triangles)
            {
                bool usePoints = true;
                List<Point3d> linePts = new List<Point3d>(3);
                foreach (int index in trinlge.Indexes)
                {
                    Point3d pt;
                    if (!points.TryGetValue(index, out pt))
                    {
                        usePoints = false;
                        break;
                    }
                    // Coordinates are used as stored, without the X/Y swap that Draw applies.
                    linePts.Add(new Point3d(pt.X,pt.Y,pt.Z));
                }

                if (usePoints)
                {
                    intersectionPt = Triangle.IntersectWithLine(pt1, pt2, linePts);
                    if (intersectionPt.HasValue)
                        return IntersectionMode.Intersects;
                    if (extendAtEnd && !extPt.HasValue)
                    {
                        extPt = Triangle.IntersectWithLine(pt1,pt2+extensionVec, linePts);
                        if (extPt.HasValue)
                            extMode = IntersectionMode.ExtendsAtEnd;
                    }   
                    if (extendAtStart && !extPt.HasValue)
                    {
                        extPt = Triangle.IntersectWithLine(pt1 -extensionVec, pt2, linePts);
                        if (extPt.HasValue)
                            extMode = IntersectionMode.ExtendsAtStart;
                    }
                }
            }
            if (extPt.HasValue)
            {
                intersectionPt = extPt;
                return extMode;
            }
            return IntersectionMode.NoIntersect;
        }


        /// <summary>
        /// Insert point to point list.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="imCoords"></param>
        /// <returns></returns>
        internal bool AddPoint(string id, string imCoords, double checkTolerence)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(imCoords))
                return false;
            int idx;
            if (!int.TryParse(id, out idx))
                return false;
            // Space separated coordinates to an array.
            char[] separators = new char[] { ' ' };
            string[] strings = imCoords.Trim().Split(separators, StringSplitOptions.RemoveEmptyEntries);

            if (strings.Length != 3)
                return false;
            double[] coords = new double[3];
            for (int i = 0; i < 3; i++)
            {
                double v;
                if (!double.TryParse(strings[i], NumberStyles.Any, CultureInfo.InvariantCulture, out v))
                    return false;
                coords[i] = v;
            }
            Point3d pt = new Point3d(coords);
            if (checkTolerence > 1e-7)
            {
                int ptIndex = FindPoint(pt, checkTolerence, idx);
                if (ptIndex >= 0)
                {
                    Point3d origPt = chkPoints[ptIndex];

                    // The message prints Y before X, the same order that Draw uses for its output.
                    WriteLine("Dulikaattipiste pintamallissa : " + pt.Y + "," + pt.X + "," + pt.Z + " -- " + origPt.Y + "," + origPt.X + "," + origPt.Z
                        + " ero = " + pt.DistanceTo(origPt) + " m.");
                }
            }
            points[idx] = pt; // Add point

            return true;
        }

        /// <summary>
        /// Returns the existing key when a point with the same coordinate key is already stored, so
        /// faces sharing a corner share a key. Z is not part of the key, so a point with equal X
        /// and Y but a different Z reuses the earlier key and coordinates.
        /// </summary>
        private int AddPoint(Point3d pt)
        {
            string key = GetCoordinateIndex(pt);
            int ptIndex;
            if (ptIndexes.TryGetValue(key, out ptIndex))
                return ptIndex;
            points[++pointIndex] = pt; // Add point
            ptIndexes[key] = pointIndex;
            return pointIndex;
        }

        /// <summary>
        /// Scans all checked points linearly and compares X and Y only. The first match within tol
        /// returns its id; a point with no match is recorded under nr for later checks.
        /// </summary>
        private int FindPoint(Point3d pt, double tol, int nr)
        {
            foreach (KeyValuePair<int, Point3d> pair in chkPoints)
            {
                if (Math.Abs(pt.X - pair.Value.X) < tol &&
                    Math.Abs(pt.Y - pair.Value.Y) < tol)
                    return pair.Key;
            }
            chkPoints[nr] = pt;
            return -1;
        }

        private int FindPoint(Point3d pt, int nr)
        {
            string key = GetCoordinateIndex(pt);
            int ptIndex;
            if (chkPtIndexes.TryGetValue(key, out ptIndex))
                return ptIndex; // Not needed to check neighbours. Only used for testing duplication.
            chkPtIndexes[key] = nr;
            return -1;
        }

        /// <summary>
        /// Builds the merge key from X and Y in thousandths, truncated and reduced modulo
        /// 100000000; for example X 6712345.6789 gives 6712345678 and then 12345678. Points in the
        /// same thousandth cell share a key, as do points exactly 100000 units apart on both axes.
        /// </summary>
        private string GetCoordinateIndex(Point3d pt)
        {
            int ptx = (int)((long)(pt.X * 1000d) % 100000000L);
            int pty = (int)((long)(pt.Y * 1000d) % 100000000L);
            return ptx.ToString() + "_" + pty.ToString();
        }
        /// <summary>
        /// Read 3DFACE into triangle.
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="objId"></param>
        /// <returns></returns>
        internal bool ReadTriangle(Transaction tr, ObjectId objId)
        {
            // Opens the object even on a locked layer, and returns false if it is not a face. Only
            // corners 0 to 2 are read through the merging AddPoint, so the fourth corner of a face
            // is not used.
            Face face = tr.GetObject(objId, OpenMode.ForRead, false, true) as Face;
            if (face == null)
                return false;
            int[] index = new int[3];
            for (short i = 0; i < 3; i++)
            {
                Point3d pt = face.GetVertexAt(i);
                index[i] = AddPoint(new Point3d(pt.X, pt.Y, pt.Z));
            }
            Triangle triangle = new Triangle(index);
            // A face whose corners merge into fewer than three distinct keys is rejected, though
            // its points remain in the dictionary.
            if (triangle.IsValid)
                triangles.Add(triangle);
            else
                return false;

            // Infrakoodi ja nimi ensimmäisen tasotiedon perusteella.
            string layerName = face.Layer;
            int tmpInt;
            if (string.IsNullOrEmpty(InfraCode))
            {
                // Only the first face read while InfraCode or Name is empty sets them. Characters
                // 1 to 5 of the layer name are parsed, so "T00123_road" gives 123, stored as
                // "123", and the text between the first and second underscore gives "road".
                // LayerName pads the code back to "00123".
                if (layerName.Length > 5 && int.TryParse(layerName.Substring(1, 5), out tmpInt))
                {
                    InfraCode = tmpInt.ToString();
                }
            }
            if (string.IsNullOrEmpty(Name))
            {
                string[] parts = layerName.Split(new char[] { '_' });
                if (parts.Length > 1)
                    Name = parts[1];
            }
            return true;
        }
        /// <summary>
        /// Remove smaller duplicate triangles.
        /// </summary>
        /// <returns>Number of removed duplicates.</returns>
        internal int FixDuplicates()
        {
            // Compares every pair once and queues the earlier triangle of each pair that uses the
            // same three keys in any order, so the later copy is the one that remains.
            int nTriangles = triangles.Count;
            if (nTriangles < 2)
                return 0;
            List<Triangle> removedTriangles = new List<Triangle>();
            for (int i=0;i<nTriangles;i++)
            {
                Triangle tr1 = triangles[i];

                for (int j = i+1; j < nTriangles; j++)
                {
                    Triangle tr2 = triangles[j];
                    if (tr1.IsSimilar(tr2))
                        removedTriangles.Add(tr1);
                }
            }
            foreach (Triangle tr in removedTriangles)
                triangles.Remove(tr);

            return removedTriangles.Count;
        }
    }
}
