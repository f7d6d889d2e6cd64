internal partial class PageLayoutSorter
{
	internal PageLayoutSorter()
	{
		layoutEngine = new TextLayout();
	}

	/// <summary>
	/// Builds a container tree from the layout's cells, sorted in the default order. The root is
	/// non-horizontal, and each nested level flips orientation. The stored engine is replaced, so
	/// the neighbour queries that follow use the given layout.
	/// </summary>
	internal FlowContainer Layout(TextLayout layout)
	{
		layoutEngine = layout;
		FlowContainer root = new FlowContainer(false);
		BuildGroups
		(
			root,
			layoutEngine.SortSelection(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false),
			false
		);
		// Empty groups are pruned first; NormalizeGroups then rebuilds every container
		// depth-first.
		root.PruneEmptyGroups();
		NormalizeGroups(root);
		return root;
	}

	private void BuildGroups(FlowContainer container, CellSelection cells, bool horizontal)
	{
		// A cell with no neighbours along this orientation, or one holding an atomic container, is
		// placed directly. Otherwise its neighbours are grouped recursively in a new container of
		// the opposite orientation.
		foreach (ElementCell cell in cells)
		{
			FlowContainer group = null;
			CellSelection neighbours = CollectNeighbours(cell, cells, horizontal);
			if (neighbours.IsEmpty() || (cell.Element() is ContainerElement && ((ContainerElement)cell.Element()).IsAtomic()))
			{
				((ElementGroup)container).AddElement(cell.Element());
				cell.Clear();
			}
			else
			{
				group = new FlowContainer(!horizontal);
				BuildGroups(group, neighbours, !horizontal);
				((ElementGroup)container).AddElement(group);
			}
			// After its neighbours, the cell's own element joins the new group unless it is an
			// image; an image cell is not added to the group here.
			if (!(cell.Element() is ImageElement) && group != null)
			{
				((ElementGroup)group).AddElement(cell.Element());
				cell.Clear();
			}
		}
	}

	private void NormalizeGroups(FlowContainer container)
	{
		// Children are normalised first, so inner containers are rebuilt before their parent.
		foreach (ElementCell cell in container)
			if (cell.Element() is FlowContainer)
			{
				NormalizeGroups((FlowContainer)cell.Element());
			}
		RefreshElements(container);
	}

	private void RefreshElements(FlowContainer container)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		// Elements are copied out in enumeration order and their cells cleared. Empty groups are
		// then pruned, and the same elements are re-added in that order.
		foreach (ElementCell cell in container)
		{
			arrayList.Add(cell.Element());
			cell.Clear();
		}
		container.PruneEmptyGroups();
		container.AddElementRange(arrayList);
	}

	private CellSelection CollectNeighbours(ElementCell cell, CellSelection cells, bool horizontal)
	{
		CellSelection selection = CollectSides(cell, cells, horizontal);
		// Only the vertical case is grown; horizontal results and empty selections are returned as
		// found.
		if (horizontal || selection.IsEmpty())
		{
			return selection;
		}
		bool grown;
		do
		{
			grown = false;
			System.Drawing.RectangleF rectangleF = selection.Bounds();
			rectangleF = System.Drawing.RectangleF.Union(rectangleF, cell.Element().Bounds());
			CellSelection candidate = layoutEngine.SelectIntersecting(rectangleF);
			if (candidate == null)
			{
				return selection;
			}
			candidate.IntersectWith(cells);
			// A candidate is taken only if it has strictly more cells than the current selection
			// and strictly fewer than all cells. The count therefore rises each pass, so the loop
			// ends. With 10 cells and 3 selected, a candidate of 5 is taken, a later one of 10 is
			// refused, and 5 is returned.
			if (selection.Count() < candidate.Count() && candidate.Count() < cells.Count())
			{
				grown = true;
				selection = candidate;
			}
		}
		while (grown);
		return selection;
	}

	private CellSelection CollectSides(ElementCell cell, CellSelection cells, bool horizontal)
	{
		CellSelection selection = new CellSelection();
		// Gathers side 0 and then side 1 along the opposite orientation, so a horizontal request
		// is served by the column and row queries.
		for (int i = 0; i < 2; i++)
			selection.AddRange(CollectSide(cell, cells, !horizontal, i));
		return selection;
	}

	private void SortSide(CellSelection selection, bool horizontal, int side)
	{
		// Side 0 sorts Down (Right when horizontal) with true as the second argument; side 1 sorts
		// Up (Left) with false.
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum pageElementSortDimensionEnum = ((side != 0) ? LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Up : LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Down);
		int num = ((side == 0) ? 1 : 0);
		if (horizontal)
			pageElementSortDimensionEnum = ((side != 0) ? LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left : LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Right);
		selection.Sort(pageElementSortDimensionEnum, num != 0);
	}

	private CellSelection CollectSide(ElementCell cell, CellSelection cells, bool horizontal, int side)
	{
		CellSelection selection;
		if (horizontal)
		{
			// Horizontal: side 1 selects the cells to the right of the cell and side 0 those to
			// the left, across the full layout width.
			if (side != 0)
				selection = layoutEngine.SelectRightOfCell(cell, 0f, layoutEngine.Bounds().Width);
			else
				selection = layoutEngine.SelectLeftOfCell(cell, 0f, layoutEngine.Bounds().Width);
		}
		else
		{
			// Vertical: the reach is the distance from the cell's top (side 1) or bottom (side 0)
			// to the bottom of the current cell set's bounds.
			System.Drawing.RectangleF rectangleF = cells.Bounds();
			if (side != 0)
				selection = layoutEngine.SelectColumnsAround(cell, System.Math.Abs(cell.Element().Bounds().Top - rectangleF.Bottom), 0f);
			else
				selection = layoutEngine.SelectRowsAround(cell, System.Math.Abs(rectangleF.Bottom - cell.Element().Bounds().Bottom), 0f);
		}
		// Drops cells that do not overlap the cell on the cross axis, then keeps only cells in the
		// current set.
		selection.RemoveRange(FindUnaligned(cell, horizontal, selection));
		selection.IntersectWith(cells);
		if (!selection.IsEmpty())
		{
			SortSide(selection, horizontal, side);
		}
		return selection;
	}

	private static CellSelection FindUnaligned(ElementCell cell, bool horizontal, CellSelection cells)
	{
		CellSelection result = new CellSelection();
		foreach (ElementCell other in cells)
		{
			// Horizontal sides keep the cells that share vertical extent with the cell, and
			// vertical sides keep those sharing horizontal extent. The rest are returned for
			// removal.
			bool flag = horizontal
				? !Geometry2.OverlapsVertically(other.Element(), cell.Element())
				: !Geometry2.OverlapsHorizontally(other.Element(), cell.Element());
			if (flag)
			{
				result.Add(other);
			}
		}
		return result;
	}
}
