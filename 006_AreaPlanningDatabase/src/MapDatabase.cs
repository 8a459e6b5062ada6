/*
 * Publishes the map objects selected in the active AutoCAD drawing into Oracle tables whose names
 * start with NPMJ, one batch per drawing file name. PublishMap drives the run. It reads the
 * layer-to-table mappings, counts the rows each table will get, and replaces the batch's rows
 * inside one Oracle transaction. Rows are keyed as batchId_index, so a republish updates rows by
 * position, inserts extra ones and deletes leftovers. The per-table counters are instance fields
 * that UpdateMapTables reads and advances, so the counting, storing and trimming steps must run in
 * PublishMap's order. The other public methods list published batches, delete a batch, or write
 * one geometry value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;

using System.Data.OracleClient;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;
using TransactionManager = Autodesk.AutoCAD.DatabaseServices.TransactionManager;

namespace AreaPlanningDatabase
{
    public class MapDatabase : GARNOTRODatabase
    {
        /// <summary>
        /// Name of the active drawing file, set by PublishMap. It is the BATCHID value and the
        /// prefix of every MAPID, and GetNumObjects returns -1 while it is empty.
        /// </summary>
        private string batchId = "";
        private DwgSelection mapObjects = new DwgSelection();
        private SqlBuilder sql = new SqlBuilder();
        private OracleCommand cmd = new OracleCommand();
        /// <summary>
        /// Rows the batch already had in each data table, as counted at the start of PublishMap; -1
        /// marks a table whose count query failed.
        /// </summary>
        private Dictionary<string, int> existingRowCounts = new Dictionary<string, int>();
        /// <summary>
        /// Next row index per table, shared by all UpdateMapTables calls of one publish, so MAPID
        /// numbering continues across object categories that map to the same table.
        /// </summary>
        private Dictionary<string, int> insertedRowCounts = new Dictionary<string, int>();
        /// <summary>
        /// Expected rows per table, built by CalculateNewRowCounts from the layer mappings before
        /// anything is written.
        /// </summary>
        private Dictionary<string, int> newRowCounts = new Dictionary<string, int>();
        /// <summary>
        /// Layer descriptions from the description file, keyed by the first word of each line;
        /// stored as ACADINFO.
        /// </summary>
        private Dictionary<string, string> mapLayerDescriptions = new Dictionary<string, string>();

        private static Dictionary<string, SqlBuilder.ColumnType> columnTypes
            = new Dictionary<string, SqlBuilder.ColumnType>();
        /// <summary>
        /// Static mapping from AutoCAD layer name to column values, including the target table
        /// under key "TABLE"; filled by ReadLayerMappings and shared by all instances.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> mapLayerData
            = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Cached NPMJ table names for the current user; publishMapDataTables is the same list
        /// without NPMJMAPS, which holds one row per batch rather than map objects.
        /// </summary>
        private static List<string> publishMapTables = new List<string>();
        private static List<string> publishMapDataTables = new List<string>();

        /// <summary>
        /// Returns true only when every delete, insert and update succeeded and the Oracle
        /// transaction was committed; any failure rolls back the whole batch.
        /// </summary>
        public bool PublishMap(string selectionPrompt)
        {
            string filterFeatures = "M0####*,LUISKA_VIIVAT";
            string[] layerExceptionsToFilter = { "K00211TGL", "K00260T__BL820" };
            mapObjects.isBaseMap = true;

            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            if (!mapObjects.Select(selectionPrompt, ObjectId.Null, filterFeatures, layerExceptionsToFilter))
            {
                ed.WriteMessage("\nTalletettavia karttakohteita ei löytynyt.");
                return false;
            }

            // Only the file name is kept, without its folder. For example, C:\maps\plan.dwg gives
            // the batch "plan.dwg", so the same name published from another folder overwrites that
            // batch.
            FileInfo fi = new FileInfo(Application.DocumentManager.MdiActiveDocument.Name);
            batchId = fi.Name;

            // Mappings are read before GetMapTableNames and the counting, because both
            // CalculateNewRowCounts and UpdateMapTables route entities through mapLayerData.
            if (!ReadLayerMappings())
            {
                mapObjects.DeleteTemporaryObjects();
                return false;
            }
            GetMapTableNames();

            // A fresh command is bound to the transaction. Every later statement of this publish,
            // including those issued by GetNumObjects and UpdateMapTables through the same cmd
            // field, runs inside it.
            cmd = oConnection.CreateCommand();
            OracleTransaction myTrans = oConnection.BeginTransaction();
            cmd.Transaction = myTrans;
            bool commitsucceeded = true;

            // An empty SRID means the coordinate system could not be determined; the transaction
            // is rolled back before anything has been written.
            string srid = GetDatabaseSrid("NPMJMAPS", cmd);
            if (srid == "")
            {
                MessageBox.Show("Tietokannan koordinaatistoa ei saatu selville", "Karttojen talletus");
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }
            sql.SrId = srid;

            // Explosion happens before counting so that CalculateNewRowCounts and the
            // UpdateMapTables calls read the same selection collections.
            mapObjects.ExplodeSymbols(false);
            mapObjects.ExplodeHatches(false);

            // Laske uusien taulurivien lkm
            CalculateNewRowCounts();

            // A key holding only BATCHID, so BuildDelete with it targets every row of this batch
            // in a table.
            Dictionary<string, string> dictMapTable = new Dictionary<string, string>();
            dictMapTable["BATCHID"] = batchId;
            List<string> deletedTables = new List<string>();
            existingRowCounts.Clear();
            insertedRowCounts.Clear();

            // Poista kaikki karttarivit joilla ei ole vastaavaa Acad-entiteettiä
            // tai niiden lkm poikkeaa edellisestä julkaisusta
            foreach (string mapTable in publishMapDataTables)
            {
                // Stored for every data table; UpdateMapTables looks this count up to decide
                // between update and insert, and the trimming loop further down uses it as its
                // upper bound.
                int numRows = GetNumObjects(mapTable);
                existingRowCounts[mapTable] = numRows;
                int newRowCount;
                if (!newRowCounts.TryGetValue(mapTable, out newRowCount))
                {
                    newRowCount = 0;
                }

                // numRows<0 kun opertaio ei onnistunut (ja erroriviesti näytetty)
                if (numRows < 0 || (newRowCount == 0 && numRows > 0))
                {
                    cmd.CommandText = sql.BuildDelete(mapTable, dictMapTable);
                    try
                    {
                        cmd.ExecuteNonQuery();
                        deletedTables.Add(mapTable);
                    }
                    catch
                    {
                        commitsucceeded = false;
                        break;
                    }
                }
            }

            // Descriptions are reloaded on each publish. PublishMap does not check the result, so
            // an unreadable file only leaves ACADINFO unset.
            ReadLayerDescriptions();

            // Talleta kaikki uudet kartta-objektit    
            if (commitsucceeded)
            {
                // The order of these calls fixes which MAPID each object gets when categories
                // share a table, because insertedRowCounts carries over between calls. Each call
                // runs only if all previous ones succeeded.
                commitsucceeded = UpdateMapTables(mapObjects.selectedLines, "murtoviivoja");
            }
            if (commitsucceeded)
            {
                commitsucceeded = UpdateMapTables(mapObjects.selectedSymbols, "symboleja");
            }
            if (commitsucceeded)
            {
                commitsucceeded = UpdateMapTables(mapObjects.selectedSymbolLines, "symbolien viivoja");
            }
            if (commitsucceeded)
            {
                commitsucceeded = UpdateMapTables(mapObjects.selectedSymbolPolygons, "symbolien täyttöjä");
            }
            if (commitsucceeded)
            {
                commitsucceeded = UpdateMapTables(mapObjects.selectedTexts, "tekstejä");
            }
            if (commitsucceeded)
            {
                commitsucceeded = UpdateMapTables(mapObjects.selectedHatchLines, "rasteriviivoituksia");
            }
            if (commitsucceeded)
            {
                commitsucceeded = UpdateMapTables(mapObjects.selectedHatches, "rasterien täyttöalueita");
            }
            if (commitsucceeded)
            {
                commitsucceeded = UpdateMapTables(mapObjects.selectedDecoLines, "ympyröitä");
            }
            if (commitsucceeded)
            {
                commitsucceeded = UpdateMapTables(mapObjects.selectedDecoPolygons, "täyttöjä");
            }
            if (commitsucceeded)
            {
                commitsucceeded = UpdateMapTables(mapObjects.selectedCrossLines, "viivoja");
            }

            // Poista mahdolliset edellisen julkaisun väliaikaisobjektit.
            mapObjects.DeleteTemporaryObjects();

            // Poista rivit karttatauluista jotka eivät enää ole tarpeen
            foreach (string mapTable in publishMapDataTables)
            {
                // Tables already emptied above are skipped, and so is everything after a failure.
                if (commitsucceeded && !deletedTables.Contains(mapTable))
                {
                    int existingRowCount = existingRowCounts[mapTable];
                    int insertedRowCount;
                    if (!insertedRowCounts.TryGetValue(mapTable, out insertedRowCount))
                    {
                        insertedRowCount = 0;
                    }

                    // Leftover rows from a larger previous publish are deleted one MAPID at a
                    // time. For example, 5 existing rows and 3 written rows delete MAPIDs _3 and
                    // _4; with 7 written rows the loop does not run.
                    while (insertedRowCount < existingRowCount)
                    {
                        cmd.CommandText = sql.BuildDelete(mapTable, MapObjectKey(insertedRowCount));
                        // Each leftover MAPID must match exactly one row; any other result marks
                        // the publish as failed.
                        if (cmd.ExecuteNonQuery() != 1)
                        {
                            commitsucceeded = false;
                            break;
                        }
                        insertedRowCount++;
                    }
                }
            }

            // Luo tai päivitä karttajulkaisun tietopohja
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("batchId", batchId);
            cmd.CommandText = @"SELECT COUNT(*) FROM NPMJMAPS WHERE BATCHID = :batchId";
            // NPMJMAPS gets one row per batch: it is inserted on first publish, otherwise its
            // UPDATED time is refreshed. The statement runs even after an earlier failure, but the
            // rollback below then discards it.
            if (int.Parse(cmd.ExecuteScalar().ToString()) == 0)
            {
                cmd.CommandText = @"INSERT INTO NPMJMAPS(BATCHID,UPDATED) VALUES (:batchId,SYSDATE)";
            }
            else
            {
                cmd.CommandText = @"UPDATE NPMJMAPS SET UPDATED = SYSDATE WHERE BATCHID = :batchId";
            }
            if (cmd.ExecuteNonQuery() != 1)
            {
                commitsucceeded = false;
            }
            cmd.Parameters.Clear();

            if (commitsucceeded)
            {
                myTrans.Commit();
            }
            else
            {
                myTrans.Rollback();
            }
            myTrans.Dispose();

            return commitsucceeded;
        }

        /// <summary>
        /// Counts how many rows each target table will receive. It opens every selected entity,
        /// erased ones included, then skips the erased ones and adds one to the table that the
        /// entity's layer maps to. Entities on unmapped layers are not counted. The AutoCAD
        /// transaction is only read from and is disposed without commit.
        /// </summary>
        private void CalculateNewRowCounts()
        {
            newRowCounts.Clear();
            Dictionary<string, string> layerData;
            Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                // All ten selection collections are merged into one list, so every category is
                // counted in a single pass.
                ObjectIdCollection objIds = new ObjectIdCollection();
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedCrossLines)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedDecoLines)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedDecoPolygons)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedHatches)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedHatchLines)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedLines)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedSymbols)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedSymbolLines)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedSymbolPolygons)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in this.mapObjects.selectedTexts)
                {
                    objIds.Add(objId);
                }
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in objIds)
                {
                    Entity en = tr.GetObject(objId, OpenMode.ForRead, true, true) as Entity;
                    if (en.IsErased)
                    {
                        continue;
                    }
                    string entityLayer = en.Layer;
                    if (mapLayerData.TryGetValue(entityLayer, out layerData))
                    {
                        string tableName = layerData["TABLE"];
                        int rowCount;
                        if (!newRowCounts.TryGetValue(tableName, out rowCount))
                        {
                            rowCount = 0;
                        }
                        newRowCounts[tableName] = rowCount + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the number of rows in tableName for the current batch. It returns -1 when
        /// batchId is empty or the query throws, and 0 when the result does not parse. It uses the
        /// shared cmd, so inside PublishMap the count runs in the open transaction.
        /// </summary>
        public int GetNumObjects(string tableName)
        {
            int numRows = 0;
            if (batchId == "")
            {
                return -1;
            }
            string selectColumn = "*";
            // The table name is joined into the SQL text while the batch id is bound as a
            // parameter; table names come from GetMapTableNames.
            string queryString = @"SELECT COUNT(" + selectColumn + @") FROM " + tableName + @" WHERE BATCHID = :batchId";
            cmd.CommandText = queryString;
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("batchId", batchId);
            try
            {
                int.TryParse(cmd.ExecuteScalar().ToString(), out numRows);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Virhe tietokantahaussa.");
                numRows = -1;
            }
            finally
            {
                // Parameters are cleared in every outcome so that later statements on the shared
                // cmd start without a leftover batchId.
                cmd.Parameters.Clear();
            }
            return numRows;
        }

        /// <summary>
        /// Writes one category of entities to their mapped tables and returns false on the first
        /// failed or throwing statement. An empty collection counts as success. Each stored entity
        /// takes the next index of its table: if that index is below the existing count, the row is
        /// updated in place, otherwise a new row is inserted.
        /// </summary>
        public bool UpdateMapTables(ObjectIdCollection objIds, string prompt)
        {
            int rowCount = objIds.Count;

            if (rowCount == 0)
            {
                return true;
            }

            bool commitsucceeded = true;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (tr)
            {
                Autodesk.AutoCAD.Runtime.ProgressMeter pm = new Autodesk.AutoCAD.Runtime.ProgressMeter();
                // The meter limit is the number of entities, but it advances only for stored rows,
                // so skipped entities leave it short of the limit.
                int upperLimit = rowCount;
                pm.SetLimit(upperLimit);
                string progressPrompt = "Talletetaan " + prompt;
                pm.Start(progressPrompt);

                try
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId objId in objIds)
                    {
                        Entity en = tr.GetObject(objId, OpenMode.ForRead, true, true) as Entity;
                        if (en.IsErased)
                        {
                            continue;
                        }

                        string entityLayer = en.Layer;
                        Dictionary<string, string> layerData;
                        if (!mapLayerData.TryGetValue(entityLayer, out layerData))
                        {
                            continue;
                        }
                        // The mapping is copied so that removing TABLE and adding per-entity
                        // columns does not change the shared static mapping used by later
                        // entities.
                        layerData = new Dictionary<string, string>(layerData);
                        string tableName = layerData["TABLE"];
                        layerData.Remove("TABLE");

                        // Geometry is built as non-polygon. An empty result for a non-text entity
                        // means a zero-length line, which is left out and uses no MAPID index.
                        string geometryString = sql.BuildValue(en, false, tr);

                        if (geometryString == "" && !(en is DBText))
                        {
                            // Poistetaan 0-pituiset viivat
                            continue;
                        }

                        if (en is DBText)
                        {
                            DBText text = en as DBText;
                            if (text == null)
                            {
                                continue;
                            }
                            layerData["TEKSTI"] = text.TextString;
                            // Rotation is stored in degrees, for example π/2 radians gives 90. The
                            // stored size is the text height times 1.4, so a height of 2.5 gives
                            // 3.5.
                            layerData["TEXTANGLE"] = sql.DoubleToString(text.Rotation * 180.0 / Math.PI);
                            layerData["TEXTSIZE"] = sql.DoubleToString(text.Height * 1.4);
                            Point3d refpt = text.AlignmentPoint;
                            // When AlignmentPoint is the origin, the insertion Position is stored
                            // as the text's point instead.
                            if (refpt.IsEqualTo(new Point3d(0, 0, 0)))
                            {
                                refpt = text.Position;
                            }
                            layerData["GEOMETRY"] = sql.BuildValue(refpt);
                            layerData["TEXTHORJUST"] = sql.JustificationToString(text.HorizontalMode);
                            layerData["TEXTVERJUST"] = sql.JustificationToString(text.VerticalMode);
                        }
                        else
                        {
                            layerData["GEOMETRY"] = geometryString;
                        }

                        layerData["ACADLAYER"] = entityLayer;

                        string layerInfo = "";
                        string layerName = entityLayer;
                        // One leading M or m is stripped and the rest is upper-cased before the
                        // description lookup. For example, layer "mRoad" is looked up as "ROAD".
                        if (entityLayer.StartsWith("M") || entityLayer.StartsWith("m"))
                        {
                            layerName = entityLayer.Substring(1);
                        }
                        if (mapLayerDescriptions.TryGetValue(layerName.ToUpper(), out layerInfo))
                        {
                            layerData["ACADINFO"] = layerInfo;
                        }
                        // The existing count for the table comes from PublishMap; the per-table
                        // index shared across calls decides whether this entity overwrites a prior
                        // row.
                        int existingRowCount = existingRowCounts[tableName];
                        int insertedRowCount;
                        if (!insertedRowCounts.TryGetValue(tableName, out insertedRowCount))
                        {
                            insertedRowCount = 0;
                        }

                        // MAPID = batchId + _ + rowNr;
                        Dictionary<string, string> rowKey = MapObjectKey(insertedRowCount);
                        if (insertedRowCount < existingRowCount)
                        {
                            cmd.CommandText = sql.BuildUpdate(tableName, layerData, rowKey);
                            if (cmd.ExecuteNonQuery() != 1)
                            {
                                commitsucceeded = false;
                                break;
                            }
                        }
                        else
                        {
                            // For inserts, the key columns BATCHID and MAPID are added to the
                            // values; updates pass them separately as the WHERE key.
                            foreach (KeyValuePair<string, string> tableKeyPair in rowKey)
                            {
                                layerData[tableKeyPair.Key] = tableKeyPair.Value;
                            }
                            cmd.CommandText = sql.BuildInsert(tableName, layerData);
                            if (cmd.ExecuteNonQuery() != 1)
                            {
                                commitsucceeded = false;
                                break;
                            }
                        }
                        // The index advances only after a successful write, so MAPIDs stay dense,
                        // from 0 up to the number of stored rows minus 1.
                        insertedRowCounts[tableName] = insertedRowCount + 1;
                        pm.MeterProgress();
                    }
                }
                catch (Exception ex)
                {
                    // The failing SQL text is echoed to the command line before the exception
                    // dialog.
                    ed.WriteMessage("\nError sql : " + cmd.CommandText);
                    MessageBox.Show(ex.ToString(), "Tietokantatalletus epäonnistui.");
                    commitsucceeded = false;
                }
                // The AutoCAD transaction is committed even after a failure; only read access was
                // used, and the caller handles the Oracle outcome.
                tr.Commit();
                pm.Stop();
                pm.Dispose();
            }
            return commitsucceeded;
        }

        /// <summary>
        /// Loads layer mappings from MapPublishLayerMappings.swp. The file in the user's Documents
        /// folder is used if it exists, otherwise the one under rootDirectory\Kartta. Each
        /// key=value line adds to the current block, a "TABLE=" line starts a new block, and a
        /// "layer=" line gives each of its comma-separated layers a copy of the block so far. For
        /// example, TABLE=T1, COLOR=1, layer=A,B maps both A and B to {TABLE: T1, COLOR: 1}.
        /// </summary>
        public bool ReadLayerMappings()
        {
            string fileName = "MapPublishLayerMappings.swp";
            string localFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (!(new FileInfo(Path.Combine(localFilePath, fileName))).Exists)
            {
                localFilePath = Path.Combine(rootDirectory, "Kartta");
            }
            string fileWithFullPath = Path.Combine(localFilePath, fileName);

            bool retvalue = true;
            // The static mapping is cleared first; if reading fails partway, the entries read so
            // far stay in place and the method returns false.
            mapLayerData.Clear();
            StreamReader strmReader = null;
            try
            {
                strmReader = new StreamReader(fileWithFullPath, Encoding.Default);
                string inputStr;
                Dictionary<string, string> layerData = new Dictionary<string, string>();
                inputStr = strmReader.ReadLine();
                while (inputStr != null)
                {
                    // The block is cleared before the TABLE line itself is stored by the key=value
                    // branch below, so TABLE becomes the first entry of the new block.
                    if (inputStr.StartsWith("TABLE="))
                    {
                        layerData.Clear();
                    }
                    if (inputStr.StartsWith("layer="))
                    {
                        string[] layerNames = inputStr.Substring(6).Split(',');
                        foreach (string name in layerNames)
                        {
                            // Keys added after a layer line still go into the current block, so
                            // later layer lines in the same block get those keys as well.
                            mapLayerData[name] = new Dictionary<string, string>(layerData);
                        }
                    }
                    else if (inputStr != "" && !inputStr.StartsWith(";"))
                    {
                        // A non-empty, non-comment line without '=' makes IndexOf return -1 and
                        // Substring throw; the catch then reports the file as unreadable.
                        int sepIdx = inputStr.IndexOf('=');
                        layerData[inputStr.Substring(0, sepIdx)] = inputStr.Substring(sepIdx + 1);
                    }
                    inputStr = strmReader.ReadLine();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Ohjaustiedoston luku ei onnistunut.");
                retvalue = false;
            }
            finally
            {
                if (strmReader != null)
                {
                    strmReader.Close();
                }
            }
            return retvalue;

        }

        /// <summary>
        /// Loads layer descriptions from vidtasot.txt, looked up in the Documents folder first and
        /// otherwise under rootDirectory\base\lib, read as code page 1252. For each line that does
        /// not start with a space, the text before the first space is the key and the rest, with
        /// leading spaces removed, is the description. Lines without a space are skipped.
        /// </summary>
        public bool ReadLayerDescriptions()
        {
            string fileName = "vidtasot.txt";
            string localFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (!(new FileInfo(Path.Combine(localFilePath, fileName))).Exists)
            {
                localFilePath = Path.Combine(rootDirectory, "base", "lib");
            }
            string fileWithFullPath = Path.Combine(localFilePath, fileName);

            bool retvalue = true;
            mapLayerDescriptions.Clear();
            StreamReader strmReader = null;
            try
            {
                strmReader = new StreamReader(fileWithFullPath, Encoding.GetEncoding(1252));
                string inputStr;
                inputStr = strmReader.ReadLine();
                while (inputStr != null)
                {
                    if (inputStr != "" && !inputStr.StartsWith(" "))
                    {
                        int sepIdx = inputStr.IndexOf(' ');
                        if (sepIdx > 0)
                        {
                            mapLayerDescriptions[inputStr.Substring(0, sepIdx)] = inputStr.Substring(sepIdx + 1).TrimStart(' ');
                        }
                    }
                    inputStr = strmReader.ReadLine();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, fileWithFullPath + " -tiedoston luku ei onnistunut.");
                retvalue = false;
            }
            finally
            {
                if (strmReader != null)
                {
                    strmReader.Close();
                }
            }
            return retvalue;
        }

        /// <summary>
        /// Deletes the batch from every NPMJ table, NPMJMAPS included, in one Oracle transaction;
        /// the first failing delete stops the loop and rolls everything back.
        /// </summary>
        public bool DeletePublishedMap(string batchId)
        {
            GetMapTableNames();

            cmd = oConnection.CreateCommand();
            OracleTransaction myTrans = oConnection.BeginTransaction();
            cmd.Transaction = myTrans;
            bool commitsucceeded = true;

            // The parameter named batchId shadows the field, so the field of this instance is left
            // unchanged.
            cmd.Parameters.AddWithValue("batchId", batchId);
            foreach (string tableName in publishMapTables)
            {
                cmd.CommandText = @"DELETE FROM " + tableName + @" WHERE BATCHID = :batchId";
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "Virhe julkaistujen karttojen poistossa.");
                    commitsucceeded = false;
                    break;
                }
            }
            cmd.Parameters.Clear();

            if (commitsucceeded)
            {
                myTrans.Commit();
            }
            else
            {
                myTrans.Rollback();
            }
            myTrans.Dispose();
            return commitsucceeded;
        }

        /// <summary>
        /// Returns a map from a display label ("name, päivitetty time") to the batch id, one entry
        /// per NPMJMAPS row; on any error the result is emptied.
        /// </summary>
        public Dictionary<string, string> GetPublishedMaps()
        {
            Dictionary<string, string> maps = new Dictionary<string, string>();
            cmd = oConnection.CreateCommand();
            cmd.CommandText = @"SELECT BATCHID,UPDATED FROM NPMJMAPS";
            try
            {
                OracleDataReader oReader = cmd.ExecuteReader();

                string mapName;
                string dictName;
                while (oReader.Read())
                {
                    mapName = oReader.GetValue(0).ToString();
                    dictName = mapName + ", päivitetty " + oReader.GetValue(1).ToString();
                    maps[dictName] = mapName;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Julkaistujen karttojen haku ei onnistunut.");
                maps.Clear();
            }
            return maps;
        }

        /// <summary>
        /// Fills the static table lists once per process. A non-empty list returns at once, and a
        /// failed or empty query leaves the lists empty, so the next call queries again.
        /// </summary>
        public void GetMapTableNames()
        {
            if (publishMapTables.Count > 0)
            {
                return;
            }
            cmd = oConnection.CreateCommand();
            cmd.CommandText = @"SELECT TABLE_NAME FROM USER_TABLES WHERE TABLE_NAME LIKE 'NPMJ%'";
            try
            {
                OracleDataReader oReader = cmd.ExecuteReader();
                while (oReader.Read())
                {
                    publishMapTables.Add(oReader.GetValue(0).ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Virhe julkaisukannan taulujen nimien haussa.");
            }
            // The data table list is rebuilt from the full list without NPMJMAPS, which PublishMap
            // maintains separately.
            publishMapDataTables = new List<string>(publishMapTables);
            publishMapDataTables.Remove("NPMJMAPS");
        }

        /// <summary>
        /// Builds the row key for one map object. For example, batch "plan.dwg" and index 3 give
        /// BATCHID "plan.dwg" and MAPID "plan.dwg_3".
        /// </summary>
        private Dictionary<string, string> MapObjectKey(int index)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>(2);
            dict["BATCHID"] = batchId;
            dict["MAPID"] = batchId + "_" + index;
            return dict;
        }

        #region test_functions
        /// <summary>
        /// Interactive variant: prompts for table, geometry column, key column, key value and an
        /// entity, and stops with false at the first empty answer or when no entity is picked. It
        /// always builds the geometry as a polygon.
        /// </summary>
        public bool UpdateGeometryColumn()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            string tableName = ed.GetString("\nTaulun nimi : ").StringResult.ToString();
            if (tableName == "")
            {
                return false;
            }
            string columnName = ed.GetString("\nGeometriakentän nimi : ").StringResult.ToString();
            if (columnName == "")
            {
                return false;
            }
            string keyColumnName = ed.GetString("\nAvainkentän nimi : ").StringResult.ToString();
            if (keyColumnName == "")
            {
                return false;
            }
            string keyValue = ed.GetString("\nAvainkentän arvo : ").StringResult.ToString();
            if (keyValue == "")
            {
                return false;
            }
            ObjectId objId = ed.GetEntity("\nValitse objekti josta geometria otetaan : ").ObjectId;
            if (objId == ObjectId.Null)
            {
                return false;
            }
            return UpdateGeometryColumn(tableName, columnName, keyColumnName, keyValue, objId, true);
        }

        /// <summary>
        /// Writes one entity's geometry into one column of one row, using the SRID registered for
        /// that column in USER_SDO_GEOM_METADATA. The row is updated if a row with the key exists,
        /// otherwise inserted. The SQL is shown for confirmation first: Cancel skips the write but
        /// still commits the empty transaction, and an empty geometry marks failure without
        /// stopping the dialog.
        /// </summary>
        public bool UpdateGeometryColumn(string tableName, string columnName, string keyColumnName, string keyValue, ObjectId objId, bool isPolygon)
        {
            SqlBuilder sql = new SqlBuilder();
            // A local SqlBuilder types just this column as geometry, so the shared sql field and
            // its SrId are left unchanged.
            sql.ColumnTypes[columnName] = SqlBuilder.ColumnType.AnyGeometry;

            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            TransactionManager tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager;
            cmd = oConnection.CreateCommand();
            OracleTransaction myTrans = oConnection.BeginTransaction();
            cmd.Transaction = myTrans;
            bool commitsucceeded = true;

            Transaction tr = tm.StartTransaction();
            using (tr)
            {
                try
                {
                    Entity en = tr.GetObject(objId, OpenMode.ForRead, true, true) as Entity;
                    cmd.CommandText = "SELECT SRID FROM USER_SDO_GEOM_METADATA WHERE TABLE_NAME=:tableName AND COLUMN_NAME=:columnName";
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("tableName", tableName);
                    cmd.Parameters.AddWithValue("columnName", columnName);
                    object srid = cmd.ExecuteOracleScalar();
                    cmd.Parameters.Clear();
                    if (srid != null)
                    {
                        sql.SrId = srid.ToString();
                        string geom = sql.BuildValue(en, isPolygon, tr);
                        if (geom == "")
                        {
                            commitsucceeded = false;
                        }
                        Dictionary<string, string> tableColumnValues = new Dictionary<string, string>(1);
                        tableColumnValues[columnName] = geom;
                        Dictionary<string, string> keyColumnValues = new Dictionary<string, string>(1);
                        keyColumnValues[keyColumnName] = keyValue;
                        cmd.CommandText = "SELECT 1 FROM " + tableName + " WHERE " + keyColumnName + "=:keyValue";
                        cmd.Parameters.AddWithValue("keyValue", keyValue);
                        // The srid variable is reused here to hold the existence check; a non-null
                        // result means the key already has a row.
                        srid = cmd.ExecuteOracleScalar();
                        cmd.Parameters.Clear();
                        if (srid != null)
                        {
                            cmd.CommandText = sql.BuildUpdate(tableName, tableColumnValues, keyColumnValues);
                        }
                        else
                        {
                            // For an insert, the key column and value are added so that the new
                            // row carries its key.
                            tableColumnValues[keyColumnName] = keyValue;
                            cmd.CommandText = sql.BuildInsert(tableName, tableColumnValues);
                        }
                        ed.WriteMessage("\n" + cmd.CommandText);
                        DialogResult answer = MessageBox.Show(cmd.CommandText, "Tallennuksen vahvistus", MessageBoxButtons.OKCancel);
                        if (DialogResult.OK == answer && cmd.ExecuteNonQuery() != 1)
                        {
                            commitsucceeded = false;
                        }
                    }
                    else
                    {
                        MessageBox.Show("\nGeometriakenttää ei löydy USER_SDO_GEOM_METADATAsta.", "Tietokantatalletus epäonnistui.");
                        commitsucceeded = false;
                    }
                }
                catch (Exception ex)
                {
                    cmd.Parameters.Clear();
                    ed.WriteMessage("\nError sql : " + cmd.CommandText);
                    MessageBox.Show(ex.ToString(), "Tietokantatalletus epäonnistui.");
                    commitsucceeded = false;
                }
                tr.Commit();
            }
            if (commitsucceeded)
            {
                myTrans.Commit();
            }
            else
            {
                myTrans.Rollback();
            }
            myTrans.Dispose();
            return commitsucceeded;
        }

        #endregion
    }
}
