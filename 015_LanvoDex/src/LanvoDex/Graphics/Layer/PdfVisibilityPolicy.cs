/*
 * Rules for combining member layer states, with None at 0 as the default.
 */
namespace LanvoDex.Graphics.Layer
{
    internal enum PdfVisibilityPolicy
    {
        None,
        AnyOn,
        AllOn,
        AnyOff,
        AllOff,
    }
}
