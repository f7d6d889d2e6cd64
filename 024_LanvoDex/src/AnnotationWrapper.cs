/*
 * Wraps a page as an annotation that covers the whole page: it registers itself with the page on
 * construction, reports the page's bounds and location as its own, is never hidden, and draws a
 * transparent appearance over those bounds.
 */
using System.Drawing;

internal class AnnotationWrapper : AnnotationBase
{
	private PdfPage page;

	private RectangleF extent;

	internal AnnotationWrapper(PdfPage page)
	{
		this.page = page;
		this.page.AddAnnotation(this);
		// Extent starts as the page bounds but is stored on its own, so changing it later does not
		// affect Bounds, which reads the page's bounds each time.
		this.extent = this.page.Bounds;
	}

	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		// The appearance is sized from Bounds, the page's current bounds, and is added after the
		// base drawing step.
		AppearanceStream appearance = AppearanceStream.Create(this.Bounds);
		appearance.Add(new PaintOperator(ColorValue.Transparent));
		context.Add(appearance);
	}

	internal PdfPage Page
	{
		get
		{
			return this.page;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return this.page.Bounds;
		}
	}

	internal override PointF Location
	{
		get
		{
			return this.page.Bounds.Location;
		}
		set
		{
		}
	}

	internal override bool IsHidden
	{
		get
		{
			return false;
		}
	}

	internal RectangleF Extent
	{
		get
		{
			return this.extent;
		}
		set
		{
			this.extent = value;
		}
	}
}
