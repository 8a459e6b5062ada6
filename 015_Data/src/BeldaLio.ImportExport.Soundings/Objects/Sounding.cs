using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Core.Math;
using GARNOTRO.Soundings.InfraFileReader;

namespace Cyvovo.Beldalio.ImportExport.Soundings
{
    public class Sounding
    {
        /// <summary>
        /// Uniquely defining the start of this soundings in the infra soundings file. Starts at 0
        /// </summary>
        public int? FileStartRowNr { get; internal set; }

        public string projectNr { get; private set; }

        public string projectName { get; private set; }

        public Point3D Position { get; set; }

        private string method_;

        public string Method
        {
            get { return method_; }
            set
            {
                method_ = value;
                // Setting Method always rebuilds MethodProperties, which MaxDepth and Points rely
                // on.
                MethodProperties = new SoundingMethodProperties(method_);
            }
        }

        /// <summary>
        /// Not to be confused with the method class, this is a completely different classification property
        /// </summary>
        public int? Class { get; set; }

        public string Id { get; set; }

        public string Standard { get; set; }

        public string Sampler { get; set; }

        public DateTime Date { get; private set; }

        public string CoordsId { get; private set; }

        public double Inclination { get; private set; } = 90;

        public double Azimuth { get; private set; }

        public string EquipmentNr { get; set; }

        public string EquipmentName { get; set; }

        public string Termination { get; set; }

        public string Alignment { get; set; }

        public Dictionary<string, string> Attributes { get; private set; }

        public string StartMethod { get; set; }

        public double StartDepth { get; set; }

        public double? GroundWaterDepth { get; set; }

        public List<double?> WaterTubeLevels { get; private set; }

        public double? WaterTubeFilterLength { get; private set; }

        public List<string> WaterTubeStructure { get; private set; }

        public List<string> WaterTubeInfo { get; private set; }

        public bool WaterTubeIsLocked { get; private set; }

        /// <summary>
        /// each inner list is its own "section" (eg. each inner list has its own method), eg. data rows, note rows, etc.
        /// The first entry in the inner list is the last depth and the rest of the entries are other data
        /// </summary>
        public List<List<InfraFileRow>> DataRows { get; private set; }

        public string Notes => string.Join("\n", text_);

        public void AddText(InfraFileRow textRow)
        {
            // The first cell is skipped, and the remaining cells are joined with single spaces.
            text_.Add(string.Join(" ", textRow.Strings.Skip(1)));
        }

        public void AddNoteToDataRow(InfraFileRow noteRow)
        {
            // Notes that arrive before any data row are dropped.
            if (DataRows.Count == 0) return;
            DataRows.Last().Add(noteRow);
        }

        public SoundingMethodProperties MethodProperties { get; set; }



        public Sounding(InfraFileRow headerRow)
        {
            projectNr = headerRow.TryGetString(1);
            projectName = headerRow.TryGetString(2);
            StartDepth = 0;
            DataRows = new List<List<InfraFileRow>>();
        }

        public bool SetPosition(InfraFileRow positionRow)
        {
            // Column 2 is x and column 1 is y. If any coordinate fails to parse, nothing is
            // changed and false is returned.
            var x = positionRow.TryDouble(2);
            var y = positionRow.TryDouble(1);
            var z = positionRow.TryDouble(3);

            if (!x.HasValue || !y.HasValue || !z.HasValue) return false;
            Position = new Point3D(x.Value, y.Value, z.Value);
            var d = positionRow.TryDate(4);
            // Date and CoordsId keep their previous values when their columns are absent.
            if (d.HasValue) Date = d.Value;
            var s = positionRow.TryGetString(5);
            if (s != null) CoordsId = s;
            return true;
        }

        internal void AddAngles(InfraFileRow row)
        {
            double? azim = row.TryDouble(1);
            if (azim.HasValue)
            {
                Azimuth = azim.Value;
                //Convert azimuth into horisontal angle..
                azim = (90 - azim);
                if (azim < 0) azim = azim + 360;
                //Convert into radians
                azim = azim / 180 * Math.PI;
            }
            else azim = 0;

            double? incl = row.TryDouble(2);
            // A missing inclination means vertical, matching the default of the Inclination
            // property.
            if (!incl.HasValue) incl = 90;
            Inclination = incl.Value;
            incl = incl / 180 * Math.PI;

            // An angle row applies from the depth of the last data row added so far, or from 0
            // before any data row. Angle rows must therefore be read in file order, interleaved
            // with the data rows.
            double startDepth = LastDepth ?? 0.0;


            var methodId = row.TryLong(3);
            int method = methodId.HasValue ? (int)methodId.Value : 0;

            angles_.Add(new Tuple<double, double, double, int>(startDepth, azim.Value, incl.Value, method));

        }

