/*
 * Static helpers that let the export forms pick files through dialogs into text boxes, fill in a
 * default log file name, copy and display the log a run wrote, and set or reset a layer mapping
 * file kept in the registry. The TextBox overloads wrap the out-parameter dialog methods, and the
 * AndSetLogFile variants then derive a log name from the chosen path. The mapping file methods
 * form a chain: a button's MappingFileTag picks either a registry delete or a file dialog, and the
 * label is refreshed afterwards in both cases. Buttons are marked busy by changing their text
 * colour.
 */
using Garnotro.Base.Drawing.Extensions;
using System;
using System.IO;
using System.Windows.Forms;
using Cyvovo.Beldalio.OracleToGarnotro;

namespace Cyvovo.Beldalio.KuntaGml
{
    public static class CommonHelper
    {
        /// <summary>
        /// The text box is changed only when the dialog succeeds; on cancel its earlier text stays.
        /// </summary>
        public static bool GetFileNameWithOpenFileDialog(TextBox tb, string filter)
        {
            string fn = "";
            var res = GetFileNameWithOpenFileDialog(out fn, filter);
            if (res)
            {
                tb.Text = fn;
            }
            return res;
        }

        public static bool GetFileNameWithSaveFileDialog(TextBox tb, string filter)
        {
            string fn = "";
            var res = GetFileNameWithSaveFileDialog(out fn, filter);
            if (res)
            {
                tb.Text = fn;
            }
            return res;
        }

        /// <summary>
        /// An OK with an empty FileName counts as a cancel, so true always comes with a non-empty
        /// name and false with "".
        /// </summary>
        public static bool GetFileNameWithOpenFileDialog(out string fileName, string filter)
        {
            OpenFileDialog d = new OpenFileDialog();
            d.Filter = filter;
            if (d.ShowDialog() == DialogResult.OK)
            {
                if (d.FileName != "")
                {
                    fileName = d.FileName;
                    return true;
                }
            }
            fileName = "";
            return false;
        }

        public static bool GetFileNameWithSaveFileDialog(out string fileName, string filter)
        {
            SaveFileDialog d = new SaveFileDialog();
            d.Filter = filter;
            if (d.ShowDialog() == DialogResult.OK)
            {
                if (d.FileName != "")
                {
                    fileName = d.FileName;
                    return true;
                }
            }
            fileName = "";
            return false;
        }

        /// <summary>
        /// The dialog runs first so tb.Text holds the new name when the log name is derived;
        /// SetLogFileTextBox still runs after a cancel, using whatever text tb already had.
        /// </summary>
        public static bool GetFileNameWithOpenFileDialogAndSetLogFile(TextBox tb, string filter, TextBox logFile, string inOrOut)
        {
            bool res = CommonHelper.GetFileNameWithOpenFileDialog(tb, filter);
            CommonHelper.SetLogFileTextBox(tb.Text, logFile, inOrOut);
            return res;
        }

        public static bool GetFileNameWithSaveFileDialogAndSetLogFile(TextBox tb, string filter, TextBox logFile, string inOrOut)
        {
            bool res = CommonHelper.GetFileNameWithSaveFileDialog(tb, filter);
            CommonHelper.SetLogFileTextBox(tb.Text, logFile, inOrOut);
            return res;
        }
        

