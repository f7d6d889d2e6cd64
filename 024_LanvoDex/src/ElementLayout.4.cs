/*
 * Regroups the elements of a PageBlock tree into rows, nested blocks and tables by repeated
 * geometric merging. ArrangeElements and BuildSortedGroups first recurse into groupable child
 * blocks, so inner blocks are settled before their parent. They then run merge passes on the
 * parent until a full round changes nothing, calling Update after each changing round, and finish
 * with AbsorbRows and MergeColumns. Every pass skips wrappers found in the processed collection
 * threaded through it. Merges wrap items in new ElementRow or PageBlock containers, move items
 * with Add and drop emptied wrappers with Remove.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementLayout
{
	/// <summary>
	/// Extent passed to FindNearby in MergeNeighbors; AbsorbIntoRows uses its own 0.5 instead.
	/// </summary>
	private static readonly float neighborTolerance = 0.25f;

	internal static void ArrangeElements(PageBlock block)
	{
		// Starts with nothing marked processed, so every child is open to merging.
		ElementCollection2 processed = new ElementCollection2();
		ArrangeElementsInto(block, processed);
	}

	internal static void ArrangeElementsInto(PageBlock block, ElementCollection2 processed)
	{
		foreach (ElementWrapper wrapper in block)
		{
			if (processed.Contains(wrapper))
			{
				continue;
			}
			if (wrapper.GetItem().CanGroup() && wrapper.GetItem() is PageBlock)
			{
				// Child blocks are arranged before the parent, each with its own fresh, empty
				// processed collection rather than the one passed into this method.
				ArrangeElements((PageBlock)wrapper.GetItem());
			}
		}
		// Only a groupable block has its own children merged, but its nested blocks have already
		// been visited either way.
		if (block.CanGroup())
		{
			ArrangeCore(block, processed);
		}
	}

	internal static void BuildSortedGroups(PageBlock block)
	{
		ElementCollection2 processed = new ElementCollection2();
		foreach (ElementWrapper wrapper in block)
		{
			if (processed.Contains(wrapper))
			{
				continue;
			}
			if (wrapper.GetItem().CanGroup() && wrapper.GetItem() is PageBlock)
			{
				BuildSortedGroups((PageBlock)wrapper.GetItem());
			}
		}
		if (!block.CanGroup())
		{
			return;
		}
		// Only neighbor merging repeats here, with the height-ratio check on; the flattening,
		// unwrapping and axis passes of ArrangeCore are not run.
		bool changed;
		do
		{
			changed = false;
			changed |= MergeNeighbors(block, processed, true);
			if (changed)
			{
				// Update runs only after a round changed something, before the next round searches
				// the block again.
				block.Update();
			}
		}
		while (changed);
		AbsorbRows(block, processed);
		MergeColumns(block, processed);
	}

	/// <summary>
	/// found must be false on entry for any search to happen; when it is already true, the loop is
	/// skipped and null is returned.
	/// </summary>
	internal static ILayoutItem GetInnermostContainer(ILayoutItem item, ref bool found)
	{
		ILayoutItem result = null;
		// This walks up to the nearest ancestor that is a PageBlock, or returns null when there is
		// none. The recursive call climbs the rest of the chain, so the loop body runs at most once.
		while (item.GetParent() != null && !found)
		{
			if (item.GetParent() is PageBlock)
			{
				found = true;
				result = item.GetParent();
				break;
			}
			result = GetInnermostContainer(item.GetParent(), ref found);
			break;
		}
		return result;
	}

	/// <summary>
	/// Mirrors the block tree as rows, in the block's enumeration order: each nested PageBlock
	/// becomes a nested ElementRow and every other item is added as it is.
	/// </summary>
	internal static ElementRow BuildNestedList(PageBlock block)
	{
		ElementRow row = new ElementRow();
		foreach (ElementWrapper wrapper in block)
		{
			if (wrapper.GetItem() is PageBlock)
			{
				PageBlock inner = (PageBlock)wrapper.GetItem();
				ElementRow nested = BuildNestedList(inner);
				row.Add(nested);
			}
			else
			{
				row.Add(wrapper.GetItem());
			}
		}
		return row;
	}

	private static void ArrangeCore(PageBlock block, ElementCollection2 processed)
	{
		bool changed;
		do
		{
			// The |= operator is used rather than || so all six passes run in every round, even
			// after an earlier one changed something; the loop ends only after a round in which
			// none of them changed anything.
			changed = false;
			changed |= FlattenBlocks(block, processed);
			changed |= MergeNeighbors(block, processed, false);
			changed |= UnwrapSingleBlocks(block, processed);
			changed |= MergeAdjacentBlocks(block, processed);
			changed |= MergeAlongAxis(block, processed);
			changed |= AbsorbIntoRows(block, processed);
			if (changed)
			{
				block.Update();
			}
		}
		while (changed);
		// These two passes run once, after the loop has settled, and do not feed back into it.
		AbsorbRows(block, processed);
		MergeColumns(block, processed);
	}

	private static bool MergeNeighbors(PageBlock block, ElementCollection2 processed, bool checkRatio)
	{
		bool merged = false;
		foreach (ElementWrapper wrapper in block)
		{
			if (processed.Contains(wrapper) || wrapper.GetItem() is PageBlock || !wrapper.GetItem().CanGroup())
			{
				continue;
			}
			ElementCollection collection = wrapper.GetItem() as ElementCollection;
			if (collection == null)
			{
				continue;
			}
			// Only an item with exactly one neighbor is merged, so an item flanked on two sides
			// stays apart.
			ElementCollection2 neighbors = block.FindNearby(wrapper, neighborTolerance, 0f);
			if (neighbors.GetCount() != 1)
			{
				continue;
			}
			ElementWrapper next = neighbors.GetAt(0);
			if (next.GetItem() is PageBlock || next.GetItem() is TextGroup || !next.GetItem().CanGroup())
			{
				continue;
			}
			ElementCollection2 overlapping = block.FindInRegion(RectangleF.Union(collection.Bounds2(), next.GetItem().Bounds2()));
			// If anything besides the pair lies inside their combined bounds, merging them would
			// swallow it, so the pair is skipped.
			if (overlapping.GetCount() > 2)
			{
				continue;
			}
			float firstHeight = overlapping.GetAt(0).GetItem().Bounds2().Height;
			float secondHeight = overlapping.GetAt(1).GetItem().Bounds2().Height;
			float larger = Math.Max(firstHeight, secondHeight);
			float smaller = Math.Min(firstHeight, secondHeight);
			// With checkRatio, heights 10 and 20 give 2.0 and merge, while 10 and 30 give 3.0 and
			// are skipped; the negated comparison also rejects the NaN ratio that two zero heights
			// produce.
			if (checkRatio && !(larger / smaller < 2.5))
			{
				continue;
			}
			// A TextGroup is not added into directly: it is first wrapped in a new row that takes
			// its place, and the neighbor joins that row.
			if (collection is TextGroup)
			{
				collection = WrapInRow(collection, wrapper, block);
			}
			merged = true;
			collection.Add(next.GetItem());
			next.Remove();
		}
		return merged;
	}

	/// <summary>
	/// Replaces the wrapper's item with a new row, parented to block, that holds the collection,
	/// and returns that row so the caller adds to it instead.
	/// </summary>
	private static ElementCollection WrapInRow(ElementCollection collection, ElementWrapper wrapper, PageBlock block)
	{
		ILayoutItem item = collection;
		ElementRow row = new ElementRow();
		row.SetParent(block);
		row.Add(item);
		wrapper.SetItem(row);
		collection = (ElementCollection)wrapper.GetItem();
		return collection;
	}

	private static bool MergeAdjacentBlocks(PageBlock block, ElementCollection2 processed)
	{
		// Bounds are refreshed first because earlier passes of the same round may have moved
		// items.
		block.Update();
		bool merged = false;
		// A horizontal block is scanned by Bottom and searched across its full width; a vertical
		// one is scanned by Right and searched across its full height.
		PageElementSortDimensionEnum dimension = block.IsHorizontal() ? PageElementSortDimensionEnum.Bottom : PageElementSortDimensionEnum.Right;
		ElementCollection2 sorted = block.GetElements(dimension, false);
		foreach (ElementWrapper wrapper in sorted)
		{
			if (!wrapper.GetItem().CanGroup() || processed.Contains(wrapper))
			{
				continue;
			}
			ElementCollection2 candidates;
			if (block.IsHorizontal())
			{
				candidates = block.FindInRegion(wrapper, block.Bounds2().Width, 0f);
				candidates.AddRange(block.FindAdjacent(wrapper, block.Bounds2().Width, 0f));
			}
			else
			{
				candidates = block.GetElements(wrapper, 0f, block.Bounds2().Height);
				candidates.AddRange(block.FindNearby(wrapper, 0f, block.Bounds2().Height));
			}
			candidates.RemoveRange(processed);
			foreach (ElementWrapper candidate in candidates)
			{
				if (!candidate.GetItem().CanGroup())
				{
					continue;
				}
				if (TryMoveInto(candidate, wrapper, block.IsHorizontal()))
				{
					merged = true;
					// At most one candidate is moved into each wrapper per call; further moves
					// wait for the next round of ArrangeCore.
					break;
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// Only a PageBlock target accepts items: in a horizontal parent the element just has to
	/// intersect the target, in a vertical one it must be fully contained.
	/// </summary>
	private static bool TryMoveInto(ElementWrapper element, ElementWrapper target, bool horizontal)
	{
		if (!(target.GetItem() is PageBlock))
		{
			return false;
		}
		bool fits = horizontal ? GeometryUtil.Intersects(target.GetItem(), element.GetItem()) : GeometryUtil.Contains(target.GetItem(), element.GetItem());
		if (!fits)
		{
			return false;
		}
		((PageBlock)target.GetItem()).Add(element.GetItem());
		element.Remove();
		return true;
	}

	/// <summary>
	/// Scans by Top and moves rows lying in a horizontal PageBlock's search region into that block;
	/// unlike the round passes it reports no change.
	/// </summary>
	private static void AbsorbRows(PageBlock block, ElementCollection2 processed)
	{
		ElementCollection2 sorted = block.GetElements(PageElementSortDimensionEnum.Top, false);
		foreach (ElementWrapper wrapper in sorted)
		{
			if (processed.Contains(wrapper) || !wrapper.GetItem().CanGroup())
			{
				continue;
			}
			ElementCollection2 candidates = block.FindInRegion(wrapper, 0f, block.Bounds2().Width);
			candidates.RemoveRange(processed);
			foreach (ElementWrapper candidate in candidates)
			{
				// Only row candidates move, and only into a wrapper that is itself a block.
				if (!candidate.GetItem().CanGroup() || !(wrapper.GetItem() is PageBlock) || !(candidate.GetItem() is ElementRow))
				{
					continue;
				}
				PageBlock target = (PageBlock)wrapper.GetItem();
				if (!target.IsHorizontal())
				{
					continue;
				}
				target.Add(candidate.GetItem());
				candidate.Remove();
			}
		}
	}

	/// <summary>
	/// Two horizontal blocks found adjacent within the parent's width are combined: every child of
	/// the candidate moves into the wrapper's block and the emptied candidate wrapper is dropped.
	/// </summary>
	private static void MergeColumns(PageBlock block, ElementCollection2 processed)
	{
		ElementCollection2 sorted = block.GetElements(PageElementSortDimensionEnum.Left, false);
		foreach (ElementWrapper wrapper in sorted)
		{
			if (processed.Contains(wrapper) || !wrapper.GetItem().CanGroup())
			{
				continue;
			}
			ElementCollection2 candidates = block.FindAdjacent(wrapper, 0f, block.Bounds2().Width);
			candidates.RemoveRange(processed);
			foreach (ElementWrapper candidate in candidates)
			{
				if (!candidate.GetItem().CanGroup() || !(wrapper.GetItem() is PageBlock) || !(candidate.GetItem() is PageBlock))
				{
					continue;
				}
				PageBlock target = (PageBlock)wrapper.GetItem();
				PageBlock source = (PageBlock)candidate.GetItem();
				if (!target.IsHorizontal() || !source.IsHorizontal())
				{
					continue;
				}
				foreach (ElementWrapper child in source)
				{
					target.Add(child.GetItem());
					child.Remove();
				}
				candidate.Remove();
			}
		}
	}

	private static bool MergeAlongAxis(PageBlock block, ElementCollection2 processed)
	{
		bool merged = false;
		PageElementSortDimensionEnum dimension = block.IsHorizontal() ? PageElementSortDimensionEnum.Bottom : PageElementSortDimensionEnum.Right;
		ElementCollection2 sorted = block.GetElements(dimension, false);
		foreach (ElementWrapper wrapper in sorted)
		{
			if (processed.Contains(wrapper) || !wrapper.GetItem().CanGroup())
			{
				continue;
			}
			ElementCollection2 candidates;
			if (block.IsHorizontal())
			{
				candidates = block.FindAdjacent(wrapper, 0f, block.Bounds2().Width);
			}
			else
			{
				candidates = block.FindNearby(wrapper, block.Bounds2().Height, 0f);
			}
			candidates.RemoveRange(processed);
			foreach (ElementWrapper candidate in candidates)
			{
				if (!candidate.GetItem().CanGroup())
				{
					continue;
				}
				bool canJoin = false;
				// A pair of blocks is tried as two halves of a table; two non-block items are
				// joined into a row only inside a vertical parent; a mixed pair is left alone.
				if (wrapper.GetItem() is PageBlock && candidate.GetItem() is PageBlock)
				{
					merged |= TryMergeTables(wrapper, candidate, block);
				}
				else if (!(wrapper.GetItem() is PageBlock) && !(candidate.GetItem() is PageBlock) && !block.IsHorizontal())
				{
					// Joining needs the items to be adjacent or, failing that, to pass
					// AreCompatible.
					canJoin = GeometryUtil.IsAdjacent(wrapper.GetItem(), candidate.GetItem()) || AreCompatible(wrapper.GetItem(), candidate.GetItem());
				}
				if (canJoin)
				{
					merged |= JoinIntoRow(wrapper, candidate);
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// A block with exactly one nearby row gives that row's items to its first child that
	/// intersects the row, when that child is an ElementCollection; only row items lying inside the
	/// child move.
	/// </summary>
	private static bool AbsorbIntoRows(PageBlock block, ElementCollection2 processed)
	{
		bool merged = false;
		foreach (ElementWrapper wrapper in block)
		{
			if (processed.Contains(wrapper) || !(wrapper.GetItem() is PageBlock))
			{
				continue;
			}
			ElementCollection target = null;
			ElementCollection2 neighbors = block.FindNearby(wrapper, 0.5f, 0f);
			if (neighbors.GetCount() == 1 && neighbors.GetAt(0).GetItem() is ElementRow)
			{
				foreach (ElementWrapper child in (PageBlock)wrapper.GetItem())
				{
					if (GeometryUtil.Intersects(child.GetItem(), neighbors.GetAt(0).GetItem()))
					{
						target = child.GetItem() as ElementCollection;
						break;
					}
				}
			}
			if (target == null)
			{
				continue;
			}
			foreach (ElementWrapper rowItem in (ElementRow)neighbors.GetAt(0).GetItem())
			{
				if (!GeometryUtil.IsInside(rowItem.GetItem(), target))
				{
					continue;
				}
				target.Add(rowItem.GetItem());
				rowItem.Remove();
				merged = true;
			}
		}
		return merged;
	}

	/// <summary>
	/// Pairs children by left order and requires each pair to be left-aligned. secondElements is
	/// indexed by position, so both blocks must hold the same count, which TryMergeTables checks
	/// first; two empty blocks match.
	/// </summary>
	private static bool HaveMatchingColumns(PageBlock first, PageBlock second)
	{
		bool matching = true;
		ElementCollection2 firstElements = first.GetElements(PageElementSortDimensionEnum.Left, false);
		ElementCollection2 secondElements = second.GetElements(PageElementSortDimensionEnum.Left, false);
		int index = 0;
		foreach (ElementWrapper wrapper in firstElements)
		{
			if (!GeometryUtil.IsLeftAligned(wrapper.GetItem(), secondElements.GetAt(index++).GetItem()))
			{
				matching = false;
				break;
			}
		}
		return matching;
	}

	private static bool TryMergeTables(ElementWrapper first, ElementWrapper second, PageBlock block)
	{
		PageBlock firstBlock = (PageBlock)first.GetItem();
		PageBlock secondBlock = (PageBlock)second.GetItem();
		if (!firstBlock.IsHorizontal() || !secondBlock.IsHorizontal())
		{
			return false;
		}
		if (firstBlock.GetCount() != secondBlock.GetCount() || !HaveMatchingColumns(firstBlock, secondBlock))
		{
			return false;
		}
		// For two rows of three cells, three vertical columns are built and column i gets the i-th
		// cell from the left of each row, giving a horizontal table of three two-cell columns.
		PageBlock table = new PageBlock(true);
		ArrayList columns = new ArrayList();
		for (int i = 0; i < firstBlock.GetCount(); i++)
		{
			PageBlock column = new PageBlock(false);
			columns.Add(column);
		}
		DistributeIntoColumns(firstBlock, columns);
		DistributeIntoColumns(secondBlock, columns);
		foreach (PageBlock column in columns)
		{
			table.Add(column);
		}
		// The table is refused if its columns overlap side by side or if its bounds cover any
		// element of the parent besides the two source blocks.
		bool blocked = HasOverlappingColumns(table) || HasOtherElements(table, block, first, second);
		if (blocked)
		{
			return false;
		}
		// On success the second wrapper is dropped and the first wrapper's item becomes the table.
		second.Remove();
		table.SetParent(block);
		first.SetItem(table);
		return true;
	}

	private static void DistributeIntoColumns(PageBlock block, ArrayList columns)
	{
		// index is raised before use, so the k-th child in left order goes to column k; columns
		// must have at least as many entries as block has children.
		int index = -1;
		ElementCollection2 sorted = block.GetElements(PageElementSortDimensionEnum.Left, false);
		foreach (ElementWrapper wrapper in sorted)
		{
			index++;
			PageBlock column = (PageBlock)columns[index];
			column.Add(wrapper.GetItem());
		}
	}

	/// <summary>
	/// Returns false for zero or one column, since comparison starts at the second column.
	/// </summary>
	private static bool HasOverlappingColumns(PageBlock table)
	{
		bool overlapping = false;
		ElementCollection2 sorted = table.GetElements(PageElementSortDimensionEnum.Left, false);
		ElementWrapper first = null;
		foreach (ElementWrapper column in sorted)
		{
			// Every later column is compared against the column before it in left order.
			if (ElementWrapper.AreSame(first, null))
			{
				first = column;
				continue;
			}
			if (GeometryUtil.OverlapsHorizontally(first.GetItem(), column.GetItem()))
			{
				overlapping = true;
				break;
			}
			first = column;
		}
		return overlapping;
	}

	private static bool HasOtherElements(PageBlock table, PageBlock block, ElementWrapper first, ElementWrapper second)
	{
		// Anything the parent finds inside the table bounds, other than the two source wrappers,
		// blocks the merge.
		ElementCollection2 covered = block.FindInRegion(table.Bounds2());
		covered.Remove(first);
		covered.Remove(second);
		return !covered.IsEmpty();
	}

	/// <summary>
	/// Reuses the row already in first, or else wraps first's item in a new row that keeps its
	/// parent. If that wrapping Add fails, nothing changes and false is returned. Wrapping alone
	/// counts as a change, so true can come back even when second is not added.
	/// </summary>
	private static bool JoinIntoRow(ElementWrapper first, ElementWrapper second)
	{
		bool joined = false;
		ElementRow row;
		if (first.GetItem() is ElementRow)
		{
			row = (ElementRow)first.GetItem();
		}
		else
		{
			row = new ElementRow();
			ILayoutItem parent = first.GetItem().GetParent();
			if (row.Add(first.GetItem()))
			{
				first.SetItem(row);
				row.SetParent(parent);
				joined = true;
			}
			else
			{
				return joined;
			}
		}
		if (row.Add(second.GetItem()))
		{
			second.Remove();
			joined = true;
		}
		return joined;
	}

	/// <summary>
	/// Only row-row and TextGroup-row pairs can match, and only when the row's average spacing is
	/// at least the gap between them: spacing 6 and gap 4 match, gap 8 does not. A row-row pair
	/// also needs nonzero spacing, a TextGroup pair needs IsSimilar, and both must share GetKind.
	/// </summary>
	private static bool AreCompatible(ILayoutItem first, ILayoutItem second)
	{
		bool compatible = false;
		if (first is ElementRow)
		{
			ElementRow row = second as ElementRow;
			if (row != null)
			{
				float spacing = row.AverageSpacing();
				compatible = spacing != 0f && spacing >= GeometryUtil.GetDistance(first, second);
			}
		}
		else if (first is TextGroup)
		{
			ElementRow row = second as ElementRow;
			if (row != null)
			{
				float spacing = row.AverageSpacing();
				compatible = spacing >= GeometryUtil.GetDistance(first, second) && GeometryUtil.IsSimilar(first, second);
			}
		}
		return compatible & second.GetKind() == first.GetKind();
	}

	/// <summary>
	/// A nested block with exactly one child is replaced in place by that child, which is
	/// reparented to block.
	/// </summary>
	private static bool UnwrapSingleBlocks(PageBlock block, ElementCollection2 processed)
	{
		bool changed = false;
		foreach (ElementWrapper wrapper in block)
		{
			if (processed.Contains(wrapper) || !(wrapper.GetItem() is PageBlock))
			{
				continue;
			}
			PageBlock inner = (PageBlock)wrapper.GetItem();
			if (inner.GetCount() != 1)
			{
				continue;
			}
			wrapper.SetItem(inner.GetElements(0).ItemAt(0));
			wrapper.GetItem().SetParent(block);
			changed = true;
		}
		return changed;
	}

	private static void GroupTextIntoRows(PageBlock block)
	{
		ArrayList textItems = new ArrayList();
		ArrayList others = new ArrayList();
		// Text-like items are TextGroups and single-item rows holding a TextGroup; everything else
		// is kept as an obstacle.
		foreach (ElementWrapper wrapper in block)
		{
			if (wrapper.GetItem() is TextGroup)
			{
				textItems.Add(wrapper);
				continue;
			}
			ElementRow row = wrapper.GetItem() as ElementRow;
			bool hasText = false;
			if (row != null && row.GetCount() == 1)
			{
				foreach (ElementWrapper child in row)
				{
					if (child.GetItem() is TextGroup)
					{
						textItems.Add(wrapper);
						hasText = true;
						break;
					}
				}
			}
			if (!hasText)
			{
				others.Add(wrapper);
			}
		}
		ArrayList lines = new ArrayList();
		for (int i = 0; i < textItems.Count; i++)
		{
			ElementWrapper item = (ElementWrapper)textItems[i];
			if (i == 0)
			{
				ArrayList firstLine = new ArrayList();
				firstLine.Add(item);
				lines.Add(firstLine);
				continue;
			}
			bool added = false;
			// Each item joins the first line whose starting item has a close Y position, or else
			// starts a new line; the comparison is always with a line's first item, not its last.
			foreach (ArrayList line in lines)
			{
				ILayoutItem lineStart = ((ElementWrapper)line[0]).GetItem();
				ILayoutItem current = item.GetItem();
				PointF linePosition = lineStart.Position();
				if (GeometryUtil.AreClose(linePosition.Y, current.Position().Y))
				{
					added = true;
					line.Add(item);
					break;
				}
			}
			if (!added)
			{
				ArrayList newLine = new ArrayList();
				newLine.Add(item);
				lines.Add(newLine);
			}
		}
		foreach (ArrayList line in lines)
		{
			// A lone text item on its line is left where it is.
			if (line.Count < 2)
			{
				continue;
			}
			ElementRow row = new ElementRow();
			for (int i = 0; i < line.Count; i++)
			{
				ElementWrapper item = (ElementWrapper)line[i];
				if (i != 0)
				{
					// Before each item after the first, the row is checked as extended by that
					// item; if it would touch any obstacle, the row so far is added and a new one
					// begun. A, B and C on one line with an image between B and C give rows [A, B]
					// and [C].
					RectangleF area = RectangleF.Union(row.Bounds2(), item.GetItem().Bounds2());
					foreach (ElementWrapper other in others)
					{
						if (area.IntersectsWith(other.GetItem().Bounds2()))
						{
							block.Add(row);
							row = new ElementRow();
							break;
						}
					}
				}
				row.Add(item.GetItem());
				item.Remove();
			}
			// The last row is added here, since only rows closed by an obstacle were added inside
			// the loop.
			if (row.GetCount() > 0)
			{
				block.Add(row);
			}
		}
	}

	private static bool FlattenBlocks(PageBlock block, ElementCollection2 processed)
	{
		bool changed = false;
		foreach (ElementWrapper wrapper in block)
		{
			if (processed.Contains(wrapper) || !(wrapper.GetItem() is PageBlock) || !wrapper.GetItem().CanGroup())
			{
				continue;
			}
			PageBlock inner = (PageBlock)wrapper.GetItem();
			// A block that cannot be flattened has its text grouped into rows instead; that
			// grouping is not reported as a change.
			if (!CanFlatten(inner))
			{
				GroupTextIntoRows(inner);
				continue;
			}
			// A flattenable block becomes a row of its children in the same wrapper, parented like
			// the block.
			ElementRow row = new ElementRow();
			row.SetParent(inner.GetParent());
			foreach (ElementWrapper child in inner)
			{
				row.Add(child.GetItem());
				child.Remove();
			}
			wrapper.SetItem(row);
			changed = true;
		}
		return changed;
	}

	/// <summary>
	/// An empty block, or one holding only shapes and rows of shapes, gives true; an empty row
	/// gives false.
	/// </summary>
	private static bool ContainsOnlyShapes(PageBlock block)
	{
		foreach (ElementWrapper wrapper in block)
		{
			if (wrapper.GetItem() is ShapeElement)
			{
				continue;
			}
			ElementRow row = wrapper.GetItem() as ElementRow;
			if (row == null || row.GetCount() <= 0)
			{
				return false;
			}
			foreach (ElementWrapper child in row)
			{
				if (!(child.GetItem() is ShapeElement))
				{
					return false;
				}
			}
		}
		return true;
	}

	private static bool CanFlatten(PageBlock block)
	{
		// First test: a horizontal, uniform block whose first element is blank flattens only if no
		// child is a row, a block, or has an aspect ratio of 3.5 or more. Failing that, the block
		// flattens when it has two or more children, is aligned, and is not made only of shapes.
		bool result = block.IsHorizontal() && GeometryUtil.IsBlank(block.GetElements(0).ItemAt(0)) && block.IsUniform();
		foreach (ElementWrapper wrapper in block)
		{
			if (wrapper.GetItem() is ElementRow || wrapper.GetItem() is PageBlock || GeometryUtil.GetAspectRatio(wrapper.GetItem()) >= 3.5)
			{
				result = false;
				break;
			}
		}
		if (result)
		{
			return true;
		}
		if (block.GetCount() < 2 || !block.IsAligned())
		{
			return false;
		}
		return !ContainsOnlyShapes(block);
	}
}
