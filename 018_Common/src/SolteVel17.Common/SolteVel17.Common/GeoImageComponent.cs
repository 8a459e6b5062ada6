/*
 * Declares an element's description, fill and line styling and a translation object, plus in-place
 * move, scale and Z/Y swap operations.
 */
namespace Cyvovo.Beldalio.SolteVel.Common
{
    using System.Runtime.CompilerServices;
    using LanvoVioNet;

    public interface GeoImageComponent
    {
        string GetDescription();
        GARNOTRO.Base.Drawing.RenderSettings.FillModeType GetFillModeType();
        GARNOTRO.Base.Drawing.LineType GetLineType();
        object GetTranslation();
        void Move(LanvoVioNet.Point3d moveVector);
        void Scale(LanvoVioNet.Point3d scaleVector);
        void SwapZandY();
    }
}
