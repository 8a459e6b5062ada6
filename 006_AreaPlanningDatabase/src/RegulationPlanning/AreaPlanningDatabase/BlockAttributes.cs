/*
 * Wraps one block reference in the active drawing together with a cached map of its attribute tags
 * to text values. A reference is obtained either by InsertBlock, which loads the block definition
 * from a DWG file when the drawing lacks it, or by SelectBlock and Read, which also fill the
 * cache. GetValue, SetValue and the derived getters work only on the cache, and Update writes
 * cached values back into the reference's attributes. Each drawing access opens its own
 * transaction on the active document's database. A block must be inserted or read before Update,
 * BlockPosition or EraseBlock can act on it.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
namespace AreaPlanningDatabase
{
    /// <summary>
    /// One instance tracks at most one block reference at a time; inserting or reading replaces the
    /// stored id and erasing clears it.
    /// </summary>
    public class BlockAttributes
    {
        /// <summary>
        /// Null until InsertBlock or Read sets it and reset to null by EraseBlock; BlockPosition,
        /// Update and EraseBlock all act on this id.
        /// </summary>
        ObjectId blockRefId = ObjectId.Null;//blockreferensin id
        /// <summary>
        /// Keys are attribute tags lower-cased by Read, GetValue and SetValue, so lookups ignore
        /// tag case. Read adds to this map without clearing it, so entries from a previously read
        /// block stay unless the same tag is read again.
        /// </summary>
        Dictionary<String, String> attributes = new Dictionary<String, String>();//ilmoitetusta blockista löytytyneet attribuutit
        /// <summary>
        /// Layer given to inserted references; InsertBlock creates it when the drawing lacks it.
        /// </summary>
        public string InfoBlockLayer { get; set; } = "K00211TGL";
        /// <summary>
        /// Used both as the description of a newly created layer and as the hyperlink description
        /// attached to each inserted reference.
        /// </summary>
        string InfoBlockTooltipText { get; set; } = "Kaavan infosymboli";

        /// <summary>
        /// blockin listatut attribuutit
        /// </summary>
        public Dictionary<String, String> AttributeList
        {
            get
            {
                return attributes;
            }
            set
            {
                // Replaces the cache wholesale. Update looks tags up in lower case, so a key
                // holding capitals here is never written to the drawing.
                attributes = value;
            }
        }
        /// <summary>
        /// blockin id
        /// </summary>
        public ObjectId BlockId
        {
            get
            {
                return blockRefId;
            }
        }
        /// <summary>
        /// blockin insert-kohdan koordinaatit
        /// </summary>
        public Point2d BlockPosition
        {
            get
            {
                Point2d retVal = new Point2d(0, 0);
                // Without a stored block the origin (0,0) is returned instead of opening anything.
                if (blockRefId == ObjectId.Null) { return retVal; }
                using (Transaction tr = AcAp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    // openErased is true, so an erased reference still yields its last insertion
                    // point; an object that is not a block reference leaves the origin.
                    DBObject dbObj = tr.GetObject(blockRefId, OpenMode.ForRead, false, true);
                    if (dbObj is BlockReference blockRef)
                    {
                        // Z is dropped; only the plan position is reported.
                        retVal = new Point2d(blockRef.Position.X, blockRef.Position.Y);
                    }
                    tr.Commit();
                }
                return retVal;
            }
        }
        /// <summary>
        /// Poistaa blockin piirustuksesta
        /// </summary>
        /// <returns>true jos blokki id ei ole enää olemassa</returns>
        public bool EraseBlock()
        {
            // A null or invalid id clears the field and reports false without touching the
            // drawing.
            if (blockRefId.IsNull || !blockRefId.IsValid) { blockRefId = ObjectId.Null; return false; }

            using (Transaction tr = AcAp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // Opened with openErased true so an already erased reference is still found; Erase
                // is skipped for it and the method still returns true.
                DBObject dbObj = tr.GetObject(blockRefId, OpenMode.ForWrite, true, true);
                if (dbObj != null)
                {
                    if (!dbObj.IsErased) { dbObj.Erase(); }
                }
                tr.Commit();
            }
            blockRefId = ObjectId.Null; return true;
        }
        /// <summary>
        /// Lisää kaavatunnusblockin annettuun pisteeseen. Dwg tiedostonimenä annetaan block.dwg.
        /// </summary>
        /// <param name="blockFileName">Polku ja nimi dwg tiedostolle</param>        
        /// <param name="positionPrompt">Kaavatunnusblockin lisäys pisteen kysymysteksti</param>
        /// <returns>true onnistuessa</returns>
        public bool InsertBlock(string blockFileName, string positionPrompt)
        {
            Editor ed = AcAp.DocumentManager.MdiActiveDocument.Editor;
            PromptPointResult ppr = null;
            try
            {
                // GetPoint can throw; the catch turns that into a command-line message and false.
                ppr = ed.GetPoint(positionPrompt);
            }
            catch
            {
                ed.WriteMessage("Ei osoitettu pistettä."); return false;
            }
            // Cancel or any other non-OK status returns false and nothing is inserted.
            if (ppr.Status != PromptStatus.OK) { return false; }
            Point3d pos = ppr.Value;
            // Only X and Y of the picked point are used, and the scale stays 1.0.
            return InsertBlock(blockFileName, new Point2d(pos.X, pos.Y), 1.0);//kaavatunnusblockissa ei nyt ole piirun_levyys attribuuttia joten skaalaa ei laiteta
        }
        /// <summary>
        /// Lisää blockin annettuun pisteeseen
        /// </summary>
        /// <param name="blockFileName">Polku ja nimi dwg tiedostolle</param>
        /// <param name="insPt">Infolaatikon lisäyspiste (pohjavasemmassa nurkassa)</param>        
        /// <param name="scale">Infolaatikon skaala (oletus 1:1)</param>   
        /// <returns>true onnistuessa</returns>
        public bool InsertBlock(string blockFileName, Point2d insPt, double scale = 1.0)
        {
            Editor ed = AcAp.DocumentManager.MdiActiveDocument.Editor;
            Database acCurDb = AcAp.DocumentManager.MdiActiveDocument.Database;
            // Set false only when loading the definition from the DWG fails; it decides between
            // commit and abort, so a failed load also rolls back a layer created just below.
            bool bOK = true;
            using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
            {
                LayerTable layTbl = tr.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                if (!layTbl.Has(InfoBlockLayer))
                {
                    LayerTableRecord ltr = new LayerTableRecord();
                    ltr.Name = InfoBlockLayer;
                    ltr.Description = InfoBlockTooltipText;
                    // The layer table was opened for read, so it must be upgraded before Add.
                    layTbl.UpgradeOpen();
                    layTbl.Add(ltr);
                    tr.AddNewlyCreatedDBObject(ltr, true);
                }
                // The block name comes from the file path without folder or extension, e.g. a path
                // ending in block.dwg gives block, which is then looked up among existing
                // definitions.
                string blockName = SymbolUtilityServices.GetBlockNameFromInsertPathName(blockFileName);
                BlockTable blockTable = tr.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                ObjectId blockObjectId = ObjectId.Null;

                try
                {
                    // The BlockTable indexer throws when the name is missing, so the catch branch
                    // is the path that loads the definition from the file.
                    blockObjectId = blockTable[blockName];
                }
                catch
                {
                    // A side database without default objects reads the DWG, and Insert copies it
                    // into the current drawing as a definition named blockName. The side database
                    // is disposed whether or not that succeeds.
                    Database blockDb = new Database(false, true);
                    try
                    {
                        blockDb.ReadDwgFile(blockFileName, FileShare.Read, true, "");
                        blockObjectId = acCurDb.Insert(blockName, blockDb, false);
                    }
                    catch { ed.WriteMessage("Failed inserting block " + blockFileName + " to dwg."); bOK = false; }
                    blockDb.Dispose();
                }

                // Skipped when no definition could be found or loaded, leaving the stored id
                // unchanged.
                if (!blockObjectId.IsNull && blockObjectId.IsValid)
                {
                    BlockReference acBlkRef = new BlockReference(new Point3d(insPt.X, insPt.Y, 0), blockObjectId);
                    acBlkRef.SetDatabaseDefaults();
                    acBlkRef.Layer = InfoBlockLayer;
                    acBlkRef.ScaleFactors = new Scale3d(scale);
                    // The reference always goes into model space.
                    BlockTableRecord btr = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    btr.AppendEntity(acBlkRef);
                    tr.AddNewlyCreatedDBObject(acBlkRef, true);//nyt blockin sisällä olevat määritteet
                    // The id is stored once the reference is in the database, but the attribute
                    // cache is not filled here; Read loads the new block's values.
                    blockRefId = acBlkRef.Id;
                    BlockTableRecord blockRef = tr.GetObject(acBlkRef.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                    // Each attribute definition in the block definition becomes an attribute
                    // reference placed through the reference's transform and holding the
                    // definition's default text; without this loop the inserted reference would
                    // carry no attributes.
                    if (blockRef.HasAttributeDefinitions)
                    {
                        foreach (var objId in blockRef)
                        {
                            var dbObj = tr.GetObject(objId, OpenMode.ForRead);
                            if (dbObj is AttributeDefinition)
                            {
                                AttributeReference attRef = new AttributeReference();
                                var ad = dbObj as AttributeDefinition;
                                attRef.SetAttributeFromBlock(ad, acBlkRef.BlockTransform);
                                acBlkRef.AttributeCollection.AppendAttribute(attRef);
                                tr.AddNewlyCreatedDBObject(attRef, true);
                            }
                        }
                    }

                    // Attaches a hyperlink whose description is the tooltip text.
                    HyperLink hl = new HyperLink { Description = InfoBlockTooltipText };
                    acBlkRef.Hyperlinks.Add(hl);
                }
                // Commit happens only when loading succeeded, which also covers the case where the
                // definition already existed.
                if (bOK) { tr.Commit(); } else { tr.Abort(); }
            }
            return bOK;
        }
        /// <summary>
        /// Kaavatunnusblokin valinta piirustuksen pinnalta
        /// </summary>
        /// <param name="prompt">Valintaa pyytävä teksti</param>
        /// <returns>True jos blokki valittu</returns>
        public bool SelectBlock(string prompt)
        {
            var ds = new DwgSelection();
            ObjectId objId = ds.Select(prompt, RXObject.GetClass(typeof(BlockReference)));
            // A null id from the selection ends with false; otherwise the chosen reference is
            // read.
            if (objId.IsNull) { return false; }
            return Read(objId);
        }
        /// <summary>
        /// Valitun blockin luku
        /// </summary>
        public bool Read(ObjectId blockId)
        {
            // Null and invalid ids return false before any transaction is opened.
            if (blockId.IsNull) { return false; }
            if (!blockId.IsValid) { return false; }
            using (Transaction tr = AcAp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                BlockReference blockRef = tr.GetObject(blockId, OpenMode.ForRead, false, true) as BlockReference;
                foreach (ObjectId id in blockRef.AttributeCollection)
                {
                    AttributeReference attRef = tr.GetObject(id, OpenMode.ForRead, false, true) as AttributeReference;
                    if (attRef != null)
                    {
                        // Tags are lower-cased, so two attributes whose tags differ only in case
                        // share one key and the later one wins.
                        attributes[attRef.Tag.ToLower()] = attRef.TextString;
                    }
                }
                tr.Commit();
            }
            // The id is stored only after the attributes are read, so an exception while opening
            // leaves the previously stored block in place.
            blockRefId = blockId;
            return true;
        }
        /// <summary>
        /// Palauttaa annetun tagin arvon tai "" jos ei löydy. Ei ole käytössä dll -rajapinnan kautta.
        /// </summary>
        /// <param name="tag">Attribuutin tagin arvo</param>
        /// <returns>Tagin arvo tai ""</returns>
        public string GetValue(string tag)
        {
            // A tag missing from the cache gives an empty string, never null.
            if (attributes.TryGetValue(tag.ToLower(), out string res))
            { return res; }
            return "";
        }
        /// <summary>
        /// Palauttaa annetun tagin arvon listan indeksin arvon mukaan
        /// </summary>
        /// <param name="tag">Attribuutin tag</param>
        /// <param name="valueList">Arvoto, indekseiksi attribuutin arvo</param>
        /// <returns>Arvon vastaava indeksiä vastaava arvo, tai null</returns>
        public string GetIndexedValue(string tag, string[] valueList)
        {
            string tagValue = GetValue(tag);
            int index = 0;
            // Text that is not an integer becomes -1, e.g. "2" with three values returns the
            // third, while "", "x" or "3" all return null.
            if (!int.TryParse(tagValue, out index)) { index = -1; }
            if (index >= 0 && index < valueList.Length) { return valueList[index]; }
            return null;
        }
        /// <summary>
        /// Palauttaa annetun tagin arvon ISO 8601 UTC -muodossa (alkupäivä)
        /// </summary>
        /// <param name="tag">Attribuutin tagin arvo</param>
        /// <returns>Tagin kuvaama päivämäärä tai ""</returns>
        public string GetKuntaGmlDate(string tag)
        {
            // Parsing uses the current culture, and a missing or unparseable value returns an
            // empty string.
            if (!DateTime.TryParse(GetValue(tag), out DateTime kaavaPvm))
            { return string.Empty; } // puuttuva päiväys attribuutin tekstissä
            // The time part is dropped and the date is written as year-month-day with the
            // invariant culture.
            return kaavaPvm.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Asettaa ilmoitetun tagin haluttuun arvoon
        /// </summary>
        /// <param name="tag">Attribuutin tagin arvo</param>
        /// <param name="value">Asetettava arvo</param>
        public void SetValue(string tag, string value)
        {
            // Only the cache changes; the drawing sees the value after Update.
            attributes[tag.ToLower()] = value;
        }
        /// <summary>
        /// Päivittää blockin tiedot
        /// </summary>
        /// <returns>False jos block ei ole luotu tai ei valittu</returns>       
        public bool Update()
        {
            // False when no block was inserted or read, or when the cache is empty, without
            // opening a transaction.
            if (blockRefId == ObjectId.Null) { return false; }
            if (attributes.Keys.Count == 0) { return false; }

            using (Transaction tr = AcAp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                BlockReference blockRef = tr.GetObject(blockRefId, OpenMode.ForWrite, false, true) as BlockReference;
                foreach (ObjectId id in blockRef.AttributeCollection)
                {
                    AttributeReference attRef = tr.GetObject(id, OpenMode.ForRead, false, true) as AttributeReference;
                    string newValue = "";
                    // Attributes whose tag has no cached key are left untouched, and cached keys
                    // without a matching attribute are ignored. Each attribute is upgraded to
                    // write only when its tag is found.
                    if (attributes.TryGetValue(attRef.Tag.ToLower(), out newValue))
                    {
                        attRef.UpgradeOpen();
                        attRef.TextString = newValue;
                    }
                }
                tr.Commit();
            }
            return true;
        }
        /// <summary>
        /// Tarkistaa kaavatunnusblockin kelpaavuuden palvelimelprosessointia varten
        /// </summary>
        /// <returns>True jos kaavan perustietolohkon tiedot riittävät kaavan luontiin plaanipalvelimelle</returns>
        public bool CheckValidityForDB()
        {
            Editor ed = AcAp.DocumentManager.MdiActiveDocument.Editor;
            // Checks run in this order and stop at the first failure, each writing its own message
            // to the command line.
            if (GetValue("kaavatunnus") == "") { ed.WriteMessage("\nKaavatunnus pakollinen."); return false; }
            if (GetValue("versio") == "") { ed.WriteMessage("\nVersio pakollinen."); return false; }
            if (GetValue("kaavanimi1") == "") { ed.WriteMessage("\nKaavan nimi pakollinen."); return false; }
            if (GetValue("kaavanlaatija") == "") { ed.WriteMessage("\nKaavan laatija pakollinen."); return false; }
            // For these list-type attributes the text "-1" counts as unset, as does a missing key.
            if (!attributes.ContainsKey("kaavatyyppi") || attributes["kaavatyyppi"] == "-1") { ed.WriteMessage("\nKaavatyyppi pakollinen."); return false; }
            if (!attributes.ContainsKey("kaavanvaihe") || attributes["kaavanvaihe"] == "-1") { ed.WriteMessage("\nKaavan vaihe pakollinen."); return false; }
            if (!attributes.ContainsKey("kaavamaarayskirjasto") || attributes["kaavamaarayskirjasto"] == "-1") { ed.WriteMessage("\nKaavamääräyskirjasto pakollinen."); return false; }
            Int32 kuntaId = 0;
            // kuntakoodi must parse as an integer no greater than 999, e.g. 91 passes while 1000
            // or non-numeric text fails.
            if (!Int32.TryParse(GetValue("kuntakoodi"), out kuntaId) || kuntaId > 999) { ed.WriteMessage("\nKuntanumero ei kelpaa."); return false; }
            if (!attributes.ContainsKey("kieli1") || attributes["kieli1"] == "-1") { ed.WriteMessage("\nEnsisijainen kieli pakollinen."); return false; }
            return true;
        }
    }
}
