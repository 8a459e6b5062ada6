/*
 * Represents one surface triangle as three keys into a separate point dictionary, with text
 * parsing, a distinct-key validity check and an order-independent match used to drop repeated
 * triangles. Its static routines intersect a bounded segment with the plane through three points,
 * and they accept the hit only when an edge-crossing count shows the point lies inside the
 * triangle.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace StringLineEditor
{
    /// <summary>
    /// Surface triangle.
    /// </summary>
    class Triangle
    {
        /// <summary>
        /// Triangle point indexes.
        /// </summary>
        private int[] indexes = new int[3];

        /// <summary>
        /// Returns the internal array itself, so callers can change the triangle's keys through it.
        /// </summary>
        internal int[] Indexes { get { return indexes; } }

        internal Triangle() { }

        internal Triangle(int[] indexesToUse)
        {
            // Stores the passed array itself, not a copy; ToString and IsSimilar read entries 0 to
            // 2.
            indexes = indexesToUse;
        }

        public override string ToString()
        {
            return
                string.Format("{0} {1} {2}", indexes[0], indexes[1], indexes[2]);
        }

        /// <summary>
        /// Read triangle from a text.
        /// </summary>
        /// <param name="imString"></param>
        /// <returns></returns>
        internal bool Read (string imString)
        {
            if (string.IsNullOrEmpty(imString))
                return false;

            char[] separators = new char[] { ' ' };
            string[] strings = imString.Trim().Split(separators, StringSplitOptions.RemoveEmptyEntries);

            if (strings.Length != 3)
                return false;

            // Entries are written as they parse, so a failure on the second or third number leaves
            // the earlier entries already replaced.
            for (int i = 0; i < 3; i++)
            {
                int v;
                if (!int.TryParse(strings[i], out v))
                    return false;
                indexes[i] = v;
            }
            return true;
        }
        /// <summary>
        /// Check if triangle is valid. No duplicate points points etc...
        /// </summary>
        internal bool IsValid
        {
            get
            {
                // Example: keys 4 4 7 give two distinct values against three entries, so the
                // triangle is invalid.
                if (indexes.Distinct().Count() != indexes.Count())
                    return false; // Duplicate point.
                return true;
            }
        }

        /// <summary>
        /// Check if this is similar to other triangle. If it is don't use it.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        internal bool IsSimilar(Triangle other)
        {
            // Checks that each of this triangle's three keys appears in the other, so 1 2 3 and 3
            // 1 2 are similar whatever their order.
            int[] otherInds = other.Indexes;
            if (!otherInds.Contains(indexes[0]))
                return false;
            if (!otherInds.Contains(indexes[1]))
                return false;
            if (!otherInds.Contains(indexes[2]))
                return false;
            return true;
        }

        internal static Point3d? IntersectWithLine(Point3d pl1, Point3d pl2, List<Point3d> trianglePts)
        {
            // Uses the first three points of the list as the triangle corners.
            return IntersectWithLine(pl1, pl2, trianglePts[0], trianglePts[1], trianglePts[2]);
        }

        internal static Point3d? IntersectWithLine(Point3d pl1, Point3d pl2, 
            Point3d pt1, Point3d pt2, Point3d pt3)
        {

            Vector3d v1 = pt2 - pt1;
            Vector3d v2 = pt3 - pt1;

            // Plane through pt1, spanned by the two edges that leave it.
            Plane plane2 = new Plane(pt1, v1, v2);

            LineSegment3d lineSeg = new
                    LineSegment3d(pl1, pl2);
            // The segment is bounded, so a plane hit beyond pl1 or pl2 gives no points.
            Point3d[] intPts = plane2.IntersectWith(lineSeg);
            if (IsNullOrEmpty(intPts))
                return null;

            // Check if intersectionpoint is inside triangle.
            LineSegment3d prjLine = new LineSegment3d(
                intPts[0], (pt1 - pt2).GetNormal() * (intPts[0].DistanceTo(pt1) + intPts[0].DistanceTo(pt2) + intPts[0].DistanceTo(pt3)));

            // Inside test: a probe segment starts at the plane hit and runs in the pt2-to-pt1
            // direction for the summed distances to the three corners, which is long enough to
            // leave the triangle. An odd number of edge crossings means the start is inside; from
            // the centroid, for example, it crosses exactly one edge.
            int nSect = 0;
            // Triangle intersections.
            Tolerance tol = new Tolerance(1e-4,1e-4);
            if (!IsNullOrEmpty(prjLine.IntersectWith(new LineSegment3d(pt1, pt2),tol)))
                nSect++;
            if (!IsNullOrEmpty(prjLine.IntersectWith(new LineSegment3d(pt2, pt3), tol)))
                nSect++;
            if (!IsNullOrEmpty(prjLine.IntersectWith(new LineSegment3d(pt3, pt1), tol)))
                nSect++;
            if (nSect%2 == 0) // If point is outside triangle 0 or 2.
                return null;
            return intPts[0];
        }
        internal static bool IsNullOrEmpty<T>(T[] array)
        {
            // Treats a null array the same as an empty one.
            return array == null || array.Length == 0;
        }
    }
}
