/*
 * Declares a transformer for arcs, blocks, lines, polylines, texts and single 3D points, set up
 * through two rotation angles and a Z/Y swap.
 */
namespace Cyvovo.Beldalio.SolteVel.Common
{
    using System.Runtime.CompilerServices;
    using LanvoVioNet;

    public interface GeoImageTranslator
    {
        GeoImageTranslator Clone();
        void SetRotations(double DrillingDirection, double MapDirection);
        void SwapZandY();
        GeoImageArc Translate(GeoImageArc g);
        /// <summary>
        /// Each ref overload may replace the caller's variable, while its sibling returns the
        /// result.
        /// </summary>
        void Translate(ref GeoImageArc g);
        GeoImageBlock Translate(GeoImageBlock g);
        void Translate(ref GeoImageBlock g);
        GeoImageLine Translate(GeoImageLine g);
        void Translate(ref GeoImageLine g);
        GeoImagePolyLine Translate(GeoImagePolyLine g);
        void Translate(ref GeoImagePolyLine g);
        GeoImageText Translate(GeoImageText g);
        void Translate(ref GeoImageText g);
        LanvoVioNet.Point3d Translate(LanvoVioNet.Point3d p);
    }
}
