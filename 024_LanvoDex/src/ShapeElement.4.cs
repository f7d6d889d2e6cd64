/*
 * Wraps a LayoutBox as a layout element that draws a default-formatted box over the host's current
 * bounds. Frame and Location are read live from the host, while Bounds keeps its own copy, taken
 * at construction.
 */
using System.Drawing;

internal class ShapeElement : LayoutElement
{
	private LayoutBox host;

	private RectangleF bounds;

	internal ShapeElement(LayoutBox host)
	{
		this.host = host;
		this.host.Attach(this);
		// RectangleF is a struct, so this is a snapshot: later host changes don't reach it, unlike
		// Frame.
		bounds = this.host.GetBounds();
	}

	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		BoxShape shape = BoxShape.FromRectangle(Frame);
		shape.SetFormat(new ElementFormat(FormatKind.Default));
		context.AddDrawable(shape);
	}

	internal LayoutBox Host
	{
		get
		{
			return host;
		}
	}

	internal override RectangleF Frame
	{
		get
		{
			return host.GetBounds();
		}
	}

	internal override PointF Location
	{
		get
		{
			return host.GetBounds().Location;
		}
		set
		{
		}
	}

	internal override bool IsFixed
	{
		get
		{
			return false;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}
}
