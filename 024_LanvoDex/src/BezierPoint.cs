/*
 * Holds four named corner points as PointF values, each with its own get and set pair and nothing
 * tying the corners together. As a struct, a copy keeps its own corners, so setting one on a copy
 * leaves the original unchanged.
 */
using System.Drawing;

internal partial struct BezierPoint
{
	private PointF topLeft;

	private PointF topRight;

	private PointF bottomLeft;

	private PointF bottomRight;

	public PointF GetTopLeft()
	{
		return topLeft;
	}

	public void SetTopLeft(PointF value)
	{
		topLeft = value;
	}

	public PointF GetTopRight()
	{
		return topRight;
	}

	public void SetTopRight(PointF value)
	{
		topRight = value;
	}

	public PointF GetBottomLeft()
	{
		return bottomLeft;
	}

	public void SetBottomLeft(PointF value)
	{
		bottomLeft = value;
	}

	public PointF GetBottomRight()
	{
		return bottomRight;
	}

	public void SetBottomRight(PointF value)
	{
		bottomRight = value;
	}
}
