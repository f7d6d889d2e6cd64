/*
 * Reshapes a tree of page elements, held in BlockCollection nodes, into rows, columns and
 * ElementContainers by repeatedly flattening, unwrapping, attaching and merging neighbouring
 * elements until a full round changes nothing. LayoutContainer and LayoutChildren work bottom-up:
 * they lay out every nested BlockCollection before the parent, then hand the parent to
 * ArrangeUntilStable. ArrangeBlocks is a lighter variant that only repeats AttachSingleNeighbors
 * with the height check, then runs the two final merges. Every pass skips items held in the shared
 * "processed" list and calls blocks.Refresh between rounds. BuildNestedList and FindRootAncestor
 * stand apart from the arranging passes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows;
using LanvoDex.General.Paper.Word;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.FlowPanel;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementLayout
{
	/// <summary>
	/// Passed as the first distance argument to FindBelow when AttachSingleNeighbors looks for an
	/// element beneath an item.
	/// </summary>
	private static readonly float NeighborTolerance = 0.25f;

	/// <summary>
	/// Each call starts its own empty exclusion list, so a nested collection is arranged without
	/// items excluded at another level.
	/// </summary>
	internal static void LayoutContainer(BlockCollection blocks)
	{
		ElementList processed = new ElementList();
		LayoutChildren(blocks, processed);
	}

	/// <summary>
	/// The recursion goes through LayoutContainer, so nested levels get a fresh list rather than
	/// the one passed here.
	/// </summary>
	internal static void LayoutChildren(BlockCollection blocks, ElementList processed)
	{
		foreach (LayoutItem item in blocks)
		{
			if (processed.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsValid())
			{
				continue;
			}
			if (item.GetElement() is BlockCollection)
			{
				LayoutContainer((BlockCollection)item.GetElement());
			}
		}
		// Nested collections are still laid out even when this collection is invalid; only its own
		// arrangement is skipped.
		if (!blocks.IsValid())
		{
			return;
		}
		ArrangeUntilStable(blocks, processed);
	}

	/// <summary>
	/// Recurses through itself, then repeats the height-checked attach pass with a Refresh after
	/// each change until nothing attaches, and finally runs the left and right merges once.
	/// </summary>
	internal static void ArrangeBlocks(BlockCollection blocks)
	{
		ElementList processed = new ElementList();
		foreach (LayoutItem item in blocks)
		{
			if (processed.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsValid())
			{
				continue;
			}
			if (item.GetElement() is BlockCollection)
			{
				ArrangeBlocks((BlockCollection)item.GetElement());
			}
		}
		if (!blocks.IsValid())
		{
			return;
		}
		bool changed = false;
		do
		{
			changed = false;
			changed |= AttachSingleNeighbors(blocks, processed, true);
			if (changed)
			{
				blocks.Refresh();
			}
		}
		while (changed);
		MergeVerticalNeighbors(blocks, processed);
		MergeHorizontalNeighbors(blocks, processed);
	}

	/// <summary>
	/// Returns the nearest ancestor that is a BlockCollection and sets found to true. It returns
	/// null when there is none, or when found is already true on entry. The element itself is never
	/// tested.
	/// </summary>
	internal static LayoutItem2 FindRootAncestor(LayoutItem2 element, ref bool found)
	{
		LayoutItem2 ancestor = null;
		if (element.GetParent() != null && !found)
		{
			if (element.GetParent() is BlockCollection)
			{
				found = true;
				return element.GetParent();
			}
			ancestor = FindRootAncestor(element.GetParent(), ref found);
		}
		return ancestor;
	}

	/// <summary>
	/// Mirrors the block tree as ElementContainers in enumeration order. Each nested
	/// BlockCollection becomes a recursively built container, and every other element is added as
	/// it is.
	/// </summary>
	internal static ElementContainer BuildNestedList(BlockCollection blocks)
	{
		ElementContainer container = new ElementContainer();
		foreach (LayoutItem item in blocks)
		{
			if (item.GetElement() is BlockCollection)
			{
				ElementContainer nested = BuildNestedList((BlockCollection)item.GetElement());
				container.Add(nested);
			}
			else
			{
				container.Add(item.GetElement());
			}
		}
		return container;
	}

	/// <summary>
	/// Each "changed |=" still calls its pass, so all six passes run every round. A change in an
	/// early pass does not skip later passes. The loop ends only after a round with no change, and
	/// the two final merges run just once without a Refresh.
	/// </summary>
	private static void ArrangeUntilStable(BlockCollection blocks, ElementList processed)
	{
		while (true)
		{
			bool changed = false;
			changed |= FlattenBlocks(blocks, processed);
			changed |= AttachSingleNeighbors(blocks, processed, false);
			changed |= UnwrapSingleChildBlocks(blocks, processed);
			changed |= MergeAdjacentBlocks(blocks, processed);
			changed |= MergeOverlapping(blocks, processed);
			changed |= GroupAlignedNeighbors(blocks, processed);
			if (changed)
			{
				blocks.Refresh();
				continue;
			}
			MergeVerticalNeighbors(blocks, processed);
			MergeHorizontalNeighbors(blocks, processed);
			break;
		}
	}

	/// <summary>
	/// Moves the single element found below a non-BlockCollection ElementCollection2 into that
	/// collection. The lower element must not be a BlockCollection or a TextBlock, and their
	/// combined rectangle may cover no other item.
	/// </summary>
	private static bool AttachSingleNeighbors(BlockCollection blocks, ElementList processed, bool checkHeights)
	{
		bool changed = false;
		foreach (LayoutItem item in blocks)
		{
			if (processed.Contains(item))
			{
				continue;
			}
			if (item.GetElement() is BlockCollection)
			{
				continue;
			}
			if (!item.GetElement().IsValid())
			{
				continue;
			}
			ElementCollection2 collection = item.GetElement() as ElementCollection2;
			if (collection == null)
			{
				continue;
			}
			ElementList below = blocks.FindBelow(item, NeighborTolerance, 0f);
			if (below.GetCount() != 1)
			{
				continue;
			}
			if (below.GetAt(0).GetElement() is BlockCollection || below.GetAt(0).GetElement() is TextBlock)
			{
				continue;
			}
			if (!below.GetAt(0).GetElement().IsValid())
			{
				continue;
			}
			// If the union rectangle also covers a third item, something lies between or beside
			// the pair and the attach is refused.
			ElementList covered = blocks.FindInRect(RectangleF.Union(collection.Bounds(), below.GetAt(0).GetElement().Bounds()));
			if (covered.GetCount() > 2)
			{
				continue;
			}
			// Indices 0 and 1 are read on the assumption that the union covers both the item and
			// the element below it.
			float maxHeight = Math.Max(covered.GetAt(0).GetElement().Bounds().Height, covered.GetAt(1).GetElement().Bounds().Height);
			float minHeight = Math.Min(covered.GetAt(0).GetElement().Bounds().Height, covered.GetAt(1).GetElement().Bounds().Height);
			// With checkHeights, heights 10 and 30 give a ratio of 3, which is not below 2.5, so
			// the pair is skipped. Heights 10 and 20 give 2 and are accepted.
			if (checkHeights && !(maxHeight / minHeight < 2.5))
			{
				continue;
			}
			// A TextBlock is not extended directly: it is first wrapped, so the lower element
			// joins a new container beside the text block.
			if (collection is TextBlock)
			{
				collection = WrapInContainer(collection, item, blocks);
			}
			changed = true;
			collection.Add(below.GetAt(0).GetElement());
			below.GetAt(0).Remove();
		}
		return changed;
	}

	/// <summary>
	/// Replaces the item's element with a new ElementContainer, parented to blocks, that holds the
	/// original collection. It returns the item's new element so the caller adds into the
	/// container.
	/// </summary>
	private static ElementCollection2 WrapInContainer(ElementCollection2 collection, LayoutItem item, BlockCollection blocks)
	{
		ElementContainer container = new ElementContainer();
		container.SetParent(blocks);
		container.Add(collection);
		item.SetElement(container);
		collection = (ElementCollection2)item.GetElement();
		return collection;
	}

	/// <summary>
	/// Visits items in Left order for a horizontal collection and Top order otherwise. It gathers
	/// neighbours on both sides along that axis and moves the first neighbour that TryMergeInto
	/// accepts. Each item takes at most one neighbour per call.
	/// </summary>
	private static bool MergeAdjacentBlocks(BlockCollection blocks, ElementList processed)
	{
		blocks.Refresh();
		bool merged = false;
		PageElementSortDimensionEnum dimension = blocks.IsHorizontal() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top;
		foreach (LayoutItem item in blocks.GetSorted(dimension, false))
		{
			if (!item.GetElement().IsValid())
			{
				continue;
			}
			if (processed.Contains(item))
			{
				continue;
			}
			ElementList neighbors;
			if (blocks.IsHorizontal())
			{
				neighbors = blocks.FindLeftOf(item, blocks.Bounds().Width, 0f);
				neighbors.AddRange(blocks.FindRightOf(item, blocks.Bounds().Width, 0f));
			}
			else
			{
				neighbors = blocks.FindAbove(item, 0f, blocks.Bounds().Height);
				neighbors.AddRange(blocks.FindBelow(item, 0f, blocks.Bounds().Height));
			}
			neighbors.RemoveRange(processed);
			foreach (LayoutItem neighbor in neighbors)
			{
				if (!neighbor.GetElement().IsValid())
				{
					continue;
				}
				if (TryMergeInto(neighbor, item, blocks.IsHorizontal()))
				{
					merged = true;
					break;
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// Succeeds only when the target is a BlockCollection that contains the source by the
	/// orientation-specific test. The source element is then added to the target and its own item
	/// is removed.
	/// </summary>
	private static bool TryMergeInto(LayoutItem source, LayoutItem target, bool horizontal)
	{
		if (!(target.GetElement() is BlockCollection))
		{
			return false;
		}
		bool contained = horizontal ? LayoutGeometry.IsNearlyHorizontallyContained(target.GetElement(), source.GetElement()) : LayoutGeometry.IsLargelyVerticallyContained(target.GetElement(), source.GetElement());
		if (!contained)
		{
			return false;
		}
		((BlockCollection)target.GetElement()).Add(source.GetElement());
		source.Remove();
		return true;
	}

	/// <summary>
	/// For each horizontal BlockCollection, taken in Top order, moves every ElementContainer found
	/// to its left into it.
	/// </summary>
	private static void MergeVerticalNeighbors(BlockCollection blocks, ElementList processed)
	{
		foreach (LayoutItem item in blocks.GetSorted(PageElementSortDimensionEnum.Top, false))
		{
			if (processed.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsValid())
			{
				continue;
			}
			ElementList neighbors = blocks.FindLeftOf(item, 0f, blocks.Bounds().Width);
			neighbors.RemoveRange(processed);
			foreach (LayoutItem neighbor in neighbors)
			{
				if (!neighbor.GetElement().IsValid())
				{
					continue;
				}
				if (!(item.GetElement() is BlockCollection) || !(neighbor.GetElement() is ElementContainer))
				{
					continue;
				}
				BlockCollection row = (BlockCollection)item.GetElement();
				if (!row.IsHorizontal())
				{
					continue;
				}
				row.Add(neighbor.GetElement());
				neighbor.Remove();
			}
		}
	}

	/// <summary>
	/// For each horizontal BlockCollection, taken in Left order, takes every horizontal
	/// BlockCollection to its right. It moves that collection's children into the item one by one,
	/// then removes the emptied neighbour.
	/// </summary>
	private static void MergeHorizontalNeighbors(BlockCollection blocks, ElementList processed)
	{
		foreach (LayoutItem item in blocks.GetSorted(PageElementSortDimensionEnum.Left, false))
		{
			if (processed.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsValid())
			{
				continue;
			}
			ElementList neighbors = blocks.FindRightOf(item, 0f, blocks.Bounds().Width);
			neighbors.RemoveRange(processed);
			foreach (LayoutItem neighbor in neighbors)
			{
				if (!neighbor.GetElement().IsValid())
				{
					continue;
				}
				if (!(item.GetElement() is BlockCollection) || !(neighbor.GetElement() is BlockCollection))
				{
					continue;
				}
				BlockCollection row = (BlockCollection)item.GetElement();
				BlockCollection other = (BlockCollection)neighbor.GetElement();
				if (!row.IsHorizontal() || !other.IsHorizontal())
				{
					continue;
				}
				foreach (LayoutItem child in other)
				{
					row.Add(child.GetElement());
					child.Remove();
				}
				neighbor.Remove();
			}
		}
	}

	/// <summary>
	/// Neighbours are sought to the right in a horizontal collection and below in a vertical one.
	/// Two BlockCollections are tried as rows. Two plain elements are merged into a container only
	/// in a vertical collection, and only if they overlap vertically or CanMerge allows it. Mixed
	/// pairs are left alone.
	/// </summary>
	private static bool MergeOverlapping(BlockCollection blocks, ElementList processed)
	{
		bool merged = false;
		PageElementSortDimensionEnum dimension = blocks.IsHorizontal() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top;
		foreach (LayoutItem item in blocks.GetSorted(dimension, false))
		{
			if (processed.Contains(item))
			{
				continue;
			}
			if (!item.GetElement().IsValid())
			{
				continue;
			}
			ElementList neighbors = blocks.IsHorizontal() ? blocks.FindRightOf(item, 0f, blocks.Bounds().Width) : blocks.FindBelow(item, blocks.Bounds().Height, 0f);
			neighbors.RemoveRange(processed);
			foreach (LayoutItem neighbor in neighbors)
			{
				if (!neighbor.GetElement().IsValid())
				{
					continue;
				}
				bool canMerge = false;
				if (item.GetElement() is BlockCollection && neighbor.GetElement() is BlockCollection)
				{
					// merged keeps an earlier success even when a later attempt fails.
					merged |= TryMergeRows(item, neighbor, blocks);
				}
				else if (!(item.GetElement() is BlockCollection) && !(neighbor.GetElement() is BlockCollection) && !blocks.IsHorizontal())
				{
					canMerge = LayoutGeometry.OverlapsVertically(item.GetElement(), neighbor.GetElement()) || CanMerge(item.GetElement(), neighbor.GetElement());
				}
				if (canMerge)
				{
					merged |= MergeIntoContainer(item, neighbor);
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// When exactly one ElementContainer lies below a BlockCollection, finds the first child for
	/// which IsNearlyHorizontallyContained(child, container) holds. Every part of the container
	/// that is horizontally aligned with that child is then moved into it. If that first child is
	/// not an ElementCollection2, the item is skipped.
	/// </summary>
	private static bool GroupAlignedNeighbors(BlockCollection blocks, ElementList processed)
	{
		bool grouped = false;
		foreach (LayoutItem item in blocks)
		{
			if (processed.Contains(item))
			{
				continue;
			}
			if (!(item.GetElement() is BlockCollection))
			{
				continue;
			}
			ElementCollection2 target = null;
			ElementList below = blocks.FindBelow(item, 0.5f, 0f);
			if (below.GetCount() == 1 && below.GetAt(0).GetElement() is ElementContainer)
			{
				foreach (LayoutItem child in (BlockCollection)item.GetElement())
				{
					if (LayoutGeometry.IsNearlyHorizontallyContained(child.GetElement(), below.GetAt(0).GetElement()))
					{
						target = child.GetElement() as ElementCollection2;
						break;
					}
				}
			}
			if (target == null)
			{
				continue;
			}
			foreach (LayoutItem part in (ElementContainer)below.GetAt(0).GetElement())
			{
				if (!LayoutGeometry.IsHorizontallyAligned(part.GetElement(), target))
				{
					continue;
				}
				target.Add(part.GetElement());
				part.Remove();
				grouped = true;
			}
		}
		return grouped;
	}

	/// <summary>
	/// Pairs cells by their index in Left order. The caller must ensure both rows have equal
	/// counts, as TryMergeRows does. Two empty rows count as matching.
	/// </summary>
	private static bool HaveMatchingColumns(BlockCollection first, BlockCollection second)
	{
		bool matching = true;
		ElementList firstCells = first.GetSorted(PageElementSortDimensionEnum.Left, false);
		ElementList secondCells = second.GetSorted(PageElementSortDimensionEnum.Left, false);
		int index = 0;
		foreach (LayoutItem cell in firstCells)
		{
			if (!LayoutGeometry.IsMutuallyLargelyVerticallyContained(cell.GetElement(), secondCells.GetAt(index++).GetElement()))
			{
				matching = false;
				break;
			}
		}
		return matching;
	}

	/// <summary>
	/// Two horizontal rows with equal counts and matching columns become one horizontal
	/// BlockCollection of vertical columns. Column i receives cell i of the first row, then cell i
	/// of the second: rows A1 A2 and B1 B2 give columns [A1,B1] and [A2,B2].
	/// </summary>
	private static bool TryMergeRows(LayoutItem item, LayoutItem neighbor, BlockCollection blocks)
	{
		BlockCollection first = (BlockCollection)item.GetElement();
		BlockCollection second = (BlockCollection)neighbor.GetElement();
		if (!first.IsHorizontal())
		{
			return false;
		}
		if (!second.IsHorizontal())
		{
			return false;
		}
		if (first.ChildCount() != second.ChildCount())
		{
			return false;
		}
		if (!HaveMatchingColumns(first, second))
		{
			return false;
		}
		BlockCollection merged = new BlockCollection(true);
		ArrayList columns = new ArrayList();
		for (int i = 0; i < first.ChildCount(); i++)
		{
			BlockCollection column = new BlockCollection(false);
			columns.Add(column);
		}
		DistributeToColumns(first, columns);
		DistributeToColumns(second, columns);
		foreach (BlockCollection column in columns)
		{
			merged.Add(column);
		}
		// The merge is refused if adjacent columns overlap horizontally or if any other item of
		// blocks lies inside the merged bounds.
		bool rejected = HasHorizontalOverlap(merged) || HasIntruders(merged, blocks, item, neighbor);
		if (rejected)
		{
			return false;
		}
		neighbor.Remove();
		merged.SetParent(blocks);
		item.SetElement(merged);
		return true;
	}

	/// <summary>
	/// The cell at Left-order index i goes to column i, so there must be at least as many columns
	/// as cells.
	/// </summary>
	private static void DistributeToColumns(BlockCollection row, ArrayList columns)
	{
		int index = -1;
		foreach (LayoutItem item in row.GetSorted(PageElementSortDimensionEnum.Left, false))
		{
			index++;
			((BlockCollection)columns[index]).Add(item.GetElement());
		}
	}

	/// <summary>
	/// Tests every later cell against the cell before it in left order.
	/// </summary>
	private static bool HasHorizontalOverlap(BlockCollection blocks)
	{
		bool result = false;
		ElementList sorted = blocks.GetSorted(PageElementSortDimensionEnum.Left, false);
		LayoutItem first = null;
		foreach (LayoutItem item in sorted)
		{
			// The leftmost cell has no predecessor and only becomes the reference for the next
			// one.
			if (LayoutItem.AreEqual(first, null))
			{
				first = item;
				continue;
			}
			if (LayoutGeometry.OverlapsHorizontally(first.GetElement(), item.GetElement()))
			{
				result = true;
				break;
			}
			first = item;
		}
		return result;
	}

	/// <summary>
	/// The two rows being merged are removed from the hit list, so only a third item counts as an
	/// intruder.
	/// </summary>
	private static bool HasIntruders(BlockCollection merged, BlockCollection blocks, LayoutItem item, LayoutItem neighbor)
	{
		ElementList covered = blocks.FindInRect(merged.Bounds());
		covered.Remove(item);
		covered.Remove(neighbor);
		return !covered.IsEmpty();
	}

	/// <summary>
	/// Wraps a non-container item in a new container that keeps the old parent; if that Add fails,
	/// nothing changes and false is returned. If adding the neighbour then fails, the result still
	/// reports the wrap. The neighbour's item is removed only after it is added.
	/// </summary>
	private static bool MergeIntoContainer(LayoutItem item, LayoutItem neighbor)
	{
		bool result = false;
		ElementContainer container = null;
		if (!(item.GetElement() is ElementContainer))
		{
			container = new ElementContainer();
			LayoutItem2 parent = item.GetElement().GetParent();
			if (container.Add(item.GetElement()))
			{
				item.SetElement(container);
				container.SetParent(parent);
				result = true;
			}
			else
			{
				return result;
			}
		}
		else
		{
			container = (ElementContainer)item.GetElement();
		}
		if (!container.Add(neighbor.GetElement()))
		{
			return result;
		}
		neighbor.Remove();
		result = true;
		return result;
	}

	/// <summary>
	/// Only an ElementContainer as the second element can qualify. A container first needs a
	/// nonzero average gap at least VerticalGapRatio. A TextBlock first also needs mutual near
	/// horizontal containment. Any other first type yields false, and both elements must share an
	/// orientation.
	/// </summary>
	private static bool CanMerge(LayoutItem2 first, LayoutItem2 second)
	{
		bool result = false;
		if (first is ElementContainer)
		{
			ElementContainer container = second as ElementContainer;
			if (container != null)
			{
				float gap = container.AverageGap();
				result = gap != 0f && gap >= LayoutGeometry.VerticalGapRatio(first, second);
			}
		}
		else if (first is TextBlock)
		{
			ElementContainer container = second as ElementContainer;
			if (container != null)
			{
				float gap = container.AverageGap();
				result = gap >= LayoutGeometry.VerticalGapRatio(first, second) && LayoutGeometry.IsMutuallyNearlyHorizontallyContained(first, second);
			}
		}
		return result & second.GetOrientation() == first.GetOrientation();
	}

	/// <summary>
	/// Replaces each BlockCollection child holding exactly one item with the first element of its
	/// sorted list, reparented to blocks.
	/// </summary>
	private static bool UnwrapSingleChildBlocks(BlockCollection blocks, ElementList processed)
	{
		bool result = false;
		foreach (LayoutItem item in blocks)
		{
			if (processed.Contains(item))
			{
				continue;
			}
			if (!(item.GetElement() is BlockCollection))
			{
				continue;
			}
			BlockCollection child = (BlockCollection)item.GetElement();
			if (child.ChildCount() != 1)
			{
				continue;
			}
			item.SetElement(child.GetSorted(0).GetElementAt(0));
			item.GetElement().SetParent(blocks);
			result = true;
		}
		return result;
	}

	/// <summary>
	/// A TextBlock, or a one-child container holding a TextBlock, counts as text. Text items join
	/// the first line whose first item has an almost equal start Y, and each line of two or more
	/// items is packed into new containers.
	/// </summary>
	private static void RegroupTextLines(BlockCollection blocks)
	{
		ArrayList textItems = new ArrayList();
		ArrayList otherItems = new ArrayList();
		foreach (LayoutItem item in blocks)
		{
			if (item.GetElement() is TextBlock)
			{
				textItems.Add(item);
				continue;
			}
			ElementContainer container = item.GetElement() as ElementContainer;
			if (container != null && container.ChildCount() == 1)
			{
				bool hasText = false;
				foreach (LayoutItem child in container)
				{
					if (child.GetElement() is TextBlock)
					{
						textItems.Add(item);
						hasText = true;
						break;
					}
				}
				if (hasText)
				{
					continue;
				}
			}
			otherItems.Add(item);
		}
		// Lines keep enumeration order, not left-to-right order, and are matched only against
		// their first item.
		ArrayList lines = new ArrayList();
		for (int i = 0; i < textItems.Count; i++)
		{
			LayoutItem textItem = (LayoutItem)textItems[i];
			if (i == 0)
			{
				ArrayList firstLine = new ArrayList();
				firstLine.Add(textItem);
				lines.Add(firstLine);
				continue;
			}
			bool added = false;
			foreach (ArrayList line in lines)
			{
				if (LayoutGeometry.AlmostEqual(((LayoutItem)line[0]).GetElement().StartPoint().Y, textItem.GetElement().StartPoint().Y))
				{
					added = true;
					line.Add(textItem);
					break;
				}
			}
			if (!added)
			{
				ArrayList newLine = new ArrayList();
				newLine.Add(textItem);
				lines.Add(newLine);
			}
		}
		foreach (ArrayList line in lines)
		{
			if (line.Count < 2)
			{
				continue;
			}
			ElementContainer group = new ElementContainer();
			for (int j = 0; j < line.Count; j++)
			{
				LayoutItem part = (LayoutItem)line[j];
				if (j != 0)
				{
					// When adding the next part would make the group's area hit a non-text item,
					// the current group is closed. For example, t1 t2 | image | t3 becomes [t1,t2]
					// and [t3].
					RectangleF area = RectangleF.Union(group.Bounds(), part.GetElement().Bounds());
					foreach (LayoutItem other in otherItems)
					{
						if (area.IntersectsWith(other.GetElement().Bounds()))
						{
							blocks.Add(group);
							group = new ElementContainer();
							break;
						}
					}
				}
				group.Add(part.GetElement());
				part.Remove();
			}
			if (group.ChildCount() > 0)
			{
				blocks.Add(group);
			}
		}
	}

	/// <summary>
	/// Each valid nested BlockCollection is either flattened into an ElementContainer, parented to
	/// that collection's parent and holding all its parts, or has its text lines regrouped.
	/// Regrouping does not count as a change.
	/// </summary>
	private static bool FlattenBlocks(BlockCollection blocks, ElementList processed)
	{
		bool result = false;
		foreach (LayoutItem item in blocks)
		{
			if (processed.Contains(item))
			{
				continue;
			}
			if (!(item.GetElement() is BlockCollection))
			{
				continue;
			}
			if (!item.GetElement().IsValid())
			{
				continue;
			}
			BlockCollection child = (BlockCollection)item.GetElement();
			if (!ShouldFlatten(child))
			{
				RegroupTextLines(child);
				continue;
			}
			ElementContainer container = new ElementContainer();
			container.SetParent(child.GetParent());
			foreach (LayoutItem part in child)
			{
				container.Add(part.GetElement());
				part.Remove();
			}
			item.SetElement(container);
			result = true;
		}
		return result;
	}

	/// <summary>
	/// True when every child is a ContainerElement or a non-empty ElementContainer whose children
	/// are all ContainerElements. An empty collection yields true.
	/// </summary>
	private static bool IsAllContainerElements(BlockCollection blocks)
	{
		foreach (LayoutItem item in blocks)
		{
			if (item.GetElement() is ContainerElement)
			{
				continue;
			}
			ElementContainer container = item.GetElement() as ElementContainer;
			if (container == null)
			{
				return false;
			}
			if (container.ChildCount() <= 0)
			{
				return false;
			}
			foreach (LayoutItem child in container)
			{
				if (!(child.GetElement() is ContainerElement))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// There are two routes to flattening. In the first, the collection is horizontal and aligned,
	/// its first element is wide, and no child is a container, a collection, or has an aspect ratio
	/// of 3.5 or more. In the second, it has at least two children, is regular, and is not made up
	/// entirely of container elements.
	/// </summary>
	private static bool ShouldFlatten(BlockCollection blocks)
	{
		bool flatten = blocks.IsHorizontal() && LayoutGeometry.IsWide(blocks.GetSorted(0).GetElementAt(0)) && blocks.IsAligned();
		foreach (LayoutItem item in blocks)
		{
			if (item.GetElement() is ElementContainer || item.GetElement() is BlockCollection || LayoutGeometry.AspectRatio(item.GetElement()) >= 3.5)
			{
				flatten = false;
				break;
			}
		}
		if (flatten)
		{
			return flatten;
		}
		if (blocks.ChildCount() < 2 || !blocks.IsRegular())
		{
			return false;
		}
		return !IsAllContainerElements(blocks);
	}
}
