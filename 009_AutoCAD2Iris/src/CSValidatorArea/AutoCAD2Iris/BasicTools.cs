/*
 * Prompts the AutoCAD user to pick entities and turns the picks into geometry, point and layer
 * data. Single picks go through GetRSECT and GetPoint. Window selections go through
 * GetRsectAreaRows and GetRsectPointRows, which skip the entity passed as oid and build
 * RsectAreaRow or RsectPointRow lists. Entity kinds are recognised by CheckAcadEntityType, which
 * compares exact .NET type names inside a short read-only transaction. Most methods fetch the
 * active document's editor themselves, while the aci field supplies the selection, xdata and
 * conversion utilities.
 */
namespace Cyvovo.Beldalio.AutoCAD2Iris
{
    using System.Collections.Generic;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using GARNOTRO.Base.Drawing;
    using GARNOTRO.Base.Drawing.AutocadSpecific;
    using LanvoVioNet;
    using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
    using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
    using Point3d = LanvoVioNet.Point3d;
    using SelectionFilter = GARNOTRO.Base.Drawing.SelectionFilter;

    class BasicTools
    {
        public GARNOTRO.Base.Drawing.AutocadInterface aci;
        public RenderSettings rs;
        public Editor editor;

        public BasicTools()
        {
            this.aci = new GARNOTRO.Base.Drawing.AutocadInterface();
            this.rs = new GARNOTRO.Base.Drawing.RenderSettings();
            // Construction needs an active document, and the editor stored here stays tied to that
            // document even if another document becomes active later.
            this.editor = Application.DocumentManager.MdiActiveDocument.Editor;
        }

        public string GetString(PromptStringOptions prompt)
        {
            var result = string.Empty;
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // The current SELECTIONPREVIEW value is saved, set to 0 while the prompt runs, and
            // written back afterwards, so the user's setting survives the call.
            var selectionPreview = (short)Application.GetSystemVariable("SELECTIONPREVIEW");
            Application.SetSystemVariable("SELECTIONPREVIEW", 0);

            // The prompt status is not checked, so a cancelled prompt still returns whatever
            // StringResult holds.
            result = ed.GetString(prompt).StringResult;

            Application.SetSystemVariable("SELECTIONPREVIEW", selectionPreview);
            return result;
        }

        /// <summary>
        /// Returns the picked polyline as a PolyArc, or null if nothing was picked or, in mode 1,
        /// if the entity lacks the required xdata; roadName is changed only in mode 1 on success.
        /// </summary>
        public PolyArc GetRSECT(string prompt, ref string roadName, ref GARNOTRO.Base.Drawing.ObjectId oid, int mode)
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // This local rs hides the rs field and is passed by ref, so whatever GetPolyArc puts
            // into it is dropped when the method returns.
            var rs = new RenderSettings();
            var rsect =
                this.aci.Utility.GetPolyArc(
                    ref rs,
                    ref oid,
                    prompt);
            if (rsect == null)
            {
                // User presses ESC or clicks on empty area of drawing
                ed.WriteMessage("\nNot selected.");
                return null;
            }

            if (mode == 1)
            {
                // The lookup reads the oid value after GetPolyArc has had it by ref, so it refers
                // to whatever the pick left there.
                var xdatas =
                    this.aci.Utility.GetXdataByAppName(
                        "472CYVOVO_QUADRI_INFO",
                        oid);
                // With two or more xdata entries, entry 1 supplies roadName; with zero or one, the
                // pick is rejected and null is returned even though a polyline was chosen.
                if (xdatas.Count < 2)
                {
                    ed.WriteMessage("\nNot Horizontal Geometry");
                    return null;
                }

                roadName = xdatas[1].Name;
            }

            return rsect;
        }

