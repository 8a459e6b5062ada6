using System;
using System.Collections.Generic;
using Cyvovo.Beldalio.SolteVel.Common;

namespace Cyvovo.Beldalio.SolteVel.Common
{
	/// <summary>
	/// Identifies soil types and maps them to geo symbols.
	/// </summary>
	public class SoilTypeHandler
	{
		public SoilTypeHandler()
		{
			// Intentionally empty
		}

		/// <summary>
		/// Returns a list of GeoSymbolInfos based on the given soiltypes string.
		/// </summary>
		/// <param name="soilTypes">Soil types making up the symbol-list to return</param>
		/// <returns>List of GeoSymbolInfos for the recognised soil types</returns>
		public static List<GeoSymbolInfo> GetSoilTypeSymbols(string soilTypes)
		{
			List<GeoSymbolInfo> retVal = new List<GeoSymbolInfo>();

			while (soilTypes.Length > 0)
			{
				int n = 1;
				if (soilTypes.Length > 1) n = 2;

				GeoSymbolInfo gs = GetSoilTypeSymbol(soilTypes.Substring(0, n));
				if (gs != null) retVal.Add(gs);
				soilTypes = soilTypes.Substring(n);
			}

			return retVal;
		}

		/// <summary>
		/// Identifies a Soiltype and returns the corresponding GeoSymbol information.
		/// </summary>
		/// <param name="singleSoilType">String to Identify</param>
		/// <returns>GeoSymbolInfo with the information of given soiltype, or null if none found</returns>
		public static GeoSymbolInfo GetSoilTypeSymbol(string singleSoilType)
		{
			switch (singleSoilType)
			{
				case "HM": return new GeoSymbolInfo("NpSoSoilTypeHm", 0.7, 1.4);
				case "TV": return new GeoSymbolInfo("NpSoSoilTypeTv", 0.5, 1.4);
				case "LJ": return new GeoSymbolInfo("NpSoSoilTypeLj", 0.7, 1.4);
				case "SA": return new GeoSymbolInfo("NpSoSoilTypeSa", 0.75, 1.4);
				case "SI": return new GeoSymbolInfo("NpSoSoilTypeSi", 0.7, 1.4);
				case "HK": return new GeoSymbolInfo("NpSoSoilTypeHk", 0.3, 1.4);
				case "SR": return new GeoSymbolInfo("NpSoSoilTypeSr", 0.5, 1.1);
				case "MR": return new GeoSymbolInfo("NpSoSoilTypeMr", 0.7, 1.4);
				case "KI": return new GeoSymbolInfo("NpSoSoilTypeKi", 0.35, 1.4);
				case "LO": return new GeoSymbolInfo("NpSoSoilTypeLo", 0.7, 1.4);
				case "KT": return new GeoSymbolInfo("NpSoSoilTypeKt", 0.7, 1.4);
				case "LL": return new GeoSymbolInfo("NpSoSoilTypeL", 0.7, 1.4);
				case "TT": return new GeoSymbolInfo("NpSoSoilTypeT", 0.7, 1.4);
				case "TA": return new GeoSymbolInfo("NpSoSoilTypeSpecialTa", 0.7, 1.4);
			}
			return null;
		}
	}
}
