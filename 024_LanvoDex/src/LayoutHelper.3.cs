/*
 * Merges page layout elements in two ways: list groups are extended with aligned rows found just
 * above or below them, and elements whose bounds enclose or overlap one another are folded into
 * shared groups. Each pass walks the block's items in a sorted order and skips those in an
 * exclusion set. Changed items are detached and their elements queued in a buffer, which is added
 * back to the block, followed by one layout refresh, after the loop. List extension repeatedly
 * takes the nearest row of each neighboring group, or a neighboring flow element, as a candidate
 * row. It accepts that row while it is aligned and either evenly spaced and uncrowded, or closer
 * to the list than to the rows behind it.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class LayoutHelper
{
	private static readonly int maxItemCount = 5;

	/// <summary>
	/// Upper bound for the gap deviation divided by 0.3 in HasRegularSpacing: a deviation of 0.6
	/// gives 2.0 and passes, while 0.9 gives 3.0 and fails.
	/// </summary>
	private static readonly float maxSpacingRatio = 2.5f;


	internal static bool ProcessPage(ElementBlock block)
	{
		return ProcessTopElements(block, new ElementBlock2());
	}

	internal static int MaxItemCount
	{
		get
		{
			return maxItemCount;
		}
	}

	/// <summary>
	/// Items are visited in Top order. Each item first tries to extend downward from its last row
	/// (atStart false) and tries upward from its first row only if that fails. The method returns
	/// true if any item was extended.
	/// </summary>
	internal static bool ProcessTopElements(ElementBlock block, ElementBlock2 excluded)
	{
		PointF location = default(PointF);
		bool result = false;
		ElementBuffer buffer = new ElementBuffer();
		foreach (LayoutItem current in block.GetSortedItems(PageElement.PageElementSortDimensionEnum.Top, false))
		{
			if (excluded.ContainsItem(current))
			{
				continue;
			}
			// The location is captured before merging so that a list whose position changed can be
			// detached below and its element re-queued into the buffer.
			location = current.GetElement().Location();
			bool merged;
			if (!TryMergeList(current, block, buffer, excluded, false))
			{
				merged = TryMergeList(current, block, buffer, excluded, true);
			}
			else
			{
				merged = true;
			}
			if (location != current.GetElement().Location())
			{
				buffer.Add(current.GetElement());
				current.Detach();
			}
			result |= merged;
		}
		block.AddElements(buffer);
		block.UpdateLayout();
		return result;
	}

	internal static bool ProcessElements(ElementBlock block)
	{
		return LayoutSolver.Solve(block, new ElementBlock2());
	}

	internal static bool ProcessWidthElements(ElementBlock block)
	{
		return CollectWidthElements(block, new ElementBlock2());
	}

	/// <summary>
	/// Items are visited in Width order; containers, excluded, unmergeable and empty-bounds items
	/// are skipped. When MergeOverlapping succeeds, both the item and every overlapping item are
	/// detached. Their elements are queued after a layout refresh, except page breaks, which are
	/// dropped.
	/// </summary>
	internal static bool CollectWidthElements(ElementBlock block, ElementBlock2 excluded)
	{
		bool result = false;
		ElementBlock2 sorted = block.GetSortedItems(PageElement.PageElementSortDimensionEnum.Width, true);
		ElementBuffer buffer = new ElementBuffer();
		foreach (LayoutItem item in sorted)
		{
			if (item.GetElement() is ContainerElement || excluded.ContainsItem(item) || !item.GetElement().IsMergeable())
			{
				continue;
			}
			RectangleF bounds = item.GetElement().Bounds();
			if (bounds.IsEmpty)
			{
				continue;
			}
			// Overlapping candidates exclude the item itself, any container and anything in the
			// exclusion set before merging.
			ElementBlock2 overlapping = block.GetOverlappingItems(item.GetElement().Bounds(), false);
			overlapping.RemoveItem(item);
			RemoveContainers(overlapping);
			overlapping.RemoveItems(excluded);
			bool merged = MergeOverlapping(item, overlapping);
			if (merged)
			{
				foreach (LayoutItem other in overlapping)
				{
					// A level-0 text group is replaced by its children in the buffer; in that case
					// neither it nor the item is queued in this iteration, although both are still
					// detached.
					if (!UnwrapTextGroup(other, buffer))
					{
						if (other.GetElement() is ElementBlock)
						{
							((ElementBlock)other.GetElement()).UpdateLayout();
						}
						if (!(other.GetElement() is PageBreakElement))
						{
							buffer.Add(other.GetElement());
						}
						if (item.GetElement() is ElementBlock)
						{
							((ElementBlock)item.GetElement()).UpdateLayout();
						}
						if (!(item.GetElement() is PageBreakElement))
						{
							buffer.Add(item.GetElement());
						}
					}
					other.Detach();
					item.Detach();
				}
			}
			result |= merged;
		}
		block.AddElements(buffer);
		block.UpdateLayout();
		return result;
	}

	/// <summary>
	/// Returns true only for a level-0 TextGroup that had at least one child, so an empty or nested
	/// group falls back to being queued as a whole by the caller.
	/// </summary>
	private static bool UnwrapTextGroup(LayoutItem item, ElementBuffer buffer)
	{
		bool result = false;
		TextGroup group = item.GetElement() as TextGroup;
		if (group != null && group.GetLevel() == 0)
		{
			ElementBlock2 children = group.Children();
			foreach (LayoutItem child in children)
			{
				result = true;
				buffer.Add(child.GetElement());
				child.Detach();
			}
		}
		return result;
	}

	/// <summary>
	/// Moves the first item of row index from source into target; index must name an existing row
	/// of source.
	/// </summary>
	internal static void MoveItemToList(ItemGroup source, int index, ItemGroup target)
	{
		LayoutItem item = source.GetRow(index).GetItemAt(0);
		target.Add(item.GetElement());
		item.Detach();
	}

	/// <summary>
	/// CanJoin returns false unless the item's element is an ItemGroup, so the cast below succeeds
	/// whenever it is reached. On success the built rows are appended to the list, and every
	/// remaining neighbor is detached and its element queued.
	/// </summary>
	private static bool TryMergeList(LayoutItem item, ElementBlock block, ElementBuffer buffer, ElementBlock2 excluded, bool atStart)
	{
		bool result = false;
		ElementBlock2 neighbors = (atStart ? block.GetItemsAbove(item, 0.3f, 0f) : block.GetItemsBelow(item, 0.3f, 0f));
		RemoveContainers(neighbors);
		neighbors.RemoveItems(excluded);
		if (!CanJoin(neighbors, item))
		{
			return false;
		}
		ItemGroup list = item.GetElement() as ItemGroup;
		if (list == null)
		{
			throw new InvalidOperationException("");
		}
		// The edge row the new rows must line up with is the first row when extending upward and
		// the last row when extending downward.
		Element first = (atStart ? list.GetRow(0) : list.GetRow(list.GetItemCount() - 1)).GetElementAt(0);
		ItemGroup extension;
		if (!TryBuildList(first, neighbors, out extension, block, atStart))
		{
			return false;
		}
		list.Add(extension);
		result = true;
		foreach (LayoutItem neighbor in neighbors)
		{
			buffer.Add(neighbor.GetElement());
			neighbor.Detach();
		}
		return result;
	}

	private static void RemoveContainers(ElementBlock2 items)
	{
		ElementBlock2 containers = new ElementBlock2();
		foreach (LayoutItem item in items)
		{
			if (item.GetElement() is ContainerElement)
			{
				containers.Add(item);
			}
		}
		items.RemoveItems(containers);
	}

	/// <summary>
	/// In the first round the heads are compared against first; in later rounds they are compared
	/// against the heads accepted in the previous round. The loop ends at the first rejected round
	/// or when no items remain, and the template is taken from first.
	/// </summary>
	private static bool TryBuildList(Element first, ElementBlock2 items, out ItemGroup list, ElementBlock block, bool atStart)
	{
		bool result = false;
		list = null;
		ArrayList elements = new ArrayList();
		elements.Add(first);
		bool matched;
		do
		{
			ElementBlock2 heads = GetCandidateItems(items, atStart, false);
			ElementBlock2 nextRows = GetCandidateItems(items, atStart, true);
			matched = AreAllAligned(elements, heads);
			// The non-short-circuit & and | operators run all three checks, grouped as (spacing
			// and isolation) or closeness.
			matched &= (HasRegularSpacing(elements, heads) & IsIsolated(first, heads, block)) | IsCloserToEachOther(heads, nextRows, first);
			if (matched)
			{
				result = true;
				if (list == null)
				{
					list = new ItemGroup();
				}
				elements.Clear();
				foreach (LayoutItem item in heads)
				{
					elements.Add(item.GetElement());
					item.Detach();
				}
				list.AddElements(elements);
				RemoveEmptyGroups(items);
			}
			matched &= !items.IsEmpty();
		}
		while (matched);
		if (list != null)
		{
			list.SetTemplate(first);
		}
		return result;
	}

	/// <summary>
	/// Compares the mean distance from each head to first with the mean distance over all
	/// head/next-row pairs. For example, pair distances 4 and 6 give 5, and head-to-first distances
	/// 2 and 3 give 2.5, so the result is true. When the pair mean is 1 or less, the result is
	/// false.
	/// </summary>
	private static bool IsCloserToEachOther(ElementBlock2 heads, ElementBlock2 nextRows, Element first)
	{
		float pairDistance = 0f;
		int pairCount = 0;
		float firstDistance = 0f;
		for (int i = 0; i < heads.GetItemCount(); i++)
		{
			for (int j = 0; j < nextRows.GetItemCount(); j++)
			{
				pairCount++;
				pairDistance += (float)ElementMath.GetDistance(heads.GetItemAt(i).GetElement(), nextRows.GetItemAt(j).GetElement());
			}
			firstDistance += (float)ElementMath.GetDistance(heads.GetItemAt(i).GetElement(), first);
		}
		firstDistance /= (float)heads.GetItemCount();
		pairDistance /= (float)pairCount;
		if (pairDistance > 1f)
		{
			return firstDistance < pairDistance;
		}
		return false;
	}

	/// <summary>
	/// The region is the union of first's bounds with the parents of every head. The check fails if
	/// that region holds a nested block that is not a list and has 3 or more items, or a list at
	/// level 2 or deeper.
	/// </summary>
	private static bool IsIsolated(Element first, ElementBlock2 heads, ElementBlock block)
	{
		bool result = true;
		RectangleF rectangleF = first.Bounds();
		foreach (LayoutItem item in heads)
		{
			rectangleF = RectangleF.Union(rectangleF, item.GetElement().GetParent().Bounds());
		}
		ElementBlock2 nearby = block.GetItemsInRegion(rectangleF, 0.001f);
		foreach (LayoutItem item2 in nearby)
		{
			if (!(item2.GetElement() is ElementBlock))
			{
				continue;
			}
			ElementBlock nested = (ElementBlock)item2.GetElement();
			if (!ElementMath.IsList(item2.GetElement()))
			{
				if (nested.GetItemCount() >= 3)
				{
					result = false;
					break;
				}
			}
			else if (nested.GetLevel() >= 2)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns false for no heads. The break leaves only the inner loop, but result cannot become
	/// true again.
	/// </summary>
	private static bool AreAllAligned(ArrayList elements, ElementBlock2 heads)
	{
		bool result = !heads.IsEmpty();
		foreach (Element element in elements)
		{
			foreach (LayoutItem item in heads)
			{
				if (!ElementMath.IsAligned(element, item.GetElement()))
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Gaps are taken between consecutive heads in collection order, so a single head yields no
	/// gaps and passes. A zero deviation also passes without the ratio test.
	/// </summary>
	private static bool HasRegularSpacing(ArrayList elements, ElementBlock2 heads)
	{
		if (heads.IsEmpty() || elements.Count == 0)
		{
			return false;
		}
		LayoutItem previous = null;
		ArrayList gaps = new ArrayList();
		foreach (LayoutItem item in heads)
		{
			if (previous != null)
			{
				double gap = ElementMath.GetVerticalGap(item.GetElement(), previous.GetElement());
				gaps.Add(gap);
			}
			previous = item;
		}
		if (gaps.Count == 0)
		{
			return true;
		}
		double deviation = MathUtil.GetDeviation(gaps);
		bool flag;
		if (deviation != 0.0)
		{
			flag = deviation / 0.30000001192092896 <= (double)maxSpacingRatio;
		}
		else
		{
			flag = true;
		}
		return flag;
	}

	private static void RemoveEmptyGroups(ElementBlock2 items)
	{
		ElementBlock2 emptyItems = new ElementBlock2();
		foreach (LayoutItem item in items)
		{
			ItemGroup group = item.GetElement() as ItemGroup;
			if (group == null)
			{
				continue;
			}
			// Layout is refreshed first so that IsEmpty reflects rows detached during
			// TryBuildList.
			group.UpdateLayout();
			if (group.IsEmpty())
			{
				item.Detach();
				emptyItems.Add(item);
			}
		}
		items.RemoveItems(emptyItems);
	}

	/// <summary>
	/// With nextRow false, the edge row nearest the list is taken: row 0 when extending downward
	/// and the last row when extending upward. With nextRow true, the row just behind that edge is
	/// taken, but only if the group has at least two rows. Flow elements are added as themselves.
	/// </summary>
	private static ElementBlock2 GetCandidateItems(ElementBlock2 items, bool atStart, bool nextRow)
	{
		ElementBlock2 candidates = new ElementBlock2();
		foreach (LayoutItem item in items)
		{
			ItemGroup group = item.GetElement() as ItemGroup;
			if (group != null)
			{
				if (group.GetLevel() == 0)
				{
					// Level-0 groups are detached as a side effect but stay in items.
					item.Detach();
					continue;
				}
				if (!nextRow)
				{
					if (!atStart)
					{
						candidates.Add(group.GetRow(0).GetItemAt(0));
					}
					else
					{
						candidates.Add(group.GetRow(group.GetItemCount() - 1).GetItemAt(0));
					}
				}
				else if (!atStart)
				{
					if (group.GetItemCount() > 1)
					{
						candidates.Add(group.GetRow(1).GetItemAt(0));
					}
				}
				else if (group.GetItemCount() - 2 >= 0)
				{
					candidates.Add(group.GetRow(group.GetItemCount() - 2).GetItemAt(0));
				}
			}
			FlowElement flowElement = item.GetElement() as FlowElement;
			if (flowElement != null)
			{
				candidates.Add(item);
			}
		}
		return candidates;
	}

	/// <summary>
	/// Fails if any neighbor is a list or spans more than one line, or if the target is not an
	/// ItemGroup. Otherwise the neighbors' combined bounds and the target's bounds must enclose one
	/// another in either direction.
	/// </summary>
	private static bool CanJoin(ElementBlock2 neighbors, LayoutItem target)
	{
		bool result = true;
		RectangleF rectangleF = neighbors.GetBounds();
		foreach (LayoutItem item in neighbors)
		{
			if (ElementMath.IsList(item.GetElement()) || ElementMath.GetLineCount(item.GetElement()) > 1f)
			{
				result = false;
				break;
			}
		}
		if (!result)
		{
			return false;
		}
		if (!(target.GetElement() is ItemGroup))
		{
			return false;
		}
		if (ElementMath.Encloses(target.GetElement().Bounds(), rectangleF))
		{
			return true;
		}
		return ElementMath.Encloses(rectangleF, target.GetElement().Bounds());
	}

	/// <summary>
	/// Enclosure in either direction merges the item directly. A partly overlapping block is
	/// searched recursively for its items inside the overlap, and its layout is refreshed when that
	/// recursion merges something.
	/// </summary>
	private static bool MergeOverlapping(LayoutItem target, ElementBlock2 items)
	{
		bool result = false;
		foreach (LayoutItem item in items)
		{
			if (!item.GetElement().IsMergeable())
			{
				continue;
			}
			if (ElementMath.Encloses(item.GetElement(), target.GetElement()) || ElementMath.Encloses(target.GetElement(), item.GetElement()))
			{
				MergeInto(item, target);
				result = true;
				continue;
			}
			RectangleF overlap = RectangleF.Intersect(target.GetElement().Bounds(), item.GetElement().Bounds());
			if (overlap.IsEmpty || !(item.GetElement() is ElementBlock))
			{
				continue;
			}
			ElementBlock nested = (ElementBlock)item.GetElement();
			ElementBlock2 inner = nested.GetItemsIntersecting(overlap);
			result = MergeOverlapping(target, inner);
			if (result)
			{
				nested.UpdateLayout();
				item.SetElement(nested);
			}
		}
		return result;
	}

	/// <summary>
	/// A groupable ItemGroup target absorbs the element, while a groupable TextGroup or a Section2
	/// target is wrapped with the element in a new ItemGroup. Any other groupable target throws,
	/// and any other non-groupable target is left unchanged.
	/// </summary>
	private static void MergeInto(LayoutItem item, LayoutItem target)
	{
		Element targetElement = target.GetElement();
		Element element = item.GetElement();
		if (targetElement.IsGroupable())
		{
			ItemGroup existing = targetElement as ItemGroup;
			if (existing != null)
			{
				item.Detach();
				existing.Add(element);
				target.SetElement(existing);
				return;
			}
			if (targetElement is TextGroup)
			{
				ItemGroup group = new ItemGroup();
				group.Add(targetElement);
				item.Detach();
				group.Add(element);
				target.SetElement(group);
				return;
			}
			throw new ArgumentException("" + targetElement.ToString());
		}
		if (targetElement is Section2)
		{
			ItemGroup group = new ItemGroup();
			group.Add(targetElement);
			group.Add(element);
			item.Detach();
			target.SetElement(group);
		}
	}
}
