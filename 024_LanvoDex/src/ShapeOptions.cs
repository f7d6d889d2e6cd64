/*
 * Mutable option record for drawing a shape. Callers read and write its fields directly. Both
 * scale factors start at one rather than zero.
 */
#pragma warning disable

internal class ShapeOptions
{
	internal float OffsetX;

	internal float OffsetY;

	internal ArgbColor Color = ArgbColor.abha;

	internal bool IsVisible = true;

	internal int StartIndex = -1;

	internal int EndIndex = -1;

	/// <summary>
	/// Starts as an empty array rather than null.
	/// </summary>
	internal float[] DashArray = new float[0];

	internal float LineWidth = -1f;

	internal float ScaleX;

	internal float ScaleY;

	public ShapeOptions()
	{
		this.ScaleY = 1f;
		this.ScaleX = 1f;
	}
}
