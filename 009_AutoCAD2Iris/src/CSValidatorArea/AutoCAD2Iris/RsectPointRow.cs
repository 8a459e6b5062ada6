/*
 * Holds a 3D point position together with the layer name it was read from.
 */
namespace Cyvovo.Beldalio.AutoCAD2Iris
{
    using Autodesk.AutoCAD.Geometry;

    public class RsectPointRow
    {
        public Point3d point;
        public string layer;
    }
}
