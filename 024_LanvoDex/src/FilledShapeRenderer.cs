/*
 * Renders a shape's fill clipped to its frame. The frame is pushed on the area's clip stack, a
 * layout and group are built, and the optional fill adds its content in frame-relative
 * coordinates. The group is then clipped and rendered.
 */
using System.Drawing;
using LanvoDex.Actions;

internal partial class FilledShapeRenderer : ShapeRendererBase
{
	public FilledShapeRenderer()
	{
	}

	public ShapeRenderContext Fill
	{
		get
		{
			return this.fill;
		}
		set
		{
			this.fill = value;
		}
	}

	public override PdfElement2 RenderFill(ChartArea area)
	{
		PdfElement2 result;
		// Every push is matched by the Pop in the finally block, so the clip stack stays balanced
		// even if rendering throws.
		area.ClipStack.Push(this.Frame);
		try
		{
			AxisLayout layout = this.CreateLayout(area);
			PdfAnnotation group = this.Shape.CreateGroup((IPositionedElement)layout);
			if (this.Fill != null)
			{
				RectangleF frameBounds = this.Frame.GetRectangle();
				RectangleF fillBounds = new RectangleF(0f, 0f, frameBounds.Width, frameBounds.Height);
				RectangleF fillFrame = this.Fill.Frame.GetRectangle();
				// An empty fill frame keeps the default of the whole frame at the origin.
				// Otherwise the fill frame is made frame-relative, e.g. frame (50,20) and fill
				// (60,30) give (10,10).
				if (!fillFrame.IsEmpty)
				{
					fillBounds = new RectangleF(fillFrame.X - frameBounds.X, fillFrame.Y - frameBounds.Y, fillFrame.Width, fillFrame.Height);
				}
				group.Add(this.Fill.CreateFill(area, fillBounds, layout, true));
			}
			this.ApplyClip(area.ClipStack, group);
			result = this.Renderer.Render((PdfObjectBase)group, area.Context);
		}
		finally
		{
			area.ClipStack.Pop();
		}
		return result;
	}

	protected override bool RequiresClip()
	{
		return this.Shape.GeometryName == PdfNamedAction.DecodeString("", 14);
	}
}
