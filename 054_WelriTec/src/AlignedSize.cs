/*
 * Holds a float width and height with an alignment, a flip orientation and an offset.
 */
using WelriTec.Core.DataStreamParser.Escher;

internal struct AlignedSize
{
    public WelriTec.Core.DataStreamParser.Escher.RectAlignment Alignment;
    public WelriTec.Core.DataStreamParser.Escher.FlipOrientation Orientation;
    public float Width;
    public float Height;
    public float OffsetX;
    public float OffsetY;
    /// <summary>
    /// The constructor sets top-left alignment, no flip and zero offset, and stores the size as
    /// given, with no check on zero or negative values.
    /// </summary>
    public AlignedSize( float width, float height)
    {
        Alignment = WelriTec.Core.DataStreamParser.Escher.RectAlignment.TopLeft;
        Orientation = WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None;
        Width = width;
        Height = height;
        OffsetX = 0.0f;
        OffsetY = 0.0f;
    }
}
