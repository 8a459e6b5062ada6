namespace Cyvovo.Beldalio.SolteVel.Common
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;
	using GARNOTRO.Soundings.InfraFileReader;

	/// <summary>
	/// The checker for the infra versions: rows, metering formats and laboratory values come from the
	/// InfraTransferMap of the SoundingTypeSelector for the version the FO row names (default 2.4).
	/// </summary>
	public partial class TransferFileChecker
	{
		/// <summary>
		/// Number of the line being checked, kept by the dropped lines.
		/// </summary>
		public static int? lineN;

		/// <summary>
		/// The line in the file of each line of the current text: the passes drop lines (null: none yet).
		/// </summary>
		private List<int> fileLines;

		private int FileLine(int n)
		{
			return fileLines == null ? n + 1 : fileLines[n];
		}

		private InfraTransferMap infraMap;
		private bool autoSecondaryId;
		private int secondaryId = -1;

		private void SetInfraTransfer(SoundingTypeSelector sts, bool autoSecondaryId)
		{
			this.infraMap = sts.InfraTransferMap;
			this.autoSecondaryId = autoSecondaryId;
			this.lbTypes = new StringMap();
			foreach (KeyValuePair<string, string> lb in infraMap.Lbs)
				this.lbTypes[lb.Value] = lb.Key;
		}

		private bool IsInfraHeader(string first, string[] split)
		{
			if (first == "FO" && split.Length > 1)
				foreach (TransferFileDataLink.InfraVersion v in Enum.GetValues(typeof(TransferFileDataLink.InfraVersion)))
					if (TransferFileDataLink.VersionToString(v) == split[1])
						infraMap.CurrentInfraVersion = v;
			return TransferFileDataLink.GetHeaderList(infraMap.CurrentInfraVersion).Contains(first);
		}

		/// <summary>
		/// Rows that came with infra version 2 (KJ, OM, ML, OR, AT, HT, EM, ZP, TP, LP).
		/// </summary>
		private bool IsInfraVersion2Row(string line)
		{
			string first = line.Split(null)[0];
			return TransferFileDataLink.GetHeaderList(infraMap.CurrentInfraVersion).Contains(first)
				&& !TransferFileDataLink.GetHeaderList(TransferFileDataLink.InfraVersion.IM10).Contains(first);
		}

		/// <summary>
		/// Meterings are counted by their method in the context; TT rows (with standard and sampler) and
		/// the rows of version 2 have as many fields as the reader reads, the rest of the line joins the last.
		/// </summary>
		private bool HasInfraFieldCount(ref string line, string start)
		{
			string format;
			if (IsNumeric(start))
				return true;
			if (start != "TT" && !IsInfraVersion2Row(start))
				return false;
			return InfraConverter.FORMATS.TryGetValue(start, out format) && HasFieldCount(ref line, 2, format.Split(' ').Length + 1, true);
		}

		private bool HasInfraFieldTypes(ref string line, string start)
		{
			string format;
			if (start == "TT")
				return HasFieldProperTypes(ref line, "C i t t t");
			return IsInfraVersion2Row(start) && InfraConverter.FORMATS.TryGetValue(start, out format) && HasFieldProperTypes(ref line, format);
		}

		/// <summary>
		/// A metering row by the format of its method in the infra version. A field of two types takes the one
		/// that the last word of the column order names (4[H/P]: the 4th field H gives the first, P the second).
		/// Methods the map does not hold go to the reader as they are when it knows them.
		/// </summary>
		private bool HasInfraMeteringTypes(ref string line, string method)
		{
			string id = method.ToLower();
			if (!infraMap.Formats.ContainsKey(id))
				return InfraConverter.TT_FORMATS.ContainsKey(method);

			List<string> formats = SoundingTypeSelector.GetOverloadedFormats(Regex.Replace(infraMap.Formats[id], @"\bN\b", "t"));
			Match m = Regex.Match(infraMap.Columns[id].Last(), @"^(\d+)\[(\w+)/(\w+)\]$");
			string[] fields = line.Split(null);
			int n = m.Success ? Convert.ToInt32(m.Groups[1].Value) : 0;
			bool second = m.Success && fields.Length >= n && fields[n - 1].ToUpper() == m.Groups[3].Value;
			return HasFieldProperTypes(ref line, formats[second ? 1 : 0], true);
		}

		/// <summary>
		/// With autoSecondaryId the points without an id of their own that follow a primary point (one with
		/// its id) get the ids H01, H02, ...
		/// </summary>
		private string SecondaryPointId(string id)
		{
			if (id != null)
				secondaryId = 0;
			else if (autoSecondaryId && secondaryId >= 0)
				return "H" + (++secondaryId).ToString("00");
			return null;
		}
	}
}
