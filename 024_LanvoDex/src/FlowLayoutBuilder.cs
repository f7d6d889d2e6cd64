/*
 * Builds a nested tree of sprᢩ elements, each paired with a LayoutRegion, from this container's
 * children laid out along a row when isRow is true or along a column otherwise. BuildFlowElements
 * drives the work: it merges items that overlap across the flow axis, sorts the rest by Left or
 * Top, and inserts spacer regions where neighbours leave a positive gap. Children that are already
 * sprᢩ are nested directly, and every other child goes through AddElement. lastElement carries
 * state between AddElement calls, so an ElementGroup can fold into the element placed just before
 * it.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Collections;
using System.Drawing;

internal class FlowLayoutBuilder : sprᷚ
{
	internal FlowLayoutBuilder(bool isRow)
	{
		this.isRow = isRow;
	}

	internal sprᢩ BuildFlowElements()
	{
		ᜤ();
		// The outer region takes the opposite orientation to the children it will hold.
		LayoutRegion region = CreateRegion(ᜇ(), !this.IsEnabled);
		sprᢩ result = new sprᢩ(region);
		// Merging must happen before sorting, so folded items no longer appear in the sorted list.
		this.MergeOverlapping();
		RectangleF previousBounds = RectangleF.Empty;
		sprᩨ list;
		if (this.IsEnabled)
		{
			list = base.ᜀ(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			list = base.ᜀ(PageElementSortDimensionEnum.Top, false);
		}
		foreach (sprᬸ current in list)
		{
			if (previousBounds != RectangleF.Empty)
			{
				float gap;
				if (this.IsEnabled)
				{
					gap = current.ᜇ().ᜇ().Left - previousBounds.Right;
				}
				else
				{
					gap = current.ᜇ().ᜇ().Top - previousBounds.Bottom;
				}
				// With a previous Right of 100 and a current Left of 120, the gap is 20, giving a
				// spacer 20 wide at x 100 that spans this container's full height. Touching or
				// overlapping neighbours get no spacer.
				if (gap > 0f)
				{
					RectangleF gapBounds;
					if (this.IsEnabled)
					{
						gapBounds = new RectangleF(previousBounds.Right, ᜇ().Top, gap, ᜇ().Height);
					}
					else
					{
						RectangleF bounds = ᜇ();
						gapBounds = new RectangleF(bounds.Left, previousBounds.Bottom, ᜇ().Width, gap);
					}
					LayoutRegion gapRegion = CreateRegion(gapBounds, this.IsEnabled);
					gapRegion.ᜁ(true);
					gapRegion.ᜀ(false);
					sprᢩ spacer = new sprᢩ(gapRegion);
					region.ᜀ(gapRegion);
					result.ᜀ((Element)spacer);
				}
			}
			previousBounds = current.ᜇ().ᜇ();
			if (current.ᜇ() is sprᢩ)
			{
				sprᢩ child = (sprᢩ)current.ᜇ();
				// When the two regions return the same ᜁ() value, the child is wrapped in its own
				// region instead of being added as is.
				if (region.ᜁ() == child.ᜀ().ᜁ())
				{
					result.ᜀ((Element)this.WrapInRegion(child, region));
				}
				else
				{
					result.ᜀ((Element)child);
					region.ᜀ(child.ᜀ());
				}
			}
			else
			{
				this.AddElement(current, result, region);
			}
		}
		result.ᜅ(ᜧ());
		return result;
	}

	private sprᢩ WrapInRegion(sprᢩ child, LayoutRegion parentRegion)
	{
		LayoutRegion region = CreateRegion(child.ᜇ(), this.IsEnabled);
		region.ᜀ(false);
		sprᢩ wrapper = new sprᢩ(region);
		parentRegion.ᜀ(region);
		wrapper.ᜀ((Element)child);
		region.ᜀ(child.ᜀ());
		return wrapper;
	}

	private void MergeOverlapping()
	{
		// Children that are already sprᢩ are never merged. A candidate joins only if it overlaps
		// the item across the flow axis and the item's content is an sprᷚ that can receive the
		// moved contents.
		foreach (sprᬸ item in this)
		{
			if (item.ᜇ() is sprᢩ)
			{
				continue;
			}
			sprᩨ group;
			if (this.IsEnabled)
			{
				group = ᜅ(item, 0.5f, 0f);
			}
			else
			{
				group = ᜆ(item, 0f, 0.5f);
			}
			group.ᜁ(FilterOverlapping(item, this.IsEnabled, group));
			if (group.ᜇ())
			{
				continue;
			}
			sprᷚ target = item.ᜇ() as sprᷚ;
			if (target == null)
			{
				continue;
			}
			foreach (sprᬸ other in group)
			{
				target.ᜀ(other.ᜇ());
				other.ᜆ();
			}
		}
	}

	private static sprᩨ FilterOverlapping(sprᬸ item, bool isRow, sprᩨ candidates)
	{
		sprᩨ result = new sprᩨ();
		foreach (sprᬸ candidate in candidates)
		{
			bool flag;
			if (isRow)
			{
				// In a row, candidates must overlap vertically. In a column, they must overlap
				// horizontally.
				flag = LayoutGeometry.HasVerticalOverlap(candidate.ᜇ(), item.ᜇ());
			}
			else
			{
				flag = LayoutGeometry.HasHorizontalOverlap(candidate.ᜇ(), item.ᜇ());
			}
			if (flag)
			{
				result.ᜄ(candidate);
			}
		}
		return result;
	}

	private RectangleF StretchToBounds(RectangleF rect)
	{
		if (this.IsEnabled)
		{
			float height = ᜇ().Height;
			// Rows keep X and Width but take this container's Top and Height, so a 10-high item in
			// a 50-high row becomes 50 high. Columns do the same with X and Width.
			RectangleF bounds = ᜇ();
			rect.Height = height;
			rect.Location = new PointF(rect.Location.X, bounds.Location.Y);
		}
		else
		{
			float width = ᜇ().Width;
			RectangleF bounds = ᜇ();
			rect.Width = width;
			rect.Location = new PointF(bounds.Location.X, rect.Location.Y);
		}
		return rect;
	}

	private void AddGroupElements(ElementGroup group, sprᷚ target)
	{
		// The group is flattened into a fresh ItemStore and processed by LayoutHelper before each
		// resulting entry's content is copied into the target.
		ArrayList elements = sprṱ.ᜀ(group, false);
		ItemStore store = new ItemStore();
		foreach (ElementGroup item in elements)
		{
			((sprᷚ)store).ᜀ((Element)item);
		}
		ListWrapper wrapper = new ListWrapper(store);
		store.ᜀ(wrapper.ᜇ());
		LayoutHelper.ᜂ(store);
		foreach (sprᬸ entry in store)
		{
			target.ᜀ(entry.ᜇ());
		}
	}

	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		// The second rectangle is moved onto the first's Y range, so only horizontal overlap
		// counts. X spans 0–50 and 40–100 give 10, and disjoint spans give 0.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void AddElement(sprᬸ item, sprᢩ parent, LayoutRegion parentRegion)
	{
		if (this.lastElement != null && item.ᜇ() is ElementGroup)
		{
			float overlap = HorizontalOverlap(this.lastElement.ᜇ(), item.ᜇ().ᜇ());
			// Groups overlapping the previous element by more than 1 unit are absorbed into it and
			// get no region of their own.
			if (overlap > 1f)
			{
				foreach (sprᬸ child in item.ᜇ())
				{
					this.lastElement.ᜀ(child.ᜇ());
				}
				return;
			}
		}
		RectangleF rect = this.StretchToBounds(item.ᜇ().ᜇ());
		LayoutRegion region = CreateRegion(rect, this.IsEnabled);
		region.ᜀ(false);
		sprᢩ element = new sprᢩ(region);
		parentRegion.ᜀ(region);
		if (item.ᜇ() is ElementGroup)
		{
			ElementGroup group = (ElementGroup)item.ᜇ();
			this.AddGroupElements(group, (sprᷚ)element);
		}
		else if (item.ᜇ() is FlowLayoutBuilder)
		{
			// A nested builder is rebuilt with the same orientation and ᜧ() value, with its groups
			// expanded through AddGroupElements.
			FlowLayoutBuilder nested = new FlowLayoutBuilder(((FlowLayoutBuilder)item.ᜇ()).IsEnabled);
			nested.ᜅ(item.ᜇ().ᜧ());
			foreach (sprᬸ child in item.ᜇ())
			{
				ElementGroup childGroup = child.ᜇ() as ElementGroup;
				if (childGroup != null)
				{
					this.AddGroupElements(childGroup, nested);
				}
				else
				{
					((sprᷚ)nested).ᜀ(child.ᜇ());
				}
			}
			element.ᜀ((Element)nested);
		}
		else
		{
			element.ᜀ(item.ᜇ());
		}
		parent.ᜀ((Element)element);
		this.lastElement = element;
	}

	private static LayoutRegion CreateRegion(RectangleF bounds, bool isRow)
	{
		RectPart[] parts = new RectangleSplitter(bounds).ᜋ();
		// The split parts are passed to the constructor in the order 3, 0, 1, 2.
		return new LayoutRegion(parts[3], parts[0], parts[1], parts[2], isRow);
	}

	internal bool IsEnabled
	{
		get
		{
			return this.isRow;
		}
	}

	internal override void ApplyContext(sprὤ context)
	{
		base.ApplyContext(context);
		RenderHelper.ᜀ(context, ᜇ(), RenderHelper.ᜄ);
	}

	internal bool HasNarrowElement()
	{
		bool result = false;
		if (this.IsEnabled)
		{
			// Columns always yield false. Rows yield true if any item's ratio is below 1.3.
			foreach (sprᬸ item in this)
			{
				if (LayoutGeometry.GetHeightToUnitRatio(item.ᜇ()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	internal bool AllWithinSizeLimit()
	{
		bool result = true;
		// Columns always fail this check. Rows pass if no item's ratio exceeds 1.3, and an empty
		// row passes.
		if (!this.IsEnabled)
		{
			result = false;
			return result;
		}
		foreach (sprᬸ item in this)
		{
			if (LayoutGeometry.GetHeightToUnitRatio(item.ᜇ()) > 1.3f)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal ItemStore Items
	{
		get
		{
			return this.items;
		}
		set
		{
			this.items = value;
		}
	}

	private readonly bool isRow;

	private ItemStore items;

	private sprᢩ lastElement;
}
