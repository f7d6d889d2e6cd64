/*
 * Keeps a total length and a settable position. The constructor sets both to zero. Both
 * GetTotalLength overloads return the stored length, whatever distance is passed, and GetPointAt
 * returns the point (0, 0).
 */
using System.Drawing;
using System.Drawing.Drawing2D;

 class PathMeasure
 {
	private float totalLength;

	private float position;

	public virtual float GetTotalLength(float distance)
	{
		return totalLength;
	}

	public PathMeasure(GraphicsPath path)
	{
		totalLength = 0f;
		position = 0f;
	}

	public virtual float GetTotalLength()
	{
		return totalLength;
	}

	public virtual PointF GetPointAt(float distance)
	{
		return default(PointF);
	}

	public virtual void Position(float value)
	{
		position = value;
	}

	public virtual float Position()
	{
		return position;
	}
}
