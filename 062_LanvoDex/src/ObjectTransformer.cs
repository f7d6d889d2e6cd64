/// <summary>
/// A visitor that recolours content within a ColorRange. Images have matching colours replaced in
/// place by ReplaceColors. Path shapes get new pen options and style whose solid brush is swapped
/// for a fixed predefined colour when its colour lies in the range. Other brush types pass through
/// unchanged.
/// </summary>
internal class ObjectTransformer : ChildElement
{
    private readonly ColorRange range;
    public ObjectTransformer(ColorRange range)
    {
        this.range = range;
    }
    internal override void Visit(ImageExporter exporter)
    {
        exporter.Image.ReplaceColors(range);
    }
    internal override void Visit(PathShape shape)
    {
        // Options and Style are each checked for null, so a shape may lack either one.
        if (shape.Options() != null)
        {
            shape.Options(Transform(shape.Options()));
        }
        if (shape.Style() != null)
        {
            shape.Style(Transform(shape.Style()));
        }
    }
    private PenOptions Transform(PenOptions options)
    {
        // Only the clone gets the new brush; the options passed in keep theirs.
        PenOptions obj = options.Clone();
        obj.Brush(Transform(options.Brush()));
        return obj;
    }
    private PsBrush Transform(PsBrush brush)
    {
        // Only solid brushes are tested. A solid brush whose colour is outside the range is
        // returned as is.
        if (brush.GetBrushType() == BrushType.Solid)
        {
            SolidBrush2 solidBrush = (SolidBrush2)brush;
            if (range.Contains(solidBrush.CreateDefault))
            {
                return new SolidBrush2(ArgbColor.PredefinedColor141);
            }
        }
        return brush;
    }
}
