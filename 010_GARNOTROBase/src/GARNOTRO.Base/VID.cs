/*
 * Exposes LISP-callable functions to AutoCAD, plus helpers that convert between AutoLISP result
 * buffers and .NET data. Arguments arrive as a ResultBuffer and are walked with an enumerator,
 * checking each item against the RT type codes. Results go back as a TypedValue, a ResultBuffer
 * list, or a plain integer or string. File functions write lists out as text or read text lines
 * back as nested lists. vid_vidpath reads a registry entry and a configuration file, then
 * publishes paths and settings both as LISP globals through acedPutSym and as static fields for
 * other code. Geometry functions reverse an LWPOLYLINE in place and compute line intersections by
 * calling Entity.IntersectWith through reflection.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AcadGeom = Autodesk.AutoCAD.Geometry;
using AcadRuntime = Autodesk.AutoCAD.Runtime;
using ArxApplication = Autodesk.AutoCAD.ApplicationServices;
using System.Data.OracleClient;
using System.Data.SqlTypes;
using Microsoft.Win32;
using System.Reflection;

[assembly: AcadRuntime.CommandClass(typeof(GARNOTRO.Base.VID))]

namespace GARNOTRO.Base
{
	/// <summary>
	/// The methods marked LispFunction are instance methods, so AutoCAD calls them on an instance
	/// it creates itself. The static fields at the end hold configuration shared by every instance,
	/// while vid_cfgname, errorText and Dtfs belong to each instance.
	/// </summary>
	public class VID
    {
        /// <summary>
        /// Result-type codes of the AutoLISP interface, used as TypedValue type codes when reading
        /// arguments and building results; RTNORM and RTERROR also serve as integer status returns
        /// of findfile and vid_vidpath.
        /// </summary>
        public const int RTNONE = 5000; // None
        public const int RTREAL = 5001; // Real
        public const int RTPOINT = 5002; // 2D point
        public const int RTSHORT = 5003; // Integer
        public const int RTANG = 5004; // Angle
        public const int RTSTR = 5005; // Text string
        public const int RTENAME = 5006; // Entity name
        public const int RTPICKS = 5007; // Pick set
        public const int RTORINT = 5008; // Orientation
        public const int RT3DPOINT = 5009; // 3D point
        public const int RTLONG = 5010; // Integer, nonportable
		public const int RTVOID = 5014; // Blank symbol
        public const int RTLB = 5016; // Begin list
        public const int RTLE = 5017; // End list
        public const int RTDOTE = 5018; // Dotted pair
        public const int RTNIL = 5019; // Nil
        public const int RTDXF0 = 5020; // Entity header in an entity list
        public const int RTT = 5021; // T atom (synonymous with RTSHORT 1)
        public const int RTRESBUF = 5023; // End of result buffer
        public const int RTMODELESS = 5027; // Modeless operation
        public const int RTNORM = 5100; // Normal exit
        public const int RTERROR = -5001; // Error exit
        public const int RTCAN = -5002; // User cancelled
        public const int RTREJ = -5003; // Failed or rejected (Might not have entmake rights)
        public const int RTFAIL = -5004; // Failed to execute function
        public const int RTKWORD = -5005; // Keyword
        public const int RTINPUTTRUNCATED = -5008; // Input string truncated

        /// <summary>
        /// Bound to the native accore.dll export with cdecl and Unicode strings; it returns an RT
        /// status code, and the second argument must point to a live native result buffer, which
        /// AcadPutSym takes from a managed ResultBuffer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("accore.dll",
         CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
         CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        // Tämä funktio luo/korvaa muuttujan laittamalla arvon globaalille
        private static extern int acedPutSym(string args, IntPtr result);

        // Writes a parameter list to a file.
        // Parameters
        //   0: textstring, filename
        //   1: int, mode of writing
		[AcadRuntime.LispFunction("adsfwritel")]
		public object listToFile(ResultBuffer rb)
		{
			// Expects (filename mode list). The first two arguments are checked by type, and a
			// shortage or mismatch returns nil rather than throwing. The remaining items go to
			// rbeToSb, which consumes one top-level list. The integer 1 is returned only when text
			// was produced and written; an empty result leaves the file untouched.
			try
			{
				if(rb == null)
					return new TypedValue(RTNIL);

				ResultBufferEnumerator argsRes = rb.GetEnumerator();
                if (!argsRes.MoveNext())
                    return new TypedValue(RTNIL);

                TypedValue tvFilename = argsRes.Current;
                if (tvFilename.TypeCode != RTSTR)
					return new TypedValue(RTNIL);

				string sFilename = tvFilename.Value.ToString();
                if (!argsRes.MoveNext())
                   return new TypedValue(RTNIL);

				TypedValue tvMode = argsRes.Current;
				if (tvMode.TypeCode != RTSHORT)
					return new TypedValue(RTNIL);

				// Mode arrives as a LISP short; bit 128 selects appending, and the same value is
				// passed on to rbeToSb for its separator bits, so mode 132 appends comma-separated
				// quoted fields.
				int mode = short.Parse(tvMode.Value.ToString());
				bool append = false;
				if((mode & (1 << 7)) == 1 << 7)
					append = true;

				StringBuilder sbMessage = rbeToSb(argsRes, mode);
				if (sbMessage.Length > 0)
				{
					// Written in code page 1252, the same encoding adsfreadl reads with, so files
					// written here read back with the same characters.
					StreamWriter sw = new StreamWriter(sFilename, append, Encoding.GetEncoding(1252));
					sw.Write(sbMessage.ToString());
					sw.Close();
					return (1);
				}
				return new TypedValue(RTNIL);
			}
			catch (SystemException er)
			{
				// Only SystemException is caught; its message goes to the command line and nil is
				// returned, so LISP callers must test for nil.
				WriteMessage(er.Message);
				return new TypedValue(RTNIL);
			}
		}
		//New listToFile method based on AutoCad Texts. 
		[AcadRuntime.LispFunction("adsfwritel2")]
		public object listToFile2(ResultBuffer rb)
		{
			// Same argument checks as adsfwritel, but every string found after the mode, at any
			// list depth, is written on its own line and other atoms are dropped. Unlike
			// adsfwritel it returns 1 even when no strings were found, in which case a non-append
			// call leaves an empty file.
			try
			{
				if (rb == null)
					return new TypedValue(RTNIL);

				ResultBufferEnumerator argsRes = rb.GetEnumerator();
				if (!argsRes.MoveNext())
					return new TypedValue(RTNIL);

				TypedValue tvFilename = argsRes.Current;
				if (tvFilename.TypeCode != RTSTR)
					return new TypedValue(RTNIL);

				string sFilename = tvFilename.Value.ToString();
				if (!argsRes.MoveNext())
					return new TypedValue(RTNIL);

				TypedValue tvMode = argsRes.Current;
				if (tvMode.TypeCode != RTSHORT)
					return new TypedValue(RTNIL);

				short mode = short.Parse(tvMode.Value.ToString());
				bool append = ((mode & (1 << 7)) == 1 << 7) ? true : false;
				List<string> strings = StrsFromResultBuffer(argsRes);

				// Uses Encoding.Default instead of the fixed code page 1252 of adsfwritel and
				// adsfreadl, so the bytes written can differ from those functions for non-ASCII
				// text.
				using (StreamWriter sw = new StreamWriter(sFilename, append, Encoding.Default))
				{
					 foreach (string s in strings)
					{
						sw.WriteLine(s);
					}
					 sw.Flush();
				}

				return (1);
			}
			catch (SystemException er)
			{
				WriteMessage(er.Message);
				return new TypedValue(RTNIL);
			}
		}

		public ArrayList listToArrayList(ResultBuffer rb)
		{
            // errorText is cleared first, so after a null return callers can tell an exception
            // (message set) from a null argument (empty).
            errorText = string.Empty;
            try
			{
				if(rb == null)
					return null;

				ResultBufferEnumerator argsRes = rb.GetEnumerator();
				// rbeToArrayList expects the buffer to begin with a list-begin and returns the
				// innermost non-empty lists as separate ArrayLists.
				ArrayList dl = rbeToArrayList(argsRes);
				return dl;
			}
			catch(SystemException er)
			{
                errorText = er.Message;
				return null;
			}
		}

		// Parameters
		//    0: string with file image
		//    1: integer interpretation mode
		//       1 : automatic real conversion
		//       2 : automatic nil/# conversion (ex. cells with # in excel exit)
		//       4 : select fields from ¶ (paragraph), quotes trimmed
		//       8 : extract query based on key
		//      32 : lines returned as such, not split
		[AcadRuntime.LispFunction("adsfreadl")]
		public object listFromFile(ResultBuffer rb)
		{
			// Arguments are (filename [mode [key]]). The key is read, and must be present, non-nil
			// and non-empty, only when mode has bit 8 set; otherwise a third argument is ignored.
			// A non-short mode returns nil.
			if (rb == null)
				return new TypedValue(RTNIL);

			ResultBufferEnumerator resbuftrav = rb.GetEnumerator();
			if (!resbuftrav.MoveNext())
				return new TypedValue(RTNIL);

			TypedValue tvSourcestr = resbuftrav.Current;
			if (tvSourcestr.TypeCode != RTSTR)
				return new TypedValue(RTNIL);

			string sSourcestr = tvSourcestr.Value.ToString();
			if (sSourcestr == string.Empty)
			{
				WriteMessage("\nMissing filename.");
				return new TypedValue(RTNIL);
			}
			int mode = 0;
			string keyvalue = "";
			bool usekeyvalue = false;
			if (resbuftrav.MoveNext())
			{
				TypedValue tvMode = resbuftrav.Current;
				if (tvMode.TypeCode != RTSHORT)
					return new TypedValue(RTNIL);

				mode = short.Parse(tvMode.Value.ToString());
				if ((mode & 8) == 8)
				{
					if (!resbuftrav.MoveNext())
					{
						WriteMessage("Missing key for query based on key.\n");
						return new TypedValue(RTNIL);
					}
					TypedValue tvKey = resbuftrav.Current;
					if (tvKey.TypeCode == RTNIL)
					{
						WriteMessage("Missing key for query based on key.\n");
						return new TypedValue(RTNIL);
					}
					// The key is taken as the text of whatever value was passed, so a numeric key
					// is matched by its printed form.
					keyvalue = tvKey.Value.ToString();
					if (keyvalue == "")
					{
						WriteMessage("Missing key for query based on key.\n");
						return new TypedValue(RTNIL);
					}
					usekeyvalue = true;
				}
			}


			// A missing file returns nil without a message, while an empty filename prints one; a
			// file with no lines at all also returns nil.
			FileInfo exists = new FileInfo(sSourcestr);
			if (!exists.Exists)
			{
				return new TypedValue(RTNIL);
			}

			ArrayList alList = new ArrayList();

			// The whole file is read into memory before parsing, decoded as code page 1252 so the
			// paragraph separator of mode 4 becomes the char 182 used for splitting.
			using (StreamReader sr = new StreamReader(sSourcestr, Encoding.GetEncoding(1252)))
			{
				string line = null;
				while ((line = sr.ReadLine()) != null)
				{
					alList.Add(line);
				}
			}
			if (alList.Count < 1)
				return new TypedValue(RTNIL);

			ArrayList localVars = new ArrayList();

			bool convertreal = false;
			if ((mode & 1) == 1)
				convertreal = true;

			bool convertnil = false;
			if ((mode & 2) == 2)
				convertnil = true;

			bool selectstandalone = false;
			// By default lines split on runs of spaces and tokens are trimmed of spaces; mode 4
			// splits on the paragraph character and trims double quotes instead.
			string separator = " ";
			string doublequote = "\",\"";
			char chorig = (char)182;
			string replacetext = " ";
			string srep = chorig.ToString();
            if ((mode & 4) == 4)
            {
                selectstandalone = true;
                separator = ((char)182).ToString();
                replacetext = "\"";
            }

			bool justextract = false;
			if ((mode & 32) == 32)
				justextract = true;

			char[] seps = separator.ToCharArray();
			char[] chrs = replacetext.ToCharArray();

			// Query could be based on searchvalue (key) and optional search values,
			// but the easiest way to deal with query is not to deal with it but to
			// use VBA to do it.
			if (usekeyvalue)
			{
				int lastrow = keyvalue.Length;
			}

			// The result is one outer list holding one inner list per accepted line, or one string
			// per line in mode 32. If every line is blank or filtered out, an empty list is
			// returned, not nil.
			List<TypedValue> listofTypedValues = new List<TypedValue>();
			listofTypedValues.Add(new TypedValue(RTLB));

			foreach (string sLine in alList)	// data consists of several lines / polylines, arcs and lines
			{
              string temp = sLine.Trim();								// Procees one line
				if (temp == "")
					continue;

				if (usekeyvalue)
				{
					// WcMatch anchors only at the start, so a line is kept when its trimmed text
					// begins with text matching the key pattern.
					if (!WcMatch(temp, keyvalue))
						continue;
				}

				if (justextract)
				{
					// Mode 32 returns the original untrimmed line, although blank-line and key
					// filtering used the trimmed copy.
					listofTypedValues.Add(new TypedValue(RTSTR, sLine));
				}
				else
				{
                    string[] tokens = null;						//Split by space or paragraph
                    if (selectstandalone)
					{
						// Everything after the last double quote is dropped, then each
						// quote-comma-quote boundary becomes the paragraph character. For the line
						// "a","b",x the cut gives "a","b", which becomes "a¶b"; the split gives "a
						// and b", and the quote trim yields a and b. Lines with no double quote
						// are skipped.
						int separatorStart = temp.LastIndexOf('"') + 1;	// Must be at least once in string
						if (separatorStart == 0)	// Not found - must not happen!
							continue;
						temp = temp.Substring(0, separatorStart).Replace(doublequote, srep);
						tokens = temp.Split(seps);  
					}
                    else if (separator == " ")
						tokens = temp.Split(seps, StringSplitOptions.RemoveEmptyEntries);
					else
						tokens = temp.Split(seps);

                    listofTypedValues.Add(new TypedValue(RTLB));

                    foreach (string currentToken in tokens)
                    {
                        string sToken = currentToken.Trim(chrs);
                        // A token becomes a real only when isNumberString accepts it under Nfi, so
                        // with mode 1 the token 1e3 becomes 1000.0. With mode 2 a lone # becomes
                        // an empty string, and every other token stays a string.
                        if (convertreal && isNumberString(sToken))
                        {
                            listofTypedValues.Add(new TypedValue(RTREAL, double.Parse(sToken, Nfi)));
                        }
                        else if (convertnil && sToken == "#")
                        {
                            listofTypedValues.Add(new TypedValue(RTSTR, ""));
                        }
                        else
                        {
                            listofTypedValues.Add(new TypedValue(RTSTR, sToken));
                        }
                    }
                    listofTypedValues.Add(new TypedValue(RTLE));
				}
			}
			listofTypedValues.Add(new TypedValue(RTLE));

			return new ResultBuffer(listofTypedValues.ToArray());
		}
		
		[AcadRuntime.LispFunction("vid_ssprintf")]
		public object formatStrListToString(ResultBuffer rb)
		{
			// A small printf. The first argument is the format, and the later string arguments
			// fill %s directives in order; non-string arguments are ignored. A format shorter than
			// two characters, or no string arguments, gives nil. %Ns right-aligns to width N and
			// %-Ns left-aligns, so format %-5s|%3s with ab and c yields "ab   |  c".
			if (rb == null)
				return new TypedValue(RTNIL);

			ResultBufferEnumerator resbuftrav = rb.GetEnumerator();
			if (!resbuftrav.MoveNext())
				return new TypedValue(RTNIL);

			TypedValue currentRbe = resbuftrav.Current;
			if (currentRbe.TypeCode != RTSTR)
				return new TypedValue(RTNIL);

			string dataFormat = currentRbe.Value.ToString();
			if (dataFormat.Length < 2)
				return new TypedValue(RTNIL);

			List<string> stringsList = new List<string>();
			while (resbuftrav.MoveNext())
			{
				TypedValue tv = resbuftrav.Current;
				switch(tv.TypeCode)
				{
					case RTSTR:
						stringsList.Add(tv.Value.ToString());
						break;
					default:
						break;
				}
			}

			if (stringsList.Count < 1)	//No strings
				return new TypedValue(RTNIL);

			string outString = string.Empty;
			string readString = string.Empty;
			int dataFormatLength = dataFormat.Length;

			// a counts the directives consumed so far, so it also indexes the next string argument
			// to substitute.
			int a = 0;		// content (text and numbers) index of given parameters
			// Parse given list parameter for %...s
			for (int i = 0; i < dataFormatLength; i++)
			{
				char ctmp = dataFormat[i];
				if (ctmp != '%')
				{
					outString = outString + ctmp.ToString();
					continue;
				}
				readString = string.Empty;
				// Obviously a format indicator
				int j = i + 1;		// Look forward and see where this ends
				int k = 0;
				i = j;
				for (; i < dataFormatLength; i++)
				{
					ctmp = dataFormat[i];
					if (ctmp == 's')	// OK, here it ends
					{
						if (readString == string.Empty)
							k = 0;
						else
						{
							// Text between % and s that is not a number is copied out with its s
							// and without the %, and scanning continues inside the same directive
							// without consuming an argument.
							if (!isNumberString(readString))
							{
								outString = outString + readString + "s";
								readString = string.Empty;
								continue;
							}
						}

						if (a < stringsList.Count)
						{
							if (readString == string.Empty)
								outString = outString + stringsList[a];	// In end result will be atomic element to substitute
							else
							{
								// The width is parsed as a real and truncated, so %3.7s pads to
								// width 3; negative widths pad on the right.
								k = (int)double.Parse(readString, Nfi);
								if (k < 0)
									outString = outString + stringsList[a].PadRight(-k);
								else
									outString = outString + stringsList[a].PadLeft(k);
							}
							readString = string.Empty;
						}
						else
						{
							// When directives outnumber string arguments, the width text and s are
							// emitted without the %, so a surplus %5s becomes 5s.
							outString = outString + readString + "s";
							readString = string.Empty;
						}
						a++;	//Next parameter to process
						break;	// To be finished
					}
					readString = readString + ctmp.ToString();
				}
			}
			// A directive with no closing s leaves its collected text in readString, which ends
			// the output without its %.
			outString = outString + readString;
			return outString;
		}
		/// <summary>
		/// Accepts any Float-style number under Nfi (sign, decimal point, exponent, surrounding
		/// white space); the parsed value itself is discarded.
		/// </summary>
		private bool isNumberString(string str)
		{
			double myDouble;
			if(double.TryParse(str, System.Globalization.NumberStyles.Float, Nfi, out myDouble))
				return true;

			return false;
		}

		/// <summary>
		/// Collects every RTSTR value left in the enumerator, at any nesting depth and in order;
		/// the test passes only string items, so list markers and numbers are skipped.
		/// </summary>
		public List<string> StrsFromResultBuffer(ResultBufferEnumerator rbe)
		{
			List<string>strings = new List<string>(); ;
			while(rbe.MoveNext()) {
				TypedValue tv = rbe.Current;
				if(tv.TypeCode != RTLB && tv.TypeCode != RTLE && tv.TypeCode == RTSTR)
					strings.Add(tv.Value.ToString());
			}
			return strings;
		}

		/// <summary>
		/// Turns one top-level list from the enumerator into text. The atoms of a list are joined
		/// on one line with the separator, and each completed inner list ends with CRLF. Bit 4
		/// selects commas and quotes each field unless bit 8 is also set; bit 16 switches to
		/// semicolons without changing quoting. With mode 0, ((1 2)(3 4)) gives "1 2" CRLF "3 4"
		/// CRLF; with mode 4, ("a" 2) gives "a","2".
		/// </summary>
		public StringBuilder rbeToSb(ResultBufferEnumerator rbe, int mode)
		{
			StringBuilder sb = new StringBuilder();

			string separator = " ";
			string surroundwith = "";		// to separate data fields when file is written
			if ((mode & (1 << 2)) == 1 << 2)
			{
				separator = ",";
				if ((mode & (1 << 3)) != 1 << 3)
					surroundwith = "\"";
			}
			if ((mode & (1 << 4)) == 1 << 4)
				separator = ";";

			string tmpString = "";
			// level tracks nesting, and the loop stops after the item that brings it back to 0.
			// Exactly one top-level list is consumed, and items after it stay unread. An atom met
			// first at level 0 also ends the loop at once and is written only if it is a point.
			int level = 0;		// list level
			while (rbe.MoveNext())
			{
				TypedValue tv = rbe.Current;
				switch (tv.TypeCode)
				{
					case RTLB:
						level++;
						tmpString = "";
						break;
					case RTLE:
						level--;
						if (tmpString != "")		//double separation happens if there is cr and end of list
						{
							// The outer list's own closing marker appends any pending atoms
							// without CRLF, so a flat list gives a single line with no line
							// ending.
							if (level != 0)
								sb.Append(tmpString + "\r\n");
							else
								sb.Append(tmpString);
						}
						tmpString = "";
						break;
					case RTREAL:
						if (tmpString != "")
							tmpString	+= separator;
						double dTemp = (double)tv.Value;
						tmpString = tmpString + surroundwith + dTemp.ToString(Nfi) + surroundwith;
						break;
					case RTPOINT:
						if (tmpString != "")
							tmpString	+= separator;
						// A point flushes the current line immediately, including any atoms before
						// it, so the atoms that follow start a new line.
						AcadGeom.Point2d point2dTemp = (AcadGeom.Point2d)tv.Value;
						tmpString = tmpString + surroundwith + point2dTemp.X.ToString(Nfi) + surroundwith;
						tmpString = tmpString + separator + surroundwith + point2dTemp.Y.ToString(Nfi) + surroundwith;
						if (level == 0)
							sb.Append(tmpString);
						else
							sb.Append(tmpString + "\r\n");
						tmpString = "";
						break;
					case RTSHORT:
						if (tmpString != "")
							tmpString	+= separator;
						tmpString = tmpString + surroundwith + tv.Value.ToString() + surroundwith;
						break;
					case RTANG:
						if (tmpString != "")
							tmpString	+= separator;
						tmpString = tmpString + surroundwith + tv.Value.ToString() + surroundwith;
						break;
					case RTSTR:
						if (tmpString != "")
							tmpString	+= separator;
						tmpString = tmpString + surroundwith + tv.Value.ToString() + surroundwith;
						break;
					case RT3DPOINT:
						if (tmpString != "")
							tmpString	+= separator;
						AcadGeom.Point3d point3dTemp = (AcadGeom.Point3d)tv.Value;
						tmpString = tmpString + surroundwith + point3dTemp.X.ToString(Nfi) + surroundwith;
						tmpString = tmpString + separator + surroundwith + point3dTemp.Y.ToString(Nfi) + surroundwith;
						tmpString = tmpString + separator + surroundwith + point3dTemp.Z.ToString(Nfi) + surroundwith;
						if (level == 0)
							sb.Append(tmpString);
						else
							sb.Append(tmpString + "\r\n");
						tmpString = "";
						break;
					case RTLONG:
						if (tmpString != "")
							tmpString	+= separator;
						tmpString = tmpString + surroundwith + tv.Value.ToString() + surroundwith;
						break;
					default:
						break;
				}
				if (level == 0)
					break;
			}
			return sb;
		}

		/// <summary>
		/// Flattens nesting into a list of leaf lists. Each list-begin discards atoms gathered at
		/// the enclosing level, and each list-end adds the gathered atoms if there are any. For ((1
		/// 2) (3)) it returns [[1,2],[3]], and for (1 2) it returns [[1,2]]. Nil atoms become null
		/// entries, and the loop stops when nesting returns to zero.
		/// </summary>
		public ArrayList rbeToArrayList(ResultBufferEnumerator rbe)
		{
			ArrayList returnStuff = new ArrayList();
			ArrayList tempArrayList = new ArrayList();
			int level = 0;
			while(rbe.MoveNext()) {
				TypedValue tv = rbe.Current;
				switch(tv.TypeCode) {
					case RTLB:
						level++;
						tempArrayList = new ArrayList();
						break;
					case	RTLE:
						level--;
						if(tempArrayList.Count > 0)
							returnStuff.Add(tempArrayList);
						tempArrayList = new ArrayList();
						break;
					case RTNIL:
						tempArrayList.Add(null);
						break;
					case RTREAL:
						double dTemp = (double)tv.Value;
						tempArrayList.Add(dTemp);
						break;
					case RTENAME:
						ObjectId entityid = (ObjectId)tv.Value;
						tempArrayList.Add(entityid);
						break;
					case RTPOINT:
						AcadGeom.Point2d pTemp = (AcadGeom.Point2d)tv.Value;
						tempArrayList.Add(pTemp);
						break;
					case RTSHORT:
						tempArrayList.Add(tv.Value);
						break;
					case RTANG:
						tempArrayList.Add(tv.Value);
						break;
					case RTSTR:
						tempArrayList.Add(tv.Value);
						break;
					case RT3DPOINT:
						AcadGeom.Point3d p3Temp = (AcadGeom.Point3d)tv.Value;
						tempArrayList.Add(p3Temp);
						break;
					case RTLONG:
						tempArrayList.Add(tv.Value);
						break;
					default:
						break;
				}
				if(level == 0)
					break;
			}
			return returnStuff;
		}

        public void WriteMessage(string story)
        {
            // Needs an active document, since the message goes to that document's editor.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.
                Editor.WriteMessage(story);
        }

		/// <summary>
		/// Builds one space-joined string per list: short and string atoms are each followed by a
		/// space, and every list-end adds the accumulated text if it is not empty. For (("a" 1)
		/// ("b")) it returns "a 1 " and "b ". Unlike rbeToArrayList, it reads to the end of the
		/// enumerator.
		/// </summary>
		public ArrayList strListToArrayList(ResultBufferEnumerator rbe)
		{
			ArrayList returnStuff = new ArrayList();
			string dataPiece = "";
			while(rbe.MoveNext()) {
				TypedValue tv = rbe.Current;
				switch(tv.TypeCode) {
					case RTSHORT:
						dataPiece = dataPiece + tv.Value.ToString() + " ";
						break;
					case RTSTR:
						dataPiece = dataPiece + tv.Value.ToString() + " ";
						break;
					case RTLE:
						if(dataPiece != "")
							returnStuff.Add(dataPiece);
						dataPiece = "";
						break;
					case RTLB:
						break;
					default:
						break;
				}
			}
			return returnStuff;
		}
		public object dataSetToList(DataSet ds, int mode, List<string[]>  columnNameLists)
		{
			// Converts every table of the DataSet into one LISP list (table1 table2 ...). Each
			// table is a list of row lists, or a list holding only nil when the table has no rows.
			// Mode bit 2 turns provider numbers into reals, and mode bit 8 gives nil instead of an
			// empty string for null fields. A null DataSet gives nil.
			if(ds == null)
				return new TypedValue(RTNIL);

			bool convreal = false;				// Conversion to real values (numeric strings, excel etc.)
			if((mode & (1 << 1)) == 1 << 1)
				convreal = true;

			bool noNilStrConversion = true;
			if((mode & (1 << 3)) == 1 << 3)		// Skip (no conversion) conversion from Nil to "" 
				noNilStrConversion = false;

			// The array length is computed before filling, because the ResultBuffer is built from
			// a fixed array; this count must match the writes below exactly. One table with 3 rows
			// and 2 columns gives 1 + (1 + 3*(2+2) + 1) + 1 = 16.
			int size = 0;
			size++;						// One for tag for list
			for(int i=0; i < ds.Tables.Count; i++)
			{
				size++;					// One for tag for list
				DataTableReader dtr = ds.Tables[i].CreateDataReader();
				if(!dtr.HasRows)
					size++;				// If no rows, nill (error message)
				else
				{
					int rows = ds.Tables[i].Rows.Count;
					int cols = ds.Tables[i].Columns.Count;
					size = size + (rows * (cols + 2));		// For every row, its columns plus
				}														// list begin and list end tags
				size++;					// Footer which is always list end tag
			}
			size++;						// One for tag for list

			TypedValue[] tvArray = new TypedValue[size];
			int x = 0;					// Index to TypedValue array
			tvArray[x] = new TypedValue(RTLB);	// Whole list starts with list begin
			x++;
			for(int i=0; i < ds.Tables.Count; i++)	// Loop all tables (Headers are in separate tables)
			{
				tvArray[x] = new TypedValue(RTLB);	// One list for each header
				x++;
				DataTableReader dtr = ds.Tables[i].CreateDataReader();	// Checked before not to be null
				if(!dtr.HasRows)					// If there is no table to be converted
				{
					//Make list of nil
					tvArray[x] = new TypedValue(RTNIL);
					x++;
				}
				else
				{
					while(dtr.Read())					// Loop all datarows coming from query
					{									// Process one table (= one header & its data)
						tvArray[x] = new TypedValue(RTLB);
						x++;
						for(int j=0; j < dtr.FieldCount; j++)
						{
							// Provider-specific values are read, but GetTypedValue chooses its
							// conversion from the column's DataType name rather than from the
							// value's runtime type.
							TypeCode tc = System.Type.GetTypeCode(dtr.GetProviderSpecificFieldType(j));
							string typeString = ds.Tables[i].Columns[j].DataType.ToString();
							TypedValue tv = GetTypedValue(dtr.GetProviderSpecificValue(j), tc, typeString, noNilStrConversion, convreal);
							tvArray[x] = tv;
							x++;
						}
						tvArray[x] = new TypedValue(RTLE);		// End of one row
						x++;
					}
				}
				tvArray[x] = new TypedValue(RTLE);			// End of the whole datatable
				x++;
			}
			tvArray[x] = new TypedValue(RTLE);
			x++;	// Not needed as is not used
			return new ResultBuffer(tvArray);
		}

		private TypedValue GetTypedValue(object value, TypeCode tc, string typeString, bool nullConv, bool numConv)
		{
			// Maps one database field to one LISP atom. Null in any form (null, DBNull, or an
			// INullable reporting null) gives an empty string when nullConv is true and nil
			// otherwise. Everything else becomes a string, except provider numbers when numConv is
			// set.
			if(value == null || Convert.IsDBNull(value) || (value is INullable && ((INullable)value).IsNull))
			{
				if(nullConv)
					return new TypedValue(RTSTR, "");
				return new TypedValue(RTNIL);
			}

			if(typeString == "System.Data.OracleClient.OracleNumber")
			{
				OracleNumber on = (OracleNumber)value;
				if(on.IsNull)
					return new TypedValue(RTSTR, "");
				// Commas become dots, so the text has a dot decimal separator whatever the culture
				// printed before it is parsed with Nfi.
				string strval = on.ToString().Replace(",",".");
				if(numConv)
					return new TypedValue(RTREAL, double.Parse(strval,Nfi));
				else
				{
					// When returning value as string, long decimal
					// parts are truncated.
					int len = strval.Length;
					// Long fractions are cut to six decimals only when eleven or more characters
					// follow the dot. For 3.14159265358979 the length is 16, the dot is at index
					// 1, and 15 > 11, so Substring(0, 8) returns 3.141592.
					if(strval.Length > 11 && strval.Contains("."))
					{
						int decSep = strval.IndexOf(".");
						if(len - decSep > 11)
							return new TypedValue(RTSTR,strval.Substring(0,decSep + 7));
					}
					return new TypedValue(RTSTR,strval);
				}
			}
			if(typeString == "System.Data.SqlTypes.SqlDecimal")
			{
				SqlDecimal sd = (SqlDecimal)value;
				if(sd.IsNull)
					return new TypedValue(RTSTR, "");
				string strval = sd.ToString().Replace(",",".");
				if(numConv)
					return new TypedValue(RTREAL, double.Parse(strval,Nfi));
				return new TypedValue(RTSTR,strval);
			}
			if(typeString == "System.Data.OracleClient.OracleDateTime")
			{
				OracleDateTime odt = (OracleDateTime)value;
				if(odt.IsNull)
					return new TypedValue(RTSTR, "");

				// Only the date part is kept; the time of day is dropped before formatting with
				// Dtfs.
				DateTime odtime = new DateTime(odt.Year, odt.Month, odt.Day);
				return new TypedValue(RTSTR,odtime.ToString(Dtfs));
			}
			if(typeString == "System.DateTime")
			{
				DateTime odt = (DateTime)value;
				DateTime odtime = new DateTime(odt.Year, odt.Month, odt.Day);
				return new TypedValue(RTSTR, odtime.ToString(Dtfs));
			}
			//Strings and may be other (dates, small ints, ?etc.)
			if(value.ToString() == "Null")
				return new TypedValue(RTSTR, "");

			// Remaining types are returned as their ToString text; a value printing as Null was
			// already turned into an empty string above, regardless of nullConv.
			return new TypedValue(RTSTR,value.ToString());
		}

		//The global acedPutSym function puts data in the AutoLISP database as a global.
		public static int AcadPutSym(string varname, TypedValue tv)
		{
			// Wraps one atom in a new ResultBuffer and passes its native pointer, so the LISP
			// symbol varname takes that value. The result is acedPutSym's RT status, which every
			// caller in this class ignores.
			ResultBuffer rb = new ResultBuffer();
			rb.Add(tv);
			return acedPutSym(varname, rb.UnmanagedObject);
		}
		public static int AcadPutSym(string varname, ResultBuffer rb)
		{
			return acedPutSym(varname, rb.UnmanagedObject);
		}
		public static ResultBuffer AcadGetSym(string varname, ref int stat)
		{
			// Reads through Document.GetLispSymbol and returns only the string form of the value,
			// in a one-item buffer. It returns null when no document is active or the symbol has
			// no value.
			ArxApplication.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.
				DocumentManager.MdiActiveDocument;
			if (acDoc == null)
				return null;

			ResultBuffer rb = new ResultBuffer();
			object rval = acDoc.GetLispSymbol(varname);
			if (rval == null)
				return null;

			rb.Add(new TypedValue(RTSTR, rval.ToString()));
			return rb;
		}
		// This executes the LISP function
		public static ResultBuffer InvokeLisp(ResultBuffer args, ref int stat)
		{
			// The buffer is passed unchanged to Application.Invoke and its result returned as is.
			return ArxApplication.Core.Application.Invoke(args);
		}
		// WCMatch implementation
		public bool WcMatch(string str, string pattern)
		{
			// Mimics AutoCAD wildcard matching: after escaping, * matches any run, ? any one
			// character, # a digit and @ an ASCII letter, and other characters match literally and
			// case-sensitively. Only the start is anchored, so the patterns P#* and P1 both accept
			// P1 DATA. An empty pattern never matches.
			if(pattern == string.Empty)
				return false;
			Regex re = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".").Replace("\\#", "[0-9]").Replace("@", "[A-Za-z]"));
			return  re.IsMatch(str);
		}

		public int findfile(string filename, ref string filepath)
		{
			try
			{
				// Resolves the name through AutoCAD's FindFile with the active database. On
				// success filepath receives the result and RTNORM is returned; on any exception
				// the message is printed with its source prefix, RTERROR is returned, and filepath
				// keeps its earlier value.
				filepath = HostApplicationServices.Current.FindFile(filename,
					ArxApplication.Core.Application.DocumentManager.MdiActiveDocument.Database, FindFileHint.Default);
				return RTNORM;
			}
			catch (AcadRuntime.Exception er)
			{
				WriteMessage("AutoCad: " + er.Message + "\n");
				return RTERROR;
			}
			catch (Exception er)
			{
				WriteMessage("System: " + er.Message + "\n");
				return RTERROR;
			}
		}

		private TypedValue str2tv(string value)
		{
			return new TypedValue(RTSTR, value);
		}

		private TypedValue rtt2tv(bool value)
		{
			return new TypedValue(RTT, value);
		}

		[AcadRuntime.LispFunction("vid_setcurdirtobasedir")]
		public object vid_setcurdirtobasedir(ResultBuffer rb)
		{
			// baseDirectory is filled in this class only by vid_vidpath, so before the first
			// vid_vars call this returns nil without changing the directory.
			if (baseDirectory == string.Empty)
				return new TypedValue(RTNIL);

			Directory.SetCurrentDirectory(baseDirectory);
			return new TypedValue(RTT);
		}

		/**************************************************************************/
		[AcadRuntime.LispFunction("ssgetfirst1")]
		public ResultBuffer GetFirstSelectionSet(ResultBuffer rb)
		{
			 try
			{
			   // Prompts the user for a selection and returns a flat buffer with one pair for each
			   // valid selected object: a DXF Int32 item with value 0, then the ObjectId as a soft
			   // pointer. Any SystemException gives a buffer holding just the short 0.
			   ArxApplication.Document activeDoc = ArxApplication.Core.Application.DocumentManager.MdiActiveDocument;
               Editor ed = activeDoc.Editor;
			   PromptSelectionResult tryNewResults = ed.GetSelection();
			   SelectionSet newSelectionSet = tryNewResults.Value;

				SelectionSetValidObjectEnumerator e = newSelectionSet.GetEnumerator();
				ResultBuffer resbuf = new ResultBuffer();
				while(e.MoveNext())
				{
					SelectedObject so = e.Current;
					resbuf.Add(new TypedValue((int)DxfCode.Int32,0));
					resbuf.Add(new TypedValue((int)DxfCode.SoftPointerId, so.ObjectId));
				}
				return(resbuf);
        }
			catch(SystemException)
			{
				return new ResultBuffer(new TypedValue(RTSHORT, 0));
			}
		}

		/**************************************************************************/
		// Enables the use of other programs
		// Function adds required variables
		// param: string, program to be executed
		[AcadRuntime.LispFunction("vid_vars")]
		public object vid_vars(ResultBuffer rb)
		{
			// Takes one string naming an application tag of the configuration file; a null, empty,
			// non-string or blank argument returns nil without reading anything.
			if (rb == null)
			{
				WriteMessage("Invalid vid_vars call.\n");
				return new TypedValue(RTNIL);
			}

			ResultBufferEnumerator resbuftrav = rb.GetEnumerator();
			if (!resbuftrav.MoveNext())
			{
				WriteMessage("Invalid vid_vars call.\n");
				return new TypedValue(RTNIL);
			}

			TypedValue tmpTv = resbuftrav.Current;
			if (tmpTv.TypeCode != RTSTR)
			{
				WriteMessage("Invalid vid_vars call parameter.\n");
				return new TypedValue(RTNIL);
			}

			string sParamStr = tmpTv.Value.ToString();
			if (string.IsNullOrWhiteSpace(sParamStr))	//Nothing to do here
				return new TypedValue(RTNIL);

			return vid_vidpath(sParamStr);
		}

		private object vid_vidpath(string param)
		{
			// Resolves installation settings and publishes them. A registry entry chosen by a LISP
			// version symbol supplies database settings and the root directory. The configuration
			// file then supplies values keyed by five-letter tags, and the line whose tag equals
			// param's first five letters gives polku and its sym/ and db/ subfolders. Returns the
			// integer 1 on completion, RTNORM when no document is active, and RTERROR for missing
			// registry data or a missing or empty configuration file.
			string vid_polku = "";
			string vid_language = "FIN";
			string vid_autolisp = "aloitus.lsp";
			string vid_viate = "";
			string spolku = "";
			string ipolku = "";
			string vid_custdir = "";
			string vid_userdir = "";
			string vid_customer = "";
			string vid_adsprog = "";
			string vid_arxprog = "";
			string vid_dbsprog = "";
			int compareLength = 5;
			string asidb = "";
			string vid_vautolisp = "";
			bool vid_os_authentication = false;
			string vid_schema = "";

			// Only the first five characters, uppercased, are compared, so param virqmxyz and
			// VIRQM select the same line.
			string contentOfLine = param.Substring(0, Math.Min(compareLength, param.Length)).ToUpper();	// Params are ATAB, VIATE, ... = As in cfg file
			string cfgFilename = "";	//With full path
			ArrayList alArray = new ArrayList();			// Process contents for file
			string[] sArray = new string[5];				// Content of one line, to be processed

			// The shared path fields are cleared first, so paths from an earlier call do not
			// survive into this one.
			polku = dpolku = fpolku = "";
			ArxApplication.Document acCurDoc = ArxApplication.Core.Application.DocumentManager.MdiActiveDocument;
			if (acCurDoc == null)	//Safety check
				return RTNORM;

			// When the version symbol has no value the registry is skipped, and vid_cfgname and
			// rootDirectory keep whatever they last held.
			object railo = acCurDoc.GetLispSymbol("NP_FINVP_NPVER");
			if (railo != null)
			{
				string tmp = railo.ToString();
				int majorver = 0;
				// The first two characters are parsed as the major version; non-numeric text or a
				// one-character value leaves 0, which ends in the invalid-version error. Versions
				// above 20, 18 to 20, and 1 to 17 select three different key layouts, each built
				// with the full symbol text.
				if (tmp.Length > 1)
					int.TryParse(tmp.Substring(0, 2), out majorver);

				string regkey = "SOFTWARE\\";
				if (majorver > 20)
				{
					regkey = regkey + @"Brimeto\Beldalio\" + tmp + @"\NP_Acad\FinnishValuePack";
				}
				else if (majorver > 17)
				{
					regkey = regkey + "CyvoVo\\Beldalio\\" + tmp;
					if (!tmp.StartsWith("18"))
						regkey += "\\NP_Acad";

					regkey += "\\FinnishValuePack";
				}
				else if (majorver > 0)
					regkey = regkey + "Dalremex\\ValuePack\\" + tmp;
				else
				{
					WriteMessage("Invalid ValuePack platform version.");
					return RTERROR;
				}

				// Opened read-only under HKEY_LOCAL_MACHINE; a missing key returns RTERROR before
				// the configuration file is read.
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(regkey);
				if (rk == null)
				{
					WriteMessage("GARNOTRO platform version " + tmp + " :  registered installation data not found.");
					return RTERROR;
				}

				object rko = rk.GetValue("DbConnectString");
				if (rko != null)
				{
					databaseName = rko.ToString();
					asidb = databaseName;
				}
				rko = rk.GetValue("DbOsAuthentication");
				// Both flags become true only when the stored value's text is exactly 1.
				vid_os_authentication = rko != null && rko.ToString() == "1";
				rko = rk.GetValue("DbSQLServer");
				useSQLServer = rko != null && rko.ToString() == "1";
				rko = rk.GetValue("DbDefaultSchema");
				if (rko != null)
				{
					vid_schema = rko.ToString();
				}
				rko = rk.GetValue("RootDirectory");
				if (rko != null)
				{
					// Trailing separators are trimmed and exactly one is added back, so values
					// with and without a trailing backslash give the same root. The configuration
					// file then becomes vpconfig.cfg in that folder.
					rootDirectory = rko.ToString().TrimEnd('\\', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
					vid_cfgname = rootDirectory + "vpconfig.cfg";
				}
			}
			// cfgFilename receives the resolved path, which is checked again for existence before
			// reading.
			if (RTNORM != findfile(vid_cfgname, ref cfgFilename))
			{
				WriteMessage("CFG file " + vid_cfgname + " not found.");
				return RTERROR;
			}

            try
            {
                FileInfo fileExists = new FileInfo(cfgFilename);
                if (!fileExists.Exists)
                {
                    WriteMessage("File " + cfgFilename + " not found.");
                    return RTERROR;
                }
                using (StreamReader sr = File.OpenText(cfgFilename))
                {
                    string line = null;
                    while ((line = sr.ReadLine()) != null)
                    {
                        alArray.Add(line);
                    }
                }
            }
            catch (Exception er)
            {
                WriteMessage(er.Message);
                return RTERROR;
            }

            if (alArray.Count < 1)
            {
                WriteMessage("CFG file is empty.");
                return RTERROR;
            }

            char[] chrs = " ".ToCharArray();
			foreach (string sLine in alArray)		//Process all avaliable paths to one by one
			{
				string temp = sLine.Trim();
				// Lines whose first non-blank character is a semicolon are comments, and a line
				// needs a tag plus at least one value to count.
				if (temp == "" || temp[0] == ';')				// Empty or a comment line
					continue;

				string[] tokens = null;
				tokens = temp.Split(chrs, StringSplitOptions.RemoveEmptyEntries);
				if(tokens.Length < 2)
					continue;

				// sArray is refilled for every line, with missing tokens set to empty strings, so
				// values never carry over from an earlier line. The tag token is uppercased and
				// cut to five characters, so LANGUAGE matches LANGU.
				for (int i = 0; i < 4; i++)			//Check all lines for content looking for this
				{
					if (i < tokens.Length)
					{
						string tt = tokens[i].Trim();
						if (i == 0)
						{
							tt.ToUpper();
							sArray[i] = tt.ToUpper().Substring(0, Math.Min(compareLength, tt.Length));
						}
						else
							sArray[i] = tt;
					}
					else
						sArray[i] = "";
				}

				// The chain is ordered, and the fixed tags are tested before the param match. So
				// vid_vars VIATE sets vid_viate but never polku, and a param equal to another
				// fixed tag, such as CUSTD, is never treated as an application.
				if(sArray[0] == "VIATE")
					vid_viate = rootDirectory + sArray[1];
				else if(sArray[0] == "ROOTD")
					vid_polku = rootDirectory + sArray[1];
				else if(sArray[0] == "CUSTD")
					vid_custdir = sArray[1];
				else if(sArray[0] == "LANGU")
					vid_language = sArray[1].Substring(0, Math.Min(9, sArray[1].Length));
				else if(sArray[0] == "USERD")
					vid_userdir = sArray[1];
				else if(sArray[0] == "DBSPR")
					vid_dbsprog = sArray[1];
				else if(sArray[0] == "ADSPR")
					vid_adsprog = sArray[1];
				else if(sArray[0] == "ARXPR")
					vid_arxprog = sArray[1];
                else if (sArray[0] == "CUSTO")
                {
                    // Only the first three characters of the customer value are kept; shorter
                    // values are ignored.
                    if (sArray[1].Length > 2)
                        vid_customer = sArray[1].Substring(0, 3);
                }
				else if(sArray[0] == "DBSDR" && sArray.Length > 2)		// ORACLE or SQL Server
				{
					// Token 2 selects the driver by prefix, OR or SQ, and token 3 is the database
					// name; SQ also forces useSQLServer on, whatever the registry said.
					if(sArray[2].ToUpper().StartsWith("OR"))
						asidb = sArray[3];
					else if(sArray[2].ToUpper().StartsWith("SQ"))
					{
						useSQLServer = true;
						asidb = sArray[3];
					}
				}
				else if(sArray[0] == "LISPV" )
				{
					// Sets the LISP global named vid_lvar followed by token 1 to token 2 as a
					// string; both tokens must be present.
					if(sArray[1] != "" && sArray[2] != "")
					  AcadPutSym("vid_lvar" + sArray[1], str2tv(sArray[2]));
				}
                else if (sArray[0] == "AUTOL")
                {
                    if (sArray[1] != "")
                    {
                        vid_vautolisp = sArray[1];
                        AcadPutSym("vid_autologon", str2tv(vid_vautolisp));
                    }
                }
                else if (sArray[0] == contentOfLine)	//String match, VIRQM, VIATE, etc.
                {
                    // When several lines match, the last one wins. The paths are published here at
                    // once, and again after the license check if it passes, possibly cleared by
                    // then.
                    polku = rootDirectory + sArray[1];
					dpolku = polku + "sym/";
					fpolku = polku + "db/";
					AcadPutSym("polku", str2tv(polku));
					AcadPutSym("dpolku", str2tv(dpolku));
					AcadPutSym("fpolku", str2tv(fpolku));
				}
			}

			// Without a ROOTD line, the base folder defaults to base/ under rootDirectory.
			if(vid_polku == "" && rootDirectory != "")
				vid_polku = rootDirectory + "base/";

			// Testing if program in question can be started
			// Two reasons:
			//		1. Application is not installed in user machine
			//			Is not separated.
			//		2. Some spelling error in application in command
			string atmp = polku + vid_autolisp;
			// Except for VIATE, an application counts as installed only if its folder holds
			// aloitus.lsp. Otherwise a message is shown and the three paths are cleared, but
			// processing continues, and the empty paths are published if the license check passes.
			if((contentOfLine != "VIATE") && findfile(polku + vid_autolisp, ref atmp) != RTNORM)
			{
				if(polku == "")
					WriteMessage("\nUnknown application: " + param);
				else
				{
					WriteMessage("\nApplication " + param + " has not been installed..");
					string noVal = "";
					fpolku = noVal;
					dpolku = noVal;
					polku = noVal;
				}
			}
			// Basedirisset is static, so the process's current directory is captured only on the
			// first call, with / appended. Later calls keep that value even if the current
			// directory changes. If reading it throws, ./ remains.
			if(!Basedirisset)
			{
                baseDirectory = "./";
                try
                {
                    baseDirectory = Directory.GetCurrentDirectory();
                    baseDirectory += "/";
                }
                catch (Exception er)
                {
                    WriteMessage(er.Message);
                }
				Basedirisset = true;
			}
            // Empty customer and user folders fall back to the base directory, and an empty
            // language falls back to FIN.
            if (vid_custdir == "")
				vid_custdir = baseDirectory;
			if(vid_language == "")
				vid_language = "FIN";
			if(vid_userdir == "")
				vid_userdir = baseDirectory;
			ResultBuffer tmpRb = new ResultBuffer();
			tmpRb.Add(new TypedValue(RTSHORT, 63));

			License lic = new License();
			bool succ = true;
			string relInNum = "18";
			// The license is checked with the AUTOL value and a fixed release string, except for
			// two AUTOL values that skip the check. When it fails, no further symbols or static
			// settings are set, yet the function still returns 1.
			if (vid_vautolisp != "POHREK" && vid_vautolisp != "FM")
				succ = lic.CheckLicense(vid_vautolisp, relInNum);
			if(succ)
			{
				// vpolku and viatek both receive the VIATE path, while spolku, ipolku, #smntc and
				// #imntc are always published as empty strings.
				AcadPutSym("vpolku", str2tv(vid_viate));
				AcadPutSym("viatek", str2tv(vid_viate));
				AcadPutSym("polku", str2tv(polku));
				AcadPutSym("dpolku", str2tv(dpolku));
				AcadPutSym("fpolku", str2tv(fpolku));
				AcadPutSym("spolku", str2tv(spolku));
				AcadPutSym("ipolku", str2tv(ipolku));
				AcadPutSym("#smntc", str2tv(""));
				AcadPutSym("#imntc", str2tv(""));
				AcadPutSym("#customer", str2tv(vid_customer));	// Customer number as string
				AcadPutSym("#rootdir", str2tv(vid_polku));
				AcadPutSym("#asidbname", str2tv(asidb));
				AcadPutSym("#basedir", str2tv(baseDirectory));		// For VPMod and other autolisp programs
				AcadPutSym("vid_custdir", str2tv(vid_custdir));
				AcadPutSym("vid_language", str2tv(vid_language));
				AcadPutSym("vid_userdir", str2tv(vid_userdir));
				AcadPutSym("vid_dbsprog", str2tv(vid_dbsprog));
				AcadPutSym("vid_adsprog", str2tv(vid_adsprog));
				if (useSQLServer)
					AcadPutSym("#ssdbname", str2tv(asidb));
				if (vid_arxprog.Length > 2)
					AcadPutSym("vid_arxprog", str2tv(vid_arxprog));
				// These statics carry the database settings to other code in the process.
				// dataSource holds the DBSDR database name if one was read, otherwise the registry
				// connect string, or an empty string.
				dataSource = asidb;
				useOSAuthentication = vid_os_authentication;
				defaultDbSchema = vid_schema;
				AcadPutSym("np_finvp_defaultschema", str2tv(vid_schema));
			}
			return 1;
		}

		/**************************************************************************/
		// Function returns list of requested parameters
		// param: string, program to be executed
		[AcadRuntime.LispFunction("adsvpl2")]
		public object adsvpl2(ResultBuffer rb)
		{
			// Takes one string naming an application tag and returns that application's settings
			// from the configuration file without publishing anything; unlike vid_vars, a blank
			// string is accepted.
			if (rb == null)
			{
				WriteMessage("Invalid adsvpl2 call.\n");
				return new TypedValue(RTNIL);
			}

			ResultBufferEnumerator resbuftrav = rb.GetEnumerator();
			if (!resbuftrav.MoveNext())
			{
				WriteMessage("Invalid adsvpl2 call.\n");
				return new TypedValue(RTNIL);
			}

			TypedValue tmpTv = resbuftrav.Current;
			if (tmpTv.TypeCode != RTSTR)
			{
				WriteMessage("Invalid adsvpl2 call parameter.\n");
				return new TypedValue(RTNIL);
			}

			string sParamStr = tmpTv.Value.ToString();
			return vid_vidpath2(sParamStr);
		}

		private object vid_vidpath2(string param)
		{
			// Reads the file named by vid_cfgname as last set on this instance, so after
			// vid_vidpath has read the registry it uses vpconfig.cfg in rootDirectory. Returns the
			// list (path symfolder viatepath dbsprog adsprog dbflag adflag), with the flags as
			// shorts 0 or 1, or the integer RTERROR when the file is missing or empty.
			string vid_polku = "";
			string vid_dpolku = "";
			string vid_viate = "";
			string vid_dbsprog = "";
			string vid_adsprog = "";
			short vid_db = 0;		// Init for this to be 0
			short vid_ad = 0;		// Init for this to be 0
			int compareLength = 5;

			string contentOfLine = param.Substring(0, Math.Min(compareLength, param.Length)).ToUpper();	// Params are ATAB, VIATE, ... = As in cfg file
			string cfgFilename = "";	//With full path
			ArrayList alArray = new ArrayList();			// Process contents for file
			string[] sArray = new string[5];				// Content of one line, to be processed

			// With cfg file identified, start to read contents
			if (RTNORM != findfile(vid_cfgname, ref cfgFilename))
			{
				WriteMessage("CFG file " + vid_cfgname + " not found.");
				return RTERROR;
			}

			try
			{
				FileInfo fileExists = new FileInfo(cfgFilename);
				if (!fileExists.Exists)
				{
					WriteMessage("File " + cfgFilename + " not found.");
					return RTERROR;
				}
				using (StreamReader sr = File.OpenText(cfgFilename))
				{
					string line = null;
					while ((line = sr.ReadLine()) != null)
					{
						alArray.Add(line);
					}
				}
			}
			catch (Exception er)
			{
				WriteMessage(er.Message);
				return RTERROR;
			}

			if (alArray.Count < 1)
			{
				WriteMessage("CFG file is empty.");
				return RTERROR;
			}

			char[] chrs = " ".ToCharArray();
			foreach (string sLine in alArray)
			{
				string temp = sLine.Trim();
				if (temp == "" || temp[0] == ';')				// Empty or a comment line
					continue;

				string[] tokens = null;
				tokens = temp.Split(chrs, StringSplitOptions.RemoveEmptyEntries);
				if(tokens.Length < 2)
					continue;

				for (int i = 0; i < 4; i++)
				{
					if (i < tokens.Length)
					{
						string tt = tokens[i].Trim();
						if (i == 0)
						{
							tt.ToUpper();
							sArray[i] = tt.ToUpper().Substring(0, Math.Min(compareLength, tt.Length));
						}
						else
							sArray[i] = tt;
					}
					else
						sArray[i] = "";
				}
				// Here the param match is tested first, so adsvpl2 VIATE returns the VIATE folder
				// as the path but leaves the viate item empty.
				if (contentOfLine == sArray[0])	//String match, VIRQM, VIATE, etc.
				{
					vid_polku = rootDirectory + sArray[1];
					vid_dpolku = vid_polku + "sym/";
				}
				else if(sArray[0] == "VIATE")
					vid_viate = rootDirectory + sArray[1];
				else if(sArray[0] == "DBSPR")
					vid_dbsprog = sArray[1];
				else if(sArray[0] == "ADSPR")
					vid_adsprog = sArray[1];
				else if(sArray[0] == "VIDDB")
				{
					// Only the first letter decides: a value starting with y or Y gives 1 and
					// anything else 0, and the last such line in the file wins.
					if(sArray[1].ToUpper()[0] == 'Y')
						vid_db = 1;
					else
						vid_db = 0;
				}
				else if(sArray[0] == "VIDAD")
				{
					if(sArray[1].ToUpper()[0] == 'Y')
						vid_ad = 1;
					else
						vid_ad = 0;
				}
				else if(sArray[0] == "DBSDR")
				{
					// A DBSDR line sets the database flag to 1 when token 1 starts with A or token
					// 2 starts with O, otherwise 0. It overrides an earlier VIDDB line and is
					// overridden by a later one.
					if(sArray[1].ToUpper()[0] == 'A')
						vid_db = 1;
					else if(sArray[2].ToUpper()[0] == 'O')
						vid_db = 1;
					else
						vid_db = 0;
				}
			}

			ResultBuffer retval = new ResultBuffer();
			retval.Add(new TypedValue(RTLB));
			retval.Add(new TypedValue(RTSTR, vid_polku));
			retval.Add(new TypedValue(RTSTR, vid_dpolku));
			retval.Add(new TypedValue(RTSTR, vid_viate));
			retval.Add(new TypedValue(RTSTR, vid_dbsprog));
			retval.Add(new TypedValue(RTSTR, vid_adsprog));
			retval.Add(new TypedValue(RTSHORT, vid_db));
			retval.Add(new TypedValue(RTSHORT, vid_ad));
			retval.Add(new TypedValue(RTLE));
			return retval;
		}

		/**************************************************************************/
		[AcadRuntime.LispFunction("ads_glrevp")]
		public object revPolyline(ResultBuffer rb)
		{
			// Reverses the vertex order of an LWPOLYLINE, given by entity name, in place, so its
			// ObjectId stays the same. Returns 1 on success and nil for a missing or invalid
			// argument, a 2D polyline, or any other entity type.
			if(rb == null)
				return new TypedValue(RTNIL);

			ResultBufferEnumerator resbuftrav = rb.GetEnumerator();
			if(!resbuftrav.MoveNext())
				return new TypedValue(RTNIL);

			TypedValue tv = resbuftrav.Current;
			if(tv.TypeCode != RTENAME) 
				return new TypedValue(RTNIL);

			if(tv.Value == null)
				return new TypedValue(RTNIL);

			Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
			ObjectId IdPolyline = (ObjectId)tv.Value;
			if(IdPolyline.IsNull || !IdPolyline.IsValid || IdPolyline.IsErased || IdPolyline.IsEffectivelyErased)
			{
				WriteMessage("\nEntity is null or not valid.");
				return new TypedValue(RTNIL);
			}

			Database db = IdPolyline.Database;
			TransactionManager tm = db.TransactionManager;
			// A read-only pass rejects Polyline2d entities by type name before any write is
			// attempted; leaving the using block without Commit ends the read transaction.
			using(Transaction tr = tm.StartTransaction())
			{
				Entity ent = (Entity)tr.GetObject(IdPolyline, OpenMode.ForRead);
				if(ent.GetType().Name == "Polyline2d")
				{
					WriteMessage("\nOnly LWPOLYLINE can be reversed.\n");
					return new TypedValue(RTNIL);
				}
			}
			using (Transaction tr = tm.StartTransaction())
			{
				Polyline pline = new Polyline();
				// Opened for write through the transaction manager. The check compares the exact
				// type name Polyline, so derived types are rejected as well.
				Entity ent = (Entity)tm.GetObject(IdPolyline, OpenMode.ForWrite, true);	// true = allow open locked objs.
				if(ent.GetType().Name == "Polyline")
					pline = (Polyline)ent;
				else {
					tr.Commit();
					WriteMessage("Entity is not polyline.");
					return new TypedValue(RTNIL);
				}
				int numberOfVertices = pline.NumberOfVertices;
				//Reverse
				List<AcadGeom.Point2d> points = new List<AcadGeom.Point2d>();
				List<double> bulges = new List<double>();
				// Every vertex added below takes the last vertex's start width as both its start
				// and end width. After reversal, the polyline therefore has one uniform width
				// except at its new first vertex, which keeps its own widths.
				double startwidth = pline.GetStartWidthAt(numberOfVertices - 1);
				double endwidth = startwidth;
				for(int i=0; i < numberOfVertices; i++)
				{
					points.Add(pline.GetPoint2dAt(i));
					bulges.Add(pline.GetBulgeAt(i));
				}
				int n = numberOfVertices;
				// Reversed copies of vertices n-2 down to 0 are appended after the last vertex,
				// then the first n-1 originals are removed. With P0 P1 P2 and bulges b0 b1 b2, the
				// list grows to P0 P1 P2 P1 P0, and segments P2-P1 and P1-P0 get -b1 and -b0. The
				// new last vertex gets -b2 for a closing segment, and removing two vertices leaves
				// P2 P1 P0 with bulges -b1 -b0 -b2.
				for(int i=numberOfVertices - 2;i >= 0;i--)
				{
					pline.AddVertexAt(n, points[i], i == 0 ? -bulges[numberOfVertices - 1] : 0.0, startwidth, endwidth);
					pline.SetBulgeAt(n-1, -bulges[i]);
					n++;
				}
				for(int i=0;i <numberOfVertices -1;i++)
					pline.RemoveVertexAt(0);
				tr.Commit();
			}
			return 1;
		}
		/**************************************************************************/
		// Finds the intersection points of two lines in xy-plane
		// ADS_GLINT [<point> <point>] or [<ename> <ename>]
		// Source : CPC/GLINT.lsp 
		// param intersection of two lines in xy-plane
		// if intersection cannot be calculated, nil is returned.
		[AcadRuntime.LispFunction("ads_glint")]
		public object ads_glint(ResultBuffer rb)
		{
			// Accepts either (pt1 pt2 ename [mode]) or (ename1 ename2 [mode]); with points, an
			// in-memory line from pt1 to pt2 takes the place of the first entity. Returns a list
			// of 3D intersection points, or nil when the arguments do not fit or no point is
			// found.
			Editor ed=Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
			int triMode = 0;
			bool eka = false;
			bool toka = false;
			bool pp = false;
			int argCount = 2;

			if(rb == null)
				return new TypedValue(RTNIL);

			ResultBufferEnumerator argsRes = rb.GetEnumerator();
			if(!argsRes.MoveNext())
				return new TypedValue(RTNIL);

			TypedValue tmpTv1 = argsRes.Current;	//Either ENAME or point
			if(!argsRes.MoveNext())
				return new TypedValue(RTNIL);

			TypedValue tmpTv2 = argsRes.Current;	//Either ENAME or point

			TypedValue tmpTv3 = new TypedValue();	//Init
			if(argsRes.MoveNext())
			{
				tmpTv3 = argsRes.Current;			//Either ENAME or integer
				argCount++;
			}
			TypedValue tmpTv4 = new TypedValue();	//Init
			if(argsRes.MoveNext())
			{
				tmpTv4 = argsRes.Current;			//Integer. Either tmpTv3 or tmpTv4 must be integer determining triMode
				argCount++;
			}

			AcadGeom.Point3d p1 = new AcadGeom.Point3d();
			AcadGeom.Point3d p2 = new AcadGeom.Point3d();
			Entity ent1, ent2;
			ObjectId id1, id2;

			if(tmpTv1.TypeCode == RT3DPOINT || tmpTv1.TypeCode == RTPOINT)
			{
				if(tmpTv1.TypeCode == RTPOINT)
				{
					AcadGeom.Point2d p2dTemp = (AcadGeom.Point2d)tmpTv1.Value;
					p1 = new AcadGeom.Point3d(p2dTemp.X, p2dTemp.Y, 0.0);
				}
				else
				{
					AcadGeom.Point3d p3dTemp = (AcadGeom.Point3d)tmpTv1.Value;
					p1= new AcadGeom.Point3d(p3dTemp.X, p3dTemp.Y, p3dTemp.Z);
				}
				if(tmpTv2.TypeCode != RTPOINT && tmpTv2.TypeCode != RT3DPOINT)
				{
					ed.WriteMessage("\nSecond parameter was not a point.");
					return(new TypedValue(RTNIL));
				}
				if(tmpTv2.TypeCode == RTPOINT)
				{
					AcadGeom.Point2d p2dTemp = (AcadGeom.Point2d)tmpTv2.Value;
					p2 = new AcadGeom.Point3d(p2dTemp.X, p2dTemp.Y, 0.0);
				}
				else
				{
					AcadGeom.Point3d p3dTemp = (AcadGeom.Point3d)tmpTv2.Value;
					p2= new AcadGeom.Point3d(p3dTemp.X, p3dTemp.Y, p3dTemp.Z);
				}
				pp = true;
				if(argCount < 3)
					return new TypedValue(RTNIL);

				// With points the mode is the fourth argument, and with entity names it is the
				// third; a missing or non-short mode leaves 0.
				if(argCount == 4 && tmpTv4.TypeCode == RTSHORT)
					triMode = short.Parse(tmpTv4.Value.ToString());
			}
			else if(tmpTv1.TypeCode == RTENAME)
			{
				if(tmpTv2.TypeCode != RTENAME)
					return new TypedValue(RTNIL);
				if(argCount > 2 && tmpTv3.TypeCode == RTSHORT)
					triMode = short.Parse(tmpTv3.Value.ToString());
			}
			else
				return new TypedValue(RTNIL);

			// The transaction is only read from and is disposed in finally without commit, which
			// ends it on every path, exceptions included.
			Transaction glTr = null;
			AcadGeom.Point3dCollection pnts = new AcadGeom.Point3dCollection();
			try
			{
			if(pp)
			{
				AcadGeom.Point3d test1 = new AcadGeom.Point3d(p1.X, p1.Y, 0.0);
				AcadGeom.Point3d test2 = new AcadGeom.Point3d(p2.X, p2.Y, 0.0);
				ent1 = new Line(p1, p2);
				eka = true;
				id2 = (ObjectId)tmpTv3.Value;
				Database cddb = id2.Database;
				TransactionManager ctm = cddb.TransactionManager;
				Transaction ctr = ctm.StartTransaction();
				glTr = ctr;
				{
					ent2 = (Entity)ctr.GetObject(id2, OpenMode.ForRead);
					if(ent2.GetType().Name == "Line")
						toka = true;
				}
			}
			else
			{
				id1 = (ObjectId)tmpTv1.Value;
				id2 = (ObjectId)tmpTv2.Value;
				Database db = id2.Database;
				TransactionManager tm = db.TransactionManager;

				Transaction tr = tm.StartTransaction();
				glTr = tr;
				{
				   ent1 = (Entity)tr.GetObject(id1, OpenMode.ForRead);
				   ent2 = (Entity)tr.GetObject(id2, OpenMode.ForRead);
				   if(ent1.GetType().Name == "Line")
						eka = true;
					if(ent2.GetType().Name == "Line")
						toka = true;
				}
			}
			AcadGeom.Plane plane = new AcadGeom.Plane(new AcadGeom.Point3d(0.0, 0.0, 0.0), new AcadGeom.Vector3d(0.0, 0.0, 1.0));
			// Mode bit 32 uses the overload that projects onto the XY plane, and mode bit 1 keeps
			// only points lying on both entities. Otherwise every operand that is a Line is
			// extended, both, only the first, or only the second. So for two lines at mode 0 their
			// extended crossing is returned even when it lies off both segments.
			if((triMode & 32) == 32) //through pl
			{
				if((triMode & 1) == 0 && (eka || toka))
				{
					if(eka && toka)
						IntersectWith(ent1, ent2, Intersect.ExtendBoth, plane, pnts);
					else if(eka)
						IntersectWith(ent1, ent2, Intersect.ExtendThis, plane, pnts);
					else
						IntersectWith(ent1, ent2, Intersect.ExtendArgument, plane, pnts);
				}
				else
					IntersectWith(ent1, ent2, Intersect.OnBothOperands, plane, pnts);
			}
			else
			{
				if((triMode & 1) == 0 && (eka || toka))
				{
					if(eka && toka)
						IntersectWith(ent1, ent2, Intersect.ExtendBoth, pnts);
					else if(eka)
						IntersectWith(ent1, ent2, Intersect.ExtendThis, pnts);
					else
						IntersectWith(ent1, ent2, Intersect.ExtendArgument, pnts);
				}
				else
					IntersectWith(ent1, ent2, Intersect.OnBothOperands, pnts);
			}
			}
			finally
			{
				if(glTr != null)
					glTr.Dispose();
			}
			// When no point is found the result is nil rather than an empty list.
			if(pnts.Count < 1)
				return new TypedValue(RTNIL);

			List<TypedValue>listofTypedValues = new List<TypedValue>();
			listofTypedValues.Add(new TypedValue(RTLB));
			foreach(AcadGeom.Point3d pnt in pnts)
			{
				listofTypedValues.Add(new TypedValue(RT3DPOINT, pnt));
			}
			listofTypedValues.Add(new TypedValue(RTLE));
			return new ResultBuffer(listofTypedValues.ToArray());
		}

		/// <summary>
		/// Holds the overload found by the most recent call of the plane variant; it is looked up
		/// again on every call.
		/// </summary>
		private static MethodInfo myIntersectWith1 = null;

		public static int IntersectWith(
			Entity entity,
			Entity other,
			Intersect intersectType,
			AcadGeom.Plane plane,
			AcadGeom.Point3dCollection points)
		{
			// Calls Entity.IntersectWith through reflection, choosing the overload whose two
			// trailing integers match the pointer size (long in 64-bit processes, int in 32-bit
			// ones), and passes 0 for both. Returns how many points were appended to points, which
			// may already hold items.
			Type[] args = null;
			if(IntPtr.Size > 4)
			{
				args = new Type[]{
								  typeof(Entity),
								  typeof(Intersect),
								  typeof(AcadGeom.Plane),
								  typeof(AcadGeom.Point3dCollection),
								  typeof(long),
								  typeof(long)};
			}
			else 
			{
				args = new Type[]{
								  typeof(Entity),
								  typeof(Intersect),
								  typeof(AcadGeom.Plane),
								  typeof(AcadGeom.Point3dCollection),
								  typeof(int),
								  typeof(int)};
			}

			myIntersectWith1 = typeof(Entity).GetMethod(
			"IntersectWith",
			BindingFlags.Public | BindingFlags.Instance,
			null,
			args,
			null);

			int oldCount = points.Count;
			object[] objArgs = null;
			if(IntPtr.Size > 4)
			{
				objArgs = new object[]{other,
										  intersectType,
										  plane,
										  points,
										  (long)0,
										  (long)0};
			}
			else
			{
				objArgs = new object[]{other,
										  intersectType,
										  plane,
										  points,
										  (int)0,
										  (int)0};
			}
			myIntersectWith1.Invoke(entity, objArgs);

			return points.Count - oldCount;
		}

		/// <summary>
		/// Holds the overload found by the most recent call of the variant without a plane; it is
		/// looked up again on every call.
		/// </summary>
		private static MethodInfo myIntersectWith2 = null;

		public static int IntersectWith(
			Entity entity,
			Entity other,
			Intersect intersectType,
			AcadGeom.Point3dCollection points)
		{
			// Same reflective call as the plane variant, but for the IntersectWith overload
			// without a projection plane; the return is again the number of points appended.
			Type[] args = null;
			if(IntPtr.Size > 4)
			{
				args = new Type[]{
								  typeof(Entity),
								  typeof(Intersect),
								  typeof(AcadGeom.Point3dCollection),
								  typeof(long),
								  typeof(long)};
			}
			else 
			{
				args = new Type[]{
								  typeof(Entity),
								  typeof(Intersect),
								  typeof(AcadGeom.Point3dCollection),
								  typeof(int),
								  typeof(int)};
			}

			myIntersectWith2 = typeof(Entity).GetMethod(
			"IntersectWith",
			BindingFlags.Public | BindingFlags.Instance,
			null,
			args,
			null);

			int oldCount = points.Count;
			object[] objArgs = null;
			if(IntPtr.Size > 4)
			{
				objArgs = new object[]{other,
										  intersectType,
										  points,
										  (long)0,
										  (long)0};
			}
			else 
			{
				objArgs = new object[]{other,
										  intersectType,
										  points,
										  (int)0,
										  (int)0};
			}

			myIntersectWith2.Invoke(entity, objArgs);

			return points.Count - oldCount;
		}

		/**************************************************************************/
		// Public data
#region data

		public DateTimeFormatInfo Dtfi = Common.Dti;
		/// <summary>
		/// GetTypedValue formats dates with Dtfs, and every number parsed or printed in this class
		/// goes through Nfi; both are copied from Common when initialized.
		/// </summary>
		public string Dtfs = Common.Dtfs;
		/// <summary>
		/// Set only by listToArrayList, which clears it on entry and stores an exception message on
		/// failure.
		/// </summary>
		public string errorText = string.Empty;
		/// <summary>
		/// Default configuration file name, replaced by vpconfig.cfg under rootDirectory once
		/// vid_vidpath reads the registry.
		/// </summary>
		private string vid_cfgname = "vidpath.cfg";
		/// <summary>
		/// dataSource, useOSAuthentication and defaultDbSchema are set by vid_vidpath only after a
		/// passing license check, for use by other code in the process.
		/// </summary>
		public static string dataSource = string.Empty;
		public static bool useOSAuthentication = false;
		public static string defaultDbSchema = string.Empty;
		/// <summary>
		/// Set from the registry flag, then forced to true by an SQ driver line in the
		/// configuration file.
		/// </summary>
		public static bool useSQLServer = false;
		public static NumberFormatInfo Nfi  = Common.Nfi;
		/// <summary>
		/// polku, dpolku and fpolku hold the current application folder and its sym/ and db/
		/// subfolders; they are shared by all instances and cleared at the start of each
		/// vid_vidpath call.
		/// </summary>
		private static string polku ="";
		private static string dpolku ="";
		private static string fpolku ="";
		/// <summary>
		/// Once taken from the registry it ends with exactly one directory separator, and
		/// configuration paths are appended to it directly.
		/// </summary>
		public static string rootDirectory = string.Empty;
		public static string databaseName = string.Empty;
		/// <summary>
		/// Filled once per process by vid_vidpath from the current directory, with / appended, and
		/// used by vid_setcurdirtobasedir and as the default customer and user folder.
		/// </summary>
		public static string baseDirectory = string.Empty;	//Get base + specific directory from root directory
		private static bool Basedirisset = false;
#endregion
	}
}
