// The colour space of a PdfKnownColor (written from its constructor; the canvas writes such colours as gray).
namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// The colour space a PdfKnownColor is made with (new PdfKnownColor(colorspace), passed on to
    /// PdfComplexColor.ColorSpace). The colour itself carries only its SelectColorIndex; the canvas
    /// (PdfCanvas ApplyBrush/ApplyPen) writes it in the gray colour space.
    /// </summary>
    public class PdfKnownColorSpace : PdfColorSpaces
    {
    }
}
