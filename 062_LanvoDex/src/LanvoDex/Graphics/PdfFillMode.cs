/*
 * Selects the path fill rule; Winding is zero and so is the default.
 */
namespace LanvoDex.Graphics
{
    public enum PdfFillMode
    {
        Winding,
        Alternate
    }
}
