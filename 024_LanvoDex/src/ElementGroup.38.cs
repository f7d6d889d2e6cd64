/*
 * Turns a group of page elements into a tree of LayoutBox and BoxElement objects. BuildBox drives
 * the work: it calls Prepare, folds contained neighbours into their container items, sorts the
 * items along the group's axis, and then walks them. On that walk it inserts borderless filler
 * boxes for positive gaps and wraps each item through CopyBox or AddItem. When IsVertical is true,
 * items are ordered by left edge and gaps are measured horizontally; otherwise they are ordered by
 * top edge and gaps are measured vertically. AddItem keeps the last box it built in a field, so a
 * later block can merge into it.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementGroup : ElementContainer
{
	/// <summary>
	/// Set only by the constructor; it decides the sort edge, the gap axis and the box orientations
	/// used throughout.
	/// </summary>
	private bool isVertical;

	private ElementCollection collection;

	/// <summary>
	/// Last box built by AddItem. BuildBox does not reset it, so it carries over between calls on
	/// the same group.
	/// </summary>
	private BoxElement lastBox;

	internal ElementGroup(bool vertical)
	{
		isVertical = vertical;
	}

	internal BoxElement BuildBox()
	{
		Prepare();
		// The outer box takes the opposite orientation to IsVertical, while the child boxes made
		// by CopyBox, AddItem and gap filling use IsVertical itself.
		LayoutBox box = CreateBox(GetBounds(), !IsVertical);
		BoxElement result = new BoxElement(box);
		// Runs before sorting, so neighbours moved into a container are no longer separate items
		// when the sorted list is built.
		GroupOverlappingItems();
		RectangleF previous = RectangleF.Empty;
		ElementItemList items;
		if (IsVertical)
		{
			items = base.SortItems(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			items = base.SortItems(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		}
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementItem item = (ElementItem)enumerator.Current;
				// The first item has no predecessor, so no gap box is made before it.
				if (previous != RectangleF.Empty)
				{
					RectangleF itemBounds = item.GetElement().GetBounds();
					// Example for a vertical group: previous.Right 100 and item Left 120 give a
					// gap of 20. Touching or overlapping items give zero or less and get no
					// filler.
					float gap = IsVertical ? itemBounds.Left - previous.Right : itemBounds.Top - previous.Bottom;
					if (gap > 0f)
					{
						RectangleF gapBounds;
						if (IsVertical)
						{
							// The filler spans the whole group height here, or the whole group
							// width below, not just the extent of the two items.
							gapBounds = new RectangleF(previous.Right, GetBounds().Top, gap, GetBounds().Height);
						}
						else
						{
							gapBounds = new RectangleF(GetBounds().Left, previous.Bottom, GetBounds().Width, gap);
						}
						LayoutBox gapBox = CreateBox(gapBounds, IsVertical);
						gapBox.SetOrientation(true);
						gapBox.SetBorderVisible(false);
						BoxElement gapElement = new BoxElement(gapBox);
						box.AddChild(gapBox);
						result.Add(gapElement);
					}
				}
				previous = item.GetElement().GetBounds();
				if (item.GetElement() is BoxElement)
				{
					BoxElement element = (BoxElement)item.GetElement();
					// A child box with the same orientation as the outer box is wrapped in a
					// borderless box of the group's orientation; one with the other orientation is
					// attached directly.
					if (box.GetOrientation() == element.GetBox().GetOrientation())
					{
						result.Add(CopyBox(element, box));
					}
					else
					{
						result.Add(element);
						box.AddChild(element.GetBox());
					}
				}
				else
				{
					AddItem(item, result, box);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		result.SetFormat(GetFormat());
		return result;
	}

	/// <summary>
	/// Builds a borderless wrapper sized to source, attaches it under parentBox, and nests the
	/// source's box and element inside it.
	/// </summary>
	private BoxElement CopyBox(BoxElement source, LayoutBox parentBox)
	{
		LayoutBox box = CreateBox(source.GetBounds(), IsVertical);
		box.SetBorderVisible(false);
		BoxElement copy = new BoxElement(box);
		parentBox.AddChild(box);
		copy.Add(source);
		box.AddChild(source.GetBox());
		return copy;
	}

	/// <summary>
	/// Handles each item that is not already a BoxElement. It collects neighbours found with the
	/// given factors and keeps only those within the item's column (vertical group) or row. When
	/// the item is an ElementContainer, it moves those neighbours into it and removes them from
	/// this group.
	/// </summary>
	private void GroupOverlappingItems()
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementItem item = (ElementItem)enumerator.Current;
				if (item.GetElement() is BoxElement)
				{
					continue;
				}
				ElementItemList neighbours;
				if (IsVertical)
				{
					neighbours = FindNeighboursAcross(item, 0.5f, 0f);
				}
				else
				{
					neighbours = FindNeighboursAlong(item, 0f, 0.5f);
				}
				// Retain narrows the neighbour list to the subset that SelectContained returns.
				neighbours.Retain(SelectContained(item, IsVertical, neighbours));
				if (neighbours.IsEmpty())
				{
					continue;
				}
				ElementContainer container = item.GetElement() as ElementContainer;
				if (container == null)
				{
					continue;
				}
				IEnumerator inner = neighbours.GetEnumerator();
				try
				{
					while (inner.MoveNext())
					{
						ElementItem neighbour = (ElementItem)inner.Current;
						container.Add(neighbour.GetElement());
						neighbour.Remove();
					}
				}
				finally
				{
					IDisposable innerDisposable = inner as IDisposable;
					if (innerDisposable != null)
					{
						innerDisposable.Dispose();
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Filters candidates to those ElementGeometry reports as inside the item's column or row,
	/// keeping their order.
	/// </summary>
	private static ElementItemList SelectContained(ElementItem item, bool vertical, ElementItemList candidates)
	{
		ElementItemList result = new ElementItemList();
		IEnumerator enumerator = candidates.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementItem candidate = (ElementItem)enumerator.Current;
				bool contained;
				if (vertical)
				{
					contained = ElementGeometry.IsWithinColumn(candidate.GetElement(), item.GetElement());
				}
				else
				{
					contained = ElementGeometry.IsWithinRow(candidate.GetElement(), item.GetElement());
				}
				if (contained)
				{
					result.Add(candidate);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Stretches bounds across the group on the cross axis. A vertical group keeps X and Width but
	/// takes the group's Top and Height, e.g. item (30,50,10,5) in group (0,0,100,200) becomes
	/// (30,0,10,200).
	/// </summary>
	private RectangleF ExpandToGroup(RectangleF bounds)
	{
		if (IsVertical)
		{
			bounds.Height = GetBounds().Height;
			bounds.Location = new PointF(bounds.Location.X, GetBounds().Location.Y);
		}
		else
		{
			bounds.Width = GetBounds().Width;
			bounds.Location = new PointF(GetBounds().Location.X, bounds.Location.Y);
		}
		return bounds;
	}

	private void AddBlockContent(BlockElement block, ElementContainer target)
	{
		// Splits the block, runs the parts through ElementGrouper and ElementSorter, and then adds
		// them to target in sorted order.
		ArrayList parts = BlockSplitter.Split(block, false);
		ElementCollection elements = new ElementCollection();
		foreach (BlockElement part in parts)
		{
			elements.Add(part);
		}
		ElementGrouper grouper = new ElementGrouper(elements);
		elements.SetGroups(grouper.GetGroups());
		ElementSorter.Sort(elements);
		IEnumerator enumerator = elements.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementItem item = (ElementItem)enumerator.Current;
				target.Add(item.GetElement());
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	private static float GetHorizontalOverlap(RectangleF first, RectangleF second)
	{
		// Moves second onto first's Y range so only the X ranges decide the intersection. First at
		// X 0 width 10 and second at X 8 width 10 give 2; disjoint ranges give 0.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void AddItem(ElementItem item, BoxElement parent, LayoutBox parentBox)
	{
		// A block that overlaps the previous box horizontally by more than one unit has its
		// children appended to that box, and no new box is made.
		if (lastBox != null && item.GetElement() is BlockElement)
		{
			float overlap = GetHorizontalOverlap(lastBox.GetBounds(), item.GetElement().GetBounds());
			if (overlap > 1f)
			{
				IEnumerator children = item.GetElement().GetEnumerator();
				try
				{
					while (children.MoveNext())
					{
						ElementItem child = (ElementItem)children.Current;
						lastBox.Add(child.GetElement());
					}
				}
				finally
				{
					IDisposable childrenDisposable = children as IDisposable;
					if (childrenDisposable != null)
					{
						childrenDisposable.Dispose();
					}
				}
				return;
			}
		}
		RectangleF bounds = ExpandToGroup(item.GetElement().GetBounds());
		LayoutBox box = CreateBox(bounds, IsVertical);
		box.SetBorderVisible(false);
		BoxElement element = new BoxElement(box);
		parentBox.AddChild(box);
		if (item.GetElement() is BlockElement)
		{
			// Blocks are split and regrouped into the new box. A nested group is rebuilt as a
			// vertical group, with its block children expanded the same way.
			AddBlockContent((BlockElement)item.GetElement(), element);
		}
		else if (item.GetElement() is ElementGroup)
		{
			ElementGroup group = new ElementGroup(true);
			group.SetFormat(item.GetElement().GetFormat());
			IEnumerator enumerator = item.GetElement().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ElementItem child = (ElementItem)enumerator.Current;
					BlockElement block = child.GetElement() as BlockElement;
					if (block == null)
					{
						group.Add(child.GetElement());
					}
					else
					{
						AddBlockContent(block, group);
					}
					element.Add(group);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		else
		{
			element.Add(item.GetElement());
		}
		parent.Add(element);
		// Remembered so that the next overlapping block can merge here.
		lastBox = element;
	}

	private static LayoutBox CreateBox(RectangleF bounds, bool orientation)
	{
		PagePoint[] corners = new QuadPoints(bounds).GetCorners();
		// Passes the four corners starting from the fourth and wrapping round to the third.
		return new LayoutBox(corners[3], corners[0], corners[1], corners[2], orientation);
	}

	internal bool IsVertical
	{
		get
		{
			return isVertical;
		}
	}

	internal override void Draw(Renderer renderer)
	{
		base.Draw(renderer);
		// Calls the base drawing first, then outlines the group's bounds in the group colour over
		// it.
		BoundsPainter.Draw(renderer, GetBounds(), BoundsPainter.GroupColor);
	}

	/// <summary>
	/// Only vertical groups qualify. It returns true as soon as one item's ratio is under 1.3, and
	/// an empty group gives false.
	/// </summary>
	internal bool HasItemBelowRatio()
	{
		bool result = false;
		if (!IsVertical)
		{
			return result;
		}
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementItem item = (ElementItem)enumerator.Current;
				if (ElementGeometry.GetRatio(item.GetElement()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// A non-vertical group gives false. A vertical one gives true unless some item's ratio exceeds
	/// 1.3, so an empty vertical group gives true. A ratio of exactly 1.3 counts as neither above
	/// nor below in these two checks.
	/// </summary>
	internal bool HasNoItemAboveRatio()
	{
		bool result = true;
		if (!IsVertical)
		{
			return false;
		}
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementItem item = (ElementItem)enumerator.Current;
				if (ElementGeometry.GetRatio(item.GetElement()) > 1.3f)
				{
					result = false;
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	internal ElementCollection Collection
	{
		get
		{
			return collection;
		}
		set
		{
			collection = value;
		}
	}
}
