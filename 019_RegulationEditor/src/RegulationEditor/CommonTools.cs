/*
 * Loads regulation data from Oracle into Regulation lists for the editor's tree views, formats
 * tree node labels and description text, and checks user-entered fields before saving.
 * WriteRegulationsTree reads a view row by row and merges consecutive rows with the same code into
 * one Regulation, then fills the subclass and main-class lookup dictionaries.
 * WriteGeneralRegulationsTree builds the same kind of list for one library from typed dataset
 * adapters. Both store the loaded count and load time in static fields, which RegulationsCount and
 * DataTime expose. The many Get* wrappers each build a fresh table adapter bound to the caller's
 * connection and run one query, while CreateNode and FindSelectedNode build and locate TreeNodes
 * whose Tag holds a Regulation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Data.OracleClient;
using System.Data;
using System.Windows.Forms;

namespace RegulationEditor
{
    /// <summary>
    /// Instance state (the database helper and the lookup dictionaries) belongs to each CommonTools
    /// object, while connection settings and load statistics are static and shared by every
    /// instance.
    /// </summary>
    public class CommonTools
    {
        /// <summary>
        /// Supplies UserLanguage; CreateNode shows the Finnish text only when it equals "FIN" and
        /// the Swedish text otherwise.
        /// </summary>
        private RegulationEditorDatabase rdb;
        /// <summary>
        /// Starts false and is only read by CheckDesignmode.
        /// </summary>
        private static bool designMode = false;
        /// <summary>
        /// Built lazily by the NumFmt getter; because it is public, any code that assigns a
        /// non-null value replaces the format ParseDouble uses.
        /// </summary>
        public static NumberFormatInfo numFmt = null;
        /// <summary>
        /// Filled by WriteRegulationsTree from NPAPREGCLASSSUB: subclass description to subclass id
        /// as text, plus the "0" to empty entry that ReadDictionary seeds; null if that query
        /// failed.
        /// </summary>
        public Dictionary<string, string> subclassIdsByDesc;
        /// <summary>
        /// Reverse of subclassIdsByDesc, built by swapping each pair, so the seeded entry becomes
        /// empty description to "0"; Add throws if two descriptions share one id. It keeps its
        /// previous value when the forward query fails.
        /// </summary>
        public Dictionary<string, string> subclassDescsById;
        /// <summary>
        /// Subclass id as text to main class description from NPAPREGCLASSES_V; through the seeded
        /// "0" key, regulations whose SUBCLASSID was NULL (turned into "0" by WriteRegulationsTree)
        /// map to an empty description.
        /// </summary>
        public Dictionary<string, string> mainclassDescsBySubclassId;
        public OracleConnection oConnection;

        ArrayList arrmaar = new ArrayList();
        ArrayList arrkayt = new ArrayList();

        /// <summary>
        /// Stamped with DateTime.Now at the end of a tree load and read through DataTime.
        /// </summary>
        public static DateTime dataTime;
        /// <summary>
        /// Number of regulations from the most recent load, written by both tree loaders.
        /// </summary>
        public static int regulationsCount;
        public static string tietoKanta;
        public static string tietoKantaVersio;

        /// <summary>
        /// Connection settings are static, so every CommonTools instance and every caller sees the
        /// same values.
        /// </summary>
        public static string connString;
        public static string passWord;
        public static string TietoKanta
        {
            get { return tietoKanta; }
            set { tietoKanta = value; }
        }

        public static string ConnString
        {
            get { return connString; }
            set { connString = value; }
        }

        public static string PassWord
        {
            get { return passWord; }
            set { passWord = value; }
        }
        public static string TietoKantaVersio
        {
            get { return tietoKantaVersio; }
            set { tietoKantaVersio = value; }
        }
        /// <summary>
        /// There is no setter; the tree loaders update the value through the regulationsCount
        /// field.
        /// </summary>
        public static int RegulationsCount
        {
            get { return regulationsCount; }
        }
        public static DateTime DataTime
        {
            get { return dataTime; }
        }
        /// <summary>
        /// Each instance gets its own RegulationEditorDatabase, which supplies UserLanguage to
        /// CreateNode.
        /// </summary>
        public CommonTools()
        {
            rdb = new RegulationEditorDatabase();
        }

        /// <summary>
        /// Reports the static designMode flag.
        /// </summary>
        public bool CheckDesignmode()
        {
            if (designMode)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Accepts either a comma or a dot as the decimal mark by turning commas into dots and
        /// parsing with NumFmt, whose decimal separator is "."; for example, "3,5" and "3.5" both
        /// give 3.5. Text that is not a number throws FormatException, and a null string fails at
        /// Replace.
        /// </summary>
        public double ParseDouble(string s)
        {
            s = s.Replace(",", ".");
            return Double.Parse(s, NumFmt);
        }

        /// <summary>
        /// Built once, on first use, from a clone of the current culture's number format, so the
        /// culture object itself is left as it is. Only the decimal separator is forced to ".";
        /// other settings, such as the group separator, stay culture-specific.
        /// </summary>
        public static NumberFormatInfo NumFmt
        {
            get
            {
                if (numFmt == null)
                {
                    CultureInfo c = CultureInfo.CurrentCulture;
                    numFmt = (NumberFormatInfo)c.NumberFormat.Clone();
                    numFmt.NumberDecimalSeparator = ".";
                }
                return numFmt;
            }
        }

        /// <summary>
        /// Builds an unattached tree node labelled with the value in parentheses followed by the
        /// description in the user's language. reg is stored in Tag so tree code such as
        /// FindSelectedNode can recover it.
        /// </summary>
        public TreeNode CreateNode(string finseli, string arv, string code, string sweselite, Regulation reg)
        {
            string[] split;

            // For area-use purposes and explanation parts the value may hold two parts separated
            // by '?': "A?B" becomes "(A) B", and any text after a second '?' is dropped. Other
            // types, and values without a '?', are just wrapped as "(A)".
            if (reg.Tyyppi == Regulation.Maaraystyyppi.Aluekäyttötarkoitus.ToString() || reg.Tyyppi == Regulation.Maaraystyyppi.Selitysosuus.ToString())
            {
                split = arv.Split('?');
                if (split.Length > 1)
                    arv = "(" + split[0] + ") " + split[1];
                else
                    arv = "(" + arv + ")";
            }
            else
                arv = "(" + arv + ")";

            TreeNode n;
            n = new TreeNode();

            string text = "";

            // Any language setting other than "FIN" selects the Swedish text; newlines become
            // spaces so the label stays on one line.
            if (rdb.UserLanguage == "FIN")
                text = finseli.Replace("\n", " ");
            else
                text = sweselite.Replace("\n", " ");

            // Labels keep at most 90 characters of description: a 120-character text shows its
            // first 90 characters followed by "...", while a 90-character text is shown whole.
            if (text.Length > 90)
                n.Text = arv + " " + text.Substring(0, 90) + "...";
            else  
                n.Text = arv + " " + text;
            n.Tag = reg;

            return n;
        }

        /// <summary>
        /// Finds the tree node holding the regulation whose code matches selreg and returns it, or
        /// null when nothing matches. It first overwrites selreg.Parent from its type, which
        /// changes the caller's object. It then checks whether a root node carries that parent's
        /// title to choose between two tree layouts.
        /// </summary>
        public TreeNode FindSelectedNode(Regulation selreg, TreeView tvRegulations, bool isClassified)
        {
            bool isfound = false;

            if (selreg.Tyyppi == "Aluekäyttötarkoitus")
                selreg.Parent = "Käyttötarkoitukset";
            else
                selreg.Parent = "Määräykset";

            // A root titled with the parent's name marks the grouped layout; without such a root
            // the flat branch below is used.
            for (int i = 0; i < tvRegulations.Nodes.Count; i++)
                if (tvRegulations.Nodes[i].Text == selreg.parent)
                {
                    isfound = true;
                    break;
                }

            if (isfound)
            {
                foreach (TreeNode subroot in tvRegulations.Nodes)
                {
                    // In the classified view only the "Luokittelu" root is searched; otherwise
                    // every root is searched.
                    if (isClassified && subroot.Text != "Luokittelu")
                        continue;

                    foreach (TreeNode top in subroot.Nodes)
                    {
                        // A child whose Tag is a Regulation is itself a regulation node. It is
                        // returned on a FixedKoodi match and otherwise skipped without looking at
                        // its children. Children with no Tag or a string Tag are group nodes, and
                        // their grandchildren are searched.
                        if (top.Tag != null && top.Tag.GetType() != typeof(string))
                        {
                            Regulation reg = (Regulation)top.Tag;
                            if (reg.FixedKoodi == selreg.Koodi)
                                return top;
                            else
                                continue;
                        }

                        // Matching here is against great-grandchildren of the root (root, group,
                        // subgroup, regulation). Every node at that depth must carry a Regulation
                        // in Tag, because a null Tag makes reg null and reg.FixedKoodi throws.
                        foreach (TreeNode reguNode in top.Nodes)
                        {
                            foreach (TreeNode n in reguNode.Nodes)
                            {
                                Regulation reg = (Regulation)n.Tag;
                                if (reg.FixedKoodi == selreg.Koodi)
                                    return n;
                            }
                        }
                    }
                }
            }
            else
            {
                // Flat layout: regulations are grandchildren of the roots and are matched on koodi
                // rather than FixedKoodi.
                foreach (TreeNode n in tvRegulations.Nodes)
                    foreach (TreeNode y in n.Nodes)
                    {
                        foreach (TreeNode reguNode in y.Nodes)
                        {
                            Regulation reg = (Regulation)reguNode.Tag;

                            if (reg.koodi == selreg.koodi)
                            {
                                // The matched node's label is rebuilt from the stored regulation
                                // with every "Y_" removed from the shown code. For example, koodi
                                // "Y_001-1" with reference "A" shows as "(001-1) A" followed by
                                // the Finnish text, which also becomes the tooltip.
                                reguNode.Text = "(" + reg.koodi.Replace("Y_", "") + ") " + reg.Viite + " " + reg.finselite;
                                reguNode.ToolTipText = reg.finselite;
                                return reguNode;
                            }
                        }
                    }
            }

            return null;
        }

        /// <summary>
        /// Shows a Finnish error box saying the named field is malformed and cannot be saved, and
        /// appends a hint for the known names; any other name gets only the generic sentence.
        /// </summary>
        public void ShowMessage(string tallennettava)
        {
            string message = tallennettava + " ei ole oikeanmuotoinen, eikä sitä voida tallentaa.";
            // "Liian pitkä" names a reason rather than a field, so the first sentence is reworded
            // to refer to the description text before the hint is appended.
            if (tallennettava == "Liian pitkä")
                message = "Selitysteksti ei ole oikeanmuotoinen, eikä sitä voida tallentaa.";

            switch (tallennettava)
            { 
                case "Määräyskoodi":
                    message += "\nKoodin pitää alkaa perusmääräyksen numerolla ja jatkua yksilöivällä tunnisteella, esim. 001-1.";
                    break;
                case "Suomenkielinen teksti":
                    message += "\nMääräyksellä on oltava suomenkielinen selitysteksti.";
                    break;
                case "Liian pitkä":
                    message += "\nSelitystekstissä on liian pitkiä rivejä, yhden rivin pituus on korkeintaan 90 merkkiä.";
                    break;
                case "Infoteksti":
                    message += "\nInfotekstin maksimipituus on 300 merkkiä.";
                    break;
            }

            MessageBox.Show(message, "Virhe tiedoissa");
        }

        /// <summary>
        /// Opens the UusiMaarays dialog modally with the current code text, the connection, the
        /// regulation and the library id. It returns the code the dialog produced, or "" when
        /// uusikoodi is null or empty.
        /// </summary>
        public string GenerateNewCode(string txtEditKoodiText, OracleConnection oConnection, string maarays, int libraryId)
        {
            // ShowDialog blocks until the dialog closes, so uusikoodi is read only after the user
            // is done.
            UusiMaarays ums = new UusiMaarays(txtEditKoodiText, oConnection, maarays, libraryId);
            ums.ShowDialog();

            if (ums.uusikoodi != "" && ums.uusikoodi != null)
            {
                txtEditKoodiText = ums.uusikoodi;
                return txtEditKoodiText;
            }
            else
                return "";
        }

        /// <summary>
        /// Checks text typed into the field named by mika and returns false at the first broken
        /// rule. The two selite fields may be empty and may contain '/', but each "\r\n"-separated
        /// line must be at most 90 characters; bare "\n" does not split, so such text counts as one
        /// line.
        /// </summary>
        public bool CheckString(string mika, string tarkista)
        {
            string[] lines;

            if (mika == "newsweselite" || mika == "newfinselite")
            {
                lines = tarkista.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                foreach (string s in lines)
                    if (s.Length > 90)
                        return false;
            }
            
            // Empty text is allowed only for the two selite fields, newkuvaus and newinfo; an
            // empty value for any other mika fails here.
            if (mika != "newsweselite" && mika != "newkuvaus" && mika != "newfinselite" && mika != "newinfo" && tarkista == "")
                return false;

            // '/' is rejected in every field except the two selite texts, including newkuvaus and
            // newinfo.
            if (mika != "newsweselite" && mika != "newfinselite" && tarkista.IndexOf("/") >= 0)
                return false;

            if (mika == "newinfo" && tarkista.Length > 298)
                return false;

            // The banned characters include the ones this class uses as markers: parsiSelite turns
            // ¤ into a line break, and $ ends the code part that CleanCode keeps.
            if (tarkista.IndexOf("\"") >= 0)
                return false;
            if (tarkista.IndexOf("|") >= 0)
                return false;
            if (tarkista.IndexOf("'") >= 0)
                return false;
            if (tarkista.IndexOf("\\") >= 0)
                return false;
            if (tarkista.IndexOf("\u00A4") >= 0) // ¤
                return false;
            if (tarkista.IndexOf("$") >= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Keeps the part of code before the first '$', so "001-1$2" becomes "001-1". code must
        /// contain '$': without one, IndexOf returns -1 and Substring(0, -1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string CleanCode(string code)
        {
            int i = -1;
            i = code.IndexOf('$');
            code = code.Substring(0, i);

            return code;
        }

        /// <summary>
        /// Turns stored description text into editor form. Each ¤ becomes a line break, and all
        /// line breaks are written as "\r\n" with none after the last line, so "a¤b\nc" becomes
        /// "a\r\nb\r\nc". An empty string comes back empty, and null throws.
        /// </summary>
        public string parsiSelite(string selitys)
        {
            string returnString = selitys;
            if (selitys.IndexOf("\u00A4") >= 0)
                returnString = selitys.Replace("\u00A4", "\n");
            string[] split = returnString.Split('\n');

            string s = "";

            for (int i = 0; i < split.Length; i++)
                s = s + split[i] + "\r\n";

            // Removes the "\r\n" added after the final part; split always has at least one
            // element, so s has at least two characters here.
            s = s.Substring(0, s.Length - 2);

            return s;
        }

        /// <summary>
        /// Reloads regus from NPAPREGEDIT_V, where one regulation spans several rows, one per
        /// language and row number. A Regulation is built whenever the code changes, so the method
        /// relies on the ORDER BY keeping each code's rows together. On a query error or an empty
        /// result it shows a message box and returns false. Otherwise it lists purposes before
        /// symbols, reloads the class dictionaries and returns true.
        /// </summary>
        public bool WriteRegulationsTree(OracleConnection oConnection, ref List<Regulation> regus, bool isClassifiedView)
        {
            // regus is passed by ref so a null list can be replaced; an existing list is cleared
            // in place, so other holders of the same list see the reload.
            if (regus == null)
                regus = new List<Regulation>();
            else
                regus.Clear();

            string language = rdb.UserLanguage;

            string query = "SELECT KOODI,LANG,RIVINO,RIVI,KUVAUS,VIITE,ARVO,PIKAVALINTA,KATKAISUESTO,KAAVAKOHTAINEN,PASSIIVINEN,MAINCLASS,SUBCLASS,SUBCLASSID,OHJE FROM NPAPREGEDIT_V ORDER BY ";

            // Class ordering comes before the code so the classified view follows class order; the
            // trailing LANG,RIVINO keeps each code's lines in order for each language.
            if (isClassifiedView)
                query += "MAINCLASSNR,SUBCLASSNR,";

            query += "KOODI,LANG,RIVINO";
                
            OracleCommand cc = new OracleCommand(query, oConnection);

            OracleDataReader dr = null;

            string koodi = "";
            string lang = "";
            string rivino = "";
            string rivi = "";
            string kuvaus = "";
            string viite = "";
            string arvo = "";
            string pikavalinta = "";
            string katkaisuesto = "";
            string kaavakohtainen = "";
            string passiivinen = "";
            string mainclass = "";
            string subclass = "";
            string subclassId = "";

			// The tark* variables hold the previous row's columns, that is, the regulation still
			// being assembled, until a new code shows it is complete.
			string tarkCode = "";
			string tarkKuvaus = "";
			string tarkViite = "";
			string tarkArvo = "";
			string tarkPikavalinta = "";
			string tarkKatkaisuesto = "";
			string tarkKaavakohtainen = "";
			string tarkPassiivinen = "";
			string tarkMainclass = "";
			string tarkSubclass = "";
            string tarkSubclassId = "";
			string tarkOhje = "";

            string ohje = "";
            string finRow = "";
            string sweRow = "";
            int cnt = 0;

            List<Regulation> resultsPurpose = new List<Regulation>();
            List<Regulation> resultsSymbol = new List<Regulation>();

            try
            {
                dr = cc.ExecuteReader();
                while (dr.Read())
                {

                    koodi = (string)dr.GetString(0);
                    lang = (string)dr.GetString(1);
                    rivino = (string)dr.GetInt32(2).ToString();
                    rivi = (string)(dr.IsDBNull(3) ? "" : dr.GetString(3));
                    kuvaus = (string)(dr.IsDBNull(4) ? "" : dr.GetString(4));
                    viite = (string)(dr.IsDBNull(5) ? "" : dr.GetString(5));
                    arvo = (string)(dr.IsDBNull(6) ? "" : dr.GetString(6));
                    pikavalinta = (string)(dr.IsDBNull(7) ? "" : dr.GetString(7));
                    katkaisuesto = (string)(dr.IsDBNull(8) ? "" : dr.GetString(8));
                    kaavakohtainen = (string)(dr.IsDBNull(9) ? "" : dr.GetString(9));
                    passiivinen = (string)(dr.IsDBNull(10) ? "" : dr.GetString(10));
                    mainclass = (string)(dr.IsDBNull(11) ? "" : dr.GetString(11));
                    subclass = (string)(dr.IsDBNull(12) ? "" : dr.GetString(12));
                    // A null subclass id becomes "0", matching the "0" key that ReadDictionary
                    // seeds in the class dictionaries.
                    subclassId = dr.IsDBNull(13) ? "0" : dr.GetInt32(13).ToString();
                    ohje = dr.IsDBNull(14) ? "" : dr.GetString(14).ToString();

                    // A new code finishes the previous regulation, which is built from the held
                    // values and the collected text; cnt > 0 skips this on the first row, when
                    // nothing is held yet. For example, rows 001/FIN/1, 001/FIN/2, 001/SWE/1 and
                    // 002/FIN/1 emit regulation 001 when the 002 row arrives, with finRow
                    // "line1\nline2" and sweRow holding its one Swedish line.
                    if (koodi != tarkCode && cnt > 0)
                    {
                        Regulation r;

                        // Flag columns count as true only when they are exactly "1"; any other
                        // text, including the empty string that stands for NULL, gives false.
                        r = new Regulation(finRow, tarkArvo, tarkCode, sweRow, tarkKuvaus, tarkViite, tarkPikavalinta == "1",
                            tarkKatkaisuesto == "1", tarkKaavakohtainen == "1", "", tarkPassiivinen == "1", tarkMainclass, tarkSubclass, tarkSubclassId,
                            tarkOhje);
                        // Filing uses the Parent value the Regulation reports after construction:
                        // "Määräykset" goes to the symbol list, and everything else goes to the
                        // purpose list.
                        if (r.Parent == "Määräykset")
                            resultsSymbol.Add(r);
                        else 
                            resultsPurpose.Add(r);

                        // The text buffers are reset before the current row's line is appended
                        // below, so the new code starts fresh.
                        finRow = "";
                        sweRow = "";
                    }

                    // Any language other than "FIN" is collected as Swedish; lines are joined with
                    // "\n", with none before the first line.
                    if (lang == "FIN")
                    {
                        if (finRow != "")
                            finRow += "\n";
                        finRow += rivi;
                    }
                    else
                    {
                        if (sweRow != "")
                            sweRow += "\n";
                        sweRow += rivi;
                    }

                    // The held values are overwritten on every row, so a regulation's descriptive
                    // columns come from the last of its rows.
                    tarkCode = koodi;
					tarkKuvaus = kuvaus;
					tarkViite = viite;
					tarkArvo = arvo;
					tarkPikavalinta = pikavalinta;
					tarkKatkaisuesto = katkaisuesto;
					tarkKaavakohtainen = kaavakohtainen;
					tarkPassiivinen = passiivinen;
					tarkMainclass = mainclass;
					tarkSubclass = subclass; 
					tarkOhje = ohje;
                    tarkSubclassId = subclassId;

                    cnt++;
                }
            }
            catch (OracleException oe)
            {
                MessageBox.Show(oe.Message, "Tietokannan hakuvirhe");
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Tietokannan hakuvirhe");
                return false;
            }
            finally
            {
                // The reader is disposed on every path, including the early returns from the catch
                // blocks.
                if (dr != null)
                    dr.Dispose();
            }

            // With no rows nothing is held, so the method returns before building a final
            // regulation from empty values.
            if (cnt == 0)
            {
                MessageBox.Show("Tietokannassa ei ollut määräyskuvauksia.", "Tietokannan lukuvirhe");
                return false;
            }

            Regulation ro;

            // The loop emits a regulation only when the next code appears, so the last one is
            // built here from the values still held.
            ro = new Regulation(finRow, tarkArvo, tarkCode, sweRow, tarkKuvaus, tarkViite, tarkPikavalinta == "1", tarkKatkaisuesto == "1", 
                tarkKaavakohtainen == "1", "", tarkPassiivinen == "1", tarkMainclass, tarkSubclass, tarkSubclassId, tarkOhje);
            if (ro.Parent == "Määräykset")
                resultsSymbol.Add(ro);
            else
                resultsPurpose.Add(ro);

            // Purposes are placed before symbols whatever order the query returned them in.
            foreach (Regulation r in resultsPurpose)
                regus.Add(r);

            foreach (Regulation r in resultsSymbol)
                regus.Add(r);

            regulationsCount = regus.Count;

            // Both dictionary queries reuse cc, which is disposed after the second one.
            // ReadDictionary reports its own errors and returns null, and that does not change
            // this method's result.
            cc.CommandText = "SELECT SUBCLASSDESC,TO_CHAR(SUBCLASSID) FROM NPAPREGCLASSSUB ORDER BY SUBCLASSNR";
            subclassIdsByDesc = ReadDictionary(cc);
            if (subclassIdsByDesc != null)
            {
                subclassDescsById = new Dictionary<string, string>(subclassIdsByDesc.Count);
                foreach (KeyValuePair<string, string> kv in subclassIdsByDesc)
                    subclassDescsById.Add(kv.Value, kv.Key);
            }

            cc.CommandText = "SELECT TO_CHAR(SUBCLASSID),MAINCLASSDESC FROM NPAPREGCLASSES_V ORDER BY MAINCLASSNR,SUBCLASSNR";
            mainclassDescsBySubclassId = ReadDictionary(cc);
            cc.Dispose();

            // dataTime is stamped only after a successful load; the error paths return before
            // reaching it.
            dataTime = DateTime.Now;

            if (regus.Count > 0)
                return true;
            else 
                return false;
        }

        /// <summary>
        /// Runs cmd and maps its first column to its second, both read as strings, after seeding
        /// the key "0" with "". Assigning through the indexer means a repeated key keeps its last
        /// value, and a row with key "0" replaces the seed. On any exception it shows a message box
        /// and returns null.
        /// </summary>
        private Dictionary<string, string> ReadDictionary(OracleCommand cmd)
        {
            Dictionary<string, string> results = new Dictionary<string, string>();
            OracleDataReader dr = null;
            
            try
            {
                dr = cmd.ExecuteReader();
                // The seed is added after ExecuteReader succeeds, so it is present in every
                // non-null result, even when the query returns no rows.
                results["0"] = "";
                while (dr.Read())
                {
                    // GetString throws on a NULL column, and the generic catch turns that into a
                    // null result.
                    string key = dr.GetString(0);
                    string val = dr.GetString(1);
                    results[key] = val;
                }
            }
            catch (OracleException oe)
            {
                MessageBox.Show(oe.Message, "Tietokannan hakuvirhe");
                return null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Tietokannan hakuvirhe");
                return null;
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }

            return results;
        }

        /// <summary>
        /// Same conversion as parsiSelite, with an explicit early return for empty input.
        /// </summary>
        public string parsiSeliteYK(string selitys)
        {
            if (selitys == "")
                return selitys;

            string returnString = selitys;
            if (selitys.IndexOf("\u00A4") >= 0)
                returnString = selitys.Replace("\u00A4", "\n");
            string[] split = returnString.Split('\n');

            string s = "";

            for (int i = 0; i < split.Length; i++)
                s = s + split[i] + "\r\n";

            s = s.Substring(0, s.Length - 2);

            return s;
        }

        /// <summary>
        /// Reloads regus with one library's regulations from the typed dataset, one Regulation per
        /// REGCODE. The first Finnish row of a code creates the Regulation with its settings, and
        /// later rows numbered above 1 extend its Finnish description, joined by spaces. Swedish
        /// text is fetched with one extra query per code. A change of code starts a new Regulation,
        /// so the rows of one code must arrive together; query errors are not caught here.
        /// </summary>
        public bool WriteGeneralRegulationsTree(OracleConnection oConnection, int library, ref List<Regulation> regus)
        {
            if (regus == null)
                regus = new List<Regulation>();
            else
                regus.Clear();

            string language = rdb.UserLanguage;

            string code = "";
            string finDesc = "";
            string sweDesc = "";
            string fin = "";
            bool shortCut = false;
            bool truncate = false;

            string regcode = "";
            string prevcode = "";
            string fintext = "";
            string swetext = "";
            string finrowtext = "";
            int i = -1;
            Regulation r;
            TreeNode n;
            Regulation r1;
            Regulation r2;
            decimal lib = library;

            foreach (RegulationDs.DataTable1Row drow in GetRegulations(oConnection,"FIN",lib))
            {
                // code joins the regulation code and the row number with '$', as in "001-1$1"; it
                // goes into the second constructor argument, and CleanCode recovers the "001-1"
                // part.
                code = drow.REGCODE + "$" + drow.REGDESCROWNUM;

                regcode = drow.REGCODE;

                // The previous row's code decides whether this row starts a new regulation or
                // continues the last one.
                if (regcode != prevcode)
                {
                    finDesc = drow.IsREGDESCROWNull() ? "" : drow.REGDESCROW;
                    finrowtext = finDesc;
                    fintext = drow.REGDESCLANG;

                    swetext = "";
                    // Swedish rows are joined with single spaces: a row numbered 1 restarts the
                    // text, and each later row appends to the text so far, a NULL row adding only
                    // the space. For example, rows "a", "b" and NULL give "a b ".
                    foreach (RegulationDs.NPAPREGDESCRow swerow in GetSvenskTextAllRows(oConnection,regcode, "SWE", lib))
                    {
                        if (swerow.REGDESCROWNUM > 1)
                        {
                            if (!swerow.IsREGDESCROWNull())
                                swetext = sweDesc + " " + swerow.REGDESCROW;
                            else
                                swetext = sweDesc + " ";
                        }
                        else
                            swetext = swerow.IsREGDESCROWNull() ? "" : swerow.REGDESCROW;

                        sweDesc = swetext;
                    }

                    fin = !drow.IsREGTEXTNull() ? drow.REGTEXT : "";
                    string sc = !drow.IsREGSHORTCUTNull() ? drow.REGSHORTCUT : "";
                    // The shortcut and truncate flags are true for any non-empty value other than
                    // "0"; NULL and "0" give false.
                    if (sc != "0" && sc != "")
                        shortCut = true;
                    else
                        shortCut = false;

                    string tr = !drow.IsREGTRUNCATENull() ? drow.REGTRUNCATE : "";
                    if (tr != "0" && tr != "")
                        truncate = true;
                    else
                        truncate = false;

                    // The Swedish text is complete at creation, but the Finnish text holds only
                    // this first row until the else branch below extends it. Numeric settings that
                    // are NULL default to 0.
                    r = new Regulation(finDesc, code, regcode, swetext, "", fin, shortCut, truncate, false, "", false, "", "", "0", "");
                    r.Taso = drow.REGLAYER;
                    r.Korkeus = drow.IsREGSIZENull() ? 0 : drow.REGSIZE;
                    r.Mapkoodi = drow.IsREGMAPTYPENull() ? 0 : drow.REGMAPTYPE;
                    r.Legend = drow.IsREGLEGENDTYPENull() ? 0 : drow.REGLEGENDTYPE;
                    r.ParamLkm = drow.IsREGTEXTPARAMSNull() ? 0 : drow.REGTEXTPARAMS;
                    r.RegTypeDesc = drow.IsREGTYPEDESCNull() ? "" : drow.REGTYPEDESC;
                    r.RegType = drow.REGTYPE;
                    r.Library = drow.REGLIBID;

                    // Type 0 is filed under Käyttötarkoitukset, and types 1, 2, 4 and 9 under
                    // Määräykset, each with a new unattached TreeNode of that title as ParentNode;
                    // for other types Parent and ParentNode are not assigned here.
                    switch (r.RegType.ToString())
                    {
                        case "0":
                            r.Parent = "Käyttötarkoitukset";
                            n = new TreeNode("Käyttötarkoitukset");
                            r.ParentNode = n;
                            break;
                        case "1":
                            r.Parent = "Määräykset";
                            n = new TreeNode("Määräykset");
                            r.ParentNode = n;
                            break;
                        case "2":
                            r.Parent = "Määräykset";
                            n = new TreeNode("Määräykset");
                            r.ParentNode = n;
                            break;
                        case "4":
                            r.Parent = "Määräykset";
                            n = new TreeNode("Määräykset");
                            r.ParentNode = n;
                            break;
                        case "9":
                            r.Parent = "Määräykset";
                            n = new TreeNode("Määräykset");
                            r.ParentNode = n;
                            break;
                    }

                    // Tyyppi is derived from the numeric type through GetMaaraystyyppi, and the
                    // numeric code is also kept as text in tyyppiKoodi.
                    r.Tyyppi = r.GetMaaraystyyppi(r.regtype.ToString());
                    r.tyyppiKoodi = r.RegType.ToString();

                    regus.Add(r);
                    // i tracks the index of the most recently added regulation, which the else
                    // branch updates.
                    i++;
                }
                else
                {
                    // A continuation row numbered above 1 appends to the Finnish text built so far
                    // and writes it back to the last regulation, so rows "a" and "b" give "a b". A
                    // row numbered 1 or less only resets the running text without touching the
                    // regulation.
                    if (drow.REGDESCROWNUM > 1)
                    {
                        if (!drow.IsREGDESCROWNull())
                            finDesc = finrowtext + " " + drow.REGDESCROW;
                        else
                            finDesc = finrowtext + " ";

                        r1 = regus[i];
                        r1.finSelite = finDesc;
                    }
                    else
                        finDesc = drow.IsREGDESCROWNull() ? "" : drow.REGDESCROW;

                    finrowtext = finDesc;

                    sweDesc = swetext;
                }
                prevcode = regcode;
            }

            // Unlike WriteRegulationsTree, this stamps the load time even when no regulations were
            // found.
            regulationsCount = regus.Count;
            dataTime = DateTime.Now;
            return (regus.Count > 0);
        }

        /// <summary>
        /// Collects the text of rows 1 to maxrow for one code and language, one query per row
        /// number. Each matched row adds its text, with NULL as "", and a row number with no match
        /// adds nothing, so the list can be shorter than maxrow.
        /// </summary>
        public ArrayList GetTextByRow(OracleConnection oConnection, string regcode, decimal library, string lang, decimal maxrow)
        {
            ArrayList text = new ArrayList();
            string row;

            for (int i = 0; i < maxrow; i++)
            {
                foreach (RegulationDs.NPAPREGDESCRow drow in GetRowText(oConnection,regcode, lang, library,i + 1))
                {
                    row = drow.IsREGDESCROWNull() ? "" : drow.REGDESCROW;
                    text.Add(row);
                }
            }

            return text;
        }

        /// <summary>
        /// Each Get* wrapper creates a new table adapter for the call and points it at the caller's
        /// connection, so no adapter state carries over between calls.
        /// </summary>
        public RegulationDs.DataTable1DataTable GetRegs(OracleConnection oConnection)
        {
            RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter();
            ta.Connection = oConnection;
            return ta.GetData();
        }

        /// <summary>
        /// WriteGeneralRegulationsTree calls this with "FIN" and relies on the rows of one code
        /// arriving together.
        /// </summary>
        public RegulationDs.DataTable1DataTable GetRegulations(OracleConnection oConnection, string lang, decimal lib)
        {
            RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter();
            ta.Connection = oConnection;
            return ta.GetRegulations(lang,lib);
        }

        /// <summary>
        /// Uses the fixed type 2; the wrappers below pass 0, 1 and 4, and
        /// GetRegulationByLibraryByLang takes the type from the caller.
        /// </summary>
        public RegulationDs.DataTable1DataTable GetRegsByLibraryByLang(OracleConnection oConnection, string lang, decimal lib)
        {
            RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter();
            ta.Connection = oConnection;
            return ta.GetRegulationsByLangByLibByType(lang,lib,2);
        }

        /// <summary>
        /// Type 0 is the type WriteGeneralRegulationsTree files under Käyttötarkoitukset.
        /// </summary>
        public RegulationDs.DataTable1DataTable GetPurposesByLibraryByLang(OracleConnection oConnection, string lang, decimal lib)
        {
            RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter();
            ta.Connection = oConnection;
            return ta.GetRegulationsByLangByLibByType(lang, lib, 0);
        }

        public RegulationDs.DataTable1DataTable GetSymbByLibraryByLang(OracleConnection oConnection, string lang, decimal lib)
        {
            RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter();
            ta.Connection = oConnection;
            return ta.GetRegulationsByLangByLibByType(lang, lib, 1);
        }

        public RegulationDs.DataTable1DataTable GetLineAreaByLibraryByLang(OracleConnection oConnection, string lang, decimal lib)
        {
            RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter();
            ta.Connection = oConnection;
            return ta.GetRegulationsByLangByLibByType(lang, lib, 4);
        }

        public RegulationDs.DataTable1DataTable GetRegulationByLibraryByLang(OracleConnection oConnection, string lang, decimal lib, decimal regtype)
        {
            RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter();
            ta.Connection = oConnection;
            return ta.GetRegulationsByLangByLibByType(lang, lib, regtype);
        }

        /// <summary>
        /// Same type filter without a language: type 2 here and type 0 in GetPurposesByLibrary.
        /// </summary>
        public RegulationDs.DataTable1DataTable GetRegsByLibrary(OracleConnection oConnection, decimal lib)
        {
            RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter();
            ta.Connection = oConnection;
            return ta.GetRegulationsByLibByType(lib,2);
        }

        public RegulationDs.DataTable1DataTable GetPurposesByLibrary(OracleConnection oConnection, decimal lib)
        {
            RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.DataTable1TableAdapter();
            ta.Connection = oConnection;
            return ta.GetRegulationsByLibByType(lib,0);
        }

        /// <summary>
        /// Returns the description row for one code, language, row number and library; lang is
        /// whatever the caller passes, not fixed to Swedish.
        /// </summary>
        public RegulationDs.NPAPREGDESCDataTable GetSvenskText(OracleConnection oConnection, string regcode, string lang, decimal rownum, decimal lib)
        {
            RegulationEditor.RegulationDsTableAdapters.NPAPREGDESCTableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.NPAPREGDESCTableAdapter();
            ta.Connection = oConnection;
            return ta.GetDescByCodeByLangByRow(regcode, lang, rownum, lib);
        }

        /// <summary>
        /// Returns all description rows of a code in one language and library;
        /// WriteGeneralRegulationsTree calls it with "SWE" and joins the rows in the order
        /// returned.
        /// </summary>
        public RegulationDs.NPAPREGDESCDataTable GetSvenskTextAllRows(OracleConnection oConnection, string regcode, string lang, decimal lib)
        {
            RegulationEditor.RegulationDsTableAdapters.NPAPREGDESCTableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.NPAPREGDESCTableAdapter();
            ta.Connection = oConnection;
            return ta.GetDescByCodeByLang(regcode, lang, lib);
        }

        public RegulationDs.NPAPREGMAPTYPESDataTable GetMaps(OracleConnection oConnection, decimal regtype)
        {
            RegulationEditor.RegulationDsTableAdapters.NPAPREGMAPTYPESTableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.NPAPREGMAPTYPESTableAdapter();
            ta.Connection = oConnection;
            return ta.GetMapTypes(regtype);
        }

        public RegulationDs.NPAPREGLEGENDTYPESDataTable GetLegends(OracleConnection oConnection, decimal regtype)
        {
            RegulationEditor.RegulationDsTableAdapters.NPAPREGLEGENDTYPESTableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.NPAPREGLEGENDTYPESTableAdapter();
            ta.Connection = oConnection;
            return ta.GetLegendTypes(regtype);
        }

        public RegulationDs.NPAPREGSETTINGSDataTable GetRegcode(OracleConnection oConnection, string regcode, decimal library)
        {
            RegulationEditor.RegulationDsTableAdapters.NPAPREGSETTINGSTableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.NPAPREGSETTINGSTableAdapter();
            ta.Connection = oConnection;
            return ta.GetRegcode(regcode,library);
        }

        public RegulationDs.NPAPREGDESCDataTable GetRowText(OracleConnection oConnection, string regcode, string lang, decimal library, decimal rownum)
        {
            RegulationEditor.RegulationDsTableAdapters.NPAPREGDESCTableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.NPAPREGDESCTableAdapter();
            ta.Connection = oConnection;
            return ta.GetDataByLangRowLib(regcode, lang, rownum,library);
        }

        /// <summary>
        /// Returns GetMaxRow's value for the code, library and language, or 0 when the query yields
        /// null or an empty value.
        /// </summary>
        public decimal RowCount(OracleConnection oConnection,string regcode, string lang, decimal library)
        {
            RegulationEditor.RegulationDsTableAdapters.NPAPREGDESCTableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.NPAPREGDESCTableAdapter();
            ta.Connection = oConnection;
            object o = ta.GetMaxRow(regcode, library, lang);

            if (o != null && o.ToString() != "")
            {
                decimal count = ta.GetMaxRow(regcode, library, lang).Value;
                return count;
            }
            else
                return 0;
        }

        /// <summary>
        /// Formats a legend code with its description as "code: description", so 3 and "X" give "3:
        /// X". Convert.ToString turns a null result into an empty description, giving "3: ".
        /// </summary>
        public string LegendDesc(OracleConnection oConnection, decimal legendcode, decimal regtype)
        {
            RegulationEditor.RegulationDsTableAdapters.NPAPREGLEGENDTYPESTableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.NPAPREGLEGENDTYPESTableAdapter();
            ta.Connection = oConnection;

            ta.GetLegendDesc(legendcode,regtype);

            object o = ta.GetLegendDesc(legendcode, regtype);
            return legendcode + ": " + Convert.ToString(o);
        }

        /// <summary>
        /// Same format as LegendDesc for map types: code 2 with description "Y" gives "2: Y".
        /// </summary>
        public string MapDesc(OracleConnection oConnection, decimal mapcode, decimal regtype)
        {
            RegulationEditor.RegulationDsTableAdapters.NPAPREGMAPTYPESTableAdapter ta = new RegulationEditor.RegulationDsTableAdapters.NPAPREGMAPTYPESTableAdapter();
            ta.Connection = oConnection;

            ta.GetMapDesc(mapcode, regtype);

            object o = ta.GetMapDesc(mapcode, regtype);
            return mapcode + ": " + Convert.ToString(o);
        }

        /// <summary>
        /// Inserts "\n" so lines do not run past lineWidth, breaking after the last space on the
        /// current line. text is scanned while the breaks go into a StringBuilder copy, and
        /// inserted counts the breaks added so far to convert positions in text to positions in the
        /// copy. For example, width 5 and "abc def gh" give "abc \ndef \ngh", with the spaces left
        /// at the line ends.
        /// </summary>
        public static string DoWordWrap(int lineWidth,string text)
        {
            StringBuilder temp = new StringBuilder(text);
            int lastBreakpos = -1;
            int inserted = 0;
            int lastNewline = 0;
            for (int i = 0; i < text.Length; i++)
            {
                // Spaces and existing newlines are break points, and a newline also marks the
                // start of a new line.
                if (text[i] == ' ')
                {
                    lastBreakpos = i;
                }
                else if (text[i] == '\n')
                {
                    lastBreakpos = i;
                    lastNewline = i + 1;
                }
                // Fires when the current line reaches lineWidth characters; in the example above
                // it fires at 'e' (i = 5), and the break goes after the space at index 3.
                if ((i - lastNewline) + inserted >= lineWidth)
                {
                    inserted++;
                    // When there is no space since the line start, or the space is the current
                    // character, the break falls just before the current character.
                    if (lastBreakpos < lastNewline || lastBreakpos == i)
                        lastBreakpos = i - 1;
                    temp.Insert(inserted + lastBreakpos, "\n");
                    // The new line starts right after the inserted break, measured in the copy.
                    lastNewline = (inserted + lastBreakpos) + 1;
                }
            }
            return temp.ToString();
        }
   }
}
