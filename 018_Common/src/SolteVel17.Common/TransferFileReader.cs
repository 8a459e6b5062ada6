/*
 * Turns a whitespace-separated transfer text into a DataSet with one LOCATION table and one
 * measurement table per drilling-type code, then post-processes that set. Parsing is a line-driven
 * state machine. ParseLine stores header records (TY, PK, LA, TT, KK) in fields, and on an XY or
 * YX record it adds a location row and hands the following lines to ParseExpectMeterings. That
 * handler adds measurement rows to the table named by the current TT drilling type until a "-1"
 * line returns control to ParseLine. The header fields, pending AL values, the last added location
 * and measurement rows, and a RowId counter that links measurements to locations are shared across
 * lines. ReadEverything drives the whole pass and finishes with DoBeldalioDbFixes.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

namespace Cyvovo.Beldalio.SolteVel.Common
{	
	/// <summary>
	/// Each instance reads one string once, because the StringReader is created in the constructor
	/// and only read forward. A second ReadEverything call therefore finds no lines and returns an
	/// empty structure.
	/// </summary>
	public class TransferFileReader
	{
		/// <summary>
		/// Decides when a rejected duplicate-depth line is written to the row errors if neither row
		/// already carries an error; GetShowErrorMode maps the constructor's number onto it.
		/// </summary>
		public enum ShowErrorMode
		{
			None,
			DuplicateDepths,
			DuplicateDepthsWithSoilType
		}


		/// <summary>
		/// Defaults to None but is always overwritten in the constructor.
		/// </summary>
		public TransferFileReader.ShowErrorMode showErrorMode = TransferFileReader.ShowErrorMode.None;
		/// <summary>
		/// A handler returns the handler to use for the next line, so the parser's state is just
		/// the delegate kept between calls.
		/// </summary>
		public delegate TransferFileReader.DelegateDelegate DelegateDelegate(string s);
		public delegate void ParseProgressStepEventHandler();
		
		/// <summary>
		/// Holds the combined ParseProgressStepEvent subscribers; ParseGeneralRecurse invokes it
		/// once for every line read, before the line is parsed.
		/// </summary>
		private TransferFileReader.ParseProgressStepEventHandler v = null;
		
		/// <summary>
		/// Set after a duplicate depth has been rejected, so LB, RK, VH and HM lines that follow
		/// are not attached to the previous row. GetGeneralMeteringRow clears it when the next
		/// measurement row is built.
		/// </summary>
		private bool waitForNextMetering = false;
		
		/// <summary>
		/// Coordinates, date and id are never reset, so a location record that omits a value or
		/// gives "-" reuses the previous location's value (initially the type defaults).
		/// </summary>
		private double z;
		private System.DateTime date;
		private string id;
		private StringReader r;
		private DataSet ds;
		private double x;
		private double y;

		//TY
		private string tyWorkNo;

		//TT
		private string ttDrillingType;
		private string ttDrillingClass;
		private string ttDrillingId;

		/// <summary>
		/// Reset to "" after each location row, unlike the work number, which carries over to later
		/// locations.
		/// </summary>
		private string tyWorkName;

		//PK
		private string pkNumber;
		/// <summary>
		/// Person, checker and handler are cleared after each location; pkNumber is kept.
		/// </summary>
		private string pkPerson;
		private string pkChecker;
		private string pkHandler;

		//LA
		private string laMachineId;
		/// <summary>
		/// Cleared after each location row; laMachineId is kept.
		/// </summary>
		private string laMachineExplanation;
		
		//AL
		private string alDepth;
		/// <summary>
		/// Together with alDepth, alAttention and alSoilType, this holds a pending start record
		/// from an AL line, applied by AddMeteringRow to the next measurement row and then cleared.
		/// </summary>
		private string alStartType;
		private string alAttention;
		private string alSoilType;

		//KK
		private double drillingDirection = Double.NaN;
		private double mapDirection = Double.NaN;


		/// <summary>
		/// Incremented after every location row; its value goes into LOCATION.RowId and is copied
		/// into each measurement row so that rows can be matched back with Select.
		/// </summary>
		private int rowId = 0;
		/// <summary>
		/// Used to stamp RowId on new measurement rows, to set EndType and to enrich error
		/// messages.
		/// </summary>
		private DataRow lastAddedLocationRow = null;
		/// <summary>
		/// Null until the first measurement row of the current location, which is how AL and HM
		/// lines tell that they come before any measurement.
		/// </summary>
		private DataRow lastAddedMeteringRow = null;

		/// <summary>
		/// Used when a date token cannot be turned into a valid day, month and year.
		/// </summary>
		private DateTime defaultDate;
		
		/// <summary>
		/// Convert.ToInt32 rounds the decimal to the nearest integer, ties to even, before mapping.
		/// For example, 1 gives DuplicateDepths, and 2.5 becomes 2, which gives
		/// DuplicateDepthsWithSoilType. defaultTy is the work number until a TY line replaces it.
		/// </summary>
		public TransferFileReader(String s, DateTime defaultDate, String defaultTy, decimal showErrorMode)
		{
			r = new StringReader(s);
			this.defaultDate = defaultDate;
			this.tyWorkNo = defaultTy;
			this.showErrorMode = GetShowErrorMode(Convert.ToInt32(showErrorMode));
		}
		
		public DataSet ReadEverything()
		{
			// A fresh structure is created on every call, and the parse fills it through the ds
			// field that the row-adding methods share.
			ds = CreateEmptyDataStructure();
			this.ParseGeneralRecurse(new TransferFileReader.DelegateDelegate(ParseLine));
			this.DoBeldalioDbFixes(ds);
			return ds;
		}
		
		public event TransferFileReader.ParseProgressStepEventHandler ParseProgressStepEvent
		{
			// Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls do
			// not lose handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				v = (TransferFileReader.ParseProgressStepEventHandler) System.Delegate.Combine(v, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				v = (TransferFileReader.ParseProgressStepEventHandler) System.Delegate.Remove(v, value);
			}
		}

		/// <summary>
		/// Reads to the end of the string, feeding each whitespace-normalised line to the current
		/// handler and keeping whatever handler it returns. Any exception stops parsing and is
		/// rethrown as TransferFileReaderException carrying the offending line.
		/// </summary>
		public void ParseGeneralRecurse(DelegateDelegate dd)
		{
			string line;
			DelegateDelegate delegateDelegate = dd;

			while ((line = r.ReadLine()) != null)
			{
				if (this.v != null)
				{
					this.v();
				}

				try
				{
					// Collapses runs of whitespace so that Split(null) in the handlers yields one
					// token per field.
					line = TransferFileChecker.RemoveMultipleWhitespaces(line);
					delegateDelegate = delegateDelegate(line);
				}
				catch
				{
					// The error message quotes the line and, if a location exists, that location's
					// drilling type and coordinates.
					string errorText = "Virhe käsitellessä siirtotiedoston riviä:\n\n" + line;
					// Add some additional information if found from last added location row
					if (lastAddedLocationRow != null)
					{
						// A cast failure here, such as a DBNull DrillingType, only truncates the
						// extra details; the main error is still thrown.
						try
						{
							errorText += "\n";
							errorText += "\n";
							errorText += "Viimeisin lisätty tutkimus:\n";
							errorText += "Tutkimuslaji: " + ((string)this.lastAddedLocationRow["DrillingType"]) + "\n";
							errorText += "X: " + this.lastAddedLocationRow["X"].ToString() + "\n";
							errorText += "Y: " + this.lastAddedLocationRow["Y"].ToString() + "\n";
							errorText += "Z: " + this.lastAddedLocationRow["Z"].ToString() + "\n";
						}
						catch
						{
						}
					}
					throw new TransferFileReaderException(errorText);
				}
			}
		}
		
		/// <summary>
		/// Handles header and location records. Lines with fewer than two tokens and unknown
		/// keywords are ignored, and the handler stays ParseLine.
		/// </summary>
		public TransferFileReader.DelegateDelegate ParseLine(string line)
		{
			string[] tabValues = TransferFileChecker.ConvertNumbersToRegionalDecimalSeparator(line.Split(null));
			
			if (tabValues.Length < 2)
			{
				return new TransferFileReader.DelegateDelegate(this.ParseLine);
			}
			
			string str = tabValues[0];
			if (str == "TY")
			{
				// TY re-splits the raw line, so the work number and name keep their characters as
				// written, without decimal-separator conversion.
				tabValues = line.Split(null);
				// The SetTabValue overloads skip a missing token or "-", leaving the field's
				// earlier value in place.
				this.SetTabValue(1, ref tabValues, ref this.tyWorkNo);
				this.SetTabValue(2, ref tabValues, ref this.tyWorkName);
				return new TransferFileReader.DelegateDelegate(this.ParseLine);
			}
			
			if (str == "PK")
			{
				this.SetTabValue(1, ref tabValues, ref this.pkNumber);
				this.SetTabValue(2, ref tabValues, ref this.pkPerson);
				this.SetTabValue(3, ref tabValues, ref this.pkChecker);
				this.SetTabValue(4, ref tabValues, ref this.pkHandler);
				return new TransferFileReader.DelegateDelegate(this.ParseLine);
			}
			
			if (str == "LA")
			{
				this.SetTabValue(1, ref tabValues, ref this.laMachineId);
				this.SetTabValue(2, ref tabValues, ref this.laMachineExplanation);
				return new TransferFileReader.DelegateDelegate(this.ParseLine);
			}
			
			if (str == "TT")
			{
				this.SetTabValue(1, ref tabValues, ref this.ttDrillingType);
				this.SetTabValue(2, ref tabValues, ref this.ttDrillingClass);
				this.SetTabValue(3, ref tabValues, ref this.ttDrillingId);
				return new TransferFileReader.DelegateDelegate(this.ParseLine);
			}
			
			if (str == "KK")
			{
				this.SetTabValue(1, ref tabValues, ref this.mapDirection);
				this.SetTabValue(2, ref tabValues, ref this.drillingDirection);
				return new TransferFileReader.DelegateDelegate(this.ParseLine);
			}

			if (str == "XY")
			{
				this.SetTabValue(1, ref tabValues, ref this.x);
				this.SetTabValue(2, ref tabValues, ref this.y);
				this.SetTabValue(3, ref tabValues, ref this.z);
				// The date must be an 8-character ddMMyyyy token. Otherwise the previous date
				// stays, and an invalid day or month falls back to defaultDate.
				this.SetTabValue(4, ref tabValues, ref this.date);
				this.SetTabValue(5, ref tabValues, ref this.id);
				// Writes the location from the collected header fields, then switches to
				// measurement parsing for the following lines.
				this.AddLocationRow();
				return new TransferFileReader.DelegateDelegate(this.ParseExpectMeterings);
			}
			
			if (str == "YX")
			{
				// Same as XY except that the first coordinate is Y.
				this.SetTabValue(1, ref tabValues, ref this.y);
				this.SetTabValue(2, ref tabValues, ref this.x);
				this.SetTabValue(3, ref tabValues, ref this.z);
				this.SetTabValue(4, ref tabValues, ref this.date);
				this.SetTabValue(5, ref tabValues, ref this.id);				
				this.AddLocationRow();
				return new TransferFileReader.DelegateDelegate(this.ParseExpectMeterings);
			}
			return new TransferFileReader.DelegateDelegate(this.ParseLine);
		}

		/// <summary>
		/// Accepts a start-type code given either as a table key or as its mapped value. A key is
		/// rewritten to its value; for example, "PU" becomes "Sl", and "Sl" stays "Sl". An empty
		/// string is accepted as is. Any other token returns false. The lookup is case-sensitive.
		/// </summary>
		private static bool CheckAlStartType(ref string s)
		{
			Hashtable htMaalajit = new Hashtable();
			htMaalajit.Add("PU", "Sl");
			htMaalajit.Add("0", "Lk");
			htMaalajit.Add("PO", "Ap");
			htMaalajit.Add("LY", "Ly");
			htMaalajit.Add("VE", "Va");

			if (htMaalajit.ContainsValue(s))
				return true;

			if (htMaalajit.ContainsKey(s))
			{
				s = htMaalajit[s] as string;
				return true;
			}

			return s == "" ? true: false;
		}

		/// <summary>
		/// Handles the lines after a location record until a "-1" line. An empty token array also
		/// returns to ParseLine. LN lines are skipped.
		/// </summary>
		public TransferFileReader.DelegateDelegate ParseExpectMeterings(string line)
		{	
			string[] strArray;	
			try
			{
				strArray = TransferFileChecker.ConvertNumbersToRegionalDecimalSeparator(line.Split(null));

				// If this is a CPT drilling and line begins with AL, remove the AL from the begin of the line, 
				// because the structure of the rest of the line is the same as KKO/KLO/KVO lines
				if (this.ttDrillingType == "SI" && strArray.Length > 0 && strArray[0] == "AL")
				{
					List<string> l = new List<string>(strArray);
					l.RemoveAt(0);
					strArray = l.ToArray();
				}


				if (strArray.Length < 1)
				{
					return new TransferFileReader.DelegateDelegate(this.ParseLine);
				}
				
				string str = strArray[0];
				if (str == "LN")
				{
					return new TransferFileReader.DelegateDelegate(this.ParseExpectMeterings);
				}
				
				// An AL line is read only before the first measurement row and only with a nonzero
				// depth. For example, "AL 2 PU" stores depth "2" and start type "Sl", while "AL 2
				// Sa" stores start type "Lk" and keeps "Sa" as alSoilType, because "Sa" is not a
				// known start type.
				if (str == "AL" && this.lastAddedMeteringRow == null && strArray.Length > 1 && !NpConverter.Eq(Convert.ToDouble(strArray[1]), 0.0))
				{			
					// Reset even when no third token is present, so AddMeteringRow sees a non-null
					// start type and still applies the AL depth.
					this.alStartType = "";
					this.SetTabValue(1, ref strArray, ref this.alDepth);
					if (2 < strArray.Length && strArray[2] != null)
					{
						this.alStartType = strArray[2].ToString();
						if (!CheckAlStartType(ref this.alStartType))
						{
							alStartType = "Lk";
							this.alSoilType = strArray[2].ToString();
						}
					}
				}
				
				if (!this.waitForNextMetering)
				{
					if (str == "LB")
					{
						this.AddLbOrRkMeteringRow("LB", strArray);
					}
					
					if (str == "RK")
					{
						this.AddLbOrRkMeteringRow("RK", strArray);
					}
				
					// Flags only the latest measurement row; a VH before any measurement row is
					// dropped.
					if (str == "VH")
					{
						if (this.lastAddedMeteringRow != null)
						{
							this.lastAddedMeteringRow["VH"] = true;
						}
					}
				
					// Before the first measurement row, the note is held in alAttention, and
					// AddMeteringRow writes it only together with a pending AL start.
					if (str == "HM")
					{
						if (this.lastAddedMeteringRow != null && strArray.Length > 1)
						{
							this.lastAddedMeteringRow["Attention"] = strArray[1];
						}
						
						if (this.lastAddedMeteringRow == null && strArray.Length > 1)
						{
                            this.alAttention = strArray[1];
						}
					}
				}
                
				if (str == "-1")
				{
					if (strArray.Length > 1)
					{
						// lastAddedLocationRow is set here, because this handler is reached only
						// after AddLocationRow.
						this.lastAddedLocationRow["EndType"] = strArray[1];
					}
					return new TransferFileReader.DelegateDelegate(this.ParseLine);
				}

				// A numeric first token is a measurement depth, and the whole token list fills the
				// row positionally: Depth first, then the table's own columns in
				// CreateEmptyDataStructure order.
				if (TransferFileChecker.IsNumeric(str))
				{
					List<string> arrayList = new List<string>();
					for (int i = 0; i < strArray.Length; i++)
					{
						arrayList.Add(strArray[i]);
					}

					double depth = NpConverter.StringToDouble(str);
					// If a pending AL depth differs from this depth, an extra row holding only the
					// AL start is added first. For example, "AL 2 PU" followed by "3 …" gives a
					// row at depth 2 with BeginStartType "Sl", then the row at 3. With "2 …" no
					// extra row is added, and the depth-2 row itself takes the AL values.
					if (TransferFileChecker.IsNumeric(this.alDepth))
					{
						double num1 = NpConverter.StringToDouble(this.alDepth);
						if (System.Math.Abs(depth - num1) > System.Double.Epsilon)
						{
							this.AddMeteringRow(ttDrillingType);
						}

					}
					if (IsDuplicateMeteringDepth(depth))
					{
						// AddRowErrorForDuplicates resets waitForNextMetering through
						// GetGeneralMeteringRow, so the flag must be set after that call. The
						// duplicate line itself is not added.
						AddRowErrorForDuplicates(lastAddedMeteringRow, lastAddedLocationRow, line, arrayList);
						waitForNextMetering = true;
						return new DelegateDelegate(this.ParseExpectMeterings);
					}
					this.AddMeteringRow(ttDrillingType, TransferFileChecker.ConvertNumbersToRegionalDecimalSeparator(arrayList.ToArray()));
				}
			}
			catch (System.Exception ex)
			{
				// Wraps any failure with the line text; ParseGeneralRecurse then catches it and
				// throws its own TransferFileReaderException.
				throw new System.Exception("In line: " + line + "\n" + ex.ToString());
			}
			return new TransferFileReader.DelegateDelegate(this.ParseExpectMeterings);
			
		}

		/// <summary>
		/// Builds the rejected line as a detached row only to see whether it carries a soil type
		/// (type 1) or not (type 0), then appends a message to both rows. The location message
		/// lists every rejected line under a single header, adding the soil-type header once.
		/// metering is non-null because IsDuplicateMeteringDepth only matches an existing row.
		/// </summary>
		public void AddRowErrorForDuplicates(System.Data.DataRow metering, System.Data.DataRow location, string line, List<string> values)
		{
			int duplicateType = -1;
			
			System.Data.DataRow generalMeteringRow = GetGeneralMeteringRow(ttDrillingType, TransferFileChecker.ConvertNumbersToRegionalDecimalSeparator(values.ToArray()));
			if (generalMeteringRow != null && generalMeteringRow.Table.Columns.Contains("SoilType") &&
				generalMeteringRow["SoilType"] != null && generalMeteringRow["SoilType"] != DBNull.Value && generalMeteringRow["SoilType"].ToString() != "")
			{
				duplicateType = 1;
			}
			else
			{
				duplicateType = 0;
			}
			
			string newMeteringRowError = metering.RowError;
			string newLocationRowError = location.RowError;
			if (newMeteringRowError != "")
			{
				newMeteringRowError += "\n";
			}
			if (duplicateType == 1)
			{
				newMeteringRowError += "Virhe: maalajillinen duplikaatti syvyys. Tarkista tämän tiedon oikeellisuus. Hylätty rivi: " + line;
			}
			else
			{
				newMeteringRowError += "Virhe: duplikaatti syvyys. Tarkista tämän tiedon oikeellisuus. Hylätty rivi: " + line;
			}
			
			if (newLocationRowError != "")
			{
				// If rowerror for location row has not been set already for soiltype duplicate, do it now
				if (duplicateType == 1 && !newLocationRowError.Contains("maalajillinen duplikaatti"))
				{
					newLocationRowError += "\nVirhe: mittaustiedoissa on maalajillinen duplikaatti syvyys. Virheet:";
				}

				newLocationRowError += "\n" + line;
			}
			else
			{
				if (duplicateType == 1)
				{
					newLocationRowError = "Virhe: mittaustiedoissa on maalajillinen duplikaatti syvyys. Virheet:\n" + line;
				}
				else
				{
					newLocationRowError = "Virhe: mittaustiedoissa on duplikaatti syvyys. Virheet:\n" + line;
				}
			}
			
			// Once either row has an error, later duplicates are always appended whatever the
			// mode. Otherwise None writes nothing, DuplicateDepths writes every duplicate, and
			// DuplicateDepthsWithSoilType writes only type 1.
			if (metering.RowError != "" || location.RowError != "")
			{
				// If rowerror has already been set, add normally
				metering.RowError = newMeteringRowError;
				location.RowError = newLocationRowError;
			}
			else
			{
				if (showErrorMode == ShowErrorMode.DuplicateDepths)
				{
					// Add always
					metering.RowError = newMeteringRowError;
					location.RowError = newLocationRowError;
				}
				else if (showErrorMode == ShowErrorMode.DuplicateDepthsWithSoilType && duplicateType == 1)
				{
					// Add only for duplicate depth with soiltype
					metering.RowError = newMeteringRowError;
					location.RowError = newLocationRowError;
				}
			}
			
		}

		/// <summary>
		/// Compares only with the immediately preceding row, and only when that row has a
		/// BeginStartType column left null. AL start rows are never matched, and tables without
		/// that column (such as SI or LB) never report duplicates.
		/// </summary>
		private bool IsDuplicateMeteringDepth(double depth)
		{
			if (this.lastAddedMeteringRow != null && 
				this.lastAddedMeteringRow.Table.Columns.Contains("BeginStartType") && 
				this.lastAddedMeteringRow.IsNull("BeginStartType"))
			{
				double depth2 = (double)lastAddedMeteringRow["Depth"];
				return Math.Abs(depth - depth2) <= Double.Epsilon;
			}
			return false;
		}

		/// <summary>
		/// Column order is significant: AddLocationRow passes LOCATION values positionally, and
		/// SetRowValues fills measurement rows by index from the line's tokens.
		/// </summary>
		public DataSet CreateEmptyDataStructure()
		{
			DataSet dataSet = new DataSet();
			string[] strArray = new string[]
			{
				"LOCATION",
				"PA",
				"PI",
				"LY",
				"SI",
				"HE",
				"PT",
				"TR",
				"CU",
				"PR",
				"CP",
				"HP",
				"PO",
				"PU",
				"VP",
				"VO",
				"HV",
				"PS",
				"PM",
				"KO",
				"KL",
				"KN",
				"KV",
				"NO",
				"NE",
				"LB",
				"RK",
				"KK"
			};

			foreach (string str in strArray)
			{
				dataSet.Tables.Add(str);
			}
			dataSet.Tables["LOCATION"].Columns.Add("WorkNumber", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("WorkName", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("JournalNumber", typeof(int));
			dataSet.Tables["LOCATION"].Columns.Add("JournalPerson", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("JournalChecker", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("JournalHandler", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("MachineId", typeof(int));
			dataSet.Tables["LOCATION"].Columns.Add("MachineExplanation", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("DrillingType", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("DrillingClass", typeof(int));
			dataSet.Tables["LOCATION"].Columns.Add("DrillingId", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("X", typeof(double));
			dataSet.Tables["LOCATION"].Columns.Add("Y", typeof(double));
			dataSet.Tables["LOCATION"].Columns.Add("Z", typeof(double));
			dataSet.Tables["LOCATION"].Columns.Add("Date", typeof(DateTime));
			dataSet.Tables["LOCATION"].Columns.Add("Id", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("EndType", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("RowId", typeof(string));
			dataSet.Tables["LOCATION"].Columns.Add("DrillingDirection", typeof(double));
			dataSet.Tables["LOCATION"].Columns.Add("MapDirection", typeof(double));
			// Depth is added before any type-specific column, so it is column 0 of every
			// measurement table and receives a numeric line's first token.
			foreach (DataTable dt in dataSet.Tables)
			{
				if (dt.TableName != "LOCATION")
				{
					dt.Columns.Add("Depth", typeof(double));
				}
			}
			dataSet.Tables["PA"].Columns.Add("Weight", typeof(double));
			dataSet.Tables["PA"].Columns.Add("HalfTurns", typeof(int));
			dataSet.Tables["LY"].Columns.Add("Weight", typeof(double));
			dataSet.Tables["LY"].Columns.Add("Strikes", typeof(int));
			dataSet.Tables["SI"].Columns.Add("CutHardness", typeof(double));
			dataSet.Tables["SI"].Columns.Add("DisturbedCutHardness", typeof(double));
			dataSet.Tables["SI"].Columns.Add("Sensitivity", typeof(double));
			dataSet.Tables["SI"].Columns.Add("ResidualHardness", typeof(double));
			dataSet.Tables["HE"].Columns.Add("Strikes", typeof(double));
			dataSet.Tables["PR"].Columns.Add("TotalResistance", typeof(double));
			dataSet.Tables["PR"].Columns.Add("MantleResistance", typeof(double));
			dataSet.Tables["CP"].Columns.Add("TotalResistance", typeof(double));
			dataSet.Tables["CP"].Columns.Add("MantleResistance", typeof(double));
			dataSet.Tables["CP"].Columns.Add("TipResistance", typeof(double));
			dataSet.Tables["CU"].Columns.Add("TotalResistance", typeof(double));
			dataSet.Tables["CU"].Columns.Add("MantleResistance", typeof(double));
			dataSet.Tables["CU"].Columns.Add("TipResistance", typeof(double));
			dataSet.Tables["CU"].Columns.Add("Pressure", typeof(double));
			dataSet.Tables["HP"].Columns.Add("StrikesORPressure", typeof(double));
			dataSet.Tables["HP"].Columns.Add("Moment", typeof(double));
			dataSet.Tables["HP"].Columns.Add("Constant", typeof(string));
			dataSet.Tables["PO"].Columns.Add("Time", typeof(int));
			dataSet.Tables["PU"].Columns.Add("Time", typeof(int));
			dataSet.Tables["VP"].Columns.Add("Date", typeof(DateTime));
			dataSet.Tables["VP"].Columns.Add("PipeTop", typeof(double));
			dataSet.Tables["VP"].Columns.Add("PipeBottom", typeof(double));
			dataSet.Tables["VP"].Columns.Add("Mesh", typeof(double));
			dataSet.Tables["VP"].Columns.Add("Person", typeof(string));
			dataSet.Tables["VO"].Columns.Add("Date", typeof(DateTime));
			dataSet.Tables["VO"].Columns.Add("PipeTop", typeof(double));
			dataSet.Tables["VO"].Columns.Add("PipeBottom", typeof(double));
			dataSet.Tables["VO"].Columns.Add("Mesh", typeof(double));
			dataSet.Tables["VO"].Columns.Add("Person", typeof(string));
			dataSet.Tables["HV"].Columns.Add("Pressure", typeof(double));
			dataSet.Tables["HV"].Columns.Add("Date", typeof(string));
			dataSet.Tables["PS"].Columns.Add("PressometerModule", typeof(double));
			dataSet.Tables["PS"].Columns.Add("BrakePressure", typeof(double));
			dataSet.Tables["PM"].Columns.Add("Date", typeof(string));
			dataSet.Tables["PM"].Columns.Add("Person", typeof(string));
			dataSet.Tables["KO"].Columns.Add("SoilType", typeof(string));
			dataSet.Tables["KO"].Columns.Add("Rockiness", typeof(double));
			dataSet.Tables["KO"].Columns.Add("Boulderness", typeof(int));
			dataSet.Tables["KO"].Columns.Add("MaximumWideness", typeof(double));
			dataSet.Tables["KO"].Columns.Add("MinimumWideness", typeof(double));
			dataSet.Tables["KL"].Columns.Add("Depth2", typeof(double));
			dataSet.Tables["KL"].Columns.Add("Erosion", typeof(string));
			dataSet.Tables["KL"].Columns.Add("GrainSize", typeof(int));
			dataSet.Tables["KL"].Columns.Add("Hardness", typeof(string));
			dataSet.Tables["KL"].Columns.Add("Orderness", typeof(string));
			dataSet.Tables["KN"].Columns.Add("SlatyCleavage", typeof(string));
			dataSet.Tables["KN"].Columns.Add("Brokenness", typeof(string));
			dataSet.Tables["KN"].Columns.Add("FractureFrequency", typeof(double));
			dataSet.Tables["KN"].Columns.Add("WaterConsumption", typeof(double));
			dataSet.Tables["KN"].Columns.Add("RQD", typeof(int));
			dataSet.Tables["KN"].Columns.Add("SoilType", typeof(string));
			dataSet.Tables["KN"].Columns.Add("BeginStartType", typeof(string));
			dataSet.Tables["KV"].Columns.Add("Depth2", typeof(double));
			dataSet.Tables["KV"].Columns.Add("WaterConsumption", typeof(double));
			dataSet.Tables["KV"].Columns.Add("RockQuality", typeof(string));
			dataSet.Tables["KV"].Columns.Add("RockType", typeof(string));
			dataSet.Tables["NO"].Columns.Add("SampleNumber", typeof(string));
			dataSet.Tables["NO"].Columns.Add("SampleDepth", typeof(double));
			dataSet.Tables["NE"].Columns.Add("SampleNumber", typeof(string));
			dataSet.Tables["NE"].Columns.Add("SampleDepth", typeof(double));
			dataSet.Tables["LB"].Columns.Add("LabType", typeof(string));
			dataSet.Tables["LB"].Columns.Add("Result", typeof(string));
			dataSet.Tables["LB"].Columns.Add("Unit", typeof(string));
			dataSet.Tables["RK"].Columns.Add("MeshSize", typeof(double));
			dataSet.Tables["RK"].Columns.Add("PenetrationPercentage", typeof(double));
			dataSet.Tables["KK"].Columns.Add("SampleNumber", typeof(string));
			dataSet.Tables["KK"].Columns.Add("SampleDepth", typeof(double));
			// The trailing columns come last in every measurement table. The excluded tables get
			// neither SoilType nor BeginStartType here, KN defines both itself, and KO already has
			// SoilType, so it gets only BeginStartType. RowId is untyped and so stores strings.
			foreach (DataTable dt in dataSet.Tables)
			{
				if (dt.TableName != "LOCATION")
				{
					if (dt.TableName != "SI" && dt.TableName != "VP" && dt.TableName != "VO" && 
						dt.TableName != "HV" && dt.TableName != "PS" && dt.TableName != "PM" && 
						dt.TableName != "KL" && dt.TableName != "KN" && dt.TableName != "KV" && 
						dt.TableName != "LB" && dt.TableName != "RK")
					{
						if (dt.TableName != "KO")
						{
							dt.Columns.Add("SoilType", typeof(string));
						}
						dt.Columns.Add("BeginStartType", typeof(string));
					}
					dt.Columns.Add("Attention", typeof(string));
					dt.Columns.Add("VH", typeof(bool));
					dt.Columns.Add("RowId");
				}
			}
			return dataSet;
		}
		
		/// <summary>
		/// The 18 values match the first 18 LOCATION columns in order. EndType is left null for a
		/// "-1" line, and the two direction columns are set separately.
		/// </summary>
		private void AddLocationRow()
		{
			this.lastAddedLocationRow = this.ds.Tables["LOCATION"].Rows.Add(new object[]
			{
				this.tyWorkNo,
				this.tyWorkName,
				this.pkNumber,
				this.pkPerson,
				this.pkChecker,
				this.pkHandler,
				this.laMachineId,
				this.laMachineExplanation,
				this.ttDrillingType,
				this.ttDrillingClass,
				this.ttDrillingId,
				this.x,
				this.y,
				this.z,
				this.date,
				this.id,
				null,
				rowId
			});

			if (!Double.IsNaN(this.drillingDirection))
				this.lastAddedLocationRow["DrillingDirection"] = this.drillingDirection;
			
			if (!Double.IsNaN(this.mapDirection))
				this.lastAddedLocationRow["MapDirection"] = this.mapDirection;

			// Per-location headers are cleared so that they do not leak into the next location.
			// Work number, drilling type and class, machine id, journal number and coordinates
			// carry over.
			this.drillingDirection = Double.NaN;
			this.mapDirection = Double.NaN;
			this.tyWorkName = "";
			this.pkPerson = "";
			this.pkChecker = "";
			this.pkHandler = "";
			this.laMachineExplanation = "";
			// Clearing the last measurement row lets AL and HM lines apply again to the new
			// location.
			this.lastAddedMeteringRow = null;
			rowId++;
		}
		
		/// <summary>
		/// Returns null when the drilling type has no table, so numeric lines for an unknown type
		/// add nothing and leave lastAddedMeteringRow unchanged.
		/// </summary>
		private DataRow AddGeneralMeteringRow(string table, object[] values)
		{
			DataRow generalMeteringRow = this.GetGeneralMeteringRow(table, values);
			if (generalMeteringRow != null)
			{
				this.ds.Tables[table].Rows.Add(generalMeteringRow);
				return generalMeteringRow;
			}
			return null;
		}
		
		/// <summary>
		/// Creates a detached row linked to the current location through RowId; callers decide
		/// whether to add it. It also clears waitForNextMetering as a side effect.
		/// </summary>
		private DataRow GetGeneralMeteringRow(string table, object[] values)
		{
			if (ds.Tables.Contains(table))
			{
				this.waitForNextMetering = false;
				
				DataRow row = this.ds.Tables[table].NewRow();
				SetRowValues(ref row, values);
				row["RowId"] = lastAddedLocationRow["RowId"];
				return row;
			}
			return null;
		}
		
		private DataRow AddMeteringRow(string table, params object[] values)
		{
			DataRow dr = AddGeneralMeteringRow(table, values);
			return AddMeteringRow(dr);
		}
		
		/// <summary>
		/// Applies a pending AL start when alStartType is non-null and alDepth is not "". Depth is
		/// overwritten with the AL depth, the AL soil type fills only an empty SoilType, and all
		/// pending AL values are cleared so that they affect a single row.
		/// </summary>
		private DataRow AddMeteringRow(DataRow dr)
		{
			if (dr != null)
			{
				dr["VH"] = false;
				if (this.alStartType != null && this.alDepth != "")
				{
					dr["BeginStartType"] = this.alStartType;
					dr["Depth"] = this.alDepth;
					if (!String.IsNullOrEmpty(alSoilType) && dr.IsNull("SoilType"))
					{
						dr["SoilType"] = this.alSoilType;
					}
					if (this.alAttention != null && this.alAttention != "")
					{
						dr["Attention"] = this.alAttention;
						this.alAttention = null;
					}
					this.alDepth = "";
					this.alStartType = null;
					this.alSoilType = null;
				}
				this.lastAddedMeteringRow = dr;
			}
			return dr;
		}
		
		/// <summary>
		/// LB and RK lines carry no depth; the row takes the last measurement's depth and the
		/// tokens after the keyword. For example, "LB a 12 b" gives LabType "a", Result "12" and
		/// Unit "b". Such lines are ignored before any measurement row.
		/// </summary>
		private DataRow AddLbOrRkMeteringRow(string table, params object[] values)
		{
			if (this.lastAddedMeteringRow == null)
			{
				return null;
			}
			
			ArrayList list = new ArrayList();
			list.Add(lastAddedMeteringRow["Depth"]);
			for (int i = 1; i < values.Length; i++)
			{
				list.Add(values[i]);
			}
		
			DataRow dataRow = AddGeneralMeteringRow(table, list.ToArray());
			if (dataRow != null)
			{
				dataRow["VH"] = false;
			}
			return dataRow;
		}
		
		/// <summary>
		/// "-" in a token means "keep the current value", for every SetTabValue overload.
		/// </summary>
		private void SetTabValue(int index, ref string[] array, ref string destination)
		{
			if (array.Length > index && array[index] != "-")
			{
				destination = array[index];
			}
		}
		
		private void SetTabValue(int index, ref string[] array, ref int destination)
		{
			if (array.Length > index && array[index] != "-")
			{
				// Parsed with the current culture; a non-numeric token throws and aborts the parse
				// with the line in the message.
				destination = Convert.ToInt32(array[index], System.Globalization.NumberFormatInfo.CurrentInfo);
			}
		}
		
		private void SetTabValue(int index, ref string[] array, ref double destination)
		{
			if (array.Length > index && array[index] != "-")
			{
				destination = NpConverter.StringToDouble(array[index], true);
			}
		}
		
		private void SetTabValue(int index, ref string[] array, ref System.DateTime destination)
		{
			if (array.Length > index && array[index] != "-" && array[index].Length == 8)
			{
				SetValue(array[index], ref destination);
			}
		}

		/// <summary>
		/// Reads ddMMyyyy from the first 8 characters. Any failure, whether non-digits, too few
		/// characters or an impossible day or month, yields defaultDate instead of throwing.
		/// </summary>
		private void SetValue(string s, ref System.DateTime destination)
		{
			try
			{
				int day = Convert.ToInt32(s.Substring(0, 2));
				int month = Convert.ToInt32(s.Substring(2, 2));
				int year = Convert.ToInt32(s.Substring(4, 4));
				destination = new DateTime(year, month, day); // This .NET function produces error if faulty date is inputted 
			}
			catch
			{
				destination = defaultDate;
			}
		}

		/// <summary>
		/// Copies as many values as both the row and the array allow, by index. A "-" leaves the
		/// column null, and DateTime columns go through SetValue, so a bad date becomes
		/// defaultDate.
		/// </summary>
		private void SetRowValues(ref DataRow dr, System.Object[] o)
		{
			for (int i = 0; i < dr.ItemArray.Length && i < o.Length; i++)
			{
				if (o[i].ToString() != "-")
				{
					if (dr.Table.Columns[i].DataType == typeof(DateTime))
					{
						DateTime dt = defaultDate;
						SetValue(o[i].ToString(), ref dt);
						dr[i] = dt;
					}
					else
					{
						dr[i] = o[i];
					}
				}
			}
		}
		
		/// <summary>
		/// Runs after parsing, in this order: soil-type and PA fixes per table, the LY and PI
		/// conversions, then support checks on each location. Does nothing if no location was read.
		/// </summary>
		private void DoBeldalioDbFixes(DataSet ds)
		{
			if (!ds.Tables.Contains("LOCATION") || ds.Tables["LOCATION"].Rows.Count == 0)
			{
				return;
			}
			
			foreach (DataTable dataTable in ds.Tables)
			{
				if (!(dataTable.TableName == "LOCATION"))
				{
					// Carries an AL row's own soil type to the row that follows it in the same
					// table.
					string s_for_soil_type = null;
					
					foreach (DataRow dataRow in dataTable.Rows)
					{
						// If soiltype was supposed to be added, it means there is another row with BeginStartType. Set soiltype for this row.
						if (!String.IsNullOrEmpty(s_for_soil_type))
						{
							if (dataRow.IsNull("SoilType"))
								dataRow["SoilType"] = s_for_soil_type;
							s_for_soil_type = null;
						}

						// For an AL start row, a soil type given on the line moves into Attention
						// and onto the next row. The row's SoilType becomes the start type, or
						// "Lk" if it is empty. For example, BeginStartType "Lk" with SoilType "Sa"
						// gives Attention "AL_Sa", SoilType "Lk", and "Sa" on the next row if that
						// row lacks a soil type.
						if (dataTable.Columns.Contains("BeginStartType") && !dataRow.IsNull("BeginStartType"))
						{
							if (!dataRow.IsNull("SoilType") && dataRow.IsNull("Attention"))
							{
								dataRow["Attention"] = "AL_" + dataRow["SoilType"].ToString();
								s_for_soil_type = dataRow["SoilType"].ToString();
							}

							if (dataRow["BeginStartType"].ToString() == "")
							{
								dataRow["SoilType"] = "Lk";
							}
							else
							{
								dataRow["SoilType"] = dataRow["BeginStartType"];
							}

							if (dataTable.TableName == "PA")
							{
								dataRow["Weight"] = 0;
								dataRow["HalfTurns"] = 0;
							}

							if (dataTable.TableName == "HE")
							{
								dataRow["Strikes"] = 0;
							}
						}
						else if (dataTable.TableName == "PA")
						{
							// A null HalfTurns or Weight makes the cast throw, which is recorded
							// as a row error on the row and its location. Then positive half-turns
							// set Weight to 100 (for example, 5 gives 100), and negative ones set
							// Weight -1 and HalfTurns 0.
							int halfTurns = 0;
							try
							{
								halfTurns = (int)dataRow["HalfTurns"];
							}
							catch
							{
								SetRowErrorAndParentRowError(ds, dataRow, "Virhe: puolikierrokset puuttuivat, tarkista rivi siirtotiedostosta");
							}
							double weight = 0;
							try
							{
								weight = (double)dataRow["Weight"];							
							}
							catch
							{
                                SetRowErrorAndParentRowError(ds, dataRow, "Virhe: paino puuttui, tarkista rivi siirtotiedostosta");
							}
							if (halfTurns > 0)
							{
								dataRow["Weight"] = 100;
							}
							else if (halfTurns < 0)
							{
								dataRow["Weight"] = -1;
								dataRow["HalfTurns"] = 0;
							}
						}
					}
				}
			}
			
			// The conversions run after the loop, so converted LY and PI rows got their soil-type
			// fixes in their own tables but skip the PA weight normalisation.
			ConvertLyToPa(ds);
			ConvertPiToTr(ds);

			{
				// Tutkimuslajikohtaisia tarkistuksia:
				// 1. Tutkimuslaji ei tuettu
				DataTable locationsTable = ds.Tables["LOCATION"];
				foreach (System.Data.DataRow location in locationsTable.Rows)
				{
                    // Checked after conversion, so LY and PI locations are judged as PA and TR.
                    if (!TransferFileDataLink.IsDrillingTypeSupported(location))
					{
						location.SetColumnError("DrillingType", "Tutkimuslaji ei ole tuettu, ei voida siirtää tietokantaan.");
					}
				}
			}
		}

		/// <summary>
		/// Appends errorText, newline-separated, to the row and to the location whose RowId
		/// matches. Nothing is written if there is no RowId column or no matching location.
		/// </summary>
		private void SetRowErrorAndParentRowError(DataSet ds, DataRow row, string errorText)
		{
			if (!row.Table.Columns.Contains("RowId") || !ds.Tables.Contains("LOCATION"))
				return;

			string rowId = row["RowId"].ToString();
			DataRow[] selectedLRows = ds.Tables["LOCATION"].Select("RowId = '" + rowId + "'");
			if (selectedLRows != null && selectedLRows.Length > 0)
			{
				DataRow locationRow = selectedLRows[0];

				if (row.RowError == null || row.RowError == "")
				{
					row.RowError = errorText;
				}
				else
				{
					row.RowError += "\n" + errorText;
				}

				if (locationRow.RowError == null || locationRow.RowError == "")
				{
					locationRow.RowError = errorText;
				}
				else
				{
					locationRow.RowError += "\n" + errorText;
				}
			}
		}
		
		/// <summary>
		/// Moves every LY row into PA, with Strikes becoming HalfTurns and Weight fixed at -1, and
		/// relabels the owning location as PA. Exactly one location must match the RowId, otherwise
		/// the whole read fails. BeginStartType is not copied, and LY is emptied afterwards.
		/// </summary>
		private void ConvertLyToPa(DataSet ds)
		{
			DataTable locations = ds.Tables["LOCATION"];
			DataTable metering = ds.Tables["LY"];
			DataTable paMetering = ds.Tables["PA"];

			foreach (DataRow row in metering.Rows)
			{
				DataRow paRow = paMetering.NewRow();
				paRow["Depth"] = row["Depth"];
				paRow["SoilType"] = row["SoilType"];
				paRow["Weight"] = -1;
				paRow["HalfTurns"] = row["Strikes"];
				paRow["Attention"] = row["Attention"];
				paRow["VH"] = row["VH"];
				paRow["RowId"] = row["RowId"];

				string rowId = row["RowId"].ToString();
				DataRow[] selectedLocations = locations.Select("RowId = '" + rowId + "'");
				if (selectedLocations.Length == 0)
				{
					throw new TransferFileReaderException("LY->PA-konversio: Mittausrivillä ei ole sijaintia.");
				}
				if (selectedLocations.Length > 1)
				{
					throw new TransferFileReaderException("LY->PA-konversio: Useampi kuin yksi sijainti samalla mittausrivillä.");
				}
				selectedLocations[0]["RowId"] = rowId;
				selectedLocations[0]["DrillingType"] = "PA";

				paMetering.Rows.Add(paRow);
			}
			metering.Rows.Clear();
		}
		
		/// <summary>
		/// Same as ConvertLyToPa for PI into TR; only the common columns are copied, because TR has
		/// no type-specific columns.
		/// </summary>
		private void ConvertPiToTr(DataSet ds)
		{
			DataTable locations = ds.Tables["LOCATION"];
			DataTable metering = ds.Tables["PI"];
			DataTable trMetering = ds.Tables["TR"];
			
			foreach (DataRow row in metering.Rows)
			{
				DataRow trRow = trMetering.NewRow();
				trRow["Depth"] = row["Depth"];
				trRow["SoilType"] = row["SoilType"];
				trRow["Attention"] = row["Attention"];
				trRow["VH"] = row["VH"];
				trRow["RowId"] = row["RowId"];

				string rowId = row["RowId"].ToString();
				DataRow[] selectedLocations = locations.Select("RowId = '" + rowId + "'");
				if (selectedLocations.Length == 0)
				{
					throw new TransferFileReaderException("PI->TR-konversio: Mittausrivillä ei ole sijaintia.");
				}
				if (selectedLocations.Length > 1)
				{
					throw new TransferFileReaderException("PI->TR-konversio: Useampi kuin yksi sijainti samalla mittausrivillä.");
				}
				selectedLocations[0]["RowId"] = rowId;
				selectedLocations[0]["DrillingType"] = "TR";

				trMetering.Rows.Add(trRow);
			}
			metering.Rows.Clear();
		}

		/// <summary>
		/// Maps 0, 1 and 2 to the enum in declaration order; any other number, such as 5 or -1,
		/// falls back to DuplicateDepths.
		/// </summary>
		public static ShowErrorMode GetShowErrorMode(int mode)
		{
			switch (mode)
			{
				case 0:
					return ShowErrorMode.None;
				case 1:
					return ShowErrorMode.DuplicateDepths;
				case 2:
					return ShowErrorMode.DuplicateDepthsWithSoilType;
				default:
					return ShowErrorMode.DuplicateDepths;
			}
		}
	}
}
