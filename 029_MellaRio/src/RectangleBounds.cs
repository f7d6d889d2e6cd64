/*
 * Mutable rectangle of four integer edges plus a FormatIndex, which can be filled from a
 * RangeBounds.
 */
using System;

internal partial class RectangleBounds
{
	internal int Left;

	internal int Right;

	internal int Top;

	internal int Bottom;

	internal int FormatIndex;

	internal RectangleBounds()
	{
	}

	/// <summary>
	/// FormatIndex stays zero here.
	/// </summary>
	internal RectangleBounds(RangeBounds range)
	{
		this.Left = range.FirstX;
		this.Top = range.FirstY;
		this.Right = range.LastX;
		this.Bottom = range.LastY;
	}
}
