/*
 * Wraps a PointF, reporting X as Width and Y as Height both directly and through IDimensions.
 * Point returns the PointF boxed as an object.
 */
using System.Drawing;

internal class PointElement : IDimensions
{
	private PointF point;

	public PointElement(int x, int y)
	{
		point = new PointF(x, y);
	}

	public PointElement(float x, float y)
	{
		point = new PointF(x, y);
	}

	public object Point()
	{
		return point;
	}

	public float Width()
	{
		return point.X;
	}

	public float Height()
	{
		return point.Y;
	}

	float IDimensions.Width
	{
		get { return Width(); }
	}

	float IDimensions.Height
	{
		get { return Height(); }
	}
}
