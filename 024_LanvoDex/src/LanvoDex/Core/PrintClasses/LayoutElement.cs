/*
 * Hosts an element group inside a page region. The constructor registers itself as the region's
 * content and copies the region's bounds into a stored frame. Bounds and IsFinished read the live
 * region, but CanMove returns only the stored frame, which changes only through the Frame setter.
 */
using System.Drawing;

namespace LanvoDex.Core.PrintClasses
{
	internal partial class LayoutElement : ElementGroup
	{
		internal LayoutElement(PageRegion pageRegion)
		{
			this.region = pageRegion;
			this.region.Content = this;
			// RectangleF is a struct, so this is a copy; later changes to the region do not reach
			// it.
			this.frame = this.region.Bounds();
		}

		internal override void Render(RenderContext context)
		{
			// Children draw first, so the outline is painted over them.
			base.Render(context);
			PdfPath2 path = PdfPath2.FromRectangle(this.Bounds());
			path.SetPen(new PenDefinition(ColorValue2.OutlineColor));
			context.Draw(path);
		}

		internal PageRegion Start()
		{
			return this.region;
		}

		internal override RectangleF Bounds()
		{
			return this.region.Bounds();
		}

		internal override PointF IsFinished()
		{
			return this.region.Bounds().Location;
		}

		internal override void SetAnchor(PointF location)
		{
		}

		internal override bool IsFixedSize()
		{
			return false;
		}

		internal RectangleF CanMove()
		{
			return this.frame;
		}

		internal RectangleF Frame
		{
			set
			{
				this.frame = value;
			}
		}
	}
}
