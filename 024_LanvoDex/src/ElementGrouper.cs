/*
 * Groups the page elements of a container tree into larger blocks, item groups, rows and column
 * containers by running merge passes over their geometry. LayoutElements and AlignTop first
 * recurse into mergeable child containers, so children are grouped before their parent. The parent
 * then repeats its passes until none reports a change. Each pass skips items held in the shared
 * excluded collection and items that are not mergeable, and container bounds are recalculated
 * after every round that changed something, so later rounds search against the new geometry.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementGrouper
{
	/// <summary>
	/// Passed as the first tolerance argument to FindItemsBelow in MergeIntoBlocks. AttachToBlocks
	/// uses a literal 0.5 in the same position.
	/// </summary>
	private static readonly float NeighborTolerance = 0.25f;

	internal static void LayoutElements(ContainerElement container)
	{
		// Starts the whole pass with a new, empty exclusion collection.
		ElementBlock2 excluded = new ElementBlock2();
		LayoutChildren(container, excluded);
	}

	/// <summary>
	/// The recursive call goes through LayoutElements, so each nested container gets its own new
	/// exclusion collection rather than the one passed here.
	/// </summary>
	internal static void LayoutChildren(ContainerElement container, ElementBlock2 excluded)
	{
		foreach (LayoutItem item in container)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsMergeable())
			{
				continue;
			}
			if (item.GetElement() is ContainerElement)
			{
				LayoutElements((ContainerElement)item.GetElement());
			}
		}
		// A non-mergeable container still has its mergeable child containers processed above, but
		// its own items are left as they are.
		if (container.IsMergeable())
		{
			MergeUntilStable(container, excluded);
		}
	}

	/// <summary>
	/// Follows the same depth-first order as LayoutChildren, but the repeated round is only the
	/// height-checked MergeIntoBlocks pass before the two final container passes.
	/// </summary>
	internal static void AlignTop(ContainerElement container)
	{
		ElementBlock2 excluded = new ElementBlock2();
		foreach (LayoutItem item in container)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsMergeable())
			{
				continue;
			}
			if (item.GetElement() is ContainerElement)
			{
				AlignTop((ContainerElement)item.GetElement());
			}
		}
		if (!container.IsMergeable())
		{
			return;
		}
		bool changed;
		do
		{
			changed = false;
			changed |= MergeIntoBlocks(container, excluded, true);
			if (changed)
			{
				container.RecalculateBounds();
			}
		}
		while (changed);
		MergeIntoContainers(container, excluded);
		MergeContainers(container, excluded);
	}

	/// <summary>
	/// Returns the nearest ancestor that is a ContainerElement, or null when there is none. The
	/// recursive call climbs the rest of the chain, so the loop body runs at most once.
	/// </summary>
	internal static Element FindDeepestNode(Element element, ref bool found)
	{
		Element result = null;
		// A caller that passes found as true gets null back without any search.
		while (element.GetParent() != null && !found)
		{
			if (element.GetParent() is ContainerElement)
			{
				found = true;
				result = element.GetParent();
			}
			else
			{
				result = FindDeepestNode(element.GetParent(), ref found);
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Mirrors the tree as nested ItemGroups: each child container becomes a recursively built
	/// group, and each leaf element is added directly.
	/// </summary>
	internal static ItemGroup CollectLeftEdges(ContainerElement container)
	{
		ItemGroup group = new ItemGroup();
		foreach (LayoutItem item in container)
		{
			if (item.GetElement() is ContainerElement)
			{
				ContainerElement child = (ContainerElement)item.GetElement();
				ItemGroup childGroup = CollectLeftEdges(child);
				group.Add(childGroup);
			}
			else
			{
				group.Add(item.GetElement());
			}
		}
		return group;
	}

	/// <summary>
	/// The six passes are combined with non-short-circuit |=, so every pass runs in every round
	/// even after an earlier one reports a change. MergeIntoContainers and MergeContainers report
	/// nothing, so they run once, after the tree has stopped changing.
	/// </summary>
	private static void MergeUntilStable(ContainerElement container, ElementBlock2 excluded)
	{
		bool changed;
		do
		{
			changed = false;
			changed |= FlattenContainers(container, excluded);
			changed |= MergeIntoBlocks(container, excluded, false);
			changed |= UnwrapSingleChildren(container, excluded);
			changed |= MergeNeighbors(container, excluded);
			changed |= MergeAdjacent(container, excluded);
			changed |= AttachToBlocks(container, excluded);
			if (changed)
			{
				container.RecalculateBounds();
			}
		}
		while (changed);
		MergeIntoContainers(container, excluded);
		MergeContainers(container, excluded);
	}

	private static bool MergeIntoBlocks(ContainerElement container, ElementBlock2 excluded, bool checkHeights)
	{
		bool merged = false;
		foreach (LayoutItem item in container)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			if (item.GetElement() is ContainerElement)
			{
				continue;
			}
			if (!item.GetElement().IsMergeable())
			{
				continue;
			}
			ElementBlock block = item.GetElement() as ElementBlock;
			if (block == null)
			{
				continue;
			}
			// Only a single mergeable leaf directly below the block qualifies. A container, a
			// TextGroup, or two or more candidates stop the merge for this item.
			ElementBlock2 below = container.FindItemsBelow(item, NeighborTolerance, 0f);
			if (below.GetCount() != 1)
			{
				continue;
			}
			LayoutItem neighbor = below.ItemAt(0);
			if (neighbor.GetElement() is ContainerElement)
			{
				continue;
			}
			if (neighbor.GetElement() is TextGroup)
			{
				continue;
			}
			if (!neighbor.GetElement().IsMergeable())
			{
				continue;
			}
			ElementBlock2 overlapping = container.FindItemsIn(RectangleF.Union(block.Bounds(), neighbor.GetElement().Bounds()));
			// If a third item lies inside the union of the two rectangles, merging would swallow
			// it, so the pair is skipped.
			if (overlapping.GetCount() > 2)
			{
				continue;
			}
			float maxHeight = Math.Max(overlapping.ItemAt(0).GetElement().Bounds().Height, overlapping.ItemAt(1).GetElement().Bounds().Height);
			float minHeight = Math.Min(overlapping.ItemAt(0).GetElement().Bounds().Height, overlapping.ItemAt(1).GetElement().Bounds().Height);
			// With checkHeights set, taller/shorter must stay below 2.5. For example, heights 10
			// and 20 give 2.0 and merge, while 10 and 30 give 3.0 and are skipped.
			if (checkHeights && !(maxHeight / minHeight < 2.5))
			{
				continue;
			}
			// A TextGroup is first wrapped in a new ItemGroup that replaces it in the slot, so the
			// neighbor is added beside the text rather than inside it.
			if (block is TextGroup)
			{
				block = WrapInGroup(block, item, container);
			}
			merged = true;
			block.Add(neighbor.GetElement());
			neighbor.Remove();
		}
		return merged;
	}

	/// <summary>
	/// The new group takes the container as its parent and takes the block's place in the layout
	/// item. The returned reference is that group, read back from the item.
	/// </summary>
	private static ElementBlock WrapInGroup(ElementBlock block, LayoutItem item, ContainerElement container)
	{
		Element element = block;
		ItemGroup group = new ItemGroup();
		group.SetParent(container);
		group.Add(element);
		item.SetElement(group);
		block = (ElementBlock)item.GetElement();
		return block;
	}

	private static bool MergeNeighbors(ContainerElement container, ElementBlock2 excluded)
	{
		container.RecalculateBounds();
		bool merged = false;
		// A horizontal container is scanned in left order and searched sideways using its full
		// width. A vertical one is scanned in top order and searched above and below using its
		// full height.
		PageElementSortDimensionEnum dimension = container.IsHorizontal() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top;
		ElementBlock2 sorted = container.GetSortedItems(dimension, false);
		foreach (LayoutItem item in sorted)
		{
			if (!item.GetElement().IsMergeable())
			{
				continue;
			}
			if (excluded.Contains(item))
			{
				continue;
			}
			ElementBlock2 neighbors;
			if (container.IsHorizontal())
			{
				neighbors = container.FindItemsLeftOf(item, container.Bounds().Width, 0f);
				neighbors.AddRange(container.FindItemsRightOf(item, container.Bounds().Width, 0f));
			}
			else
			{
				neighbors = container.FindItemsAbove(item, 0f, container.Bounds().Height);
				neighbors.AddRange(container.FindItemsBelow(item, 0f, container.Bounds().Height));
			}
			neighbors.RemoveRange(excluded);
			foreach (LayoutItem neighbor in neighbors)
			{
				if (!neighbor.GetElement().IsMergeable())
				{
					continue;
				}
				if (TryMoveInto(neighbor, item, container.IsHorizontal()))
				{
					merged = true;
					// After one neighbor has moved into this item, the rest are not tried for it.
					break;
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// Only a container target can receive the source. ElementMath decides the fit along the
	/// container's axis, and on success the source leaves its old slot.
	/// </summary>
	private static bool TryMoveInto(LayoutItem source, LayoutItem target, bool horizontal)
	{
		bool moved = false;
		if (!(target.GetElement() is ContainerElement))
		{
			return moved;
		}
		bool canJoin;
		if (horizontal)
		{
			canJoin = ElementMath.CanJoinHorizontally(target.GetElement(), source.GetElement());
		}
		else
		{
			canJoin = ElementMath.CanJoinVertically(target.GetElement(), source.GetElement());
		}
		if (!canJoin)
		{
			return moved;
		}
		((ContainerElement)target.GetElement()).Add(source.GetElement());
		source.Remove();
		moved = true;
		return moved;
	}

	/// <summary>
	/// Visits items top to bottom and moves each mergeable ItemGroup lying to the left of a
	/// horizontal container into that container.
	/// </summary>
	private static void MergeIntoContainers(ContainerElement container, ElementBlock2 excluded)
	{
		ElementBlock2 sorted = container.GetSortedItems(PageElementSortDimensionEnum.Top, false);
		foreach (LayoutItem item in sorted)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsMergeable())
			{
				continue;
			}
			ElementBlock2 neighbors = container.FindItemsLeftOf(item, 0f, container.Bounds().Width);
			neighbors.RemoveRange(excluded);
			foreach (LayoutItem neighbor in neighbors)
			{
				if (!neighbor.GetElement().IsMergeable())
				{
					continue;
				}
				if (!(item.GetElement() is ContainerElement))
				{
					continue;
				}
				if (!(neighbor.GetElement() is ItemGroup))
				{
					continue;
				}
				ContainerElement target = (ContainerElement)item.GetElement();
				if (!target.IsHorizontal())
				{
					continue;
				}
				target.Add(neighbor.GetElement());
				neighbor.Remove();
			}
		}
	}

	/// <summary>
	/// Visits items left to right. When both an item and a neighbor to its right are horizontal
	/// containers, every child of the neighbor moves into the item and the emptied neighbor is
	/// removed.
	/// </summary>
	private static void MergeContainers(ContainerElement container, ElementBlock2 excluded)
	{
		ElementBlock2 sorted = container.GetSortedItems(PageElementSortDimensionEnum.Left, false);
		foreach (LayoutItem item in sorted)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsMergeable())
			{
				continue;
			}
			ElementBlock2 neighbors = container.FindItemsRightOf(item, 0f, container.Bounds().Width);
			neighbors.RemoveRange(excluded);
			foreach (LayoutItem neighbor in neighbors)
			{
				if (!neighbor.GetElement().IsMergeable())
				{
					continue;
				}
				if (!(item.GetElement() is ContainerElement))
				{
					continue;
				}
				if (!(neighbor.GetElement() is ContainerElement))
				{
					continue;
				}
				ContainerElement target = (ContainerElement)item.GetElement();
				ContainerElement source = (ContainerElement)neighbor.GetElement();
				if (!target.IsHorizontal())
				{
					continue;
				}
				if (!source.IsHorizontal())
				{
					continue;
				}
				foreach (LayoutItem child in source)
				{
					target.Add(child.GetElement());
					child.Remove();
				}
				neighbor.Remove();
			}
		}
	}

	private static bool MergeAdjacent(ContainerElement container, ElementBlock2 excluded)
	{
		bool merged = false;
		if (container.IsHorizontal())
		{
			return merged;
		}
		// Past the early return the container is vertical, so items are sorted by top and
		// neighbors are always searched below.
		PageElementSortDimensionEnum dimension = container.IsHorizontal() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top;
		ElementBlock2 sorted = container.GetSortedItems(dimension, false);
		foreach (LayoutItem item in sorted)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsMergeable())
			{
				continue;
			}
			ElementBlock2 neighbors;
			if (container.IsHorizontal())
			{
				neighbors = container.FindItemsRightOf(item, 0f, container.Bounds().Width);
			}
			else
			{
				neighbors = container.FindItemsBelow(item, container.Bounds().Height, 0f);
			}
			neighbors.RemoveRange(excluded);
			foreach (LayoutItem neighbor in neighbors)
			{
				if (!neighbor.GetElement().IsMergeable())
				{
					continue;
				}
				bool canGroup = false;
				// Two containers may combine into columns. Two leaves group when ElementMath finds
				// them adjacent or CanGroup accepts them. A container paired with a leaf is left
				// alone.
				if (item.GetElement() is ContainerElement && neighbor.GetElement() is ContainerElement)
				{
					// merged keeps an earlier success even when a later attempt fails.
					merged |= TryMergeContainers(item, neighbor, container);
				}
				else if (!(item.GetElement() is ContainerElement) && !(neighbor.GetElement() is ContainerElement) && !container.IsHorizontal())
				{
					canGroup = ElementMath.AreAdjacent(item.GetElement(), neighbor.GetElement()) || CanGroup(item.GetElement(), neighbor.GetElement());
				}
				if (canGroup)
				{
					merged |= GroupItems(item, neighbor);
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// For each container, a single ItemGroup just below it is checked against the container's
	/// children. The first child that can join it horizontally becomes the target if it is an
	/// ElementBlock. Each group member that CanAppend accepts then moves into that child.
	/// </summary>
	private static bool AttachToBlocks(ContainerElement container, ElementBlock2 excluded)
	{
		bool attached = false;
		foreach (LayoutItem item in container)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			if (!(item.GetElement() is ContainerElement))
			{
				continue;
			}
			ElementBlock target = null;
			ElementBlock2 below = container.FindItemsBelow(item, 0.5f, 0f);
			if (below.GetCount() == 1 && below.ItemAt(0).GetElement() is ItemGroup)
			{
				foreach (LayoutItem child in (ContainerElement)item.GetElement())
				{
					if (ElementMath.CanJoinHorizontally(child.GetElement(), below.ItemAt(0).GetElement()))
					{
						target = child.GetElement() as ElementBlock;
						break;
					}
				}
			}
			if (target == null)
			{
				continue;
			}
			foreach (LayoutItem member in (ItemGroup)below.ItemAt(0).GetElement())
			{
				if (!ElementMath.CanAppend(member.GetElement(), target))
				{
					continue;
				}
				target.Add(member.GetElement());
				member.Remove();
				attached = true;
			}
		}
		return attached;
	}

	/// <summary>
	/// Pairs the children of both containers by position in left order. The caller must ensure
	/// second has at least as many items as first, because ItemAt is indexed by first's count.
	/// </summary>
	private static bool HaveAlignedChildren(ContainerElement first, ContainerElement second)
	{
		bool aligned = true;
		ElementBlock2 firstSorted = first.GetSortedItems(PageElementSortDimensionEnum.Left, false);
		ElementBlock2 secondSorted = second.GetSortedItems(PageElementSortDimensionEnum.Left, false);
		int index = 0;
		foreach (LayoutItem item in firstSorted)
		{
			if (!ElementMath.IsAligned(item.GetElement(), secondSorted.ItemAt(index++).GetElement()))
			{
				aligned = false;
				break;
			}
		}
		return aligned;
	}

	private static bool TryMergeContainers(LayoutItem item, LayoutItem other, ContainerElement container)
	{
		bool merged = false;
		ContainerElement first = (ContainerElement)item.GetElement();
		ContainerElement second = (ContainerElement)other.GetElement();
		// Both rows must be horizontal, have the same number of items and have their children
		// aligned pairwise. Otherwise nothing is built.
		if (!first.IsHorizontal() || !second.IsHorizontal() || first.ItemCount() != second.ItemCount() || !HaveAlignedChildren(first, second))
		{
			return merged;
		}
		// Builds one column container per child index. For rows [a1, a2] and [b1, b2], the columns
		// become [a1, b1] and [a2, b2].
		ContainerElement combined = new ContainerElement(true);
		ArrayList columns = new ArrayList();
		for (int i = 0; i < first.ItemCount(); i++)
		{
			columns.Add(new ContainerElement(false));
		}
		DistributeChildren(first, columns);
		DistributeChildren(second, columns);
		foreach (ContainerElement column in columns)
		{
			combined.Add(column);
		}
		// The result is rejected if adjacent columns overlap in left order, or if any item other
		// than the two rows lies inside the combined bounds.
		bool blocked = HasOverlaps(combined) || HasOtherItemsBetween(combined, container, item, other);
		if (!blocked)
		{
			// On success the second row's slot is removed and the first row's slot now holds the
			// combined container, parented to the enclosing container.
			other.Remove();
			combined.SetParent(container);
			item.SetElement(combined);
			merged = true;
		}
		return merged;
	}

	/// <summary>
	/// The i-th child in left order goes into columns[i], so columns must hold at least as many
	/// entries as the container has items.
	/// </summary>
	private static void DistributeChildren(ContainerElement container, ArrayList columns)
	{
		int index = -1;
		foreach (LayoutItem item in container.GetSortedItems(PageElementSortDimensionEnum.Left, false))
		{
			index++;
			ContainerElement column = (ContainerElement)columns[index];
			column.Add(item.GetElement());
		}
	}

	/// <summary>
	/// Compares every later item with the item before it in left order.
	/// </summary>
	private static bool HasOverlaps(ContainerElement container)
	{
		bool overlapping = false;
		LayoutItem first = null;
		// The loop stops at the first overlapping pair. Zero or one item yields false.
		foreach (LayoutItem item in container.GetSortedItems(PageElementSortDimensionEnum.Left, false))
		{
			if (LayoutItem.AreEqual(first, null))
			{
				first = item;
			}
			else if (ElementMath.Overlaps(first.GetElement(), item.GetElement()))
			{
				overlapping = true;
				break;
			}
			first = item;
		}
		return overlapping;
	}

	private static bool HasOtherItemsBetween(ContainerElement combined, ContainerElement container, LayoutItem first, LayoutItem second)
	{
		// Every item found inside the combined bounds, other than the two rows being merged,
		// blocks the merge.
		ElementBlock2 items = container.FindItemsIn(combined.Bounds());
		items.Remove(first);
		items.Remove(second);
		return !items.IsEmpty();
	}

	/// <summary>
	/// Reuses first's element when it is already an ItemGroup. Otherwise it wraps that element in a
	/// new group that takes over the element's former parent. The result is true if the wrap
	/// happened or second was added, even when adding second fails.
	/// </summary>
	private static bool GroupItems(LayoutItem first, LayoutItem second)
	{
		bool grouped = false;
		ItemGroup group;
		if (first.GetElement() is ItemGroup)
		{
			group = (ItemGroup)first.GetElement();
		}
		else
		{
			group = new ItemGroup();
			Element parent = first.GetElement().GetParent();
			if (group.Add(first.GetElement()))
			{
				first.SetElement(group);
				group.SetParent(parent);
				grouped = true;
			}
			else
			{
				return grouped;
			}
		}
		if (group.Add(second.GetElement()))
		{
			second.Remove();
			grouped = true;
		}
		return grouped;
	}

	/// <summary>
	/// An ItemGroup first needs second's average spacing to be nonzero and at least the gap between
	/// them. A TextGroup first needs the spacing check plus AreSimilar. For example, spacing 12 and
	/// gap 8 pass. Any other first type returns false.
	/// </summary>
	private static bool CanGroup(Element first, Element second)
	{
		bool result = false;
		if (first is ItemGroup)
		{
			ItemGroup group = second as ItemGroup;
			if (group != null)
			{
				float spacing = group.AverageSpacing();
				result = spacing != 0f && spacing >= ElementMath.GetGap(first, second);
			}
		}
		else if (first is TextGroup)
		{
			ItemGroup group = second as ItemGroup;
			if (group != null)
			{
				float spacing = group.AverageSpacing();
				result = spacing >= ElementMath.GetGap(first, second) && ElementMath.AreSimilar(first, second);
			}
		}
		// The orientations must match as well. The non-short-circuit & calls GetOrientation even
		// when result is already false.
		return result & (second.GetOrientation() == first.GetOrientation());
	}

	/// <summary>
	/// A container holding exactly one item is replaced in its slot by the first element of its
	/// first child group, reparented to this container.
	/// </summary>
	private static bool UnwrapSingleChildren(ContainerElement container, ElementBlock2 excluded)
	{
		bool changed = false;
		foreach (LayoutItem item in container)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			if (!(item.GetElement() is ContainerElement))
			{
				continue;
			}
			ContainerElement child = (ContainerElement)item.GetElement();
			if (child.ItemCount() != 1)
			{
				continue;
			}
			item.SetElement(child.GetChildGroup(0).ElementAt(0));
			item.GetElement().SetParent(container);
			changed = true;
		}
		return changed;
	}

	private static void SplitIntoRows(ContainerElement container)
	{
		ArrayList textItems = new ArrayList();
		ArrayList otherItems = new ArrayList();
		// An item counts as text if it is a TextGroup, or a one-item ItemGroup whose child is a
		// TextGroup. Everything else is kept as an obstacle for the row split.
		foreach (LayoutItem item in container)
		{
			if (item.GetElement() is TextGroup)
			{
				textItems.Add(item);
				continue;
			}
			ItemGroup group = item.GetElement() as ItemGroup;
			if (group == null || group.ItemCount() != 1)
			{
				otherItems.Add(item);
				continue;
			}
			bool hasText = false;
			foreach (LayoutItem child in group)
			{
				if (child.GetElement() is TextGroup)
				{
					textItems.Add(item);
					hasText = true;
					break;
				}
			}
			if (!hasText)
			{
				otherItems.Add(item);
			}
		}
		ArrayList rows = new ArrayList();
		for (int i = 0; i < textItems.Count; i++)
		{
			LayoutItem textItem = (LayoutItem)textItems[i];
			if (i == 0)
			{
				ArrayList firstRow = new ArrayList();
				firstRow.Add(textItem);
				rows.Add(firstRow);
				continue;
			}
			// Rows are keyed by the Y position of their first item. A text item joins the first
			// row whose start ElementMath considers close, otherwise it starts a new row.
			bool found = false;
			foreach (ArrayList row in rows)
			{
				Element rowStart = ((LayoutItem)row[0]).GetElement();
				if (ElementMath.AreClose(rowStart.Location().Y, textItem.GetElement().Location().Y))
				{
					found = true;
					row.Add(textItem);
					break;
				}
			}
			if (!found)
			{
				ArrayList newRow = new ArrayList();
				newRow.Add(textItem);
				rows.Add(newRow);
			}
		}
		foreach (ArrayList row in rows)
		{
			// Single-item rows stay where they are. Only rows of two or more items are regrouped.
			if (row.Count < 2)
			{
				continue;
			}
			ItemGroup rowGroup = new ItemGroup();
			for (int j = 0; j < row.Count; j++)
			{
				LayoutItem rowItem = (LayoutItem)row[j];
				if (j != 0)
				{
					// If extending the current group to the next item would intersect any
					// obstacle, the group is closed and a new one begins. Row t1, t2, t3 with a
					// box between t2 and t3 becomes groups [t1, t2] and [t3].
					RectangleF area = RectangleF.Union(rowGroup.Bounds(), rowItem.GetElement().Bounds());
					foreach (LayoutItem other in otherItems)
					{
						if (area.IntersectsWith(other.GetElement().Bounds()))
						{
							container.Add(rowGroup);
							rowGroup = new ItemGroup();
							break;
						}
					}
				}
				rowGroup.Add(rowItem.GetElement());
				rowItem.Remove();
			}
			if (rowGroup.ItemCount() > 0)
			{
				container.Add(rowGroup);
			}
		}
	}

	/// <summary>
	/// A child container that ShouldFlatten accepts is replaced by an ItemGroup holding its items.
	/// A container that is not flattened is split into rows instead, which this pass does not
	/// report as a change.
	/// </summary>
	private static bool FlattenContainers(ContainerElement container, ElementBlock2 excluded)
	{
		bool changed = false;
		foreach (LayoutItem item in container)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			if (!(item.GetElement() is ContainerElement))
			{
				continue;
			}
			if (!item.GetElement().IsMergeable())
			{
				continue;
			}
			ContainerElement child = (ContainerElement)item.GetElement();
			if (!ShouldFlatten(child))
			{
				SplitIntoRows(child);
				continue;
			}
			ItemGroup group = new ItemGroup();
			group.SetParent(child.GetParent());
			foreach (LayoutItem grandChild in child)
			{
				group.Add(grandChild.GetElement());
				grandChild.Remove();
			}
			item.SetElement(group);
			changed = true;
		}
		return changed;
	}

	/// <summary>
	/// An empty container returns true. An empty ItemGroup, or any item that is neither a
	/// FlowElement nor an ItemGroup, returns false.
	/// </summary>
	private static bool ContainsOnlyFlowElements(ContainerElement container)
	{
		foreach (LayoutItem item in container)
		{
			if (item.GetElement() is FlowElement)
			{
				continue;
			}
			ItemGroup group = item.GetElement() as ItemGroup;
			if (group == null || group.ItemCount() <= 0)
			{
				return false;
			}
			foreach (LayoutItem child in group)
			{
				if (!(child.GetElement() is FlowElement))
				{
					return false;
				}
			}
		}
		return true;
	}

	private static bool ShouldFlatten(ContainerElement container)
	{
		// The first rule needs a horizontal, regular container whose first element is a single
		// line, and no item may be an ItemGroup, a container, or have an aspect ratio of 3.5 or
		// more.
		bool flatten = container.IsHorizontal() && ElementMath.IsSingleLine(container.GetChildGroup(0).ElementAt(0)) && container.IsRegular();
		foreach (LayoutItem item in container)
		{
			if (item.GetElement() is ItemGroup || item.GetElement() is ContainerElement || ElementMath.GetAspectRatio(item.GetElement()) >= 3.5)
			{
				flatten = false;
				break;
			}
		}
		if (!flatten)
		{
			// Failing that, a uniform container of two or more items is flattened unless it holds
			// only flow elements.
			flatten = container.ItemCount() >= 2 && container.IsUniform() && !ContainsOnlyFlowElements(container);
		}
		return flatten;
	}
}
