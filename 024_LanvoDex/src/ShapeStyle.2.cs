/// <summary>
/// Style settings with defaults: visible, no dash pattern, indices and miter limit at -1, unit
/// scale factors.
/// </summary>
internal class ShapeStyle
{
	internal ArgbColor Kind = ArgbColor.aaoo;

	internal bool IsVisible = true;

	internal int StartIndex = -1;

	internal int EndIndex = -1;

	internal float[] DashPattern = new float[0];

	internal float MiterLimit = -1f;

	internal float OriginX;

	internal float OriginY;

	internal float ScaleFactorX = 1f;

	internal float ScaleFactorY = 1f;
}
