/*
 * Groups the elements of an ElementContainer into flowing runs and merges elements that touch or
 * overlap. CollectFlowElements takes each group holder and tries to pull its neighbours into it,
 * forward first and then backward. TryFlowElement screens those neighbours with IsFlowCandidate,
 * and TryBuildGroup then packs them line by line after a set of geometric checks.
 * CollectPendingElements instead merges overlapping or adjacent elements through MergeNeighbours
 * and MergeInto. Both collectors gather the moved elements into a ContentStream2, pass it back to
 * the container through ljb, and then call __n0b918943df0962bc7a1824c0 on the container.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// All members are static, and the two tuning values are set once by the static constructor at the
/// end of the class.
/// </summary>
internal class PageElementFlowHelper
{
	/// <summary>
	/// HasRegularSpacing divides the value from SeriesMath.agpg by 0.3 and accepts when the result
	/// is at most this ratio, 2.5, so a value of 0.75 or less passes.
	/// </summary>
	private static readonly float maxGapRatio;

	/// <summary>
	/// Set to 5 by the static constructor and exposed only through ElementLimit; none of the shown
	/// code reads it otherwise.
	/// </summary>
	private static readonly int elementLimit;

	internal static bool CanFlowElements(ElementContainer container)
	{
		return CollectFlowElements(container, new ElementSequence2());
	}

	internal static bool CollectFlowElements(ElementContainer container, ElementSequence2 excluded)
	{
		bool flag = false;
		ContentStream2 collected = new ContentStream2();
		// Holders are walked in the order given by the Top sort dimension, so the result can
		// depend on how the sort orders elements vertically.
		ElementSequence2 sorted = container.ljb(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		foreach (ElementHolder holder in sorted)
		{
			if (excluded.aken(holder))
			{
				continue;
			}
			// The location is taken before the flow attempts so that a move made by TryFlowElement
			// can be detected afterwards.
			PointF location = holder.nyc().__n4e07408562bedb8b60ce05c1();
			// The || short-circuits, so the backward pass (lji) runs only when the forward pass
			// (lje) builds nothing.
			bool flowed = TryFlowElement(holder, container, collected, excluded, false) || TryFlowElement(holder, container, collected, excluded, true);
			// The element is moved into the collected stream only when its location actually
			// changed; an element that flowed without moving stays where it is.
			if (location != holder.nyc().__n4e07408562bedb8b60ce05c1())
			{
				collected.Add(holder.nyc());
				holder.nxy();
			}
			flag |= flowed;
		}
		// The collected elements go back to the container only after the loop, so the sorted
		// sequence is not refilled while it is being walked.
		container.ljb((ElementContainer)collected);
		container.__n0b918943df0962bc7a1824c0();
		return flag;
	}

	internal static bool ShouldFlowElements(ElementContainer container)
	{
		return ElementFlowUtils.asrs(container, new ElementSequence2());
	}

	internal static bool HasPendingFlow(ElementContainer container)
	{
		return CollectPendingElements(container, new ElementSequence2());
	}

	internal static bool CollectPendingElements(ElementContainer container, ElementSequence2 excluded)
	{
		bool result = false;
		// Unlike CollectFlowElements, this pass sorts by Width with the flag set to true and skips
		// placeholders, elements for which __n4523540f1504cd17100c4835 is false, and empty bounds.
		ElementSequence2 sorted = container.ljb(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Width, true);
		ContentStream2 collected = new ContentStream2();
		foreach (ElementHolder holder in sorted)
		{
			if (holder.nyc() is PlaceholderElement)
			{
				continue;
			}
			if (excluded.aken(holder))
			{
				continue;
			}
			if (!holder.nyc().__n4523540f1504cd17100c4835())
			{
				continue;
			}
			RectangleF rectangleF = holder.nyc().Bounds2();
			if (rectangleF.IsEmpty)
			{
				continue;
			}
			ElementSequence2 overlapping = container.ljj(holder.nyc().Bounds2(), false);
			// The holder is removed from its own overlap list so MergeNeighbours never tries to
			// merge an element into itself.
			overlapping.akej(holder);
			RemovePlaceholders(overlapping);
			overlapping.akej(excluded);
			bool merged = MergeNeighbours(holder, overlapping);
			if (merged)
			{
				foreach (ElementHolder child in overlapping)
				{
					// An empty PageCache gives up its flat elements directly. Only when nothing
					// was absorbed are the child's and the holder's elements themselves collected.
					if (!AbsorbEmptyCache(child, collected))
					{
						if (child.nyc() is ElementContainer)
						{
							ElementContainer childContainer = (ElementContainer)child.nyc();
							childContainer.__n0b918943df0962bc7a1824c0();
						}
						if (!(child.nyc() is MarkerElement))
						{
							collected.Add(child.nyc());
						}
						if (holder.nyc() is ElementContainer)
						{
							ElementContainer holderContainer = (ElementContainer)holder.nyc();
							holderContainer.__n0b918943df0962bc7a1824c0();
						}
						if (!(holder.nyc() is MarkerElement))
						{
							collected.Add(holder.nyc());
						}
					}
					// nxy is called on both child and holder whether or not AbsorbEmptyCache took
					// the child.
					child.nxy();
					holder.nxy();
				}
			}
			result |= merged;
		}
		container.ljb((ElementContainer)collected);
		container.__n0b918943df0962bc7a1824c0();
		return result;
	}

	private static bool AbsorbEmptyCache(ElementHolder holder, ContentStream2 collected)
	{
		bool result = false;
		PageCache cache = holder.nyc() as PageCache;
		// Only a PageCache with ChildCount() of 0 qualifies. The result is true only if
		// FlatElements yields at least one item, so a cache with no flat elements returns false
		// and is treated like any other child.
		if (cache != null && cache.ChildCount() == 0)
		{
			ElementSequence2 elements = cache.FlatElements();
			foreach (ElementHolder item in elements)
			{
				result = true;
				collected.Add(item.nyc());
				item.nxy();
			}
		}
		return result;
	}

	internal static void MoveElementToList(ElementGroup source, int index, ElementGroup target)
	{
		// Only the first holder, taken with GetGroup(0) from the entry at index, is moved. Its
		// element is added to target before nxy is called on the holder.
		ElementHolder holder = source.ljb(index).GetGroup(0);
		target.Add(holder.nyc());
		holder.nxy();
	}

	private static bool TryFlowElement(ElementHolder holder, ElementContainer container, ContentStream2 collected, ElementSequence2 excluded, bool backward)
	{
		bool flag = false;
		ElementSequence2 neighbours;
		if (backward)
		{
			// Both directions use the same 0.3 and 0 arguments; only the container method differs,
			// lji for backward and lje for forward.
			neighbours = container.lji(holder, 0.3f, 0f);
		}
		else
		{
			neighbours = container.lje(holder, 0.3f, 0f);
		}
		RemovePlaceholders(neighbours);
		neighbours.akej(excluded);
		if (!IsFlowCandidate(neighbours, holder))
		{
			return flag;
		}
		ElementGroup group = holder.nyc() as ElementGroup;
		if (group == null)
		{
			throw new InvalidOperationException(Strings.GetString("LanvoDex.DocumentHasNotPage"));
		}
		ElementBase3 edge;
		if (backward)
		{
			// The anchor edge is the group's first child when flowing backward and its last child
			// when flowing forward, so new lines attach on the side they came from.
			edge = group.ljb(0).__n5feceb66ffc86f38d952786c(0);
		}
		else
		{
			edge = group.ljb(group.ljs() - 1).__n5feceb66ffc86f38d952786c(0);
		}
		ElementGroup built;
		if (!TryBuildGroup(edge, neighbours, out built, container, backward))
		{
			return flag;
		}
		group.Add(built);
		flag = true;
		// On success every neighbour still left in the sequence is moved into the collected
		// stream, not only the ones TryBuildGroup used.
		foreach (ElementHolder neighbour in neighbours)
		{
			collected.Add(neighbour.nyc());
			neighbour.nxy();
		}
		return flag;
	}

	private static void RemovePlaceholders(ElementSequence2 sequence)
	{
		// Placeholders are gathered into a separate sequence and removed afterwards with akej,
		// rather than changing sequence while the foreach walks it.
		ElementSequence2 placeholders = new ElementSequence2();
		foreach (ElementHolder holder in sequence)
		{
			if (holder.nyc() is PlaceholderElement)
			{
				placeholders.Add(holder);
			}
		}
		sequence.akej(placeholders);
	}

	private static bool TryBuildGroup(ElementBase3 edge, ElementSequence2 neighbours, out ElementGroup group, ElementContainer container, bool backward)
	{
		bool found = false;
		group = null;
		ArrayList line = new ArrayList();
		line.Add(edge);
		bool proceed;
		do
		{
			ElementSequence2 nearest = SelectEdgeElements(neighbours, backward, false);
			ElementSequence2 following = SelectEdgeElements(neighbours, backward, true);
			proceed = AllOnSameLine(line, nearest);
			// & binds tighter than |, so this reads as (spacing & no grids) | closer-than-next,
			// ANDed with the same-line result. The non-short-circuit operators run every check on
			// each pass.
			proceed &= HasRegularSpacing(line, nearest) & IsRegionFreeOfGrids(edge, nearest, container) | IsCloserThanNext(nearest, following, edge);
			if (proceed)
			{
				found = true;
				if (group == null)
				{
					group = new ElementGroup();
				}
				// The accepted elements replace the whole line, so the next iteration checks
				// alignment and spacing against the most recent line, not the original edge.
				line.Clear();
				foreach (ElementHolder item in nearest)
				{
					line.Add(item.nyc());
					item.nxy();
				}
				group.ljb(line);
				PruneEmptyGroups(neighbours);
			}
			// The loop stops on the first rejected line or when neighbours.akel() reports true
			// after pruning.
			proceed &= !neighbours.akel();
		}
		while (proceed);
		// If no iteration passed, group stays null and the out value is null while found is false.
		if (group != null)
		{
			group.lje(edge);
		}
		return found;
	}

	private static bool IsCloserThanNext(ElementSequence2 nearest, ElementSequence2 following, ElementBase3 edge)
	{
		float nextGap = 0f;
		int count = 0;
		float edgeGap = 0f;
		for (int i = 0; i < nearest.aker(); i++)
		{
			for (int j = 0; j < following.aker(); j++)
			{
				count++;
				nextGap += (float)GeometryHelper.VerticalGap(nearest.akep(i).nyc(), following.akep(j).nyc());
			}
			edgeGap += (float)GeometryHelper.VerticalGap(nearest.akep(i).nyc(), edge);
		}
		edgeGap /= nearest.aker();
		// If following gives no pairs, count stays 0 and nextGap becomes 0/0, which is NaN. NaN
		// fails the > 1 test, so the method returns false.
		nextGap /= count;
		// Example: an average edge gap of 2 against a next gap of 5 returns true. A next gap of 1
		// or less always returns false.
		if (!(nextGap > 1f))
		{
			return false;
		}
		return edgeGap < nextGap;
	}

	private static bool IsRegionFreeOfGrids(ElementBase3 edge, ElementSequence2 candidates, ElementContainer container)
	{
		bool result = true;
		RectangleF area = edge.Bounds2();
		foreach (ElementHolder candidate in candidates)
		{
			// The search area is the edge's bounds widened by each candidate's lip() bounds; with
			// no candidates it is just the edge.
			area = RectangleF.Union(area, candidate.nyc().lip().Bounds2());
		}
		ElementSequence2 covered = container.ljb(area, 0.001f);
		foreach (ElementHolder item in covered)
		{
			if (!(item.nyc() is ElementContainer))
			{
				continue;
			}
			ElementContainer grid = (ElementContainer)item.nyc();
			// A taller-than-wide container blocks the flow when lju() is 2 or more; any other
			// container blocks it when ljs() is 3 or more. Non-container items never block.
			if (GeometryHelper.IsTallerThanWide(item.nyc()))
			{
				if (grid.lju() < 2)
				{
					continue;
				}
				result = false;
				break;
			}
			if (grid.ljs() < 3)
			{
				continue;
			}
			result = false;
			break;
		}
		return result;
	}

	private static bool AllOnSameLine(ArrayList line, ElementSequence2 candidates)
	{
		// The result starts false when candidates.akel() is true, and the nested loops can only
		// turn it false, never back to true.
		bool flag = !candidates.akel();
		foreach (ElementBase3 element in line)
		{
			foreach (ElementHolder candidate in candidates)
			{
				if (!GeometryHelper.IsOnSameLine(element, candidate.nyc()))
				{
					flag = false;
					break;
				}
			}
		}
		return flag;
	}

	private static bool HasRegularSpacing(ArrayList line, ElementSequence2 candidates)
	{
		bool flag = !candidates.akel() && line.Count != 0;
		if (!flag)
		{
			return flag;
		}
		ElementHolder previous = null;
		ArrayList gaps = new ArrayList();
		foreach (ElementHolder holder in candidates)
		{
			if (ElementHolder.nyc(previous, (ElementHolder)null))
			{
				double gap = GeometryHelper.HorizontalGap(holder.nyc(), previous.nyc());
				gaps.Add(gap);
			}
			previous = holder;
		}
		// A single candidate gives no gaps, so the earlier true result is returned unchanged.
		if (gaps.Count == 0)
		{
			return flag;
		}
		double num = SeriesMath.agpg(gaps);
		// A zero value from SeriesMath.agpg is accepted outright without being compared to
		// maxGapRatio.
		if (num != 0.0)
		{
			flag = num / 0.3f <= maxGapRatio;
		}
		else
		{
			flag = true;
		}
		return flag;
	}

	private static void PruneEmptyGroups(ElementSequence2 sequence)
	{
		ElementSequence2 removed = new ElementSequence2();
		foreach (ElementHolder holder in sequence)
		{
			ElementGroup group = holder.nyc() as ElementGroup;
			if (group == null)
			{
				continue;
			}
			// __n0b918943df0962bc7a1824c0 runs on each group before ljo() is checked. The groups
			// that pass are removed in one step afterwards rather than during the walk.
			group.__n0b918943df0962bc7a1824c0();
			if (!group.ljo())
			{
				continue;
			}
			holder.nxy();
			removed.Add(holder);
		}
		sequence.akej(removed);
	}

	private static ElementSequence2 SelectEdgeElements(ElementSequence2 sequence, bool backward, bool second)
	{
		ElementSequence2 result = new ElementSequence2();
		foreach (ElementHolder holder in sequence)
		{
			ElementGroup group = holder.nyc() as ElementGroup;
			if (group != null)
			{
				// A group whose lju() is 0 has nxy called on it and contributes nothing.
				if (group.lju() == 0)
				{
					holder.nxy();
					continue;
				}
				if (!second)
				{
					if (!backward)
					{
						result.Add(group.ljb(0).GetGroup(0));
					}
					else
					{
						result.Add(group.ljb(group.ljs() - 1).GetGroup(0));
					}
				}
				else if (!backward)
				{
					// Example: with ljs() of 4, the second element is taken from index 1 going
					// forward and index 2 going backward. A group with a single entry yields
					// nothing when second is true.
					if (group.ljs() > 1)
					{
						result.Add(group.ljb(1).GetGroup(0));
					}
				}
				else if (group.ljs() - 2 >= 0)
				{
					result.Add(group.ljb(group.ljs() - 2).GetGroup(0));
				}
			}
			// A BlockElement holder is added as-is, whether second is true or false.
			BlockElement block = holder.nyc() as BlockElement;
			if (block != null)
			{
				result.Add(holder);
			}
		}
		return result;
	}

	private static bool IsFlowCandidate(ElementSequence2 neighbours, ElementHolder holder)
	{
		bool result = true;
		// The combined bounds of the neighbours are read before any checks, because the
		// containment test at the end uses them.
		RectangleF rectangleF = neighbours.aken();
		foreach (ElementHolder neighbour in neighbours)
		{
			if (GeometryHelper.IsTallerThanWide(neighbour.nyc()) || GeometryHelper.AspectRatio(neighbour.nyc()) > 1f)
			{
				result = false;
				break;
			}
		}
		if (!result)
		{
			return false;
		}
		if (!(holder.nyc() is ElementGroup))
		{
			return false;
		}
		// Containment is tried both ways, so a group passes whether it lies inside the neighbours'
		// span or spans them.
		if (GeometryHelper.IsMostlyHorizontallyContained(holder.nyc().Bounds2(), rectangleF))
		{
			return true;
		}
		return GeometryHelper.IsMostlyHorizontallyContained(rectangleF, holder.nyc().Bounds2());
	}

	private static bool MergeNeighbours(ElementHolder holder, ElementSequence2 neighbours)
	{
		bool result = false;
		foreach (ElementHolder neighbour in neighbours)
		{
			if (!neighbour.nyc().__n4523540f1504cd17100c4835())
			{
				continue;
			}
			if (GeometryHelper.IsAdjacentInLine(neighbour.nyc(), holder.nyc()) || GeometryHelper.IsAdjacentInLine(holder.nyc(), neighbour.nyc()))
			{
				MergeInto(neighbour, holder);
				result = true;
				continue;
			}
			RectangleF overlap = RectangleF.Intersect(holder.nyc().Bounds2(), neighbour.nyc().Bounds2());
			if (overlap.IsEmpty)
			{
				continue;
			}
			if (!(neighbour.nyc() is ElementContainer))
			{
				continue;
			}
			ElementContainer container = (ElementContainer)neighbour.nyc();
			ElementSequence2 inner = container.ljh(overlap);
			// When the bounds only overlap, the method recurses into the container's elements
			// within the overlap. On a merge it calls __n0b918943df0962bc7a1824c0 and sets the
			// container back on the neighbour.
			result = MergeNeighbours(holder, inner);
			if (result)
			{
				container.__n0b918943df0962bc7a1824c0();
				neighbour.nyc((ElementBase3)container);
			}
		}
		return result;
	}

	private static void MergeInto(ElementHolder source, ElementHolder target)
	{
		ElementBase3 targetElement = target.nyc();
		ElementBase3 sourceElement = source.nyc();
		// When the target's __n670671cd97404156226e5079 is true, a group target absorbs the source
		// and a PageCache target is wrapped with it in a new group. Any other type throws with the
		// target's ToString in the message.
		if (targetElement.__n670671cd97404156226e5079())
		{
			ElementGroup group = targetElement as ElementGroup;
			if (group != null)
			{
				source.nxy();
				group.Add(sourceElement);
				target.nyc((ElementBase3)group);
				return;
			}
			if (!(targetElement is PageCache))
			{
				throw new ArgumentException(Strings.GetString("LanvoDex.CanNotMergeItem") + targetElement.ToString());
			}
			ElementGroup wrapper = new ElementGroup();
			wrapper.Add(targetElement);
			source.nxy();
			wrapper.Add(sourceElement);
			target.nyc((ElementBase3)wrapper);
			return;
		}
		// When that check is false, only a TextElement target is merged, into a new group holding
		// both. Any other target leaves both holders untouched.
		if (targetElement is TextElement)
		{
			ElementGroup textGroup = new ElementGroup();
			textGroup.Add(targetElement);
			textGroup.Add(sourceElement);
			source.nxy();
			target.nyc((ElementBase3)textGroup);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static int ElementLimit()
	{
		return elementLimit;
	}

	static PageElementFlowHelper()
	{
		maxGapRatio = 2.5f;
		elementLimit = 5;
	}
}
