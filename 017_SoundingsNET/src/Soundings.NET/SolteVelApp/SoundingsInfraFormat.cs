using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Cyvovo.Beldalio.SolteVel.Common;

namespace Cyvovo.Beldalio.SolteVel
{
	/// <summary>
	/// The choice of the infra transfer format and its soundings database (016 Soundings.SetSoundingsInfraFormat,
	/// whose class is left out of the build), joined to the built Soundings.
	/// </summary>
	public partial class Soundings
	{
		/// <summary>
		/// LISP implementation: (SetSoundingsInfraFormat '("1")), "1" = version 17, "2" = version 18.
		/// </summary>
		/// <remarks>
		/// The user and database of each version come from its settings file (17: SoundingsOptions.xml,
		/// 18: SoundingsOptions18.xml), else the database from the registry; the FormatAndDb dialog chooses.
		/// </remarks>
		/// <returns>The list (format user passwd datasource) of the chosen version, or nil.</returns>
		[LispFunction("SetSoundingsInfraFormat")]
		public object SetSoundingsInfraFormat(ResultBuffer rb) {
			// The first LISP argument must be a list. When its first element is "2", version 18 is
			// preselected in the dialog; any other value preselects version 17.
			ArrayList args = (ArrayList)vid.listToArrayList(rb)[0];
			string[] db17 = DatabaseSettings(NpSoDirectory.NpSOptionsFile, "17.20");
			string[] db18 = DatabaseSettings(Path.Combine(NpSoDirectory.UserNpSoDir, "SoundingsOptions18.xml"), "18.00");
			// Passwords are never read from the settings files. Both start empty and come only
			// from the dialog.
			FormatAndDb formatAndDb = new FormatAndDb((string)args[0] == "2", db18[0], string.Empty, db18[1], db17[0], string.Empty, db17[1]);
			if (formatAndDb.ShowDialog() != DialogResult.OK) {
				// Cancelling the dialog returns nil to LISP.
				return new TypedValue((int)LispDataType.Nil);
			}
			ResultBuffer rb2 = new ResultBuffer();
			// The result is a list of four texts in the order format, user, password, datasource,
			// taken from the chosen version.
			rb2.Add(new TypedValue((int)LispDataType.ListBegin));
			rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.version2 ? "2" : "1"));
			rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.version2 ? formatAndDb.user18 : formatAndDb.user17));
			rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.version2 ? formatAndDb.passwd18 : formatAndDb.passwd17));
			rb2.Add(new TypedValue((int)LispDataType.Text, formatAndDb.version2 ? formatAndDb.datasource18 : formatAndDb.datasource17));
			rb2.Add(new TypedValue((int)LispDataType.ListEnd));
			return rb2;
		}

		/// <summary>
		/// User and datasource of table Database in a settings file; the datasource from the registry of the version
		/// when the file has none.
		/// </summary>
		private static string[] DatabaseSettings(string optionsFile, string version) {
			// A missing file or a missing Database table leaves both entries empty.
			string[] ret = new string[] { string.Empty, string.Empty };
			if (File.Exists(optionsFile)) {
				DataSet ds = new DataSet();
				ds.ReadXml(optionsFile);
				// Only the first row of the Database table is used.
				if (ds.Tables.Contains("Database") && ds.Tables["Database"].Rows.Count > 0) {
					DataRow row = ds.Tables["Database"].Rows[0];
					ret[0] = row["User"].ToString();
					ret[1] = row["Datasource"].ToString();
				}
			}
			// An empty Datasource in the file counts as missing, so the registry of the given
			// version is read instead.
			if (ret[1] == string.Empty) {
				ret[1] = WindowsOperation.GetRegistryValue("SOFTWARE\\CyvoVo\\Beldalio\\" + version + "\\FinnishValuePack", "DbConnectString", string.Empty, RegistryHive.LocalMachine);
			}
			return ret;
		}
	}
}
