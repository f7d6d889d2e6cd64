/*
 * Pairs a page object with its bounds and keeps them in step: unit conversion, scaling and zooming
 * each transform the page and then map the stored bounds the same way, so later steps measure from
 * the updated bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PageLayout2
{
	private PageObject page;

	private RectangleF bounds;

	internal PageLayout2(PageObject page, RectangleF bounds)
	{
		this.Page(page);
		this.Bounds(bounds);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PageObject Page()
	{
		return page;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Page(PageObject value)
	{
		page = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public RectangleF Bounds()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Bounds(RectangleF value)
	{
		bounds = value;
	}

	public void SetUnits(LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
	{
		Transformer transformer = new Transformer();
		transformer.SetEnabled(true);
		transformer.Apply((IElement)this.Page(), LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu, units);
		this.Bounds(transformer.TransformBounds(Bounds()));
	}

	public void Scale(SizeF size)
	{
		TransformMatrix matrix;
		matrix = CreateScaleMatrix(Bounds(), size);
		// Append applies the scale after the page's existing transform.
		this.Page().GetTarget().Multiply(matrix, MatrixOrder.Append);
		this.Bounds(TransformRect(Bounds(), matrix));
	}

	public void FitScale(float width, float height, SizeF target)
	{
		double zoom;
		zoom = ComputeFitZoom(new SizeF(width, height), target);
		this.Zoom(zoom);
	}

	public void Zoom(double zoom)
	{
		ScaleTransform2 transform = new ScaleTransform2();
		transform.SetEnabled(true);
		transform.Apply((IElement)this.Page(), zoom);
		this.Bounds(transform.TransformBounds(Bounds()));
	}

	private static double ComputeFitZoom(SizeF source, SizeF target)
	{
		if (!source.IsEmpty)
		{
			if (source.Width != 0f && source.Height != 0f)
			{
				double widthRatio, heightRatio;
				widthRatio = target.Width / source.Width;
				heightRatio = target.Height / source.Height;
				// Picks the smaller ratio so the whole source fits: for 200x100 into 400x400,
				// widthRatio 2 gives height 200, under 400, so 2 is returned; an empty or
				// zero-sized source keeps zoom 1.
				if (widthRatio * source.Height < target.Height)
				{
					return widthRatio;
				}
				return heightRatio;
			}
		}
		return 1.0;
	}

	private static RectangleF TransformRect(RectangleF rect, TransformMatrix matrix)
	{
		// Only the top-left and bottom-right corners are mapped, which holds for the axis-aligned
		// scale matrix built below.
		PointF[] array = new PointF[]
		{
			new PointF(rect.Left, rect.Top),
			new PointF(rect.Right, rect.Bottom)
		};
		matrix.TransformPoints(array);
		float width = array[1].X - array[0].X;
		float height = array[1].Y - array[0].Y;
		return new RectangleF(array[0], new SizeF(width, height));
	}

	private static TransformMatrix CreateScaleMatrix(RectangleF rect, SizeF size)
	{
		// Each factor divides the converted target length by the current bounds length, giving a
		// matrix with no rotation or translation.
		double scaleX = UnitConverter.ConvertLength((double)size.Width) / (double)rect.Width;
		double scaleY = UnitConverter.ConvertLength((double)size.Height) / (double)rect.Height;
		return new TransformMatrix((float)scaleX, 0f, 0f, (float)scaleY, 0f, 0f);
	}
}
