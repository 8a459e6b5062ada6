using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using System.IO;
using System.Collections.Generic;
using System;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
namespace StringLineEditor
{
    class Drawing
    {
        /// <summary>
        /// Imports a block definition from a drawing file into the active drawing, unless the block already exists.
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="symbolName">Name of the block, also the name of the drawing file without extension</param>
        /// <param name="symbolPath">Folder containing the drawing file</param>
        /// <returns>Was the operation succesfull</returns>
        internal static bool CreateSymbol(Transaction tr, string symbolName, string symbolPath)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) { return false; }

            BlockTable bt = tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;

            // The name is looked up first so that a block already in the drawing is never imported
            // again. In that case the method returns true without touching the file.
            if (GetNonErasedTableRecordId(tr, bt.Id, symbolName) == ObjectId.Null)
            {
                string dwgPath = Path.Combine(symbolPath, symbolName + ".dwg");

                if (!File.Exists(dwgPath))
                {
                    return false;
                }

                bt.UpgradeOpen();
                using (var tempDb = new Database(false, true))
                {
                    try
                    {
                        // Reads into a separate database with no document attached. Read and
                        // read-share mode leaves the file usable by other processes while it is
                        // read.
                        tempDb.ReadDwgFile(dwgPath, FileOpenMode.OpenForReadAndReadShare, true, null);
                        // The whole source drawing becomes a block definition named symbolName.
                        // This needs the block table opened for write, which the earlier upgrade
                        // does.
                        doc.Database.Insert(symbolName, tempDb, false);
                    }
                    catch(System.Exception e)
                    {
                        // Any read or insert failure is reported on the command line, and false is
                        // returned instead of rethrowing.
                        WriteLine("Blokin " + dwgPath + " tuonti kuvaan ei onnistunut : " + e.Message);
                        return false;
                    }
                }
            }

