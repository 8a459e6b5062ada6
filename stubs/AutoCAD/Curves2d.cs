// Stand-in for Autodesk.AutoCAD.Geometry 2D curves: circular arcs (from two points and a bulge), parameter intervals, sample points, integer collections.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public class IntegerCollection : List<int>
    {
        public IntegerCollection() { }
        public IntegerCollection(int capacity) : base(capacity) { }
    }

    public class Interval
    {
        public Interval(double lowerBound, double upperBound, double tolerance) { LowerBound = lowerBound; UpperBound = upperBound; }
        public double LowerBound { get; }
        public double UpperBound { get; }
    }

    public abstract class Curve2d : Entity2d
    {
        public abstract Interval GetInterval();
        public abstract Point2d EvaluatePoint(double param);
        public virtual Point2d StartPoint => EvaluatePoint(GetInterval().LowerBound);
        public virtual Point2d EndPoint => EvaluatePoint(GetInterval().UpperBound);
        /// <summary>Points evenly spaced in parameter from the start to the end.</summary>
        public Point2d[] GetSamplePoints(int numSample)
        {
            var iv = GetInterval();
            var pts = new Point2d[Math.Max(numSample, 2)];
            for (int i = 0; i < pts.Length; i++) pts[i] = EvaluatePoint(iv.LowerBound + (iv.UpperBound - iv.LowerBound) * i / (pts.Length - 1));
            return pts;
        }
    }

    public class Curve2dCollection : List<Curve2d> { }

    /// <summary>A circular arc; its parameter is the angle turned from the start point (0 .. included angle).</summary>
    public class CircularArc2d : Curve2d
    {
        Point2d start;
        double sweep; // signed: positive counter-clockwise
        public CircularArc2d() { }
        public CircularArc2d(Point2d center, double radius) { Center = center; Radius = radius; start = center + new Vector2d(radius, 0); sweep = 2 * Math.PI; }
        public Point2d Center { get; private set; }
        public double Radius { get; private set; }

        /// <summary>The arc from startPoint to endPoint; bulge is tan(included angle / 4) (bulgeFlag false) or the arc's height over the chord (true).</summary>
        public CircularArc2d Set(Point2d startPoint, Point2d endPoint, double bulge, bool bulgeFlag)
        {
            double chord = startPoint.GetDistanceTo(endPoint);
            if (bulgeFlag) bulge = chord == 0 ? 0 : 2 * bulge / chord;
            if (bulge == 0 || chord == 0) throw new ArgumentException("eDegenerateGeometry");
            sweep = 4 * Math.Atan(bulge);
            Radius = chord / (2 * Math.Abs(Math.Sin(sweep / 2)));
            Point2d mid = startPoint + (endPoint - startPoint) / 2;
            double h = chord / 2 / Math.Tan(sweep / 2); // from the chord's midpoint to the centre, left of the chord
            Vector2d left = (endPoint - startPoint).GetNormal().GetPerpendicularVector();
            Center = mid + left * h;
            start = startPoint;
            return this;
        }

        public override Interval GetInterval() => new Interval(0, Math.Abs(sweep), 1e-9);
        public override Point2d EvaluatePoint(double param) => Center + (start - Center).RotateBy(Math.Sign(sweep) * param);
    }
}
