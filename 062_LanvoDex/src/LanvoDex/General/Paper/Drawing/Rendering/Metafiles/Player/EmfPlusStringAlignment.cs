/*
 * Text alignment along a line: near 0, center 1, far 2.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusStringAlignment
    {
        Near = 0x00000000, 
        Center = 0x00000001, 
        Far = 0x00000002
    }
}
