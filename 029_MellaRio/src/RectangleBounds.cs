using System;

internal class RectangleBounds
{
	internal int Left;

	internal int Right;

	internal int Top;

	internal int Bottom;

	internal int Index;

	internal RectangleBounds(RangeBounds range)
	{
		this.Left = range.FirstX;
		this.Top = range.FirstY;
		this.Right = range.LastX;
		this.Bottom = range.LastY;
	}
}
