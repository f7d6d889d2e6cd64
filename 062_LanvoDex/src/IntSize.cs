/*
 * A width and height pair that converts to SizeF.
 */
#region Using directives

using System.Drawing;

#endregion

internal struct IntSize
{
	public int Width;
	public int Height;

	public static SizeF ToSizeF(IntSize size)
	{
		return new SizeF(size.Width, size.Height);
	}
}
