/*
 * Keeps layout elements in rows, serves cached summary values about them, and selects neighbouring
 * or overlapping cells for page-layout grouping. Summary properties such as Position, Height,
 * FirstPosition, Density and Style check needsRefresh and call Refresh, which sorts the rows and
 * recomputes every cache in one pass. Any change made through the add or remove methods calls
 * MarkDirty, which sets the cache stale again. The group is its own enumerator over the shared
 * cursor in items: MoveNext walks items row by row. Because of this, the search methods run their
 * loops between PushCursor and PopCursor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ElementGroup : LayoutElement, IElementEnumerator, IEnumerator, IEnumerable
{
	internal ElementGroup()
	{
		this.needsRefresh = true;
		this.items = new ElementList2();
	}

	/// <summary>
	/// Each element goes through AddChild, so each gets this group as parent and the group is
	/// marked dirty once per element.
	/// </summary>
	internal ElementGroup(ArrayList elements)
	{
		this.needsRefresh = true;
		this.items = new ElementList2();
		foreach (LayoutElement element in elements)
		{
			this.AddChild(element);
		}
	}

	internal int Count
	{
		get
		{
			return this.items.RowCount;
		}
	}

	/// <summary>
	/// The getter wraps the stored row in a new ElementList. The setter stores value.Flatten()
	/// rather than the ElementList itself.
	/// </summary>
	internal ElementList this[int row]
	{
		get
		{
			return new ElementList(this.items[row]);
		}
		set
		{
			this.items[row] = value.Flatten();
		}
	}

	internal virtual bool AddChild(LayoutElement element)
	{
		this.items.Add(element);
		element.SetParent(this);
		this.MarkDirty();
		return true;
	}

	/// <summary>
	/// Walks the other group with its own cursor and adds each cell's element here through
	/// AddChild, which sets this group as the element's parent.
	/// </summary>
	internal void AddChildren(ElementGroup group)
	{
		foreach (ElementCell cell in group)
		{
			this.AddChild(cell.Element);
		}
	}

	/// <summary>
	/// Concatenates all rows in row order into one list. Row boundaries are lost, so the result's
	/// length equals TotalCount.
	/// </summary>
	internal ArrayList Flatten()
	{
		ArrayList list = new ArrayList();
		for (int row = 0; row < this.items.RowCount; row++)
		{
			for (int index = 0; index < this.items[row].Count; index++)
			{
				list.Add(this.items[row][index]);
			}
		}
		return list;
	}

	/// <summary>
	/// Clears the cached font style as well as setting needsRefresh, so Style is recomputed on the
	/// next read.
	/// </summary>
	internal override void MarkDirty()
	{
		this.commonFontStyle = FontStyle.Undefined;
		this.needsRefresh = true;
		base.MarkDirty();
	}

	internal override void Render(RenderContext context)
	{
		// Draws a 2-unit horizontal highlight line starting at FirstPosition as a marker for the
		// group, then renders each child. Reading FirstPosition can trigger Refresh.
		PointF end = new PointF(this.FirstPosition.X + 2f, this.FirstPosition.Y);
		PaintBrush brush = PaintBrush.CreateLine(this.FirstPosition, end);
		brush.SetBrush(new BrushState(ArgbColor.Highlight));
		context.Add(brush);
		foreach (ElementCell cell in this)
		{
			cell.Element.Render(context);
		}
	}

	/// <summary>
	/// Reuses a single CellSelection per group, so each call overwrites the selection returned by
	/// the previous call. A caller must consume it before calling again.
	/// </summary>
	internal CellSelection LayoutBySortDimension(PageElementSortDimensionEnum dimension, bool descending)
	{
		if (this.pendingLayout == null)
		{
			this.pendingLayout = new CellSelection(dimension, descending);
		}
		else
		{
			this.pendingLayout.Clear();
			this.pendingLayout.Sort(dimension, descending);
		}
		for (int i = 0; i < this.Count; i++)
		{
			for (int j = 0; j < this.items[i].Count; j++)
			{
				this.pendingLayout.Add(new ElementCell(i, j, this.items));
			}
		}
		this.pendingLayout.Sort(dimension, descending);
		return this.pendingLayout;
	}

	/// <summary>
	/// Adds the whole list in one step and marks the group dirty once, unlike calling AddChild for
	/// each element.
	/// </summary>
	internal virtual void AddChildList(ArrayList elements)
	{
		this.items.AddRange(elements);
		foreach (LayoutElement element in elements)
		{
			element.SetParent(this);
		}
		this.MarkDirty();
	}

	/// <summary>
	/// Returns true as soon as any cell holds an ITextSegment. An empty group gives false.
	/// </summary>
	internal bool IsFlat()
	{
		bool result = false;
		foreach (ElementCell cell in this)
		{
			if (cell.Element is ITextSegment)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void RemoveChild(LayoutElement element)
	{
		this.items.Remove(element);
		this.MarkDirty();
	}

	internal override RectangleF Bounds
	{
		get
		{
			if (this.needsRefresh)
			{
				this.Refresh();
			}
			return this.items.Bounds;
		}
		// Assignments are ignored. Bounds always come from items, after a refresh if one is
		// pending.
		set
		{
		}
	}

	internal override string Text
	{
		get
		{
			// Emits one line per row, and every row, including the last, ends with
			// Environment.NewLine.
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < this.items.RowCount; i++)
			{
				foreach (LayoutElement element in this.items[i])
				{
					stringBuilder.Append(element.Text);
				}
				stringBuilder.Append(Environment.NewLine);
			}
			return stringBuilder.ToString();
		}
	}

	internal override RectangleF CurrentCell
	{
		get
		{
			// Requires at least one row with at least one element. The cell of the first element
			// of the first row stands for the whole group.
			ArrayList firstRow = this.items[0];
			return (firstRow[0] as LayoutElement).CurrentCell;
		}
	}

	internal override PointF Position
	{
		get
		{
			if (this.needsRefresh)
			{
				this.Refresh();
			}
			return this.averagePosition;
		}
	}

	internal override float Height
	{
		get
		{
			if (this.needsRefresh)
			{
				this.Refresh();
			}
			return this.averageHeight;
		}
	}

	internal override PointF FirstPosition
	{
		get
		{
			if (this.needsRefresh)
			{
				this.Refresh();
			}
			return this.firstPosition;
		}
		set
		{
			this.firstPosition = value;
		}
	}

	internal override float Density
	{
		get
		{
			if (this.needsRefresh)
			{
				this.Refresh();
			}
			return this.fillRatio;
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (this.needsRefresh)
			{
				this.Refresh();
			}
			return this.commonFontStyle;
		}
	}

	/// <summary>
	/// Taken directly from items. AverageWeight below instead averages the per-row averages.
	/// </summary>
	internal double Weight
	{
		get
		{
			return this.items.AverageWeight;
		}
	}

	ElementCell IElementEnumerator.CurrentCell
	{
		get
		{
			return this.items.Current;
		}
	}

	public override object Current
	{
		get
		{
			return this.items.Current;
		}
	}

	/// <summary>
	/// Count is the number of rows, while this sums the elements in every row.
	/// </summary>
	internal int TotalCount
	{
		get
		{
			int num = 0;
			int row = 0;
			while (row < this.items.RowCount)
			{
				num += this.items[row].Count;
				row++;
			}
			return num;
		}
	}

	internal override bool IsContainer
	{
		get
		{
			return true;
		}
	}

	internal override float MaxSize
	{
		get
		{
			// Starts at negative infinity so that a group with no rows returns 0. A row's signed
			// MaxSize is taken when its absolute value exceeds the current best.
			float num = float.NegativeInfinity;
			for (int i = 0; i < this.Count; i++)
			{
				if (num < Math.Abs(this[i].MaxSize))
				{
					num = this[i].MaxSize;
				}
			}
			if (num == float.NegativeInfinity)
			{
				return 0f;
			}
			return num;
		}
	}

	internal override string Name
	{
		get
		{
			// Returns "" when AllNonEmpty is true, which happens only when every row is empty.
			// Returns the shared name when all elements agree, and "\r\n" as soon as two names
			// differ.
			string text = "";
			if (this.AllNonEmpty())
			{
				return text;
			}
			text = this[0][0].Name;
			foreach (ElementCell cell in this)
			{
				if (text != cell.Element.Name)
				{
					text = "\r\n";
					break;
				}
			}
			return text;
		}
	}

	internal override float AverageWeight
	{
		get
		{
			// Each row counts equally whatever its size. For example, rows averaging 2 and 4 give
			// 3, even if the second row holds ten elements. When every row is empty the sum is
			// discarded and 0 is returned.
			float num = 0f;
			for (int i = 0; i < this.Count; i++)
			{
				num += this[i].AverageWeight;
			}
			if (this.AllNonEmpty())
			{
				return 0f;
			}
			return num / (float)this.Count;
		}
	}

	internal override bool HasContent
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Recursively flattens nested groups, drops any that end up with no elements, then returns the
	/// result of items.Compact. Only base.MarkDirty is called here, so needsRefresh and the cached
	/// font style are left as they were.
	/// </summary>
	internal virtual bool Flatten2()
	{
		foreach (ElementCell cell in this)
		{
			if (cell.Element is ElementGroup)
			{
				ElementGroup group = (ElementGroup)cell.Element;
				group.Flatten2();
				if (group.TotalCount == 0)
				{
					cell.Remove();
				}
			}
		}
		base.MarkDirty();
		return this.items.Compact();
	}

	internal ElementCell CreateCell(int row, int index)
	{
		return new ElementCell(row, index, this.items);
	}

	internal void ResetCache()
	{
		this.items.ResetCache();
	}

	/// <summary>
	/// Returns true only when every row has an ItemCount of zero. A group with no rows also gives
	/// true.
	/// </summary>
	internal bool AllNonEmpty()
	{
		bool result = true;
		for (int row = 0; row < this.items.RowCount; row++)
		{
			if (this[row].ItemCount != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the group itself after resetting the shared cursor. Two enumerations of the same
	/// group at once therefore move one cursor.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	void IElementEnumerator.ResetCursor()
	{
		this.items.ResetCursor();
	}

	bool IElementEnumerator.NextRow
	{
		get
		{
			return this.items.MoveNextRow();
		}
	}

	bool IElementEnumerator.NextItem
	{
		get
		{
			return this.items.MoveNextItem();
		}
	}

	internal IElementEnumerator GetCursor()
	{
		IElementEnumerator result = this;
		result.ResetCursor();
		return result;
	}

	/// <summary>
	/// First tries the next item in the current row. If there is none, it keeps advancing rows
	/// until a row yields an item or the rows run out.
	/// </summary>
	public override bool MoveNext()
	{
		bool flag = this.items.MoveNextItem();
		while (!flag && this.items.MoveNextRow())
		{
			flag = this.items.MoveNextItem();
		}
		return flag;
	}

	public override void Reset()
	{
		this.items.ResetCursor();
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	internal bool IsEmpty()
	{
		return this.items.IsEmpty();
	}

	internal void Insert(LayoutElement element)
	{
		this.items.Insert(element);
	}

	internal CellSelection LayoutWithin(RectangleF area)
	{
		return this.LayoutWithinRect(area, true);
	}

	/// <summary>
	/// Returns null for an empty area. Otherwise a cell qualifies if its bounds intersect the area,
	/// and, when requireContainment is set, also passes GeometryUtil.Contains called with the
	/// element bounds first and the area second.
	/// </summary>
	internal CellSelection LayoutWithinRect(RectangleF area, bool requireContainment)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		CellSelection result = new CellSelection();
		this.items.PushCursor();
		foreach (ElementCell cell in this)
		{
			RectangleF rectangleF = RectangleF.Intersect(cell.Element.Bounds, area);
			if (!rectangleF.IsEmpty)
			{
				if (requireContainment)
				{
					if (GeometryUtil.Contains(cell.Element.Bounds, area))
					{
						result.Add(cell);
					}
				}
				else
				{
					result.Add(cell);
				}
			}
		}
		this.items.PopCursor();
		return result;
	}

	/// <summary>
	/// Moves every element whose overlap with the area exceeds 2 units in both width and height
	/// into a new GroupResult and removes it from this group. Flatten2 then drops emptied
	/// subgroups. The cast shows that GroupResult derives from ElementGroup.
	/// </summary>
	internal GroupResult LayoutGroupWithin(RectangleF area)
	{
		CellSelection selection = this.LayoutCollect(area, 2f, false);
		GroupResult groupResult = new GroupResult();
		foreach (ElementCell cell in selection)
		{
			((ElementGroup)groupResult).AddChild(cell.Element);
			cell.Remove();
		}
		this.Flatten2();
		return groupResult;
	}

	internal CellSelection LayoutWithinTolerance(RectangleF area, float tolerance)
	{
		return this.LayoutCollect(area, tolerance, true);
	}

	/// <summary>
	/// Descends into nested groups, so the result holds leaf cells. Cells found in a subgroup refer
	/// to that subgroup's items.
	/// </summary>
	internal CellSelection CollectFit(RectangleF area, float tolerance)
	{
		CellSelection result = new CellSelection();
		CellSelection selection = this.LayoutWithinTolerance(area, tolerance);
		foreach (ElementCell cell in selection)
		{
			if (cell.Element is ElementGroup)
			{
				result.AddRange(((ElementGroup)cell.Element).CollectFit(area, tolerance));
			}
			else
			{
				result.Add(cell);
			}
		}
		return result;
	}

	/// <summary>
	/// In strict mode the overlap must pass IsSignificant against the tolerance ratio. Otherwise
	/// tolerance is a size the intersection must exceed in both width and height.
	/// </summary>
	internal CellSelection LayoutCollect(RectangleF area, float tolerance, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		CellSelection result = new CellSelection();
		this.items.PushCursor();
		foreach (ElementCell cell in this)
		{
			RectangleF intersection = RectangleF.Intersect(cell.Element.Bounds, area);
			if (intersection.IsEmpty)
			{
				continue;
			}
			if (strict)
			{
				if (ElementGroup.IsSignificant(cell, tolerance, intersection, area))
				{
					result.Add(cell);
				}
			}
			else if (ElementGroup.IsLargerThan(tolerance, intersection))
			{
				result.Add(cell);
			}
		}
		this.items.PopCursor();
		return result;
	}

	/// <summary>
	/// For example, with a 10×10 area, a 4×5 intersection and tolerance 0.1, the area ratio is
	/// 20/100 = 0.2, which exceeds 0.1 and returns true. If that test fails, a width ratio of
	/// exactly 1 in either direction plus an overlap ratio above tolerance also qualifies.
	/// </summary>
	private static bool IsSignificant(ElementCell cell, float tolerance, RectangleF intersection, RectangleF area)
	{
		if (GeometryUtil.Area(intersection) / GeometryUtil.Area(area) > tolerance)
		{
			return true;
		}
		if (GeometryUtil.WidthRatio(cell.Element.Bounds, area) == 1f && GeometryUtil.OverlapRatio(cell.Element.Bounds, area) > tolerance)
		{
			return true;
		}
		if (GeometryUtil.WidthRatio(area, cell.Element.Bounds) != 1f)
		{
			return false;
		}
		return GeometryUtil.OverlapRatio(area, cell.Element.Bounds) > tolerance;
	}

	/// <summary>
	/// Both sides must be strictly greater. With size 2, a 3×1 intersection is rejected.
	/// </summary>
	private static bool IsLargerThan(float size, RectangleF rectangle)
	{
		return rectangle.Width > size && rectangle.Height > size;
	}

	/// <summary>
	/// LayoutDefault looks upward and stops after the first row with matches, skipping rows that do
	/// not align. LayoutFlagged instead stops at the first row that does not align.
	/// </summary>
	internal CellSelection LayoutDefault(ElementCell cell, float horizontalTolerance, float verticalTolerance)
	{
		bool a = false;
		bool b = true;
		return this.CollectBackward(cell.Row, cell.Index, horizontalTolerance, verticalTolerance, a, b);
	}

	internal CellSelection LayoutFlagged(ElementCell cell, float horizontalTolerance, float verticalTolerance)
	{
		bool a = false;
		bool b = true;
		return this.CollectBackward(cell.Row, cell.Index, horizontalTolerance, verticalTolerance, a, b, true);
	}

	/// <summary>
	/// Both of these look downward and stop after the first row with matches. Going downward, a row
	/// that does not align always ends the search.
	/// </summary>
	internal CellSelection LayoutTight(ElementCell cell, float horizontalTolerance, float verticalTolerance)
	{
		bool a = true;
		bool b = true;
		return this.CollectBackward(cell.Row, cell.Index, horizontalTolerance, verticalTolerance, a, b, true);
	}

	internal CellSelection LayoutLoose(ElementCell cell, float horizontalTolerance, float verticalTolerance)
	{
		bool a = true;
		bool b = true;
		return this.CollectBackward(cell.Row, cell.Index, horizontalTolerance, verticalTolerance, a, b);
	}

	/// <summary>
	/// Collects matches in every row below, up to the first row that does not align, then adds
	/// matches from the cell's own row. The anchor's own index is skipped because it can appear
	/// among its row's matches.
	/// </summary>
	internal CellSelection SplitCells(ElementCell cell, float horizontalTolerance, float verticalTolerance)
	{
		bool a = true;
		bool b = false;
		CellSelection result = this.CollectBackward(cell.Row, cell.Index, horizontalTolerance, verticalTolerance, a, b);
		ArrayList arrayList = this.FindMatches(cell.Element, this[cell.Row], verticalTolerance, horizontalTolerance);
		foreach (int index in arrayList)
		{
			if (index == cell.Index)
			{
				continue;
			}
			result.Insert(new ElementCell(cell.Row, index, this.items));
		}
		return result;
	}

	/// <summary>
	/// Same as SplitCells but looks upward through every aligned row, skipping rows that do not
	/// align instead of stopping at them.
	/// </summary>
	internal CellSelection SplitColumns(ElementCell cell, float horizontalTolerance, float verticalTolerance)
	{
		bool a = false;
		bool b = false;
		CellSelection result = this.CollectBackward(cell.Row, cell.Index, horizontalTolerance, verticalTolerance, a, b);
		ArrayList arrayList = this.FindMatches(cell.Element, this[cell.Row], verticalTolerance, horizontalTolerance);
		foreach (int index in arrayList)
		{
			if (index == cell.Index)
			{
				continue;
			}
			result.Insert(new ElementCell(cell.Row, index, this.items));
		}
		return result;
	}

	internal CellSelection LayoutNarrow(ElementCell cell, float horizontalTolerance, float verticalTolerance)
	{
		bool a = true;
		bool b = false;
		return this.CollectForward(cell.Row, cell.Index, horizontalTolerance, verticalTolerance, a, b);
	}

	internal CellSelection LayoutWide(ElementCell cell, float horizontalTolerance, float verticalTolerance)
	{
		bool a = false;
		bool b = false;
		return this.CollectForward(cell.Row, cell.Index, horizontalTolerance, verticalTolerance, a, b);
	}

	/// <summary>
	/// Scans from the start row downward, beginning each row, including the start row, at index 0,
	/// and skips the anchor and BoxElements. With limitRight, a row's scan ends at the first
	/// element whose right edge passes the anchor's right edge, and the left-edge test is dropped.
	/// Without it, an element needs a left edge at or right of the anchor's. With firstOnly, the
	/// first match is returned at once.
	/// </summary>
	private CellSelection CollectForward(int startRow, int startIndex, float horizontalTolerance, float verticalTolerance, bool limitRight, bool firstOnly)
	{
		CellSelection result = new CellSelection();
		LayoutElement anchor = this[startRow][startIndex];
		for (int row = startRow; row < this.Count; row++)
		{
			bool more = this.items[row].Count != 0;
			int index = 0;
			while (more)
			{
				if (row != startRow || index != startIndex)
				{
					LayoutElement element = this[row][index];
					if (!(element is BoxElement))
					{
						more = !limitRight || element.Bounds.Right <= anchor.Bounds.Right;
						if (more)
						{
							bool overlaps = GeometryUtil.OverlapsVertically(anchor, element);
							bool aligned = limitRight || element.Bounds.Left >= anchor.Bounds.Left;
							if (overlaps && aligned)
							{
								result.Add(new ElementCell(row, index, this.items));
								if (firstOnly)
								{
									return result;
								}
							}
						}
					}
				}
				more = more && index + 1 < this.items[row].Count;
				index++;
			}
		}
		return result;
	}

	private CellSelection CollectBackward(int startRow, int startIndex, float horizontalTolerance, float verticalTolerance, bool forward, bool stopAfterMatch)
	{
		return this.CollectBackward(startRow, startIndex, horizontalTolerance, verticalTolerance, forward, stopAfterMatch, false);
	}

	/// <summary>
	/// The start row itself is never examined because row moves before the first test. Rows with no
	/// items or empty bounds are passed over. All matches from a row are added together, and
	/// stopAfterMatch ends the search after the first row that has any.
	/// </summary>
	private CellSelection CollectBackward(int startRow, int startIndex, float horizontalTolerance, float verticalTolerance, bool forward, bool stopAfterMatch, bool stopAtGap)
	{
		CellSelection result = new CellSelection();
		LayoutElement anchor = this[startRow][startIndex];
		int row = startRow;
		ElementList anchorRow = this[startRow];
		while (true)
		{
			if (forward)
			{
				row++;
				if (row >= this.Count)
				{
					break;
				}
			}
			else
			{
				row--;
				if (row < 0)
				{
					break;
				}
			}
			ElementList current = this[row];
			if (current.ItemCount == 0 || current.Bounds.IsEmpty)
			{
				continue;
			}
			if (!GeometryUtil.LinesAlign(anchorRow, current))
			{
				if (forward || stopAtGap)
				{
					break;
				}
				continue;
			}
			ArrayList arrayList = this.FindMatches(anchor, current, verticalTolerance, horizontalTolerance);
			if (arrayList.Count == 0)
			{
				continue;
			}
			foreach (int index in arrayList)
			{
				result.Add(new ElementCell(row, index, this.items));
			}
			if (stopAfterMatch)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the indices of non-box elements within horizontalTolerance of the anchor that are
	/// either aligned with it or within verticalTolerance vertically.
	/// </summary>
	private ArrayList FindMatches(LayoutElement anchor, ElementList row, float verticalTolerance, float horizontalTolerance)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < row.ItemCount; i++)
		{
			LayoutElement element = row[i];
			if (element is BoxElement)
			{
				continue;
			}
			if (!(GeometryUtil.HorizontalDistance(anchor, element) < horizontalTolerance))
			{
				continue;
			}
			if (GeometryUtil.IsAligned(anchor, element) || GeometryUtil.VerticalDistance(anchor, element) < verticalTolerance)
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// After sorting its own rows, the group re-inserts itself into its parent, which must be an
	/// ElementGroup, so that the parent's order reflects the new bounds.
	/// </summary>
	private void UpdateOrder()
	{
		this.items.Sort();
		if (this.Parent != null)
		{
			((ElementGroup)this.Parent).Insert(this);
		}
	}

	private void Refresh()
	{
		// Cleared first because UpdateFillRatio reads Bounds, which would call Refresh again if
		// the flag were still set. UpdateOrder runs before UpdateFirstPosition so that the first
		// element is taken after sorting.
		this.needsRefresh = false;
		if (this.AllNonEmpty())
		{
			this.averagePosition = default(PointF);
			this.averageHeight = 0f;
			this.firstPosition = default(PointF);
			this.fillRatio = 0f;
			this.commonFontStyle = FontStyle.Undefined;
			return;
		}
		this.items.PushCursor();
		this.UpdateOrder();
		this.UpdateAveragePosition();
		this.UpdateAverageHeight();
		this.UpdateFirstPosition();
		this.UpdateFillRatio();
		this.UpdateFontStyle();
		this.items.PopCursor();
	}

	private void UpdateAveragePosition()
	{
		this.averagePosition = ElementGroup.AddChildList(this);
	}

	private void UpdateAverageHeight()
	{
		this.averageHeight = ElementGroup.GetAverageHeight(this);
	}

	private void UpdateFirstPosition()
	{
		// Reached only from Refresh after AllNonEmpty has returned false, yet the first row itself
		// may still be empty, in which case this throws.
		if (this.items.RowCount == 0 || this.items[0].Count == 0)
		{
			throw new InvalidOperationException("");
		}
		this.firstPosition = ((LayoutElement)this.items[0][0]).FirstPosition;
	}

	private void UpdateFillRatio()
	{
		this.fillRatio = ElementGroup.GetFillRatio(this, this.Bounds.Width, this.Bounds.Height);
	}

	private void UpdateFontStyle()
	{
		this.commonFontStyle = ElementGroup.GetCommonFontStyle(this);
	}

	/// <summary>
	/// Undefined for no cells, the shared style if every cell agrees, and Mixed at the first
	/// difference.
	/// </summary>
	internal static FontStyle GetCommonFontStyle(IEnumerable cells)
	{
		FontStyle fontStyle = FontStyle.Undefined;
		bool flag = true;
		foreach (ElementCell cell in cells)
		{
			if (flag)
			{
				fontStyle = cell.Element.Style;
				flag = false;
			}
			else if (fontStyle != cell.Element.Style)
			{
				return FontStyle.Mixed;
			}
		}
		return fontStyle;
	}

	/// <summary>
	/// Returns the mean of the element positions. With no cells both divisions are 0/0 and give
	/// NaN.
	/// </summary>
	internal static PointF AddChildList(IEnumerable cells)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		foreach (object obj in cells)
		{
			ElementCell cell = (ElementCell)obj;
			LayoutElement element = cell.Element;
			num += element.Position.X;
			num2 += element.Position.Y;
			num3 += 1f;
		}
		return new PointF(num / num3, num2 / num3);
	}

	/// <summary>
	/// With no cells the division gives NaN. Refresh calls it only after AllNonEmpty has returned
	/// false.
	/// </summary>
	internal static float GetAverageHeight(IEnumerable cells)
	{
		float num = 0f;
		int num2 = 0;
		foreach (object obj in cells)
		{
			ElementCell cell = (ElementCell)obj;
			LayoutElement element = cell.Element;
			num += element.Height;
			num2++;
		}
		return num / (float)num2;
	}

	/// <summary>
	/// A PositionedItem counts its full area, while other elements count area times Density. For
	/// example, in a 10×10 group, a 5×4 text element with density 0.5 gives 10 and a 2×3
	/// PositionedItem gives 6, so the ratio is 16/100 = 0.16. A zero group area returns 0.
	/// </summary>
	internal static float GetFillRatio(IEnumerable cells, float width, float height)
	{
		float num = 0f;
		foreach (object obj in cells)
		{
			ElementCell cell = (ElementCell)obj;
			LayoutElement element = cell.Element;
			if (element is PositionedItem)
			{
				num += element.Bounds.Width * element.Bounds.Height;
			}
			else
			{
				num += element.Density * element.Bounds.Width * element.Bounds.Height;
			}
		}
		if (width * height == 0f)
		{
			return 0f;
		}
		return num / (width * height);
	}

	static ElementGroup()
	{
		ElementGroup.noIndex = -1;
		ElementGroup.positiveInfinity = float.PositiveInfinity;
	}
}
