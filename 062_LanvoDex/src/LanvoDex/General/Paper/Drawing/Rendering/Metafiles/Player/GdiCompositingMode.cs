/*
 * Whether drawn pixels blend over the destination (SourceOver, 0) or replace it (SourceCopy, 1).
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiCompositingMode
    {
        SourceOver = 0x0000000,
        SourceCopy = 0x0000001
    }
}
