/*
 * Layer intent values start at 1, so the value 0 names no member.
 */
namespace LanvoDex.Graphics.Layer
{
    internal enum PdfIntent
    {
        View = 1,
        Design = 2
    }
}
