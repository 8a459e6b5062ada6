/*
 * Provides AutoCAD commands that sign in to the regulation, plan and map databases, fetch
 * regulation settings into a local menu file, show them as a tree menu palette, publish or save
 * plan and map data, and run KuntaGML export and import. One instance holds one regulation
 * database, one plan database and one map database for all of its commands. Sign-in details, plan
 * type and flags that one command sets therefore remain for later commands run on the same
 * instance. Most commands call Logon, then the database operation, then Logoff. Sign-in fields are
 * copied between the plan and regulation databases so one side can start from the other's user,
 * database and token.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using VNTM = EVROTRO.TreeMenu;
using App = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AreaPlanningCommands
{
    public class AreaPlanningDrawCommands
    {
        /// <summary>
        /// Shared regulation source whose PlanType each regulation command sets before Logon or
        /// WriteRegulationsFile; its sign-in fields are synced with planDb in several commands.
        /// </summary>
        private AreaPlanningRegulations.RegulationDatabase regDb;
        /// <summary>
        /// Shared plan database; its logonOk flag and user and database names are compared with
        /// regDb to decide how the next logon is done.
        /// </summary>
        private AreaPlanningDatabase.PlanDatabase planDb;
        private AreaPlanningDatabase.MapDatabase mapDb;

        /// <summary>
        /// Creates the three database objects once; every command on this instance then works on
        /// these same objects.
        /// </summary>
        public AreaPlanningDrawCommands()
        {
            this.regDb = new AreaPlanningRegulations.RegulationDatabase();
            this.planDb = new AreaPlanningDatabase.PlanDatabase();
            this.mapDb = new AreaPlanningDatabase.MapDatabase();
        }

        [CommandMethod("MILEREXApGetRegulationsToTreemenu")]
        public void GetRegulationsToTreemenu()
        {
            // PlanType is set before Logon and WriteRegulationsFile so both run against the area
            // plan setting rather than one left from a general plan command.
            regDb.PlanType = AreaPlanningRegulations.RegulationDatabase.PlanTypes.AreaPlan;

            // When planDb is already signed in, its user, password, database, auth token and token
            // expiry are handed to regDb, so regDb's Logon starts from the same sign-in.
            if (planDb.logonOk)
            {
                regDb.userName = planDb.userName;
                regDb.passWord = planDb.passWord;
                regDb.databaseName = planDb.databaseName;
                regDb.authToken = planDb.authToken;
                regDb.authValidUntil = planDb.authValidUntil;
            }

            // A false result ends the command with no message.
            if (!regDb.Logon(true))
                return;

            // A failed write only shows a message; the Logoff below still runs.
            if (!regDb.WriteRegulationsFile())
            {
                System.Windows.Forms.MessageBox.Show("Asemakaavaääräysasetusten haku epäonnistui.",
                                                     "Tietokantavirhe");
            }
            regDb.Logoff();

            // Copies regDb's final sign-in back to planDb, so a later plan command starts from the
            // values used here; this runs whether or not the values came from planDb above.
            planDb.userName = regDb.userName;
            planDb.passWord = regDb.passWord;
            planDb.databaseName = regDb.databaseName;
            planDb.authToken = regDb.authToken;
            planDb.authValidUntil = regDb.authValidUntil;
        }

        [CommandMethod("MILEREXGpGetRegulationsToTreemenu")]
        public void GpGetRegulationsToTreemenu()
        {
            // Unlike the area plan variant, nothing is exchanged with planDb, so regDb signs in
            // with whatever fields it kept from earlier commands.
            regDb.PlanType = AreaPlanningRegulations.RegulationDatabase.PlanTypes.GeneralPlan;

            if (!regDb.Logon(true))
                return;

            if (!regDb.WriteRegulationsFile())
            {
                System.Windows.Forms.MessageBox.Show("Yleiskaavaääräysasetusten haku epäonnistui.",
                                                     "Tietokantavirhe");
            }
            regDb.Logoff();
        }

        [CommandMethod("MILEREXApShowRegulationList")]
        public void ApShowRegulationList()
        {
            regDb.PlanType = AreaPlanningRegulations.RegulationDatabase.PlanTypes.AreaPlan;
            ShowRegulationList();
        }

        [CommandMethod("MILEREXGpShowRegulationList")]
        public void GpShowRegulationList()
        {
            regDb.PlanType = AreaPlanningRegulations.RegulationDatabase.PlanTypes.GeneralPlan;
            ShowRegulationList();
        }

        /// <summary>
        /// Binds a new RegulationMenu to the shared regDb, reads the menu tree from regDb's file
        /// and shows it in the palette; a null tree means the read already reported its failure, so
        /// no palette is shown.
        /// </summary>
        public void ShowRegulationList()
        {
            var regList = new RegulationMenu();
            regList.regDb = regDb;

            try
            {
                VNTM.TreeMenu tvMenu = regList.ReadListFromFile();
                if (tvMenu != null)
                    VNTM.TreeMenuPalette.ShowTreeMenu(tvMenu, regList);
            }
            catch (System.Exception ex)
            {
                // Any exception from reading or showing is reported with its full text instead of
                // escaping into AutoCAD.
                System.Windows.Forms.MessageBox.Show(ex.ToString(), "Virhe");
            }
        }

        [CommandMethod("MILEREXApEditAreaPlanInfo")]
        public void ApEditAreaPlanInfo()
        {
            // Both edit commands pass false first; only the second argument differs, and it is
            // true for the general plan command.
            planDb.EditPlanInfo(false, false);
        }

        [CommandMethod("MILEREXGpEditAreaPlanInfo")]
        public void GpEditAreaPlanInfo()
        {
            planDb.EditPlanInfo(false, true);
        }
        [CommandMethod("MILEREXApPublishPlan")]
        public void ApPublishPlan()
        {
            if (!planDb.Logon(true))
                return;

            // isVidPlan lives on the shared planDb, so every publish command sets it itself rather
            // than relying on the value left by an earlier command.
            planDb.isVidPlan = false;

            if (!planDb.PublishPlanDesign(false))
            {
                System.Windows.Forms.MessageBox.Show("Kaavaa ei talletettu.",
                                             "Kaavan julkaisu");
                 return;
            }
            planDb.Logoff();
        }

        [CommandMethod("MILEREXApPublishVidPlan")]
        public void ApPublishVidPlan()
        {
            if (!planDb.Logon(true))
                return;

            planDb.isVidPlan = true;

            if (!planDb.PublishPlanDesign(false))
            {
                System.Windows.Forms.MessageBox.Show("Kaavaa ei talletettu.",
                                             "Kaavan julkaisu");
                return;
            }

            // Reset after a successful publish so later users of planDb see false.
            planDb.isVidPlan = false;
            planDb.Logoff();
        }

        /// <summary>
        /// The dash-prefixed name is the command-line variant; it calls Logon(false) and
        /// PublishPlanDesign(true), where the dialog variant above passes true to Logon and false
        /// to the publish.
        /// </summary>
        [CommandMethod("-MILEREXApPublishVidPlan")]
        public void ApPublishVidPlanCmdLine()
        {
            string userName = "";
            string passWord = "";
            string databaseName = "";

            // An existing connection is reused as is; only when none exists are the local values
            // written to planDb before Logon.
            if (!planDb.IsConnected())
            {
                planDb.userName = userName;
                planDb.passWord = passWord;
                planDb.databaseName = databaseName;

                if (!planDb.Logon(false))
                    return;

                userName = planDb.userName;
                passWord = planDb.passWord;
                databaseName = planDb.databaseName;
            }

            planDb.isVidPlan = true;

            if (!planDb.PublishPlanDesign(true))
            {
                System.Windows.Forms.MessageBox.Show("Kaavaa ei talletettu.",
                                             "Kaavan julkaisu");
                return;
            }

            planDb.isVidPlan = false;
            planDb.Logoff();
        }

        [CommandMethod("MILEREXApPublishMap")]
        public void ApPublishMap()
        {
            if (!mapDb.Logon(true))
                return;

            // The interactive map publish passes this prompt text for selecting map objects; the
            // command-line variant passes null.
            if (!mapDb.PublishMap("\nValitse karttakohteet : "))
            {
                System.Windows.Forms.MessageBox.Show("Karttaa ei talletettu.",
                                             "Kartan julkaisu");
                return;
            }
            mapDb.Logoff();
        }

        [CommandMethod("-MILEREXApPublishMap")]
        public void ApPublishMapCmdLine()
        {
            string userName = "mappub";
            string passWord = "<password>";
            
            // Local sign-in values are applied only when mapDb is not already connected.
            if (!mapDb.IsConnected())
            {
                mapDb.userName = userName;
                mapDb.passWord = passWord;

                if (!mapDb.Logon(false))
                    return;

                userName = mapDb.userName;
                passWord = mapDb.passWord;
            }

            if (!mapDb.PublishMap(null))
            {
                // Failure is written to the command line rather than shown in a dialog.
                PromptMessage("\nKarttaa ei talletettu.");
                return;
            }

            mapDb.Logoff();
        }

        [CommandMethod("MILEREXApUpdateGeometry")]
        public void ApUpdateGeometry()
        {
            string userName = "";
            string passWord = "";

            // Signs in through Logon(true) only when mapDb has no connection; otherwise the
            // current one is used for the geometry update.
            if (!mapDb.IsConnected())
            {
                mapDb.userName = userName;
                mapDb.passWord = passWord;

                if (!mapDb.Logon(true))
                    return;

                userName = mapDb.userName;
                passWord = mapDb.passWord;
            }

            if (!mapDb.UpdateGeometryColumn())
            {
                PromptMessage("\nGeometriaa ei päivitetty.");
                return;
            }

            mapDb.Logoff();
        }

        [CommandMethod("MILEREXApPublishPlanInfo")]
        public void ApPublishPlanInfo()
        {
            if (!planDb.Logon(true))
                return;

            // Both object ids are passed as ObjectId.Null with false as the third argument.
            if (!planDb.PublishPlanInfo(ObjectId.Null, ObjectId.Null, false))
            {
                System.Windows.Forms.MessageBox.Show("Kaavan yleistietoja ei talletettu.",
                                             "Yleistietojen talletus");
                return;
            }
            planDb.Logoff();
        }

        [CommandMethod("MILEREXApPublishPlanAreas")]
        public void ApPublishPlanAreas()
        {
            if (!planDb.Logon(true))
                return;

            if (!planDb.PublishPlanAreas())
            {
                System.Windows.Forms.MessageBox.Show("Kaavaa-alueita ei talletettu.",
                                             "Kaava-alueiden julkaisu");
                return;
            }
            planDb.Logoff();

        }

        [CommandMethod("MILEREXApPublishPlanLegend")]
        public void ApPublishPlanLegend()
        {
            // Fixed sign-in values overwrite whatever planDb held, so this command replaces any
            // earlier sign-in and leaves these values in the shared fields other commands read.
            planDb.userName = "appub";
            planDb.passWord = "<password>";
            planDb.databaseName = "devorac";

            if (!planDb.Logon(false))
                return;

            if (!planDb.PublishPlanLegend())
            {
                System.Windows.Forms.MessageBox.Show("Kaavan selitysosaa ei talletettu.",
                                             "Selitysosan talletus");
                return;
            }
            planDb.Logoff();
        }

        [CommandMethod("MILEREXApSavePlanDesign")]
        public void ApSavePlanDesign()
        {
            // Highlighting is cleared before any logon dialog or save work begins.
            planDb.Unhighlight();

            // Logon(true) is forced when planDb is not signed in or when regDb's user or database
            // differ from planDb's; for example, regDb left signed in as another user by a general
            // plan fetch makes needsMacroLogon true even when planDb.logonOk is true.
            bool needsMacroLogon = !planDb.logonOk;

            if (regDb.userName != planDb.userName ||
                regDb.databaseName != planDb.databaseName)
            {
                needsMacroLogon = true;
            }

            if (!planDb.Logon(needsMacroLogon))
                return;

            // Before saving, the area plan regulations are refetched with planDb's user, password,
            // database and language, so regDb matches the sign-in just made.
            regDb.PlanType = AreaPlanningRegulations.RegulationDatabase.PlanTypes.AreaPlan;

            // Update regulations
            regDb.userName = planDb.userName;
            regDb.passWord = planDb.passWord;
            regDb.databaseName = planDb.databaseName;
            regDb.userLanguage = planDb.userLanguage;

            // A failed regulation logon or write does not stop the save; the message tells the
            // user the settings fetched earlier are used, and the plan is still saved.
            if (!regDb.Logon(false) ||
                !regDb.WriteRegulationsFile())
            {
                System.Windows.Forms.MessageBox.Show("Kaavaääräysasetusten tietokantahaku ei onnistunut. " +
                                                     "Käytetään aiemmin haettuja",
                                                     "Tietokantavirhe");
            }
            // Logoff runs whether or not the Logon in the condition above succeeded.
            regDb.Logoff();

            if (!planDb.SavePlanDesign())
            {
                System.Windows.Forms.MessageBox.Show("Kaavasuunnitelmaa ei talletettu tietokantaan.",
                                             "Suunnitelman talletus");
                return;
            }
            planDb.Logoff();
        }

        [CommandMethod("MILEREXApSaveRegulationFile")]
        public void ApSaveRegulationFile()
        {
            // SaveFile and LoadFile work on regDb's local settings without a Logon.
            if (!regDb.SaveFile())
            {
                System.Windows.Forms.MessageBox.Show("Määräysasetuksia ei talletettu.",
                                                     "Asetusten talletus");
                return;
            }
            PromptMessage("Tiedosto talletettu.");
        }

        [CommandMethod("MILEREXApLoadRegulationFile")]
        public void ApLoadRegulationFile()
        {
            if (!regDb.LoadFile())
            {
                System.Windows.Forms.MessageBox.Show("Määräysasetuksia ei ladattu.",
                                                     "Asetusten haku");
                return;
            }
            PromptMessage("Tiedosto otettu käyttöön.");
        }

        [CommandMethod("MILEREXApManagePublishedPlans")]
        public void ApManagePublishedPlans()
        {
            if (!planDb.Logon(true))
                return;

            // The second constructor argument is true here for published plans and false in
            // ApManageSavedPlans.
            AreaPlanningDatabase.PublishedPlanDialog dlg =
                new AreaPlanningDatabase.PublishedPlanDialog(planDb, true);

            dlg.ShowDialog();

            planDb.Logoff();
        }

        [CommandMethod("MILEREXApManageSavedPlans")]
        public void ApManageSavedPlans()
        {
            planDb.Unhighlight();

            bool needsMacroLogon = !planDb.logonOk;

            if (regDb.userName != planDb.userName ||
                regDb.databaseName != planDb.databaseName)
            {
                needsMacroLogon = true;
            }

            if (!planDb.Logon(needsMacroLogon))
                return;

            AreaPlanningDatabase.PublishedPlanDialog dlg =
                new AreaPlanningDatabase.PublishedPlanDialog(planDb, false);

            // The saved plan list is loaded before the dialog opens; if loading fails, the dialog
            // is not shown.
            if (!dlg.UpdatePlanList())
                return;

            dlg.ShowDialog();

            planDb.Logoff();
        }

        [CommandMethod("MILEREXApManagePublishedMaps")]
        public void ApManagePublishedMaps()
        {
            if (!mapDb.Logon(true))
                return;

            AreaPlanningDatabase.PublishedMapDialog dlg =
                new AreaPlanningDatabase.PublishedMapDialog();

            // The dialog receives mapDb through its db field before ShowDialog, so it works on the
            // connection opened above.
            dlg.db = mapDb;
            dlg.ShowDialog();

            mapDb.Logoff();
        }

        [CommandMethod("MILEREXAreaPlanKuntaGmlExport")]
        public void ApKuntaGmlExport()
        {
        }

        [CommandMethod("MILEREXAreaPlanKuntaGmlImport")]
        public void ApKuntaGmlImport()
        {
        }

        [CommandMethod("MILEREXGeneralPlanKuntaGmlExport")]
        public void GpKuntaGmlExport()
        {
            AreaPlanningKuntaGml.Exporter exporter;

            // PlanType is set to GeneralPlan before the exporter is built; the batch variant below
            // leaves PlanType as earlier commands set it.
            regDb.PlanType = AreaPlanningRegulations.RegulationDatabase.PlanTypes.GeneralPlan;
            
            exporter = new AreaPlanningKuntaGml.Exporter(true);

            if (!exporter.Export(true))
            {
                System.Windows.Forms.MessageBox.Show("KuntaGML-tiedoston kirjoitus ei onnistunut.",
                                                     "Virhe");            
            }
        }

        [CommandMethod("-MILEREXGeneralPlanKuntaGmlExport")]
        public void GpKuntaGmlExportBatch()
        {
            AreaPlanningKuntaGml.Exporter exporter;
           
            exporter = new AreaPlanningKuntaGml.Exporter(true);

            if (!exporter.Export(true))
            {
                PromptMessage("\nKuntaGML-tiedoston kirjoitus ei onnistunut.");
            }
            else
                PromptMessage("\nTiedosto kirjoitettu.");
        }

        [CommandMethod("MILEREXGeneralPlanKuntaGmlImport")]
        public void GpKuntaGmlImport()
        {
            AreaPlanningKuntaGml.Importer importer;

            importer = new AreaPlanningKuntaGml.Importer(true);

            if (!importer.Import())
            {
                System.Windows.Forms.MessageBox.Show("KuntaGML-tiedoston luku ei onnistunut.",
                                                     "Virhe");
            }
        }

        [CommandMethod("VNNPAPTEST")]
        public void Test()
        {
            regDb.userName = "";
            regDb.passWord = "";
            regDb.databaseName = "https://regulations.example";

            bool isOk = regDb.Logon(true);

            // bool.ToString gives "True" or "False", so a successful logon writes "isOk = True".
            PromptMessage("\nisOk = " + isOk.ToString() + "\n");
        }

        /// <summary>
        /// Writes to the command line of the active document and does nothing when none is active;
        /// a newline is always prepended, so a message that already starts with \n, such as "\nX",
        /// is written as "\n\nX".
        /// </summary>
        private void PromptMessage(string msg)
        {
            if (null == App.DocumentManager.MdiActiveDocument)
            {
                return;
            }

            App.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + msg);
        }
    }
}
