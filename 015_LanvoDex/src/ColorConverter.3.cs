/// <summary>
/// Wraps the incoming color in a PdfTransparencyStrategy, adds the strategy built by
/// CreateUnderlyingStrategy, and returns a new ColorValue that keeps the original brush renderer;
/// Create supplies fresh converter instances.
/// </summary>
internal class ColorConverter : PdfBrushRendererBase
{
    public override ColorValue Convert(ColorValue shape)
    {
        PdfTransparencyStrategy transparencyStrategy = new PdfTransparencyStrategy(shape);
        transparencyStrategy.AddStrategy(CreateUnderlyingStrategy().CreateStrategy());
        return new ColorValue(shape.BrushRenderer, transparencyStrategy.CreateStrategy());
    }

    protected override PdfBrushRendererBase Create()
    {
        return new ColorConverter();
    }
}
