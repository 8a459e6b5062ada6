/*
 * Sorts entities picked in the active AutoCAD drawing into public ObjectId collections by entity
 * type, layer name and whether a sample point of each lies inside a given area boundary. The
 * Explode methods then turn the collected block references, MTexts and pattern hatches into plain
 * entities appended to model space, and drop the sources that produced pieces from their lists.
 * Every entity created that way is also recorded in temporaryObjects so that
 * DeleteTemporaryObjects can erase it again. A legend selection grows legendBounds from the
 * extents of each legend entity. SelectPlanAreas pairs each closed plan boundary with the single
 * info block found inside it.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Beldalio.Environment.Wrapper;
using RegulationEditor.Models;

namespace AreaPlanningDatabase
{
    /// <summary>
    /// Holds one selection session; the public collections below are the shared state that the
    /// Select methods fill and the Explode methods and callers read and modify.
    /// </summary>
    public class DwgSelection
    {
        /// <summary>
        /// Category lists filled by the four-argument Select; the layer and type rules there decide
        /// which list an entity lands in, and each entity goes into at most one of them.
        /// </summary>
        public ObjectIdCollection selectedBorders = new ObjectIdCollection();
        public ObjectIdCollection selectedLines = new ObjectIdCollection();
        public ObjectIdCollection selectedTexts = new ObjectIdCollection();
        public ObjectIdCollection selectedUsageTexts = new ObjectIdCollection();
        public ObjectIdCollection selectedSymbols = new ObjectIdCollection();
        public ObjectIdCollection selectedSymbolLines = new ObjectIdCollection();
        public ObjectIdCollection selectedSymbolPolygons = new ObjectIdCollection();
        public ObjectIdCollection selectedHatches = new ObjectIdCollection();
        public ObjectIdCollection selectedHatchLines = new ObjectIdCollection();
        public ObjectIdCollection selectedDecoLines = new ObjectIdCollection();
        public ObjectIdCollection selectedDecoPolygons = new ObjectIdCollection();
        public ObjectIdCollection selectedCrossLines = new ObjectIdCollection();
        /// <summary>
        /// Filled only by SelectLegend, since the classifying Select has no MText branch and does
        /// not clear this list.
        /// </summary>
        public ObjectIdCollection selectedMTexts = new ObjectIdCollection();
        public ObjectIdCollection selectedGuideLines = new ObjectIdCollection();
        public ObjectIdCollection selectedBoundaries = new ObjectIdCollection();
       
        /// <summary>
        /// Legend entities, including pieces created by the Explode methods when called with
        /// isLegend true.
        /// </summary>
        public ObjectIdCollection selectedLegendObjects = new ObjectIdCollection();
        /// <summary>
        /// Every entity this class appends to model space, whether split polyline pieces or
        /// exploded pieces, so DeleteTemporaryObjects can erase them afterwards.
        /// </summary>
        public ObjectIdCollection temporaryObjects = new ObjectIdCollection();

        /// <summary>
        /// Mode flags read by the classifying Select; isVidPlan enables the layer prefix test for
        /// GIS layers, and isBaseMap relaxes the minimum layer name length from 10 to 6.
        /// </summary>
        public bool isVidPlan = false;
        public bool isBaseMap = false;

        /// <summary>
        /// Combined extents of the legend; SelectLegend starts it from the first selected entity
        /// and UpdateLegendBounds widens it after that.
        /// </summary>
        public Extents3d legendBounds = new Extents3d();

        /// <summary>
        /// Returns the original id when the polyline has fewer than 250 vertices; otherwise it
        /// returns only new model space pieces of at most 250 vertices, each starting at the
        /// previous piece's last vertex, and leaves the original polyline in place.
        /// </summary>
        private ObjectIdCollection SplitLine(ObjectId lineId,  Transaction tr )
        {
            // Also acts as the target size of the current piece; it shrinks for the last piece so
            // the final flush falls exactly on the last vertex.
            int maxForSingle = 250;
            ObjectIdCollection splitIds = new ObjectIdCollection();
            // Opened with forceOpenOnLockedLayer true so polylines on locked layers can still be
            // read.
            Polyline line = tr.GetObject(lineId,  OpenMode.ForRead,  false,  true) as Polyline;
            if (line.NumberOfVertices < maxForSingle)
            {
                splitIds.Add(lineId);
                return splitIds;
            }
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            BlockTable bt = tr.GetObject(db.BlockTableId,  OpenMode.ForRead) as BlockTable;
            // Model space is opened for write because the pieces are appended to it inside the
            // caller's transaction.
            BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace],  OpenMode.ForWrite) as BlockTableRecord;
            string layer = line.Layer;
            // Layer and XData are read once so every piece copies the source polyline's layer and
            // extended data.
            ResultBuffer layerBuffer = line.XData;
            ObjectIdCollection subLines = new ObjectIdCollection();

            int numberOfVertices = line.NumberOfVertices;
            // Number of vertices already placed in the current piece, which is also the index for
            // the next AddVertexAt.
            int fromIndex = 0;
            Polyline newLine = new Polyline(maxForSingle);
            for (int vi = 0; vi < numberOfVertices; vi++)
            {
                // Flushes when the piece holds maxForSingle - 1 vertices. Trace for 600 open
                // vertices: piece one holds 0..249, piece two 249..498, then maxForSingle becomes
                // 600 - 498 = 102 and piece three holds 498..599.
                if (fromIndex >= maxForSingle - 1)
                {
                    // The piece's last vertex gets bulge 0, since its outgoing segment belongs to
                    // the next piece; only the last vertex of a closed source keeps its bulge,
                    // because that bulge describes the closing segment.
                    newLine.AddVertexAt(fromIndex , line.GetPoint2dAt(vi),  (vi == numberOfVertices - 1 && line.Closed) ? line.GetBulgeAt(vi) : 0.0,  0.0,  0.0);
                    // For a closed source, the first source point is appended explicitly because
                    // the pieces are never marked Closed.
                    if (vi == numberOfVertices - 1 && line.Closed)
                        newLine.AddVertexAt(fromIndex + 1, line.GetPoint2dAt(0), 0.0, 0.0, 0.0);
                    newLine.SetDatabaseDefaults();
                    newLine.Layer = layer;
                    try
                    {
                        // Copying XData can throw; the piece is still appended without it and only
                        // a message is written.
                        newLine.XData = layerBuffer;
                    }
                    catch
                    {
                        ed.WriteMessage("\nSplitLine: XData creation failed.");
                    }

                    ms.AppendEntity(newLine);
                    tr.AddNewlyCreatedDBObject(newLine,  true);
                    splitIds.Add(newLine.Id);
                    // Recording the piece as temporary lets DeleteTemporaryObjects erase it later.
                    temporaryObjects.Add(newLine.Id);
                    // Stops at the last vertex so the flushed vertex is not also added again as
                    // the start of an empty extra piece.
                    if (vi == numberOfVertices - 1)
                        break;
                    fromIndex = 0;
                    // Near the end the size shrinks to the remaining vertex count, so the final
                    // piece closes exactly on the last vertex. For 251 vertices, after the flush
                    // at 249 the size becomes 2, giving a last piece of vertices 249 and 250.
                    if (vi > numberOfVertices - maxForSingle)
                        maxForSingle = numberOfVertices - vi;
                    newLine = new Polyline(maxForSingle);
                }
                // Reached after a flush as well, so the flushed vertex becomes index 0 of the next
                // piece and consecutive pieces share an endpoint.
                newLine.AddVertexAt(fromIndex,  line.GetPoint2dAt(vi),  line.GetBulgeAt(vi),  0,  0);
                fromIndex += 1;
            }
            return splitIds;
        }

        /// <summary>
        /// Explodes one MText into DBText pieces on the MText's layer, appends them to model space
        /// as temporary objects and returns their ids; the MText itself is left unchanged.
        /// </summary>
        private ObjectIdCollection ExplodeMText(ObjectId mTextId, Transaction tr )
        {
            ObjectIdCollection newTexts = new ObjectIdCollection();
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            BlockTable bt = tr.GetObject(db.BlockTableId,  OpenMode.ForRead) as BlockTable;
            BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace],  OpenMode.ForWrite) as BlockTableRecord;

            MText mText = tr.GetObject(mTextId,  OpenMode.ForRead,  false,  true) as MText;
            string layer = mText.Layer;
            DBObjectCollection blockObjects = new DBObjectCollection();
            try
            {
                // An exception from Explode is treated as producing no pieces, so an empty
                // collection is returned.
                mText.Explode(blockObjects);
            }
            catch 
            {
                blockObjects.Clear();
            }
            foreach (DBObject blockObject in blockObjects)
            {
                Entity obj = blockObject as Entity;
                // Only DBText pieces are kept; any other exploded object is disposed because it is
                // never added to the database.
                if (obj != null && obj is DBText )
                {
                    obj.SetDatabaseDefaults();
                    obj.Layer = layer;
                    ms.AppendEntity(obj);
                    tr.AddNewlyCreatedDBObject(obj,  true);
                    newTexts.Add(obj.Id);
                    temporaryObjects.Add(obj.Id);
                }
                else
                    blockObject.Dispose();
            }
            return newTexts;
        }

        /// <summary>
        /// Returns the polyline's own id when its linetype has no dashes or its first dash carries
        /// no shape.
        /// </summary>
        private ObjectIdCollection ExplodeSymbolLine(ObjectId lineId, Transaction tr)
        {
            ObjectIdCollection newLines = new ObjectIdCollection();
            Polyline symbolLine = tr.GetObject(lineId, OpenMode.ForRead, false, true) as Polyline;
            ObjectId LinetypeId = symbolLine.LinetypeId;
            LinetypeTableRecord ltt = tr.GetObject(LinetypeId, OpenMode.ForRead) as LinetypeTableRecord;
            if(ltt.NumDashes < 1 || ltt.ShapeNumberAt(0) == 0)
            {
                newLines.Add(lineId);
                return newLines;
            }

            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
            string layer = symbolLine.Layer;
            ObjectIdCollection subLines = new ObjectIdCollection();

            int numberOfVertices = symbolLine.NumberOfVertices;
            for (int vi = 0; vi < numberOfVertices; vi++)
            {
                
            }

            return newLines;
        }

        /// <summary>
        /// Explodes each collected block reference into its Line, Polyline, Polyline2d, Circle,
        /// Solid, Arc and Hatch pieces in model space on the block's layer. A block that yields at
        /// least one such piece is removed from selectedSymbols and its attributes are moved into
        /// selectedTexts; a block that yields none stays in selectedSymbols. Always returns true.
        /// </summary>
        public bool ExplodeSymbols(bool isLegend)
        {
            // With nothing collected, no transaction is started.
            if(selectedSymbols.Count == 0) return true;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            TransactionManager tm = db.TransactionManager;
            ObjectIdCollection blockIds = new ObjectIdCollection();
            using (Transaction tr = tm.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId,  OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace],  OpenMode.ForWrite) as BlockTableRecord;

                foreach (ObjectId id in selectedSymbols)
                {
                    BlockReference br = tr.GetObject(id,  OpenMode.ForRead,  false,  true) as BlockReference;
                    string layer = br.Layer;
                    DBObjectCollection blockObjects = new DBObjectCollection();
                    try
                    {
                        // An exception from Explode leaves the block with no pieces, so it stays
                        // in selectedSymbols.
                        br.Explode(blockObjects);
                    }
                    catch
                    {
                        blockObjects.Clear();
                    }
                    bool hasDecoration = false;
                    foreach (DBObject blockObject in blockObjects)
                    {
                        Entity obj = blockObject as Entity;
                        if (obj != null)
                        {
                            // Pieces of any other type are disposed rather than appended, since
                            // they never enter the database.
                            if (obj is Line || 
                                 obj is Polyline || 
                                 obj is Polyline2d || 
                                 obj is Circle || 
                                 obj is Solid || 
                                 obj is Arc || 
                                 obj is Hatch ) 
                            {
                                obj.SetDatabaseDefaults();
                                obj.Layer = layer;
                                // Extents are read before AppendEntity, so they come from the
                                // in-memory piece; with isLegend the legend bounds widen to cover
                                // each kept piece.
                                if (isLegend)
                                {
                                    UpdateLegendBounds(obj);
                                }
                                ms.AppendEntity(obj);
                                tr.AddNewlyCreatedDBObject(obj,  true);
                                if (isLegend)
                                {
                                    selectedLegendObjects.Add(obj.Id);
                                }
                                else
                                {
                                    // Filled shapes, that is Polyline2d pieces with any nonzero
                                    // segment width, Solids and Hatches, go to the polygon list;
                                    // all other kept pieces go to the line list.
                                    if (obj is Polyline2d && HasWidths(obj as Polyline2d, tr) || obj is Solid || obj is Hatch)
                                        selectedSymbolPolygons.Add(obj.Id);
                                    else
                                        selectedSymbolLines.Add(obj.Id);
                                }
                                temporaryObjects.Add(obj.Id);
                                hasDecoration = true;
                            }
                            else
                                blockObject.Dispose();
                        }
                        else
                            blockObject.Dispose();
                    }
                    // Attribute references stay with the block reference, so they are queued as
                    // texts even when isLegend is true, and are moved onto the block's layer.
                    if (hasDecoration)
                    {
                        foreach (ObjectId attId in br.AttributeCollection)
                        {
                            selectedTexts.Add(attId);
                            AttributeReference att = tr.GetObject(attId,  OpenMode.ForWrite) as AttributeReference;
                            if(att != null )
                                att.Layer = layer; 
                        }
                        blockIds.Add(id);
                    }
                }
                // Blocks are removed after the loop because selectedSymbols is being enumerated
                // above.
                foreach (ObjectId id in blockIds)
                {
                    selectedSymbols.Remove(id);
                }
                tr.Commit();
            }
            return true;
        }

        /// <summary>
        /// Same pattern as ExplodeSymbols for MTexts: DBText pieces are appended on the MText's
        /// layer, routed to selectedLegendObjects or selectedTexts, and MTexts that produced text
        /// are removed from selectedMTexts.
        /// </summary>
        public bool ExplodeMTexts(bool isLegend)
        {
            if(selectedMTexts.Count == 0) return true;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            TransactionManager tm = db.TransactionManager;
            ObjectIdCollection mTextIds = new ObjectIdCollection();
            using(Transaction tr = tm.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId,  OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace],  OpenMode.ForWrite) as BlockTableRecord;

                foreach (ObjectId id in selectedMTexts)
                {
                    MText mText = tr.GetObject(id,  OpenMode.ForRead,  false,  true) as MText;
                    string layer = mText.Layer;
                    DBObjectCollection blockObjects = new DBObjectCollection();
                    try
                    {
                        mText.Explode(blockObjects);
                    }
                    catch
                    {
                        blockObjects.Clear();
                    }

                    bool hasTexts = false;
                    foreach (DBObject blockObject in blockObjects)
                    {
                        Entity obj = blockObject as Entity;
                        if (obj != null && obj is DBText)
                        {
                            obj.SetDatabaseDefaults();
                            obj.Layer = layer;
                            if (isLegend)
                            {
                                UpdateLegendBounds(obj);
                            }
                            ms.AppendEntity(obj);
                            tr.AddNewlyCreatedDBObject(obj,  true);
                            if(isLegend)
                            {
                                selectedLegendObjects.Add(obj.Id);
                            }
                            else
                            {
                                selectedTexts.Add(obj.Id);
                            }
                            temporaryObjects.Add(obj.Id);
                            hasTexts = true;
                        }
                        else
                            blockObject.Dispose();
                    }

                    // An MText whose explode failed or produced no DBText stays in selectedMTexts.
                    if(hasTexts)
                    {
                        mTextIds.Add(id);
                    }
                }

                foreach (ObjectId id in mTextIds)
                {
                    selectedMTexts.Remove(id);
                }
                tr.Commit();
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as one vertex has a start or end width above 0.0001, so hairline
        /// polylines with tiny widths still count as lines.
        /// </summary>
        private bool HasWidths(Polyline2d pline, Transaction tr)
        {
            bool hasWidth = false;
            foreach (ObjectId vId in pline)
            {
                Vertex2d vertex = tr.GetObject(vId,  OpenMode.ForRead) as Vertex2d;
                Point3d point = pline.VertexPosition(vertex);
                if (vertex.StartWidth > 0.0001 || vertex.EndWidth > 0.0001)
                {
                    hasWidth = true;
                    break;
                }
            }
            return hasWidth;
        }

        /// <summary>
        /// Replaces each pattern hatch by separate Line entities built from its exploded hatch
        /// lines. Solid fills and hatches without hatch lines are skipped and stay in
        /// selectedHatches. Always returns true.
        /// </summary>
        public bool ExplodeHatches(bool isLegend)
        {
            if(selectedHatches.Count == 0) return true;
            Point3dCollection vertices1 = new Point3dCollection();
            Point3dCollection vertices2 = new Point3dCollection();
            Point2dCollection pins = new Point2dCollection();
            DoubleCollection ns1 = new DoubleCollection();
            List<string> strs1 = new List<string>();
            List<string> layerss = new List<string>();
            ObjectIdCollection ids = new ObjectIdCollection();
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            TransactionManager tm = db.TransactionManager;
            // The first transaction only reads and explodes; endpoints and layers go into parallel
            // lists indexed together, so vertices1[i], vertices2[i] and layerss[i] describe the
            // same line.
            using(Transaction tr = tm.StartTransaction())
            {
                foreach (ObjectId id in selectedHatches)
                {
                    Hatch hatch = tr.GetObject(id,  OpenMode.ForRead,  false,  true) as Hatch;
                    string layer = hatch.Layer;
                    // Only plain hatch objects with at least one hatch line are exploded.
                    if (hatch.HatchObjectType == HatchObjectType.HatchObject && hatch.NumberOfHatchLines > 0)
                    {
                        DBObjectCollection blockObjects = new DBObjectCollection();
                        try
                        {
                            hatch.Explode(blockObjects);
                        }
                        catch
                        {
                            blockObjects.Clear();
                        }
                        bool hasLines = false;
                        foreach (DBObject blockObject in blockObjects)
                        {
                            if (blockObject is Line)
                            {
                                Line line = blockObject as Line;
                                layerss.Add(layer);
                                vertices1.Add(line.StartPoint);
                                vertices2.Add(line.EndPoint);
                                hasLines = true;
                            }
                            // Every exploded object is disposed here, because new Line entities
                            // are created from the stored endpoints in the second transaction.
                            blockObject.Dispose();
                        }
                        if(hasLines)
                        {
                            ids.Add(id);
                        }
                    }
                }
                // Aborting discards the read-only pass; nothing was modified in it.
                tr.Abort();
            }

            using (Transaction tr = tm.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId,  OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace],  OpenMode.ForWrite) as BlockTableRecord;
                for (int i = 0; i < vertices1.Count; i++)
                {
                    Point3d start = vertices1[i];
                    Point3d end = vertices2[i];
                    // Zero-length segments are stretched by 0.0001 along X, so a start and end
                    // both at (5,5) become (5,5) to (5.0001,5).
                    if(start.DistanceTo(end) < 0.0001)
                    {
                        end = end.Add(new Vector3d(0.0001, 0, 0));
                    }
                    Line line = new Line(start, end);
                    line.SetDatabaseDefaults();
                    line.Layer = layerss[i];
                    if (isLegend)
                    {
                        UpdateLegendBounds(line);
                    }
                    ms.AppendEntity(line);
                    tr.AddNewlyCreatedDBObject(line,  true);
                    if(isLegend)
                    {
                        selectedLegendObjects.Add(line.Id);
                    }
                    else
                    {
                        selectedHatchLines.Add(line.Id);
                    }
                    temporaryObjects.Add(line.Id);
                }
                // Only hatches that yielded at least one line leave selectedHatches.
                foreach (ObjectId id in ids)
                {
                    selectedHatches.Remove(id);
                }
                tr.Commit();
            }
            return true;
        }

        /// <summary>
        /// Erases every still-existing entity recorded in temporaryObjects, then empties the list;
        /// ids that are invalid or already erased are skipped.
        /// </summary>
        public bool DeleteTemporaryObjects()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            TransactionManager tm = db.TransactionManager;
            using (Transaction tr = tm.StartTransaction())
            {
                foreach (ObjectId id in temporaryObjects)
                {
                    if (id.IsValid)
                    {
                        // Opened with openErased true so an entity erased elsewhere can be checked
                        // with IsErased instead of failing to open.
                        Entity line = tr.GetObject(id,  OpenMode.ForWrite,  true,  true) as Entity;
                        if (line != null && ! line.IsErased)
                            line.Erase();
                    }
                }
                tr.Commit();
            }
            // Cleared after the commit, so a later call does not try to erase the same ids again.
            temporaryObjects.Clear();
            return true;
        }

        private void UpdateLegendBounds(Entity ent)
        {
            UpdateLegendBounds(ent, false);
        }

        /// <summary>
        /// With isFirst the bounds are replaced by this entity's extents; otherwise they are
        /// widened to include it. The Explode methods always widen, so they depend on SelectLegend
        /// having set a starting box.
        /// </summary>
        private void UpdateLegendBounds(Entity ent, bool isFirst)
        {
            Extents3d ents = ent.GeometricExtents;
            if(isFirst)
            {
                legendBounds = ents;
                return;
            }
            legendBounds.AddExtents(ents);
        }

        /// <summary>
        /// Pairs each closed boundary with the one info block whose insertion point lies inside it,
        /// filling planAreas with boundary id as key and block id as value. Returns false if either
        /// selection is cancelled or empty, or if no boundary gets exactly one block.
        /// </summary>
        public bool SelectPlanAreas(ref Dictionary<ObjectId, ObjectId> planAreas)
        {
            // The caller's dictionary is emptied first, so on a false return it holds no stale
            // pairs.
            planAreas.Clear();
            ObjectIdCollection boundaryIds, textIds;
            // Both selections use layer name filters; the boundary filter is a wildcard pattern,
            // not a single layer.
            if(!Select("\nValitse julkaistavien kaava-alueiden infosymbolit : ", "K00211TGL", out textIds))
            {
                return false;
            }
            if(!Select("\nValitse julkaistavien kaava-alueiden rajat : ", "K0026[07]*", out boundaryIds))
            {
                return false;
            }
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            TransactionManager tm = db.TransactionManager;
            using (Transaction tr = tm.StartTransaction())
            {
                Dictionary<ObjectId, Point2d> textLocations = new Dictionary<ObjectId, Point2d>();
                // Only block references are kept, keyed by their insertion point in XY; any other
                // entity picked on that layer is ignored.
                foreach (ObjectId id in textIds)
                {
                    Entity text = tr.GetObject(id,  OpenMode.ForRead) as Entity;
                    if(text is BlockReference)
                    {
                        BlockReference br = text as BlockReference;
                        textLocations[id] = new Point2d(br.Position.X, br.Position.Y);
                    }
                }
                ObjectIdCollection matchedTexts = new ObjectIdCollection();
                // One AreaBoundary is reused for every candidate by reassigning BoundaryId.
                AreaBoundary boundary = new AreaBoundary();
                foreach (ObjectId id in boundaryIds)
                {
                    // Open boundaries are skipped without any message.
                    boundary.BoundaryId = id;
                    if(!boundary.IsClosed)
                        continue;
                    matchedTexts.Clear();
                    foreach (KeyValuePair<ObjectId, Point2d> kvp in textLocations)
                    {
                        if( boundary.IsInside(kvp.Value ) )
                        {
                            matchedTexts.Add(kvp.Key);
                        }
                    }
                    // Exactly one block inside pairs the boundary with it; zero or several leave
                    // it out and write a message with the boundary's start point.
                    if(matchedTexts.Count == 1)
                    {
                        planAreas[id] = matchedTexts[0];
                    }
                    else if(matchedTexts.Count == 0)
                    {
                        ed.WriteMessage("\nKaava-alueen sisältä ei löytynyt infoblokkia, ei talleteta : ");
                        ed.WriteMessage(boundary.StartPoint.ToString());
                    }
                    else
                    {
                        // For several blocks, the value of each block's attribute tagged
                        // KAAVATUNNUS, compared case-insensitively, is listed so the user can see
                        // the conflicting blocks.
                        ed.WriteMessage("\nKaava-alueen sisältä löytyi useita infoblokkeja, ei talleteta : ");
                        ed.WriteMessage(boundary.StartPoint.ToString());
                        foreach (ObjectId matchId in matchedTexts)
                        {
                            BlockReference br = tr.GetObject(matchId,  OpenMode.ForRead) as BlockReference;
                            ed.WriteMessage(" ");
                            foreach (ObjectId attId in br.AttributeCollection )
                            {
                                AttributeReference att = tr.GetObject(attId,  OpenMode.ForRead) as AttributeReference;
                                if (att.Tag.ToUpper() == "KAAVATUNNUS")
                                {
                                    ed.WriteMessage("'" + att.TextString + "'");
                                }
                            }
                        }
                    }
                }
                tr.Commit();
            }
            // Returns false when no boundary was paired, even if the selections themselves
            // succeeded.
            if(planAreas.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lets the user pick the legend and sorts the picks into the lists the Explode methods
        /// consume: block references, hatches and MTexts for later explosion, and everything else
        /// straight into selectedLegendObjects. Also starts legendBounds from the first entity.
        /// </summary>
        public bool SelectLegend(string prompt, string includeLayerFilter)
        {
            ObjectIdCollection selectedIds;
            if(!Select(prompt, includeLayerFilter, out selectedIds))
            {
                return false;
            }
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            TransactionManager tm = db.TransactionManager;
            using (Transaction tr = tm.StartTransaction())
            {
                // Only the four lists this method fills are cleared; the other category lists keep
                // their contents.
                selectedLegendObjects.Clear();
                selectedSymbols.Clear();
                selectedHatches.Clear();
                selectedMTexts.Clear();
                bool isFirst = true;
                foreach (ObjectId id in selectedIds)
                {
                    Entity ent = tr.GetObject(id,  OpenMode.ForRead,  false,  true) as Entity;
                    if(ent is BlockReference)
                    {
                        selectedSymbols.Add(id);
                    }
                    else if(ent is Hatch)
                    {
                        selectedHatches.Add(id);
                    }
                    else if(ent is MText)
                    {
                        selectedMTexts.Add(id);
                    }
                    else
                    {
                        selectedLegendObjects.Add(id);
                    }
                    // The first entity sets legendBounds and each later one widens it, so earlier
                    // bounds from a previous legend do not carry over.
                    UpdateLegendBounds(ent, isFirst);
                    isFirst = false;
                }
                tr.Commit();
            }
            return true;
        }

        /// <summary>
        /// Removes highlighting from the current lists, then prompts for entities on layers
        /// matching includeLayerFilter, or selects all matching entities when prompt is null.
        /// Returns false on an exception, a cancelled prompt or an empty result.
        /// </summary>
        public bool Select(string prompt, string includeLayerFilter, out ObjectIdCollection selectedIds)
        {
            Highlight(false);
            // Assigned before any early return so the out parameter always holds a collection.
            selectedIds = new ObjectIdCollection();
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            PromptSelectionResult prSelResult = null;
            try
            {
                // The filter tests the DXF layer name code, so includeLayerFilter may carry
                // AutoCAD wildcards such as * and [..].
                SelectionFilter buildingsFilter = new SelectionFilter( new[] { 
                    new TypedValue((int) DxfCode.LayerName, includeLayerFilter)
                });
                if (prompt == null) // select all matching entities
                    prSelResult = ed.SelectAll(buildingsFilter);
                else // let the user pick the entities
                {
                    ed.WriteMessage(prompt);
                    prSelResult = ed.GetSelection(buildingsFilter);
                }
            }
            catch
            {
                ed.WriteMessage("\nEi valintaa.");
                return false;
            }
            // A cancelled prompt and an empty selection are both reported as failure.
            if (prSelResult.Status != PromptStatus.OK || prSelResult.Value.Count == 0)
                return false;

            selectedIds = new ObjectIdCollection(prSelResult.Value.GetObjectIds());
            return true;
        }

        /// <summary>
        /// Highlight all selected objects based on Flag
        /// </summary>
        public void Highlight(bool isHighlight)
        {
            // Only these six lists are touched; the symbol-piece, hatch, deco, cross-line,
            // boundary and legend lists are never highlighted or unhighlighted here.
            HighlightObjects(selectedBorders, isHighlight);
            HighlightObjects(selectedGuideLines, isHighlight);
            HighlightObjects(selectedLines, isHighlight);
            HighlightObjects(selectedSymbols, isHighlight);
            HighlightObjects(selectedTexts, isHighlight);
            HighlightObjects(selectedUsageTexts, isHighlight);
        }

        /// <summary>
        /// Uses one transaction per list and skips invalid ids; locked layers are opened with
        /// forceOpenOnLockedLayer so those entities can be highlighted too.
        /// </summary>
        private void HighlightObjects(ObjectIdCollection objIds, bool isHighlight)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            TransactionManager tm = db.TransactionManager;
            using (Transaction tr = tm.StartTransaction())
            {
                foreach (ObjectId id in objIds)
                {
                    if (id.IsValid)
                    {
                        Entity ent = tr.GetObject(id,  OpenMode.ForRead,  false,  true) as Entity;
                        if(ent != null)
                        {
                            if (isHighlight)
                                ent.Highlight();
                            else
                                ent.Unhighlight();
                        }
                    }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Clears the category lists and refills them from entities on matching layers that are not
        /// in excludedLayers, keeping those whose sample points pass the boundary test. Polylines
        /// are split through SplitLine before being stored, so their pieces become temporary
        /// objects. Returns false only when the underlying selection fails.
        /// </summary>
        public bool Select(string prompt, ObjectId boundaryId, string includeLayerFilter, string[] excludedLayers )
        {
            ObjectIdCollection selectedIds;
            if(!Select(prompt, includeLayerFilter, out selectedIds)) return false;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            TransactionManager tm = db.TransactionManager;
            using (Transaction tr = tm.StartTransaction())
            {
                AreaBoundary awoBoundary = new AreaBoundary(boundaryId);
                // A null prompt or a null boundary id sets IsInfinite on the boundary used for the
                // inside tests below.
                if (prompt == null)     // select all matching entities
                    awoBoundary.IsInfinite = true;

                if(boundaryId.IsNull)
                    awoBoundary.IsInfinite = true;

                // temporaryObjects is cleared here without erasing anything, so
                // DeleteTemporaryObjects must run before a new selection or earlier pieces stay in
                // the drawing. selectedMTexts and selectedLegendObjects are not cleared.
                selectedBorders.Clear();
                selectedLines.Clear();
                selectedTexts.Clear();
                selectedUsageTexts.Clear();
                selectedSymbols.Clear();
                selectedSymbolLines.Clear();
                selectedSymbolPolygons.Clear();
                selectedHatches.Clear();
                selectedHatchLines.Clear();
                selectedDecoLines.Clear();
                selectedDecoPolygons.Clear();
                selectedCrossLines.Clear();
                selectedGuideLines.Clear();
                selectedBoundaries.Clear();
                temporaryObjects.Clear();
                foreach (ObjectId id in selectedIds)
                {
                    // A new list per entity holds the sample points handed to IsInside for that
                    // entity alone.
                    Point2dCollection point2Ds = new Point2dCollection();
                    Entity ent = tr.GetObject(id,  OpenMode.ForRead,  false,  true) as Entity;
                    bool isExcluded = false;
                    // Exclusion compares whole layer names case-insensitively.
                    foreach (string layer in excludedLayers)
                    {
                        if (ent.Layer.ToUpper() == layer.ToUpper())
                        {
                            isExcluded = true;
                            break;
                        }
                    }
                    if(isExcluded)
                    {
                        continue;
                    }

                    bool isGisLayer = false;
                    // In plan mode, the first six characters of the layer name decide whether the
                    // entity is GIS data; three listed layer names are excepted from the first
                    // prefix. isGisLayer stays false in every other mode.
                    if (isVidPlan)
                    {
                        string prefix = ent.Layer.Substring(0, 6);
                        if ( (prefix == "K00162" && ent.Layer != "K00162TPUI" && ent.Layer != "K00167TPUI" && ent.Layer != "K00162TLUONNOSTPUI") || 
                            prefix == "K00163" || prefix == "K00166" || prefix == "K00167" || prefix == "K00168" || prefix == "K00169" 
                            || prefix == "K00170" || prefix == "K00176" || prefix == "K00265" || prefix == "K00266" )
                            isGisLayer = true;
                    }
                    else
                    {
                        // Outside plan mode, layer names shorter than 10 characters are skipped
                        // unless isBaseMap is set, which lowers the limit to 6.
                        if( !isBaseMap && ent.Layer.Length < 10)
                            continue;
                        if (ent.Layer.Length < 6)
                            continue;
                    }

                    // For polylines every vertex is passed to IsInside.
                    if (ent is Polyline)
                    {
                        Polyline line = ent as Polyline;
                        for (int i = 0; i < line.NumberOfVertices; i++)
                        {
                            point2Ds.Add(line.GetPoint2dAt(i));
                        }
                        if (awoBoundary.IsInside(point2Ds))
                        {
                            foreach (ObjectId splitId in SplitLine(id, tr))
                            {
                                // In plan or base map mode, GIS layers with characters 6 to 9
                                // equal to TPL_ go to boundaries and other GIS layers to borders;
                                // non-GIS layers go to lines unless their prefix is K00267.
                                if ( isVidPlan || isBaseMap)
                                {
                                    if (isGisLayer)
                                    {
                                        if (ent.Layer.Length > 10 && ent.Layer.Substring(6, 4) == "TPL_")
                                            selectedBoundaries.Add(splitId);
                                        else
                                            selectedBorders.Add(splitId);
                                    }
                                    else
                                    {
                                        if (ent.Layer.Substring(0, 6) != "K00267")
                                            selectedLines.Add(splitId);
                                    }
                                }
                                else
                                {
                                    // Otherwise the layer suffix from character 9 decides. BPR is
                                    // tested before BP because any BPR layer also starts with BP;
                                    // the length guards keep Substring inside the name, and the GL
                                    // test at character 7 relies on the length of at least 10
                                    // enforced above.
                                    if(ent.Layer.Length > 11 && ent.Layer.Substring(9, 3) == "BPR")
                                        selectedDecoLines.Add(splitId);
                                    else if(ent.Layer.Length > 10 && ent.Layer.Substring(9, 2) == "BP")
                                        selectedBoundaries.Add(splitId);
                                    else 
                                        if (ent.Layer.Length > 10 && ent.Layer.Substring(9, 2) == "BL")
                                        selectedBorders.Add(splitId);
                                    else if (ent.Layer.Substring(7, 2) == "GL")
                                        selectedGuideLines.Add(splitId);
                                    else if (ent.Layer.Length > 10 && ent.Layer.Substring(9, 2) == "BD")
                                        selectedDecoLines.Add(splitId);
                                    else
                                        selectedLines.Add(splitId);
                                }
                            }
                        }
                    }
                    else if (ent is Line)
                    {
                        Line line = ent as Line;
                        Point3d startPoint = line.StartPoint;
                        Point3d endPoint = line.EndPoint;
                        // A line is tested by its midpoint only; for example, from (0,0) to (10,4)
                        // the sample is (5,2).
                        point2Ds.Add(new Point2d((startPoint.X + endPoint.X) / 2.0,  (startPoint.Y + endPoint.Y) / 2.0));
                        if (awoBoundary.IsInside(point2Ds))
                        {
                            if (isGisLayer)
                            {
                                selectedBorders.Add(id);
                            }
                            else
                            {
                                selectedCrossLines.Add(id);
                            }
                        }
                    }
                    else if (ent is Arc)
                    {
                        Arc arc = ent as Arc;
                        // The arc is tested at half its length along the curve, which is its
                        // visual middle rather than the chord midpoint.
                        double length = arc.GetDistanceAtParameter(arc.EndParam) - arc.GetDistanceAtParameter(arc.StartParam);
                        Point3d middle = arc.GetPointAtDist(length / 2.0);
                        point2Ds.Add(new Point2d(middle.X,  middle.Y));
                        if (awoBoundary.IsInside(point2Ds))
                        {
                            if (isGisLayer)
                            {
                                selectedBorders.Add(id);
                            }
                            else
                            {
                                selectedLines.Add(id);
                            }
                        }
                    }
                    else if (ent is Circle)
                    {
                        // Circles are tested by their center and always go to selectedDecoLines.
                        Circle circle = ent as Circle;
                        point2Ds.Add(new Point2d(circle.Center.X,  circle.Center.Y));
                        if (awoBoundary.IsInside(point2Ds))
                        {
                            selectedDecoLines.Add(id);
                        }
                    }
                    else if (ent is DBText)
                    {
                        DBText txt = ent as DBText;
                        point2Ds.Add(new Point2d(txt.AlignmentPoint.X,  txt.AlignmentPoint.Y));
                        if (awoBoundary.IsInside(point2Ds))
                        {
                            // The layer is upper-cased before its six-character prefix is
                            // compared.
                            if(txt.Layer.ToUpper().Substring(0,6) == "K00214")
                                selectedUsageTexts.Add(id);
                            else
                                selectedTexts.Add(id);
                        }
                    }
                    else if (ent is BlockReference)
                    {
                        // Block references are tested by their insertion point.
                        BlockReference br = ent as BlockReference;
                        point2Ds.Add(new Point2d(br.Position.X,  br.Position.Y));
                        if (awoBoundary.IsInside(point2Ds))
                        {
                            selectedSymbols.Add(id);
                        }
                    }
                    else if (ent is Hatch)
                    {
                        Hatch hatch = ent as Hatch;
                        // Solid fills are tested by their boundary loops: a polyline loop
                        // contributes only its first vertex, and each curve of a default, external
                        // or outermost loop contributes the middle of three sample points.
                        if (hatch.PatternName == "SOLID")
                        {
                            for (int i = 0; i < hatch.NumberOfLoops; i++)
                            {
                                HatchLoop loop = hatch.GetLoopAt(i);
                                if ((loop.LoopType & HatchLoopTypes.Polyline) != 0)
                                {
                                    foreach (BulgeVertex vertex in loop.Polyline)
                                    {
                                        point2Ds.Add(vertex.Vertex);
                                        break;
                                    }
                                }
                                else if(loop.LoopType == HatchLoopTypes.Default || (loop.LoopType & (HatchLoopTypes.External | HatchLoopTypes.Outermost)) != 0)
                                {
                                    foreach (Curve2d item in loop.Curves)
                                    {
                                        Point2d[] points2d = item.GetSamplePoints(3);
                                        if(points2d.Length > 1)
                                            point2Ds.Add(points2d[1]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A pattern hatch is tested by the midpoint of its first hatch line,
                            // when that line has both endpoints.
                            if (hatch.NumberOfHatchLines > 0)
                            {
                                Line2d lineData = hatch.GetHatchLineDataAt(0);
                                if (lineData.HasStartPoint && lineData.HasEndPoint)
                                {
                                    Point2d start = lineData.StartPoint;
                                    Point2d end = lineData.EndPoint;
                                    point2Ds.Add(new Point2d((start.X + end.X) / 2.0,  (start.Y + end.Y) / 2.0));
                                }
                            }
                        }
                        if (awoBoundary.IsInside(point2Ds))
                        {
                            selectedHatches.Add(id);
                        }
                    }
                    else if (ent is Solid)
                    {
                        Solid solid = ent as Solid;
                        // A Solid is tested by its second corner point.
                        point2Ds.Add(new Point2d(solid.GetPointAt(1).X,  solid.GetPointAt(1).Y));
                        if (awoBoundary.IsInside(point2Ds))
                        {
                            selectedDecoPolygons.Add(id);
                        }
                    }
                    else if (ent is Face)
                    {
                        Face face = ent as Face;
                        Point3d vertex = face.GetVertexAt(0);
                        point2Ds.Add(new Point2d(vertex.X,  vertex.Y));
                        if (awoBoundary.IsInside(point2Ds))
                        {
                            selectedLines.Add(id);
                        }
                    }
                    else if (ent is MPolygon)
                    {
                        // Every vertex of each exterior loop is sampled; MPolygons with no
                        // exterior vertices are skipped by the Count check.
                        MPolygon polygon = ent as MPolygon;
                        int loopCount = polygon.NumMPolygonLoops;
                        for (int i = 0; i < polygon.NumMPolygonLoops; i++)
                        {
                            if(polygon.GetLoopDirection(i) == LoopDirection.Exterior)
                            {
                                foreach (BulgeVertex vertex in polygon.GetMPolygonLoopAt(i))
                                {
                                    point2Ds.Add(vertex.Vertex);
                                }
                            }
                        }
                        if (point2Ds.Count > 0 && awoBoundary.IsInside(point2Ds))
                        {
                            selectedBoundaries.Add(id);
                        }
                    }
                }
                tr.Commit();
            }
            return true;
        }

        /// <summary>
        /// Wraps a single allowed class in a list, or passes null when no class is given so any
        /// entity is accepted, and clears the current highlighting before the pick.
        /// </summary>
        public ObjectId Select(string prompt, RXClass allowedEntityType)
        {
            List<RXClass> allowedEntityTypes = null;
            if (allowedEntityType != null)
            {
                allowedEntityTypes = new List<RXClass>();
                allowedEntityTypes.Add(allowedEntityType);
            }
            Highlight(false);
            return Select(prompt, allowedEntityTypes);
        }
        /// <summary>
        /// Prompts for one entity and returns its id, or ObjectId.Null when the prompt throws, is
        /// cancelled, or picks an entity whose class is not listed.
        /// </summary>
        public ObjectId Select(string prompt, List<RXClass> allowedEntityTypes)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            PromptEntityResult prSelResult = null;
            try
            {
                prSelResult = ed.GetEntity(prompt);
            }
            catch
            {
                ed.WriteMessage("\nEi valintaa.");
                return ObjectId.Null;
            }
            if (prSelResult.Status != PromptStatus.OK)
                return ObjectId.Null;

            TransactionManager tm = db.TransactionManager;
            ObjectId entId = prSelResult.ObjectId;
            using (Transaction tr = tm.StartTransaction())
            {
                Entity ent = tr.GetObject(entId,  OpenMode.ForRead,  false,  true) as Entity;
                // The entity's own RXClass is looked up with Contains, so a derived class is
                // accepted only if that class itself is in the list.
                if (allowedEntityTypes != null && ! allowedEntityTypes.Contains(ent.GetRXClass()))
                {
                    entId = ObjectId.Null;
                    ed.WriteMessage("\nValittu kohde ei ollut oikean tyyppinen.");
                }
                tr.Commit();
            }
            return entId;
        }
    }
}
