/*
 * Holds a path length and a settable offset behind virtual members, so subclasses can replace how
 * the length and the points along a path are reported.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathMeasure
{
	private float length;

	private float offset;

	public virtual float GetLengthAt(float distance)
	{
		return length;
	}

	public PathMeasure(GraphicsPath path)
	{
		length = 0f;
		offset = 0f;
	}

	public virtual float GetLength()
	{
		return length;
	}

	public virtual PointF GetPointAt(float distance)
	{
		return default(PointF);
	}

	public virtual void Offset(float value)
	{
		offset = value;
	}

	public virtual float Offset()
	{
		return offset;
	}
}
