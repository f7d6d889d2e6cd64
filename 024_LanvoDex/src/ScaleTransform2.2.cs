/*
 * Stores horizontal and vertical scale factors and turns them into a GDI+ Matrix on request; the
 * one-argument constructor gives uniform scaling.
 */
using System.Drawing.Drawing2D;

internal class ScaleTransform2 : TransformBase
{
	private float scaleX;

	private float scaleY;

	public ScaleTransform2(float scale)
		: this(scale, scale)
	{
	}

	public ScaleTransform2(float scaleX, float scaleY)
	{
		this.scaleX = scaleX;
		this.scaleY = scaleY;
	}

	internal override Matrix ToMatrix
	{
		get
		{
			// A new Matrix is built from the current factors on every read, so a setter change
			// shows in the next one. The caller owns the returned Matrix and should dispose it.
			Matrix matrix = new Matrix();
			matrix.Scale(ScaleX, ScaleY);
			return matrix;
		}
	}

	public float ScaleX
	{
		get
		{
			return scaleX;
		}
		set
		{
			scaleX = value;
		}
	}

	public float ScaleY
	{
		get
		{
			return scaleY;
		}
		set
		{
			scaleY = value;
		}
	}
}