        public Point3d GetPoint(string prompt)
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            var options = new PromptEntityOptions(prompt);
            var pt = new Point3d();
            // The loop repeats until the user picks a DBPoint or a BlockReference, or cancels.
            var good = false;
            while (!good)
            {
                var res = ed.GetEntity(options);
                if (res.Status != PromptStatus.OK)
                {
                    // User presses ESC or clicks on empty area of drawing
                    return null;
                }

                if (this.CheckAcadEntityType(
                    res.ObjectId,
                    "Autodesk.AutoCAD.DatabaseServices.DBPoint"))
                {
                    // get a handle to the drawing database
                    var db = HostApplicationServices.WorkingDatabase;

                    // start a transaction
                    using (var acaTrans = db.TransactionManager.StartTransaction())
                    {
                        var acDBPoint =
                            (DBPoint)acaTrans.GetObject(
                                res.ObjectId,
                                OpenMode.ForRead);

                        // Only X and Y are copied, so Z keeps whatever value a new Point3d starts
                        // with.
                        pt.X = acDBPoint.Position.X;
                        pt.Y = acDBPoint.Position.Y;
                    }

                    good = true;
                }
                else if (this.CheckAcadEntityType(
                    res.ObjectId,
                    "Autodesk.AutoCAD.DatabaseServices.BlockReference"))
                {
                    // get a handle to the drawing database
                    var db = HostApplicationServices.WorkingDatabase;

                    // start a transaction
                    using (var acaTrans = db.TransactionManager.StartTransaction())
                    {
                        var blk =
                            (BlockReference)acaTrans.GetObject(
                                res.ObjectId,
                                OpenMode.ForRead);

                        pt.X = blk.Position.X;
                        pt.Y = blk.Position.Y;
                    }

                    good = true;
                }
                else
                {
                    // For any other entity type the prompt text is printed and the loop asks
                    // again.
                    ed.WriteMessage(prompt);
                }
            }

