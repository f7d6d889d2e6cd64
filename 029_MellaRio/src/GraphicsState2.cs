/*
 * Holds a transform matrix, an origin point and a clip region. Clone and CopyFrom copy the Matrix
 * and Region, so the result shares neither with its source, while the accessors hand out and store
 * the live objects themselves.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

class GraphicsState2
{
	//表示坐标的转换
	private Matrix transform;
	//绘图的原点
	private Point origin;
	//表示裁剪区域
	private Region clip;

	internal GraphicsState2()
	{
		transform = new Matrix();
		origin = new Point(0, 0);
		clip = new Region();
	}

	internal GraphicsState2 Clone()
	{
		GraphicsState2 copy = new GraphicsState2();
		copy.transform = transform.Clone();
		copy.origin = new Point(origin.X, origin.Y);
		if (clip != null)
		{
			copy.clip = clip.Clone();
		}
		return copy;
	}

	internal void CopyFrom(GraphicsState2 state)
	{
		transform = state.transform.Clone();
		origin = new Point(state.origin.X, state.origin.Y);
		if (state.clip != null)
		{
			clip = state.clip.Clone();
		}
	}

	internal Matrix Transform()
	{
		return transform;
	}

	internal void SetTransform(Matrix value)
	{
		transform = value;
	}

	public Point Origin()
	{
		return origin;
	}

	public void SetOrigin(Point value)
	{
		origin = value;
	}

	public Region Clip()
	{
		return clip;
	}

	public void SetClip(Region value)
	{
		if (value == null)
		{
			// A null clip becomes a new Region, which covers an infinite area, so this setter
			// never leaves clip null.
			clip = new Region();
		}
		else
		{
			clip = value;
		}
	}
}
