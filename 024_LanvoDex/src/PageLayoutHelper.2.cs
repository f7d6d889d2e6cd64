/*
 * Rearranges a tree of page elements by repeatedly merging children of an ElementGroup into rows,
 * columns and larger groups, based on geometric neighbor queries. ArrangeElements and GroupByTop
 * first recurse into nested groups, so inner groups are settled before their parent is examined.
 * Each level then runs its merge passes in a loop until no pass reports a change, calling
 * group.__n71ee45a3c0db9a9865f7313d() after every round that changed something. A single pass of
 * MergeVerticalNeighbors and then MergeHorizontalGroups follows the loop. A processed collection
 * is threaded through the passes, and any fragment it contains is skipped.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageLayoutHelper
{
	/// <summary>
	/// Passed as the first tolerance to group.kvs in MergeStyledRuns; AbsorbIntoRows passes a
	/// literal 0.5f instead.
	/// </summary>
	private static readonly float NeighborTolerance = 0.25f;

	/// <summary>
	/// Each call starts with a fresh, empty processed collection. Nested levels reached through
	/// ArrangeElementsInto come back here, so they never share the caller's collection.
	/// </summary>
	internal static void ArrangeElements(ElementGroup group)
	{
		ElementCollection processed = new ElementCollection();
		PageLayoutHelper.ArrangeElementsInto(group, processed);
	}

	/// <summary>
	/// Children are handled before the parent: nested ElementGroups are arranged first, so the
	/// parent's passes compare groups that are already final. Fragments whose element fails
	/// __nf5ca38f748a1d6eaf726b8a4() are not descended into. If the group itself fails that check,
	/// nothing at this level is optimized.
	/// </summary>
	internal static void ArrangeElementsInto(ElementGroup group, ElementCollection processed)
	{
		foreach (Fragment fragment in group)
		{
			if (processed.ajsd(fragment))
			{
				continue;
			}
			if (!fragment.nkl().__nf5ca38f748a1d6eaf726b8a4())
			{
				continue;
			}
			if (fragment.nkl() is ElementGroup)
			{
				PageLayoutHelper.ArrangeElements((ElementGroup)fragment.nkl());
			}
		}
		if (!group.__nf5ca38f748a1d6eaf726b8a4())
		{
			return;
		}
		PageLayoutHelper.OptimizeGroup(group, processed);
	}

	/// <summary>
	/// Uses the same bottom-up recursion as ArrangeElementsInto, but the repeated pass is only
	/// MergeStyledRuns with the height-ratio check enabled. The two final merges still run once
	/// afterwards.
	/// </summary>
	internal static void GroupByTop(ElementGroup group)
	{
		ElementCollection processed = new ElementCollection();
		foreach (Fragment fragment in group)
		{
			if (processed.ajsd(fragment))
			{
				continue;
			}
			if (!fragment.nkl().__nf5ca38f748a1d6eaf726b8a4())
			{
				continue;
			}
			if (fragment.nkl() is ElementGroup)
			{
				PageLayoutHelper.GroupByTop((ElementGroup)fragment.nkl());
			}
		}
		if (!group.__nf5ca38f748a1d6eaf726b8a4())
		{
			return;
		}
		bool changed;
		do
		{
			changed = false;
			changed |= PageLayoutHelper.MergeStyledRuns(group, processed, true);
			if (changed)
			{
				group.__n71ee45a3c0db9a9865f7313d();
			}
		}
		while (changed);
		PageLayoutHelper.MergeVerticalNeighbors(group, processed);
		PageLayoutHelper.MergeHorizontalGroups(group, processed);
	}

	/// <summary>
	/// Walks up through kuw(). If the parent is an ElementGroup, found is set and that parent is
	/// returned; otherwise the method recurses once on the parent. The loop body always returns or
	/// breaks, so it acts as an if. The result is null when the chain ends without an ElementGroup,
	/// or when found is already true on entry.
	/// </summary>
	internal static ContainerNode FindRootContainer(ContainerNode node, ref bool found)
	{
		ContainerNode result = null;
		while (node.kuw() != null && !found)
		{
			if (node.kuw() is ElementGroup)
			{
				found = true;
				result = node.kuw();
				return result;
			}
			result = PageLayoutHelper.FindRootContainer(node.kuw(), ref found);
			break;
		}
		return result;
	}

	/// <summary>
	/// Builds a RowLayout that mirrors the group's nesting: each nested ElementGroup becomes a
	/// recursively built RowLayout and any other element is added directly. The group itself is not
	/// modified.
	/// </summary>
	internal static RowLayout CollectNestedGroups(ElementGroup group)
	{
		RowLayout row = new RowLayout();
		foreach (Fragment fragment in group)
		{
			if (fragment.nkl() is ElementGroup)
			{
				ElementGroup inner = (ElementGroup)fragment.nkl();
				RowLayout nested = PageLayoutHelper.CollectNestedGroups(inner);
				row.Add(nested);
			}
			else
			{
				row.Add(fragment.nkl());
			}
		}
		return row;
	}

	/// <summary>
	/// Passes run in this fixed order, so each one sees what the earlier passes did in the same
	/// round. Because changed is OR-ed, a change from any single pass forces another full round.
	/// </summary>
	private static void OptimizeGroup(ElementGroup group, ElementCollection processed)
	{
		bool changed;
		do
		{
			changed = false;
			changed |= PageLayoutHelper.ConvertGroupsToRows(group, processed);
			changed |= PageLayoutHelper.MergeStyledRuns(group, processed, false);
			changed |= PageLayoutHelper.UnwrapSingleChildGroups(group, processed);
			changed |= PageLayoutHelper.MergeAdjacentGroups(group, processed);
			changed |= PageLayoutHelper.MergeNeighbors(group, processed);
			changed |= PageLayoutHelper.AbsorbIntoRows(group, processed);
			if (changed)
			{
				group.__n71ee45a3c0db9a9865f7313d();
			}
		}
		while (changed);
		PageLayoutHelper.MergeVerticalNeighbors(group, processed);
		PageLayoutHelper.MergeHorizontalGroups(group, processed);
	}

	/// <summary>
	/// A ContentBlock merges with its only kvs neighbor under the 0.25 tolerance. That neighbor
	/// must not be a group or a StyledRun, and must pass __nf5ca38f748a1d6eaf726b8a4(). Returns
	/// true if at least one merge happened.
	/// </summary>
	private static bool MergeStyledRuns(ElementGroup group, ElementCollection processed, bool checkHeights)
	{
		bool merged = false;
		foreach (Fragment fragment in group)
		{
			if (processed.ajsd(fragment))
			{
				continue;
			}
			if (fragment.nkl() is ElementGroup)
			{
				continue;
			}
			if (!fragment.nkl().__nf5ca38f748a1d6eaf726b8a4())
			{
				continue;
			}
			ContentBlock block = fragment.nkl() as ContentBlock;
			if (block == null)
			{
				continue;
			}
			ElementCollection neighbors = group.kvs(fragment, PageLayoutHelper.NeighborTolerance, 0f);
			if (neighbors.ajsl() != 1)
			{
				continue;
			}
			if (neighbors.ajsc(0).nkl() is ElementGroup)
			{
				continue;
			}
			if (neighbors.ajsc(0).nkl() is StyledRun)
			{
				continue;
			}
			if (!neighbors.ajsc(0).nkl().__nf5ca38f748a1d6eaf726b8a4())
			{
				continue;
			}
			// Queries every element inside the union rectangle of the pair; more than two hits
			// means something else lies between them, so the pair is skipped.
			ElementCollection region = group.kvl(RectangleF.Union(block.__n7902699be42c8a8e46fbbb45(), neighbors.ajsc(0).nkl().__n7902699be42c8a8e46fbbb45()));
			if (region.ajsl() > 2)
			{
				continue;
			}
			float maxHeight = Math.Max(region.ajsc(0).nkl().__n7902699be42c8a8e46fbbb45().Height, region.ajsc(1).nkl().__n7902699be42c8a8e46fbbb45().Height);
			float minHeight = Math.Min(region.ajsc(0).nkl().__n7902699be42c8a8e46fbbb45().Height, region.ajsc(1).nkl().__n7902699be42c8a8e46fbbb45().Height);
			// Example: heights 10 and 20 give a ratio of 2.0 and merge, while 10 and 30 give 3.0
			// and are skipped. Written as a negation, this also skips a NaN ratio from two zero
			// heights and an infinite ratio from one zero height.
			if (checkHeights && !(maxHeight / minHeight < 2.5))
			{
				continue;
			}
			// A StyledRun is first wrapped in a new RowLayout that takes its place in the
			// fragment, so the neighbor is added to that row rather than into the run itself.
			if (block is StyledRun)
			{
				block = PageLayoutHelper.EnsureRowLayout(block, fragment, group);
			}
			merged = true;
			block.Add(neighbors.ajsc(0).nkl());
			// The neighbor's fragment gets nkh() only after its element has been added to the
			// block.
			neighbors.ajsc(0).nkh();
		}
		return merged;
	}

	/// <summary>
	/// The row's kux is set to the group before the block is added and before nkm swaps the row
	/// into the fragment. The final cast requires fragment.nkl() to yield a ContentBlock after that
	/// swap.
	/// </summary>
	private static ContentBlock EnsureRowLayout(ContentBlock block, Fragment fragment, ElementGroup group)
	{
		ContainerNode content = block;
		RowLayout row = new RowLayout();
		row.kux(group);
		row.Add(content);
		fragment.nkm(row);
		block = (ContentBlock)fragment.nkl();
		return block;
	}

	private static bool MergeAdjacentGroups(ElementGroup group, ElementCollection processed)
	{
		// Called before sorting so the sort and the neighbor queries below work on the group's
		// current state.
		group.__n71ee45a3c0db9a9865f7313d();
		bool merged = false;
		// Groups where kwt() is true are scanned by Right edge; all others by Left edge.
		PageElementSortDimensionEnum dimension = group.kwt() ? PageElementSortDimensionEnum.Right : PageElementSortDimensionEnum.Left;
		ElementCollection sorted = group.kvi(dimension, false);
		foreach (Fragment fragment in sorted)
		{
			if (!fragment.nkl().__nf5ca38f748a1d6eaf726b8a4())
			{
				continue;
			}
			if (processed.ajsd(fragment))
			{
				continue;
			}
			ElementCollection neighbors;
			if (group.kwt())
			{
				// Here the two neighbor lookups use the group's full width as tolerance and are
				// combined with ajsd; the other branch uses the group's height instead.
				neighbors = group.kvl(fragment, group.__n7902699be42c8a8e46fbbb45().Width, 0f);
				neighbors.ajsd(group.kvt(fragment, group.__n7902699be42c8a8e46fbbb45().Width, 0f));
			}
			else
			{
				neighbors = group.kvi(fragment, 0f, group.__n7902699be42c8a8e46fbbb45().Height);
				neighbors.ajsd(group.kvs(fragment, 0f, group.__n7902699be42c8a8e46fbbb45().Height));
			}
			neighbors.ajsc(processed);
			foreach (Fragment neighbor in neighbors)
			{
				if (!neighbor.nkl().__nf5ca38f748a1d6eaf726b8a4())
				{
					continue;
				}
				// The first neighbor that merges ends the scan for this fragment; later neighbors
				// wait for the next round of OptimizeGroup.
				if (PageLayoutHelper.TryMergeInto(neighbor, fragment, group.kwt()))
				{
					merged = true;
					break;
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// Only a target holding an ElementGroup can absorb anything. The geometry test is anrp when
	/// vertical and anrt otherwise, always with the target first. On success the source element is
	/// added to the target group and the source fragment gets nkh().
	/// </summary>
	private static bool TryMergeInto(Fragment source, Fragment target, bool vertical)
	{
		bool merged = false;
		if (!(target.nkl() is ElementGroup))
		{
			return merged;
		}
		bool canMerge;
		if (vertical)
		{
			canMerge = GeometryUtil.anrp(target.nkl(), source.nkl());
		}
		else
		{
			canMerge = GeometryUtil.anrt(target.nkl(), source.nkl());
		}
		if (!canMerge)
		{
			return merged;
		}
		((ElementGroup)target.nkl()).Add(source.nkl());
		source.nkh();
		merged = true;
		return merged;
	}

	/// <summary>
	/// Takes fragments in Top order. Any RowLayout found by kvl, using zero tolerance and the group
	/// width, is added into a fragment's ElementGroup when that group's kwt() is true. No geometry
	/// test beyond the neighbor query is applied.
	/// </summary>
	private static void MergeVerticalNeighbors(ElementGroup group, ElementCollection processed)
	{
		ElementCollection sorted = group.kvi(PageElementSortDimensionEnum.Top, false);
		foreach (Fragment fragment in sorted)
		{
			if (processed.ajsd(fragment))
			{
				continue;
			}
			if (!fragment.nkl().__nf5ca38f748a1d6eaf726b8a4())
			{
				continue;
			}
			ElementCollection neighbors = group.kvl(fragment, 0f, group.__n7902699be42c8a8e46fbbb45().Width);
			neighbors.ajsc(processed);
			foreach (Fragment neighbor in neighbors)
			{
				if (!neighbor.nkl().__nf5ca38f748a1d6eaf726b8a4())
				{
					continue;
				}
				if (!(fragment.nkl() is ElementGroup))
				{
					continue;
				}
				if (!(neighbor.nkl() is RowLayout))
				{
					continue;
				}
				ElementGroup target = (ElementGroup)fragment.nkl();
				if (!target.kwt())
				{
					continue;
				}
				target.Add(neighbor.nkl());
				neighbor.nkh();
			}
		}
	}

	/// <summary>
	/// Takes fragments in Left order. When both a fragment and a kvt neighbor hold ElementGroups
	/// whose kwt() is true, every child of the neighbor group is moved into the fragment's group,
	/// and then the neighbor fragment gets nkh().
	/// </summary>
	private static void MergeHorizontalGroups(ElementGroup group, ElementCollection processed)
	{
		ElementCollection sorted = group.kvi(PageElementSortDimensionEnum.Left, false);
		foreach (Fragment fragment in sorted)
		{
			if (processed.ajsd(fragment))
			{
				continue;
			}
			if (!fragment.nkl().__nf5ca38f748a1d6eaf726b8a4())
			{
				continue;
			}
			ElementCollection neighbors = group.kvt(fragment, 0f, group.__n7902699be42c8a8e46fbbb45().Width);
			neighbors.ajsc(processed);
			foreach (Fragment neighbor in neighbors)
			{
				if (!neighbor.nkl().__nf5ca38f748a1d6eaf726b8a4())
				{
					continue;
				}
				if (!(fragment.nkl() is ElementGroup))
				{
					continue;
				}
				if (!(neighbor.nkl() is ElementGroup))
				{
					continue;
				}
				ElementGroup target = (ElementGroup)fragment.nkl();
				ElementGroup source = (ElementGroup)neighbor.nkl();
				if (!target.kwt())
				{
					continue;
				}
				if (!source.kwt())
				{
					continue;
				}
				foreach (Fragment child in source)
				{
					target.Add(child.nkl());
					child.nkh();
				}
				neighbor.nkh();
			}
		}
	}

	/// <summary>
	/// Pairs of groups go to TryMergeGroups. Pairs of non-groups are joined into a row only when
	/// the container's kwt() is false and either anro or CanJoinRow holds. Mixed pairs are never
	/// merged here.
	/// </summary>
	private static bool MergeNeighbors(ElementGroup group, ElementCollection processed)
	{
		bool merged = false;
		PageElementSortDimensionEnum dimension = group.kwt() ? PageElementSortDimensionEnum.Right : PageElementSortDimensionEnum.Left;
		ElementCollection sorted = group.kvi(dimension, false);
		foreach (Fragment fragment in sorted)
		{
			if (processed.ajsd(fragment))
			{
				continue;
			}
			if (!fragment.nkl().__nf5ca38f748a1d6eaf726b8a4())
			{
				continue;
			}
			ElementCollection neighbors;
			if (group.kwt())
			{
				neighbors = group.kvt(fragment, 0f, group.__n7902699be42c8a8e46fbbb45().Width);
			}
			else
			{
				neighbors = group.kvs(fragment, group.__n7902699be42c8a8e46fbbb45().Height, 0f);
			}
			neighbors.ajsc(processed);
			foreach (Fragment neighbor in neighbors)
			{
				if (!neighbor.nkl().__nf5ca38f748a1d6eaf726b8a4())
				{
					continue;
				}
				bool canJoin = false;
				if (fragment.nkl() is ElementGroup && neighbor.nkl() is ElementGroup)
				{
					// TryMergeGroups adds to merged, so a failed attempt after a successful one
					// still reports the change for this pass.
					merged |= PageLayoutHelper.TryMergeGroups(fragment, neighbor, group);
				}
				else if (!(fragment.nkl() is ElementGroup) && !(neighbor.nkl() is ElementGroup) && !group.kwt())
				{
					canJoin = GeometryUtil.anro(fragment.nkl(), neighbor.nkl()) || PageLayoutHelper.CanJoinRow(fragment.nkl(), neighbor.nkl());
				}
				if (canJoin)
				{
					// MergeIntoRow also adds to merged.
					merged |= PageLayoutHelper.MergeIntoRow(fragment, neighbor);
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// For each ElementGroup child, a row qualifies only if kvs with 0.5 returns exactly one
	/// neighbor and that neighbor is a RowLayout. The group child that gets the row's items is the
	/// first one passing anrp; if that child is not a ContentBlock, the fragment is skipped.
	/// </summary>
	private static bool AbsorbIntoRows(ElementGroup group, ElementCollection processed)
	{
		bool absorbed = false;
		foreach (Fragment fragment in group)
		{
			if (processed.ajsd(fragment))
			{
				continue;
			}
			if (!(fragment.nkl() is ElementGroup))
			{
				continue;
			}
			ContentBlock target = null;
			ElementCollection neighbors = group.kvs(fragment, 0.5f, 0f);
			if (neighbors.ajsl() == 1 && neighbors.ajsc(0).nkl() is RowLayout)
			{
				foreach (Fragment child in (ElementGroup)fragment.nkl())
				{
					if (GeometryUtil.anrp(child.nkl(), neighbors.ajsc(0).nkl()))
					{
						target = child.nkl() as ContentBlock;
						break;
					}
				}
			}
			if (target == null)
			{
				continue;
			}
			foreach (Fragment item in (RowLayout)neighbors.ajsc(0).nkl())
			{
				// Only the row items that pass anri against the chosen block move into it; the
				// rest stay in the row.
				if (GeometryUtil.anri(item.nkl(), target))
				{
					target.Add(item.nkl());
					item.nkh();
					absorbed = true;
				}
			}
		}
		return absorbed;
	}

	/// <summary>
	/// Pairs children by position after sorting both groups by Left and stops at the first pair
	/// failing anrx. Second is indexed by position, so it needs at least as many children as first;
	/// TryMergeGroups checks equal kwb() before calling.
	/// </summary>
	private static bool HaveMatchingChildren(ElementGroup first, ElementGroup second)
	{
		bool matching = true;
		ElementCollection firstSorted = first.kvi(PageElementSortDimensionEnum.Left, false);
		ElementCollection secondSorted = second.kvi(PageElementSortDimensionEnum.Left, false);
		int index = 0;
		foreach (Fragment fragment in firstSorted)
		{
			if (!GeometryUtil.anrx(fragment.nkl(), secondSorted.ajsc(index++).nkl()))
			{
				matching = false;
				break;
			}
		}
		return matching;
	}

	/// <summary>
	/// Both groups must have kwt() true, the same kwb(), and position-matched children. The i-th
	/// Left-sorted child of each group goes into column i; for example, two groups of three
	/// children give three columns of two elements each.
	/// </summary>
	private static bool TryMergeGroups(Fragment fragment, Fragment neighbor, ElementGroup container)
	{
		bool merged = false;
		ElementGroup first = (ElementGroup)fragment.nkl();
		ElementGroup second = (ElementGroup)neighbor.nkl();
		if (!first.kwt() || !second.kwt())
		{
			return merged;
		}
		if (first.kwb() != second.kwb())
		{
			return merged;
		}
		if (!PageLayoutHelper.HaveMatchingChildren(first, second))
		{
			return merged;
		}
		ElementGroup combined = new ElementGroup(true);
		ArrayList columns = new ArrayList();
		for (int i = 0; i < first.kwb(); i++)
		{
			ElementGroup column = new ElementGroup(false);
			columns.Add(column);
		}
		PageLayoutHelper.DistributeChildren(first, columns);
		PageLayoutHelper.DistributeChildren(second, columns);
		foreach (ElementGroup column in columns)
		{
			combined.Add(column);
		}
		// The merge is abandoned if the combined group's children conflict or its rectangle covers
		// any element besides the two source fragments.
		bool blocked = PageLayoutHelper.HasConflictingChildren(combined) || PageLayoutHelper.RegionHasOtherElements(combined, container, fragment, neighbor);
		if (blocked)
		{
			return merged;
		}
		// The neighbor fragment gets nkh() and the combined group replaces the first fragment's
		// element.
		neighbor.nkh();
		fragment.nkm(combined);
		merged = true;
		return merged;
	}

	private static void DistributeChildren(ElementGroup group, ArrayList columns)
	{
		// Starts at -1 because it is incremented before use, so the first child lands in column 0.
		// There must be at least as many columns as children.
		int index = -1;
		ElementCollection sorted = group.kvi(PageElementSortDimensionEnum.Left, false);
		foreach (Fragment fragment in sorted)
		{
			index++;
			ElementGroup column = (ElementGroup)columns[index];
			column.Add(fragment.nkl());
		}
	}

	/// <summary>
	/// The first Left-sorted child is kept as the reference. Each later child is tested against it
	/// with anrm, and any hit returns true.
	/// </summary>
	private static bool HasConflictingChildren(ElementGroup group)
	{
		bool result = false;
		ElementCollection sorted = group.kvi(PageElementSortDimensionEnum.Left, false);
		Fragment first = null;
		foreach (Fragment fragment in sorted)
		{
			if (Fragment.nki(first, (Fragment)null))
			{
				first = fragment;
				continue;
			}
			if (GeometryUtil.anrm(first.nkl(), fragment.nkl()))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Queries the container with the combined group's rectangle, applies ajsh to both source
	/// fragments, and returns the negation of ajsf on what remains.
	/// </summary>
	private static bool RegionHasOtherElements(ElementGroup group, ElementGroup container, Fragment first, Fragment second)
	{
		ElementCollection found = container.kvl(group.__n7902699be42c8a8e46fbbb45());
		found.ajsh(first);
		found.ajsh(second);
		return !found.ajsf();
	}

	/// <summary>
	/// Reuses the fragment's RowLayout if it already holds one. Otherwise a new row is built: the
	/// element's parent is read first, and the row gets it through kux only after the row replaces
	/// the element in the fragment. Returns true if either Add succeeded.
	/// </summary>
	private static bool MergeIntoRow(Fragment fragment, Fragment neighbor)
	{
		bool merged = false;
		RowLayout row;
		if (fragment.nkl() is RowLayout)
		{
			row = (RowLayout)fragment.nkl();
		}
		else
		{
			row = new RowLayout();
			ContainerNode parent = fragment.nkl().kuw();
			if (row.Add(fragment.nkl()))
			{
				fragment.nkm(row);
				row.kux(parent);
				merged = true;
			}
		}
		if (row.Add(neighbor.nkl()))
		{
			neighbor.nkh();
			merged = true;
		}
		return merged;
	}

	/// <summary>
	/// Only a RowLayout second argument can qualify. After a RowLayout, the row's average spacing
	/// must be nonzero and at least anrf(first, second). After a StyledRun, the spacing must reach
	/// anrf and anry must hold, with zero allowed. Example: spacing 4 and anrf 3 pass.
	/// </summary>
	private static bool CanJoinRow(ContainerNode first, ContainerNode second)
	{
		bool canJoin = false;
		if (first is RowLayout)
		{
			RowLayout row = second as RowLayout;
			if (row != null)
			{
				float spacing = row.AverageSpacing();
				canJoin = spacing != 0f && spacing >= GeometryUtil.anrf(first, second);
			}
		}
		else if (first is StyledRun)
		{
			RowLayout row = second as RowLayout;
			if (row != null)
			{
				float spacing = row.AverageSpacing();
				canJoin = spacing >= GeometryUtil.anrf(first, second) && GeometryUtil.anry(first, second);
			}
		}
		// The non-short-circuit & evaluates the __n535fa30d7e25dd8a49f15367() comparison even when
		// canJoin is already false; both must agree.
		return canJoin & second.__n535fa30d7e25dd8a49f15367() == first.__n535fa30d7e25dd8a49f15367();
	}

	/// <summary>
	/// An ElementGroup child whose kwb() is 1 is replaced in its fragment by
	/// inner.kvi(0).__n5feceb66ffc86f38d952786c(0), which then gets kux(group).
	/// </summary>
	private static bool UnwrapSingleChildGroups(ElementGroup group, ElementCollection processed)
	{
		bool result = false;
		foreach (Fragment fragment in group)
		{
			if (processed.ajsd(fragment))
			{
				continue;
			}
			if (!(fragment.nkl() is ElementGroup))
			{
				continue;
			}
			ElementGroup inner = (ElementGroup)fragment.nkl();
			if (inner.kwb() != 1)
			{
				continue;
			}
			fragment.nkm(inner.kvi(0).__n5feceb66ffc86f38d952786c(0));
			fragment.nkl().kux(group);
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Splits children into runs and others. A run is a StyledRun or a single-element RowLayout
	/// holding a StyledRun. Each run joins the first line whose lead element passes anrc on the Y
	/// coordinate of __nd4735e3a265e16eee03f5971(); if none matches, it starts a new line.
	/// </summary>
	private static void SplitIntoRows(ElementGroup group)
	{
		ArrayList runs = new ArrayList();
		ArrayList others = new ArrayList();
		foreach (Fragment fragment in group)
		{
			if (fragment.nkl() is StyledRun)
			{
				runs.Add(fragment);
				continue;
			}
			RowLayout row = fragment.nkl() as RowLayout;
			if (row != null && row.kwb() == 1)
			{
				bool containsRun = false;
				foreach (Fragment child in row)
				{
					if (child.nkl() is StyledRun)
					{
						runs.Add(fragment);
						containsRun = true;
						break;
					}
				}
				if (containsRun)
				{
					continue;
				}
			}
			others.Add(fragment);
		}
		ArrayList lines = new ArrayList();
		for (int index = 0; index < runs.Count; index++)
		{
			Fragment run = (Fragment)runs[index];
			if (index == 0)
			{
				ArrayList firstLine = new ArrayList();
				firstLine.Add(run);
				lines.Add(firstLine);
				continue;
			}
			bool placed = false;
			foreach (ArrayList line in lines)
			{
				ContainerNode lead = ((Fragment)line[0]).nkl();
				ContainerNode current = run.nkl();
				PointF leadLocation = lead.__nd4735e3a265e16eee03f5971();
				if (GeometryUtil.anrc(leadLocation.Y, current.__nd4735e3a265e16eee03f5971().Y))
				{
					placed = true;
					line.Add(run);
					break;
				}
			}
			if (!placed)
			{
				ArrayList newLine = new ArrayList();
				newLine.Add(run);
				lines.Add(newLine);
			}
		}
		foreach (ArrayList line in lines)
		{
			// A line with a single run is left as it is.
			if (line.Count < 2)
			{
				continue;
			}
			RowLayout row = new RowLayout();
			for (int i = 0; i < line.Count; i++)
			{
				Fragment item = (Fragment)line[i];
				if (i != 0)
				{
					// Before a later item is added, the row's union with that item is checked
					// against every other element; on overlap the current row is closed and a new
					// one begins. Example: A, B and C on one line with an element between B and C
					// give rows [A, B] and [C].
					RectangleF area = RectangleF.Union(row.__n7902699be42c8a8e46fbbb45(), item.nkl().__n7902699be42c8a8e46fbbb45());
					foreach (Fragment other in others)
					{
						if (area.IntersectsWith(other.nkl().__n7902699be42c8a8e46fbbb45()))
						{
							group.Add(row);
							row = new RowLayout();
							break;
						}
					}
				}
				row.Add(item.nkl());
				item.nkh();
			}
			// The last row is added only if it holds elements.
			if (row.kwb() > 0)
			{
				group.Add(row);
			}
		}
	}

	/// <summary>
	/// A row-like group is replaced by a RowLayout holding all its children, with kux taken from
	/// the inner group's kuw(). Any other group is split into rows in place, and that split does
	/// not count as a change.
	/// </summary>
	private static bool ConvertGroupsToRows(ElementGroup group, ElementCollection processed)
	{
		bool converted = false;
		foreach (Fragment fragment in group)
		{
			if (processed.ajsd(fragment))
			{
				continue;
			}
			if (!(fragment.nkl() is ElementGroup))
			{
				continue;
			}
			if (!fragment.nkl().__nf5ca38f748a1d6eaf726b8a4())
			{
				continue;
			}
			ElementGroup inner = (ElementGroup)fragment.nkl();
			if (!PageLayoutHelper.IsRowLike(inner))
			{
				PageLayoutHelper.SplitIntoRows(inner);
				continue;
			}
			RowLayout row = new RowLayout();
			row.kux(inner.kuw());
			foreach (Fragment child in inner)
			{
				row.Add(child.nkl());
				child.nkh();
			}
			fragment.nkm(row);
			converted = true;
		}
		return converted;
	}

	/// <summary>
	/// Returns true when each child is an ImageElement or a non-empty RowLayout containing only
	/// ImageElements; an empty group returns true.
	/// </summary>
	private static bool ContainsOnlyImages(ElementGroup group)
	{
		foreach (Fragment fragment in group)
		{
			if (fragment.nkl() is ImageElement)
			{
				continue;
			}
			RowLayout row = fragment.nkl() as RowLayout;
			if (row == null || row.kwb() <= 0)
			{
				return false;
			}
			foreach (Fragment child in row)
			{
				if (!(child.nkl() is ImageElement))
				{
					return false;
				}
			}
		}
		return true;
	}

	private static bool IsRowLike(ElementGroup group)
	{
		// The first test requires kwt(), anrc on the first child and kwu(). Any child that is a
		// RowLayout, an ElementGroup, or has anrd of 3.5 or more then clears it.
		bool rowLike = group.kwt() && GeometryUtil.anrc(group.kvi(0).__n5feceb66ffc86f38d952786c(0)) && group.kwu();
		foreach (Fragment fragment in group)
		{
			if (fragment.nkl() is RowLayout || fragment.nkl() is ElementGroup || GeometryUtil.anrd(fragment.nkl()) >= 3.5)
			{
				rowLike = false;
				break;
			}
		}
		if (rowLike)
		{
			return rowLike;
		}
		// Fallback test: at least two children, kwv() true, and not made only of images.
		if (group.kwb() < 2 || !group.kwv())
		{
			rowLike = false;
		}
		else
		{
			rowLike = !PageLayoutHelper.ContainsOnlyImages(group);
		}
		return rowLike;
	}
}
