/*
 * Text alignment choices numbered 0 to 3, with Justify last.
 */
namespace LanvoDex.Graphics
{
    public enum PdfTextAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }
}
