/*
 * Names how an orthographic projection is scaled: by width, height, min, max or absolutely.
 */
namespace LanvoDex.Pdf.Interactive
{
    public enum Pdf3DProjectionOrthoScaleMode
    {
        Width,
        Height,
        Min,
        Max,
        Absolute
    }
}
