/*
 * Groups the elements of a page section into paragraph blocks by merging neighbouring lines and
 * overlapping elements. ProcessSection walks the group's lines in top order and tries TryMergeLine
 * downward, then upward; TryBuildBlock grows a block from candidate lines that pass the alignment,
 * gap, isolation and spacing tests. CollectVisibleElements walks lines in width order and folds
 * elements that contain or overlap each other through MergeOverlapping and MergeInto. In both
 * passes consumed wrappers are blanked with AddBlankItem and their items gathered in a
 * ParagraphLayout, which is added back to the group before ArrangeChildren; each pass returns
 * whether anything merged.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using SortDimension = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum;

internal class FlowPageLayout
{
	/// <summary>
	/// HasRegularGaps accepts an edge when its mean gap divided by 0.3 is at most this value, so
	/// with 2.5 the mean gap may be up to 0.75.
	/// </summary>
	private static readonly float MaxGapRatio;

	/// <summary>
	/// Only read through Limit.
	/// </summary>
	private static readonly int LineLimit;

	internal static bool ProcessPage(ElementGroup group)
	{
		return ProcessSection(group, new ElementList3());
	}

	internal static bool ProcessSection(ElementGroup group, ElementList3 excluded)
	{
		bool changed = false;
		PointF location = PointF.Empty;
		ParagraphLayout paragraph = new ParagraphLayout();
		// Wrappers listed in excluded are skipped, so callers can keep elements out of merging.
		foreach (ElementWrapper item in group.BuildLineLayout(SortDimension.Top, false))
		{
			if (excluded.Contains(item))
			{
				continue;
			}
			// The location is taken before merging so a later change shows that the item itself
			// was altered.
			location = item.GetCurrent().Location();
			// Because of the short-circuit, the upward attempt runs only when the downward attempt
			// merged nothing.
			bool merged = TryMergeLine(item, group, paragraph, excluded, false) || TryMergeLine(item, group, paragraph, excluded, true);
			// Only an item whose location moved is moved into the paragraph and blanked; an
			// unmoved item stays in the group.
			if (location != item.GetCurrent().Location())
			{
				paragraph.Add(item.GetCurrent());
				item.AddBlankItem();
			}
			changed |= merged;
		}
		// Collected items go back into the group before ArrangeChildren so the rearrangement
		// includes them.
		group.AddElementsFrom(paragraph);
		group.ArrangeChildren();
		return changed;
	}

	internal static bool ProcessSectionSimple(ElementGroup group)
	{
		return ElementSplitter.Split(group, new ElementList3());
	}

	internal static bool CollectElements(ElementGroup group)
	{
		return CollectVisibleElements(group, new ElementList3());
	}

	internal static bool CollectVisibleElements(ElementGroup group, ElementList3 excluded)
	{
		bool result = false;
		ElementList3 lines = group.BuildLineLayout(SortDimension.Width, true);
		ParagraphLayout paragraph = new ParagraphLayout();
		foreach (ElementWrapper item in lines)
		{
			// Containers, excluded wrappers and disabled items take no part in overlap merging.
			if (item.GetCurrent() is FlowContainer || excluded.Contains(item) || !item.GetCurrent().IsEnabled())
			{
				continue;
			}
			RectangleF bounds = item.GetCurrent().Bounds();
			if (bounds.IsEmpty)
			{
				continue;
			}
			// Neighbours are the elements inside the item's bounds, minus the item itself,
			// containers and excluded wrappers.
			ElementList3 nearby = group.LayoutInArea(item.GetCurrent().Bounds(), false);
			nearby.Remove(item);
			RemoveContainers(nearby);
			nearby.Remove(excluded);
			// MergeOverlapping may replace the item's current element with a combined block.
			bool merged = MergeOverlapping(item, nearby);
			if (merged)
			{
				foreach (ElementWrapper other in nearby)
				{
					// An empty styled group gives up its elements directly; otherwise both
					// partners are rearranged and added, leaving out placeholders.
					if (!CollectStyledGroup(other, paragraph))
					{
						ElementGroup otherGroup = other.GetCurrent() as ElementGroup;
						if (otherGroup != null)
						{
							otherGroup.ArrangeChildren();
						}
						if (!(other.GetCurrent() is PlaceholderElement))
						{
							paragraph.Add(other.GetCurrent());
						}
						ElementGroup itemGroup = item.GetCurrent() as ElementGroup;
						if (itemGroup != null)
						{
							itemGroup.ArrangeChildren();
						}
						if (!(item.GetCurrent() is PlaceholderElement))
						{
							paragraph.Add(item.GetCurrent());
						}
					}
					// Both wrappers are blanked whichever branch ran.
					other.AddBlankItem();
					item.AddBlankItem();
				}
			}
			result |= merged;
		}
		group.AddElementsFrom(paragraph);
		group.ArrangeChildren();
		return result;
	}

	/// <summary>
	/// Only a StyledTextGroup with a ChildCount of zero is collected: every wrapper in AllElements
	/// is moved to the paragraph and blanked, and the result is true only if at least one was
	/// moved.
	/// </summary>
	private static bool CollectStyledGroup(ElementWrapper item, ParagraphLayout paragraph)
	{
		bool result = false;
		StyledTextGroup styled = item.GetCurrent() as StyledTextGroup;
		if (styled == null)
		{
			return result;
		}
		if (styled.ChildCount() != 0)
		{
			return result;
		}
		foreach (ElementWrapper child in styled.AllElements)
		{
			result = true;
			paragraph.Add(child.GetCurrent());
			child.AddBlankItem();
		}
		return result;
	}

	/// <summary>
	/// Moves the first prefix wrapper of the indexed line of source into target and blanks it in
	/// source.
	/// </summary>
	internal static void MoveElementAt(LayoutBlockList source, int index, LayoutBlockList target)
	{
		ElementWrapper wrapper = source.GetLine(index).GetPrefix(0);
		target.Add(wrapper.GetCurrent());
		wrapper.AddBlankItem();
	}

	/// <summary>
	/// Upward searches use GetUnwrappedLines, downward ones GetWrappedLines, both with 0.3 and 0.
	/// On success the built block joins the item's block, and each remaining candidate is moved to
	/// the paragraph and blanked.
	/// </summary>
	private static bool TryMergeLine(ElementWrapper item, ElementGroup group, ParagraphLayout paragraph, ElementList3 excluded, bool upward)
	{
		bool result = false;
		ElementList3 lines;
		if (upward)
		{
			lines = group.GetUnwrappedLines(item, 0.3f, 0f);
		}
		else
		{
			lines = group.GetWrappedLines(item, 0.3f, 0f);
		}
		// candidates is the same list as lines, so the filtering below changes it in place.
		ElementList3 candidates = lines;
		RemoveContainers(candidates);
		candidates.Remove(excluded);
		if (!IsMergeCandidate(candidates, item))
		{
			return result;
		}
		LayoutBlockList block = item.GetCurrent() as LayoutBlockList;
		if (block == null)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 11));
		}
		// The seed is the first item of the item's first line when going upward and of its last
		// line when going downward.
		LayoutItem seed;
		if (upward)
		{
			seed = block.GetLine(0).GetItem(0);
		}
		else
		{
			seed = block.GetLine(block.GroupCount() - 1).GetItem(0);
		}
		LayoutBlockList built;
		if (!TryBuildBlock(seed, candidates, out built, group, upward))
		{
			return result;
		}
		block.Add(built);
		result = true;
		foreach (ElementWrapper candidate in candidates)
		{
			paragraph.Add(candidate.GetCurrent());
			candidate.AddBlankItem();
		}
		return result;
	}

	/// <summary>
	/// Containers are collected first and removed afterwards, so the list is not changed while it
	/// is enumerated.
	/// </summary>
	private static void RemoveContainers(ElementList3 list)
	{
		ElementList3 containers = new ElementList3();
		foreach (ElementWrapper item in list)
		{
			if (item.GetCurrent() is FlowContainer)
			{
				containers.Add(item);
			}
		}
		list.Remove(containers);
	}

	/// <summary>
	/// Each round takes the edge lines of the remaining candidates and accepts them when they align
	/// with the previously accepted lines; accepted items are blanked, added to the block, and
	/// emptied blocks are dropped. The loop stops at the first rejected round or when no candidates
	/// remain, and returns true if any round was accepted.
	/// </summary>
	private static bool TryBuildBlock(LayoutItem seed, ElementList3 candidates, out LayoutBlockList block, ElementGroup group, bool upward)
	{
		bool result = false;
		block = null;
		ArrayList current = new ArrayList();
		current.Add(seed);
		bool proceed;
		do
		{
			ElementList3 edge = SelectEdgeLines(candidates, upward, false);
			ElementList3 inner = SelectEdgeLines(candidates, upward, true);
			proceed = AreAligned(current, edge);
			// Since & binds tighter than |, this reads aligned AND ((regular gaps AND isolated) OR
			// irregular spacing).
			proceed &= HasRegularGaps(current, edge) & IsIsolated(seed, edge, group) | IsSpacingIrregular(edge, inner, seed);
			if (proceed)
			{
				result = true;
				if (block == null)
				{
					block = new LayoutBlockList();
				}
				// The accepted edge becomes the reference for the next round, so alignment is
				// checked from one line to the next.
				current.Clear();
				foreach (ElementWrapper wrapper in edge)
				{
					current.Add(wrapper.GetCurrent());
					wrapper.AddBlankItem();
				}
				block.AddAllElements(current);
				RemoveEmptyBlocks(candidates);
			}
			proceed &= !candidates.IsEmpty();
		}
		while (proceed);
		if (block != null)
		{
			block.RemoveElement(seed);
		}
		return result;
	}

	/// <summary>
	/// Compares the mean seed-to-edge distance with the mean distance over every edge/inner pair.
	/// Example: pair distances 4 and 6 give 5, seed distances 2 and 3 give 2.5, so the result is
	/// true. If edge or inner is empty, a zero count makes the float average NaN and the result
	/// false.
	/// </summary>
	private static bool IsSpacingIrregular(ElementList3 edge, ElementList3 inner, LayoutItem seed)
	{
		float pairTotal = 0f;
		int pairCount = 0;
		float seedTotal = 0f;
		for (int i = 0; i < edge.ItemCount(); i++)
		{
			for (int j = 0; j < inner.ItemCount(); j++)
			{
				pairCount++;
				pairTotal += (float)GeometryHelper3.Distance(edge.ItemAt(i).GetCurrent(), inner.ItemAt(j).GetCurrent());
			}
			seedTotal += (float)GeometryHelper3.Distance(edge.ItemAt(i).GetCurrent(), seed);
		}
		seedTotal /= edge.ItemCount();
		pairTotal /= pairCount;
		if (!(pairTotal > 1f))
		{
			return false;
		}
		return seedTotal < pairTotal;
	}

	/// <summary>
	/// Unions the seed bounds with the owner bounds of each edge item; any group in that area fails
	/// the test if it is a text element with two or more elements or a non-text group with three or
	/// more groups. Non-group items are ignored.
	/// </summary>
	private static bool IsIsolated(LayoutItem seed, ElementList3 edge, ElementGroup group)
	{
		bool result = true;
		RectangleF area = seed.Bounds();
		foreach (ElementWrapper wrapper in edge)
		{
			area = RectangleF.Union(area, wrapper.GetCurrent().GetOwner().Bounds());
		}
		foreach (ElementWrapper wrapper in group.LayoutWithTolerance(area, 0.001f))
		{
			ElementGroup nested = wrapper.GetCurrent() as ElementGroup;
			if (nested == null)
			{
				continue;
			}
			if (GeometryHelper3.IsTextElement(wrapper.GetCurrent()))
			{
				if (nested.TotalElementCount() >= 2)
				{
					result = false;
					break;
				}
			}
			else if (nested.GroupCount() >= 3)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// An empty edge is never aligned; otherwise every item must align with every edge wrapper.
	/// </summary>
	private static bool AreAligned(ArrayList items, ElementList3 edge)
	{
		bool result = !edge.IsEmpty();
		foreach (LayoutItem item in items)
		{
			foreach (ElementWrapper wrapper in edge)
			{
				if (!GeometryHelper3.IsAligned(item, wrapper.GetCurrent()))
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Gaps are measured between consecutive edge wrappers in list order; a single edge wrapper or
	/// a zero mean gap counts as regular.
	/// </summary>
	private static bool HasRegularGaps(ArrayList items, ElementList3 edge)
	{
		if (edge.IsEmpty())
		{
			return false;
		}
		if (items.Count == 0)
		{
			return false;
		}
		ElementWrapper previous = null;
		ArrayList gaps = new ArrayList();
		foreach (ElementWrapper wrapper in edge)
		{
			if (previous != null)
			{
				double gap = GeometryHelper3.Gap(wrapper.GetCurrent(), previous.GetCurrent());
				gaps.Add(gap);
			}
			previous = wrapper;
		}
		if (gaps.Count == 0)
		{
			return true;
		}
		double mean = Statistics.Mean(gaps);
		bool result;
		if (mean != 0.0)
		{
			// Example: a mean gap of 0.6 gives 2.0 and passes; 0.9 gives 3.0 and fails.
			result = mean / 0.3f <= MaxGapRatio;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Each block is rearranged first; blocks then left without content are blanked and removed,
	/// and non-block entries are untouched.
	/// </summary>
	private static void RemoveEmptyBlocks(ElementList3 list)
	{
		ElementList3 empty = new ElementList3();
		foreach (ElementWrapper item in list)
		{
			LayoutBlockList block = item.GetCurrent() as LayoutBlockList;
			if (block == null)
			{
				continue;
			}
			block.ArrangeChildren();
			if (block.HasNoContent())
			{
				item.AddBlankItem();
				empty.Add(item);
			}
		}
		list.Remove(empty);
	}

	/// <summary>
	/// Picks from each candidate block the first prefix of its last line going upward or of its
	/// first line going downward; with inner set it picks the line one step further in and skips
	/// blocks of a single line. LayoutElement entries are taken as they are, and blocks with no
	/// elements are blanked and skipped.
	/// </summary>
	private static ElementList3 SelectEdgeLines(ElementList3 list, bool upward, bool inner)
	{
		ElementList3 result = new ElementList3();
		foreach (ElementWrapper item in list)
		{
			LayoutBlockList block = item.GetCurrent() as LayoutBlockList;
			if (block != null)
			{
				if (block.TotalElementCount() == 0)
				{
					item.AddBlankItem();
					continue;
				}
				if (inner)
				{
					if (upward)
					{
						if (block.GroupCount() - 2 >= 0)
						{
							result.Add(block.GetLine(block.GroupCount() - 2).GetPrefix(0));
						}
					}
					else if (block.GroupCount() > 1)
					{
						result.Add(block.GetLine(1).GetPrefix(0));
					}
				}
				else if (upward)
				{
					result.Add(block.GetLine(block.GroupCount() - 1).GetPrefix(0));
				}
				else
				{
					result.Add(block.GetLine(0).GetPrefix(0));
				}
			}
			if (item.GetCurrent() is LayoutElement)
			{
				result.Add(item);
			}
		}
		return result;
	}

	/// <summary>
	/// Rejects when any candidate is a text element or has an aspect ratio above 1, or when the
	/// item is not a LayoutBlockList; otherwise requires the item's bounds and the candidates'
	/// joint bounds to contain one another in either direction.
	/// </summary>
	private static bool IsMergeCandidate(ElementList3 candidates, ElementWrapper item)
	{
		bool result = true;
		RectangleF bounds = candidates.GetBounds();
		foreach (ElementWrapper wrapper in candidates)
		{
			if (GeometryHelper3.IsTextElement(wrapper.GetCurrent()) || GeometryHelper3.AspectRatio(wrapper.GetCurrent()) > 1f)
			{
				result = false;
				break;
			}
		}
		if (!result)
		{
			return false;
		}
		if (!(item.GetCurrent() is LayoutBlockList))
		{
			return false;
		}
		if (GeometryHelper3.Contains(item.GetCurrent().Bounds(), bounds))
		{
			return true;
		}
		return GeometryHelper3.Contains(bounds, item.GetCurrent().Bounds());
	}

	/// <summary>
	/// A candidate containing the item or contained by it is merged into the item; a group that
	/// only partly overlaps is searched recursively within the overlap, and is rearranged and
	/// stored back when that search merged.
	/// </summary>
	private static bool MergeOverlapping(ElementWrapper item, ElementList3 candidates)
	{
		bool result = false;
		foreach (ElementWrapper wrapper in candidates)
		{
			if (!wrapper.GetCurrent().IsEnabled())
			{
				continue;
			}
			if (GeometryHelper3.Contains(wrapper.GetCurrent(), item.GetCurrent()) || GeometryHelper3.Contains(item.GetCurrent(), wrapper.GetCurrent()))
			{
				MergeInto(wrapper, item);
				result = true;
				continue;
			}
			RectangleF overlap = RectangleF.Intersect(item.GetCurrent().Bounds(), wrapper.GetCurrent().Bounds());
			if (overlap.IsEmpty)
			{
				continue;
			}
			ElementGroup nested = wrapper.GetCurrent() as ElementGroup;
			if (nested == null)
			{
				continue;
			}
			ElementList3 inner = nested.LayoutWithin(overlap);
			result = MergeOverlapping(item, inner);
			if (result)
			{
				nested.ArrangeChildren();
				wrapper.SetCurrent(nested);
			}
		}
		return result;
	}

	/// <summary>
	/// An unavailable target is combined with the source only when it is a TextRunEnumerator;
	/// otherwise nothing changes. A block target takes the source as a new member, a
	/// StyledTextGroup target is wrapped with the source in a new block, and any other target
	/// throws.
	/// </summary>
	private static void MergeInto(ElementWrapper source, ElementWrapper target)
	{
		LayoutItem targetItem = target.GetCurrent();
		LayoutItem sourceItem = source.GetCurrent();
		if (!targetItem.IsAvailable())
		{
			if (targetItem is TextRunEnumerator)
			{
				LayoutBlockList runs = new LayoutBlockList();
				runs.Add(targetItem);
				runs.Add(sourceItem);
				source.AddBlankItem();
				target.SetCurrent(runs);
			}
			return;
		}
		LayoutBlockList existing = targetItem as LayoutBlockList;
		if (existing != null)
		{
			source.AddBlankItem();
			existing.Add(sourceItem);
			target.SetCurrent(existing);
			return;
		}
		if (!(targetItem is StyledTextGroup))
		{
			throw new ArgumentException(string.Concat(PdfNamedAction.b("", 15), targetItem.ToString()));
		}
		LayoutBlockList combined = new LayoutBlockList();
		combined.Add(targetItem);
		source.AddBlankItem();
		combined.Add(sourceItem);
		target.SetCurrent(combined);
	}

	internal static int Limit()
	{
		return LineLimit;
	}

	static FlowPageLayout()
	{
		MaxGapRatio = 2.5f;
		LineLimit = 5;
	}
}
