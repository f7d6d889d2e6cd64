/*
 * Selects normal, superscript or subscript placement for text; None is zero.
 */
namespace LanvoDex.Graphics
{
    public enum PdfSubSuperScript
    {
        None,
        SuperScript,
        SubScript
    }
}
