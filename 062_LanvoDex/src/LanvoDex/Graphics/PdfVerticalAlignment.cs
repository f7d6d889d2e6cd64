/*
 * Vertical alignment choices, with Top as the zero default.
 */
namespace LanvoDex.Graphics
{
    public enum PdfVerticalAlignment
    {
        Top,
        Middle,
        Bottom
    }
}
