/*
 * Validates and normalizes a line-based transfer file that is read whole into memory. A fixed
 * sequence of passes each rereads the current text line by line and collapses its whitespace. Each
 * pass then either keeps a line, possibly rewritten, or reports it to the dropped-line handler.
 * Six passes use a keep-or-drop check per line; the last runs a small state machine that tracks
 * whether a point opened by an XY or YX row is still open. Field formats are given as short type
 * strings that HasFieldProperTypes interprets, and the result comes back with metering rows
 * re-indented.
 */
namespace Cyvovo.Beldalio.SolteVel.Common
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.IO;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;

	public partial class TransferFileChecker
	{
		/// <summary>
		/// A state of the context pass: it handles one line and returns the state that handles the
		/// next line.
		/// </summary>
		public delegate TransferFileChecker.DelegateDelegate DelegateDelegate(string s);
		/// <summary>
		/// Returns whether the line is kept; the ref parameter lets a check replace the text that
		/// is written out.
		/// </summary>
		public delegate bool BoolDelegate(ref string s);

		public delegate void CheckProgressStepEventHandler();
		private CheckProgressStepEventHandler checkProgressStepHandler;

		public event CheckProgressStepEventHandler CheckProgressStepEvent
		{
			add { this.checkProgressStepHandler = (CheckProgressStepEventHandler)Delegate.Combine(this.checkProgressStepHandler, value);}
			remove { this.checkProgressStepHandler = (CheckProgressStepEventHandler)Delegate.Remove(this.checkProgressStepHandler, value);}
		}

		/// <summary>
		/// CheckEverything calls this eight times per run: once before the first pass and once
		/// after each of the seven passes.
		/// </summary>
		private void UpdateProgress()
		{
			if (this.checkProgressStepHandler != null)
			{
				checkProgressStepHandler.Invoke();
			}
		}

		/// <summary>
		/// Collects every rejected or corrected line through AddLine; it is cleared at the start of
		/// each CheckEverything.
		/// </summary>
		private TransferFileDroppedLineHandler drop = new TransferFileDroppedLineHandler();
		/// <summary>
		/// Invariant format, so every number written back uses a dot as the decimal separator
		/// regardless of the machine culture.
		/// </summary>
		private NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
		private StringMap lbTypes;
		private string drillingType;
		/// <summary>
		/// Working text; each pass replaces it with its own output, so later passes see earlier
		/// rewrites.
		/// </summary>
		private StringBuilder current;
		/// <summary>
		/// Output buffer of the context pass, copied into current when that pass ends.
		/// </summary>
		private StringBuilder contextTemp;
		/// <summary>
		/// Reader shared between CheckGeneral(DelegateDelegate) and ParseGeneralRecurse, so
		/// CheckGeneral must set it before the loop runs.
		/// </summary>
		private StringReader r;
		private FileInfo fi;
		private string IdStart;
		/// <summary>
		/// Substituted for dates that are missing or malformed in D fields; see MissingDate.
		/// </summary>
		private DateTime missingDate;
		/// <summary>
		/// Next running number for generated point ids; it grows with each generated id and is
		/// never reset on this instance.
		/// </summary>
		private int IdNumber;

		/// <summary>
		/// When the file does not exist, the constructor returns before current is set, so the
		/// checks need a file that existed at construction time.
		/// </summary>
		public TransferFileChecker(SoundingTypeSelector sts, FileInfo fi, string IdStart, int IdNumber, DateTime missingDate, bool autoSecondaryId)
		{
			if (!fi.Exists)
				return;

			this.fi = fi;
			this.current = new StringBuilder();
			// The whole file is read at once with the system default encoding.
			StreamReader re = new StreamReader(fi.FullName, Encoding.Default);
			StringWriter w = new StringWriter(current);
			w.Write(re.ReadToEnd());
			re.Close();
			this.IdStart = IdStart;
			this.IdNumber = IdNumber;
			this.missingDate = missingDate;
			SetInfraTransfer(sts, autoSecondaryId);
		}

		/// <summary>
		/// The passes must run in this order; each one relies on the rewrites and drops made by the
		/// earlier passes.
		/// </summary>
		public string CheckEverything()
		{
			// The same handler object is returned by GetDropped, so results from an earlier run
			// are lost here.
			drop.Clear();
			UpdateProgress();
			CheckHeaders();
			UpdateProgress();
			CheckDrillingTypes();
			UpdateProgress();
			// Runs before the field count check: a bare "-1" becomes "-1 MS" here, which lets it
			// meet the exactly-two-fields rule for -1 rows.
			CheckEndTypes();
			UpdateProgress();
			CheckLbTypes();
			UpdateProgress();
			// Over-long text is joined with underscores here, so the format pass sees the expected
			// number of fields.
			CheckFieldCounts();
			UpdateProgress();
			CheckFieldTypes();
			UpdateProgress();
			// Runs last, once every remaining line has a known code and valid fields.
			CheckContext();
			UpdateProgress();

			return GetCopy();
		}

		public TransferFileDroppedLineHandler GetDropped()
		{
			return this.drop;
		}

		public void CheckHeaders()
		{
			this.CheckGeneral(new BoolDelegate(this.MatchesToPossibleHeaders));
		}

		public void CheckDrillingTypes()
		{
			this.CheckGeneral(new BoolDelegate(this.MatchesToPossibleDrillingTypes));
		}

		public void CheckEndTypes()
		{
			this.CheckGeneral(new BoolDelegate(this.MatchesToPossibleEndTypes));
		}

		public void CheckLbTypes()
		{
			this.CheckGeneral(new BoolDelegate(this.MatchesToPossibleLbTypes));
		}

		public void CheckFieldCounts()
		{
			this.CheckGeneral(new BoolDelegate(this.HasProperFieldCounts));
		}

		public void CheckFieldTypes()
		{
			this.CheckGeneral(new BoolDelegate(this.HasProperFieldTypes));
		}

		public void CheckContext()
		{
			// Starts the state machine in the main context state.
			this.CheckGeneral(new TransferFileChecker.DelegateDelegate(this.HasProperContextMain));
			// Context output uses "\n" line endings, while the other passes write with WriteLine.
			current = new StringBuilder(this.contextTemp.ToString());
			fileLines = null; // lines added (-1 MS): a new check counts the checked text's own lines
		}

		public string GetCopy()
		{
			// Does not change current, so it can be called repeatedly.
			return RestoreSpacesToMeterings(this.current.ToString());
		}

		/// <summary>
		/// Whitespace is collapsed before the check runs, so checks can split on single separators.
		/// </summary>
		public void CheckGeneral(TransferFileChecker.BoolDelegate d)
		{
			StringReader r = new StringReader(current.ToString());
			StringWriter w = new StringWriter(new StringBuilder());
			string line;
			int n = 0;
			List<int> kept = new List<int>();
			while ((line = r.ReadLine()) != null)
			{
				lineN = FileLine(n++);
				line = RemoveMultipleWhitespaces(line);
				// The check may rewrite line; the rewritten text is what gets written out.
				bool correct = d.Invoke(ref line);
				if (correct)
				{
					w.WriteLine(line);
					// Records the lineN value of each surviving line so that the list matches the
					// lines of the new current one-to-one.
					kept.Add(lineN.Value);
				}
			}
			current = w.GetStringBuilder();
			// Replaced only after the whole pass, because FileLine is consulted while the pass is
			// still reading.
			fileLines = kept;
		}

		public void CheckGeneral(TransferFileChecker.DelegateDelegate dd)
		{
			// The reader is stored in a field, not a local, and ParseGeneralRecurse reads from it.
			this.r = new StringReader(current.ToString());
			this.contextTemp = new StringBuilder();
			ParseGeneralRecurse(dd);
		}

		/// <summary>
		/// Iterates rather than recurses: each state returns the next state, which is carried from
		/// line to line until the reader is exhausted.
		/// </summary>
		public void ParseGeneralRecurse(DelegateDelegate dd)
		{
			string line;
			DelegateDelegate curDelegate = dd;
			int n = 0;
			while ((line = r.ReadLine()) != null)
			{
				lineN = FileLine(n++);
				line = RemoveMultipleWhitespaces(line);
				curDelegate = curDelegate.Invoke(line);
			}
		}

		private bool MatchesToPossibleHeaders(ref string line)
		{
			// Lines of zero or one character cannot hold a two-character code.
			if (line.Length < 2)
			{
				drop.AddLine(line, "Otsikkokenttä on liian lyhyt", "Otsikot");
				return false;
			}

			// Split(null) splits on any whitespace character.
			string[] split = line.Split(null);
			string first = split[0];

			// HU rows become HM rows; for example "HU note" becomes "HM  note", and the next pass
			// collapses the double space to "HM note". A bare "HU" falls through and is dropped.
			if (first == "HU" && line.Length >= 3)
			{
				line = "HM " + line.Substring(2);
				return true;
			}
			if (IsInfraHeader(first, split)) return true;

			if (first == "TY") return true;
			if (first == "PK") return true;
			if (first == "TT") return true;
			if (first == "LA") return true;
			if (first == "XY") return true;
			if (first == "LN") return true;
			if (first == "-1") return true;
			if (first == "GR") return true;
			if (first == "GL") return true;
			if (first == "AL") return true;
			if (first == "HM") return true;
			if (first == "TX") return true;
			if (first == "FO") return true;
			if (first == "VH") return true;
			if (first == "KK") return true;
			if (first == "RK") return true;
			if (first == "LB") return true;
			if (first == "YX") return true;
			// Any first field that parses as a number marks a metering row.
			if (IsNumeric(first)) return true; // Meterings

			drop.AddLine(line, "Ensimmäinen kenttä ei ole kelvollinen", "Otsikot");
			return false;
		}

		private bool MatchesToPossibleDrillingTypes(ref string line)
		{
			// Only lines starting with TT are judged here; all others pass unchanged.
			if (!line.StartsWith("TT"))
				return true;

			// For example "TT PA" (five characters) passes this test, while "TT P" is dropped.
			if (line.Length < 5)
			{
				drop.AddLine(line, "Rivi on liian lyhyt eikä voi sisältää oikeaa tutkimustapaa", "Tutkimustavat");
				return false;
			}

			string[] split = line.Split(null);
			// Catches lines such as "TTXYZ" that are long enough but carry no second field.
			if (split.Length < 2)
			{
				drop.AddLine(line, "Tutkimustapa puuttuu", "Tutkimustavat");
				return false;
			}

			return true;
		}

		private bool MatchesToPossibleEndTypes(ref string line)
		{
			// Only a bare "-1" or a line starting with "-1 " is an end row; all others pass
			// unchanged.
			if (line.Trim() != "-1" && !line.StartsWith("-1 "))
				return true;

			// End rows are never dropped; short or unknown ones are rewritten to "-1 MS". For
			// example "-1 K" (four characters) becomes "-1 MS".
			if (line.Length < 5)
			{
				line = "-1 MS";
				return true;
			}

			string[] split = line.Split(null);
			if (split.Length < 2)
			{
				line = "-1 MS";
				return true;
			}

			string sail = split[1];
			// The version-specific list is tried first, then the fixed codes below.
			if (TransferFileDataLink.GetEndTypeList(infraMap.CurrentInfraVersion).Contains(sail)) return true;
			if (sail == "TM") return true;
			if (sail == "KI") return true;
			if (sail == "KL") return true;
			if (sail == "KA") return true;
			if (sail == "KK") return true;
			if (sail == "MS") return true;
			if (sail == "KN") return true;

			line = "-1 MS";
			return true;
		}

		private bool MatchesToPossibleLbTypes(ref string line)
		{
			// Only LB lines are judged here; the second field must be one of the allowed types in
			// lbTypes.
			if (!line.StartsWith("LB"))
				return true;

			string[] split = line.Split(null);
			if (split.Length < 2)
			{
				drop.AddLine(line, "Laboratoriotieto puuttuu", "Laboratoriotiedot");
				return false;
			}

			string lbType = split[1];
			if (this.lbTypes.Contains(lbType))
				return true;
			drop.AddLine(line, "Laboratoriotieto ei ole sallittu", "Laboratoriotiedot");
			return false;
		}

		private bool HasProperFieldCounts(ref string line)
		{
			string[] split = line.Split(null);
			if (split.Length < 1)
			{
				drop.AddLine(line, "Liian lyhyt rivi", "Kenttien lukumäärä");
				return false;
			}

			string start = split[0];
			// Version-specific counts take priority over the fixed table below.
			if (HasInfraFieldCount(ref line, start)) return true;
			// Counts include the code itself: TY accepts two or three fields, and extra fields are
			// joined into the third field when combine is true.
			if (start == "TY" && this.HasFieldCount(ref line, 2, 3, true)) return true;
			if (start == "PK" && this.HasFieldCount(ref line, 3, 5, true)) return true;
			if (start == "TT" && this.HasFieldCount(ref line, 2, 4, true)) return true;
			if (start == "LA" && this.HasFieldCount(ref line, 2, 3, true)) return true;
			if (start == "XY" && this.HasFieldCount(ref line, 4, 6, true)) return true;
			if (start == "LN" && this.HasFieldCount(ref line, 2, 4, false)) return true;
			if (start == "-1" && this.HasFieldCount(ref line, 2, 2, false)) return true;
			if (start == "GR" && this.HasFieldCount(ref line, 2, 4, true)) return true;
			if (start == "GL" && this.HasFieldCount(ref line, 2, 2, true)) return true;
			if (start == "AL" && this.HasFieldCount(ref line, 2, 3, true)) return true;
			if (start == "HM" && this.HasFieldCount(ref line, 2, 2, true)) return true;
			if (start == "TX" && this.HasMinFieldCount(ref line, 2)) return true;
			if (start == "FO" && this.HasFieldCount(ref line, 2, 4, true)) return true;
			if (start == "VH" && this.HasMinFieldCount(ref line, 1)) return true;
			if (start == "KK" && this.HasFieldCount(ref line, 2, 4, false)) return true;
			if (start == "RK" && this.HasFieldCount(ref line, 3, 3, false)) return true;
			if (start == "LB" && this.HasFieldCount(ref line, 3, 4, true)) return true;
			if (start == "YX" && this.HasFieldCount(ref line, 4, 6, true)) return true;
			// Metering rows may have one to seven fields, counting the leading number.
			if (IsNumeric(start) && this.HasFieldCount(ref line, 1, 7, true)) return true;

			drop.AddLine(line, "Väärä määrä kenttiä", "Kenttien lukumäärä");
			return false;
		}

		private bool HasProperFieldTypes(ref string line)
		{
			string[] split = line.Split(null);
			if (split.Length < 1)
			{
				drop.AddLine(line, "Liian lyhyt rivi", "Kenttien muodot");
				return false;
			}

			string start = split[0];
			// Each code maps to a type string for the fields after the code; see
			// HasFieldProperTypes for the letters.
			if (HasInfraFieldTypes(ref line, start)) return true;

			if (start == "TY" && this.HasFieldProperTypes(ref line, "C8 t30"))
				return true;
			if (start == "PK" && this.HasFieldProperTypes(ref line, "i C4 t t"))
				return true;
			if (start == "TT" && this.HasFieldProperTypes(ref line, "C2 i t"))
				return true;
			if (start == "LA" && this.HasFieldProperTypes(ref line, "i t"))
				return true;
			if (start == "XY" && this.HasFieldProperTypes(ref line, "f f f D X"))
				return true;
			if (start == "LN" && this.HasFieldProperTypes(ref line, "T f f"))
				return true;
			if (start == "-1" && this.HasFieldProperTypes(ref line, "C2"))
				return true;
			if (start == "GR" && this.HasFieldProperTypes(ref line, "t t t"))
				return true;
			if (start == "GL" && this.HasFieldProperTypes(ref line, "t"))
				return true;
			if (start == "AL" && this.HasFieldProperTypes(ref line, "F3 t2"))
				return true;
			if (start == "HM" && this.HasFieldProperTypes(ref line, "t20"))
				return true;
			if (start == "TX" && this.HasFieldProperTypes(ref line, "t"))
				return true;
			if (start == "FO" && this.HasFieldProperTypes(ref line, "t t t"))
				return true;
			if (start == "VH" && this.HasFieldProperTypes(ref line, ""))
				return true;
			if (start == "KK" && this.HasFieldProperTypes(ref line, "F2 F2 i"))
				return true;
			if (start == "RK" && this.HasFieldProperTypes(ref line, "F5 F1"))
				return true;
			if (start == "LB")
			{
				// Rows from LB D1 to LB D9 share a format whose second field is an uppercase code
				// of at most two characters.
				if (line.StartsWith("LB D1") || line.StartsWith("LB D2") || line.StartsWith("LB D3") || line.StartsWith("LB D4") || line.StartsWith("LB D5") || line.StartsWith("LB D6") || line.StartsWith("LB D7") || line.StartsWith("LB D8") || line.StartsWith("LB D9"))
				{
					if (this.HasFieldProperTypes(ref line, "C2 t8 t8"))
						return true;
				}
				else
				{
					// An RO value given as a word is rewritten to 1 or 0 before any format check.
					if (line.StartsWith("LB RO") && split.Length == 3)
					{
						if (split[2].ToUpper() == "ROUTIVA")
						{
							line = "LB RO 1";
							return true;
						}
						if (split[2].ToUpper() == "ROUTIMATON")
						{
							line = "LB RO 0";
							return true;
						}
						if (this.HasFieldProperTypes(ref line, "T T1"))
							return true;
					}
					// Other LB rows, and RO rows not matched above, need a required text, a
					// required real number and optional text.
					if (this.HasFieldProperTypes(ref line, "T F t"))
						return true;
				}
			}
			if (start == "YX" && this.HasFieldProperTypes(ref line, "f f f D X"))
				return true;
			// Metering rows have no code field, so the first type applies to the leading number
			// itself.
			if (IsNumeric(start) && HasFieldProperTypes(ref line, "F t t t t t t", true))
				return true;

			drop.AddLine(line, "Kenttien tieto on väärän muotoista", "Kenttien muodot");
			return false;
		}

		/// <summary>
		/// Only checks the lower bound; longer lines pass unchanged.
		/// </summary>
		private bool HasMinFieldCount(ref string line, int fc)
		{
			string[] split = line.Split(null);
			if (split.Length >= fc)
				return true;
			return false;
		}

		/// <summary>
		/// fcMin and fcMax count every field, including the code; lines below the minimum always
		/// fail.
		/// </summary>
		private bool HasFieldCount(ref string line, int fcMin, int fcMax, bool combine)
		{
			string[] split = line.Split(null);
			if (split.Length >= fcMin && split.Length <= fcMax)
				return true;
			else if (split.Length > fcMax)
			{
				if (combine)
				{
					int t = 0;
					// For example "TY ABC some long name" with a maximum of 3: t = 3 + 4 + 5 − 1 =
					// 11. The first 11 characters "TY ABC some" stay, and the rest " long name"
					// becomes "_long_name", giving "TY ABC some_long_name".
					for (int i = 0; i < fcMax; i++)
					{
						t += split[i].Length + 1;
					}
					t -= 1;
					string rem = line.Substring(t);
					line = line.Substring(0, t) + rem.Replace(' ', '_');
					return true;
				}
			}

			return false;
		}

		private bool HasFieldProperTypes(ref string line, string types)
		{
			return HasFieldProperTypes(ref line, types, false);
		}

		/// <summary>
		/// Letters: t/c are optional text (c uppercased), T/C are required text, and a number
		/// suffix cuts to that length. i/I are integers and f/F are reals; lowercase means a bad
		/// value becomes "-", uppercase means the line is rejected. D is a date and X is a point
		/// id. metering = true means the line has no code field.
		/// </summary>
		private bool HasFieldProperTypes(ref string line, string types, bool metering)
		{
			string[] st = types.Split(null);
			string[] sl = line.Split(null);
			string lin = "";
			// Non-metering lines copy the code field unchanged into the output before typing
			// starts at the second field.
			if (!metering)
			{
				if (sl.Length >= 1)
					lin += sl[0] + " ";
				else
				{
					drop.AddLine(line, "Väärän muotoista tietoa:   " + types, "Kenttien muodot");
					return false;
				}
			}

			// Surplus fields get extra "t" types so they pass through as free text. For example
			// "TX hello world" with "t" becomes "t t t t".
			if (sl.Length > st.Length + 1)
			{
				for (int i = 0; i < sl.Length; i++)
				{
					types += " t";
				}
				st = RemoveMultipleWhitespaces(types).Split(null);
			}
			// Missing fields are padded with "-" only when the type string has D or X. For example
			// "XY 1.0 2.0 3.0" with "f f f D X" gains " - -", so the date and id get defaults.
			if (sl.Length < st.Length + 1)
			{
				if (types.IndexOf("D") > 0 || types.IndexOf("X") > 0)
				{
					for (int i = sl.Length; i < st.Length + 1; i++)
					{
						line += " -";
					}
					sl = RemoveMultipleWhitespaces(line).Split(null);
				}
			}
			int si = 0;
			int li = metering ? 0 : 1;

			// Runs until either fields or types run out. With fewer fields and no D or X present,
			// the trailing types are not applied.
			for (; li < sl.Length && si < st.Length; si++, li++)
			{
				string l = sl[li];
				if (st[si] == "t")
				{
					if (l != "")
						lin += l;
					else
						lin += "-";
				}
				if (st[si] == "c")
				{
					if (l != "")
						lin += l.ToUpper();
					else
						lin += "-";
				}
				if (st[si] == "T")
				{
					if (l != "")
						lin += l;
					else
						return false;
				}
				if (st[si] == "C")
				{
					if (l != "")
						lin += l.ToUpper();
					else
						return false;
				}

				// tN cuts optional text to N characters; for example "abcdef" under t4 gives
				// "abcd".
				if (st[si].StartsWith("t") && st[si] != "t")
				{
					int cou = Convert.ToInt32(st[si].Substring(1));
					if (l == "")
						lin += "-";
					if (l.Length <= cou)
						lin += l;
					else
						lin += l.Substring(0, cou);
				}
				if (st[si].StartsWith("c") && st[si] != "c")
				{
					int cou = Convert.ToInt32(st[si].Substring(1));
					if (l == "")
						lin += "-";
					if (l.Length <= cou)
						lin += l.ToUpper();
					else
						lin += l.Substring(0, cou).ToUpper();
				}
				if (st[si].StartsWith("T") && st[si] != "T")
				{
					int cou = Convert.ToInt32(st[si].Substring(1));
					if (l == "")
					{
						drop.AddLine(line, "Väärän muotoista tietoa. Odotettiin muotoa Pakollinen teksti:   " + types, "Kenttien muodot");
						return false;
					}
					if (l.Length <= cou)
						lin += l;
					else
						lin += l.Substring(0, cou);
				}
				if (st[si].StartsWith("C") && st[si] != "C")
				{
					int cou = Convert.ToInt32(st[si].Substring(1));
					if (l == "")
					{
						drop.AddLine(line, "Väärän muotoista tietoa. Odotettiin muotoa Pakollinen iso teksti:   " + types, "Kenttien muodot");
						return false;
					}
					if (l.Length <= cou)
						lin += l.ToUpper();
					else
						lin += l.Substring(0, cou).ToUpper();
				}

				// Convert.ToInt32 rejects "-" and decimals such as "12.5". Both become "-", but
				// only the decimal gets a drop note.
				if (st[si] == "i")
				{
					try
					{
						int x = Convert.ToInt32(l);
						lin += x.ToString();
					}
					catch
					{
						if (l != "-")
							drop.AddLine(line, "Korjattiin riviä: " + line + "   Arvoa '" + l + "' ei voitu muuttaa kokonaisluvuksi, joten se korvattiin arvolla '-'", "Kenttien muodot");
						lin += "-";
					}
				}
				// The parsed value is converted to an integer, and its text is cut to N
				// characters; for example 12345 under i4 gives "1234".
				if (st[si].StartsWith("i") && st[si] != "i")
				{
					int ch = Convert.ToInt32(st[si].Substring(1));
					try
					{
						int x = Convert.ToInt32(NpConverter.StringToDouble(l, true));
						if (x.ToString().Length <= ch)
							lin += x.ToString();
						else
							lin += x.ToString().Substring(0, ch);
					}
					catch
					{
						if (l != "-")
							drop.AddLine(line, "Korjattiin riviä: " + line + "   Arvoa '" + l + "' ei voitu muuttaa kokonaisluvuksi, joten se korvattiin arvolla '-'", "Kenttien muodot");
						lin += "-";
					}
				}

				if (st[si] == "I")
				{
					try
					{
						int x = Convert.ToInt32(l);
						lin += x.ToString().Substring(0);
					}
					catch
					{
						drop.AddLine(line, "Väärän muotoista tietoa. Odotettiin muotoa Pakollinen kokonaisluku:   " + types, "Kenttien muodot");
						return false;
					}
				}
				if (st[si].StartsWith("I") && st[si] != "I")
				{
					int ch = Convert.ToInt32(st[si].Substring(1));
					try
					{
						int x = Convert.ToInt32(l);
						if (x.ToString().Length <= ch)
							lin += x.ToString();
						else
							lin += x.ToString().Substring(0, ch);
					}
					catch
					{
						drop.AddLine(line, "Väärän muotoista tietoa. Odotettiin muotoa Pakollinen kokonaisluku:   " + types, "Kenttien muodot");
						return false;
					}
				}

				// Keeps the number of decimals written in the input: "1.500" stays "1.500" and "7"
				// becomes "7.00".
				if (st[si] == "f")
				{
					try
					{
						double x = NpConverter.StringToDouble(l, true);
						lin += x.ToString("F" + GetPrecision(l).ToString(), nfi);
					}
					catch
					{
						if (l != "-")
							drop.AddLine(line, "Korjattiin riviä: " + line + "   Arvoa '" + l + "' ei voitu muuttaa reaaliluvuksi, joten se korvattiin arvolla '-'", "Kenttien muodot");
						lin += "-";
					}
				}
				// fN always writes N decimals; for example "1.5" under f3 gives "1.500".
				if (st[si].StartsWith("f") && st[si] != "f")
				{
					int ch = Convert.ToInt32(st[si].Substring(1));
					try
					{
						double x = NpConverter.StringToDouble(l, true);
						lin += x.ToString("F" + ch.ToString(), nfi);
					}
					catch
					{
						if (l != "-")
							drop.AddLine(line, "Korjattiin riviä: " + line + "   Arvoa '" + l + "' ei voitu muuttaa reaaliluvuksi, joten se korvattiin arvolla '-'", "Kenttien muodot");
						lin += "-";
					}
				}

				// F and FN behave like f and fN but reject the line instead of writing "-".
				if (st[si] == "F")
				{
					try
					{
						double x = NpConverter.StringToDouble(l, true);
						lin += x.ToString("F" + GetPrecision(l).ToString(), nfi);
					}
					catch
					{
						drop.AddLine(line, "Väärän muotoista tietoa. Odotettiin muotoa Pakollinen reaaliluku:   " + types, "Kenttien muodot");
						return false;
					}
				}
				// F!N additionally rejects a value of zero; without the "!", N is read from the
				// first character on.
				if (st[si].StartsWith("F") && st[si] != "F")
				{
					int ch = 2;
					if (st[si].StartsWith("F!"))
						ch = Convert.ToInt32(st[si].Substring(2));
					else
						ch = Convert.ToInt32(st[si].Substring(1));
					try
					{
						double x = NpConverter.StringToDouble(l, true);
						if (st[si].StartsWith("F!"))
						{
							if (Math.Abs(x) < double.Epsilon)
							{
								drop.AddLine(line, "Väärän muotoista tietoa. Arvo oli 0.0. Odotettiin muotoa Pakollinen reaaliluku joka ei ole 0.0:   " + types, "Kenttien muodot");
								return false;
							}
						}
						lin += x.ToString("F" + ch.ToString(), nfi);
					}
					catch
					{
						drop.AddLine(line, "Väärän muotoista tietoa. Odotettiin muotoa Pakollinen reaaliluku joka ei ole 0.0:   " + types, "Kenttien muodot");
						return false;
					}
				}

				// Only digits are kept. Fewer than six digits or exactly seven digits give
				// MissingDate. Six digits are read as ddMMyy with yy below 30 in the 2000s, so
				// "010295" becomes "01021995". Eight digits are kept as they are.
				if (st[si] == "D")
				{
					Regex r = new Regex("[0-9]");
					string l2 = Common.RemoveEverythingButMatching(l, r);
					if (l2.Length < 6)
						l2 = MissingDate;
					if (l2.Length == 6)
					{
						int century = Convert.ToInt32(l2.Substring(4, 2));
						if (century < 30)
							century += 2000;
						else
							century += 1900;
						string centuryString = century.ToString();
						if (l2.Length <= 4)
							lin += l2;
						else
							lin += l2.Substring(0, 4);
						lin += centuryString;
					}
					if (l2.Length == 7)
						l2 = MissingDate;
					if (l2.Length == 8)
						lin += l2;
				}
				// Keeps letters including the Nordic ones, digits, "-", "_" and "$". Inside the
				// brackets "|" is literal, so it is kept too.
				if (st[si] == "X")
				{
					Regex r = new Regex(@"[-|0-9|a-z|A-Z|" + Regex.Escape("$") + "|_|ä|Ä|ö|Ö|å|Å]");
					string l2 = Common.RemoveEverythingButMatching(l, r);
					// An empty or "-" id is replaced, taking SecondaryPointId first and otherwise
					// IdStart plus IdNumber, for example "P7" then "P8" with IdStart "P" and
					// IdNumber 7.
					if (l2 == null || l2 == "-" || l2 == "")
					{
						l2 = SecondaryPointId(null) ?? IdStart + IdNumber.ToString();
						IdNumber += 1;
						l2 = Common.RemoveEverythingButMatching(l2, r);
					}
					else SecondaryPointId(l2);
					// Ids are cut to eight characters.
					if (l2.Length <= 8)
						lin += l2;
					else
						lin += l2.Substring(0, 8);
				}
				lin += " ";
			}
			// Removes the trailing separator and any doubled spaces left by empty contributions.
			lin = RemoveMultipleWhitespaces(lin);
			if (lin != line)
			{
				line = lin;
			}
			return true;
		}

		/// <summary>
		/// Main context: no point is open. TT sets the current drilling type, and XY/YX opens a
		/// point only if a drilling type is already known.
		/// </summary>
		private DelegateDelegate HasProperContextMain(string line)
		{
			if (line.StartsWith("TT"))
			{
				contextTemp.Append(line + "\n");
				// TT lines reached here have at least two fields, because the drilling-type pass
				// dropped shorter ones.
				drillingType = line.Split(null)[1];
				return this.HasProperContextMain;
			}
			else if (line.StartsWith("XY") || line.StartsWith("YX"))
			{
				if (drillingType == null)
				{
					drop.AddLine(line, "Tutkimustapa puuttuu, tutkimusta ei voida lukea", "Konteksti");
					return this.HasProperContextMain;
				}
				contextTemp.Append(line + "\n");
				return this.HasProperContextXyOpen;
			}
			else if (line.StartsWith("TY")
				|| line.StartsWith("PK")
				|| line.StartsWith("LA")
				|| line.StartsWith("GR")
				|| line.StartsWith("GL")
				|| line.StartsWith("KK")
				|| line.StartsWith("LN")
				|| line.StartsWith("FO") || IsInfraVersion2Row(line))
			{
				// Header-like rows are kept and leave the state unchanged.
				contextTemp.Append(line + "\n");
				return this.HasProperContextMain;
			}

			// Anything else, including metering and -1 rows outside an open point, is dropped and
			// the state stays main.
			drop.AddLine(line, "Odotettiin pääkontekstin rivejä: TT XY YX TY PK LA GR GL KK tai LN", "Konteksti");
			return this.HasProperContextMain;
		}

		/// <summary>
		/// Point-open context. A new TY, PK, TT, XY or YX row closes the open point by inserting
		/// "-1 MS" before it, and an explicit -1 row closes it directly.
		/// </summary>
		private DelegateDelegate HasProperContextXyOpen(string line)
		{
			if (line.StartsWith("TY") || line.StartsWith("PK"))
			{
				contextTemp.Append("-1 MS\n");
				contextTemp.Append(line + "\n");
				return this.HasProperContextMain;
			}
			else if (line.StartsWith("TT"))
			{
				contextTemp.Append("-1 MS\n");
				contextTemp.Append(line + "\n");
				drillingType = line.Split(null)[1];
				return this.HasProperContextMain;
			}
			else if (line.StartsWith("XY") || line.StartsWith("YX"))
			{
				contextTemp.Append("-1 MS\n");
				contextTemp.Append(line + "\n");
				return this.HasProperContextXyOpen;
			}
			else if (line.StartsWith("-1 ") || line.Trim() == "-1")
			{
				// Closing a point clears the drilling type, so a new TT row is needed before the
				// next XY or YX is accepted.
				drillingType = null;
				contextTemp.Append(line + "\n");
				return this.HasProperContextMain;
			}
			else if (line.StartsWith("LN"))
			{
				contextTemp.Append(line + "\n");
				return this.HasProperContextXyOpen;
			}
			else if (line.StartsWith("LB") || line.StartsWith("RK") || line.StartsWith("-") || IsNumeric(line.Split(new char[0])[0]) || line.StartsWith("AL") || line.StartsWith("HM") || line.StartsWith("TX") || line.StartsWith("VH"))
			{
				// Rows that fail their format are left out of the output, and the point stays
				// open.
				if (HasProperDrillingFieldTypes(ref line))
					contextTemp.Append(line + "\n");
				return this.HasProperContextXyOpen;
			}
			else if (line.StartsWith("KK") || IsInfraVersion2Row(line))
			{
				// KK and version-2 rows are kept without format checks.
				contextTemp.Append(line + "\n");
				return this.HasProperContextXyOpen;
			}

			drop.AddLine(line, "Odotettiin XY-kontekstin rivejä: TY PK TT XY YX -1 LN LB RK - Numeric AL HM TX tai VH", "Konteksti");
			return this.HasProperContextXyOpen;
		}

		/// <summary>
		/// The formats for metering rows depend on the current drilling type; the version-specific
		/// formats take priority for numeric rows.
		/// </summary>
		private bool HasProperDrillingFieldTypes(ref string line)
		{
			string draw = drillingType;
			string first = line.Split(null)[0];
			if (IsNumeric(first) && HasInfraMeteringTypes(ref line, draw)) return true;

			if (first == "LB" && this.HasFieldProperTypes(ref line, "t t t"))
				return true;
			if (first == "RK" && this.HasFieldProperTypes(ref line, "f5 f1"))
				return true;
			if (first == "AL" && this.HasFieldProperTypes(ref line, "f t"))
				return true;
			if (first == "HM" && this.HasFieldProperTypes(ref line, "t"))
				return true;
			if (first == "TX" && this.HasFieldProperTypes(ref line, "t"))
				return true;
			if (first == "VH" && this.HasFieldProperTypes(ref line, "t"))
				return true;

			// For example, with PA the row "1.5 120 35" has its first field required with two
			// decimals, followed by two integers of at most four digits and optional text.
			if (draw == "PA" && this.HasFieldProperTypes(ref line, "F2 i4 i4 t12", true))
				return true;
			if (draw == "PI" && this.HasFieldProperTypes(ref line, "F2 t12", true))
				return true;
			if (draw == "LY" && this.HasFieldProperTypes(ref line, "F2 i4 i4 t12", true))
				return true;
			if (draw == "SI" && this.HasFieldProperTypes(ref line, "F2 f2 f2 f2 f2", true))
				return true;
			if (draw == "HE" && this.HasFieldProperTypes(ref line, "F2 i4 t12", true))
				return true;
			if (draw == "PT" && this.HasFieldProperTypes(ref line, "F2 t12", true))
				return true;
			if (draw == "TR" && this.HasFieldProperTypes(ref line, "F2 t12", true))
				return true;
			if (draw == "PR" && this.HasFieldProperTypes(ref line, "F2 i5 i5 t12", true))
				return true;
			if (draw == "CP" && this.HasFieldProperTypes(ref line, "F2 i5 i5 f2 t12", true))
				return true;
			if (draw == "CU" && this.HasFieldProperTypes(ref line, "F2 i5 i5 f2 i5 t12", true))
				return true;
			if (draw == "HP" && this.HasFieldProperTypes(ref line, "F2 f1 f1 C1 t12", true))
				return true;
			if (draw == "PO" && this.HasFieldProperTypes(ref line, "F2 i4 t12", true))
				return true;
			if (draw == "PU" && this.HasFieldProperTypes(ref line, "F2 i4 t12", true))
				return true;
			if (draw == "VP" && this.HasFieldProperTypes(ref line, "F2 D f3 f3 f3 t", true))
				return true;
			if (draw == "VO" && this.HasFieldProperTypes(ref line, "F2 D f3 f3 f3 t", true))
				return true;
			if (draw == "KN" && this.HasFieldProperTypes(ref line, "f t t f f i t", true))
				return true;
			if (draw == "NO" && this.HasFieldProperTypes(ref line, "F2 t F2 t12", true))
				return true;
			if (draw == "NE" && this.HasFieldProperTypes(ref line, "F2 t F2 t12", true))
				return true;
			if (draw == "KK" && this.HasFieldProperTypes(ref line, "F2 t F2 t12", true))
				return true;
			// An unknown drilling type, or a row that fails its format, is rejected.
			return false;
		}

		/// <summary>
		/// Trims the line, then repeatedly turns each pair of spaces and/or tabs into one space
		/// until no pair is left. A single tab between fields stays.
		/// </summary>
		public static string RemoveMultipleWhitespaces(string line)
		{
			line = line.Trim();

			while (line.IndexOf("  ") >= 0
				|| line.IndexOf("\t\t") >= 0
				|| line.IndexOf(" \t") >= 0
				|| line.IndexOf("\t ") >= 0)
			{
				line = line.Replace("  ", " ");
				line = line.Replace("\t\t", " ");
				line = line.Replace(" \t", " ");
				line = line.Replace("\t ", " ");
			}

			return line;
		}

		public static bool IsNumeric(object Expression)
		{
			bool flag;
			double num;
			// NumberStyles.Any with invariant rules also accepts group commas, so "1,5" counts as
			// numeric. Null becomes "" and is not numeric.
			flag = double.TryParse(Convert.ToString(Expression), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out num);
			return flag;
		}

		/// <summary>
		/// Counts the characters after the separator, and the dot wins when both a comma and a dot
		/// appear; with no separator the result is 2.
		/// </summary>
		private static int GetPrecision(string num)
		{
			int precision = 2;
			if (num.Contains(","))
				precision = num.Substring(num.IndexOf(",")).Length - 1;
			if (num.Contains("."))
				precision = num.Substring(num.IndexOf(".")).Length - 1;
			return precision;
		}

		/// <summary>
		/// For example "1,5" becomes "1.5"; non-numeric text is returned unchanged.
		/// </summary>
		public static string ConvertNumbersToDotDecimalSeparator(string s)
		{
			if (IsNumeric(s))
			{
				s = s.Replace(",", ".");
			}
			return s;
		}

		/// <summary>
		/// Both separators become the current culture's separator; for example under a comma
		/// culture "1.5" becomes "1,5".
		/// </summary>
		public static string ConvertNumbersToRegionalDecimalSeparator(string s)
		{
			string sep;
			sep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			if (IsNumeric(s))
			{
				s = s.Replace(".", sep);
				s = s.Replace(",", sep);
			}
			return s;
		}

		/// <summary>
		/// Works through array covariance: the object[] overload writes the results into the same
		/// array, so the cast back succeeds and the input is modified in place.
		/// </summary>
		public static string[] ConvertNumbersToRegionalDecimalSeparator(string[] array)
		{
			object[] ret = ConvertNumbersToRegionalDecimalSeparator((object[])array);
			return (string[])ret;
		}

		public static object[] ConvertNumbersToRegionalDecimalSeparator(object[] array)
		{
			object[] ret = array;
			for (int i = 0; i < ret.Length; i++)
			{
				if (ret[i] is string)
				{
					string s = (string)ret[i];
					ret[i] = ConvertNumbersToRegionalDecimalSeparator(s);
				}
			}
			return ret;
		}

		/// <summary>
		/// Splits on "\n" and whitespace, converts each field, and joins fields with single spaces.
		/// Every line, including the last, ends with "\n", so "1,5 a\n2,0" becomes "1.5 a\n2.0\n".
		/// </summary>
		public static string ConvertNumbersToDotDecimalSeparator(string array, bool HasFields)
		{
			if (!HasFields)
				return ConvertNumbersToDotDecimalSeparator(array);
			string[] lines;
			lines = array.Split('\n');
			string ret = "";
			foreach (string line in lines)
			{
				string[] fields;
				fields = line.Split(null);
				foreach (string field in fields)
				{
					ret += ConvertNumbersToDotDecimalSeparator(field) + " ";
				}
				string r = ret;
				ret = r.TrimEnd(new char[] { ' ' });
				ret += "\n";
			}
			return ret;
		}

		/// <summary>
		/// Indents metering rows by four spaces. "-1 " rows are excluded because "-1" itself parses
		/// as numeric.
		/// </summary>
		public static string RestoreSpacesToMeterings(string s)
		{
			StringBuilder sb = new StringBuilder();
			string[] lines;
			lines = s.Split('\n');
			foreach (string line in lines)
			{
				if (IsNumeric((line.Split(null)[0])) && !line.StartsWith("-1 "))
				{
					sb.AppendFormat("    {0}\n", line);
				}
				else
				{
					sb.AppendFormat("{0}\n", line);
				}
			}
			// Drops the newline appended after the last piece, so "a\nb\n" returns as "a\nb\n"
			// with its own trailing newline kept.
			sb.Remove(sb.Length - 1, 1);
			return sb.ToString();
		}

		/// <summary>
		/// Always eight digits in ddMMyyyy order, so it matches the eight-digit case of the D
		/// field.
		/// </summary>
		private string MissingDate
		{
			get
			{
				return this.missingDate.ToString("ddMMyyyy");
			}
		}
	}
}
