// LayoutElement2's clip region field (read and set by its GetClipRegion/SetClipRegion), written from them; 024 PdfPageRenderer reads it as Clip().
internal partial class LayoutElement2
{
    private RectangleCell clipRegion;

    public RectangleCell Clip()
    {
        return clipRegion;
    }

    // IPageSource's clip path (BoundsMeasurer.PushClip): the group's clip shape, held as its element style (SvgExporter.2 writes it as the group's clip-path).
    public LineShape Line()
    {
        return GetElementStyle();
    }
}
