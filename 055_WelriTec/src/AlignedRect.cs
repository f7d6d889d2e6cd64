/*
 * Holds a position, offset, alignment and flip; the constructor takes the position and defaults to
 * top-left, no flip and zero offset.
 */
using WelriTec.Core.DataStreamParser.Escher;

internal struct AlignedRect
{
    public RectAlignment Alignment;
    public FlipOrientation Flip;
	public float PositionX;
	public float PositionY;
	public float OffsetX;
	public float OffsetY;

	public AlignedRect( float x, float y)
	{
		Alignment = RectAlignment.TopLeft;
        Flip = FlipOrientation.None;
		PositionX = x;
		PositionY = y;
		OffsetX = 0;
		OffsetY = 0;
	}
}
