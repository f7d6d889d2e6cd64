/*
 * Reorganises a page's layout tree bottom-up: visible nested PageLayoutBuilders are processed
 * before their parent, through LayoutPage and LayoutChildren or through ArrangeAll. For each
 * builder, RefineLayout repeats a set of passes until a whole round changes nothing, calling
 * ApplyNested after each round that changed something. The passes flatten text columns, absorb
 * single column neighbours, unwrap one-item builders, move items into overlapping builders, merge
 * neighbouring lists or builders, and pull fitting items into a containing list. Once the passes
 * settle, lists are gathered into row builders and flipped builders found along a row are merged.
 * Items move by being added to a new owner while the old ItemLocation is Reset, and every pass
 * skips cells that the grid collection it receives contains.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// Holds only static methods; the ItemLocation cells of a PageLayoutBuilder are enumerated with
/// foreach and edited in place, either by replacing Item or by calling Reset.
/// </summary>
internal class LayoutEngine2
{
/// <summary>
/// Passed as the first tolerance argument of LayoutColumn when AbsorbColumnNeighbours looks for a
/// cell's column neighbour; MergeIntoContainingList passes 0.5 in the same place.
/// </summary>
private static readonly float NeighbourTolerance = 0.25f;

/// <summary>
/// Starts with an empty grid, and each nested builder reached through LayoutChildren gets its own
/// fresh grid from a recursive call here.
/// </summary>
internal static void LayoutPage(PageLayoutBuilder root)
{
	ElementCollection3 grid = new ElementCollection3();
	LayoutChildren(root, grid);
}

internal static void LayoutChildren(PageLayoutBuilder root, ElementCollection3 grid)
{
	// Children are handled first, so a parent's passes run on builders that have already been
	// refined.
	foreach (ItemLocation cell in root)
	{
		if (grid.ContainsItem(cell))
		{
			continue;
		}
		if (!cell.Item.IsVisible())
		{
			continue;
		}
		if (cell.Item is PageLayoutBuilder)
		{
			LayoutPage((PageLayoutBuilder)cell.Item);
		}
	}
	// An invisible builder keeps its refined children but is not refined itself.
	if (!root.IsVisible())
	{
		return;
	}
	RefineLayout(root, grid);
}

/// <summary>
/// Runs the same bottom-up walk as LayoutPage with a reduced refinement: only the column-neighbour
/// pass, with in_only set so that neighbours of very different heights are not absorbed.
/// </summary>
internal static void ArrangeAll(PageLayoutBuilder root)
{
	ElementCollection3 post_children_grid = new ElementCollection3();
	foreach (ItemLocation child in root)
	{
		if (post_children_grid.ContainsItem(child))
		{
			continue;
		}
		if (!child.Item.IsVisible())
		{
			continue;
		}
		if (child.Item is PageLayoutBuilder)
		{
			ArrangeAll((PageLayoutBuilder)child.Item);
		}
	}
	if (!root.IsVisible())
	{
		return;
	}
	bool changed;
	do
	{
		changed = false;
		// Repeats until a round absorbs nothing, with ApplyNested running after each changed round
		// and before the next search.
		changed |= AbsorbColumnNeighbours(root, post_children_grid, true);
		if (changed)
		{
			root.ApplyNested();
		}
	}
	while (changed);
	CollectRowLists(root, post_children_grid);
	MergeColumns(root, post_children_grid);
}

/// <summary>
/// Walks up the parent chain and returns the nearest ancestor that is a PageLayoutBuilder, setting
/// changed to true when it finds one. A node without a parent returns null, and if changed is
/// already true on entry the loop stops at once and null is returned. Example: item, then list,
/// then builder returns the builder after one recursive call.
/// </summary>
internal static LayoutElement FindRootNode(LayoutElement node, ref bool changed)
{
	LayoutElement root_node = null;
	while (node.Parent() != null)
	{
		if (changed)
		{
			break;
		}
		if (node.Parent() is PageLayoutBuilder)
		{
			changed = true;
			return node.Parent();
		}
		root_node = FindRootNode(node.Parent(), ref changed);
		break;
	}
	return root_node;
}

/// <summary>
/// Builds a nested ElementList3 that mirrors the builder tree: each child builder becomes a nested
/// list built by recursion, and any other child item is added to the list as it is.
/// </summary>
internal static ElementList3 CloneTree(PageLayoutBuilder root)
{
	ElementList3 tmp_root_children = new ElementList3();
	foreach (ItemLocation child in root)
	{
		if (child.Item is PageLayoutBuilder)
		{
			PageLayoutBuilder child_hbox = (PageLayoutBuilder)child.Item;
			ElementList3 new_child = CloneTree(child_hbox);
			tmp_root_children.Add(new_child);
		}
		else
		{
			tmp_root_children.Add(child.Item);
		}
	}
	return tmp_root_children;
}

/// <summary>
/// Uses |= rather than || so that every pass runs in each round, even after an earlier one reported
/// a change; the loop ends only when a whole round changes nothing.
/// </summary>
private static void RefineLayout(PageLayoutBuilder root, ElementCollection3 grid)
{
	bool changed;
	do
	{
		changed = false;
		changed |= FlattenTextBuilders(root, grid);
		changed |= AbsorbColumnNeighbours(root, grid, false);
		changed |= UnwrapSingleItems(root, grid);
		changed |= MergeAcrossRows(root, grid);
		changed |= MergeNeighbourLists(root, grid);
		changed |= MergeIntoContainingList(root, grid);
		if (changed)
		{
			root.ApplyNested();
		}
	}
	while (changed);
	// The row and column merges run once, after the repeated passes have settled.
	CollectRowLists(root, grid);
	MergeColumns(root, grid);
}

/// <summary>
/// For each visible content node, looks for exactly one column neighbour that is neither a builder
/// nor a TextLine, and moves it into the node. The union of both bounds must take in no more than
/// two items. With in_only, the taller height must be under 2.5 times the shorter: heights 10 and
/// 20 give 2 and are merged, while 10 and 30 give 3 and are skipped.
/// </summary>
private static bool AbsorbColumnNeighbours(PageLayoutBuilder root, ElementCollection3 grid, bool in_only)
{
	bool changed = false;
	foreach (ItemLocation cell in root)
	{
		if (grid.ContainsItem(cell))
		{
			continue;
		}
		if (cell.Item is PageLayoutBuilder)
		{
			continue;
		}
		if (!cell.Item.IsVisible())
		{
			continue;
		}
		ContentNode2 node = cell.Item as ContentNode2;
		if (node == null)
		{
			continue;
		}
		ElementCollection3 neighbours = root.LayoutColumn(cell, NeighbourTolerance, 0f);
		if (neighbours.Count() != 1)
		{
			continue;
		}
		ItemLocation neighbour = neighbours.GetAt(0);
		if (neighbour.Item is PageLayoutBuilder)
		{
			continue;
		}
		if (neighbour.Item is TextLine)
		{
			continue;
		}
		if (!neighbour.Item.IsVisible())
		{
			continue;
		}
		ElementCollection3 covered = root.Layout(RectangleF.Union(node.Bounds(), neighbour.Item.Bounds()));
		if (covered.Count() > 2)
		{
			continue;
		}
		float max_height = Math.Max(covered.GetAt(0).Item.Bounds().Height, covered.GetAt(1).Item.Bounds().Height);
		float min_height = Math.Min(covered.GetAt(0).Item.Bounds().Height, covered.GetAt(1).Item.Bounds().Height);
		if (in_only && !(max_height / min_height < 2.5))
		{
			continue;
		}
		// A TextLine is first wrapped in a new list that takes its place in the cell, so the
		// neighbour is added to that list instead.
		if (node is TextLine)
		{
			node = WrapInList(node, cell, root);
		}
		changed = true;
		node.Add(neighbour.Item);
		// Reset clears the neighbour's old slot once its item belongs to the node.
		neighbour.Reset();
	}
	return changed;
}

/// <summary>
/// Puts source into a new ElementList3 parented to vbox and stores that list in the cell, then
/// returns the list so the caller keeps adding to whatever now occupies the cell.
/// </summary>
private static ContentNode2 WrapInList(ContentNode2 source, ItemLocation parent, PageLayoutBuilder vbox)
{
	LayoutElement source_node = source;
	ElementList3 wide_vvbox = new ElementList3();
	wide_vvbox.Parent(vbox);
	wide_vvbox.Add(source_node);
	parent.Item = wide_vvbox;
	source = (ContentNode2)parent.Item;
	return source;
}

/// <summary>
/// Sorts cells by their bottom edge in a flipped root and by their top edge otherwise. Each cell
/// then tries candidates found along its row (flipped) or by row and column search (not flipped),
/// minus grid items. At most one candidate moves per cell, because the loop breaks after the first
/// successful TryMoveInto.
/// </summary>
private static bool MergeAcrossRows(PageLayoutBuilder root, ElementCollection3 grid)
{
	root.ApplyNested();
	bool hbox_child_changed = false;
	PageElementSortDimensionEnum dimension = root.IsFlipped() ? PageElementSortDimensionEnum.Bottom : PageElementSortDimensionEnum.Top;
	ElementCollection3 cells = root.Arrange(dimension, false);
	foreach (ItemLocation cell in cells)
	{
		if (!cell.Item.IsVisible())
		{
			continue;
		}
		if (grid.ContainsItem(cell))
		{
			continue;
		}
		ElementCollection3 candidates;
		if (root.IsFlipped())
		{
			candidates = root.LayoutRowFit(cell, root.Bounds().Width, 0f);
			// The results of both searches are combined into one candidate set.
			candidates.AddMissingFrom(root.LayoutRowTight(cell, root.Bounds().Width, 0f));
		}
		else
		{
			candidates = root.LayoutRowAlternate(cell, 0f, root.Bounds().Height);
			candidates.AddMissingFrom(root.LayoutColumn(cell, 0f, root.Bounds().Height));
		}
		candidates.RemoveEachFrom(grid);
		foreach (ItemLocation candidate in candidates)
		{
			if (!candidate.Item.IsVisible())
			{
				continue;
			}
			if (TryMoveInto(candidate, cell, root.IsFlipped()))
			{
				hbox_child_changed = true;
				break;
			}
		}
	}
	return hbox_child_changed;
}

/// <summary>
/// Moves cell_half_1's item into cell_half_2 only when the latter holds a builder. The in_only
/// argument receives the root's flip state: when it is set, full overlap is required; otherwise
/// horizontal overlap is enough.
/// </summary>
private static bool TryMoveInto(ItemLocation cell_half_1, ItemLocation cell_half_2, bool in_only)
{
	if (!(cell_half_2.Item is PageLayoutBuilder))
	{
		return false;
	}
	bool fits;
	if (in_only)
	{
		fits = GeometryComparer.Overlaps(cell_half_2.Item, cell_half_1.Item);
	}
	else
	{
		fits = GeometryComparer.OverlapsHorizontally(cell_half_2.Item, cell_half_1.Item);
	}
	if (!fits)
	{
		return false;
	}
	((PageLayoutBuilder)cell_half_2.Item).Add(cell_half_1.Item);
	cell_half_1.Reset();
	return true;
}

/// <summary>
/// Scanning rows in top order, moves each ElementList3 found on the same row as a flipped builder
/// into that builder. Cells of other kinds, and rows that are not flipped builders, are left in
/// place.
/// </summary>
private static void CollectRowLists(PageLayoutBuilder root, ElementCollection3 grid)
{
	ElementCollection3 rows = root.Arrange(PageElementSortDimensionEnum.Top, false);
	foreach (ItemLocation row in rows)
	{
		if (grid.ContainsItem(row))
		{
			continue;
		}
		if (!row.Item.IsVisible())
		{
			continue;
		}
		ElementCollection3 row_cells = root.LayoutRowFit(row, 0f, root.Bounds().Width);
		row_cells.RemoveEachFrom(grid);
		foreach (ItemLocation cell in row_cells)
		{
			if (!cell.Item.IsVisible())
			{
				continue;
			}
			if (!(row.Item is PageLayoutBuilder))
			{
				continue;
			}
			if (!(cell.Item is ElementList3))
			{
				continue;
			}
			PageLayoutBuilder row_builder = (PageLayoutBuilder)row.Item;
			if (!row_builder.IsFlipped())
			{
				continue;
			}
			row_builder.Add(cell.Item);
			cell.Reset();
		}
	}
}

/// <summary>
/// Scanning in left order, merges a flipped builder into a flipped builder found by the row search
/// from it. The source's children move one by one into the target, then the emptied source cell is
/// reset.
/// </summary>
private static void MergeColumns(PageLayoutBuilder root, ElementCollection3 grid)
{
	ElementCollection3 columns = root.Arrange(PageElementSortDimensionEnum.Left, false);
	foreach (ItemLocation column in columns)
	{
		if (grid.ContainsItem(column))
		{
			continue;
		}
		if (!column.Item.IsVisible())
		{
			continue;
		}
		ElementCollection3 column_cells = root.LayoutRowTight(column, 0f, root.Bounds().Width);
		column_cells.RemoveEachFrom(grid);
		foreach (ItemLocation cell in column_cells)
		{
			if (!cell.Item.IsVisible())
			{
				continue;
			}
			if (!(column.Item is PageLayoutBuilder))
			{
				continue;
			}
			if (!(cell.Item is PageLayoutBuilder))
			{
				continue;
			}
			PageLayoutBuilder target = (PageLayoutBuilder)column.Item;
			PageLayoutBuilder source = (PageLayoutBuilder)cell.Item;
			if (!target.IsFlipped())
			{
				continue;
			}
			if (!source.IsFlipped())
			{
				continue;
			}
			foreach (ItemLocation child in source)
			{
				target.Add(child.Item);
				child.Reset();
			}
			cell.Reset();
		}
	}
}

/// <summary>
/// Compares each cell with its neighbours, found along the row in a flipped root and along the
/// column otherwise. A pair of builders goes to MergeBuilders. Otherwise, when neither item is a
/// builder and the root is not flipped, the pair is joined into a list if the two are stacked or
/// CanJoinLists allows it.
/// </summary>
private static bool MergeNeighbourLists(PageLayoutBuilder root, ElementCollection3 grid)
{
	bool changed = false;
	PageElementSortDimensionEnum dimension = root.IsFlipped() ? PageElementSortDimensionEnum.Bottom : PageElementSortDimensionEnum.Top;
	ElementCollection3 cells = root.Arrange(dimension, false);
	foreach (ItemLocation cell in cells)
	{
		if (grid.ContainsItem(cell))
		{
			continue;
		}
		if (!cell.Item.IsVisible())
		{
			continue;
		}
		ElementCollection3 neighbours;
		if (root.IsFlipped())
		{
			neighbours = root.LayoutRowTight(cell, 0f, root.Bounds().Width);
		}
		else
		{
			neighbours = root.LayoutColumn(cell, root.Bounds().Height, 0f);
		}
		neighbours.RemoveEachFrom(grid);
		foreach (ItemLocation neighbour in neighbours)
		{
			if (!neighbour.Item.IsVisible())
			{
				continue;
			}
			if (cell.Item is PageLayoutBuilder && neighbour.Item is PageLayoutBuilder)
			{
				// changed keeps an earlier success even when a later attempt fails.
				changed |= MergeBuilders(cell, neighbour, root);
				continue;
			}
			if (cell.Item is PageLayoutBuilder || neighbour.Item is PageLayoutBuilder || root.IsFlipped())
			{
				continue;
			}
			bool can_join = GeometryComparer.AreStacked(cell.Item, neighbour.Item) || CanJoinLists(cell.Item, neighbour.Item);
			if (can_join)
			{
				changed |= JoinIntoList(cell, neighbour);
			}
		}
	}
	return changed;
}

/// <summary>
/// For each builder cell with exactly one ElementList3 below it, finds the first child of the
/// builder that overlaps that list and moves into it every list item that fits. A builder with no
/// overlapping child, or whose overlapping child is not a ContentNode2, is skipped.
/// </summary>
private static bool MergeIntoContainingList(PageLayoutBuilder root, ElementCollection3 grid)
{
	bool changed = false;
	foreach (ItemLocation cell in root)
	{
		if (grid.ContainsItem(cell))
		{
			continue;
		}
		if (!(cell.Item is PageLayoutBuilder))
		{
			continue;
		}
		ContentNode2 container = null;
		ElementCollection3 below = root.LayoutColumn(cell, 0.5f, 0f);
		if (below.Count() == 1 && below.GetAt(0).Item is ElementList3)
		{
			foreach (ItemLocation child in (PageLayoutBuilder)cell.Item)
			{
				if (GeometryComparer.Overlaps(child.Item, below.GetAt(0).Item))
				{
					container = child.Item as ContentNode2;
					break;
				}
			}
		}
		if (container == null)
		{
			continue;
		}
		foreach (ItemLocation item in (ElementList3)below.GetAt(0).Item)
		{
			if (!GeometryComparer.FitsInto(item.Item, container))
			{
				continue;
			}
			container.Add(item.Item);
			item.Reset();
			changed = true;
		}
	}
	return changed;
}

/// <summary>
/// Pairs the columns of both builders in left order and reports whether every pair has the same
/// width. MergeBuilders checks that both builders hold the same number of items before calling
/// this.
/// </summary>
private static bool HaveMatchingColumns(PageLayoutBuilder first, PageLayoutBuilder second)
{
	bool matching = true;
	ElementCollection3 first_columns = first.Arrange(PageElementSortDimensionEnum.Left, false);
	ElementCollection3 second_columns = second.Arrange(PageElementSortDimensionEnum.Left, false);
	int index = 0;
	foreach (ItemLocation column in first_columns)
	{
		if (!GeometryComparer.IsSameWidth(column.Item, second_columns.GetAt(index++).Item))
		{
			matching = false;
			break;
		}
	}
	return matching;
}

/// <summary>
/// Stacks two flipped builders with equal counts and matching column widths into one. A new
/// builder, constructed with true, holds one builder per column, each constructed with false, and
/// each column receives the first builder's cell and then the second's. Example: two rows of three
/// cells give three columns of two cells each. The merge is dropped if neighbouring columns collide
/// or the merged bounds cover any other item. On success, the merged builder replaces the first
/// cell and the second cell is reset.
/// </summary>
private static bool MergeBuilders(ItemLocation first_cell, ItemLocation second_cell, PageLayoutBuilder root)
{
	PageLayoutBuilder first = (PageLayoutBuilder)first_cell.Item;
	PageLayoutBuilder second = (PageLayoutBuilder)second_cell.Item;
	if (!first.IsFlipped())
	{
		return false;
	}
	if (!second.IsFlipped())
	{
		return false;
	}
	if (first.ItemCount() != second.ItemCount())
	{
		return false;
	}
	if (!HaveMatchingColumns(first, second))
	{
		return false;
	}
	PageLayoutBuilder merged = new PageLayoutBuilder(true);
	System.Collections.ArrayList vboxex = new System.Collections.ArrayList();
	for (int i = 0; i < first.ItemCount(); i++)
	{
		vboxex.Add(new PageLayoutBuilder(false));
	}
	DistributeColumns(first, vboxex);
	DistributeColumns(second, vboxex);
	foreach (PageLayoutBuilder column in vboxex)
	{
		merged.Add(column);
	}
	bool blocked = HasCollidingColumns(merged) || OverlapsOthers(merged, root, first_cell, second_cell);
	if (blocked)
	{
		return false;
	}
	second_cell.Reset();
	merged.Parent(root);
	first_cell.Item = merged;
	return true;
}

/// <summary>
/// Appends the i-th child of children_vbox, in left order, to the i-th builder in vboxex. The index
/// starts at -1 and is incremented before use, so the first child goes to index 0.
/// </summary>
private static void DistributeColumns(PageLayoutBuilder children_vbox, System.Collections.ArrayList vboxex)
{
	int stack_vbox_index = -1;
	ElementCollection3 children_grid = children_vbox.Arrange(PageElementSortDimensionEnum.Left, false);
	foreach (ItemLocation child in children_grid)
	{
		stack_vbox_index++;
		PageLayoutBuilder stack_child_vbox = (PageLayoutBuilder)vboxex[stack_vbox_index];
		stack_child_vbox.Add(child.Item);
	}
}

/// <summary>
/// A builder with zero or one column never reports a collision.
/// </summary>
private static bool HasCollidingColumns(PageLayoutBuilder builder)
{
	bool colliding = false;
	ElementCollection3 columns = builder.Arrange(PageElementSortDimensionEnum.Left, false);
	ItemLocation first = null;
	foreach (ItemLocation column in columns)
	{
		if (first == null)
		{
			first = column;
			continue;
		}
		// Every later column is checked against the column before it in left order.
		if (GeometryComparer.IsSameColumn(first.Item, column.Item))
		{
			colliding = true;
			break;
		}
		first = column;
	}
	return colliding;
}

/// <summary>
/// Lists what lies under the merged bounds, ignoring the two cells being merged; any item that
/// remains blocks the merge.
/// </summary>
private static bool OverlapsOthers(PageLayoutBuilder merged, PageLayoutBuilder root, ItemLocation first_cell, ItemLocation second_cell)
{
	ElementCollection3 covered = root.Layout(merged.Bounds());
	covered.RemoveItem(first_cell);
	covered.RemoveItem(second_cell);
	return !covered.IsEmpty();
}

/// <summary>
/// Reuses first's item when it is already a list; otherwise a new list takes first's place and its
/// old parent. Second's item is then added and its slot reset. Returns true if either step moved
/// something, so a new list holding only first still counts as a change.
/// </summary>
private static bool JoinIntoList(ItemLocation first, ItemLocation second)
{
	bool changed = false;
	ElementList3 list;
	if (first.Item is ElementList3)
	{
		list = (ElementList3)first.Item;
	}
	else
	{
		list = new ElementList3();
		LayoutElement parent = first.Item.Parent();
		// The first item moves into a new list only if the list accepts it; otherwise nothing is
		// joined.
		if (list.Add(first.Item))
		{
			first.Item = list;
			list.Parent(parent);
			changed = true;
		}
		else
		{
			return changed;
		}
	}
	if (list.Add(second.Item))
	{
		second.Reset();
		changed = true;
	}
	return changed;
}

/// <summary>
/// A list can absorb a list when the second list's Reset2 value is non-zero and at least the
/// spacing between the two. A TextLine can join a list under the same spacing test plus IsInLine.
/// Example: a Reset2 value of 12 against a spacing of 10 passes. Any other pairing, or different
/// rotations, gives false.
/// </summary>
private static bool CanJoinLists(LayoutElement first, LayoutElement second)
{
	bool result = false;
	if (first is ElementList3)
	{
		ElementList3 other = second as ElementList3;
		if (other != null)
		{
			float spacing = other.Reset2();
			if (spacing == 0f)
			{
				result = false;
			}
			else
			{
				result = spacing >= GeometryComparer.Spacing(first, second);
			}
		}
	}
	else if (first is TextLine)
	{
		ElementList3 other = second as ElementList3;
		if (other != null)
		{
			float spacing = other.Reset2();
			result = spacing >= GeometryComparer.Spacing(first, second) && GeometryComparer.IsInLine(first, second);
		}
	}
	return result & second.Rotation() == first.Rotation();
}

/// <summary>
/// Replaces each builder holding exactly one item with that item's first element, reparented to
/// root, which removes one level of nesting.
/// </summary>
private static bool UnwrapSingleItems(PageLayoutBuilder root, ElementCollection3 grid)
{
	bool changed = false;
	foreach (ItemLocation cell in root)
	{
		if (grid.ContainsItem(cell))
		{
			continue;
		}
		if (!(cell.Item is PageLayoutBuilder))
		{
			continue;
		}
		PageLayoutBuilder child_vbox = (PageLayoutBuilder)cell.Item;
		if (child_vbox.ItemCount() != 1)
		{
			continue;
		}
		cell.Item = child_vbox.ItemAt(0).GetElement(0);
		cell.Item.Parent(root);
		changed = true;
	}
	return changed;
}

/// <summary>
/// Sorts the builder's cells into text cells (a TextLine, or a one-item list containing a TextLine)
/// and all others. Text cells whose IsActive points have nearly equal Y are grouped into rows. Each
/// row of two or more is rebuilt as lists added to root, split wherever extending the current group
/// would make its bounds intersect a non-text cell.
/// </summary>
private static void GroupTextRows(PageLayoutBuilder root)
{
	System.Collections.ArrayList text_cells = new System.Collections.ArrayList();
	System.Collections.ArrayList other_cells = new System.Collections.ArrayList();
	foreach (ItemLocation cell in root)
	{
		if (cell.Item is TextLine)
		{
			text_cells.Add(cell);
			continue;
		}
		ElementList3 list = cell.Item as ElementList3;
		if (list != null && list.ItemCount() == 1)
		{
			bool has_text = false;
			foreach (ItemLocation child in list)
			{
				if (child.Item is TextLine)
				{
					text_cells.Add(cell);
					has_text = true;
					break;
				}
			}
			if (has_text)
			{
				continue;
			}
		}
		other_cells.Add(cell);
	}
	System.Collections.ArrayList rows = new System.Collections.ArrayList();
	// Each cell is compared only with the first cell of each existing row and joins the first row
	// that matches; otherwise it starts a new row.
	for (int index = 0; index < text_cells.Count; index++)
	{
		ItemLocation cell = (ItemLocation)text_cells[index];
		if (index == 0)
		{
			System.Collections.ArrayList first_row = new System.Collections.ArrayList();
			first_row.Add(cell);
			rows.Add(first_row);
			continue;
		}
		bool found = false;
		foreach (System.Collections.ArrayList row in rows)
		{
			LayoutElement row_head = ((ItemLocation)row[0]).Item;
			LayoutElement current = cell.Item;
			PointF head_location = row_head.IsActive();
			PointF current_location = current.IsActive();
			if (GeometryComparer.NearlyEqual(head_location.Y, current_location.Y))
			{
				found = true;
				row.Add(cell);
				break;
			}
		}
		if (!found)
		{
			System.Collections.ArrayList new_row = new System.Collections.ArrayList();
			new_row.Add(cell);
			rows.Add(new_row);
		}
	}
	foreach (System.Collections.ArrayList row in rows)
	{
		if (row.Count < 2)
		{
			continue;
		}
		ElementList3 group = new ElementList3();
		for (int i = 0; i < row.Count; i++)
		{
			ItemLocation cell = (ItemLocation)row[i];
			if (i != 0)
			{
				// Example: for cells A, B and C in a row with an image between B and C, A and B
				// form one group, which is added once C would cross the image, and C starts the
				// next group.
				RectangleF area = RectangleF.Union(group.Bounds(), cell.Item.Bounds());
				foreach (ItemLocation other in other_cells)
				{
					if (area.IntersectsWith(other.Item.Bounds()))
					{
						root.Add(group);
						group = new ElementList3();
						break;
					}
				}
			}
			group.Add(cell.Item);
			cell.Reset();
		}
		if (group.ItemCount() > 0)
		{
			root.Add(group);
		}
	}
}

/// <summary>
/// Builders that IsTextColumn accepts are replaced by one flat list that holds all their children
/// in order and has the builder's parent. Other builders get their text rows grouped instead, which
/// does not count as a change here.
/// </summary>
private static bool FlattenTextBuilders(PageLayoutBuilder root, ElementCollection3 grid)
{
	bool changed = false;
	foreach (ItemLocation cell in root)
	{
		if (grid.ContainsItem(cell))
		{
			continue;
		}
		if (!(cell.Item is PageLayoutBuilder))
		{
			continue;
		}
		if (!cell.Item.IsVisible())
		{
			continue;
		}
		PageLayoutBuilder child_vbox = (PageLayoutBuilder)cell.Item;
		if (!IsTextColumn(child_vbox))
		{
			GroupTextRows(child_vbox);
			continue;
		}
		ElementList3 flat_list = new ElementList3();
		flat_list.Parent(child_vbox.Parent());
		foreach (ItemLocation child in child_vbox)
		{
			flat_list.Add(child.Item);
			child.Reset();
		}
		cell.Item = flat_list;
		changed = true;
	}
	return changed;
}

/// <summary>
/// True when every cell is a LayoutItem2 or a non-empty list whose children are all LayoutItem2. An
/// empty builder also returns true, while any empty list returns false.
/// </summary>
private static bool ContainsOnlyLayoutItems(PageLayoutBuilder root)
{
	foreach (ItemLocation cell in root)
	{
		if (cell.Item is LayoutItem2)
		{
			continue;
		}
		ElementList3 list = cell.Item as ElementList3;
		if (list == null || list.ItemCount() <= 0)
		{
			return false;
		}
		foreach (ItemLocation child in list)
		{
			if (!(child.Item is LayoutItem2))
			{
				return false;
			}
		}
	}
	return true;
}

/// <summary>
/// Accepts a flipped builder whose first element is narrow and for which HasNarrowItem holds,
/// unless any cell is a list, a builder, or has an aspect ratio of 3.5 or more. Failing that, a
/// builder of at least two items that are all narrow qualifies, as long as it is not made only of
/// LayoutItem2 items.
/// </summary>
private static bool IsTextColumn(PageLayoutBuilder root)
{
	bool result;
	if (root.IsFlipped() && GeometryComparer.IsNarrow(root.ItemAt(0).GetElement(0)))
	{
		result = root.HasNarrowItem();
	}
	else
	{
		result = false;
	}
	foreach (ItemLocation cell in root)
	{
		if (cell.Item is ElementList3 || cell.Item is PageLayoutBuilder || GeometryComparer.AspectRatio(cell.Item) >= 3.5)
		{
			result = false;
			break;
		}
	}
	if (result)
	{
		return true;
	}
	if (root.ItemCount() < 2 || !root.AllNarrow())
	{
		return false;
	}
	return !ContainsOnlyLayoutItems(root);
}
}
