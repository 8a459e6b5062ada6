/*
 * Builds a point record either from a pipe-separated text row (line id, station, surface, optional
 * layer) or from an AutoCAD entity's extended data. ToString writes the same row format back. Each
 * constructor sets IsOk only after the required values parse; on failure, fields keep whatever was
 * already assigned.
 */
using System;
using System.Globalization;
using autodesk = Autodesk.AutoCAD;
using da = Autodesk.AutoCAD.DatabaseServices;
using gem = Autodesk.AutoCAD.Geometry;

namespace StringLineEditor
{
  internal class PointInfo
  {
    private string lineId;
    private double station;
    private double surface;
    /// <summary>
    /// Stays 9 when a text row has no parseable fourth field.
    /// </summary>
    private int layerId = 9;
    private bool isSectionEdge;
    private bool isOk;

    internal bool IsOk
    {
      get { return isOk; }
    }

    internal int LayerId
    {
      get { return layerId; }
    }

    internal int StationId
    {
      // Scales station to thousandths and truncates; the small offset absorbs float error, e.g.
      // 12.34499999 gives 12344.99999 + 0.01, so 12345.
      get { return (int)(station * 1000.0 + 0.01); }
    }

    internal string LineId
    {
      get { return lineId; }
    }

    internal double Surface
    {
      get { return surface; }
    }

    internal bool IsSectionEdge
    {
      get { return isSectionEdge; }
    }

    internal PointInfo(string fileRow)
    {
      string[] chk = fileRow.Split('|');

      if (chk.Length < 3)
      {
        return;
      }

      lineId = chk[0];

      if (!double.TryParse(chk[1], NumberStyles.Any, CultureInfo.InvariantCulture, out station))
      {
        return;
      }

      if (!double.TryParse(chk[2], NumberStyles.Any, CultureInfo.InvariantCulture, out surface))
      {
        return;
      }

      isOk = true;

      // Three fields already make a valid row; the layer field is optional.
      if (chk.Length < 4) return;

      if (int.TryParse(chk[3], out int i))
      {
        layerId = i;
      }
    }

    internal PointInfo(string activeLineId, da.Entity ent)
    {
      if (ent is null) return;

      da.ResultBuffer resBuf = ent.XData;

      if (resBuf is null) return;

      // Items 1 to 3 must be doubles holding layer, surface and station; item 0 is not read, and
      // any other type throws into the catch, leaving IsOk false.
      var tVals = resBuf.AsArray();

      if (tVals.Length < 4) return;

      try
      {
        double layerTmp = (double)tVals[1].Value;
        layerId = (int)(layerTmp + 0.001);
        surface = (double)tVals[2].Value;
        station = (double)tVals[3].Value;

        if (tVals.Length > 4)
        {
          isSectionEdge = Math.Abs((double)tVals[4].Value - 1.0) < 0.001;
        }
      }
      catch
      {
        return;
      }

      if (activeLineId != null)
      {
        lineId = activeLineId;
      }
      else
      {
        // Without an active id, surface rounded to two decimals becomes the id, e.g. 3.456 gives
        // "3.46".
        lineId = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", surface);
      }

      isOk = true;
    }

    public override string ToString()
    {
      return FormattableString.Invariant($"{lineId}|{station:0.000}|{surface:0.00}|{layerId:0}");
    }

    public void Dump()
    {
      // Layer 0 is labelled "pinta", every other layer "pohja".
      string layName = layerId == 0 ? "pinta" : "pohja";
      Drawing.WriteLine(string.Format("Paalu = {0:0.000},  pinta = {1:0.00}, kerros = {2}",
                                              station, surface, layName));
    }
  }
}
