/*
 * Reads 3D cross-section polylines and sorts their vertices into road, sodding and edge point
 * lists, using each vertex's PointInfo. A vertex lands in a list by its layer number, the sign of
 * its Surface offset, or a leading "-" on its LineId. Cross sections are then walked in ascending
 * station order. Same-position vertices of consecutive sections are chained into string lines,
 * which are drawn as StringLine objects when they end. The class can also thin a polyline by
 * erasing vertices that lie close to the line through their neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// AutoCAD includes
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace StringLineEditor
{
    /// <summary>
    /// Holds one cross-section polyline. Its vertex lists are rebuilt from the drawing each time
    /// InitFromPline runs.
    /// </summary>
    internal class CrossSectionLine
    {
        /// <summary>
        /// Null when the object was not a Polyline3d on lineLayer; the lists are then empty.
        /// </summary>
        internal ObjectId PlineObjId { get; private set; }

        /// <summary>
        /// Each entry pairs a vertex position with its PointInfo. Each list keeps the polyline's
        /// vertex order.
        /// </summary>
        internal List<Tuple<Point3d, PointInfo>> LeftRoadPoints { get; private set; }
        internal List<Tuple<Point3d, PointInfo>> RightRoadPoints { get; private set; }
        internal List<Tuple<Point3d, PointInfo>> LeftSoddingPoints { get; private set; }
        internal List<Tuple<Point3d, PointInfo>> RightSoddingPoints { get; private set; }
        /// <summary>
        /// Concatenation of left sodding, left road, right road and right sodding, so positions in
        /// it run from the left outer edge to the right outer edge.
        /// </summary>
        internal List<Tuple<Point3d, PointInfo>> RoadPoints { get; private set; }
        internal List<Tuple<Point3d, PointInfo>> LeftEdgePoints { get; private set; }
        internal List<Tuple<Point3d, PointInfo>> RightEdgePoints { get; private set; }

        /// <summary>
        /// Taken from whichever vertex was read last, so all vertices are assumed to share one
        /// station.
        /// </summary>
        internal int StationId { get; private set; }

        internal CrossSectionLine(Transaction tr, ObjectId plineObjId)
        {
            InitFromPline(tr, plineObjId);
        }

        /// <summary>
        /// Clears all state first, so a rejected polyline leaves empty lists rather than stale
        /// ones. RemoveUnnecessaryVertices calls this again after erasing vertices.
        /// </summary>
        internal void InitFromPline(Transaction tr, ObjectId plineObjId)
        {
            RoadPoints = new List<Tuple<Point3d, PointInfo>>();
            LeftRoadPoints = new List<Tuple<Point3d, PointInfo>>();
            RightRoadPoints = new List<Tuple<Point3d, PointInfo>>();
            LeftSoddingPoints = new List<Tuple<Point3d, PointInfo>>();
            RightSoddingPoints = new List<Tuple<Point3d, PointInfo>>();
            LeftEdgePoints = new List<Tuple<Point3d, PointInfo>>();
            RightEdgePoints = new List<Tuple<Point3d, PointInfo>>();
            PlineObjId = ObjectId.Null;

            var p = tr.GetObject(plineObjId, OpenMode.ForRead, false, true) as Polyline3d;
            // Polylines on any other layer are ignored and yield a section with no road points.
            if (p == null || p.Layer != lineLayer)
            {
                return;
            }

            PlineObjId = plineObjId;

            foreach (ObjectId vId in p)
            {
                var v = (PolylineVertex3d)tr.GetObject(vId, OpenMode.ForRead);
                var pt = v.Position;
                var pInfo = new PointInfo((string)null, v);

                this.StationId = pInfo.StationId;

                // Layer 9 is road and layer 10 is sodding. A Surface below -0.0001 puts a point on
                // the left side, so values near zero count as right. Points on any other layer
                // become edge points, sorted by their LineId.
                if (pInfo.LayerId == 9)
                {
                    if (pInfo.Surface < -0.0001)
                    {
                        LeftRoadPoints.Add(new Tuple<Point3d, PointInfo>(pt, pInfo));
                    }
                    else
                    {
                        RightRoadPoints.Add(new Tuple<Point3d, PointInfo>(pt, pInfo));
                    }
                }
                else if (pInfo.LayerId == 10)
                {
                    if (pInfo.Surface < -0.0001)
                    {
                        LeftSoddingPoints.Add(new Tuple<Point3d, PointInfo>(pt, pInfo));
                    }
                    else
                    {
                        RightSoddingPoints.Add(new Tuple<Point3d, PointInfo>(pt, pInfo));
                    }
                }
                else if (!String.IsNullOrWhiteSpace(pInfo.LineId) && pInfo.LineId.StartsWith("-"))
                {
                    LeftEdgePoints.Add(new Tuple<Point3d, PointInfo>(pt, pInfo));
                }
                else
                {
                    RightEdgePoints.Add(new Tuple<Point3d, PointInfo>(pt, pInfo));
                }
            }

            // This order fixes the positional index that DrawOrExtendSection uses to chain points
            // between sections.
            RoadPoints.AddRange(LeftSoddingPoints);
            RoadPoints.AddRange(LeftRoadPoints);
            RoadPoints.AddRange(RightRoadPoints);
            RoadPoints.AddRange(RightSoddingPoints);

            // A section with only one road or sodding point is treated as having none. Edge lists
            // are kept, but HasRoadPoints becomes false.
            if (RoadPoints.Count < 2)
            {
                RoadPoints.Clear();
                LeftSoddingPoints.Clear();
                RightSoddingPoints.Clear();
                LeftRoadPoints.Clear();
                RightRoadPoints.Clear();
            }
        }

        internal bool HasRoadPoints
        {
            get
            {
                return RoadPoints.Count > 0;
            }
        }

        internal int NumRoadPoints
        {
            get
            {
                return RoadPoints.Count;
            }
        }

        /// <summary>
        /// Returns the number of vertices actually erased. The polyline is then re-read so the
        /// point lists match the drawing.
        /// </summary>
        internal int RemoveUnnecessaryVertices(Transaction tr, double maxDistance, bool lockSectionEdge)
        {
            var vertices = new List<Tuple<Point3d, PointInfo>>();
            vertices.AddRange(LeftEdgePoints);
            vertices.AddRange(RoadPoints);
            vertices.AddRange(RightEdgePoints);

            // For a polyline without usable road points, all its vertices are read in polyline
            // order, so edge-only polylines can be thinned too.
            if (!HasRoadPoints && !PlineObjId.IsNull)
            {
                vertices.Clear();
                foreach (ObjectId vId in (Polyline3d)tr.GetObject(PlineObjId, OpenMode.ForRead, false, true))
                {
                    var pv = (PolylineVertex3d)tr.GetObject(vId, OpenMode.ForRead);
                    vertices.Add(new Tuple<Point3d, PointInfo>(pv.Position, new PointInfo((string)null, pv)));
                }
            }

            // At least one interior vertex is needed between the two end vertices, which are never
            // removed.
            if (vertices.Count < 3)
            {
                return 0;
            }

            // Picks the Surface with the smallest magnitude, on ties the first one met. For
            // surfaces -2, -0.5, 0.5, 2 it becomes -0.5, and only that vertex is protected.
            var minSurface = 9999.0;
            foreach (var v in vertices)
            {
                if (Math.Abs(v.Item2.Surface) < Math.Abs(minSurface))
                {
                    minSurface = v.Item2.Surface;
                }
            }

            // The anchor prev moves only past kept vertices. Each test therefore measures against
            // the line from the last kept vertex to the next vertex. With points on a straight
            // line at 0, 1, 2 and 3, vertices 1 and 2 are both tested from vertex 0 and both
            // removed.
            var indicesToRemove = new List<int>();
            int prev = 0;
            for (int i = 1; i < vertices.Count - 1; i ++)
            {
                // The vertex with the minimum-magnitude Surface is always kept and becomes the new
                // anchor.
                if (Math.Abs(vertices[i].Item2.Surface - minSurface) < 0.001)
                {
                    prev = i;
                    continue;
                }

                Point3d lineStart = vertices[prev].Item1, test = vertices[i].Item1,
                    lineEnd = vertices[i + 1].Item1;

                if (StringLine.IsOnLineSegment(test, lineStart, lineEnd, maxDistance))
                {
                    indicesToRemove.Add(i);
                }
                else
                {
                    prev = i;
                }
            }

            if (vertices.Count < 2)
            {
                return 0;
            }

            var pl = tr.GetObject(PlineObjId, OpenMode.ForRead, false, true) as Polyline3d;
            if (pl == null)
            {
                return 0;
            }

            var removeIds = new ObjectIdCollection();

            // Indices into the vertices list are matched to polyline vertices by their position in
            // the polyline's enumeration order.
            int cnt = 0;
            foreach (ObjectId vId in pl)
            {
                if (indicesToRemove.Contains(cnt++))
                {
                    removeIds.Add(vId);
                }
            }

            int removed = 0;
            foreach (ObjectId vId in removeIds)
            {
                var v = tr.GetObject(vId, OpenMode.ForWrite) as PolylineVertex3d;
                var p = new PointInfo("tmp", v);
                // With lockSectionEdge set, vertices that PointInfo marks as section edges are
                // left in place and not counted.
                if (lockSectionEdge && p.IsSectionEdge)
                {
                    continue;
                }

                v.Erase();
                ++removed;
            }

            // The polyline is opened for write only to flag its graphics for redraw after its
            // vertices were erased.
            pl.UpgradeOpen();
            pl.RecordGraphicsModified(true);

            InitFromPline(tr, PlineObjId);

            return removed;
        }

        /// <summary>
        /// Sections without road points are skipped. A later polyline with the same StationId
        /// replaces an earlier one. Always returns true.
        /// </summary>
        internal static bool DrawStringLinesFromCrossSectionLines(Transaction tr, ObjectId[] plineObjIds, bool tryConnectAtChangeStations)
        {
            // The sorted keys make the loop below visit sections in ascending station order.
            var sections = new SortedDictionary<int, CrossSectionLine>();
            foreach (var pId in plineObjIds)
            {
                var line = new CrossSectionLine(tr, pId);
                if (!line.HasRoadPoints)
                {
                    continue;
                }

                sections[line.StationId] = line;
            }

            CrossSectionLine previousSection = null;
            Dictionary<int, Tuple<string, List<Point3d>>> leftRoadStrings = new Dictionary<int, Tuple<string, List<Point3d>>>();
            Dictionary<int, Tuple<string, List<Point3d>>> rightRoadStrings = new Dictionary<int, Tuple<string, List<Point3d>>>();
            Dictionary<int, Tuple<string, List<Point3d>>> leftSoddingStrings = new Dictionary<int, Tuple<string, List<Point3d>>>();
            Dictionary<int, Tuple<string, List<Point3d>>> rightSoddingStrings = new Dictionary<int, Tuple<string, List<Point3d>>>();
            Dictionary<int, Tuple<string, List<Point3d>>> leftEdgeStrings = new Dictionary<int, Tuple<string, List<Point3d>>>();
            Dictionary<int, Tuple<string, List<Point3d>>> rightEdgeStrings = new Dictionary<int, Tuple<string, List<Point3d>>>();

            // This index is shared by reference across all six categories. Whichever call last
            // creates a road string nearest the centre sets the value used for colouring.
            int centerlineNr = 0;
            foreach (var plInfo in sections)
            {
                var section = plInfo.Value;
                // Each category is chained only against the same category of the previous section,
                // so for example left road points never join right road strings.
                DrawOrExtendSection(tr, previousSection == null ? null : previousSection.LeftRoadPoints, section.LeftRoadPoints, leftRoadStrings, ref centerlineNr, tryConnectAtChangeStations);
                DrawOrExtendSection(tr, previousSection == null ? null : previousSection.RightRoadPoints, section.RightRoadPoints, rightRoadStrings, ref centerlineNr, tryConnectAtChangeStations);
                DrawOrExtendSection(tr, previousSection == null ? null : previousSection.LeftSoddingPoints, section.LeftSoddingPoints, leftSoddingStrings, ref centerlineNr, tryConnectAtChangeStations);
                DrawOrExtendSection(tr, previousSection == null ? null : previousSection.RightSoddingPoints, section.RightSoddingPoints, rightSoddingStrings, ref centerlineNr, tryConnectAtChangeStations);
                DrawOrExtendSection(tr, previousSection == null ? null : previousSection.LeftEdgePoints, section.LeftEdgePoints, leftEdgeStrings, ref centerlineNr, tryConnectAtChangeStations);
                DrawOrExtendSection(tr, previousSection == null ? null : previousSection.RightEdgePoints, section.RightEdgePoints, rightEdgeStrings, ref centerlineNr, tryConnectAtChangeStations);
                previousSection = section;
            }

            // Strings still open after the last section are drawn here with the final centreline
            // index.
            DrawStringlines(tr, leftRoadStrings, centerlineNr);
            DrawStringlines(tr, rightRoadStrings, centerlineNr);
            DrawStringlines(tr, leftSoddingStrings, centerlineNr);
            DrawStringlines(tr, rightSoddingStrings, centerlineNr);
            DrawStringlines(tr, leftEdgeStrings, centerlineNr);
            DrawStringlines(tr, rightEdgeStrings, centerlineNr);
            return true;
        }
        
        /// <summary>
        /// Appends each point to the string at its 1-based position. When the point count changes
        /// or there is no previous section, strings are ended and drawn first, and missing
        /// positions start new strings.
        /// </summary>
        private static void DrawOrExtendSection(Transaction tr, List<Tuple<Point3d, PointInfo>> previousSectionPoints, List<Tuple<Point3d, PointInfo>> sectionPoints, Dictionary<int, Tuple<string, List<Point3d>>> sectionStrings, ref int centerlineNr, bool tryConnectAtChangeStations)
        {            
            // A count change breaks the positional match between sections. Without
            // tryConnectAtChangeStations, every open string ends here.
            if (previousSectionPoints == null || previousSectionPoints.Count != sectionPoints.Count)
            {
                var endedSections = new Dictionary<int, Tuple<string, List<Point3d>>>(sectionStrings);
                if (tryConnectAtChangeStations && previousSectionPoints != null)
                {
                    // Only strings whose LineId no longer appears are ended. The rest are re-keyed
                    // to their new positions.
                    ExtendStringLines(sectionStrings, sectionPoints, out endedSections);
                }
                else
                {
                    sectionStrings.Clear();
                }
                DrawStringlines(tr, endedSections, centerlineNr);
            }

            // Reset on every call, so the first new layer-9 string created here always updates
            // centerlineNr. Later ones update it only with a smaller absolute Surface.
            double absCenter = 99999.0;
            int index = 0;
            foreach (Tuple<Point3d, PointInfo> t in sectionPoints)
            {
                ++index;
                // When point counts match, points are appended by position alone, even if a
                // point's LineId differs from its string's.
                if (!sectionStrings.ContainsKey(index))
                {
                    if (t.Item2.LayerId == 9 && Math.Abs(t.Item2.Surface) < absCenter)
                    {
                        absCenter = Math.Abs(t.Item2.Surface);
                        centerlineNr = index;
                    }
                    var tuple = new Tuple<string, List<Point3d>>(t.Item2.LineId, new List<Point3d>());
                    sectionStrings[index] = tuple;
                }
                sectionStrings[index].Item2.Add(t.Item1);
            }
        }

        /// <summary>
        /// Matches each open string to the first new point with the same LineId. Strings without a
        /// match are moved to endedSectionStrings. The others are moved to that point's 1-based
        /// index.
        /// </summary>
        private static void ExtendStringLines(Dictionary<int, Tuple<string, List<Point3d>>> sectionStrings, List<Tuple<Point3d, PointInfo>> newSectionPoints, out Dictionary<int, Tuple<string, List<Point3d>>> endedSectionStrings)
        {
            endedSectionStrings = new Dictionary<int, Tuple<string, List<Point3d>>>();

            List<int> removed = new List<int>();
            Dictionary<int, int> toRelocate = new Dictionary<int, int>();
            foreach (KeyValuePair<int, Tuple<string, List<Point3d>>> key in sectionStrings)
            {
                string lineId = key.Value.Item1;
                int ind = 0;
                bool foundMatch = false;
                foreach (Tuple<Point3d, PointInfo> p in newSectionPoints)
                {
                    ++ind;
                    if (p.Item2.LineId == lineId)
                    {
                        foundMatch = true;
                        // Example: strings A, B, C at keys 1, 2, 3 and new points with LineIds B,
                        // C. A ends, B moves 2→1 and C moves 3→2.
                        if (key.Key != ind)
                        {
                            toRelocate[key.Key] = ind;
                        }
                        break;
                    }
                }
                if (!foundMatch)
                {
                    endedSectionStrings[key.Key] = key.Value;
                    removed.Add(key.Key);
                }
            }

            foreach (int ind in removed)
            {
                sectionStrings.Remove(ind);
            }
            // The snapshot copies each point list, so relocated strings survive the removals
            // below.
            var tempSaveOldSections = new Dictionary<int, Tuple<string, List<Point3d>>>(sectionStrings.Count);
            foreach (KeyValuePair<int, Tuple<string, List<Point3d>>> section in sectionStrings)
            {
                List<Point3d> pointsCopy = new List<Point3d>(section.Value.Item2);
                tempSaveOldSections[section.Key] = new Tuple<string, List<Point3d>>(section.Value.Item1, pointsCopy);
            }

            // All old keys are removed before any new key is written. Otherwise, in the example
            // above, writing C to key 2 and then removing key 2 for B's move would lose C.
            foreach (var reloc in toRelocate)
            {
                sectionStrings.Remove(reloc.Key);
            }
            foreach (var reloc in toRelocate)
            {
                sectionStrings[reloc.Value] = tempSaveOldSections[reloc.Key];
            }
        }

        /// <summary>
        /// Creates and draws one StringLine per entry, using the entry's LineId and points.
        /// </summary>
        private static void DrawStringlines(Transaction tr, Dictionary<int, Tuple<string, List<Point3d>>> sectionStrings, int centerlineNr)
        {
            foreach (KeyValuePair<int, Tuple<string, List<Point3d>>> section in sectionStrings)
            {
                // Compared by key alone, so in any category the string at index centerlineNr gets
                // the special colour.
                bool specialColor = (section.Key == centerlineNr);
                StringLine sl = new StringLine("127", section.Value.Item1, specialColor);
                sl.Points = section.Value.Item2;
                sl.Draw(tr);
            }
        }

        /// <summary>
        /// Static and writable. InitFromPline only accepts polylines on this layer.
        /// </summary>
        internal static string lineLayer = "M10090_P";
    }
}
