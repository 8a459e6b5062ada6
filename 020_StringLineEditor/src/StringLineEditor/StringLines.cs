using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace StringLineEditor
{
    class StringLines
    {
        internal List<StringLine> Lines { get; private set; }

        /// <summary>
        /// Constructor for class StringLines
        /// </summary>
        internal StringLines()
        {  
            Lines = new List<StringLine>();
            Settings.ReadInfraCodings();
        }

        /// <summary>
        /// An easy accessor to get the center line from the list of string lines
        /// </summary>
        internal StringLine Centerline
        {
            get
            {
                // The first line flagged as centerline is returned, or null if there is none.
                foreach (StringLine stringLine in Lines)
                    if (stringLine.IsCenterline)
                        return stringLine;

                return null;
            }
        }

        internal enum SortOrder
        {
            FromLeftToRight = 0,
            FromEdgesToMiddle = 1
        }

        /// <summary>
        /// Get the lines sorted by the surface number.
        /// </summary>
        /// <returns>A sorted list of lines</returns>
        internal List<StringLine> GetLinesSorted(SortOrder sortOrder)
        {
            Dictionary<StringLine, int> collection = new Dictionary<StringLine, int>();

            foreach (StringLine stringLine in Lines)
                collection[stringLine] = stringLine.SurfaceNr;

            List<int> sortedKeys = collection.Values.ToList();
            // FromEdgesToMiddle puts negatives in ascending order, then non-negatives in
            // descending order. For example, -3, 5, 0, -1, 2 gives -3, -1, 5, 2, 0.
            if (sortOrder == SortOrder.FromLeftToRight)
                sortedKeys.Sort();
            else if (sortOrder == SortOrder.FromEdgesToMiddle)
            {
                List<int> negatives = sortedKeys.Where(n => n < 0).ToList(); // Elvytyslinjat
                List<int> positives = sortedKeys.Where(n => n >= 0).ToList(); // Pintalinjat
                negatives.Sort();
                positives.Sort();
                positives.Reverse();
                sortedKeys.Clear();
                sortedKeys.AddRange(negatives);
                sortedKeys.AddRange(positives);
            }
            else
                return this.Lines;

            List<StringLine> sortedLines = new List<StringLine>();

            // Each key takes the first remaining line with that surface number, and that line is
            // then removed from the collection. This way lines that share a surface number each
            // appear exactly once.
            foreach (int key in sortedKeys)
            {
                StringLine line = null;
                foreach (KeyValuePair<StringLine, int> keyValuePair in collection)
                    if (keyValuePair.Value == key)
                    {
                        line = keyValuePair.Key;
                        break;
                    }
                sortedLines.Add(line);
                collection.Remove(line);
            }
            return sortedLines;
        }

        /// <summary>
        /// Generate a new alignment name from an existing one.
        /// If last character is not a number, then '_1' is added to the end.
        /// For example:
        ///     'line' is changed to 'line_1' and 
        ///     'line_2' is changed to 'line_3'.
        /// </summary>
        /// <param name="name">The old name</param>
        /// <returns>The new alignment name</returns>
        private string GetNewAlignmentName(string name)
        {
            // A null name is treated as "line", giving "line_1".
            if (name == null)
                name = "line";
            if (!name.Contains('_'))
                return name + "_1";
            // Index just after the last underscore. For example, "a_b_7" gives 4, and the suffix
            // "7" becomes 8, giving "a_b_8". A non-numeric suffix such as "line_a" becomes
            // "line_a_1".
            int lastUnderline = name.LastIndexOf('_') + 1;
            int number;
            if (!int.TryParse(name.Substring(lastUnderline), out number))
                return name + "_1";
            return name.Substring(0, lastUnderline) + (number + 1);
        }

        /// <summary>
        /// Take an alignment name and check if it already exists in the collection. 
        /// When there's a name that already exists, change the name by calling GetNewAlignmentName(),
        /// which gives the name a new number at the end of its string.
        /// </summary>
        internal void FixDuplicateAlignmentNames()
        {
            Dictionary<string, StringLine> collection = new Dictionary<string, StringLine>();
            foreach (StringLine stringLine in Lines)
            {
                int counter = 0;
                // The first line with a name keeps it, and later duplicates are renumbered. The
                // counter stops the loop after 100 renames.
                while (collection.ContainsKey(stringLine.AlignmentName))
                {
                    stringLine.AlignmentName = GetNewAlignmentName(stringLine.AlignmentName);
                    if (++counter > 100)
                    {
                        stringLine.AlignmentName += "_x";
                        break;
                    }
                }
                collection[stringLine.AlignmentName] = stringLine;
            }
        }

        /// <summary>
        /// Select a polyline from the drawing, process it and add it to the class Lines
        /// </summary>
        /// <param name="prompt">Text shown to user when prompting for polyline</param>
        /// <returns>TRUE when a string was found</returns>
        internal bool Select(string prompt)
        {
            // Codings are read again on each selection so that changed settings take effect.
            Settings.ReadInfraCodings();
            ObjectId[] polyIds = Drawing.SelectObjects(prompt, "POLYLINE", null);
            // A cancelled selection returns false and keeps the previous lines. Otherwise the list
            // is replaced, and true is returned even when no polyline could be read.
            if (polyIds == null)
                return false;
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                this.Lines.Clear();
                foreach (ObjectId id in polyIds)
                {
                    StringLine stringLine = new StringLine();
                    // Polylines that can't be read are skipped.
                    if (stringLine.Read(tr, id))
                        this.Lines.Add(stringLine);
                }
                tr.Commit();
            }
            return true;
        }

        /// <summary>
        /// Draw all lines in the collection.
        /// </summary>
        internal void Draw()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Does nothing when no document is active.
            if (doc == null) return;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (StringLine line in Lines)
                    line.Draw(tr);
                tr.Commit();
            }
        }

        /// <summary>
        /// Cleanup lines
        /// </summary>
        internal void Cleanup()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            // Check options
            bool result = Settings.EditCleanupOptions();
            if (!result)
                return;

            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                // Whole-line removal runs first, so the point passes only work on surviving lines.
                // The point passes can split lines and add new ones to Lines. All passes share one
                // transaction, so nothing is committed if one of them throws.
                RemoveDuplicateLines(tr);
                RemoveCoPlanarLines(tr);
                RemoveDuplicatePointsFromLines(tr);
                RemoveCoPlanarPointsFromLines(tr);
                tr.Commit();
            }
        }

        /// <summary>
        /// Remove duplicate points from lines.
        /// </summary>
        /// <param name="tr">Transaction</param>
        private void RemoveDuplicatePointsFromLines(Transaction tr)
        {
            // Check option bool
            if (!Settings.RemoveDuplicatePointsFromLines) return;

            List<StringLine> newLines = new List<StringLine>();
            List<StringLine> linesToRemove = new List<StringLine>();

            // Some dummy vars for reporting reasons.
            int removedPointCounter = 0, lineCounter = 0;

            double tolerance = Settings.CleanupTolerance;

            // Fetch lines sorted from edge to middle. This does not mandatory, 
            // but might help to catch really duplicate points.
            List<StringLine> lines = this.GetLinesSorted(SortOrder.FromEdgesToMiddle);

            // Loop through each line and remove the equalling points from other than original line.
            for (int i = 0; i < lines.Count; i++)
            {
                StringLine originalLine = lines[i];

                // Don't process this line if it has already been set to be removed, 
                // or if this is the centerline.
                if (linesToRemove.Contains(originalLine) || originalLine.IsCenterline)
                    continue;

                int oldPointCount = originalLine.Points.Count;

                // Only lines later in the edge-to-middle order are compared. Each pair is
                // therefore checked once, and points are taken from the line nearer the edge.
                for (int j = i + 1; j < lines.Count; j++)
                {
                    StringLine comparableLine = lines[j];
                    List<StringLine> createdLines;
                    if (originalLine.IsOnSameSideAs(comparableLine) && originalLine.RemoveDuplicatePoints(comparableLine, tolerance, out createdLines))
                    {
                        newLines.AddRange(createdLines);
                        // A line left with fewer than two points can't form a polyline, so it is
                        // erased instead of redrawn.
                        if (originalLine.Points.Count > 1)
                        {
                            originalLine.Draw(tr);
                            ++lineCounter;
                            removedPointCounter += (oldPointCount - originalLine.Points.Count);
                        }
                        else
                            linesToRemove.Add(originalLine);
                    }
                }
            }
            // Lines split off by point removal are collected and added after the loop, so they are
            // not compared in this pass. A line is kept only if drawing it gave an object id.
            foreach (StringLine line in newLines)
                if (!line.Draw(tr).IsNull)
                    this.Lines.Add(line);
            this.RemoveLines(tr, linesToRemove);
            Drawing.WriteLine("Pituustaitteiden siivouksessa poistettu {0} viivaa, lisätty {1} viivaa, poistettu {2} pistettä {3} viivasta.", linesToRemove.Count, newLines.Count, removedPointCounter, lineCounter);
        }

        /// <summary>
        /// Remove duplicate lines
        /// </summary>
        /// <param name="tr">Transaction</param>
        private void RemoveDuplicateLines(Transaction tr)
        {
            // Check option bool
            if (!Settings.RemoveDuplicateLines) return;

            List<StringLine> linesToRemove = new List<StringLine>();

            int lineCount = Lines.Count;
            List<StringLine> lines = this.GetLinesSorted(SortOrder.FromLeftToRight);
            // Each line is compared only with its left neighbour. The centerline is never used as
            // a neighbour: the line before it is used instead, or nothing if the centerline is
            // first. Of an equal pair, the right-hand line is removed.
            for (int i = 1; i < lineCount; i++)
            {
                StringLine line = lines[i];
                if (line.IsCenterline)
                    continue;

                StringLine previousLine = lines[i - 1];

                // If the previous line is the Centerline and it's not the first line, 
                // then we want to process the next line.
                if (previousLine.IsCenterline)
                {
                    if (i == 1)
                        continue;
                    previousLine = lines[i - 2];
                }

                if (line.IsEqualTo(previousLine, Settings.CleanupTolerance))
                    linesToRemove.Add(line);
            }
            this.RemoveLines(tr, linesToRemove);
            Drawing.WriteLine("Poistettiin {0} toisen kanssa samanlaista viivaa.", linesToRemove.Count);
        }

        /// <summary>
        /// A generic method to remove a list of lines
        /// </summary>
        /// <param name="tr">Transaction</param>
        /// <param name="linesToRemove">List of lines that will be deleted</param>
        private void RemoveLines(Transaction tr, List<StringLine> linesToRemove)
        {
            foreach (StringLine line in linesToRemove)
            {
                // The centerline is never erased, even if a caller lists it.
                if (line.IsCenterline)
                    continue;
                line.EraseFromDwg(tr);
                this.Lines.Remove(line);
            }
        }

        /// <summary>
        /// Analyze and remove coplanar lines in the collection.
        /// </summary>
        private void RemoveCoPlanarLines(Transaction tr)
        {
            // Check option bool
            if (!Settings.RemoveCoPlanarLines) return;

            List<StringLine> linesToRemove = new List<StringLine>();

            int lineCount = Lines.Count;
            List<StringLine> lines = this.GetLinesSorted(SortOrder.FromLeftToRight);
            // The outermost lines at both ends are never checked, so with fewer than three lines
            // nothing is removed. The next neighbour is the original one even if it is already
            // marked.
            for (int i = 1; i < lineCount - 1; i++)
            {
                StringLine checkedLine = lines[i];
                if (checkedLine.IsCenterline)
                    continue;

                // If the previous line has already set to be removed, 
                // we want to find the first "good" previous line.
                StringLine previousLine = null;
                // Walks back to the nearest line that is not yet marked for removal, so each line
                // is judged against a surviving left neighbour.
                for (int j = i - 1; j >= 0; j--)
                {
                    previousLine = lines[j];
                    if (!linesToRemove.Contains(previousLine))
                        break;
                }
                // If we didn't find good previous line, continue
                if (previousLine == null)
                    continue;

                StringLine nextLine = lines[i + 1];
                if (checkedLine.IsCoPlanarWith(previousLine, nextLine, Settings.CleanupTolerance))
                    linesToRemove.Add(checkedLine);
            }
            this.RemoveLines(tr, linesToRemove);
            Drawing.WriteLine("Poistettiin {0} viivaa joissa ei poikkisuuntaista taitetta.", linesToRemove.Count);
        }

        /// <summary>
        /// Remove coplanar points from lines
        /// </summary>
        /// <param name="tr">Transaction</param>
        private void RemoveCoPlanarPointsFromLines(Transaction tr)
        {
            // Check option bool
            if (!Settings.RemoveCoPlanarPointsFromLines) return;

            StringLine centerline = this.Centerline;
            // Cross-section positions are measured from centerline vertices, so this pass can't
            // run without one.
            if (centerline == null)
            {
                Drawing.WriteLine("Poikkitaitteiden siivousta ei tehty, keskilinja ei ollut valittuna.");
                return;
            }

            double tolerance = Settings.CleanupTolerance;

            // Create a dictionary for lines and points
            // TRUE value indicates that the point does not 
            // have corresponding Z-value on centerline.
            Dictionary<StringLine, Dictionary<int, bool>> pointsOnCenterline = new Dictionary<StringLine, Dictionary<int, bool>>();

            // Loop through all centerline points
            int counter = 0;
            foreach (Point3d pointOnCenterline in centerline.Points)
            {
                // Create an indexed list where the projected point distance is a key and the point is the value
                SortedDictionary<double, ProjectionOnLine> projectedPoints = new SortedDictionary<double, ProjectionOnLine>();

                // Loop through all lines
                foreach (StringLine line in Lines)
                {
                    int projectedPointIndex = -1;
                    double projectedPointDistance = 0;

                    // If the line is the centerline we want to use the same index as
                    // we're processing. Otherwise we calculate the new point.
                    if (line.IsCenterline)
                        projectedPointIndex = counter;
                    else
                    {
                        // Try to fetch the centerline's tangent vector
                        double tangent;
                        // The tangent is taken at the current centerline vertex. If it can't be
                        // found, this line gets no projection for this section.
                        if (!centerline.GetTangentAt(counter, out tangent))
                            continue;

                        // Try to fetch the projection point
                        if (!line.GetProjection(pointOnCenterline, tangent, tolerance, out projectedPointDistance, out projectedPointIndex))
                            continue;
                    }

                    // Add the projection to the dictionary
                    if (!projectedPoints.ContainsKey(-projectedPointDistance))
                        projectedPoints[-projectedPointDistance] = new ProjectionOnLine(line, projectedPointIndex);
                    
                }
                // Incremented after the inner loop so that it always equals the index of
                // pointOnCenterline in the centerline.
                counter++;

                // If there are more than 2 line/points at this particular location, handle it
                if (projectedPoints.Count >= 3)
                {
                    List<ProjectionOnLine> projectedPointList = projectedPoints.Values.ToList();
                    // This index is the anchor: the last kept point in the section. It starts at
                    // the outermost point and moves to the centerline, or to any point that is not
                    // on the line from the anchor to the next point.
                    int indexForCenterlinePoint = 0;
                    // Loop from the second to second-last index
                    // The first (line on the exterior part of the tunnel sorted by distance)
                    // and last (interior part of the tunnel) can't be removed.
                    for (int j = 1; j < projectedPointList.Count - 1; j++)
                    {
                        StringLine line = projectedPointList[j].Line;

                        // Don't check the centerline
                        if (line.IsCenterline)
                        {
                            indexForCenterlinePoint = j;
                            continue;
                        }
    
                        Dictionary<int, bool> linesPointsIndexesToRemove;
                        Point3d point = projectedPointList[j].Point;
                        Point3d pointFromCenterline = projectedPointList[indexForCenterlinePoint].Point;
                        Point3d pointAfter = projectedPointList[j + 1].Point;
                        int pointIndex = projectedPointList[j].PtIndex;
                        if (!pointsOnCenterline.TryGetValue(line, out linesPointsIndexesToRemove))
                            linesPointsIndexesToRemove = new Dictionary<int, bool>();

                        // A middle point is marked for removal only when it lies within tolerance
                        // of the line from the anchor to the next point. For A, B, C with B in
                        // line, B is dropped, A stays the anchor, and C is then tested against A
                        // and D.
                        if (  StringLine.IsOnLineSegment(point, pointFromCenterline, pointAfter, tolerance))
                            linesPointsIndexesToRemove[pointIndex] = true;
                        else
                            // We found a vertical line - update the index in centerline
                            indexForCenterlinePoint = j;
                        pointsOnCenterline[line] = linesPointsIndexesToRemove;
                    }
                }
            }

            // Removal loop
            List<StringLine> newLines = new List<StringLine>();
            List<StringLine> linesToRemove = new List<StringLine>();
            int removedPointCounter = 0, lineCounter = 0;

            foreach (KeyValuePair<StringLine, Dictionary<int, bool>> pair in pointsOnCenterline)
            {
                StringLine originalLine = pair.Key;
                if (originalLine.IsCenterline)
                    continue;

                Dictionary<int, bool> linesPointsIndexesToRemove = pair.Value;
                int oldPointsCount = originalLine.Points.Count;
                List<StringLine> createdLines;
                if (originalLine.RemoveDuplicatePoints(linesPointsIndexesToRemove, tolerance, out createdLines))
                {
                    newLines.AddRange(createdLines);
                    if (originalLine.Points.Count > 1)
                        {
                            originalLine.Draw(tr);
                            ++lineCounter;
                            removedPointCounter += (oldPointsCount - originalLine.Points.Count);
                        }
                    else
                        linesToRemove.Add(originalLine);
                    
                }
            }
            this.RemoveLines(tr, linesToRemove);
            foreach (StringLine line in newLines)
                if(!line.Draw(tr).IsNull)
                    this.Lines.Add(line);

            Drawing.WriteLine("Poikkitaitteiden siivouksessa poistettu {0} viivaa, lisätty {1} viivaa, poistettu {2} pistettä {3} viivasta.", linesToRemove.Count, newLines.Count, removedPointCounter, lineCounter);
        }
    }
}
