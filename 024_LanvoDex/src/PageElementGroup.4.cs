/*
 * Keeps child page elements in a row-and-column grid and answers spatial queries over them as one
 * composite element. Adding or removing children sets the parent link and marks the group dirty.
 * The next read of an aggregate property then runs Recalculate, which rearranges the grid, caches
 * center, font size, location, fill ratio and style, and asks the parent group to update this
 * child. The group is its own enumerator over the grid's single shared cursor, so region searches
 * and Recalculate save and restore that cursor around their loops. Neighbour searches step through
 * adjacent rows or scan all rows, filtering candidates with geometry helpers.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// Enumerating a group hands back this same instance after resetting the grid cursor. Two loops
/// over one group at the same time therefore share one position, so a loop nested inside another
/// must save and restore the position, as GetCells does.
/// </summary>
internal class PageElementGroup : PageElementBase, IPageElementEnumerator, IEnumerator, IEnumerable
{
	private static int undefinedIndex;

	private static float undefinedValue;

	/// <summary>
	/// Set on construction and by every Add, AddRange or Remove. While it is true, reading Bounds,
	/// Center, FontSize, Location, FillRatio or Style first runs Recalculate, which clears it.
	/// </summary>
	private bool isDirty;

	/// <summary>
	/// This field and the next four are cached aggregates written only by Recalculate; Invalidate
	/// resets style but leaves the others stale until the next recalculation.
	/// </summary>
	private FontStyle style;

	private PointF center;

	private float fontSize;

	private PointF location;

	private float fillRatio;

	/// <summary>
	/// Reused across calls, so the collection returned by one GetSortedCells call is cleared and
	/// refilled by the next.
	/// </summary>
	private PageElementBaseCollection sortedCells;

	private PageElementGrid grid;

	internal PageElementGroup()
	{
		isDirty = true;
		grid = new PageElementGrid();
	}

	internal PageElementGroup(ArrayList layers)
	{
		isDirty = true;
		grid = new PageElementGrid();
		// Each element goes through Add, so every one gets this group as parent.
		foreach (PageElementBase layer in layers)
		{
			this.Add(layer);
		}
	}

	/// <summary>
	/// Stores the element in the grid, makes this group its parent and invalidates the cached
	/// aggregates; this version always returns true.
	/// </summary>
	internal virtual bool Add(PageElementBase layer)
	{
		grid.Add(layer);
		layer.SetParent(this);
		Invalidate();
		return true;
	}

	internal void AddElementsOf(PageElementGroup layers)
	{
		// Iterating the other group moves that group's cursor; the elements are added here and
		// re-parented, but no removal from the source group is made in this method.
		foreach (PageElementCell cell in layers)
		{
			this.Add(cell.Element);
		}
	}

	/// <summary>
	/// Flattens the grid row by row, left to right within each row.
	/// </summary>
	internal ArrayList ToArrayList()
	{
		ArrayList arrayList = new ArrayList();
		for (int row = 0; row < grid.RowCount; row++)
		{
			for (int column = 0; column < grid[row].Count; column++)
			{
				arrayList.Add(grid[row][column]);
			}
		}
		return arrayList;
	}

	internal override void Invalidate()
	{
		style = FontStyle.Undefined;
		isDirty = true;
		base.Invalidate();
	}

	internal override void Draw(PageElementRenderer renderer)
	{
		// Draws a short red marker 2 units long from the group's location, then lets each direct
		// child draw itself; reading Location may trigger a recalculation.
		PointF end = new PointF(Location.X + 2f, Location.Y);
		LineShape marker = LineShape.FromPoints(Location, end);
		marker.SetPen(new ShapePen(ShapeColor.Red));
		renderer.AddShape(marker);
		foreach (PageElementCell cell in this)
		{
			cell.Element.Draw(renderer);
		}
	}

	/// <summary>
	/// Wraps every grid position in a fresh cell, then sorts by the requested dimension and
	/// direction.
	/// </summary>
	internal PageElementBaseCollection GetSortedCells(PageElementSortDimensionEnum sortDimension, bool sortByAscending)
	{
		if (sortedCells != null)
		{
			sortedCells.Clear();
			sortedCells.Sort(sortDimension, sortByAscending);
		}
		else
		{
			sortedCells = new PageElementBaseCollection(sortDimension, sortByAscending);
		}
		for (int row = 0; row < RowCount; row++)
		{
			for (int column = 0; column < grid[row].Count; column++)
			{
				sortedCells.Add(new PageElementCell(row, column, grid));
			}
		}
		sortedCells.Sort(sortDimension, sortByAscending);
		return sortedCells;
	}

	/// <summary>
	/// Hands the whole list to the grid in one call, then sets each parent, and invalidates once
	/// rather than per element.
	/// </summary>
	internal virtual void AddRange(ArrayList layers)
	{
		grid.AddRange(layers);
		foreach (PageElementBase layer in layers)
		{
			layer.SetParent(this);
		}
		Invalidate();
	}

	/// <summary>
	/// Stops at the first TextElement found among direct children; elements inside nested groups
	/// are not inspected.
	/// </summary>
	internal bool ContainsTextElement()
	{
		bool result = false;
		foreach (PageElementCell cell in this)
		{
			if (cell.Element is TextElement)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void Remove(PageElementBase layer)
	{
		grid.Remove(layer);
		Invalidate();
	}

	void IPageElementEnumerator.ResetCells()
	{
		grid.ResetPosition();
	}

	public override void Reset()
	{
		grid.ResetPosition();
	}

	bool IPageElementEnumerator.HasMoreCells()
	{
		return grid.HasMoreCells();
	}

	bool IPageElementEnumerator.MoveNextCell()
	{
		return grid.MoveNextCell();
	}

	/// <summary>
	/// Unlike MoveNextCell, this keeps stepping while a step fails but the grid still reports more
	/// cells, so positions that yield no cell are skipped.
	/// </summary>
	public override bool MoveNext()
	{
		bool moved = grid.MoveNextCell();
		while (!moved && grid.HasMoreCells())
		{
			moved = grid.MoveNextCell();
		}
		return moved;
	}

	internal IPageElementEnumerator GetCellEnumerator()
	{
		IPageElementEnumerator enumerator = this;
		enumerator.ResetCells();
		return enumerator;
	}

	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	internal bool IsConsistent()
	{
		return grid.IsConsistent();
	}

	/// <summary>
	/// Only elements whose bounds lie wholly inside the region are returned.
	/// </summary>
	internal PageElementBaseCollection GetCellsWithin(RectangleF region)
	{
		return this.GetCells(region, true);
	}

	/// <summary>
	/// Uses non-strict matching with threshold 2, so an element is taken only when its overlap with
	/// the region is wider and taller than 2 units. Each match is copied into a new block and its
	/// cell detached, then nested groups left empty are pruned.
	/// </summary>
	internal PageElementBlock ExtractBlock(RectangleF region)
	{
		PageElementBaseCollection cells = this.FindCells(region, 2f, false);
		PageElementBlock block = new PageElementBlock();
		foreach (PageElementCell cell in cells)
		{
			((PageElementGroup)block).Add(cell.Element);
			cell.Detach();
		}
		RemoveEmptySubgroups();
		return block;
	}

	internal PageElementBaseCollection GetCells(RectangleF region, bool requireInside)
	{
		// An empty region yields null rather than an empty collection, so callers must check.
		if (region.IsEmpty)
		{
			return null;
		}
		PageElementBaseCollection result = new PageElementBaseCollection();
		// The foreach below resets the shared cursor, so the caller's position is saved here and
		// restored after the loop.
		grid.SavePosition();
		foreach (PageElementCell cell in this)
		{
			RectangleF intersection = RectangleF.Intersect(cell.Element.Bounds, region);
			if (intersection.IsEmpty)
			{
				continue;
			}
			// With requireInside false, any non-empty intersection is enough.
			if (!requireInside || PageElementGeometry.IsInside(cell.Element.Bounds, region))
			{
				result.Add(cell);
			}
		}
		grid.RestorePosition();
		return result;
	}

	internal PageElementBaseCollection FindCells(RectangleF region, float threshold)
	{
		return this.FindCells(region, threshold, true);
	}

	/// <summary>
	/// Descends into nested groups with strict matching and returns only non-group cells; cells
	/// from nested groups refer to those groups' grids, not this one.
	/// </summary>
	internal PageElementBaseCollection FindCellsRecursive(RectangleF region, float threshold)
	{
		PageElementBaseCollection result = new PageElementBaseCollection();
		PageElementBaseCollection cells = this.FindCells(region, threshold);
		foreach (PageElementCell cell in cells)
		{
			if (cell.Element is PageElementGroup)
			{
				result.AddRange(((PageElementGroup)cell.Element).FindCellsRecursive(region, threshold));
			}
			else
			{
				result.Add(cell);
			}
		}
		return result;
	}

	/// <summary>
	/// Strict mode treats threshold as an area or overlap ratio, while non-strict mode treats it as
	/// a minimum width and height in units.
	/// </summary>
	internal PageElementBaseCollection FindCells(RectangleF region, float threshold, bool strict)
	{
		if (region.IsEmpty)
		{
			return null;
		}
		PageElementBaseCollection result = new PageElementBaseCollection();
		grid.SavePosition();
		foreach (PageElementCell cell in this)
		{
			RectangleF intersection = RectangleF.Intersect(cell.Element.Bounds, region);
			if (intersection.IsEmpty)
			{
				continue;
			}
			if (strict)
			{
				if (IsMostlyInside(cell, threshold, intersection, region))
				{
					result.Add(cell);
				}
			}
			else if (IsLargerThan(threshold, intersection))
			{
				result.Add(cell);
			}
		}
		grid.RestorePosition();
		return result;
	}

	/// <summary>
	/// First test: the overlap covers more than threshold of the region's area. For example, a 10
	/// by 10 region and a 6 by 10 intersection give 60/100 = 0.6, which passes at 0.5. Otherwise it
	/// accepts when GetCoverage is exactly 1 and GetOverlap exceeds threshold, trying the element
	/// bounds against the region and then the reverse.
	/// </summary>
	private static bool IsMostlyInside(PageElementCell cell, float threshold, RectangleF intersection, RectangleF region)
	{
		if (PageElementGeometry.GetArea(intersection) / PageElementGeometry.GetArea(region) > threshold)
		{
			return true;
		}
		if (PageElementGeometry.GetCoverage(cell.Element.Bounds, region) == 1f && PageElementGeometry.GetOverlap(cell.Element.Bounds, region) > threshold)
		{
			return true;
		}
		if (PageElementGeometry.GetCoverage(region, cell.Element.Bounds) != 1f)
		{
			return false;
		}
		return PageElementGeometry.GetOverlap(region, cell.Element.Bounds) > threshold;
	}

	/// <summary>
	/// Both sides must be strictly greater; a 3 by 1.5 rectangle fails for a minimum of 2.
	/// </summary>
	private static bool IsLargerThan(float minimumSize, RectangleF rectangle)
	{
		if (rectangle.Width > minimumSize)
		{
			return rectangle.Height > minimumSize;
		}
		return false;
	}

	/// <summary>
	/// Stops at the first row above that has close elements.
	/// </summary>
	internal PageElementBaseCollection FindFirstAbove(PageElementCell cell, float verticalLimit, float horizontalLimit)
	{
		return this.FindInAdjacentRows(cell.Row, cell.Column, verticalLimit, horizontalLimit, false, true);
	}

	/// <summary>
	/// The aligned variants also stop at the first row that fails the alignment check; downward
	/// searches stop there in every variant.
	/// </summary>
	internal PageElementBaseCollection FindFirstAboveAligned(PageElementCell cell, float verticalLimit, float horizontalLimit)
	{
		return this.FindInAdjacentRows(cell.Row, cell.Column, verticalLimit, horizontalLimit, false, true, true);
	}

	internal PageElementBaseCollection FindFirstBelowAligned(PageElementCell cell, float verticalLimit, float horizontalLimit)
	{
		return this.FindInAdjacentRows(cell.Row, cell.Column, verticalLimit, horizontalLimit, true, true, true);
	}

	internal PageElementBaseCollection FindFirstBelow(PageElementCell cell, float verticalLimit, float horizontalLimit)
	{
		return this.FindInAdjacentRows(cell.Row, cell.Column, verticalLimit, horizontalLimit, true, true);
	}

	/// <summary>
	/// Collects close elements from each following row until a misaligned row or the end, then adds
	/// close elements from the cell's own row. It skips the cell itself and uses AddIfAbsent to
	/// avoid duplicates.
	/// </summary>
	internal PageElementBaseCollection FindAllBelowAndInRow(PageElementCell cell, float verticalLimit, float horizontalLimit)
	{
		PageElementBaseCollection result = this.FindInAdjacentRows(cell.Row, cell.Column, verticalLimit, horizontalLimit, true, false);
		ArrayList columns = this.FindCloseElements(cell.Element, this[cell.Row], horizontalLimit, verticalLimit);
		foreach (int column in columns)
		{
			if (column != cell.Column)
			{
				result.AddIfAbsent(new PageElementCell(cell.Row, column, grid));
			}
		}
		return result;
	}

	/// <summary>
	/// Searching upward without the alignment stop skips misaligned rows instead of ending, so rows
	/// can be collected all the way to row 0.
	/// </summary>
	internal PageElementBaseCollection FindAllAboveAndInRow(PageElementCell cell, float verticalLimit, float horizontalLimit)
	{
		PageElementBaseCollection result = this.FindInAdjacentRows(cell.Row, cell.Column, verticalLimit, horizontalLimit, false, false);
		ArrayList columns = this.FindCloseElements(cell.Element, this[cell.Row], horizontalLimit, verticalLimit);
		foreach (int column in columns)
		{
			if (column != cell.Column)
			{
				result.AddIfAbsent(new PageElementCell(cell.Row, column, grid));
			}
		}
		return result;
	}

	/// <summary>
	/// Scans every row of the group, not only adjacent ones, for elements on the same line as the
	/// cell.
	/// </summary>
	internal PageElementBaseCollection FindAlignedToTheLeft(PageElementCell cell, float verticalLimit, float horizontalLimit)
	{
		PageElementBaseCollection result = this.FindAligned(cell.Row, cell.Column, verticalLimit, horizontalLimit, true, false);
		return result;
	}

	internal PageElementBaseCollection FindAlignedToTheRight(PageElementCell cell, float verticalLimit, float horizontalLimit)
	{
		PageElementBaseCollection result = this.FindAligned(cell.Row, cell.Column, verticalLimit, horizontalLimit, false, false);
		return result;
	}

	/// <summary>
	/// Prunes bottom-up: each nested group is cleaned first and detached if it ends with no
	/// elements, then empty rows are dropped. It calls base.Invalidate, so this group's isDirty
	/// flag and style are not reset here.
	/// </summary>
	internal virtual bool RemoveEmptySubgroups()
	{
		foreach (PageElementCell cell in this)
		{
			if (!(cell.Element is PageElementGroup))
			{
				continue;
			}
			PageElementGroup group = (PageElementGroup)cell.Element;
			group.RemoveEmptySubgroups();
			if (group.ElementCount == 0)
			{
				cell.Detach();
			}
		}
		base.Invalidate();
		return grid.RemoveEmptyRows();
	}

	internal PageElementCell CreateCell(int row, int column)
	{
		return new PageElementCell(row, column, grid);
	}

	internal void Normalize()
	{
		grid.Normalize();
	}

	/// <summary>
	/// True when there are no rows or every row has no elements.
	/// </summary>
	internal bool IsEmpty()
	{
		for (int row = 0; row < grid.RowCount; row++)
		{
			if (this[row].Count != 0)
			{
				return false;
			}
		}
		return true;
	}

	internal void UpdateChild(PageElementBase layer)
	{
		grid.Update(layer);
	}

	/// <summary>
	/// After the grid is rearranged, the parent is told so it can update this child's placement;
	/// the parent must be a PageElementGroup for the cast to succeed.
	/// </summary>
	private void Rearrange()
	{
		grid.Arrange();
		if (Parent != null)
		{
			((PageElementGroup)Parent).UpdateChild(this);
		}
	}

	/// <summary>
	/// Returns the first cell's style if every cell shares it, Mixed at the first difference, and
	/// Undefined for no cells. For example, Bold, Bold, Italic gives Mixed.
	/// </summary>
	internal static FontStyle GetCommonStyle(IEnumerable cells)
	{
		FontStyle result = FontStyle.Undefined;
		bool first = true;
		foreach (PageElementCell cell in cells)
		{
			if (first)
			{
				result = cell.Element.Style;
				first = false;
			}
			if (result != cell.Element.Style)
			{
				result = FontStyle.Mixed;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Recalculate calls this only for a non-empty group; with no cells both sums divide by zero
	/// and give NaN.
	/// </summary>
	internal static PointF GetAverageCenter(IEnumerable cells)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;
		foreach (PageElementCell cell in cells)
		{
			PageElementBase element = cell.Element;
			sumX += element.Center.X;
			sumY += element.Center.Y;
			count++;
		}
		return new PointF(sumX / count, sumY / count);
	}

	/// <summary>
	/// With no cells the sum is divided by zero and gives NaN.
	/// </summary>
	internal static float GetAverageFontSize(IEnumerable cells)
	{
		float sum = 0f;
		int count = 0;
		foreach (PageElementCell cell in cells)
		{
			PageElementBase element = cell.Element;
			sum += element.FontSize;
			count++;
		}
		return sum / count;
	}

	/// <summary>
	/// Images count their full area and other elements count their area scaled by their own fill
	/// ratio; the total is divided by the given area, and a zero area yields 0. For example, a 10
	/// by 10 image plus a 20 by 5 text with ratio 0.5 in a 20 by 20 box gives (100 + 50) / 400 =
	/// 0.375.
	/// </summary>
	internal static float GetFillRatio(IEnumerable cells, float width, float height)
	{
		float filled = 0f;
		foreach (PageElementCell cell in cells)
		{
			PageElementBase element = cell.Element;
			if (element is ImageElement)
			{
				filled += element.Bounds.Width * element.Bounds.Height;
			}
			else
			{
				filled += element.FillRatio * element.Bounds.Width * element.Bounds.Height;
			}
		}
		if (width * height != 0f)
		{
			return filled / (width * height);
		}
		return 0f;
	}

	/// <summary>
	/// The column loop runs on the scanning flag rather than a bound. Toward the left, a row's scan
	/// ends at the first non-space element whose right edge passes the target's right edge. Toward
	/// the right, a candidate must start at or right of the target's left edge.
	/// </summary>
	private PageElementBaseCollection FindAligned(int rowIndex, int columnIndex, float verticalLimit, float horizontalLimit, bool toTheLeft, bool stopAtFirstMatch)
	{
		PageElementBaseCollection result = new PageElementBaseCollection();
		PageElementBase element = this[rowIndex][columnIndex];
		for (int row = 0; row < RowCount; row++)
		{
			// Empty rows are skipped entirely, since indexing their first column would fail.
			bool scanning = grid[row].Count != 0;
			for (int column = 0; scanning; column++)
			{
				if (row != rowIndex || column != columnIndex)
				{
					PageElementBase other = this[row][column];
					if (!(other is SpaceElement))
					{
						scanning = !toTheLeft || other.Bounds.Right <= element.Bounds.Right;
						if (scanning)
						{
							bool sameLine = PageElementGeometry.AreOnSameLine(element, other);
							bool onSide = toTheLeft || other.Bounds.Left >= element.Bounds.Left;
							if (sameLine && onSide)
							{
								result.Add(new PageElementCell(row, column, grid));
								if (stopAtFirstMatch)
								{
									return result;
								}
							}
						}
					}
				}
				// Advances to the next column only while the row has one and no stop was
				// signalled.
				scanning = scanning && column + 1 < grid[row].Count;
			}
		}
		return result;
	}

	private PageElementBaseCollection FindInAdjacentRows(int rowIndex, int columnIndex, float verticalLimit, float horizontalLimit, bool searchDown, bool stopAtFirstMatch)
	{
		return this.FindInAdjacentRows(rowIndex, columnIndex, verticalLimit, horizontalLimit, searchDown, stopAtFirstMatch, false);
	}

	/// <summary>
	/// Steps one row at a time away from the start row. Empty rows, rows with empty bounds and rows
	/// with no close elements are passed over. A misaligned row always ends a downward search, but
	/// ends an upward one only when stopAtMisalignedRow is set.
	/// </summary>
	private PageElementBaseCollection FindInAdjacentRows(int rowIndex, int columnIndex, float verticalLimit, float horizontalLimit, bool searchDown, bool stopAtFirstMatch, bool stopAtMisalignedRow)
	{
		PageElementBaseCollection result = new PageElementBaseCollection();
		PageElementBase element = this[rowIndex][columnIndex];
		int currentRow = rowIndex;
		PageElementRow startRow = this[rowIndex];
		bool searching;
		do
		{
			searching = true;
			if (searchDown)
			{
				currentRow++;
			}
			else
			{
				currentRow--;
			}
			if (searchDown ? currentRow >= RowCount : currentRow < 0)
			{
				searching = false;
				// Inside a do-while, continue jumps to the loop condition, so setting searching to
				// false here is what ends the loop; the other continue statements keep searching.
				continue;
			}
			PageElementRow row = this[currentRow];
			if (row.Count == 0 || row.Bounds.IsEmpty)
			{
				continue;
			}
			if (!PageElementGeometry.AreRowsAligned(startRow, row))
			{
				if (searchDown || stopAtMisalignedRow)
				{
					searching = false;
				}
				continue;
			}
			ArrayList columns = this.FindCloseElements(element, row, horizontalLimit, verticalLimit);
			if (columns.Count == 0)
			{
				continue;
			}
			foreach (int column in columns)
			{
				result.Add(new PageElementCell(currentRow, column, grid));
			}
			if (stopAtFirstMatch)
			{
				searching = false;
			}
		}
		while (searching);
		return result;
	}

	/// <summary>
	/// Returns column indices of non-space elements vertically closer than verticalLimit that
	/// either intersect the element or lie horizontally closer than horizontalLimit. On the
	/// element's own row this includes the element itself, which callers filter out.
	/// </summary>
	private ArrayList FindCloseElements(PageElementBase element, PageElementRow row, float horizontalLimit, float verticalLimit)
	{
		ArrayList columns = new ArrayList();
		for (int column = 0; column < row.Count; column++)
		{
			PageElementBase other = row[column];
			if (other is SpaceElement)
			{
				continue;
			}
			if (!(PageElementGeometry.GetVerticalDistance(element, other) < verticalLimit))
			{
				continue;
			}
			if (PageElementGeometry.Intersects(element, other) || PageElementGeometry.GetHorizontalDistance(element, other) < horizontalLimit)
			{
				columns.Add(column);
			}
		}
		return columns;
	}

	private void Recalculate()
	{
		// Cleared first because the update steps read properties such as Bounds that check the
		// flag, which would otherwise re-enter this method.
		isDirty = false;
		if (!IsEmpty())
		{
			grid.SavePosition();
			// Rearranging comes before the averages so they are taken over the updated grid.
			Rearrange();
			UpdateCenter();
			UpdateFontSize();
			UpdateLocation();
			UpdateFillRatio();
			UpdateStyle();
			grid.RestorePosition();
			return;
		}
		// An empty group resets every cache to zero or Undefined instead of averaging over
		// nothing.
		center = default(PointF);
		fontSize = 0f;
		location = default(PointF);
		fillRatio = 0f;
		style = FontStyle.Undefined;
	}

	private void UpdateCenter()
	{
		center = GetAverageCenter(this);
	}

	private void UpdateFontSize()
	{
		fontSize = GetAverageFontSize(this);
	}

	private void UpdateLocation()
	{
		// Uses the first element of the first row and throws when that row is empty, even if later
		// rows have elements.
		if (grid.RowCount != 0 && grid[0].Count != 0)
		{
			location = ((PageElementBase)grid[0][0]).Location;
			return;
		}
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 18));
	}

	private void UpdateFillRatio()
	{
		fillRatio = GetFillRatio(this, Bounds.Width, Bounds.Height);
	}

	private void UpdateStyle()
	{
		style = GetCommonStyle(this);
	}

	internal int RowCount
	{
		get
		{
			return grid.RowCount;
		}
	}

	/// <summary>
	/// The getter wraps the grid row in a new PageElementRow on each access. The setter replaces
	/// the grid row with the row's list without invalidating the caches.
	/// </summary>
	internal PageElementRow this[int index]
	{
		get
		{
			return new PageElementRow(grid[index]);
		}
		set
		{
			grid[index] = value.ToArrayList();
		}
	}

	/// <summary>
	/// Recalculates if needed so the grid is arranged, then returns the grid's bounds; assignments
	/// are ignored.
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return grid.Bounds;
		}
		set
		{
		}
	}

	internal override string Text
	{
		get
		{
			StringBuilder builder = new StringBuilder();
			for (int row = 0; row < grid.RowCount; row++)
			{
				ArrayList elements = grid[row];
				foreach (PageElementBase element in elements)
				{
					builder.Append(element.Text);
				}
				// A fixed separator string is appended after each row's text, including the last.
				builder.Append(PdfNamedAction.DecodeString("", 18));
			}
			return builder.ToString();
		}
	}

	internal override RectangleF RawBounds
	{
		get
		{
			// Takes the raw bounds of the first element in the first row only.
			ArrayList firstRow = grid[0];
			return (firstRow[0] as PageElementBase).RawBounds;
		}
	}

	internal override PointF Center
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return center;
		}
	}

	internal override float FontSize
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return fontSize;
		}
	}

	internal override PointF Location
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return location;
		}
		set
		{
			location = value;
		}
	}

	internal override float FillRatio
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return fillRatio;
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return style;
		}
	}

	internal double Measure
	{
		get
		{
			return grid.Measure;
		}
	}

	PageElementCell IPageElementEnumerator.CurrentCell
	{
		get
		{
			return grid.GetCurrentCell();
		}
	}

	public override object Current
	{
		get
		{
			return grid.GetCurrentCell();
		}
	}

	/// <summary>
	/// Counts direct children only; elements inside nested groups are not added in.
	/// </summary>
	internal int ElementCount
	{
		get
		{
			int count = 0;
			for (int row = 0; row < grid.RowCount; row++)
			{
				count += grid[row].Count;
			}
			return count;
		}
	}

	internal override bool IsGroup
	{
		get
		{
			return true;
		}
	}

	internal override float Rotation
	{
		get
		{
			// With no rows the sentinel stays at negative infinity and 0 is returned.
			float rotation = float.NegativeInfinity;
			for (int row = 0; row < RowCount; row++)
			{
				if (rotation < Math.Abs(this[row].Rotation))
				{
					rotation = this[row].Rotation;
				}
			}
			if (rotation == float.NegativeInfinity)
			{
				return 0f;
			}
			return rotation;
		}
	}

	internal override string FontName
	{
		get
		{
			// An empty group gives an empty name. Otherwise the first element's font name is
			// returned if every child shares it, or a fixed marker string at the first difference.
			string result = "";
			if (IsEmpty())
			{
				return result;
			}
			result = this[0][0].FontName;
			foreach (PageElementCell cell in this)
			{
				string fontName = cell.Element.FontName;
				if (result != fontName)
				{
					result = PdfNamedAction.DecodeString("", 8);
					break;
				}
			}
			return result;
		}
	}

	internal override float Spacing
	{
		get
		{
			// The sum is divided by RowCount, so every row counts toward the mean, empty rows
			// included; an empty group returns 0.
			float sum = 0f;
			for (int row = 0; row < RowCount; row++)
			{
				sum += this[row].Spacing;
			}
			if (IsEmpty())
			{
				return 0f;
			}
			return sum / RowCount;
		}
	}

	internal override bool IsComposite
	{
		get
		{
			return true;
		}
	}

	static PageElementGroup()
	{
		// Sets the sentinels to -1 and positive infinity.
		undefinedIndex = -1;
		undefinedValue = float.PositiveInfinity;
	}
}
