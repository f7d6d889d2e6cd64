/*
 * Element tied to a Page: Bounds and Location read the page's rectangle on every access, while
 * Area holds a copy taken at construction.
 */
using System.Drawing;

internal partial class PageElement2 : ElementBase
{
	internal PageElement2(Page page)
	{
		nwm = page;
		nwm.ᜀ((ElementBase)this);
		// Snapshot only; later page changes don't reach Area.
		nwl = nwm.ᜅ();
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		spr᪺ shape = spr᪺.ᜂ(Bounds);
		shape.ᜀ(new ShapeInfo(sprṠ.ដ));
		context.ᜁ((Element)shape);
	}

	internal Page Parent
	{
		get
		{
			return nwm;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return nwm.ᜅ();
		}
	}

	internal override PointF Location
	{
		get
		{
			return nwm.ᜅ().Location;
		}
		// Ignored; position always follows the page.
		set
		{
		}
	}

	internal override bool IsSelected
	{
		get
		{
			return false;
		}
	}

	internal RectangleF Area
	{
		get
		{
			return nwl;
		}
		set
		{
			nwl = value;
		}
	}
}
