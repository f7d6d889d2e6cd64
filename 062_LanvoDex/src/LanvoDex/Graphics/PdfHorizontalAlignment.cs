/*
 * Horizontal alignment choices, with Left as the zero default.
 */
namespace LanvoDex.Graphics
{
    public enum PdfHorizontalAlignment
    {
        Left,
        Center,
        Right
    }
}
