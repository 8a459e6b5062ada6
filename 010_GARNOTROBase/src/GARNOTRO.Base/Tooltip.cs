using Autodesk.AutoCAD.Runtime;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections;

namespace GARNOTRO.Base
{
    public class Tooltip
    {
        private static Boolean initialized = false;
        private static Hashtable ht = new Hashtable();
        private static Boolean showToolTips = false;

        /// <summary>
        /// Create events for AutoCAD PointMonitor and DocumentManager_DocumentCreated
        /// </summary>
        public static void Initialize()
        {
            if (!initialized)
            {
                Core.Application.DocumentManager.DocumentCreated += new DocumentCollectionEventHandler(DocumentManager_DocumentCreated);
                initialized = true;
            }

            foreach (Document doc in Core.Application.DocumentManager)
            {
                if (!ht.Contains(doc))
                {
                    doc.Editor.PointMonitor += new PointMonitorEventHandler(Editor_PointMonitor);
                    ht[doc] = true;
                }
            }
        }

        [CommandMethod("VNNPFVP_TOOLTIPS_ENABLE")]
        public static void EnableToolTips()
        {
            Initialize();
            showToolTips = true;
        }

        [CommandMethod("VNNPFVP_TOOLTIPS_DISABLE")]
        public static void DisableToolTips()
        {
            Initialize();
            showToolTips = false;
        }

        /// <summary>
        /// Monitor mouse position. If an object is (or is about to be) picked, show the description
        /// of its layer, or the layer name if there is no description, as a tooltip.
        /// </summary>
        private static void Editor_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            if (showToolTips == false)
            {
                return;
            }

            // Get all the entities which are picked or about to be picked. If the list is empty then no entities are
            // picked or about to be picked (no entities are close enough to the pick point)
            FullSubentityPath[] entityList = e.Context.GetPickedEntities();
            if (entityList.Length == 0)
            {
                return;
            }

            // Only interested in the first entity
            FullSubentityPath path = entityList[0];

            // Get the layer of the selected entity
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }

            Transaction tx = doc.Database.TransactionManager.StartTransaction();
            try
            {
                ObjectId layerId = ((Entity)tx.GetObject(path.GetObjectIds()[0], OpenMode.ForRead)).LayerId;
                LayerTableRecord layer = tx.GetObject(layerId, OpenMode.ForRead) as LayerTableRecord;
                if (layer == null)
                {
                    return;
                }
                if (layer.Description != null && layer.Description != "")
                {
                    e.AppendToolTipText(layer.Description);
                }
                else
                {
                    e.AppendToolTipText(layer.Name);
                }
                tx.Commit();
            }
            catch
            {
                return;
            }
            finally
            {
                tx.Dispose();
            }
        }

        /// <summary>
        /// Create new Editor_PointMonitor -event
        /// </summary>
        static void DocumentManager_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            e.Document.Editor.PointMonitor += new PointMonitorEventHandler(Editor_PointMonitor);
            ht[e.Document] = true;
        }
    }
}
