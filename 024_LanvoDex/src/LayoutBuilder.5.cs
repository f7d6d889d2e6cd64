/*
 * Builds a tree of layout nodes from this builder's elements along one axis: by Left when
 * top-level, by Top otherwise. Overlapping elements are first folded into groups. Items are then
 * walked in axis order, with a gap frame for empty space between neighbours and a frame for each
 * element stretched across the other axis. The last placed node is kept so that a following
 * paragraph overlapping it horizontally is merged into it.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class LayoutBuilder : sprᷙ
{
	private bool topLevel;

	private ElementSubset container;

	internal LayoutBuilder(bool topLevel)
	{
		this.topLevel = topLevel;
	}

	internal LayoutNode BuildLayout()
	{
		ᜤ();
		// The root frame takes the opposite orientation flag to its child frames, which are
		// created with IsTopLevel.
		LayoutFrame frame = CreateFrame(this.ᜇ(), !this.IsTopLevel);
		LayoutNode root = new LayoutNode(frame);
		this.GroupNestedElements();
		RectangleF previous = RectangleF.Empty;
		sprᩧ items = base.ᜀ(this.IsTopLevel ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top, false);
		foreach (sprᬶ item in items)
		{
			if (previous != RectangleF.Empty)
			{
				float gap;
				if (this.IsTopLevel)
				{
					gap = item.ᜇ().ᜇ().Left - previous.Right;
				}
				else
				{
					gap = item.ᜇ().ᜇ().Top - previous.Bottom;
				}
				// Top-level example: previous.Right 100 and next Left 130 give a gap of 30, so a
				// frame at X 100 with width 30 is added, spanning this.ᜇ()'s full height.
				// Neighbours that touch or overlap (gap ≤ 0) add nothing.
				if (gap > 0f)
				{
					RectangleF gapBounds;
					if (this.IsTopLevel)
					{
						gapBounds = new RectangleF(previous.Right, this.ᜇ().Top, gap, this.ᜇ().Height);
					}
					else
					{
						gapBounds = new RectangleF(this.ᜇ().Left, previous.Bottom, this.ᜇ().Width, gap);
					}
					LayoutFrame gapFrame = CreateFrame(gapBounds, this.IsTopLevel);
					gapFrame.ᜁ(true);
					gapFrame.ᜀ(false);
					LayoutNode gapNode = new LayoutNode(gapFrame);
					frame.ᜀ(gapFrame);
					root.ᜀ((LayoutElement)gapNode);
				}
			}
			// Recorded before placement, so the next gap is measured from this item's edge even
			// when its paragraph is merged into the previous node.
			previous = item.ᜇ().ᜇ();
			if (!(item.ᜇ() is LayoutNode))
			{
				this.PlaceElement(item, root, frame);
				continue;
			}
			LayoutNode node = (LayoutNode)item.ᜇ();
			// A nested node whose frame matches the root frame on ᜁ() is wrapped in an extra
			// frame. Otherwise it is added as is, and its own frame is registered with the root
			// frame.
			if (frame.ᜁ() == node.ᜀ().ᜁ())
			{
				root.ᜀ((LayoutElement)this.WrapNode(node, frame));
			}
			else
			{
				root.ᜀ((LayoutElement)node);
				frame.ᜀ(node.ᜀ());
			}
		}
		root.ᜅ(this.ᜧ());
		return root;
	}

	private LayoutNode WrapNode(LayoutNode node, LayoutFrame parentFrame)
	{
		LayoutFrame frame = CreateFrame(node.ᜇ(), this.IsTopLevel);
		frame.ᜀ(false);
		LayoutNode wrapper = new LayoutNode(frame);
		parentFrame.ᜀ(frame);
		wrapper.ᜀ((LayoutElement)node);
		frame.ᜀ(node.ᜀ());
		return wrapper;
	}

	private void GroupNestedElements()
	{
		foreach (sprᬶ item in this)
		{
			if (item.ᜇ() is LayoutNode)
			{
				continue;
			}
			sprᩧ overlapping;
			if (this.IsTopLevel)
			{
				// Top-level builders pass 0.5 as the first factor to ᜅ, and vertical ones pass it
				// as the second factor to ᜆ. FilterOverlapping then narrows the result.
				overlapping = ᜅ(item, 0.5f, 0f);
			}
			else
			{
				overlapping = ᜆ(item, 0f, 0.5f);
			}
			overlapping.ᜁ(FilterOverlapping(item, this.IsTopLevel, overlapping));
			if (overlapping.ᜇ())
			{
				continue;
			}
			// Only items that are themselves sprᷙ instances take in the candidates.
			sprᷙ group = item.ᜇ() as sprᷙ;
			if (group == null)
			{
				continue;
			}
			foreach (sprᬶ child in overlapping)
			{
				group.ᜀ(child.ᜇ());
				child.ᜆ();
			}
		}
	}

	private static sprᩧ FilterOverlapping(sprᬶ item, bool horizontal, sprᩧ candidates)
	{
		sprᩧ result = new sprᩧ();
		foreach (sprᬶ candidate in candidates)
		{
			bool overlaps;
			if (horizontal)
			{
				overlaps = spr៎.ᜋ(candidate.ᜇ(), item.ᜇ());
			}
			else
			{
				overlaps = spr៎.ᜊ(candidate.ᜇ(), item.ᜇ());
			}
			if (overlaps)
			{
				result.ᜄ(candidate);
			}
		}
		return result;
	}

	private RectangleF StretchToBounds(RectangleF bounds)
	{
		if (this.IsTopLevel)
		{
			// Example, top-level: bounds (10, 20, 50, 30) with this.ᜇ() at (0, 0, 200, 400) become
			// (10, 0, 50, 400), which keeps X and width.
			bounds.Height = this.ᜇ().Height;
			bounds.Location = new PointF(bounds.Location.X, this.ᜇ().Location.Y);
		}
		else
		{
			bounds.Width = this.ᜇ().Width;
			bounds.Location = new PointF(this.ᜇ().Location.X, bounds.Location.Y);
		}
		return bounds;
	}

	private void AddParagraphLines(ParagraphSection section, sprᷙ target)
	{
		ArrayList lines = sprṰ.ᜀ(section, false);
		ElementSubset subset = new ElementSubset();
		foreach (object obj in lines)
		{
			ParagraphSection line = (ParagraphSection)obj;
			((sprᷙ)subset).ᜀ((LayoutElement)line);
		}
		subset.ᜀ(new ChildCollection(subset).ᜇ());
		ItemSorter.ᜂ(subset);
		foreach (sprᬶ entry in subset)
		{
			target.ᜀ(entry.ᜇ());
		}
	}

	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		// The second rectangle is moved into the first's vertical band, so only the X ranges
		// count. X 0–100 against 80–150 gives 20, and disjoint ranges give 0.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void PlaceElement(sprᬶ item, LayoutNode parent, LayoutFrame parentFrame)
	{
		if (this.ᜂ != null && item.ᜇ() is ParagraphSection)
		{
			float overlap = HorizontalOverlap(this.ᜂ.ᜇ(), item.ᜇ().ᜇ());
			// An overlap above 1 unit moves the paragraph's children into the last placed node
			// instead of creating a new frame.
			if (overlap > 1f)
			{
				foreach (sprᬶ child in item.ᜇ())
				{
					this.ᜂ.ᜀ(child.ᜇ());
				}
				return;
			}
		}
		RectangleF bounds = this.StretchToBounds(item.ᜇ().ᜇ());
		LayoutFrame frame = CreateFrame(bounds, this.IsTopLevel);
		frame.ᜀ(false);
		LayoutNode node = new LayoutNode(frame);
		parentFrame.ᜀ(frame);
		if (item.ᜇ() is ParagraphSection)
		{
			this.AddParagraphLines((ParagraphSection)item.ᜇ(), node);
		}
		else if (item.ᜇ() is LayoutBuilder)
		{
			// A nested builder's content is rebuilt in a new top-level builder, with paragraph
			// sections split into lines.
			LayoutBuilder builder = new LayoutBuilder(true);
			builder.ᜅ(item.ᜇ().ᜧ());
			foreach (sprᬶ child in item.ᜇ())
			{
				ParagraphSection section = child.ᜇ() as ParagraphSection;
				if (section != null)
				{
					this.AddParagraphLines(section, builder);
				}
				else
				{
					((sprᷙ)builder).ᜀ(child.ᜇ());
				}
				node.ᜀ((LayoutElement)builder);
			}
		}
		else
		{
			node.ᜀ(item.ᜇ());
		}
		parent.ᜀ((LayoutElement)node);
		// Kept for the overlap check in the next call.
		this.ᜂ = node;
	}

	private static LayoutFrame CreateFrame(RectangleF bounds, bool horizontal)
	{
		PathSegment[] array = new RectangleConverter(bounds).ᜋ();
		return new LayoutFrame(array[3], array[0], array[1], array[2], horizontal);
	}

	internal bool IsTopLevel
	{
		get
		{
			return this.topLevel;
		}
	}

	internal override void Render(sprὣ target)
	{
		base.Render(target);
		DrawHelper.ᜀ(target, this.ᜇ(), DrawHelper.ᜄ);
	}

	internal bool HasSmallItems()
	{
		bool result = false;
		if (this.IsTopLevel)
		{
			foreach (sprᬶ item in this)
			{
				// Any item scoring below 1.3 makes this true. Non-top-level and empty builders
				// return false.
				if (spr៎.ᜁ(item.ᜇ()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	internal bool HasLargeItems()
	{
		if (!this.IsTopLevel)
		{
			return false;
		}
		// True only when the builder is top-level and no item exceeds 1.3, so an empty top-level
		// builder returns true. A value of exactly 1.3 trips neither check.
		bool result = true;
		foreach (sprᬶ item in this)
		{
			if (spr៎.ᜁ(item.ᜇ()) > 1.3f)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal ElementSubset Container
	{
		get
		{
			return this.container;
		}
		set
		{
			this.container = value;
		}
	}
}
