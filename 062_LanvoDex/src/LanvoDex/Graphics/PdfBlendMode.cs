// Written for this build: no folder holds PdfBlendMode. Its callers parse the names from a
// page's /BM entry (Enum.Parse), so the members are the blend mode names a PDF file can hold.
namespace LanvoDex.Graphics
{
    public enum PdfBlendMode
    {
        Normal,
        Multiply,
        Screen,
        Overlay,
        Darken,
        Lighten,
        ColorDodge,
        ColorBurn,
        HardLight,
        SoftLight,
        Difference,
        Exclusion,
        Hue,
        Saturation,
        Color,
        Luminosity
    }
}
