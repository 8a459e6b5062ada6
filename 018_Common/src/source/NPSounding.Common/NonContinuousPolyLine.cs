using System;
using System.Collections.Generic;
using LanvoVioNet;
using GARNOTRO.Base.Drawing;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    /// <summary>
    /// Polyline that may contain gaps, kept as separate GeoImagePolyLines
    /// </summary>
    public class NonContinuousPolyLine
    {
        List<GeoImagePolyLine> polyLines;
        string description;
        LineType lineType;
        GeoImageTranslator gt;

        public NonContinuousPolyLine(string description, LineType lineType, GeoImageTranslator gt)
        {
            this.description = description;
            this.lineType = lineType;
            this.gt = gt;

            this.polyLines = new List<GeoImagePolyLine>();
            this.polyLines.Add(new GeoImagePolyLine(description, lineType, gt));
        }

        /// <summary>
        /// Appends a point
        /// </summary>
        /// <param name="p">Point to be appended</param>
        public void Append(Point3d p)
        {
            GetLastPolyLine().Append(p);
        }

        /// <summary>
        /// Appends a line
        /// </summary>
        /// <param name="l">Line to be appended</param>
        public void Append(Line l)
        {
            Point3d lastPoint = GetLastPoint();

            if (lastPoint != null && lastPoint.DistanceTo(l.Point1) < 1e-05)
            {
                Append(l.Point2);
                return;
            }

            Jump(l.Point1);
            Append(l.Point2);
        }

        /// <summary>
        /// Starts a new polyline from the given point
        /// </summary>
        /// <param name="p">First point of the new polyline</param>
        public void Jump(Point3d p)
        {
            polyLines.Add(new GeoImagePolyLine(description, lineType, gt));
            GetLastPolyLine().Append(p);
        }

        /// <summary>
        /// List of GeoImagePolyLines counted as non-broken (new ones will not we drawn where gaps are) 
        /// </summary>
        public List<GeoImagePolyLine> PolyLines
        {
            get
            {
                List<GeoImagePolyLine> polyLines = new List<GeoImagePolyLine>();

                foreach (GeoImagePolyLine polyLine in this.polyLines)
                {
                    if (polyLine.Count > 0)
                        polyLines.Add(polyLine);
                }

                return polyLines;
            }
            set
            {
                this.polyLines = value;
            }
        }

        /// <summary>
        /// Used to query last point in the object
        /// </summary>
        /// <returns>Last point in this.PolyLines</returns>
        public Point3d GetLastPoint()
        {
            GeoImagePolyLine lastPolyLine = GetLastPolyLine();

            if (lastPolyLine.Count > 0)
            {
                Point3d p = lastPolyLine.get_VertexAt(lastPolyLine.Count - 1);
                return p;
            }

            return null;
        }

        /// <summary>
        /// Used to query last PolyLine in the object
        /// </summary>
        /// <returns>Last poly line in this.PolyLines</returns>
        private GeoImagePolyLine GetLastPolyLine()
        {
            if (polyLines.Count > 0)
            {
                return polyLines[polyLines.Count - 1];
            }
            throw new Exception("NonContinuous polyline wasn't properly initialized");
        }
    }
}
