// LayoutElement2's clip region field (read and set by its GetClipRegion/SetClipRegion), written from them; 024 PdfPageRenderer reads it as Clip().
internal partial class LayoutElement2
{
    private RectangleCell clipRegion;

    public RectangleCell Clip()
    {
        return clipRegion;
    }
}
