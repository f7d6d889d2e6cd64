/// <summary>
/// A visitor that applies a ValueFilter to the things it visits. For an image, it applies the
/// filter to the image's overlay. For an action source, it swaps any solid brush whose colour
/// matches the filter for a transparent fill, and it gives a pen a replacement built from its brush
/// with the same rule applied.
/// </summary>
internal class StoreVisitor : VisitorBase
{
    private readonly ValueFilter filter;

    public StoreVisitor(ValueFilter filter)
    {
        this.filter = filter;
    }

    internal override void Visit(PageImage image)
    {
        image.Overlay().ApplyFilter(this.filter);
    }

    internal override void Visit(ActionSource source)
    {
        if (source.GetBrush() != null)
        {
            // The brush and the pen are checked separately, so a source that has both gets
            // SetStyle called twice, brush first.
            source.SetStyle(this.FilterBrush(source.GetBrush()));
        }
        if (source.GetPen() != null)
        {
            source.SetStyle(this.FilterPen(source.GetPen()));
        }
    }

    private Pen2 FilterPen(Pen2 pen)
    {
        Pen2 result = pen.Clone();
        // The pen's own brush goes through the same colour test, so a matching pen colour becomes
        // transparent in the returned pen.
        result.SetBrush(this.FilterBrush(pen.GetBrush()));
        return result;
    }

    private Brush2 FilterBrush(Brush2 brush)
    {
        // Only solid brushes are tested; a brush of any other type is returned as it is.
        if (brush.GetBrushType() == BrushType.Solid)
        {
            ColorFill fill = (ColorFill) brush;
            if (this.filter.Matches(fill.GetColor()))
            {
                return new ColorFill(ArgbColor.Transparent);
            }
        }
        // A brush that doesn't match comes back as the same object that was passed in.
        return brush;
    }
}
