// The 015 member names (RectangleInsets, an alias of CropMargins) that the image element's callers use on its crop margins.
using System.Drawing;

internal partial class CropMargins
{
    // 015 MetadorraRener/PdfPagePainter: no margins, or all four zero.
    public static bool IsNullOrEmpty(CropMargins margins)
    {
        return IsNullOrZero(margins);
    }

    // 015 HtmlFragmentBuilder/PdfPagePainter: the source rectangle cut by the margins.
    public RectangleF ApplyToRectF(RectangleF area)
    {
        return ApplyTo(area);
    }

    // 015 HtmlFragmentBuilder: all four margins zero.
    public bool IsEmpty()
    {
        return IsZero();
    }
}
