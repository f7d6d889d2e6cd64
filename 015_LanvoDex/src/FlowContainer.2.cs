/*
 * Turns the container's page elements into a tree of layout regions. BuildLayout prepares the
 * items, folds covered items into the elements that cover them, and sorts what remains along the
 * flow axis: by Left when flowing, by Top otherwise. It inserts a non-stretchable spacer region
 * wherever a positive gap separates neighbouring items, and gives each item its own region group.
 * AddItem keeps lastGroup between calls, so a text block that overlaps the previous group
 * horizontally is folded into that group.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class FlowContainer : IElementSink
{
	/// <summary>
	/// When true, items are ordered and gap-measured along X and stretched to the container's
	/// height; otherwise along Y and stretched to its width.
	/// </summary>
	private bool flowing;

	private ElementCollection elements;

	/// <summary>
	/// Set by AddItem to the group it last created; BuildLayout does not clear it before starting.
	/// </summary>
	private RegionGroup lastGroup;

	internal FlowContainer(bool isFlowing)
	{
		this.flowing = isFlowing;
	}

	internal RegionGroup BuildLayout()
	{
		PrepareItems();
		// The outer region takes the opposite direction flag from the spacer and item regions
		// created below.
		LayoutRegion region = CreateRegion(GetBounds(), !IsFlowing());
		RegionGroup group = new RegionGroup(region);
		// Merging runs before sorting, so detached items are not laid out a second time.
		this.MergeCoveredItems();
		RectangleF previous = RectangleF.Empty;
		ContentItemList items;
		if (IsFlowing())
		{
			items = SortedItems(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			items = SortedItems(PageElementSortDimensionEnum.Top, false);
		}
		foreach (ContentItem item in items)
		{
			// Empty marks the first item, which has no predecessor to measure a gap from.
			if (previous != RectangleF.Empty)
			{
				RectangleF current = item.GetElement().GetBounds();
				float gap;
				if (IsFlowing())
				{
					gap = current.Left - previous.Right;
				}
				else
				{
					gap = current.Top - previous.Bottom;
				}
				// Example when flowing: previous.Right = 100 and current.Left = 120 give gap = 20,
				// so a spacer 20 wide at x = 100 spans the container's full height. Touching or
				// overlapping items get no spacer.
				if (gap > 0f)
				{
					RectangleF gapBounds;
					if (IsFlowing())
					{
						gapBounds = new RectangleF(previous.Right, GetBounds().Top, gap, GetBounds().Height);
					}
					else
					{
						gapBounds = new RectangleF(GetBounds().Left, previous.Bottom, GetBounds().Width, gap);
					}
					LayoutRegion spacerRegion = CreateRegion(gapBounds, IsFlowing());
					spacerRegion.SetSpacer(true);
					spacerRegion.SetStretchable(false);
					RegionGroup spacer = new RegionGroup(spacerRegion);
					region.AddChild(spacerRegion);
					group.AddElement(spacer);
				}
			}
			previous = item.GetElement().GetBounds();
			RegionGroup childGroup = item.GetElement() as RegionGroup;
			if (childGroup == null)
			{
				this.AddItem(item, group, region);
			}
			else if (region.Direction() == childGroup.Region().Direction())
			{
				// A nested group running in the same direction is wrapped in a non-stretchable
				// region of its own; one running in the other direction is added directly.
				group.AddElement(this.WrapGroup(childGroup, region));
			}
			else
			{
				group.AddElement(childGroup);
				region.AddChild(childGroup.Region());
			}
		}
		group.SetTag(GetTag());
		return group;
	}

	private RegionGroup WrapGroup(RegionGroup group, LayoutRegion parentRegion)
	{
		LayoutRegion region = CreateRegion(group.GetBounds(), IsFlowing());
		region.SetStretchable(false);
		RegionGroup wrapper = new RegionGroup(region);
		parentRegion.AddChild(region);
		wrapper.AddElement(group);
		region.AddChild(group.Region());
		return wrapper;
	}

	/// <summary>
	/// Each non-group item gathers the items it covers or intersects, using thresholds chosen by
	/// direction. Candidates aligned with it along the flow axis are dropped. If the item is a
	/// sink, the rest are moved into it and detached.
	/// </summary>
	private void MergeCoveredItems()
	{
		foreach (ContentItem item in this)
		{
			if (item.GetElement() is RegionGroup)
			{
				continue;
			}
			ContentItemList found;
			if (IsFlowing())
			{
				found = FindIntersectingItems(item, 0.5f, 0f);
			}
			else
			{
				found = FindCoveredItems(item, 0f, 0.5f);
			}
			found.Exclude(SelectAligned(item, IsFlowing(), found));
			if (found.IsEmpty())
			{
				continue;
			}
			IElementSink sink = item.GetElement() as IElementSink;
			if (sink == null)
			{
				continue;
			}
			foreach (ContentItem other in found)
			{
				sink.AddElement(other.GetElement());
				other.Detach();
			}
		}
	}

	private static ContentItemList SelectAligned(ContentItem item, bool horizontal, ContentItemList candidates)
	{
		ContentItemList result = new ContentItemList();
		foreach (ContentItem candidate in candidates)
		{
			bool aligned;
			if (horizontal)
			{
				aligned = Geometry.AlignsHorizontally(candidate.GetElement(), item.GetElement());
			}
			else
			{
				aligned = Geometry.AlignsVertically(candidate.GetElement(), item.GetElement());
			}
			if (aligned)
			{
				result.AddItem(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Example when flowing: rect (10,40,30,20) inside bounds (0,0,200,100) becomes (10,0,30,100),
	/// keeping X and width.
	/// </summary>
	private RectangleF StretchToBounds(RectangleF rect)
	{
		if (IsFlowing())
		{
			rect.Height = GetBounds().Height;
			rect.Location = new PointF(rect.X, GetBounds().Y);
		}
		else
		{
			rect.Width = GetBounds().Width;
			rect.Location = new PointF(GetBounds().X, rect.Y);
		}
		return rect;
	}

	/// <summary>
	/// The pieces are grouped and sorted in a scratch collection before being passed to target in
	/// that order.
	/// </summary>
	private void AddSplitBlock(TextBlock block, IElementSink target)
	{
		ArrayList pieces = TextBlockSplitter.Split(block, false);
		ElementCollection collection = new ElementCollection();
		foreach (TextBlock piece in pieces)
		{
			collection.AddElement(piece);
		}
		ElementGroup grouping = new ElementGroup(collection);
		collection.ApplyGroups(grouping.Build());
		ElementSorter.Sort(collection);
		foreach (ContentItem entry in collection)
		{
			target.AddElement(entry.GetElement());
		}
	}

	/// <summary>
	/// Projects second onto first's vertical span, so only X overlap counts. Example: X ranges 0–50
	/// and 40–90 give 10.
	/// </summary>
	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void AddItem(ContentItem item, RegionGroup parentGroup, LayoutRegion parentRegion)
	{
		// A text block overlapping the previous group by more than one unit adds its children
		// there and creates no region.
		if (lastGroup != null && item.GetElement() is TextBlock)
		{
			float overlap = HorizontalOverlap(lastGroup.GetBounds(), item.GetElement().GetBounds());
			if (overlap > 1f)
			{
				foreach (ContentItem child in item.GetElement())
				{
					lastGroup.AddElement(child.GetElement());
				}
				return;
			}
		}
		RectangleF bounds = this.StretchToBounds(item.GetElement().GetBounds());
		LayoutRegion region = CreateRegion(bounds, IsFlowing());
		region.SetStretchable(false);
		RegionGroup group = new RegionGroup(region);
		parentRegion.AddChild(region);
		if (item.GetElement() is TextBlock)
		{
			TextBlock block = (TextBlock)item.GetElement();
			this.AddSplitBlock(block, group);
		}
		else if (item.GetElement() is FlowContainer)
		{
			// The rebuilt container is always flowing, and text children are split as they are
			// copied into it.
			FlowContainer nested = new FlowContainer(true);
			nested.SetTag(item.GetElement().GetTag());
			foreach (ContentItem child in item.GetElement())
			{
				TextBlock childBlock = child.GetElement() as TextBlock;
				if (childBlock != null)
				{
					this.AddSplitBlock(childBlock, nested);
				}
				else
				{
					nested.AddElement(child.GetElement());
				}
				group.AddElement(nested);
			}
		}
		else
		{
			group.AddElement(item.GetElement());
		}
		parentGroup.AddElement(group);
		lastGroup = group;
	}

	private static LayoutRegion CreateRegion(RectangleF bounds, bool direction)
	{
		RectEdge[] edges = new RectEdgeSplitter(bounds).Split();
		return new LayoutRegion(edges[3], edges[0], edges[1], edges[2], direction);
	}

	internal bool IsFlowing()
	{
		return this.flowing;
	}

	internal override void Draw(LayoutItem item)
	{
		base.Draw(item);
		Painter.DrawBounds(item, GetBounds(), Painter.GroupStyle);
	}

	/// <summary>
	/// True only when flowing and at least one item's spacing ratio is below 1.3.
	/// </summary>
	internal bool NeedsRebalance()
	{
		bool result = false;
		if (IsFlowing())
		{
			foreach (ContentItem item in this)
			{
				if (Geometry.SpacingRatio(item.GetElement()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Non-flowing containers return false. Otherwise the result is true unless an item's ratio
	/// exceeds 1.3, so an empty container returns true.
	/// </summary>
	internal bool CanFitAll()
	{
		bool result = true;
		if (!IsFlowing())
		{
			return false;
		}
		foreach (ContentItem item in this)
		{
			if (Geometry.SpacingRatio(item.GetElement()) > 1.3f)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal ElementCollection Elements()
	{
		return this.elements;
	}

	internal void SetElements(ElementCollection value)
	{
		this.elements = value;
	}
}
