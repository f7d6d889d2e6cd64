/*
 * Holds an integer width and height that converts to a floating-point SizeF.
 */
using System.Drawing;

internal struct IntSize
{
	public int Width;

	public int Height;

	[System.Runtime.CompilerServices.SpecialName]
	public static SizeF ToSizeF(IntSize size)
	{
		return new SizeF(size.Width, size.Height);
	}
}
