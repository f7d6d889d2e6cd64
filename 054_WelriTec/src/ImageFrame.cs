/*
 * Holds a read-only rectangle giving the bounds of one frame.
 */
using System.Drawing;

internal sealed class ImageFrame
{
	public Rectangle Bounds
	{
		get;
	}
}
