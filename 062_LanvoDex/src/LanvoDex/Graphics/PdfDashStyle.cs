/*
 * Names stroke dash styles, with Solid as the zero default.
 */
namespace LanvoDex.Graphics
{
    public enum PdfDashStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        Custom
    }
}
