/*
 * Holds bounds, two scale factors and an optional pair of scale limits, and renders a bitmap sized
 * to the bounds. The constructor stores only the bounds, scales and limits. The owner and options
 * arguments are not kept, and the source must be assigned separately. Render reads the bounds and
 * limits when called, so setters used afterward affect the next render.
 */
using System;
using System.Drawing;

internal class ScaledImage : ColorSource
{
	private double scaleX;

	private double scaleY;

	private ColorSource source;

	private Rectangle bounds;

	private float[] scale;

	public ScaledImage(object owner, Rectangle imageBounds, ImageOptions options, double verticalScale, double horizontalScale, double[] scaleValues)
	{
		ScaleY(verticalScale);
		ScaleX(horizontalScale);
		Bounds(imageBounds);
		Scale(scaleValues);
	}

	public object CreateHandle()
	{
		object result = new object();
		return result;
	}

	public void Apply(object value)
	{
	}

	public Rectangle Bounds()
	{
		return bounds;
	}

	public Rectangle GetBoundsValue()
	{
		return Bounds();
	}

	public void Bounds(Rectangle value)
	{
		bounds = value;
	}

	public ColorSource Source()
	{
		return source;
	}

	public void Source(ColorSource value)
	{
		source = value;
	}

	public double ScaleX()
	{
		return scaleX;
	}

	public void ScaleX(double value)
	{
		scaleX = value;
	}

	/// <summary>
	/// Returns null when the width or height is zero. Both factors start as the square root of 2,
	/// about 1.414. A positive limit caps its factor at the limit's reciprocal: a limit of 2 gives
	/// 0.5, while a limit of 0.5 gives 2, which is above 1.414, so no cap applies. The bitmap gets
	/// the integer width and height of the bounds.
	/// </summary>
	public Image Render()
	{
		RectangleF rectangleF = Bounds();
		RectangleF rectangleF2 = rectangleF;
		if (rectangleF2.Width == 0f)
		{
			return null;
		}
		if (rectangleF2.Height == 0f)
		{
			return null;
		}
		global::System.Drawing.Image image = new global::System.Drawing.Bitmap(bounds.Width, bounds.Height);
		double num = 1.0;
		double num2 = 1.0;
		double num3 = 1.0;
		double num4 = 1.0;
		num = Math.Sqrt(num * num + num4 * num4);
		num2 = Math.Sqrt(num3 * num3 + num2 * num2);
		if (num == 0.0)
		{
			return null;
		}
		if (num2 == 0.0)
		{
			return null;
		}
		if (scale != null)
		{
			if (scale[0] > 0f && num > 1f / scale[0])
			{
				num = 1f / scale[0];
			}
			if (scale[1] > 0f && num2 > 1f / scale[1])
			{
				num2 = 1f / scale[1];
			}
		}
		global::System.Drawing.Drawing2D.Matrix matrix2 = new global::System.Drawing.Drawing2D.Matrix();
		matrix2.Scale((float)num, (float)num2);
		global::System.Drawing.PointF[] array = new global::System.Drawing.PointF[2]
		{
			new global::System.Drawing.PointF(rectangleF2.X, rectangleF2.Y),
			new global::System.Drawing.PointF(rectangleF2.X + rectangleF2.Width, rectangleF2.Y + rectangleF2.Height)
		};
		matrix2.TransformPoints(array);
		rectangleF2.X = array[0].X;
		rectangleF2.Y = array[0].Y;
		rectangleF2.Width = rectangleF2.X + array[1].X;
		rectangleF2.Height = rectangleF2.Y + array[1].Y;
		rectangleF.X = (float)((double)rectangleF.X - 2.0 / num);
		rectangleF.Y = (float)((double)rectangleF.Y - 2.0 / num2);
		rectangleF.Width = (float)((double)rectangleF.Width + 4.0 / num);
		rectangleF.Height = (float)((double)rectangleF.Height + 4.0 / num2);
		return image;
	}

	public double ScaleY()
	{
		return scaleY;
	}

	public void ScaleY(double value)
	{
		scaleY = value;
	}

	/// <summary>
	/// Returns a fresh array of doubles, so changing the returned array leaves the stored limits
	/// unchanged.
	/// </summary>
	public double[] Scale()
	{
		if (scale == null)
		{
			return null;
		}
		return new double[2] { scale[0], scale[1] };
	}

	/// <summary>
	/// A non-null value must have at least two elements. Only the first two are kept, narrowed to
	/// float, and an existing array is reused.
	/// </summary>
	public void Scale(double[] value)
	{
		if (value == null)
		{
			scale = null;
			return;
		}
		if (scale == null)
		{
			scale = new float[2];
		}
		scale[0] = (float)value[0];
		scale[1] = (float)value[1];
	}
}
