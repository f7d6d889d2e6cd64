/*
 * Holds a tiled fill's layout; the constructor takes both scales and defaults to top-left
 * alignment, no flip and zero offsets.
 */
using WelriTec.Core.DataStreamParser.Escher;

internal struct FillTile
{
	public RectAlignment Alignment;

	public FlipOrientation FlipMode;

	public float OffsetX;

	public float OffsetY;

	public float ScaleX;

	public float ScaleY;

	public FillTile(float scaleX, float scaleY)
	{
		Alignment = RectAlignment.TopLeft;
		FlipMode = FlipOrientation.None;
		OffsetX = 0f;
		OffsetY = 0f;
		ScaleX = scaleX;
		ScaleY = scaleY;
	}
}
