using System;
using LanvoVioNet;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    public class Geodetic
    {
        public Geodetic()
        {
        }

        /// <summary>
        /// Calculates the Line distance in Ab coordinates
        /// </summary>
        /// <param name="x1">First point x-coordinate</param>
        /// <param name="y1">First point y-coordinate</param>
        /// <param name="x2">Second point x-coordinate</param>
        /// <param name="y2">Second point y-coordinate</param>
        /// <param name="x3">Third point x-coordinate</param>
        /// <param name="y3">Third point y-coordinate</param>
        /// <param name="a">Calculated a coordinate</param>
        /// <param name="b">Calculated b coordinate</param>
        /// <returns>True if success</returns>
        public static bool AbLength(double x1, double y1, double x2, double y2, double x3, double y3, ref double a, ref double b)
        {
            double azimuth = 0;
            double length1 = 0;
            double length2 = 0;
            a = b = 0;
            if (Gdkt(x1, y1, x2, y2, ref azimuth, ref length1) == false)
                return false;
            Gdkt(x1, y1, x3, y3, ref azimuth, ref length2);
            a = azimuth * Math.Cos( length2 - length1);
            b = azimuth * Math.Sin( length2 - length1);
            return true;
        }

        /// <summary>
        /// Calculates azimuth and length between two points
        /// </summary>
        /// <param name="x1">First point x-coordinate</param>
        /// <param name="y1">First point y-coordinate</param>
        /// <param name="x2">Second point x-coordinate</param>
        /// <param name="y2">Second point y-coordinate</param>
        /// <param name="s">Calculated length between points</param>
        /// <param name="t">Calculated azimuth between points</param>
        /// <returns>True if success</returns>
        public static bool Gdkt(double x1, double y1, double x2, double y2, ref double s, ref double t)
        {
            t = 0;
            double dist_x = x2 - x1;
            double dist_y = y2 - y1;
            s = Math.Sqrt(dist_x * dist_x + dist_y * dist_y);
            if (s == 0)
                return false;
            t = Math.Atan2(dist_y, dist_x);

            return true;
        }

        /// <summary>
        /// Calculates point forward from starting point using azimuth and length between points
        /// </summary>
        /// <param name="x1">Starting point x-coordinate</param>
        /// <param name="y1">Starting point y-coordinate</param>
        /// <param name="x2">Destination point x-coordinate</param>
        /// <param name="y2">Destination point y-coordinate</param>
        /// <param name="s">Length between points</param>
        /// <param name="t">Azimuth between points</param>
        public static void Gdpt(double x1, double y1, ref double x2, ref double y2, double s, double t)
        {
            x2 = x1 + s * Math.Cos(t);
            y2 = y1 + s * Math.Sin(t);
        }

        /// <summary>
        /// Calculates straight and rectangular axis from starting point. Note that i is placed 90 degrees forward or backward relative to each t
        /// </summary>
        /// <param name="x1">starting point x-coordinate</param>
        /// <param name="y1">starting point y-coordinate</param>
        /// <param name="x2">Calculated rectangular point x-coordinate</param>
        /// <param name="y2">Calculated rectangular point y-coordinate</param>
        /// <param name="s">Length on whichs direction the calculations are done</param>
        /// <param name="t">Azimuth on whichs direction the calculations are done</param>
        /// <param name="i">Value determining is the new point placed 90 degrees clockwise or counter clockwise</param>
        public static void Dgptr(double x1, double y1, ref double x2, ref double y2, double s, double t, int i)
        {
            double t_i = t + (Math.PI / 2) * i;
            Gdpt(x1, y1, ref x2, ref y2, s, t_i);
        }

        public static bool AbFromPolyArc(PolyArc parc, Point3d pt, ref double a, ref double b)
        {
            double pa = 0, pb = 0, pl = 0, d, ap = 0, r = 0;
            double alfa1, alfa2, alfa, apu1 = 0, len;
            Point3d ps, pe;
            Arc parci;
            Point3d pi;
            Point3d center;
            bool found = false;

            for (int i = 1; i < parc.Count; i++)
            {
                ps = parc.get_VertexAt(i - 1);
                double bulge = parc.BulgeAt((uint)(i - 1));
                pe = parc.get_VertexAt(i);
                pa = pl;
                if (bulge == 0)
                {                                /* jana */
                    r = 0;
                    len = ps.DistanceToXY(pe);
                    pl += len;
                    if (!AbLength(ps.X, ps.Y, pe.X, pe.Y, pt.X, pt.Y, ref apu1, ref pb))
                        continue;
                    if (apu1 < 0) continue;
                    if (apu1 > len) continue;
                    if ((Math.Abs(pb) >= Math.Abs(b)) && (found))
                        continue;
                    b = pb;
                    a = pa + apu1;
                    found = true;

                }
                else				/* kaari */
                {

                    parci = parc.ArcAt((uint)(i - 1));
                    r = parci.Radius;
                    len = parci.Length;
                    pl += len;
                    pi = parci.Center;

                    alfa1 = pi.Angle(ps);
                    alfa2 = pi.Angle(pe);
                    alfa = pi.Angle(pt);

                    if (alfa1 < 0) alfa1 += (Math.PI * 2);
                    if (alfa2 < 0) alfa2 += (Math.PI * 2);
                    if (alfa <= 0) alfa += (Math.PI * 2);

                    apu1 = 1;
                    if (bulge < 0)
                    {
                        if (alfa1 < alfa2)
                        {
                            alfa1 += (Math.PI * 2);
                            if (alfa < alfa2) alfa += (Math.PI * 2);
                        }
                        if ((alfa2 > alfa) || (alfa1 < alfa)) continue;
                        apu1 = (alfa1 - alfa) / (alfa1 - alfa2);
                    }
                    else
                    {
                        if (alfa1 > alfa2)
                        {
                            alfa2 += (Math.PI * 2);
                            if (alfa < alfa1) alfa += (Math.PI * 2);
                        }
                        if ((alfa2 < alfa) || (alfa1 > alfa)) continue;
                        apu1 = (alfa - alfa1) / (alfa2 - alfa1);
                    }
                    d = pi.DistanceToXY(pt) - r;
                    if (bulge > 0) d = -d;
                    if ((Math.Abs(d) < Math.Abs(b)) || (!found))
                    {
                        b = d;
                        a = pa + apu1 * len;
                        found = true;
                    }
                }
            }

            int tst = 0;

            if (!found || found)
            {									/* taipuu pois */
                pa = pl = 0;
                bool foundp = false;
                for (int i = 1; i < parc.Count - 1; i++)
                {
                    ps = parc.get_VertexAt(i - 1);
                    double bulge = parc.BulgeAt((uint)(i - 1));
                    pe = parc.get_VertexAt(i);
                    pa = pl;
                    pl = parc.GeomLengthAtVertex(i);
                    if (i == 1)
                    {
                        ap = pe.DistanceToXY(pt);
                        apu1 = pl;
                        tst = 1;
                        foundp = true;
                    }
                    else if (pe.DistanceToXY(pt) < ap)
                    {
                        ap = pe.DistanceToXY(pt);
                        apu1 = pl;
                        tst = i;
                    }
                }
                if (!found && !foundp) return false;
                if (foundp)
                {
                    d = parc.get_VertexAt(0).DistanceToXY(pt);
                    if (d < ap) foundp = false;
                    d = parc.get_VertexAt(parc.Count - 1).DistanceToXY(pt);
                    if (d < ap) foundp = false;
                }
                if (!found && !foundp) return false;
                if (found && !foundp) return true;
                if (found)
                    if (foundp && (Math.Abs(ap) >= Math.Abs(b)))
                        return true;

                ps = parc.get_VertexAt(tst - 1);
                double dPrevBulge = parc.BulgeAt((uint)(tst - 1));
                pi = parc.get_VertexAt(tst);
                double dNextBulge = parc.BulgeAt((uint)(tst));
                pe = parc.get_VertexAt(tst + 1);

                alfa1 = ps.Angle(pi);
                alfa2 = pi.Angle(pe);

                if (dPrevBulge != 0)
                {
                    parci = parc.ArcAt((uint)(tst - 1));
                    center = parci.Center;
                    alfa1 = center.Angle(pi);
                    if (dPrevBulge > 0) alfa1 += (Math.PI / 2);
                    else alfa1 -= (Math.PI / 2);

                }
                if (dNextBulge != 0)
                {
                    parci = parc.ArcAt((uint)tst);
                    center = parci.Center;
                    alfa2 = center.Angle(pi);
                    if (dNextBulge > 0) alfa2 += (Math.PI / 2);
                    else alfa2 -= (Math.PI / 2);
                }
                if (alfa1 < 0) alfa1 += (Math.PI * 2);
                if (alfa2 < 0) alfa2 += (Math.PI * 2);

                alfa = alfa2 - alfa1;
                if (alfa < 0) alfa += (Math.PI * 2);
                if (alfa < Math.PI)
                    ap = -ap;

                a = apu1;
                b = ap;

                return true;
            }

            return true;
        }
    }
}
