/*
 * Names the lighting schemes for a 3D view, from the artwork's own lighting to fixed presets.
 */
namespace LanvoDex.Pdf.Interactive
{
    public enum Pdf3DLightingStyle
    {
        Artwork,
        None,
        White,
        Day,
        Night,
        Hard,
        Primary,
        Blue,
        Red,
        Cube,
        CAD,
        Headlamp
    }
}
