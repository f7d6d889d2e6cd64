/*
 * Polygon fill rule: Alternate (1) is even-odd and Winding (2) is nonzero.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiFillMode : int
    {
        // FillMode
        Alternate = 1,
        Winding = 2,
    }
}