            return pt;
        }

        public string GetAcadEntityType(ObjectId entId)
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var result = string.Empty;

            var tr = db.TransactionManager;
            using (var ctx = tr.StartTransaction())
            {
                // The third argument opens erased objects as well, so an erased entity still
                // reports its type instead of failing here.
                var ent = (Entity)tr.GetObject(entId, OpenMode.ForRead, true);
                ed.WriteMessage("You selected: " + ent.GetType().FullName);

                result = ent.GetType().FullName;
                ctx.Commit();
            }
            return result;
        }

        /// <summary>
        /// The match is exact on the runtime type's full name, so derived or related types do not
        /// count. For example, a Polyline2d entity gives
        /// "Autodesk.AutoCAD.DatabaseServices.Polyline2d", which does not equal the Polyline name,
        /// so the result is false.
        /// </summary>
        public bool CheckAcadEntityType(ObjectId entId, string fullName)
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var result = string.Empty;
            var typeMatch = false;

            var tr = db.TransactionManager;
            using (var ctx = tr.StartTransaction())
            {
                // The cast assumes the id refers to an Entity; any other database object would
                // throw InvalidCastException.
                var ent = (Entity)tr.GetObject(entId, OpenMode.ForRead, true);

                if (fullName == ent.GetType().FullName)
                {
                    typeMatch = true;
                }

                ctx.Commit();
            }

            return typeMatch;
        }

        public List<RsectAreaRow> GetRsectAreaRows(string prompt, GARNOTRO.Base.Drawing.ObjectId oid)
        {
            var loadRows = new List<RsectAreaRow>();
            // No Types are set on this filter, unlike the point variant, so entity kinds are
            // narrowed only by the Polyline check below.
            var filter = new SelectionFilter();
            var idsRSECTs =
                this.aci.Utility.GetFilterSelectionSet(
                    filter,
                    false,
                    prompt);
            foreach (var idRSECT in idsRSECTs)
            {
                if (
                    idRSECT as AutocadObjectId == oid as AutocadObjectId)
                {
                    // ignore selected rsect
                    continue;
                }

                // acadId is used without a null check, so every selected id must be an
                // AutocadObjectId.
                var acadId =
                    idRSECT as AutocadObjectId;
                if (this.CheckAcadEntityType(
                    acadId.AcadObjId,
                    "Autodesk.AutoCAD.DatabaseServices.Polyline"))
                {
                    // The entity is converted with the GPolyArc preference and cast to PolyArc;
                    // Split and Simplify then run on that result before it is stored.
                    var rsect =
                    this.aci.Utility.GetObjectFromId(
                        new AutocadObjectId(acadId.AcadObjId),
                        GARNOTRO.Base.Drawing.PolyLineConvPreference.GPolyArc) as
                        PolyArc;
                    var rsect2 = rsect.Split(5.0, false);
                    rsect2.Simplify(0.01, 100.0);
                    // Only shapes with more than two items after simplifying become rows. For
                    // example, a shape that reduces to 2 items is dropped with no message.
                    if (rsect2.Count > 2)
                    {
                        // need close rsect
                        if (!rsect2.IsClosed)
                        {
                            // the detection of ILoop uses isClosed
                            rsect2.MakeClosed();
                        }

                        // The layer comes from the render settings of the selected id, not from
                        // the processed geometry.
                        var rs = this.aci.Utility.GetRenderSettings(idRSECT);
                        var row = new RsectAreaRow();
                        row.pline = rsect2;
                        row.layer = rs.Layer;
                        loadRows.Add(row);
                    }
                }
            }
            return loadRows;
        }

        /// <summary>
        /// Collects positions of selected point entities and block insertions, each with its layer,
        /// skipping the entity given as oid.
        /// </summary>
        public List<RsectPointRow> GetRsectPointRows(string prompt, GARNOTRO.Base.Drawing.ObjectId oid)
        {
            var loadRows = new List<RsectPointRow>();
            var filter = new SelectionFilter();
            filter.Types = SelectionFilter.Type.AllPoints;
            var idsRSECTs =
                this.aci.Utility.GetFilterSelectionSet(
                    filter,
                    false,
                    prompt);
            foreach (var idRSECT in idsRSECTs)
            {
                if (
                    idRSECT as AutocadObjectId == oid as AutocadObjectId)
                {
                    // ignore selected rsect
                    continue;
                }

                var acadId =
                    idRSECT as AutocadObjectId;
                // Only exact DBPoint and BlockReference types are read; any other selected type is
                // skipped with no message.
                if (this.CheckAcadEntityType(
                    acadId.AcadObjId,
                    "Autodesk.AutoCAD.DatabaseServices.DBPoint"))
                {
                    // get a handle to the drawing database
                    var db = HostApplicationServices.WorkingDatabase;

                    // start a transaction
                    using (var acaTrans = db.TransactionManager.StartTransaction())
                    {
                        // asume only one, nested point not support but
                        // can be supported when necessary
                        var acDBPoint =
                            (DBPoint)acaTrans.GetObject(
                                acadId.AcadObjId,
                                OpenMode.ForRead);
                        var rs = this.aci.Utility.GetRenderSettings(idRSECT);
                        var row = new RsectPointRow();
                        // The full 3D position is kept, Z included, as the Autodesk Point3d that
                        // RsectPointRow declares. GetPoint, by contrast, copies only X and Y into
                        // the LanvoVioNet type.
                        row.point = acDBPoint.Position;
                        row.layer = rs.Layer;
                        loadRows.Add(row);
                    }
                }
                else if (this.CheckAcadEntityType(
                    acadId.AcadObjId,
                    "Autodesk.AutoCAD.DatabaseServices.BlockReference"))
                {
                    // get a handle to the drawing database
                    var db = HostApplicationServices.WorkingDatabase;

                    // start a transaction
                    using (var acaTrans = db.TransactionManager.StartTransaction())
                    {
                        // asume only one, nested point not support but
                        // can be supported when necessary
                        var acDBPoint =
                            (BlockReference)acaTrans.GetObject(
                                acadId.AcadObjId,
                                OpenMode.ForRead);
                        var rs = this.aci.Utility.GetRenderSettings(idRSECT);
                        var row = new RsectPointRow();
                        // For a block reference the stored point is its insertion position.
                        row.point = acDBPoint.Position;
                        row.layer = rs.Layer;
                        loadRows.Add(row);
                    }
                }
            }
            return loadRows;
        }
    }
}
