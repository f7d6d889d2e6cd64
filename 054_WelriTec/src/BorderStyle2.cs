/*
 * Holds a border's color and width as two plain mutable fields.
 */
using System.Drawing;

internal class BorderStyle2
{
	internal Color Color;

	internal int Width;
}