             return true;
        }
        public static BlockReference InsertBlock(Transaction tr, string blkName, Point3d insertPt)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) { return null; }

            BlockReference bRef = null;

            string name = "Model";
            // Only the layout whose key equals "Model", ignoring case, produces a reference.
            foreach (DBDictionaryEntry entry in tr.GetObject(doc.Database.LayoutDictionaryId, OpenMode.ForRead) as DBDictionary)
            {
                // LayoutManager cannot be accessed from within a locked document, so we have to 
                // dig the layout dictionary out of the database.

                if (string.Compare(entry.Key, name, true) == 0) // case insensitive
                {
                    BlockTable bt = tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    ObjectId btrId = GetNonErasedTableRecordId(tr, bt.Id, blkName);
                    // The block definition must already exist, for example created through
                    // CreateSymbol. Otherwise null is returned.
                    if (btrId == ObjectId.Null)
                    {
                        WriteLine("Block " + blkName + " not in drawing.");
                        return null;
                    }

                    Layout lay = tr.GetObject(entry.Value, OpenMode.ForWrite) as Layout;

                    if (!(tr.GetObject(lay.BlockTableRecordId, OpenMode.ForWrite) is BlockTableRecord btr)) return null;

                    // The new reference is not appended to any block table record or added to the
                    // transaction here. The caller owns it.
                    bRef = new BlockReference(insertPt, btrId);
                }
            }
            return bRef;
        }
        private static ObjectId GetNonErasedTableRecordId(Transaction tr, ObjectId TableId, string Name)
        {
            ObjectId retVal = ObjectId.Null;
            SymbolTable tbl = (SymbolTable)tr.GetObject(TableId, OpenMode.ForRead);
            if (tbl.Has(Name))
            {
                retVal = tbl[Name];
                // An indexed lookup can return an erased record with the same name. Only a
                // non-erased one is returned directly.
                if (!retVal.IsErased) return retVal;
                // Otherwise we iterate through and look for matches
                foreach (ObjectId tblRecId in tbl)
                {
                    if (!tblRecId.IsErased &&
                      string.Compare(((SymbolTableRecord)tr.GetObject(tblRecId, OpenMode.ForRead)).Name, Name, true) == 0)
                        return tblRecId;
                }
            }
            return ObjectId.Null;
        }
        /// <summary>
        /// When a new block is inserted, this function has to be used to update the attribute definitions.
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="blkTblRecId">The  new block's transaction record id</param>
        /// <param name="blkRefId">The block reference id of the new block</param>
        /// <returns></returns>
        internal static bool CreateAttributesFromBlockDefinition(Transaction tr, ObjectId blkTblRecId, ObjectId blkRefId)
        {
            // False is returned when the id does not open as a block reference.
            var blkRef = tr.GetObject(blkRefId, OpenMode.ForWrite) as BlockReference;
            if(blkRef == null)
            {
                return false;
            }
            return CreateAttributesFromBlockDefinition(tr, blkTblRecId, blkRef);
        }

        /// <summary>
        /// When a new block is inserted, this function has to be used to update the attribute definitions.
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="blkTblRecId">The  new block's transaction record id</param>
        /// <param name="blkRef">The block reference of the new block</param>
        /// <returns></returns>
        private static bool CreateAttributesFromBlockDefinition(Transaction tr, ObjectId blkTblRecId, BlockReference blkRef)
        {
            var btr = tr.GetObject(blkTblRecId, OpenMode.ForRead) as BlockTableRecord;
            if (btr == null)
            {
                return false;
            }

            // A block without attribute definitions is left unchanged and still counts as success.
            if (btr.HasAttributeDefinitions)
            {
                List<string> tags = new List<string>();

                // Tags already present on the reference are collected first, so that definitions
                // already in use are not attached a second time. List.Contains compares
                // case-sensitively.
                foreach (ObjectId attRefId in blkRef.AttributeCollection)
                {
                    var ar = tr.GetObject(attRefId, OpenMode.ForRead) as AttributeReference;
                    if (ar != null)
                    {
                        tags.Add(ar.Tag);
                    }
                }

                foreach (ObjectId objID in btr)
                {
                    var ad = tr.GetObject(objID, OpenMode.ForRead) as AttributeDefinition;
                    if (ad != null && !tags.Contains(ad.Tag))
                    {
                        //then we must create the attribute refererence from its definition
                        AttributeReference ar = new AttributeReference();
                        // The block transform places the new attribute at the reference's
                        // position, rotation and scale, rather than at the definition's own
                        // coordinates.
                        ar.SetAttributeFromBlock(ad, blkRef.BlockTransform);
                        // Appending to the reference comes before registering with the
                        // transaction.
                        blkRef.AttributeCollection.AppendAttribute(ar);
                        tr.AddNewlyCreatedDBObject(ar, true);//stes the AttDataBase to the attribute reference and closes it, so no need to do it separately
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Takes a block by name, and a list of attribute key-value pairs, and replaces the texts in the block.
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="blockRefId">A reference to the block whose attribute are altered</param>
        /// <param name="attributes">Dictionary defining the tag and the new value of the attribute</param>
        /// <returns>Was the operation succesfull</returns>
        public static bool UpdateBlockAttributes(Transaction tr, ObjectId blockRefId, Dictionary<string, string> attributes)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) { return false; }

            if (blockRefId.IsNull || !blockRefId.IsValid) { return false; }

            if (!(tr.GetObject(blockRefId, OpenMode.ForWrite) is BlockReference blkRef)) { return false; }

            if (attributes == null)
            {
                return false;
            }
            // Each attribute is opened for read and upgraded only when a key matches. Tag matching
            // ignores case.
            foreach (ObjectId attRefId in blkRef.AttributeCollection)
            {
                var attRef = tr.GetObject(attRefId, OpenMode.ForRead) as AttributeReference;

                foreach (var kvp in attributes)
                {
                    if (string.Equals(kvp.Key, attRef.Tag, StringComparison.OrdinalIgnoreCase))
                    {
                        attRef.UpgradeOpen();
                        attRef.TextString = kvp.Value;
                        // Alignment is recomputed only for non-blank text. A blank or whitespace
                        // value is written as is.
                        if (!string.IsNullOrWhiteSpace(kvp.Value))
                        { attRef.AdjustAlignment(doc.Database); }
                    }
                }
            }

            // True is returned even when no key matched any tag. Keys with no matching attribute
            // are ignored.
            return true;
        }


        /// <summary>
        /// Creates a new layer, if necessary. If the layer already exists, nothing happens
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        internal static ObjectId CreateLayer(string layerName, Transaction tr, int color)
        {
            if(layerName == null) { return ObjectId.Null; }

            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            try
            {
                //add a layer
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                // An existing layer is returned as it is. Its colour is not changed to the
                // requested one.
                if(lt.Has(layerName))
                {
                    return lt[layerName];
                }
                LayerTableRecord lr = new LayerTableRecord();
                lr.Name = layerName;
                // The int is narrowed to short and used as an AutoCAD Color Index.
                lr.Color = Color.FromColorIndex(ColorMethod.ByAci, (short)color);
                lt.UpgradeOpen();
                ObjectId layerId = lt.Add(lr);

                tr.AddNewlyCreatedDBObject(lr, true);
                return layerId;
            }
            catch
            {
                WriteLine("Failed creating layer '{0}'", layerName);
                return ObjectId.Null;
            }
        }

        /// <summary>
        /// Gets the layer by an entity objectId
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="objId"></param>
        /// <returns></returns>
        internal static string GetLayerName( Transaction tr, ObjectId objId)
        {

            // Erased objects are opened too, so an erased entity still reports its layer. Ids that
            // are not entities give null.
            if(!(tr.GetObject(objId, OpenMode.ForRead, false, true) is Entity ent)) { return null; }

            return ent.Layer;
        }
        /// <summary>
        /// Adds an entity to the model space and sets the layer for it.
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="layerId">Entities new layer</param>
        /// <param name="ent">The entity that is added to the MS</param>
        /// <returns>ObjectId of ent</returns>
        internal static ObjectId AddToModelSpace(Transaction tr, ObjectId layerId, Entity ent)
        {
            ObjectId msId = SymbolUtilityServices.GetBlockModelSpaceId(Application.DocumentManager.MdiActiveDocument.Database);
            // Entities always go to model space, whichever space is current.
            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(msId, OpenMode.ForWrite);//block table record for model space

            // A null or invalid layer id leaves the entity on whatever layer it already has. The
            // true argument applies the layer to sub-entities as well.
            if(!layerId.IsNull && layerId.IsValid)
            {
                ent.SetLayerId(layerId, true);
            }

            ObjectId entId = ms.AppendEntity(ent);
            // Registering with the transaction after appending lets the object commit or roll back
            // with the transaction.
            tr.AddNewlyCreatedDBObject(ent, true);

            return entId;
        }

        /// <summary>
        /// Writes a line to command prompt
        /// </summary>
        /// <param name="format">Text to print</param>
        internal static void WriteLine(string format, params object[] values)
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // The text is treated as a composite format string. Braces in it need escaping when
            // values are passed. The leading newline starts a fresh command-line row.
            ed.WriteMessage("\n" + format, values);
        }
        /// <summary>
        /// Writes a line to command prompt
        /// </summary>
        /// <param name="text">Text to print</param>
        internal static void WriteLine(string text)
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            ed.WriteMessage("\n" + text);
        }
        /// <summary>
        /// Asks user for input
        /// </summary>
        /// <param name="prompt">Text to ask with</param>
        /// <param name="defaultValue">A default value which has to be parsable as double</param>
        /// <returns>User input as double or null</returns>
        internal static double? PromptForValue(string prompt, double defaultValue)
        {
            // Current culture, so the default parses back the same way as typed input
            string dv = defaultValue.ToString(System.Globalization.CultureInfo.CurrentCulture);

            double modV;

            // Cancel, an empty reply and text that does not parse as a double all give null.
            if(!double.TryParse(PromptForValue(prompt, dv), out modV))
            {
                return null;
            }
            return modV;
        }
        /// <summary>
        /// Prompts for a value
        /// </summary>
        /// <param name="prompt">Text to ask with</param>
        /// <param name="defaultValue">Deafult value given by user</param>
        /// <returns>User input as string or null</returns>
        internal static string PromptForValue(string prompt, string defaultValue)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return null;
            }
            Editor ed = doc.Editor;

            var peo = new PromptStringOptions(prompt);
            // Spaces are allowed, so Space does not end the input. Only Enter does.
            peo.AllowSpaces = true;
            peo.DefaultValue = defaultValue;
            peo.Message = prompt;
            PromptResult pr = ed.GetString(peo);

            // Return if user cancels
            if (pr.Status != PromptStatus.OK) { return null; }

            return pr.StringResult;
        }
        /// <summary>
        /// Asks for confirmation with K (for yes) or E (for no) as an answer
        /// </summary>
        /// <param name="prompt">Text used to ask</param>
        /// <param name="noIsDefault">TRUE if the default answer is should be the string 'E' instead of 'K'</param>
        /// <returns>Yes or No depending on whether the answer starts with the default answer, or Cancel if cancel was hit</returns>
        internal static ConfirmationStatus AskForConfirmation(string prompt, bool noIsDefault = false)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return ConfirmationStatus.Cancel;
            }
            Editor ed = doc.Editor;

            // The reply letters are K and E. The default letter is used when the user just presses
            // Enter.
            var peo = new PromptStringOptions(prompt + " K/E");
            peo.AllowSpaces = false;
            peo.DefaultValue = noIsDefault ? "E" : "K";
            PromptResult pr = ed.GetString(peo);


            // Return if user cancels
            if (pr.Status != PromptStatus.OK)
            {
                return ConfirmationStatus.Cancel;
            }

            // The reply is upper-cased first, so a lowercase k or e counts too. Only the first
            // letter decides.
            if (pr.StringResult.ToUpper().StartsWith(peo.DefaultValue))
            {
                //the answer matches the default answer
                return noIsDefault ? ConfirmationStatus.No : ConfirmationStatus.Yes;
            }

            // any other answer is taken as the opposite of the default
            return noIsDefault ? ConfirmationStatus.Yes : ConfirmationStatus.No;
        }

        internal enum ConfirmationStatus { Yes, No, Cancel}

        /// <summary>
        /// Selects objects by dxf name and layer (optional)
        /// </summary>
        /// <param name="prompt">Prompt for the user</param>
        /// <param name="objectTypeFilter">Type of the object(s) searched for </param>
        /// <param name="layerFilter">The name of the layer in CASE SENSITIVE form or NULL if selecting all layers</param>
        /// <returns>Selected objectIds or null on error or cancel</returns>
        internal static ObjectId[] SelectObjects(string prompt, string objectTypeFilter, string layerFilter = null)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return null;
            }
            Editor ed = doc.Editor;
            // The array size must match the number of filters. One slot holds the DXF type name,
            // and a second slot holds the layer name only when a layer is given.
            int filterCount = layerFilter == null ? 1 : 2;
            TypedValue[] filterData = new TypedValue[filterCount];
            filterData[0] = new TypedValue((int)DxfCode.Start, objectTypeFilter);
            if (filterCount > 1) { filterData[1] = new TypedValue((int)DxfCode.LayerName, layerFilter); }
            SelectionFilter slfilter = new SelectionFilter(filterData);

            // Prompt the user for selection
            PromptSelectionResult prompRes = null;

            // The prompt is printed separately, because this GetSelection overload shows no
            // message of its own.
            WriteLine(prompt);

            try
            {
                // Exceptions from the selection call are swallowed, and null is returned just as
                // for a cancel.
                prompRes = ed.GetSelection(slfilter);
            }
            catch
            {//in case selection was denied due to open transaction (or whatever)
                return null;
            }

            // Return if user cancels
            if (prompRes == null || prompRes.Status != PromptStatus.OK)
            {
                return null;
            }

            return prompRes.Value.GetObjectIds();
        }
        internal static ObjectId PickEntity(string prompt)
        {

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return ObjectId.Null;
            }
            Editor ed = doc.Editor;
            PromptEntityResult prompRes = null;
            try
            {
                // Exceptions and any non-OK status, including cancel, give ObjectId.Null.
                prompRes = ed.GetEntity(prompt);
            }
            catch
            {
                return ObjectId.Null;
            }
            if (prompRes == null || prompRes.Status != PromptStatus.OK)
            {
                return ObjectId.Null;
            }

            return prompRes.ObjectId;
        }
    }
}
