/*
 * Carries a rendered page and its bounds and adjusts them in place. Scale fits the bounds to a
 * size and moves them, ScaleTo appends a plain ratio and leaves the bounds alone, and ApplyUnits
 * converts both from EMU.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class PageTransform
{
	private RectangleF bounds;

	internal PageTransform(ChartSeriesElement page, RectangleF bounds)
	{
		Page = page;
		Bounds = bounds;
	}

	public ChartSeriesElement Page { get; set; }

	public RectangleF Bounds
	{
		get { return bounds; }
		set { bounds = value; }
	}

	public void ApplyUnits(PsUnits units)
	{
		PageScaler scaler = new PageScaler();
		scaler.SetClipEnabled(true);
		scaler.ScaleBetweenUnits((PathElement2)Page, PsUnits.Emu, units);
		Bounds = scaler.ScaleRectangle(Bounds);
	}

	public void Scale(SizeF size)
	{
		TransformMatrix matrix = CreateScaleMatrix(Bounds, size);
		Page.Effect.Multiply(matrix, MatrixOrder.Append);
		Bounds = TransformRectangle(Bounds, matrix);
	}

	public void ScaleTo(float width, float height, SizeF size)
	{
		float scaleX;
		// A zero source size leaves that axis unscaled instead of dividing by zero; a target width
		// of 612 over a width of 306 gives 2.
		if (width == 0f)
		{
			scaleX = 1f;
		}
		else
		{
			scaleX = size.Width / width;
		}

		float scaleY;
		if (height == 0f)
		{
			scaleY = 1f;
		}
		else
		{
			scaleY = size.Height / height;
		}

		if (TransformMatrix.AreEqual(Page.Effect, null))
		{
			Page.Data = new TransformMatrix();
		}
		Page.Effect.Scale(scaleX, scaleY, MatrixOrder.Append);
	}

	/// <summary>
	/// Maps only two opposite corners, so the result fits scaling and translation; scaling by 2 and
	/// 3 turns (10, 20, 100, 50) into (20, 60, 200, 150).
	/// </summary>
	private static RectangleF TransformRectangle(RectangleF rectangle, TransformMatrix matrix)
	{
		PointF[] points = new PointF[2]
		{
			new PointF(rectangle.Left, rectangle.Top),
			new PointF(rectangle.Right, rectangle.Bottom)
		};
		matrix.TransformPoints(points);
		float width = points[1].X - points[0].X;
		float height = points[1].Y - points[0].Y;
		return new RectangleF(points[0], new SizeF(width, height));
	}

	private static TransformMatrix CreateScaleMatrix(RectangleF rectangle, SizeF size)
	{
		// The target size is converted from points to EMU and divided by the bounds, which are
		// still in EMU because Load calls ApplyUnits afterwards.
		double scaleX = UnitConverter.PointsToEmuRounded((double)size.Width) / (double)rectangle.Width;
		double scaleY = UnitConverter.PointsToEmuRounded((double)size.Height) / (double)rectangle.Height;
		return new TransformMatrix((float)scaleX, 0f, 0f, (float)scaleY, 0f, 0f);
	}
}
