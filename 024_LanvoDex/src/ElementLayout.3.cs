/*
 * Merges page elements into groups in two passes over a LayoutCollection. FlowPage walks cells in
 * top order and tries to extend each LayoutGroup with aligned, evenly spaced neighbouring groups
 * or text runs. ProcessWidths walks cells in width order and folds hidden elements into the
 * elements they contain or lie inside. Both passes skip cells in a caller-supplied processed set,
 * detach whatever they move, collect moved elements in a flat list, then replace the page's
 * children with that list and recompute its bounds. Each pass returns true when at least one merge
 * happened.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementLayout {
	/// <summary>
	/// Spacing limit for HasEvenSpacing: the gap deviation divided by 0.3 must not exceed this, so
	/// deviations up to about 0.75 pass.
	/// </summary>
	private static readonly float tableBorderMergeThresold = 2.5f;
	private static readonly int minCellCount = 5;

	/// <summary>
	/// Runs FlowPage with an empty processed set, so every cell is eligible.
	/// </summary>
	internal static bool FitsInto(LayoutCollection page) {
		return FlowPage(page, new ElementCollection2());
	}
	internal static bool FlowPage(LayoutCollection page, ElementCollection2 processed) {
		bool result = false;
		ElementList flowed = new ElementList();
		ElementCollection2 sorted = page.SortBy(PageElementSortDimensionEnum.Top, false);
		foreach (Cell cell in sorted) {
			if (processed.ContainsCell(cell)) {
				continue;
			}
			PointF location = cell.Element().Location();
			// The end-side attempt (adjacent cells, anchored on the group's last item) runs first.
			// The start-side attempt (neighbours, anchored on the first item) runs only if it
			// fails, because || short-circuits.
			bool grouped = TryBuildGroup(cell, page, flowed, processed, false) || TryBuildGroup(cell, page, flowed, processed, true);
			// A moved element is taken off its old cell and kept in the flowed list. Elements that
			// did not move are not added, and SetChildren below replaces the page's children with
			// this list.
			if (location != cell.Element().Location()) {
				flowed.Add(cell.Element());
				cell.Detach();
			}
			result |= grouped;
		}
		page.SetChildren(flowed);
		page.UpdateBounds();
		return result;
	}
	internal static bool FlowPageDefault(LayoutCollection page) {
		return LayoutEngine.Arrange(page, new ElementCollection2());
	}
	internal static bool CollectAll(LayoutCollection page) {
		return ProcessWidths(page, new ElementCollection2());
	}
	/// <summary>
	/// Only hidden cells that are not collections and have non-empty bounds act as hosts. Each host
	/// tries to absorb the other non-collection cells lying inside its bounds.
	/// </summary>
	internal static bool ProcessWidths(LayoutCollection page, ElementCollection2 processed) {
		bool result = false;
		ElementCollection2 sorted = page.SortBy(PageElementSortDimensionEnum.Width, true);
		ElementList flowed = new ElementList();
		foreach (Cell cell in sorted) {
			if (cell.Element() is ElementCollection) {
				continue;
			}
			if (processed.ContainsCell(cell)) {
				continue;
			}
			if (!cell.Element().IsHidden()) {
				continue;
			}
			RectangleF bounds = cell.Element().Bounds();
			if (bounds.IsEmpty) {
				continue;
			}
			ElementCollection2 contained = page.GetContained(cell.Element().Bounds(), false);
			contained.RemoveCell(cell);
			RemoveCollections(contained);
			contained.RemoveAll(processed);
			bool merged = MergeContained(cell, contained);
			if (merged) {
				foreach (Cell inner in contained) {
					// A level-0 composed inner element is flattened into its children. Otherwise
					// both the inner and the host element are refreshed and listed, leaving out
					// EmptyPageElement placeholders. Both cells are detached either way.
					if (!UnwrapComposed(inner, flowed)) {
						LayoutCollection innerCollection = inner.Element() as LayoutCollection;
						if (innerCollection != null) {
							innerCollection.UpdateBounds();
						}
						if (!(inner.Element() is EmptyPageElement)) {
							flowed.Add(inner.Element());
						}
						LayoutCollection cellCollection = cell.Element() as LayoutCollection;
						if (cellCollection != null) {
							cellCollection.UpdateBounds();
						}
						if (!(cell.Element() is EmptyPageElement)) {
							flowed.Add(cell.Element());
						}
					}
					inner.Detach();
					cell.Detach();
				}
			}
			result |= merged;
		}
		page.SetChildren(flowed);
		page.UpdateBounds();
		return result;
	}
	/// <summary>
	/// Returns true only if the element is composed, at level 0 and has at least one child; each
	/// child is moved into flowed.
	/// </summary>
	private static bool UnwrapComposed(Cell cell, ElementList flowed) {
		bool result = false;
		ComposedElement composed = cell.Element() as ComposedElement;
		if (composed == null) {
			return result;
		}
		if (composed.Level() != 0) {
			return result;
		}
		ElementCollection2 elements = composed.Elements();
		foreach (Cell item in elements) {
			result = true;
			flowed.Add(item.Element());
			item.Detach();
		}
		return result;
	}
	/// <summary>
	/// Moves the element of the first cell of the source item at index into target and detaches it
	/// from its old cell.
	/// </summary>
	internal static void MoveAt(LayoutGroup source, int index, LayoutGroup target) {
		Cell cell = source.GetItem(index).CellAt(0);
		target.Add(cell.Element());
		cell.Detach();
	}
	/// <summary>
	/// Candidates within 0.3 come from GetNeighbors when fromStart and from GetAdjacent otherwise.
	/// On success the new subgroup is appended to the cell's group, and the leftover candidate
	/// elements move to flowed.
	/// </summary>
	private static bool TryBuildGroup(Cell cell, LayoutCollection page, ElementList flowed, ElementCollection2 processed, bool fromStart) {
		bool result = false;
		ElementCollection2 candidates;
		if (fromStart) {
			candidates = page.GetNeighbors(cell, 0.3f, 0f);
		}
		else {
			candidates = page.GetAdjacent(cell, 0.3f, 0f);
		}
		RemoveCollections(candidates);
		candidates.RemoveAll(processed);
		if (!CanJoin(candidates, cell)) {
			return result;
		}
		LayoutGroup group = cell.Element() as LayoutGroup;
		// CanJoin already returns false for elements that are not groups, so a cell reaching this
		// point holds a LayoutGroup.
		if (group == null) {
			throw new InvalidOperationException("");
		}
		Block anchor;
		if (fromStart) {
			anchor = group.GetItem(0).BlockAt(0);
		}
		else {
			anchor = group.GetItem(group.ChildCount() - 1).BlockAt(0);
		}
		LayoutGroup added;
		if (!CollectGroup(anchor, candidates, out added, page, fromStart)) {
			return result;
		}
		group.Add(added);
		result = true;
		foreach (Cell item in candidates) {
			flowed.Add(item.Element());
			item.Detach();
		}
		return result;
	}
	private static void RemoveCollections(ElementCollection2 cells) {
		ElementCollection2 removed = new ElementCollection2();
		foreach (Cell item in cells) {
			if (item.Element() is ElementCollection) {
				removed.Add(item);
			}
		}
		cells.RemoveAll(removed);
	}
	/// <summary>
	/// Each round compares the current blocks (first the anchor, later the layer just absorbed)
	/// with the boundary items picked from the candidates. A round succeeds if all are aligned and
	/// either the spacing is even with no crowded collection in the region, or the picked items sit
	/// closer to the anchor than to the next items inward.
	/// </summary>
	private static bool CollectGroup(Block anchor, ElementCollection2 cells, out LayoutGroup group, LayoutCollection page, bool fromStart) {
		bool result = false;
		group = null;
		ArrayList blocks = new ArrayList();
		blocks.Add(anchor);
		bool merged;
		do {
			ElementCollection2 inner = PickCells(cells, fromStart, false);
			ElementCollection2 outer = PickCells(cells, fromStart, true);
			merged = AllAligned(blocks, inner);
			// This binds as merged & ((even & free) | closer), and the non-short-circuit & and |
			// evaluate all four checks every round.
			merged &= HasEvenSpacing(blocks, inner) & IsRegionFree(anchor, inner, page) | IsCloserToAnchor(inner, outer, anchor);
			if (merged) {
				result = true;
				if (group == null) {
					group = new LayoutGroup();
				}
				// The absorbed items become the comparison set for the next round. Emptied
				// candidate groups are dropped, so the loop ends when no candidates are left.
				blocks.Clear();
				foreach (Cell item in inner) {
					blocks.Add(item.Element());
					item.Detach();
				}
				group.AddRange(blocks);
				RemoveEmptyGroups(cells);
			}
			merged &= !cells.IsEmpty();
		} while (merged);
		if (group != null) {
			// The anchor joins the new group only when at least one round succeeded.
			group.Insert(anchor);
		}
		return result;
	}
	/// <summary>
	/// Compares the mean inner-to-anchor distance with the mean over every inner/outer pair; for
	/// example, 2 inner and 3 outer items give 6 pairs. The pair mean must also exceed 1. With no
	/// inner or no outer items, the float division yields NaN, the &gt; 1 test fails and false is
	/// returned instead of an exception.
	/// </summary>
	private static bool IsCloserToAnchor(ElementCollection2 inner, ElementCollection2 outer, Block anchor) {
		float outerSum = 0f;
		int pairCount = 0;
		float anchorSum = 0f;
		for (int i = 0; i < inner.ItemCount(); i++) {
			for (int j = 0; j < outer.ItemCount(); j++) {
				pairCount++;
				outerSum += (float)ElementComparer.Distance(inner.GetAt(i).Element(), outer.GetAt(j).Element());
			}
			anchorSum += (float)ElementComparer.Distance(inner.GetAt(i).Element(), anchor);
		}
		anchorSum /= inner.ItemCount();
		outerSum /= pairCount;
		if (!(outerSum > 1f)) {
			return false;
		}
		return anchorSum < outerSum;
	}
	/// <summary>
	/// The region is the anchor's bounds united with each candidate's container bounds. It is
	/// blocked by any collection found there that is a column layout with two or more leaves, or
	/// otherwise has three or more children. Elements that are not collections never block it.
	/// </summary>
	private static bool IsRegionFree(Block anchor, ElementCollection2 cells, LayoutCollection page) {
		bool result = true;
		RectangleF region = anchor.Bounds();
		foreach (Cell item in cells) {
			region = RectangleF.Union(region, item.Element().Container().Bounds());
		}
		ElementCollection2 found = page.FindInRegion(region, 0.001f);
		foreach (Cell item in found) {
			LayoutCollection collection = item.Element() as LayoutCollection;
			if (collection == null) {
				continue;
			}
			if (ElementComparer.IsColumnLayout(item.Element())) {
				if (collection.LeafCount() >= 2) {
					result = false;
					break;
				}
			}
			else if (collection.ChildCount() >= 3) {
				result = false;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Empty cells give false; otherwise every block must align with every cell. The break leaves
	/// only the inner loop, but a false result cannot change back.
	/// </summary>
	private static bool AllAligned(ArrayList blocks, ElementCollection2 cells) {
		bool result = !cells.IsEmpty();
		foreach (Block block in blocks) {
			foreach (Cell item in cells) {
				if (!ElementComparer.IsAligned(block, item.Element())) {
					result = false;
					break;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Gaps are measured between consecutive cells in collection order, so a single cell yields no
	/// gaps and counts as even. Example: a deviation of 0.6 gives 0.6 / 0.3 = 2.0, within 2.5; a
	/// deviation of 0.9 gives 3.0 and fails.
	/// </summary>
	private static bool HasEvenSpacing(ArrayList blocks, ElementCollection2 cells) {
		bool result;
		if (cells.IsEmpty()) {
			result = false;
		}
		else {
			result = blocks.Count != 0;
		}
		if (!result) {
			return result;
		}
		Cell previous = null;
		ArrayList gaps = new ArrayList();
		foreach (Cell item in cells) {
			if (previous != null) {
				double gap = ElementComparer.Gap(item.Element(), previous.Element());
				gaps.Add(gap);
			}
			previous = item;
		}
		if (gaps.Count == 0) {
			return result;
		}
		double deviation = MathHelper.Deviation(gaps);
		if (deviation != 0d) {
			result = deviation / 0.3f <= tableBorderMergeThresold;
		}
		else {
			result = true;
		}
		return result;
	}
	private static void RemoveEmptyGroups(ElementCollection2 cells) {
		ElementCollection2 removed = new ElementCollection2();
		foreach (Cell item in cells) {
			LayoutGroup group = item.Element() as LayoutGroup;
			if (group == null) {
				continue;
			}
			// Bounds are refreshed before the emptiness test because CollectGroup has just
			// detached items from these groups.
			group.UpdateBounds();
			if (!group.HasNoContent()) {
				continue;
			}
			item.Detach();
			removed.Add(item);
		}
		cells.RemoveAll(removed);
	}
	/// <summary>
	/// With second false, this takes the boundary item of each candidate group: the last item when
	/// fromStart, the first otherwise. With second true, it takes the next item inward if the group
	/// has one. Text-run cells are returned as themselves in both cases. Groups with no leaves are
	/// detached and skipped but stay in cells.
	/// </summary>
	private static ElementCollection2 PickCells(ElementCollection2 cells, bool fromStart, bool second) {
		ElementCollection2 picked = new ElementCollection2();
		foreach (Cell item in cells) {
			LayoutGroup group = item.Element() as LayoutGroup;
			if (group != null) {
				if (group.LeafCount() == 0) {
					item.Detach();
					continue;
				}
				if (second) {
					if (fromStart) {
						if (group.ChildCount() - 2 >= 0) {
							picked.Add(group.GetItem(group.ChildCount() - 2).CellAt(0));
						}
					}
					else if (group.ChildCount() > 1) {
						picked.Add(group.GetItem(1).CellAt(0));
					}
				}
				else if (fromStart) {
					picked.Add(group.GetItem(group.ChildCount() - 1).CellAt(0));
				}
				else {
					picked.Add(group.GetItem(0).CellAt(0));
				}
			}
			if (item.Element() is TextRun2) {
				picked.Add(item);
			}
		}
		return picked;
	}
	/// <summary>
	/// Fails if any candidate is a column layout or has a Ratio above 1, or if the cell is not a
	/// LayoutGroup. Otherwise the cell's bounds and the candidates' total bounds must contain one
	/// another in one direction.
	/// </summary>
	private static bool CanJoin(ElementCollection2 cells, Cell cell) {
		bool result = true;
		RectangleF total = cells.TotalBounds();
		foreach (Cell item in cells) {
			if (ElementComparer.IsColumnLayout(item.Element()) || ElementComparer.Ratio(item.Element()) > 1f) {
				result = false;
				break;
			}
		}
		if (!result) {
			return false;
		}
		if (!(cell.Element() is LayoutGroup)) {
			return false;
		}
		if (ElementComparer.Contains(cell.Element().Bounds(), total)) {
			return true;
		}
		return ElementComparer.Contains(total, cell.Element().Bounds());
	}
	/// <summary>
	/// Only hidden items merge. An item that contains or lies inside the host is merged directly.
	/// An item that only overlaps and is a collection is searched recursively for children in the
	/// overlap; after a merge there, its bounds are refreshed and its cell is re-pointed to it.
	/// </summary>
	private static bool MergeContained(Cell cell, ElementCollection2 cells) {
		bool result = false;
		foreach (Cell item in cells) {
			if (!item.Element().IsHidden()) {
				continue;
			}
			if (ElementComparer.Contains(item.Element(), cell.Element()) || ElementComparer.Contains(cell.Element(), item.Element())) {
				MergeInto(item, cell);
				result = true;
				continue;
			}
			RectangleF overlap = RectangleF.Intersect(cell.Element().Bounds(), item.Element().Bounds());
			if (overlap.IsEmpty) {
				continue;
			}
			LayoutCollection collection = item.Element() as LayoutCollection;
			if (collection == null) {
				continue;
			}
			ElementCollection2 overlapping = collection.FindIntersecting(overlap);
			result = MergeContained(cell, overlapping);
			if (!result) {
				continue;
			}
			collection.UpdateBounds();
			item.Replace(collection);
		}
		return result;
	}
	/// <summary>
	/// An active target group receives the source directly. An active composed target is wrapped
	/// with the source in a new group, and any other active type throws. An inactive target is
	/// changed only when it is a LayoutSlot; otherwise the call does nothing.
	/// </summary>
	private static void MergeInto(Cell source, Cell target) {
		Block targetBlock = target.Element();
		Block sourceBlock = source.Element();
		if (targetBlock.IsActive()) {
			LayoutGroup group = targetBlock as LayoutGroup;
			if (group != null) {
				source.Detach();
				group.Add(sourceBlock);
				target.Replace(group);
				return;
			}
			if (!(targetBlock is ComposedElement)) {
				throw new ArgumentException(string.Concat("", targetBlock.ToString()));
			}
			LayoutGroup wrapper = new LayoutGroup();
			wrapper.Add(targetBlock);
			source.Detach();
			wrapper.Add(sourceBlock);
			target.Replace(wrapper);
			return;
		}
		if (targetBlock is LayoutSlot) {
			LayoutGroup slotGroup = new LayoutGroup();
			slotGroup.Add(targetBlock);
			slotGroup.Add(sourceBlock);
			source.Detach();
			target.Replace(slotGroup);
		}
	}
	internal static int DefaultLimit2() {
		return minCellCount;
	}
}
