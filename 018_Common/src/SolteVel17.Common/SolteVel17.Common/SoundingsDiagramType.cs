/*
 * Lists diagram kinds numbered 0 to 7, including a soundings editor default.
 */
namespace Cyvovo.Beldalio.SolteVel.Common
{
    public enum SoundingsDiagramType
    {
        Point = 0,
        Line = 1,
        PolyLine = 2,
        CrossSection = 3,
        Profile = 4,
        Map = 5,
        Sheet = 6,
        SoundingsEditorDefault = 7
    }
}
