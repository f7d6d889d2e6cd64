/*
 * GDI graphics modes 1 and 2. Advanced mode is the one that allows world transforms, and 0 matches
 * no member.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiGraphicsMode
    {
        Compatible = 1,
        Advanced = 2
    }
}
