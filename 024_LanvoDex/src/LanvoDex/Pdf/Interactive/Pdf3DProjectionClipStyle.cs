/*
 * Chooses whether near and far clipping planes are explicit or automatic.
 */
namespace LanvoDex.Pdf.Interactive
{
    public enum Pdf3DProjectionClipStyle
    {
        ExplicitNearFar,
        AutomaticNearFar
    }
}
