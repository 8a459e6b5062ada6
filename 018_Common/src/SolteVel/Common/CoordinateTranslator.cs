using System;
using LanvoVioNet;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    public class CoordinateTranslator
    {
        #region CoordinateTranslator variables

        /// <summary>
        /// The point p will be shifted with
        /// this vector. The rotations are made
        /// about this point.
        /// </summary>
        LanvoVioNet.Point3d basePoint;

        /// <summary>
        /// Rotations about the x, y and z axis respectively.
        /// </summary>
        LanvoVioNet.Point3d rotateVectorRadians;
        LanvoVioNet.Point3d scaleVector;

        /// <summary>
        /// The translated point is moved with this vector after the rotations
        /// have been done.
        /// </summary>
        LanvoVioNet.Point3d moveVector;

        /// <summary>
        /// Custom rotate variables that can be used to rotate about a custom axis instead
        /// of the default x, y and z;
        /// </summary>
        LanvoVioNet.Point3d rotateCustomUnitVector; //axis to rotate about
        Double rotateCustomRadians;

        /// <summary>
        /// Left unset this is XYZC, the first enum value.
        /// </summary>
        public RotateOrders RotateOrder;
        #endregion CoordinateTranslator variables

        #region CoordinateTranslator properties
        public CoordinateTranslator()
        {
            this.basePoint = new LanvoVioNet.Point3d();
            this.rotateVectorRadians = new LanvoVioNet.Point3d();
            // (1,1,1) is the identity scale, while the zero vectors mean no shift, rotation or
            // move.
            this.scaleVector = new LanvoVioNet.Point3d(1, 1, 1);
            this.moveVector = new LanvoVioNet.Point3d();
        }

        public LanvoVioNet.Point3d BasePoint
        {
            get { return basePoint; }
            set { basePoint = value; }
        }

        public LanvoVioNet.Point3d RotateVectorRadians
        {
            get { return rotateVectorRadians; }
            set { rotateVectorRadians = value; }
        }

        public LanvoVioNet.Point3d ScaleVector
        {
            get { return scaleVector; }
            set { scaleVector = value; }
        }

        public LanvoVioNet.Point3d MoveVector
        {
            get { return moveVector; }
            set { moveVector = value; }
        }

        public LanvoVioNet.Point3d RotateCustomUnitVector
        {
            get { return rotateCustomUnitVector; }
            set { rotateCustomUnitVector = value; }
        }

        public Double RotateCustomRadians
        {
            get { return rotateCustomRadians; }
            set { rotateCustomRadians = value; }
        }
        #endregion CoordinateTranslator properties

        #region CoordinateTranslator methods
        /// <summary>
        /// Maps p through a fixed sequence: shift into the frame of BasePoint, scale, rotate, move,
        /// then shift back. Scaling and rotation therefore pivot on BasePoint, e.g. BasePoint
        /// (1,1,1), p (3,1,1), ScaleVector (2,1,1) gives (5,1,1).
        /// </summary>
        virtual public LanvoVioNet.Point3d Translate(LanvoVioNet.Point3d p)
        {
            // Skipped steps leave the point unchanged, so the result is just a new point built
            // from p.
            if (!HasOperations(p))
                return new LanvoVioNet.Point3d(p);

            LanvoVioNet.Point3d tPoint;
            if (this.basePoint != new LanvoVioNet.Point3d())
                tPoint = p - this.basePoint;
            else
                tPoint = new LanvoVioNet.Point3d(p);

            // A point sitting on BasePoint is zero in this frame and stays zero under any scale or
            // rotation, so those steps are skipped for it.
            if (this.scaleVector != new LanvoVioNet.Point3d(1, 1, 1) && tPoint != new LanvoVioNet.Point3d())
                tPoint = Scale(tPoint);

            // A nonzero custom angle alone is enough to enter Rotate, but Rotate applies it only
            // if RotateCustomUnitVector is also nonzero.
            if ((this.rotateVectorRadians != new LanvoVioNet.Point3d() || !NpConverter.Eq(this.rotateCustomRadians,0.0)) && tPoint != new LanvoVioNet.Point3d())
                tPoint = Rotate(tPoint);

            // Moving is a plain addition, so it gives the same result before or after BasePoint is
            // added back.
            if (this.moveVector != new LanvoVioNet.Point3d())
                tPoint = Move(tPoint);

            if (this.basePoint != new LanvoVioNet.Point3d())
                tPoint = tPoint + this.basePoint;

            return tPoint;
        }
        /// <summary>
        /// Returns true if atleast 1 operation is set.
        /// </summary>
        public Boolean HasOperations()
        {
            // Unlike Translate, this ignores BasePoint, because shifting out and back in cancels
            // when no other step is set.
            return (this.scaleVector != new LanvoVioNet.Point3d(1, 1, 1) ||
                this.rotateVectorRadians != new LanvoVioNet.Point3d() ||
                !NpConverter.Eq(this.rotateCustomRadians, 0.0) ||
                this.moveVector != new LanvoVioNet.Point3d());
        }

        public Boolean HasOperations(LanvoVioNet.Point3d p)
        {
            // Scale and rotation count only when p is not the origin, while a nonzero move always
            // counts.
            return (((this.scaleVector != new LanvoVioNet.Point3d(1, 1, 1)) && (p != new LanvoVioNet.Point3d())) ||
                ((this.rotateVectorRadians != new LanvoVioNet.Point3d()) && (p != new LanvoVioNet.Point3d())) ||
                ((!NpConverter.Eq(this.rotateCustomRadians, 0.0)) && (p != new LanvoVioNet.Point3d())) ||
                (this.moveVector != new LanvoVioNet.Point3d()));
        }

        /// <summary>
        /// Scale the point p with the class' Scale vector
        /// </summary>
        private LanvoVioNet.Point3d Scale(LanvoVioNet.Point3d p)
        {
            LanvoVioNet.Point3d tempPoint = new LanvoVioNet.Point3d(p.X * scaleVector.X, p.Y * scaleVector.Y, p.Z * scaleVector.Z);
            return tempPoint;
        }

        /// <summary>
        /// Translate the point p  with the class' move vector.
        /// </summary>
        private LanvoVioNet.Point3d Move(LanvoVioNet.Point3d p)
        {
            LanvoVioNet.Point3d tempPoint = p + this.moveVector;
            return tempPoint;
        }

        /// <summary>
        /// Axis rotations do not commute. With 90° about both X and Z, the point (1,0,0) ends on
        /// the y axis under XYZC but on the z axis under ZXYC. The trailing C means the custom axis
        /// rotation is always applied last.
        /// </summary>
        public enum RotateOrders { XYZC, ZXYC, YXZC }; //you can still set custom rotate radians!

        /// <summary>
        /// Rotate the translated point around the basepoint with rotation radians
        /// </summary>
        private LanvoVioNet.Point3d Rotate(LanvoVioNet.Point3d p)
        {
            LanvoVioNet.Point3d tempPoint = new Point3d(p);
            switch(this.RotateOrder)
            {
                case RotateOrders.XYZC:
                    //Rotate about x axis
                    if (!NpConverter.Eq(this.rotateVectorRadians.X, 0.0))
                        tempPoint.RotateAboutAxis(new Point3d(1.0, 0.0, 0.0), this.rotateVectorRadians.X);

                    //Rotate about y axis
                    if (!NpConverter.Eq(this.rotateVectorRadians.Y, 0.0))
                        tempPoint.RotateAboutAxis(new Point3d(0.0, 1.0, 0.0), this.rotateVectorRadians.Y);

                    //Rotate about z axis
                    if (!NpConverter.Eq(this.rotateVectorRadians.Z, 0.0))
                        tempPoint.RotateAboutAxis(new Point3d(0.0, 0.0, 1.0), this.rotateVectorRadians.Z);

                    // A zero axis is skipped even when a custom angle is set.
                    if (this.rotateCustomUnitVector != new Point3d() && !NpConverter.Eq(this.rotateCustomRadians, 0.0))
                        tempPoint.RotateAboutAxis(this.rotateCustomUnitVector, this.rotateCustomRadians);
                    break;
                case RotateOrders.ZXYC:
                    //Rotate about z axis
                    if (!NpConverter.Eq(this.rotateVectorRadians.Z, 0.0))
                        tempPoint.RotateAboutAxis(new Point3d(0.0, 0.0, 1.0), this.rotateVectorRadians.Z);

                    //Rotate about x axis
                    if (!NpConverter.Eq(this.rotateVectorRadians.X, 0.0))
                        tempPoint.RotateAboutAxis(new Point3d(1.0, 0.0, 0.0), this.rotateVectorRadians.X);

                    //Rotate about y axis
                    if (!NpConverter.Eq(this.rotateVectorRadians.Y, 0.0))
                        tempPoint.RotateAboutAxis(new Point3d(0.0, 1.0, 0.0), this.rotateVectorRadians.Y);

                    if (this.rotateCustomUnitVector != new Point3d() && !NpConverter.Eq(this.rotateCustomRadians, 0.0))
                        tempPoint.RotateAboutAxis(this.rotateCustomUnitVector, this.rotateCustomRadians);
                    break;
                case RotateOrders.YXZC:
                    //Rotate about y axis
                    if (!NpConverter.Eq(this.rotateVectorRadians.Y, 0.0))
                        tempPoint.RotateAboutAxis(new Point3d(0.0, 1.0, 0.0), this.rotateVectorRadians.Y);

                    //Rotate about x axis
                    if (!NpConverter.Eq(this.rotateVectorRadians.X, 0.0))
                        tempPoint.RotateAboutAxis(new Point3d(1.0, 0.0, 0.0), this.rotateVectorRadians.X);

                    //Rotate about z axis
                    if (!NpConverter.Eq(this.rotateVectorRadians.Z, 0.0))
                        tempPoint.RotateAboutAxis(new Point3d(0.0, 0.0, 1.0), this.rotateVectorRadians.Z);

                    if (this.rotateCustomUnitVector != new Point3d() && !NpConverter.Eq(this.rotateCustomRadians, 0.0))
                        tempPoint.RotateAboutAxis(this.rotateCustomUnitVector, this.rotateCustomRadians);
                    break;
            }
            return tempPoint;
        }
        #endregion CoordinateTranslator methods
    }
}
