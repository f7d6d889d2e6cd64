/*
 * Pairs a layout element with its bounding rectangle and applies each unit conversion or scaling
 * both to the element and to the stored bounds, so the two stay in step. ApplyUnits converts from
 * EMU, Scale stretches to an exact size given in points, and ScaleBy computes one uniform factor
 * and passes it to Rotate, which applies it through a ScaleTransform2.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Support.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Support.Drawing.Blip;

internal class RenderResult
{
	private LayoutElement2 target;
	private RectangleF bounds;
	internal RenderResult(LayoutElement2 target, RectangleF bounds)
	{
		this.Target(target);
		this.Bounds(bounds);
	}
	public LayoutElement2 Target()
	{
		return target;
	}
	public void Target(LayoutElement2 value)
	{
		target = value;
	}
	public RectangleF Bounds()
	{
		return bounds;
	}
	public void Bounds(RectangleF value)
	{
		bounds = value;
	}
	public void ApplyUnits(PsUnits units)
	{
		ClipGroup clipGroup = new ClipGroup();
		clipGroup.SetEnabled(true);
		clipGroup.Convert(Target(), PsUnits.Emu, units);
		this.Bounds(clipGroup.Transform(this.Bounds()));
	}
	public void Scale(SizeF size)
	{
		// Bounds are treated as EMU, since the target size is converted from points to EMU before
		// dividing; the matrix is appended to the page transform.
		TransformMatrix2 matrix = CreateScaleMatrix(this.Bounds(), size);
		Target().Page().Multiply(matrix, MatrixOrder.Append);
		this.Bounds(TransformRectangle(this.Bounds(), matrix));
	}
	public void ScaleBy(float width, float height, SizeF size)
	{
		double factor = ComputeScaleFactor(new SizeF(width, height), size);
		this.Rotate(factor);
	}
	public void Rotate(double factor)
	{
		ScaleTransform2 transform = new ScaleTransform2();
		transform.SetEnabled(true);
		transform.Apply(Target(), factor);
		this.Bounds(transform.Transform(this.Bounds()));
	}
	/// <summary>
	/// Returns the smaller of the two factors, so both sides fit, and falls back to 1 on a zero
	/// side. Example: 200×100 into 100×100 gives 0.5 from the width; 100×200 into 100×100 gives 0.5
	/// from the height.
	/// </summary>
	private static double ComputeScaleFactor(SizeF source, SizeF target)
	{
		if (source.Width == 0)
		{
			return 1d;
		}

		if (source.Height == 0)
		{
			return 1d;
		}

		if (source.IsEmpty)
		{
			return 1d;
		}

		double widthFactor = target.Width / source.Width;
		double heightFactor = target.Height / source.Height;

		if (widthFactor * source.Height < target.Height)
		{
			return widthFactor;
		}

		return heightFactor;
	}
	private static RectangleF TransformRectangle(RectangleF rectangle, TransformMatrix2 matrix)
	{
		// Only two corners are mapped, which is exact for scale-and-translate matrices such as the
		// one from CreateScaleMatrix.
		PointF[] points = new PointF[]
		{
			new PointF(rectangle.Left, rectangle.Top),
			new PointF(rectangle.Right, rectangle.Bottom)
		};

		matrix.TransformPoints(points);
		float width = points[1].X - points[0].X;
		float height = points[1].Y - points[0].Y;
		return new RectangleF(points[0], new SizeF(width, height));
	}
	private static TransformMatrix2 CreateScaleMatrix(RectangleF rectangle, SizeF size)
	{
		double scaleX = (double)UnitConverter.PointsToEmu((double)size.Width) / rectangle.Width;
		double scaleY = (double)UnitConverter.PointsToEmu((double)size.Height) / rectangle.Height;
		return new TransformMatrix2((float)scaleX, 0f, 0f, (float)scaleY, 0f, 0f);
	}
}
