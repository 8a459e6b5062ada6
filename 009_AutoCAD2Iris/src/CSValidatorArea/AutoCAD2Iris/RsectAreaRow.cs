/*
 * Holds an outline polyline together with the layer name it was read from.
 */
namespace Cyvovo.Beldalio.AutoCAD2Iris
{
    using LanvoVioNet;

    public class RsectAreaRow
    {
        public  PolyLine pline;
        public  string layer;
    }
}
