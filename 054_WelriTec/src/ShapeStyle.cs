/*
 * Plain holder for a shape's fill colour and line width.
 */
using System.Drawing;

internal class ShapeStyle
{
	internal Color fillColor;

	internal int lineWidth;
}
