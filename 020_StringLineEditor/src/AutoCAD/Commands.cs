/*
 * Provides the AutoCAD command entry points that move InfraModel data between XML files and the
 * drawing. Each command returns at once when no drawing is open. It then gathers its input from an
 * InfraModelFile load, object selections or value prompts, passes the work to StringLines,
 * Surface, PlanFeature, CrossSectionLine or InfraModelFile, and reports counts through
 * Drawing.WriteLine. Commands that change the database run inside one transaction and commit it as
 * their last step. The class keeps no fields, so no state carries from one command to the next.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;

namespace StringLineEditor {
    public class MILEREXCommands {
        /// <summary>
        /// Loads a file, draws its breaklines and reports how many were drawn.
        /// </summary>
        [CommandMethod("MILEREXImportStrings")] static public void ImportStrings () {
            if (Application.DocumentManager.MdiActiveDocument == null) return;

            // Every import, merge and split command passes false here, while ExportStrings passes
            // Settings.WriteNewFile.
            InfraModelFile inFile = new InfraModelFile (false);

            // A false result from Load ends the command without printing a further message.
            if (!inFile.Load ("Luettava InfraModel-tiedosto")) return;

            // ReadSourceDataLines signals that the file has no breaklines with null rather than an
            // empty collection, so the null check must come before Lines.Count is read.
            StringLines sLinesIn = inFile.ReadSourceDataLines ();
            if (sLinesIn == null) {
                Drawing.WriteLine ("No surface breaklines in file.");
                return;
            }

            sLinesIn.Draw ();

            Drawing.WriteLine ("{0} taiteviivaa piirrettiin kuvaan.", sLinesIn.Lines.Count);
        }

        /// <summary>
        /// Reads plan features from a file and draws them inside a single transaction.
        /// </summary>
        [CommandMethod("MILEREXImportPlanFeatures")] static public void ImportPlanFeatures () {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            InfraModelFile inFile = new InfraModelFile (false);
            if (!inFile.Load ("Luettava InfraModel-tiedosto")) return;

            var planFeatures = inFile.ReadPlanFeatures ();
            // The result is tested by Count without a null check, so ReadPlanFeatures is expected
            // to return a list even when it holds nothing.
            if (planFeatures.Count == 0) {
                Drawing.WriteLine ("Tiedostossa ei ollut väylävarusteita.");
                return;
            }
            Drawing.WriteLine ("Luetttiin " + planFeatures.Count + " väylävarustetta.");

            // Commit is the last statement in the block, so an exception in DrawFeatures disposes
            // the transaction uncommitted and AutoCAD discards the partial drawing.
            using (Transaction t = doc.Database.TransactionManager.StartTransaction ()) {
                // DrawFeatures returns its own count through the out parameter, which can differ
                // from the number read and is reported separately.
                PlanFeature.DrawFeatures (t, planFeatures, out int drawn);
                Drawing.WriteLine ("{0} väylävarustetta piirrettiin kuvaan.", drawn);
                t.Commit ();
            }
        }

        /// <summary>
        /// Passes 0.0 as the duplicate-point tolerance, where ImportSurfaceWithCheck passes a
        /// tolerance entered by the user. Both commands pass true as the first argument.
        /// </summary>
        [CommandMethod("MILEREXImportSurface")] static public void ImportSurface () {
            if (Application.DocumentManager.MdiActiveDocument == null) return;

            InfraModelFile inFile = new InfraModelFile (false);
            if (!inFile.Load ("Luettava InfraModel-tiedosto")) return;

            DrawSurfaces (inFile.ReadSurfaces (true, 0.0));
        }

        [CommandMethod("MILEREXImportSurfaceWithCheck")] static public void ImportSurfaceWithCheck () {
            if (Application.DocumentManager.MdiActiveDocument == null) return;

            InfraModelFile inFile = new InfraModelFile (false);
            if (!inFile.Load ("Luettava InfraModel-tiedosto")) return;
            // The prompt offers 0.001 m as its default. A null result is treated as an invalid
            // value and ends the command before ReadSurfaces runs.
            var toleranceValue = Drawing.PromptForValue ("Anna duplikaattipisteiden tarkistuksen toleranssi m : ", 0.001);
            if (!toleranceValue.HasValue) {
                Drawing.WriteLine ("Virheellinen toleranssin arvo.");
                return;
            }
            DrawSurfaces (inFile.ReadSurfaces (true, toleranceValue.Value));
        }

        /// <summary>
        /// Draws each surface in turn and prints its triangle count, point count and name. An empty
        /// list draws and prints nothing.
        /// </summary>
        static void DrawSurfaces (System.Collections.Generic.List<Surface> surfaces) {
            foreach (var surface in surfaces) {
                surface.Draw ();
                Drawing.WriteLine ("{0} kolmiota ja {1} pistettä piirrettiin kuvaan pinnasta '{2}'.",
                                   surface.NumTriangles, surface.NumPoints, surface.Name);
            }
        }

        /// <summary>
        /// Selects breaklines into a fresh StringLines object and runs Cleanup on that selection.
        /// No transaction is opened in this method.
        /// </summary>
        [CommandMethod("MILEREXStringsCleanup")] static public void StringsCleanup () {
            if (Application.DocumentManager.MdiActiveDocument == null)
                return;

            StringLines sLinesIn = new StringLines ();
            if (!sLinesIn.Select ("Valitse siivottavat taiteviivat : ")) {
                Drawing.WriteLine ("Selection failed.");
                return;
            }

            sLinesIn.Cleanup ();
        }

        /// <summary>
        /// The six Edit commands differ only in the InfraModelInfo.InfraModelType value they pass
        /// to PlanFeature.EditAttributes.
        /// </summary>
        [CommandMethod("MILEREXEditInfraModelCable")] static public void EditCable () {
            PlanFeature.EditAttributes (InfraModelInfo.InfraModelType.Cable);
        }

        [CommandMethod("MILEREXEditInfraModelFooting")] static public void EditFooting () {
            PlanFeature.EditAttributes (InfraModelInfo.InfraModelType.Footing);
        }

        [CommandMethod("MILEREXEditInfraModelRailing")] static public void EditRailing () {
            PlanFeature.EditAttributes (InfraModelInfo.InfraModelType.Railing);
        }

        [CommandMethod("MILEREXEditInfraModelFence")] static public void EditFence () {
            PlanFeature.EditAttributes (InfraModelInfo.InfraModelType.Fence);
        }

        [CommandMethod("MILEREXEditInfraModelSurfaceStructure")] static public void EditSurfaceStructure () {
            PlanFeature.EditAttributes (InfraModelInfo.InfraModelType.SurfaceStructure);
        }

        [CommandMethod("MILEREXEditInfraModelPlanFeature")] static public void EditPlanFeature () {
            PlanFeature.EditAttributes (InfraModelInfo.InfraModelType.PlanFeature);
        }

        /// <summary>
        /// Trims or extends selected lines against a set of 3DFace triangles and counts each
        /// outcome.
        /// </summary>
        [CommandMethod("MILEREXExtendLinesToSurface")] static public void ExtendLinesToSurface () {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var triangles = new Surface ();
            if (!triangles.Select ("Valitse 3DFace-kolmiot joihin jatketaan/katkaistaan : ")) {
                Drawing.WriteLine ("Ei valittu kolmioita.");
                return;
            }

            // The filter admits both POLYLINE and LINE entities. The null third argument sets no
            // layer, whereas the cross-section commands pass CrossSectionLine.lineLayer.
            var lineIds = Drawing.SelectObjects ("Valitse jatkettavat/katkaistavat 3dPolyline- tai line-viivat : ", "POLYLINE,LINE", null);
            if (lineIds == null) {
                Drawing.WriteLine ("Ei valittu viivoja.");
                return;
            }

            using (Transaction t = doc.Database.TransactionManager.StartTransaction ()) {
                int numExtended = 0, numTrimmed = 0;
                foreach (var lineId in lineIds) {
                    // Intersects counts as a trim, and ExtendsAtStart or ExtendsAtEnd counts as an
                    // extension. Any other mode counts toward neither total. For example, results
                    // of Intersects, ExtendsAtEnd and a third mode give one trimmed line and one
                    // extended line.
                    Surface.IntersectionMode mode = triangles.TrimOrExtendToSurface (t, lineId, 100.0);
                    if (mode == Surface.IntersectionMode.Intersects)
                        ++numTrimmed;
                    else if (mode == Surface.IntersectionMode.ExtendsAtStart ||
                             mode == Surface.IntersectionMode.ExtendsAtEnd)
                        ++numExtended;
                }
                // Commit comes only after every line has been processed, so all trims and
                // extensions are applied together, or none are if the loop throws.
                t.Commit ();
                Drawing.WriteLine ("Katkaistiin " + numTrimmed + " viivaa, jatkettiin " + numExtended + " viivaa.");
            }
        }

        /// <summary>
        /// Builds string lines from polylines selected on the cross-section layer, optionally
        /// extending them where they change.
        /// </summary>
        [CommandMethod("MILEREXCombineCrossSections")] static public void CombineCrossSections () {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var crossSectionLineIds = Drawing.SelectObjects ("Valitse yhdistettävät poikkileikkausviivat : ", "POLYLINE", CrossSectionLine.lineLayer);
            if (crossSectionLineIds == null) {
                Drawing.WriteLine ("Selection failed.");
                return;
            }

            // The answer has three states and defaults to no. Cancel aborts the command, Yes sets
            // extendLines to true, and No sets it to false.
            Drawing.ConfirmationStatus decision = Drawing.AskForConfirmation ("Yritetäänkö jatkaa taiteviivoja muutoskohdissa", false);
            if (decision == Drawing.ConfirmationStatus.Cancel) return;

            bool extendLines = (decision == Drawing.ConfirmationStatus.Yes);

            using (Transaction t = doc.Database.TransactionManager.StartTransaction ()) {
                CrossSectionLine.DrawStringLinesFromCrossSectionLines (t, crossSectionLineIds, extendLines);
                t.Commit ();
            }
        }

        /// <summary>
        /// Removes unnecessary vertices from the selected cross-section polylines using a tolerance
        /// the user enters, which defaults to 0.005 m.
        /// </summary>
        [CommandMethod("MILEREXCrossSectionCleanup")] static public void CrossSectionCleanup () {

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var crossSectionLineIds = Drawing.SelectObjects ("Valitse siivottavat poikkileikkausviivat : ", "POLYLINE", CrossSectionLine.lineLayer);
            if (crossSectionLineIds == null) {
                Drawing.WriteLine ("Selection failed.");
                return;
            }

            var toleranceValue = Drawing.PromptForValue ("Anna turhien pisteiden poiston toleranssi m : ", 0.005);
            if (!toleranceValue.HasValue) {
                Drawing.WriteLine ("Virheellinen toleranssin arvo.");
                return;
            }

            Drawing.ConfirmationStatus decision = Drawing.AskForConfirmation ("Estetäänkö pintojen liitoskohtien siivous", false);
            if (decision == Drawing.ConfirmationStatus.Cancel) return;

            bool preventSurfaceJoinsCleanup = (decision == Drawing.ConfirmationStatus.Yes);
            using (Transaction t = doc.Database.TransactionManager.StartTransaction ()) {
                int numRemoved = 0, numLinesCleaned = 0;
                foreach (var ctlId in crossSectionLineIds) {
                    // Each CrossSectionLine is built with the same transaction t, so reading the
                    // line and removing its vertices both belong to the single commit below.
                    CrossSectionLine ctl = new CrossSectionLine (t, ctlId);
                    int removed = ctl.RemoveUnnecessaryVertices (t, toleranceValue.Value, preventSurfaceJoinsCleanup);
                    numRemoved += removed;
                    // A line counts as cleaned only when it lost at least one vertex. For example,
                    // removals of 3, 0 and 2 give numRemoved 5 and numLinesCleaned 2.
                    if (removed != 0)
                        ++numLinesCleaned;
                }
                Drawing.WriteLine ("Poistettu " + numRemoved + " taitepistettä " + numLinesCleaned + " viivasta.");
                t.Commit ();
            }
        }

        /// <summary>
        /// The order of steps is: export settings, target file, three optional selections, headers,
        /// optional duplicate removal, triangles, lines, plan features, then Save. A failed write
        /// returns before Save, so nothing is saved.
        /// </summary>
        [CommandMethod("MILEREXExportStrings")] static public void ExportStrings () {
            if (Application.DocumentManager.MdiActiveDocument == null) return;

            if (!Settings.EditExportOptions ())
                return;

            InfraModelFile inFile = new InfraModelFile (Settings.WriteNewFile);
            // Settings.WriteNewFile chooses whether the dialog title describes a file to write or
            // a file to use as the base.
            string action = Settings.WriteNewFile ? "Kirjoitettava" : "Pohjana käytettävä";
            if (!inFile.Load (action + " InfraModel-tiedosto"))
                return;

            var lines = new StringLines ();
            // A failed line selection does not stop the export, and the unselected StringLines
            // object is still passed to WriteLines.
            if (!lines.Select ("Valitse kirjoitettavat taiteviivat, <enter> = ei kirjoiteta taiteviivoja : "))
                Drawing.WriteLine ("Ei kirjoiteta taiteviivoja.");

            var surface = new Surface ();
            bool surfaceSelected = surface.Select ("Valitse kirjoitettavat kolmiot, <enter> = ei kirjoiteta kolmioita : ");
            if (!surfaceSelected)
                Drawing.WriteLine ("Ei kirjoiteta kolmioita.");

            // planFeatures stays null when neither setting is on. The null-conditional makes
            // null?.Count == 0 false, so no message is printed in that case.
            bool examinePlanFeatures = Settings.UseRoadway || Settings.UsePlanFeatures;
            System.Collections.Generic.List<PlanFeature> planFeatures = null;
            if (examinePlanFeatures)
                planFeatures = PlanFeature.Select ("Valitse kirjoitettavat väylävarusteet, <enter> = ei kirjoiteta väylävarusteita : ");
            if (planFeatures?.Count == 0)
                Drawing.WriteLine ("Ei kirjoiteta väylävarusteita.");

            inFile.WriteHeaders ();

            // FixDuplicates runs before WriteSurface, so duplicates it removes never reach the
            // file, and its return value is printed as the removed count.
            if (Settings.RemoveDuplicateTriangles)
                Drawing.WriteLine ("Poistettiin {0} duplikaattikolmiota.", surface.FixDuplicates ());

            if (!inFile.WriteSurface (surface)) {
                Drawing.WriteLine ("Kolmioiden kirjoitus ei onnistunut, lopetetaan.");
                return;
            }

            int numLines;
            // surfaceSelected tells WriteLines whether triangles were selected in this export.
            if (!inFile.WriteLines (lines, out numLines, surfaceSelected)) {
                Drawing.WriteLine ("Taiteviivojen kirjoitus ei onnistunut, lopetetaan");
                return;
            }

            int numPlanFeatures = 0;
            // WritePlanFeatures runs under the same condition that decided whether planFeatures
            // was assigned.
            if (examinePlanFeatures) {
                if (!inFile.WritePlanFeatures (planFeatures, out numPlanFeatures)) {
                    Drawing.WriteLine ("Väylävarusteiden kirjoitus ei onnistunut, lopetetaan.");
                    return;
                }
            }

            // Save is asked to remove duplicates only when no triangles were selected and the
            // setting is on. With the setting on and a surface selected, the value is false
            // because FixDuplicates already ran. With the setting on and no surface selected, it
            // is true.
            bool removeDup = !surfaceSelected && Settings.RemoveDuplicateTriangles;
            if (!inFile.Save (true, removeDup)) return;
            Drawing.WriteLine ("{0} taiteviivaa, {1} väylävarustetta, {2} kolmiota ja {3} pistettä kirjoitettu tiedostoon {4}.",
                               numLines, numPlanFeatures, surface.NumTriangles, surface.NumPoints, inFile.OutputFilePath);
        }

        /// <summary>
        /// Adds elements from one or more chosen XML files to a base InfraModel file and saves it
        /// only when something was added.
        /// </summary>
        [CommandMethod("MILEREXMergeFiles")] static public void MergeFiles () {
            if (Application.DocumentManager.MdiActiveDocument == null) return;

            InfraModelFile inFile = new InfraModelFile (false);
            string action = "Pohjana käytettävä";
            if (!inFile.Load (action + " InfraModel-tiedosto")) return;

            var ofd = new OpenFileDialog (
                            "Lisättävät tiedostot",
                            "",
                            "xml",
                            "MILEREXImportFiles",
                            OpenFileDialog.OpenFileDialogFlags.AllowMultiple
                                 | OpenFileDialog.OpenFileDialogFlags.DoNotTransferRemoteFiles);
            // ShowModal returns a nullable bool, and a null result is treated the same as a
            // cancelled dialog.
            bool res = ofd.ShowModal () ?? false;
            if (!res) {
                Drawing.WriteLine ("Tiedostoa ei valittu.");
                return;
            }

            int added = 0;
            foreach (var pathName in ofd.GetFilenames ()) {
                // added is passed by ref, so each AddFile call adds to one running total across
                // all chosen files.
                inFile.AddFile (pathName, ref added);
            }

            if (added != 0) {
                Drawing.WriteLine ("Kirjoitetaan tiedosto " + inFile.OutputFilePath);
                inFile.Save (true, false);
                Drawing.WriteLine ("Lisättiin tiedostoon " + added + " elementtiä.");
            }
            else
                Drawing.WriteLine ("Ei lisäyksiä, tiedostoa ei talletettu.");
        }

        /// <summary>
        /// Loads one InfraModel file and hands it to ExtractSurfacesToSeparateFiles. No Save call
        /// is made in this method.
        /// </summary>
        [CommandMethod("MILEREXSplitFiles")] static public void SplitFiles () {
            if (Application.DocumentManager.MdiActiveDocument == null) return;

            InfraModelFile inFile = new InfraModelFile (false);
            string title = "Valitse pilkottava InfraModel-tiedosto";
            if (!inFile.Load (title)) return;

            inFile.ExtractSurfacesToSeparateFiles ();
        }
    }
}
