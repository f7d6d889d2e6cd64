// LayoutElement2's clip region field (read and set by its GetClipRegion/SetClipRegion), written from them.
internal partial class LayoutElement2
{
    private RectangleCell clipRegion;
}
