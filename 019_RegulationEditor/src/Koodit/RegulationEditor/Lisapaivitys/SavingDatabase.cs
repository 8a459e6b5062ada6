/*
 * Writes a regulation, held in a Regulation object, to Oracle tables: its text lines go to
 * VIDKASELI, its header to VIDKATYPE and its subclass link to NPAPREGCLASS. Multi-line text
 * becomes one row per line: CRLF is swapped for ¤, the text is split on it, and rows are numbered
 * from 1 for each language. UpdateRegulation opens a transaction in the shared txn field, deletes
 * and rewrites the lines, then updates or inserts the header and classification before committing.
 * The other entry points begin no transaction of their own. Database errors are caught, shown in a
 * message box and turned into a false result.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Windows.Forms;

namespace RegulationEditor
{
	/// <summary>
    /// Class functions for saving Regulation to database
	/// </summary>
	public class SavingDatabase
	{
		/// <summary>
		/// Assigned only by UpdateRegulation and null until it first runs. SaveVidkaseli,
		/// DeleteVidkaseli and SaveClassification attach their commands to whatever it holds at the
		/// time.
		/// </summary>
		private OracleTransaction txn; // UpdateRegulation: poisto ja uudet rivit samassa transaktiossa

		public SavingDatabase()
		{
			
		}

		/// <summary>
		/// Maps null to an empty string so every bound parameter gets a string value; non-null
		/// strings pass through unchanged.
		/// </summary>
		private static string TextValue(string value)
		{
			return value ?? "";
		}

		/// <summary>
		/// Inserts the text rows first and the header second, and skips the header if the text
		/// insert fails. Rows already inserted are not removed here, and no transaction is begun,
		/// so the commands carry whatever txn currently holds.
		/// </summary>
		public bool NewRegulation(Regulation savereg, OracleConnection oConnection)
		{
			if (SaveVidkaseli(savereg, oConnection) == false)
				return false;
			else if (SaveVidkatype(savereg, oConnection) == false)
				return false;

			return true;
		}

		public bool UpdateRegulation(Regulation savereg, OracleConnection oConnection)
		{

			// A code containing '$' is normalised by CommonTools.CleanCode before it is used as a
			// key in the delete and inserts below.
			if (savereg.koodi.IndexOf('$') > -1)
			{
				savereg.koodi = CommonTools.CleanCode(savereg.koodi);
			}

			//Convert CRLF to special char ¤
			savereg.finselite = savereg.finselite.Replace("\r\n","¤");
            
			string [] fres = savereg.finselite.Split('¤');

			// Example: "a\r\nb\r\nc" becomes "a¤b¤c" and splits into three parts, so rivino is
			// "3". An empty text still splits into one empty part, giving "1". A ¤ already in the
			// text also counts as a line break.
			savereg.rivino = fres.Length.ToString();

			string sql = "";
			string sqlType = "";

			// The transaction must start before the delete so that the delete, the new text rows
			// and the header change commit or roll back together; the helpers pick it up from the
			// txn field.
			txn = oConnection.BeginTransaction();
			if (DeleteVidkaseli(savereg, oConnection) == false)
			{
				txn.Rollback();
				return false;
			}

			//save text from savereg
			if (SaveVidkaseli(savereg, oConnection) == false)
			{
				txn.Rollback();
				return false;
			}
            
			// An empty description aborts the whole update, and this rollback also undoes the
			// delete and the re-inserted text rows above. A null Kuvaus does not match here and is
			// bound as an empty string by TextValue.
			if (savereg.Kuvaus == "")
			{
				txn.Rollback();
				return false;
			}

			// The three flag columns are spliced in as SQL text from the AsSql properties, while
			// the text fields go through named parameters.
			sql = "UPDATE VIDKATYPE SET KUVAUS = :kuvaus"
				+ ",VIITE = :viite"
				+ ",PIKAVALINTA = " + savereg.PikaAsSql
				+ ",KATKAISUESTO = " + savereg.KatkaisuAsSql
				+ ",KAAVAKOHTAINEN = " + savereg.KaavakohtainenAsSql
				+ ",OHJE = :ohje" + " WHERE KOODI = :koodi";

			try
			{
				OracleCommand cmd = new OracleCommand(sql, oConnection, txn);
				cmd.Parameters.AddWithValue("kuvaus", TextValue(savereg.Kuvaus));
				cmd.Parameters.AddWithValue("viite", TextValue(savereg.Viite));
				cmd.Parameters.AddWithValue("ohje", TextValue(savereg.Info));
				cmd.Parameters.AddWithValue("koodi", TextValue(savereg.Koodi));
				// Zero updated rows means no header exists for this code yet, so the update falls
				// back to inserting one with KENTTA 'MAARTP' and TASO NULL, the same shape that
				// SaveVidkatype inserts.
				if (cmd.ExecuteNonQuery() == 0)
				{
					sqlType = "INSERT INTO VIDKATYPE(KENTTA,KOODI,KUVAUS,VIITE,TASO,PIKAVALINTA,KATKAISUESTO,KAAVAKOHTAINEN,OHJE) VALUES( " +
						"'MAARTP',:koodi,:kuvaus,:viite" + ",NULL" +
						"," + savereg.PikaAsSql + "," + savereg.KatkaisuAsSql + "," + savereg.KaavakohtainenAsSql + ",:ohje)";

					try
					{
						OracleCommand cmdInsert = new OracleCommand(sqlType, oConnection, txn);
						cmdInsert.Parameters.AddWithValue("koodi", TextValue(savereg.Koodi));
						cmdInsert.Parameters.AddWithValue("kuvaus", TextValue(savereg.Kuvaus));
						cmdInsert.Parameters.AddWithValue("viite", TextValue(savereg.Viite));
						cmdInsert.Parameters.AddWithValue("ohje", TextValue(savereg.Info));
						cmdInsert.ExecuteNonQuery();
						cmdInsert.Dispose();
					}
					catch (System.Data.OracleClient.OracleException oe)
					{
						txn.Rollback();
						MessageBox.Show (oe.Message, "Virhe tietokannan päivityksessä");
						return false;
					}
					catch (System.Exception exp)
					{
						txn.Rollback();
						MessageBox.Show (exp.ToString(), "Virhe tietokannan päivityksessä");
						return false;
					}
				}
				cmd.Dispose();
			}
			catch (System.Data.OracleClient.OracleException oe)
			{
				txn.Rollback();
				MessageBox.Show (oe.Message, "Virhe tietokannan päivityksessä");
				return false;
			}
			catch (System.Exception exp)
			{
				txn.Rollback();
				MessageBox.Show (exp.ToString(), "Virhe tietokannan päivityksessä");
				return false;
			}

            // The result is ignored: a classification failure shows its own message, but the text
            // and header changes are still committed.
            SaveClassification(savereg, oConnection);
			txn.Commit();
            
			return true;
		}


		/// <summary>
		/// Removes every text row for the code, then deletes the header only if a lookup finds it.
		/// No transaction is begun here. The text delete runs with txn as it stands, while the
		/// lookup and the header delete run without one, so nothing here rolls back the text delete
		/// if the header step fails.
		/// </summary>
		public bool DeleteFromDatabase(Regulation savereg, OracleConnection oConnection)
		{

			if (savereg.koodi.IndexOf('$') > -1)
			{
				savereg.koodi = CommonTools.CleanCode(savereg.koodi);
			}
			//Convert CRLF to special char ¤
			savereg.finselite = savereg.finselite.Replace("\r\n","¤");

			string [] fres = savereg.finselite.Split('¤');

			string sql = "";
			if (DeleteVidkaseli(savereg, oConnection) == false)
				return false;

			string searchkoodi = savereg.koodi;

			string sel = "SELECT DISTINCT KOODI FROM VIDKATYPE " +
				"WHERE KOODI = :koodi ORDER BY KOODI";

			OracleCommand comp = new OracleCommand(sel, oConnection);
			comp.Parameters.AddWithValue("koodi", TextValue(searchkoodi));
			string temp = "";
			OracleDataReader oRead;
			
			try
			{
				oRead = comp.ExecuteReader();

				// If several rows matched, temp ends up holding the last one. With no row it stays
				// empty, the header delete is skipped, and the method still returns true.
				while (oRead.Read())
				{
					temp = oRead.GetString(0);  
				}
				oRead.Dispose();
				comp.Dispose();

				if (temp != "")
				{
					sql = "DELETE FROM VIDKATYPE WHERE KOODI = :koodi";
					try
					{
						OracleCommand cmd = new OracleCommand(sql, oConnection);
						cmd.Parameters.AddWithValue("koodi", TextValue(savereg.koodi));
						cmd.ExecuteNonQuery();
						cmd.Dispose();
					}
					catch (System.Data.OracleClient.OracleException oe)
					{
						MessageBox.Show (oe.Message, "Virhe tietokannan päivityksessä");
						return false;
					}
					catch (System.Exception exp)
					{
						MessageBox.Show (exp.ToString(), "Virhe tietokannan päivityksessä");
						return false;
					}
				}
			}
			catch (System.Data.OracleClient.OracleException oe)
			{
				MessageBox.Show (oe.Message, "Tietokannan hakuvirhe");
				return false;
			}
			catch (System.Exception exp)
			{
				MessageBox.Show (exp.ToString(), "Tietokannan hakuvirhe");
				return false;
			}

			return true;

		}

		/// <summary>
		/// Inserts one VIDKASELI row per line of the Finnish text, then one per line of the Swedish
		/// text when that is not empty, each through its own command on txn. A failure stops at
		/// that row and returns false; earlier rows stay unless the caller rolls back, as
		/// UpdateRegulation does.
		/// </summary>
		public bool SaveVidkaseli(Regulation savereg, OracleConnection oConnection)
		{
			if (savereg.Koodi.IndexOf('$')>-1)
			{
				savereg.Koodi = CommonTools.CleanCode(savereg.Koodi);
			}

			// Replacing again changes nothing when the caller has already converted finselite,
			// since no CRLF is left.
			savereg.finselite = savereg.finselite.Replace("\r\n","¤");
			savereg.sweselite = savereg.sweselite.Replace("\r\n","¤");

			string [] fres = savereg.finselite.Split('¤');

			string sql = "";

			for (int i=0;i<fres.Length; i++)
			{
				sql = "INSERT INTO VIDKASELI(KOODI,RIVINO,ARVO,RIVI,LANG,PASSIIVINEN) VALUES( " + 
					":koodi, :rivino, :arvo, " +
					":rivi, 'FIN', "+ savereg.PassiivinenAsSql +")";
				try
				{
					OracleCommand cmd = new OracleCommand(sql,oConnection, txn);
					cmd.Parameters.AddWithValue("koodi", TextValue(savereg.Koodi));
					// Row numbers start at 1 and restart for each language. For example, FIN "x¤y"
					// gives rows 1 and 2, and SWE "z" gives row 1; the rows are told apart by
					// LANG.
					cmd.Parameters.AddWithValue("rivino", i + 1);
					cmd.Parameters.AddWithValue("arvo", TextValue(savereg.Arvo));
					cmd.Parameters.AddWithValue("rivi", TextValue(fres[i]));
					cmd.ExecuteNonQuery();
					cmd.Dispose();
				}	
				catch (System.Data.OracleClient.OracleException oe)
				{
					MessageBox.Show (oe.Message, "Virhe tietokannan päivityksessä");
					return false;
				}	
				catch (System.Exception exp)
				{
					MessageBox.Show (exp.ToString(), "Virhe tietokannan päivityksessä");
					return false;
				}					
			}

			// Unlike the Finnish text, an empty Swedish text writes no rows at all, because
			// splitting it would yield one empty line.
			if (savereg.sweselite != "")
			{
				string [] sres = savereg.sweselite.Split('¤');
				for (int j = 0; j< sres.Length; j++)
				{
					sql = "INSERT INTO VIDKASELI(KOODI,RIVINO,ARVO,RIVI,LANG,PASSIIVINEN) VALUES( " + 
						":koodi, :rivino, :arvo, " +
						":rivi, 'SWE', "+ savereg.PassiivinenAsSql+")";
					try
					{
						OracleCommand cmd = new OracleCommand(sql, oConnection, txn);
						cmd.Parameters.AddWithValue("koodi", TextValue(savereg.Koodi));
						cmd.Parameters.AddWithValue("rivino", j + 1);
						cmd.Parameters.AddWithValue("arvo", TextValue(savereg.Arvo));
						cmd.Parameters.AddWithValue("rivi", TextValue(sres[j]));
						cmd.ExecuteNonQuery();
						cmd.Dispose();
					}	
					catch (System.Data.OracleClient.OracleException oe)
					{
						MessageBox.Show (oe.Message, "Virhe tietokannan päivityksessä");
						return false;
					}	
					catch (System.Exception exp)
					{
						MessageBox.Show (exp.ToString(), "Virhe tietokannan päivityksessä");
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Inserts the header row without a transaction. Only when mainForm.torsaniaversio is set
		/// does it also write the classification, and that result does not change the true it
		/// returns.
		/// </summary>
		public bool SaveVidkatype(Regulation savereg, OracleConnection oConnection)
		{
			if (savereg.Koodi.IndexOf('$') > -1)
			{
				savereg.Koodi = CommonTools.CleanCode(savereg.Koodi);
			}

			string sql = "";

			// KENTTA is fixed to 'MAARTP' and TASO to NULL. The flag columns come in as SQL text
			// and the rest as parameters.
			sql = "INSERT INTO VIDKATYPE(KENTTA,KOODI,KUVAUS,VIITE,TASO,PIKAVALINTA,KATKAISUESTO,KAAVAKOHTAINEN,OHJE) VALUES( " + 
				"'MAARTP', :koodi, :kuvaus, :viite, " +
				"NULL, "+ savereg.PikaAsSql + "," + savereg.KatkaisuAsSql + "," + savereg.KaavakohtainenAsSql + ",:ohje)";
			try
			{
				OracleCommand cmd = new OracleCommand(sql, oConnection);
				cmd.Parameters.AddWithValue("koodi", TextValue(savereg.Koodi));
				cmd.Parameters.AddWithValue("kuvaus", TextValue(savereg.Kuvaus));
				cmd.Parameters.AddWithValue("viite", TextValue(savereg.Viite));
				cmd.Parameters.AddWithValue("ohje", TextValue(savereg.Info));
				cmd.ExecuteNonQuery();
                cmd.Dispose();
			}	
			catch (System.Data.OracleClient.OracleException oe)
			{
				MessageBox.Show (oe.Message, "Virhe tietokannan päivityksessä");
				return false;
			}	
			catch (System.Exception exp)
			{
				MessageBox.Show (exp.ToString(), "Virhe tietokannan päivityksessä");
				return false;
			}

            if (mainForm.torsaniaversio)
                SaveClassification(savereg, oConnection);
            
			return true;
		}

		/// <summary>
		/// Deletes every text row for the code in both languages. Matching no rows is not an error,
		/// so this can run before re-inserting a code that had no text.
		/// </summary>
		public bool DeleteVidkaseli(Regulation savereg, OracleConnection oConnection)
		{
			if (savereg.koodi.IndexOf('$') > -1)
			{
				savereg.koodi = CommonTools.CleanCode(savereg.koodi);
			}

			string sql = "";

			sql = "DELETE FROM VIDKASELI WHERE KOODI = :koodi";
			try
			{
				OracleCommand cmd = new OracleCommand(sql, oConnection, txn);
				cmd.Parameters.AddWithValue("koodi", TextValue(savereg.koodi));
				cmd.ExecuteNonQuery();
				cmd.Dispose();
			}	
			catch (System.Data.OracleClient.OracleException oe)
			{
				MessageBox.Show (oe.Message, "Virhe tietokannan päivityksessä");
				return false;
			}	
			catch (System.Exception exp)
			{
				MessageBox.Show (exp.ToString(), "Virhe tietokannan päivityksessä");
				return false;
			}

			return true;
		}

        /// <summary>
        /// Save RegulationClassification into database, sql-table NPAPREGCLASS
        /// </summary>
        /// <param name="savereg"></param>
        /// <param name="oConnection"></param>
        /// <returns></returns>
        public bool SaveClassification(Regulation savereg, OracleConnection oConnection)
        {
            string sql = "";                       
            OracleCommand cmd = null;
            try
            {
                
                // An empty AliluokkaId removes the code's classification row. A null one is not
                // empty, so it takes the update path and is bound as an empty subclass value.
                if (savereg.AliluokkaId == "")
                {
                    sql = "DELETE NPAPREGCLASS WHERE REGCODE = :regcode";
                    cmd = new OracleCommand(sql, oConnection, txn);
                    cmd.Parameters.AddWithValue("regcode", TextValue(savereg.Koodi));
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    sql = "UPDATE NPAPREGCLASS SET SUBCLASSID = :subclassid WHERE REGCODE = :regcode";                    
                    cmd = new OracleCommand(sql, oConnection, txn);
                    cmd.Parameters.AddWithValue("subclassid", TextValue(savereg.AliluokkaId));
                    cmd.Parameters.AddWithValue("regcode", TextValue(savereg.Koodi));
                    int count = cmd.ExecuteNonQuery();
                    // No updated row means the code had no classification yet. The same command is
                    // reused for the insert, and both named parameters stay bound.
                    if (count == 0)
                    {
                        cmd.CommandText = "INSERT INTO NPAPREGCLASS(REGCODE,SUBCLASSID) VALUES (:regcode,:subclassid)";
                        cmd.ExecuteNonQuery();
                    }
                }
            }            
            catch (System.Data.OracleClient.OracleException oe)
            {
                MessageBox.Show (oe.Message, "Virhe tietokannan päivityksessä");
                return false;
            }	
            catch (System.Exception exp)
            {
                MessageBox.Show (exp.ToString(), "Virhe tietokannan päivityksessä");
                return false;
            }
            finally
            {
                // Disposes whichever command was created, on success and on failure alike.
                if (cmd != null)
                    cmd.Dispose();
            }

            return true;
        }

    }
}
