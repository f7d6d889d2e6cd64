/// <summary>
/// Keeps a page index and a point, both replaceable through setters, and emits them as one marker
/// through a PdfContentWriter2.
/// </summary>
internal class AnnotationPoint
{
    private int pageIndex;
    private System.Drawing.PointF location;
    internal AnnotationPoint(int page, System.Drawing.PointF point)
    {
        pageIndex = page;
        location = point;
    }

    internal void WriteMarker(PdfContentWriter2 writer)
    {
        // The format string fyf.rax receives the page index, formatted as an integer, first and
        // the location, formatted as a point, second.
        writer.WriteFormatted(PdfContentWriter2.fyf.rax, PdfContentWriter2.FormatInt(pageIndex), PdfContentWriter2.FormatPoint(location));
    }

    internal int GetPageIndex()
    {
        return pageIndex;
    }

    internal void SetPageIndex(int value)
    {
        {
            pageIndex = value;
            return;
        }
    }

    internal System.Drawing.PointF GetLocation()
    {
        return location;
    }

    internal void SetLocation(System.Drawing.PointF value)
    {
        {
            location = value;
            return;
        }
    }
}
