/*
 * Holds alignment, flip, scale and offset for a shape; the constructor fixes alignment to TopLeft,
 * no flip and zero offsets, leaving only the scales to the caller.
 */
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;

internal struct ShapeTransform
{
    public RectAlignment Alignment;
    public FlipOrientation Flip;
    public float ScaleX;
    public float ScaleY;
    public float OffsetX;
    public float OffsetY;
    public ShapeTransform(float scaleX, float scaleY)
    {
        this.Alignment = RectAlignment.TopLeft;
        this.Flip = FlipOrientation.None;
        this.ScaleX = scaleX;
        this.ScaleY = scaleY;
        this.OffsetX = 0f;
        this.OffsetY = 0f;
    }
}
