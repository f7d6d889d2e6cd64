using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class ScaledRegion
{
	private RectangleF bounds;

	internal ScaledRegion(DrawingElement element, RectangleF bounds)
	{
		this.Element(element);
		this.Bounds(bounds);
	}

	public DrawingElement Element()
	{
		return ajwf;
	}

	public void Element(DrawingElement value)
	{
		ajwf = value;
	}

	public RectangleF Bounds()
	{
		return bounds;
	}

	public void Bounds(RectangleF value)
	{
		bounds = value;
	}

	/// <summary>
	/// Converts the element and the bounds from EMU to the given units
	/// </summary>
	/// <param name="units">Units</param>
	public void ConvertUnits(PsUnits units)
	{
		ScalingVisitor visitor = new ScalingVisitor();
		visitor.Dirty(true);
		visitor.ConvertUnits((IDrawable)Element(), PsUnits.Emu, units);
		Bounds(visitor.ScaleRect(Bounds()));
	}

	/// <summary>
	/// Apply <b>Transform</b> for object
	/// </summary>
	/// <param name="area">Size of the area to apply</param>
	public void ApplyScale(SizeF area)
	{
		TransformMatrix matrix = CreateScaleMatrix(Bounds(), area);
		Element().Source().agyn(matrix, MatrixOrder.Append);
		Bounds(TransformRect(Bounds(), matrix));
	}

	/// <summary>
	/// Apply <b>Transform</b> for Object
	/// </summary>
	/// <param name="width">Width of Object</param>
	/// <param name="height">Height Of Object</param>
	/// <param name="area">Size of the area to apply</param>
	public void FitToSize(float width, float height, SizeF area)
	{
		float scaleX = (width == 0f) ? 1f : (area.Width / width);
		float scaleY = (height == 0f) ? 1f : (area.Height / height);
		if (TransformMatrix.agyp(Element().Source(), null))
		{
			Element().Next(new TransformMatrix());
		}
		Element().Source().agyp(scaleX, scaleY, MatrixOrder.Append);
	}

	private static RectangleF TransformRect(RectangleF rect, TransformMatrix matrix)
	{
		PointF[] array = new PointF[2];
		array[0] = new PointF(rect.Left, rect.Top);
		array[1] = new PointF(rect.Right, rect.Bottom);
		matrix.agyn(array);
		float width = array[1].X - array[0].X;
		float height = array[1].Y - array[0].Y;
		return new RectangleF(array[0], new SizeF(width, height));
	}

	private static TransformMatrix CreateScaleMatrix(RectangleF rect, SizeF area)
	{
		double scaleX = UnitConverter.ahoj((double)area.Width) / rect.Width;
		double scaleY = UnitConverter.ahoj((double)area.Height) / rect.Height;
		return new TransformMatrix((float)scaleX, 0f, 0f, (float)scaleY, 0f, 0f);
	}
}
