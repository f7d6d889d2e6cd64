/*
 * Holds a shape's size, offsets, alignment and flip, and the constructor sets the given size with
 * zero offsets, top-left alignment and no flip.
 */
using WelriTec.Core.DataStreamParser.Escher;

internal struct ShapePlacement
{
    public RectAlignment Alignment;
    public FlipOrientation Flip;
    public float Width;
    public float Height;
    public float OffsetX;
    public float OffsetY;
    public ShapePlacement(float width, float height)
    {
        this.Alignment = RectAlignment.TopLeft;
        this.Flip = FlipOrientation.None;
        this.Width = width;
        this.Height = height;
        this.OffsetX = 0f;
        this.OffsetY = 0f;
    }
}
