/*
 * Lists start methods numbered from 1, so 0 matches no member.
 */
namespace Cyvovo.Beldalio.SolteVel.Common
{
    public enum StartTypes
    {
        Water = 1,
        ThruPipe = 2,
        Shovel = 3,
        Percussion = 4,
        Blown = 5
    }
}
