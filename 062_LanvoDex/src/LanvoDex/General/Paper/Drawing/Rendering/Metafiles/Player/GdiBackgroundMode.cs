/*
 * Background mode, transparent (1) or opaque (2). The value 0 matches neither.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiBackgroundMode
    {
        Transparent = 1,
        Opaque = 2
    }
}
