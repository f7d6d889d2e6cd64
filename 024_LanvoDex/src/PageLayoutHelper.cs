/*
 * Regroups the elements of an ElementContainer by taking them out of cursor slots, resetting each
 * slot with AddDefaultItem and queuing the element in an ElementBuffer. After the loop, AppendFrom
 * returns the buffer to the container and ResolveNested runs. LayoutPage walks rows sorted by top
 * and lets each ElementSequence absorb neighbouring rows whose edge lines align. CollectElements
 * walks rows sorted by width and attaches overlapping elements through TryAttach and Attach. In
 * both passes, cursors in an excluded group are skipped.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class PageLayoutHelper
{
	/// <summary>
	/// HasRegularSpacing divides the spacing spread by 0.3 and compares it with this value, so a
	/// spread of up to 0.75 still passes.
	/// </summary>
	private static readonly float gapTolerance = 2.5f;

	private static readonly int defaultGap = 5;

	internal static int DefaultGap
	{
		get
		{
			return defaultGap;
		}
	}

	internal static bool TryLayoutPage(ElementContainer container)
	{
		return LayoutPage(container, new ElementGroup2());
	}

	/// <summary>
	/// Tries neighbours from BuildColumn first, and from BuildRow only if that fails; returns true
	/// if any cursor merged.
	/// </summary>
	internal static bool LayoutPage(ElementContainer container, ElementGroup2 excluded)
	{
		bool result = false;
		bool merged = false;
		PointF location = default(PointF);
		ElementBuffer buffer = new ElementBuffer();
		ElementGroup2 rows = container.BuildRows(PageElementSortDimensionEnum.Top, false);
		foreach (CellCursor item in rows)
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			// Taken before merging so that a change of position can be detected afterwards.
			location = item.Current.GetLocation();
			if (TryMerge(item, container, buffer, excluded, false))
			{
				merged = true;
			}
			else
			{
				merged = TryMerge(item, container, buffer, excluded, true);
			}
			// A moved element is queued and its slot reset, so AppendFrom places it again.
			if (location != item.Current.GetLocation())
			{
				buffer.Add(item.Current);
				item.AddDefaultItem();
			}
			result |= merged;
		}
		container.AppendFrom(buffer);
		container.ResolveNested();
		return result;
	}

	/// <summary>
	/// Passes the container and an empty excluded group to PolylineSimplifier.CollectMatchingItems.
	/// </summary>
	internal static bool LayoutPage(ElementContainer container)
	{
		return PolylineSimplifier.CollectMatchingItems(container, new ElementGroup2());
	}

	internal static bool CollectElements(ElementContainer container)
	{
		return CollectElements(container, new ElementGroup2());
	}

	/// <summary>
	/// Overlapping neighbours, without the item itself, builders and excluded cursors, are offered
	/// to TryAttach; returns true if any item attached.
	/// </summary>
	internal static bool CollectElements(ElementContainer container, ElementGroup2 excluded)
	{
		bool result = false;
		ElementGroup2 rows = container.BuildRows(PageElementSortDimensionEnum.Width, true);
		ElementBuffer buffer = new ElementBuffer();
		foreach (CellCursor item in rows)
		{
			if (item.Current is LayoutBuilder || excluded.Contains(item) || !item.Current.IsVisible())
			{
				continue;
			}
			RectangleF rectangleF = item.Current.GetBounds();
			if (rectangleF.IsEmpty)
			{
				continue;
			}
			ElementGroup2 nearby = container.FilterByRect(item.Current.GetBounds(), false);
			nearby.Remove(item);
			RemoveLayoutBuilders(nearby);
			nearby.Remove(excluded);
			bool attached = TryAttach(item, nearby);
			if (attached)
			{
				foreach (CellCursor neighbour in nearby)
				{
					// A lineless StyledGroup is dissolved into its children; otherwise the
					// neighbour and the item are buffered, except markers, after their nested
					// content is resolved.
					if (!FlattenGroup(neighbour, buffer))
					{
						if (neighbour.Current is ElementContainer)
						{
							ElementContainer nested = (ElementContainer)neighbour.Current;
							nested.ResolveNested();
						}
						if (!(neighbour.Current is MarkerElement))
						{
							buffer.Add(neighbour.Current);
						}
						if (item.Current is ElementContainer)
						{
							ElementContainer owner = (ElementContainer)item.Current;
							owner.ResolveNested();
						}
						if (!(item.Current is MarkerElement))
						{
							buffer.Add(item.Current);
						}
					}
					// Both slots are reset for every neighbour, whether or not it was flattened.
					neighbour.AddDefaultItem();
					item.AddDefaultItem();
				}
			}
			result |= attached;
		}
		container.AppendFrom(buffer);
		container.ResolveNested();
		return result;
	}

	/// <summary>
	/// Returns true only if at least one child moved, so a lineless group without children is
	/// buffered whole by the caller.
	/// </summary>
	private static bool FlattenGroup(CellCursor cursor, ElementBuffer buffer)
	{
		bool result = false;
		StyledGroup styledGroup = cursor.Current as StyledGroup;
		if (styledGroup != null && styledGroup.LineCount() == 0)
		{
			ElementGroup2 children = styledGroup.Children();
			foreach (CellCursor item in children)
			{
				result = true;
				buffer.Add(item.Current);
				item.AddDefaultItem();
			}
		}
		return result;
	}

	internal static void MoveItemToGroup(ElementSequence source, int index, ElementSequence target)
	{
		CellCursor cursor = source.GetLine(index).GetElementRef(0);
		target.Add(cursor.Current);
		cursor.AddDefaultItem();
	}

	/// <summary>
	/// Starts from the first line of the sequence when vertical and from its last line otherwise;
	/// on success every neighbour is buffered and its slot reset.
	/// </summary>
	private static bool TryMerge(CellCursor cursor, ElementContainer container, ElementBuffer buffer, ElementGroup2 excluded, bool vertical)
	{
		bool result = false;
		ElementGroup2 neighbours;
		if (vertical)
		{
			neighbours = container.BuildRow(cursor, 0.3f, 0f);
		}
		else
		{
			neighbours = container.BuildColumn(cursor, 0.3f, 0f);
		}
		RemoveLayoutBuilders(neighbours);
		neighbours.Remove(excluded);
		if (!IsCompatibleBlock(neighbours, cursor))
		{
			return result;
		}
		ElementSequence sequence = cursor.Current as ElementSequence;
		if (sequence == null)
		{
			throw new InvalidOperationException("A_4");
		}
		Element3 start;
		if (vertical)
		{
			start = sequence.GetLine(0).GetElement(0);
		}
		else
		{
			start = sequence.GetLine(sequence.Count() - 1).GetElement(0);
		}
		ElementSequence merged;
		if (!TryBuildSequence(start, neighbours, out merged, container, vertical))
		{
			return result;
		}
		sequence.Add(merged);
		result = true;
		foreach (CellCursor neighbour in neighbours)
		{
			buffer.Add(neighbour.Current);
			neighbour.AddDefaultItem();
		}
		return result;
	}

	private static void RemoveLayoutBuilders(ElementGroup2 group)
	{
		ElementGroup2 builders = new ElementGroup2();
		foreach (CellCursor item in group)
		{
			if (item.Current is LayoutBuilder)
			{
				builders.Add(item);
			}
		}
		group.Remove(builders);
	}

	/// <summary>
	/// Each round accepts an edge row only if it aligns with the previously taken row, which is
	/// start in the first round. Accepted elements move into sequence and become the reference for
	/// the next round. The loop stops at the first rejected edge or when the group is empty.
	/// </summary>
	private static bool TryBuildSequence(Element3 start, ElementGroup2 group, out ElementSequence sequence, ElementContainer container, bool vertical)
	{
		bool result = false;
		sequence = null;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(start);
		bool matched;
		do
		{
			ElementGroup2 edge = PickEdgeItems(group, vertical, false);
			ElementGroup2 inner = PickEdgeItems(group, vertical, true);
			matched = AreAllAligned(arrayList, edge);
			// Precedence makes this (spacing & clear) | gap, and all three tests run every round.
			matched &= HasRegularSpacing(arrayList, edge) & IsClearOfTallItems(start, edge, container) | IsGapSmaller(edge, inner, start);
			if (matched)
			{
				result = true;
				if (sequence == null)
				{
					sequence = new ElementSequence();
				}
				arrayList.Clear();
				foreach (CellCursor item in edge)
				{
					arrayList.Add(item.Current);
					item.AddDefaultItem();
				}
				sequence.AddRange(arrayList);
				// Drops sequences that are now empty, so the loop can end once the group is used
				// up.
				RemoveEmptySequences(group);
			}
			matched &= !group.IsEmpty();
		}
		while (matched);
		if (sequence != null)
		{
			sequence.RemoveElement(start);
		}
		return result;
	}

	/// <summary>
	/// Needs a pair average above 1 and a smaller start average: pair ratios of 1.5 and 2.5 average
	/// 2, so start ratios averaging 0.8 pass. If edge or inner is empty, 0/0 gives NaN and the
	/// result is false.
	/// </summary>
	private static bool IsGapSmaller(ElementGroup2 edge, ElementGroup2 inner, Element3 start)
	{
		float pairGap = 0f;
		int pairCount = 0;
		float startGap = 0f;
		for (int i = 0; i < edge.Count(); i++)
		{
			for (int j = 0; j < inner.Count(); j++)
			{
				pairCount++;
				pairGap += (float)BoxRelations.VerticalGapRatio(edge.GetAt(i).Current, inner.GetAt(j).Current);
			}
			startGap += (float)BoxRelations.VerticalGapRatio(edge.GetAt(i).Current, start);
		}
		startGap /= edge.Count();
		pairGap /= pairCount;
		if (!(pairGap > 1f))
		{
			return false;
		}
		return startGap < pairGap;
	}

	/// <summary>
	/// Fails on any overlapping container that is tall with two or more elements, or that is not
	/// tall and has three or more items.
	/// </summary>
	private static bool IsClearOfTallItems(Element3 start, ElementGroup2 group, ElementContainer container)
	{
		bool result = true;
		RectangleF rectangleF = start.GetBounds();
		foreach (CellCursor item in group)
		{
			rectangleF = RectangleF.Union(rectangleF, item.Current.GetLayout().GetBounds());
		}
		foreach (CellCursor item2 in container.GroupByRect(rectangleF, 0.001f))
		{
			if (!(item2.Current is ElementContainer))
			{
				continue;
			}
			ElementContainer elementContainer = (ElementContainer)item2.Current;
			if (BoxRelations.IsTallAspect(item2.Current))
			{
				if (elementContainer.CountElements() >= 2)
				{
					result = false;
					break;
				}
			}
			else if (elementContainer.Count() >= 3)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// An empty group gives false. Once the flag is cleared it stays false, even though break
	/// leaves only the inner loop.
	/// </summary>
	private static bool AreAllAligned(ArrayList items, ElementGroup2 group)
	{
		bool flag = !group.IsEmpty();
		foreach (Element3 item in items)
		{
			foreach (CellCursor cursor in group)
			{
				if (!BoxRelations.IsAlignedVertically(item, cursor.Current))
				{
					flag = false;
					break;
				}
			}
		}
		return flag;
	}

	/// <summary>
	/// Gaps come from consecutive group elements. A single element gives no gaps and passes. A
	/// spread of 0.6 gives 2.0 and passes; a spread of 0.9 gives 3.0 and fails.
	/// </summary>
	private static bool HasRegularSpacing(ArrayList items, ElementGroup2 group)
	{
		bool result = !group.IsEmpty() && items.Count != 0;
		if (!result)
		{
			return result;
		}
		CellCursor previous = null;
		ArrayList arrayList = new ArrayList();
		foreach (CellCursor cursor in group)
		{
			if (previous != null)
			{
				double num = BoxRelations.HorizontalGapRatio(cursor.Current, previous.Current);
				arrayList.Add(num);
			}
			previous = cursor;
		}
		if (arrayList.Count == 0)
		{
			return result;
		}
		double spread = ElementStatistics.Compute(arrayList);
		if (spread != 0.0)
		{
			result = spread / 0.30000001192092896 <= gapTolerance;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// A sequence whose slots are all empty after resolving has its slot reset and leaves the
	/// group.
	/// </summary>
	private static void RemoveEmptySequences(ElementGroup2 group)
	{
		ElementGroup2 emptied = new ElementGroup2();
		foreach (CellCursor cursor in group)
		{
			ElementSequence sequence = cursor.Current as ElementSequence;
			if (sequence == null)
			{
				continue;
			}
			sequence.ResolveNested();
			if (sequence.AllSlotsEmpty())
			{
				cursor.AddDefaultItem();
				emptied.Add(cursor);
			}
		}
		group.Remove(emptied);
	}

	private static ElementGroup2 PickEdgeItems(ElementGroup2 group, bool vertical, bool inner)
	{
		ElementGroup2 result = new ElementGroup2();
		foreach (CellCursor cursor in group)
		{
			ElementSequence sequence = cursor.Current as ElementSequence;
			if (sequence != null)
			{
				if (sequence.CountElements() == 0)
				{
					cursor.AddDefaultItem();
					continue;
				}
				if (inner)
				{
					if (vertical)
					{
						if (sequence.Count() - 2 >= 0)
						{
							result.Add(sequence.GetLine(sequence.Count() - 2).GetElementRef(0));
						}
					}
					else if (sequence.Count() > 1)
					{
						result.Add(sequence.GetLine(1).GetElementRef(0));
					}
				}
				else if (vertical)
				{
					result.Add(sequence.GetLine(sequence.Count() - 1).GetElementRef(0));
				}
				else
				{
					result.Add(sequence.GetLine(0).GetElementRef(0));
				}
			}
			ElementLayout layout = cursor.Current as ElementLayout;
			if (layout != null)
			{
				result.Add(cursor);
			}
		}
		return result;
	}

	/// <summary>
	/// A tall member or a HeightRatio above 1 rejects the block. Otherwise, either the target
	/// bounds or the group bounds must lie mostly within the other horizontally.
	/// </summary>
	private static bool IsCompatibleBlock(ElementGroup2 group, CellCursor target)
	{
		bool result = true;
		RectangleF rectangleF = group.GetBounds();
		foreach (CellCursor cursor in group)
		{
			if (BoxRelations.IsTallAspect(cursor.Current) || BoxRelations.HeightRatio(cursor.Current) > 1f)
			{
				result = false;
				break;
			}
		}
		if (!result)
		{
			return false;
		}
		if (!(target.Current is ElementSequence))
		{
			return false;
		}
		if (BoxRelations.IsHorizontallyMostlyContainedBounds(target.Current.GetBounds(), rectangleF))
		{
			return true;
		}
		return BoxRelations.IsHorizontallyMostlyContainedBounds(rectangleF, target.Current.GetBounds());
	}

	/// <summary>
	/// If neither ratio test holds, a container that overlaps is searched inside the overlap, and
	/// result takes the recursive outcome.
	/// </summary>
	private static bool TryAttach(CellCursor cursor, ElementGroup2 group)
	{
		bool result = false;
		foreach (CellCursor item in group)
		{
			if (!item.Current.IsVisible())
			{
				continue;
			}
			if (BoxRelations.IsTallAndRatioCompatible(item.Current, cursor.Current) || BoxRelations.IsTallAndRatioCompatible(cursor.Current, item.Current))
			{
				Attach(item, cursor);
				result = true;
				continue;
			}
			RectangleF rectangleF = RectangleF.Intersect(cursor.Current.GetBounds(), item.Current.GetBounds());
			if (rectangleF.IsEmpty || !(item.Current is ElementContainer))
			{
				continue;
			}
			ElementContainer elementContainer = (ElementContainer)item.Current;
			ElementGroup2 inner = elementContainer.LayoutInRect(rectangleF);
			result = TryAttach(cursor, inner);
			if (result)
			{
				elementContainer.ResolveNested();
				item.Current = elementContainer;
			}
		}
		return result;
	}

	/// <summary>
	/// A single-line target of any type other than ElementSequence or StyledGroup throws. A target
	/// that is not single-line and is not a FontRunEnumerator leaves both slots unchanged.
	/// </summary>
	private static void Attach(CellCursor source, CellCursor target)
	{
		Element3 targetElement = target.Current;
		// Read before AddDefaultItem resets the source slot.
		Element3 sourceElement = source.Current;
		if (targetElement.IsSingleLine())
		{
			ElementSequence sequence = targetElement as ElementSequence;
			if (sequence != null)
			{
				source.AddDefaultItem();
				sequence.Add(sourceElement);
				target.Current = sequence;
			}
			else if (targetElement is StyledGroup)
			{
				ElementSequence created = new ElementSequence();
				created.Add(targetElement);
				source.AddDefaultItem();
				created.Add(sourceElement);
				target.Current = created;
			}
			else
			{
				throw new ArgumentException("A_1.nwx()" + targetElement.ToString());
			}
		}
		else if (targetElement is FontRunEnumerator)
		{
			ElementSequence created = new ElementSequence();
			created.Add(targetElement);
			created.Add(sourceElement);
			source.AddDefaultItem();
			target.Current = created;
		}
	}
}
