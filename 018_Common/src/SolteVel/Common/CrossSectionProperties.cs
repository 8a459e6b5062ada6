using System;
using LanvoVioNet;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    public class CrossSectionProperties
    {
        public LanvoVioNet.Point3d CrossSectionGridOrigin = new Point3d();
        public double ScaleX, ScaleY;
        public Double HeightAtOrigin;
        /// <summary>
        /// During scaling, this scales the tick markings
        /// </summary>
        public double ScaleMarkings;
    }
}