        /// <summary>
        /// Fills logFile only while it is empty, so a log name the user already chose is kept.
        /// Example with inOrOut ".out": "C:\data\map.xml" gives "C:\data\map.out.log", while
        /// "map.gml" keeps its ending and gives "map.gml.out.log". The ".xml" check is
        /// case-sensitive, so "map.XML" is not trimmed either.
        /// </summary>
        public static bool SetLogFileTextBox(string xmlFileName, TextBox logFile, string inOrOut)
        {
            if (logFile.Text == "")
            {
                string oldEnding = ".xml";
                string newEnding = inOrOut + ".log";
                string fn = xmlFileName;
                if (fn.EndsWith(oldEnding)) fn = fn.Substring(0, fn.Length - oldEnding.Length);
                fn += newEnding;
                logFile.Text = fn;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overwrites any existing target. Returns false when either name is empty, the log does
        /// not exist or the copy throws.
        /// </summary>
        public static bool CopyLogFile(string target, Logger logger)
        {
            var logFile = logger.GetLogFileName();
            if (logFile != "" && target != "" &&
                File.Exists(logFile))
            {
                try
                {
                    File.Copy(logFile, target, true);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends the lines to the list box's existing items without clearing them first; if
        /// reading throws, an error line is added instead.
        /// </summary>
        public static bool ShowLogFileInListBox(ListBox lb, Logger logger)
        {
            var logFile = logger.GetLogFileName();
            if (File.Exists(logFile))
            {
                try
                {
                    string line = "";
                    StreamReader sr = new StreamReader(logFile);
                    while ((line = sr.ReadLine()) != null)
                    {
                        lb.Items.Add(line);
                    }
                }
                catch
                {
                    lb.Items.Add("Lokitiedoston näyttäminen epäonnistui");
                    return false;
                }
            }
            return false;
        }

        public static void CheckValidity(string filename, Logger logger)
        {
            SchemaValidator sv = new SchemaValidator(logger);
            sv.CheckValidity(filename);
        }

        /// <summary>
        /// The grey text colour is the busy flag: a second click on an already grey button returns
        /// false, so the caller can stop. DoEvents lets the colour change be painted before the
        /// long work starts.
        /// </summary>
        public static bool Disable(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                if (((Button)sender).ForeColor == System.Drawing.SystemColors.GrayText)
                    return false;
                else
                {
                    ((Button)sender).ForeColor = System.Drawing.SystemColors.GrayText;
                    System.Windows.Forms.Application.DoEvents();
                    return true;
                }
            }
            else return false;
        }

        /// <summary>
        /// Restores the colour Disable checks, so the button can be run again.
        /// </summary>
        public static void ReEnable(object sender, EventArgs e)
        {
            if (sender is Button)
                ((Button)sender).ForeColor = System.Drawing.SystemColors.WindowText;
        }

        public static void SetCustomMappingFile(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button b = sender as Button;
                if (b.Tag is MappingFileTag)
                {
                    MappingFileTag mft = b.Tag as MappingFileTag;
                    SetCustomMappingFile(mft);
                }
            }
        }

        /// <summary>
        /// The label is refreshed after both branches, so it shows the file that is in effect after
        /// the registry delete or the dialog.
        /// </summary>
        public static void SetCustomMappingFile(MappingFileTag tag)
        {
            if (tag.SetType == MappingFileTag.SetTypeValue.Default)
                Config.DeleteRegistyKey(tag.RegistryPath, tag.RegistryKey);
            else
                SetCustomMappingFileShowDialog(tag);
            SetCustomMappingFileLabelText(tag);
        }

        /// <summary>
        /// A cancelled dialog leaves the registry value as it was.
        /// </summary>
        public static void SetCustomMappingFileShowDialog(MappingFileTag tag)
        {
            string fn = "";
            bool res = CommonHelper.GetFileNameWithOpenFileDialog(out fn, "XML -tiedostot|*.xml");
            if (res)
                Config.SetRegistryValue(tag.RegistryPath, tag.RegistryKey, fn);
        }

        /// <summary>
        /// GetLayerMappingFile returns the full path and reports whether it is a custom one; the
        /// label shows only the file name, prefixed with "Oletus: " when not custom, and the
        /// tooltip shows the full path.
        /// </summary>
        public static void SetCustomMappingFileLabelText(MappingFileTag tag)
        {
            string layerMappingFile = "";
            bool isCustom = false;
            layerMappingFile = PathHandler.GetLayerMappingFile(tag.MapOrAp, out isCustom);
            
            string txt = System.IO.Path.GetFileName(layerMappingFile);
            if (!isCustom)
                txt = "Oletus: " + txt;
            tag.Label.Text = txt;
            tag.ToolTip.SetToolTip(tag.Label, layerMappingFile);
        }

        public static int GetSrId(string tableName, OracleLink ol)
        {
            // Single quotes in the table name are doubled for the SQL literal, so A'B becomes
            // 'A''B'; a null name becomes an empty string.
            string sql = "select srid from user_sdo_geom_metadata where table_name = '" + (tableName ?? "").Replace("'", "''") + "'";
            string res = ol.SelectSingleValue(sql);
            // A result that Convert.ToInt32 cannot turn into a number gives -1.
            try
            {
                return Convert.ToInt32(res);
            }
            catch
            {
                return -1;
            }
        }
    }
}
