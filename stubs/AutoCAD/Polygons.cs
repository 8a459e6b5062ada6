// Stand-in for Autodesk.AutoCAD.DatabaseServices polygons and their parts: bulge vertices, MPolygon loops, hatch loops, solids, extents, hyperlinks.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class RXObject
    {
        public static DatabaseServices.RXClass GetClass(Type type) => DatabaseServices.RXClass.GetClass(type);
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract class Drawable { } // the namespace as AutoCAD has it; the add-on names nothing in it
}

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public abstract class Filter { } // the namespace as AutoCAD has it; the add-on names nothing in it
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum SegmentType { Line = 0, Arc = 1, Coincident = 2, Point = 3, Empty = 4 }
    public enum LoopDirection { Exterior = 0, Interior = 1, Annotation = 2 }
    public enum HatchObjectType { HatchObject = 0, GradientObject = 1 }

    public class BulgeVertex
    {
        public BulgeVertex(Point2d vertex, double bulge) { Vertex = vertex; Bulge = bulge; }
        public Point2d Vertex { get; set; }
        public double Bulge { get; set; }
    }

    public class BulgeVertexCollection : List<BulgeVertex> { }

    /// <summary>One loop of an MPolygon: its vertices with bulges (the closing vertex repeats the first).</summary>
    public class MPolygonLoop : List<BulgeVertex>
    {
        public MPolygonLoop() { }
    }

    /// <summary>A polygon of loops, each exterior or interior (a hole).</summary>
    public class MPolygon : Entity
    {
        internal List<MPolygonLoop> loops = new List<MPolygonLoop>();
        internal List<LoopDirection> directions = new List<LoopDirection>();
        public MPolygon() { }
        public int NumMPolygonLoops => loops.Count;
        public MPolygonLoop GetMPolygonLoopAt(int index) { var l = new MPolygonLoop(); l.AddRange(loops[index].Select(v => new BulgeVertex(v.Vertex, v.Bulge))); return l; }
        public LoopDirection GetLoopDirection(int index) => directions[index];
        public void SetLoopDirection(int index, LoopDirection direction) => directions[index] = direction;

        /// <summary>Adds a loop; it is exterior unless an odd number of the other loops hold it.</summary>
        public void InsertMPolygonLoopAt(int index, MPolygonLoop loop, bool excludeCrossing, double tolerance)
        {
            if (loop.Count < 3) throw new Exception(ErrorStatus.InvalidInput, "loop");
            var copy = new MPolygonLoop();
            copy.AddRange(loop.Select(v => new BulgeVertex(v.Vertex, v.Bulge)));
            int holders = loops.Count(l => CurveMath.Inside(CurveMath.Outline(l), loop[0].Vertex));
            loops.Insert(index, copy);
            directions.Insert(index, holders % 2 == 0 ? LoopDirection.Exterior : LoopDirection.Interior);
        }

        /// <summary>The indices of the loops that hold the point (on a loop's edge within the tolerance counts as held).</summary>
        public IntegerCollection IsPointInsideMPolygon(Point3d worldPoint, double tolerance)
        {
            var r = new IntegerCollection();
            var p = new Point2d(worldPoint.X, worldPoint.Y);
            for (int i = 0; i < loops.Count; i++)
            {
                var outline = CurveMath.Outline(loops[i]);
                if (CurveMath.Inside(outline, p) || CurveMath.DistanceToOutline(outline, p) <= tolerance) r.Add(i);
            }
            return r;
        }

        public override void TransformBy(Matrix3d m)
        {
            loops = loops.Select(l => { var n = new MPolygonLoop(); n.AddRange(CurveMath.Transform(l, m)); return n; }).ToList();
        }
    }

    /// <summary>A hatch loop: the polyline's vertices when it is one, and its edges as 2D curves.</summary>
    public class HatchLoop
    {
        internal HatchLoop(HatchLoopTypes type, BulgeVertexCollection polyline) { LoopType = type; Polyline = polyline; }
        public HatchLoopTypes LoopType { get; }
        public BulgeVertexCollection Polyline { get; }
        public Curve2dCollection Curves
        {
            get
            {
                var c = new Curve2dCollection();
                foreach (var p in CurveMath.LoopPieces(Polyline))
                    c.Add(p.Bulge == 0 ? (Curve2d)new LineSegment2dCurve(p.A, p.B) : new CircularArc2d().Set(p.A, p.B, p.Bulge, false));
                return c;
            }
        }
    }

    /// <summary>A straight edge of a hatch loop as a 2D curve.</summary>
    internal class LineSegment2dCurve : Curve2d
    {
        readonly Point2d a, b;
        internal LineSegment2dCurve(Point2d a, Point2d b) { this.a = a; this.b = b; }
        public override Interval GetInterval() => new Interval(0, 1, 1e-9);
        public override Point2d EvaluatePoint(double param) => a + (b - a) * param;
    }

    /// <summary>A 2D solid (SOLID): three or four corners.</summary>
    public class Solid : Entity
    {
        internal Point3d[] pts = new Point3d[4];
        public Solid() { }
        public Solid(Point3d p0, Point3d p1, Point3d p2) : this(p0, p1, p2, p2) { }
        public Solid(Point3d p0, Point3d p1, Point3d p2, Point3d p3) { pts = new[] { p0, p1, p2, p3 }; }
        public Point3d GetPointAt(short index) => pts[index];
        public void SetPointAt(short index, Point3d value) { var n = (Point3d[])pts.Clone(); n[index] = value; pts = n; }
        public override void TransformBy(Matrix3d m) => pts = pts.Select(p => p.TransformBy(m)).ToArray();
    }

    public struct Extents3d
    {
        bool set;
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; set = true; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        public void AddPoint(Point3d p)
        {
            if (!set) { MinPoint = MaxPoint = p; set = true; return; }
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }
        public void AddExtents(Extents3d e) { AddPoint(e.MinPoint); AddPoint(e.MaxPoint); }
        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
    }

    public struct Extents2d
    {
        public Extents2d(double minX, double minY, double maxX, double maxY) { MinPoint = new Point2d(minX, minY); MaxPoint = new Point2d(maxX, maxY); }
        public Extents2d(Point2d min, Point2d max) { MinPoint = min; MaxPoint = max; }
        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }

    public class HyperLink
    {
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
    }

    public class HyperLinkCollection : List<HyperLink> { }
}