        public void AddAttribute(InfraFileRow attributeRow)
        {
            // Rows with fewer than 3 cells are ignored. A repeated key overwrites the earlier
            // value.
            if (attributeRow.Count < 3) return;
            string key = attributeRow.TryGetString(1);
            string val = attributeRow.TryGetString(2);
            if (Attributes == null) Attributes = new Dictionary<string, string>();
            Attributes[key] = val;
        }


        public bool AddStartData(InfraFileRow row)
        {
            StartMethod = row.TryGetString(2);
            // StartDepth falls back to 0 when column 1 does not parse, even if an earlier row set
            // it.
            StartDepth = 0;
            var t = row.TryDouble(1);
            if (t.HasValue)
                StartDepth = t.Value;
            return true;//so far as we know of, all rows are valid
        }

        public bool AddWaterTubeLevels(InfraFileRow row)
        {
            // Each call replaces the list. It always holds five entries for columns 1 to 5, with
            // null where a column does not parse.
            WaterTubeLevels = new List<double?>(5);
            for (int i = 1; i < 6; i++)
                WaterTubeLevels.Add(row.TryDouble(i));
            return true;
        }

        public bool AddWaterTubeStructure(InfraFileRow row)
        {
            WaterTubeStructure = new List<string>(4);
            WaterTubeStructure.Add(row.GetString(1));
            // Column 2 goes to WaterTubeFilterLength, not into the list.
            WaterTubeFilterLength = row.GetDouble(2);
            WaterTubeStructure.Add(row.GetString(3));
            WaterTubeStructure.Add(row.GetString(4));
            WaterTubeStructure.Add(row.GetString(5));
            return true;
        }


        public bool AddWaterTubeInfo(InfraFileRow row)
        {
            WaterTubeInfo = new List<string>(4);
            WaterTubeInfo.Add(row.GetString(1));
            WaterTubeInfo.Add(row.GetString(2));
            // Column 3 only sets the lock flag, true for "K" in any case, and is not kept in the
            // list.
            WaterTubeIsLocked = string.Equals((row.TryGetString(3)), "K", StringComparison.CurrentCultureIgnoreCase);
            WaterTubeInfo.Add(row.GetString(4));
            WaterTubeInfo.Add(row.GetString(5));
            return true;
        }

        /// <summary>
        /// Each row is an array - but a lot of those only have ONE element. Then, at the end, an optional group of rows containing  notes should be present
        /// </summary>
        /// <param name="row"></param>
        public void AddDataRow(InfraFileRow row)
        {
            DataRows.Add(new List<InfraFileRow> { row });
        }

        public double? LastDepth
        {
            get
            {
                if (DataRows.Count == 0) return null;
                // The first row of each section holds its depth.
                return DataRows.Last()[0].TryDouble(0);
            }
        }

        public double MaxDepth
        {
            get
            {
                double max = 0;
                foreach (var dataRow in DataRows)
                {
                    double? v = dataRow[0].TryDouble(0);
                    if (v == null) continue;
                    // Values beyond ±9900 are skipped so they never count as depth.
                    if (Math.Abs(v.Value) > 9900) continue;

                    // For methods with absolute heights the value is an elevation, so it is turned
                    // into depth below Position.Z. This needs Method and Position to be set first.
                    double depth = (MethodProperties.HasAbsoluteHeights) ? Position.Z - v.Value : v.Value;
                    max = (depth > max) ? depth : max;
                }
                return max;
            }
        }

