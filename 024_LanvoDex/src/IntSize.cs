/*
 * Holds an integer width and height and converts them to a SizeF.
 */
using System;

using System.Runtime.CompilerServices;
using System.Drawing;

internal struct IntSize
{
	public Int32 Width;
	public Int32 Height;

	[SpecialName]
	public static SizeF ToSizeF(IntSize size)
	{
		return new SizeF((System.Single)size.Width, (System.Single)size.Height);
	}
}
