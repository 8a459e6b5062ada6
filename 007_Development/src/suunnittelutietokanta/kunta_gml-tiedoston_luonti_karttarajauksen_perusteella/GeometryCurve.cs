/*
 * Holds one curve piece as 2D points, either straight segments or a three-point arc (start,
 * middle, end), and turns it into AutoCAD bulge vertices. Both vertex lists take their arc bulge
 * from Bulge.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace AreaPlanningKuntaGml {
    public class GeometryCurve {
        public bool IsArc { get; private set; } = false;
        public List<Point2d> Pts { get; private set; }

        public GeometryCurve(List<Point2d> pts, bool isArc = false) {
            Pts = pts;
            // The arc flag is kept only for exactly three points; any other count stays straight
            // segments.
            if (pts?.Count == 3) {
                IsArc = isArc;
            }
        }
        public bool IsValid {
            get {
                return Pts?.Count > 1;
            }
        }
        /// <summary>
        /// Endpoints closer than 0.0001 count as the same point.
        /// </summary>
        public bool IsClosed {
            get {
                return IsValid
                    ? Pts.First().GetDistanceTo(Pts.Last()) < 0.0001
                    : false;
            }
        }
        public List<BulgeVertex> BulgeVertices {
            get {
                return IsValid
                    ? IsArc
                        ? new List<BulgeVertex>() { new BulgeVertex(Pts[0], Bulge), new BulgeVertex(Pts[2], 0.0) }
                        : Pts.Select(x => new BulgeVertex(x, 0.0)).ToList()
                    : new List<BulgeVertex>();
            }
        }
        /// <summary>
        /// Leaves out the end point, so consecutive pieces can be appended without repeating a
        /// shared vertex.
        /// </summary>
        public List<BulgeVertex> BulgeVerticesExceptLast {
            get {
                return IsValid
                    ? IsArc
                        ? new List<BulgeVertex>() { new BulgeVertex(Pts[0], Bulge) }
                        : Pts.Select(x => new BulgeVertex(x, 0.0)).Take(Pts.Count - 1).ToList()
                    : new List<BulgeVertex>();
            }
        }
        public double Bulge {
            get {
                if (!IsArc) {
                    return 0.0;
                }
                // Example: (0,0),(1,1),(2,0) give vector angles π/4 and 3π/4, so tan(3π/4) = -1, a
                // clockwise half circle.
                var vec1 = Pts[1] - Pts[0];
                var vec2 = Pts[1] - Pts[2];
                return Math.Tan((Math.PI - vec1.Angle + vec2.Angle) / 2);
            }
        }
    }
}