        /// <summary>
        /// Gets the 3D coordinates of the first point, and all other points defined by the angle/depth-list
        /// </summary>
        public List<Point3D> Points
        {
            get
            {
                //First point..
                var ret = new List<Point3D>();
                ret.Add(Position);
                double prevX = Position.X, prevY = Position.Y, prevZ = Position.Z;
                if (angles_.Count == 0)
                {
                    //There's no angulation-information - the sounding is straight down. Add one more point downwards..
                    ret.Add(new Point3D(prevX, prevY, Position.Z - MaxDepth));
                }
                else
                {
                    //Use a separate depth-value here if the method is not (always) depth relative to ground surface
                    if (angles_[0].Item1 > 0.01)
                        ret.Add(new Point3D(prevX, prevY, Position.Z - angles_[0].Item1));
                    for (int i = 0; i < angles_.Count; i++)
                    {
                        // Each angle segment runs to the start depth of the next angle row. The
                        // last segment runs to MaxDepth.
                        double dd = ((i == angles_.Count - 1) ? MaxDepth : angles_[i + 1].Item1) - angles_[i].Item1;
                        ret.Add(ret.Last() + GetDirection(dd, angles_[i].Item2, angles_[i].Item3));
                    }
                }
                return ret;
            }
        }

        public Point3D GetPoint(double depth)
        {
            //First point..
            var ret = new Point3D(Position.X, Position.Y, Position.Z);
            // Depths above the first angle row (with 0.001 tolerance) are reached by dropping
            // straight down from Position.
            if (angles_.Count == 0 || depth < angles_[0].Item1 + 0.001)
            {
                //There's no angulation-information - the sounding is straight down. Add one more point downwards..
                ret.Z -= depth;
                return ret;
            }
            else
            {
                if (angles_[0].Item1 > 0.01)
                    ret.Z -= angles_[0].Item1;
                for (int i = 0; i < angles_.Count; i++)
                {
                    double nextDepth = ((i == angles_.Count - 1) ? MaxDepth : angles_[i + 1].Item1);
                    // The segment containing the requested depth is only walked partway, and the
                    // loop stops there.
                    bool isLast = nextDepth > depth - 0.001;
                    double dd = (isLast ? depth : nextDepth) - angles_[i].Item1;
                    ret += GetDirection(dd, angles_[i].Item2, angles_[i].Item3);
                    if (isLast) break;
                }
            }
            return ret;
        }

        /// <summary>
        /// gets the delta value (up down up)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="aHor"></param>
        /// <param name="aVer"></param>
        /// <returns></returns>
        private static Vec3D GetDirection(double dd, double aHor, double aVer)
        {
            // Inclination is measured from the horizontal. At 90 degrees the step is purely
            // downward. At 30 degrees with dd = 2, the horizontal part is 1.732 and the drop is 1.
            double hx = dd * Math.Cos(aVer);
            double dz = dd * Math.Sin(aVer);

            double dx = hx * Math.Cos(aHor);
            double dy = hx * Math.Sin(aHor);
            return new Vec3D(dx, dy, -dz);
        }


        public int TerminationCode => SoundingMethodProperties.GetTerminationCode(Termination);


        public string Organization { get; internal set; }

        public string Owner { get; internal set; }


        private List<string> text_ = new List<string>();
        private List<Tuple<double, double, double, int>> angles_ = new List<Tuple<double, double, double, int>>();

        private static Dictionary<string, string> soilGroupCodes_ = new Dictionary<string, string>()
        {
            {"*Tv", "E"},
            {"*Lj", "E"},
            {"*Sa", "H"},
            {"*Si", "H"},
            {"*Hk", "K"},
            {"*Sr", "K"},
            {"*Mr", "M"},
        };

        /// <summary>
        /// Gets the western terms for the soil group codes, "-" will be returned
        /// if it is not present. 
        /// </summary>
        /// <param name="soilTypeCode"></param>
        /// <returns></returns>
        public static string GetSoilGroupCode(string soilTypeCode)
        {
            // The lookup is case sensitive. Null, blank or unknown codes give "-"; for example
            // "*Sa" gives "H".
            if (!string.IsNullOrWhiteSpace(soilTypeCode) && soilGroupCodes_.TryGetValue(soilTypeCode, out string code)) return code;
            return "-";
        }

        public static string GetSoilTypeCode(string soilCode)
        {
            if (soilCode == null) return null;
            // Keeps the last two characters with a "*" prefix, so "XSa" becomes "*Sa". A
            // one-character code is kept whole.
            return "*" + (soilCode.Length > 1 ? soilCode.Substring(soilCode.Length - 2) : soilCode);
        }
    }
}
