using System;
using LanvoVioNet;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    /// <summary>
    /// This class inherits CoordinateTranslator whose functionality is to translate
    /// any Point from position a to position b by scaling, rotating and moving it.
    /// In this class, you can issue the SetRotations function so that if you then Translate
    /// a Point, it will be translated, in this case rotated such that it appears correct
    /// on the drillingsection.
    /// </summary>
    public class GeoImageRotator : CoordinateTranslator, GeoImageTranslator
    {
        /// <summary>
        /// Set the rotations that should be done for the result of
        /// a Translate operation in this class.
        /// </summary>
        /// <param name="DrillingDirection">The Drilling Direction of the drillingsection
        /// that will be in the Profile</param>
        /// <param name="MapDirection">The cross sections direction</param>
        public void SetRotations(Double DrillingDirection, Double MapDirection)
        {
            this.RotateVectorRadians = new Point3d(
              0.015707963267948967 * (100.00 - DrillingDirection),
              0.015707963267948967 * (400.00 - MapDirection),
            0.0);
        }

        public void Translate(ref GeoImageLine g)
        {
            g.Point1 = base.Translate(g.Point1);
            g.Point2 = base.Translate(g.Point2);
        }
        public GeoImageLine Translate(GeoImageLine g)
        {
            GeoImageLine newLine = (GeoImageLine)g.Clone();
            this.Translate(ref newLine);
            return newLine;
        }

        public void Translate(ref GeoImagePolyLine g)
        {
            if (this.HasOperations() == false)
                return;
            for (Int32 i = 0; i < g.Count; i++)
            {
                LanvoVioNet.Point3d vertex = g.get_VertexAt(i);
                g.set_VertexAt(i, base.Translate(vertex));
            }

        }
        public GeoImagePolyLine Translate(GeoImagePolyLine g)
        {
            GeoImagePolyLine newLine = (GeoImagePolyLine)g.Clone();
            this.Translate(ref newLine);
            return newLine;
        }

        public void Translate(ref GeoImageArc g)
        {
        }
        public GeoImageArc Translate(GeoImageArc g)
        {
            GeoImageArc newArc = (GeoImageArc)g.Clone();
            this.Translate(ref newArc);
            return newArc;
        }

        public void Translate(ref GeoImageText g)
        {
            g.InsertionPoint = base.Translate(g.InsertionPoint);
        }
        public GeoImageText Translate(GeoImageText g)
        {
            GeoImageText newText = new GeoImageText(
                                        base.Translate(g.InsertionPoint),
                                        g.TextString,
                                        g.Description,
                                        g.Justify,
                                        g.Height);

            return newText;
        }

        /// <summary>
        /// translate the block's insertion point to the drillingsection coordinate system.
        /// </summary>
        /// <param name="g"></param>
        public void Translate(ref GeoImageBlock g)
        {
            g.InsertPt = base.Translate(g.InsertPt);
        }
        public GeoImageBlock Translate(GeoImageBlock g)
        {
            GeoImageBlock newGI = new GeoImageBlock(g.InsertPt, g.Name, g.XScale, g.YScale, g.ZScale, g.RotRad, g.Description, g.Translator);
            newGI.XScale = g.XScale;
            newGI.YScale = g.YScale;
            newGI.RotRad = g.RotRad;
            newGI.UsingFullPathName = g.UsingFullPathName;
            Translate(ref newGI);
            return newGI;
        }

        /// <summary>
        /// Swaps the y and z axis in the translator. This is done when we show sections along the x-axis (W,E)
        /// as opposed to sections along the x-axis (N,S,SW,NE ect)
        /// </summary>
        public void SwapZandY()
        {
            double tempRotYComponent = this.RotateVectorRadians.Y;
            this.RotateVectorRadians.Y = this.RotateVectorRadians.Z;
            this.RotateVectorRadians.Z = tempRotYComponent;
            tempRotYComponent = this.ScaleVector.Y;
            this.ScaleVector.Y = this.ScaleVector.Z;
            this.ScaleVector.Z = tempRotYComponent;
            tempRotYComponent = this.MoveVector.Y;
            this.MoveVector.Y = this.MoveVector.Z;
            this.MoveVector.Z = tempRotYComponent;
            tempRotYComponent = this.BasePoint.Y;
            this.BasePoint.Y = this.BasePoint.Z;
            this.BasePoint.Z = tempRotYComponent;
        }

        public GeoImageTranslator Clone()
        {
            GeoImageRotator geoImageRotator = new GeoImageRotator();
            geoImageRotator.BasePoint = new Point3d(this.BasePoint);
            geoImageRotator.RotateVectorRadians = new Point3d(this.RotateVectorRadians);
            geoImageRotator.ScaleVector= new Point3d(this.ScaleVector);
            geoImageRotator.MoveVector = new Point3d(this.MoveVector);
            return geoImageRotator;
        }
    }
}
