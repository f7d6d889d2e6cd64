/*
 * Stroke settings whose width starts at one and color at transparent.
 */
using System.Drawing;

#pragma warning disable

internal class LineStyle
{
	internal float Width;

	internal Color Color;

	public LineStyle()
	{
		this.Width = 1f;
		this.Color = Color.Transparent;
	}
}
