/*
 * Wraps a Block as an element group: the constructor registers the group with the block and
 * records the block's bounds at that moment. Bounds and Anchor always read the block live, while
 * CachedBounds keeps the earlier snapshot until a caller sets it. Rendering draws the base content
 * and then a highlight outline around the bounds.
 */
using System.Drawing;

internal class LayoutElement : ElementGroup
{
	private Block block;
	private RectangleF cachedBounds;

	internal LayoutElement(Block block)
	{
		this.block = block;
		this.block.SetGroup(this);
		cachedBounds = this.block.Bounds;
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		TextElement outline = TextElement.FromRectangle(Bounds);
		outline.SetBrush(new ColorBrush(ArgbColor.Highlight));
		context.Draw(outline);
	}

	internal Block Container
	{
		get
		{
			return block;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return block.Bounds;
		}
	}

	internal override PointF Anchor
	{
		get
		{
			return block.Bounds.Location;
		}
	}

	/// <summary>
	/// The anchor is ignored, because position always comes from the block's bounds.
	/// </summary>
	internal override void SetAnchor(PointF anchor)
	{
	}

	internal override bool IsVisible
	{
		get
		{
			return false;
		}
	}

	internal RectangleF CachedBounds
	{
		get
		{
			return cachedBounds;
		}
		set
		{
			cachedBounds = value;
		}
	}
}
