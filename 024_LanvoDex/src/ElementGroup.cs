/*
 * Holds layout elements in the rows of an ElementStore and acts as its own cursor and enumerator
 * over them. Adding or removing elements marks the group dirty. The cached aggregates (Bounds,
 * Center, Width, Anchor, Area, FontStyle) are then rebuilt lazily by Recalculate on the next read.
 * Selection methods walk the rows, either against a rectangle or relative to an anchor cursor, and
 * return ElementSelection objects holding ElementCursor positions into the same store. Enumeration
 * moves the store's single shared position, so the region scans save and restore store state to
 * avoid disturbing a caller's loop.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ElementGroup : LayoutElement, ICursor, IEnumerator, IEnumerable
{
	/// <summary>
	/// Starts dirty so that the first read of any cached property runs Recalculate.
	/// </summary>
	internal ElementGroup()
	{
		dirty = true;
		store = new ElementStore();
	}

	/// <summary>
	/// Each element goes through AddElement, so each gets its parent set and raises its own layout
	/// change; AddRange does the same work with one notification.
	/// </summary>
	internal ElementGroup(ArrayList elements)
	{
		dirty = true;
		store = new ElementStore();
		foreach (LayoutElement element in elements)
		{
			AddElement(element);
		}
	}

	/// <summary>
	/// The base version never rejects: it stores the element, points the element's parent at this
	/// group, invalidates the cached aggregates and returns true.
	/// </summary>
	internal virtual bool AddElement(LayoutElement element)
	{
		store.Add(element);
		element.SetParent(this);
		OnLayoutChanged();
		return true;
	}

	/// <summary>
	/// Enumerating the source group moves that group's own cursor. Nothing here removes the
	/// elements from the source group.
	/// </summary>
	internal void AppendGroup(ElementGroup group)
	{
		foreach (ElementCursor item in group)
		{
			AddElement(item.Current);
		}
	}

	/// <summary>
	/// Flattens the rows in row-major order; for example, rows [a, b] and [c] give [a, b, c].
	/// </summary>
	internal ArrayList GetElements()
	{
		ArrayList elements = new ArrayList();
		for (int row = 0; row < Count; row++)
		{
			for (int column = 0; column < store.GetRow(row).Count; column++)
			{
				elements.Add(store.GetRow(row)[column]);
			}
		}
		return elements;
	}

	/// <summary>
	/// Clearing fontStyle and setting dirty makes the next read of any cached property run
	/// Recalculate.
	/// </summary>
	internal override void OnLayoutChanged()
	{
		fontStyle = FontStyle.Undefined;
		dirty = true;
		base.OnLayoutChanged();
	}

	internal override void Draw(Document2 document)
	{
		PointF end = default(PointF);
		PointF start = Anchor;
		end = new PointF(start.X + 2f, Anchor.Y);
		AxisPolygon marker = AxisPolygon.CreateLine(Anchor, end);
		marker.SetStyle(new BasicShape(ArgbColor.MarkerColor));
		document.AddShape(marker);
		foreach (ElementCursor item in this)
		{
			item.Current.Draw(document);
		}
	}

	/// <summary>
	/// One cached selection is reused across calls, so a result returned earlier is cleared and
	/// refilled by the next call.
	/// </summary>
	internal ElementSelection SelectByDimension(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (sortedSelection == null)
		{
			sortedSelection = new ElementSelection(dimension, ascending);
		}
		else
		{
			sortedSelection.Clear();
			sortedSelection.Sort(dimension, ascending);
		}
		for (int row = 0; row < Count; row++)
		{
			for (int column = 0; column < store.GetRow(row).Count; column++)
			{
				sortedSelection.Add(new ElementCursor(row, column, store));
			}
		}
		// This sort orders every cursor just added, covering both the new and the reused
		// selection.
		sortedSelection.Sort(dimension, ascending);
		return sortedSelection;
	}

	/// <summary>
	/// The store receives the whole list at once, and the layout change is raised once after all
	/// parents are set.
	/// </summary>
	internal virtual void AddRange(ArrayList elements)
	{
		store.AddRange(elements);
		foreach (LayoutElement element in elements)
		{
			element.SetParent(this);
		}
		OnLayoutChanged();
	}

	/// <summary>
	/// Returns true as soon as any child is an ImageNode; the early break leaves the shared cursor
	/// partway through.
	/// </summary>
	internal bool HasTextRuns()
	{
		bool result = false;
		foreach (ElementCursor item in this)
		{
			if (item.Current is ImageNode)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void RemoveElement(LayoutElement element)
	{
		store.Remove(element);
		OnLayoutChanged();
	}

	/// <summary>
	/// ICursor.Reset, IEnumerator.Reset and the public Reset all end in store.Reset, so every view
	/// of the group shares one position.
	/// </summary>
	void ICursor.Reset()
	{
		store.Reset();
	}

	public override void Reset()
	{
		store.Reset();
	}

	void IEnumerator.Reset()
	{
		((LayoutElement)this).Reset();
	}

	bool ICursor.NextRow()
	{
		return store.MoveNextRow();
	}

	bool ICursor.NextColumn()
	{
		return store.MoveNextColumn();
	}

	/// <summary>
	/// When a row has no further column, rows are advanced until one yields a column. For rows [a],
	/// [], [b]: after a, the column move fails, the empty row yields nothing, and the third row
	/// yields b. Returns false only when MoveNextRow fails.
	/// </summary>
	public override bool AdvanceNext()
	{
		bool moved = store.MoveNextColumn();
		while (!moved)
		{
			if (!store.MoveNextRow())
			{
				return false;
			}
			moved = store.MoveNextColumn();
		}
		return moved;
	}

	/// <summary>
	/// Returns the group itself after rewinding, so only one cursor per group is active at a time.
	/// </summary>
	internal ICursor GetCursor()
	{
		ICursor cursor = this;
		cursor.Reset();
		return cursor;
	}

	/// <summary>
	/// Same object as GetCursor: nested foreach loops over one group share and reset the same
	/// position.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((LayoutElement)this).GetEnumerator();
	}

	internal bool HasItems()
	{
		return store.HasItems();
	}

	/// <summary>
	/// Passes insideOnly as true, so an element must also satisfy GeometryUtil.IsInside against the
	/// region, not merely intersect it.
	/// </summary>
	internal ElementSelection SelectIntersecting(RectangleF region)
	{
		return SelectRegion(region, true);
	}

	/// <summary>
	/// Keeps children whose intersection with the region is wider and taller than 2, copies them
	/// into a new PageRenderer and calls Commit on each cursor. Then it collapses this group's
	/// nested groups. An empty region gives an empty selection here instead of null.
	/// </summary>
	internal PageRenderer BuildTree(RectangleF region)
	{
		ElementSelection selection = SelectWithinScaled(region, 2f, false) ?? new ElementSelection();
		PageRenderer renderer = new PageRenderer();
		foreach (ElementCursor item in selection)
		{
			((ElementGroup)renderer).AddElement(item.Current);
			item.Commit();
		}
		CollapseNested();
		return renderer;
	}

	/// <summary>
	/// An empty region returns null rather than an empty selection, so callers fall back with ??.
	/// </summary>
	internal ElementSelection SelectRegion(RectangleF region, bool insideOnly)
	{
		if (region.IsEmpty)
		{
			return null;
		}
		ElementSelection selection = new ElementSelection();
		// Saving the store state before the foreach, and restoring it after, puts back the
		// position of any enumeration the caller was running.
		store.SaveState();
		foreach (ElementCursor item in this)
		{
			RectangleF intersection = RectangleF.Intersect(item.Current.Bounds, region);
			if (!intersection.IsEmpty && (!insideOnly || GeometryUtil.IsInside(item.Current.Bounds, region)))
			{
				selection.Add(item);
			}
		}
		store.RestoreState();
		return selection;
	}

	internal ElementSelection SelectWithin(RectangleF region, float threshold)
	{
		return SelectWithinScaled(region, threshold, true);
	}

	/// <summary>
	/// Recurses into child groups and adds their qualifying leaves instead of the group, flattening
	/// the hierarchy. Cursors from nested results point into the nested groups' stores.
	/// </summary>
	internal ElementSelection SelectNested(RectangleF region, float threshold)
	{
		ElementSelection selection = new ElementSelection();
		ElementSelection within = SelectWithin(region, threshold) ?? new ElementSelection();
		foreach (ElementCursor item in within)
		{
			if (item.Current is ElementGroup)
			{
				selection.AddRange(((ElementGroup)item.Current).SelectNested(region, threshold));
			}
			else
			{
				selection.Add(item);
			}
		}
		return selection;
	}

	/// <summary>
	/// The scaled flag picks the relative overlap test; otherwise the intersection only has to
	/// exceed threshold in both width and height.
	/// </summary>
	internal ElementSelection SelectWithinScaled(RectangleF region, float threshold, bool scaled)
	{
		if (region.IsEmpty)
		{
			return null;
		}
		ElementSelection selection = new ElementSelection();
		store.SaveState();
		foreach (ElementCursor item in this)
		{
			RectangleF intersection = RectangleF.Intersect(item.Current.Bounds, region);
			if (!intersection.IsEmpty && (scaled ? IsSignificantOverlap(item, threshold, intersection, region) : IsLargerThan(threshold, intersection)))
			{
				selection.Add(item);
			}
		}
		store.RestoreState();
		return selection;
	}

	/// <summary>
	/// The first test compares intersection area with region area. For example, a 10x10 region
	/// (area 100) and a 6x10 intersection (area 60) give 0.6, which passes a threshold of 0.5. The
	/// later tests apply the GeometryUtil cover and overlap checks in each direction between
	/// element and region.
	/// </summary>
	private static bool IsSignificantOverlap(ElementCursor item, float threshold, RectangleF intersection, RectangleF region)
	{
		if (GeometryUtil.Area(intersection) / GeometryUtil.Area(region) > threshold)
		{
			return true;
		}
		if (GeometryUtil.CoverRatio(item.Current.Bounds, region) == 1f && GeometryUtil.OverlapFraction(item.Current.Bounds, region) > threshold)
		{
			return true;
		}
		if (GeometryUtil.CoverRatio(region, item.Current.Bounds) != 1f)
		{
			return false;
		}
		return GeometryUtil.OverlapFraction(region, item.Current.Bounds) > threshold;
	}

	/// <summary>
	/// Both dimensions must exceed size; with size 2, a 3x1.5 rectangle fails on its height.
	/// </summary>
	private static bool IsLargerThan(float size, RectangleF rectangle)
	{
		if (rectangle.Width > size)
		{
			return rectangle.Height > size;
		}
		return false;
	}

	/// <summary>
	/// These cursor-based selectors differ only in the direction, firstOnly and stopOnGap flags
	/// passed to ScanRows. This one scans rows before the cursor's row and keeps only the first row
	/// with matches.
	/// </summary>
	internal ElementSelection SelectFromElement(ElementCursor cursor, float maxVertical, float maxHorizontal)
	{
		bool forward = false;
		bool firstOnly = true;
		return ScanRows(cursor.Row, cursor.Column, maxVertical, maxHorizontal, forward, firstOnly);
	}

	/// <summary>
	/// Same as SelectFromElement, except the backward scan ends at the first row that does not
	/// overlap the anchor row instead of skipping it.
	/// </summary>
	internal ElementSelection SelectFromElementClipped(ElementCursor cursor, float maxVertical, float maxHorizontal)
	{
		bool forward = false;
		bool firstOnly = true;
		return ScanRows(cursor.Row, cursor.Column, maxVertical, maxHorizontal, forward, firstOnly, true);
	}

	internal ElementSelection SelectOverlapping(ElementCursor cursor, float maxVertical, float maxHorizontal)
	{
		bool forward = true;
		bool firstOnly = true;
		return ScanRows(cursor.Row, cursor.Column, maxVertical, maxHorizontal, forward, firstOnly, true);
	}

	internal ElementSelection SelectContained(ElementCursor cursor, float maxVertical, float maxHorizontal)
	{
		bool forward = true;
		bool firstOnly = true;
		return ScanRows(cursor.Row, cursor.Column, maxVertical, maxHorizontal, forward, firstOnly);
	}

	/// <summary>
	/// Gathers matches from all following overlapping rows, then adds near neighbours in the
	/// cursor's own row other than the cursor itself.
	/// </summary>
	internal ElementSelection SelectColumn(ElementCursor cursor, float maxVertical, float maxHorizontal)
	{
		bool forward = true;
		bool firstOnly = false;
		ElementSelection selection = ScanRows(cursor.Row, cursor.Column, maxVertical, maxHorizontal, forward, firstOnly);
		foreach (int column in FindNearColumns(cursor.Current, this[cursor.Row], maxHorizontal, maxVertical))
		{
			if (column != cursor.Column)
			{
				selection.Include(new ElementCursor(cursor.Row, column, store));
			}
		}
		return selection;
	}

	/// <summary>
	/// Mirrors SelectColumn, but scans the rows before the cursor's row and skips rows that do not
	/// overlap instead of stopping.
	/// </summary>
	internal ElementSelection SelectRow(ElementCursor cursor, float maxVertical, float maxHorizontal)
	{
		bool forward = false;
		bool firstOnly = false;
		ElementSelection selection = ScanRows(cursor.Row, cursor.Column, maxVertical, maxHorizontal, forward, firstOnly);
		foreach (int column in FindNearColumns(cursor.Current, this[cursor.Row], maxHorizontal, maxVertical))
		{
			if (column != cursor.Column)
			{
				selection.Include(new ElementCursor(cursor.Row, column, store));
			}
		}
		return selection;
	}

	/// <summary>
	/// ScanAligned ignores both distance limits and selects by shared baseline instead.
	/// </summary>
	internal ElementSelection SelectAbove(ElementCursor cursor, float maxVertical, float maxHorizontal)
	{
		bool leftward = true;
		bool firstOnly = false;
		return ScanAligned(cursor.Row, cursor.Column, maxVertical, maxHorizontal, leftward, firstOnly);
	}

	internal ElementSelection SelectBelow(ElementCursor cursor, float maxVertical, float maxHorizontal)
	{
		bool leftward = false;
		bool firstOnly = false;
		return ScanAligned(cursor.Row, cursor.Column, maxVertical, maxHorizontal, leftward, firstOnly);
	}

	/// <summary>
	/// Depth first: each child group collapses its own children before its TotalCount is checked,
	/// so a group emptied by that inner collapse is committed too. The result comes from
	/// store.Compact.
	/// </summary>
	internal virtual bool CollapseNested()
	{
		foreach (ElementCursor item in this)
		{
			if (item.Current is ElementGroup)
			{
				ElementGroup group = (ElementGroup)item.Current;
				group.CollapseNested();
				if (group.TotalCount == 0)
				{
					item.Commit();
				}
			}
		}
		base.OnLayoutChanged();
		return store.Compact();
	}

	internal ElementCursor CreatePosition(int row, int column)
	{
		return new ElementCursor(row, column, store);
	}

	internal void ClearItems()
	{
		store.Clear();
	}

	/// <summary>
	/// Returns true only when every row reports a TotalCount2 of zero, which includes having no
	/// rows at all. Recalculate, Text and AverageHeight treat this as the empty case.
	/// </summary>
	internal bool AllVisible()
	{
		bool result = true;
		for (int row = 0; row < store.RowCount(); row++)
		{
			if (this[row].TotalCount2 != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void RefreshElement(LayoutElement element)
	{
		store.Refresh(element);
	}

	/// <summary>
	/// After this store recomputes its bounds, the parent's store refreshes this group's entry; the
	/// parent is cast to ElementGroup.
	/// </summary>
	private void RefreshBounds()
	{
		store.RefreshBounds();
		if (Parent != null)
		{
			((ElementGroup)Parent).RefreshElement(this);
		}
	}

	/// <summary>
	/// Scans every row from the top, skipping the anchor's own position and EmptyLayoutItem
	/// entries. The break leaves only the inner loop; the found check after it returns the
	/// selection when firstOnly is set.
	/// </summary>
	private ElementSelection ScanAligned(int rowIndex, int columnIndex, float maxVertical, float maxHorizontal, bool leftward, bool firstOnly)
	{
		ElementSelection selection = new ElementSelection();
		LayoutElement anchorElement = this[rowIndex][columnIndex];
		bool found = false;
		for (int row = 0; row < Count; row++)
		{
			bool more = store.GetRow(row).Count != 0;
			int column = 0;
			while (more)
			{
				if (row != rowIndex || column != columnIndex)
				{
					LayoutElement candidate = this[row][column];
					if (!(candidate is EmptyLayoutItem))
					{
						// When scanning leftward, the first candidate whose right edge lies past
						// the anchor's right edge ends the scan of that row.
						more = !leftward || candidate.Bounds.Right <= anchorElement.Bounds.Right;
						if (more)
						{
							bool aligned = GeometryUtil.ShareBaseline(anchorElement, candidate);
							bool onSide = leftward || candidate.Bounds.Left >= anchorElement.Bounds.Left;
							if (aligned && onSide)
							{
								selection.Add(new ElementCursor(row, column, store));
								found = true;
								if (firstOnly)
								{
									break;
								}
							}
						}
					}
				}
				// Continues only while the previous checks allowed it and another column remains
				// in this row.
				more = more && column + 1 < store.GetRow(row).Count;
				column++;
			}
			if (found && firstOnly)
			{
				return selection;
			}
		}
		return selection;
	}

	private ElementSelection ScanRows(int rowIndex, int columnIndex, float maxVertical, float maxHorizontal, bool forward, bool firstOnly)
	{
		return ScanRows(rowIndex, columnIndex, maxVertical, maxHorizontal, forward, firstOnly, false);
	}

	/// <summary>
	/// Steps one row at a time away from the anchor row and skips rows with no items or empty
	/// bounds. A row that does not overlap the anchor row ends the scan when moving forward or when
	/// stopOnGap is set; otherwise it is skipped.
	/// </summary>
	private ElementSelection ScanRows(int rowIndex, int columnIndex, float maxVertical, float maxHorizontal, bool forward, bool firstOnly, bool stopOnGap)
	{
		ElementSelection selection = new ElementSelection();
		LayoutElement anchorElement = this[rowIndex][columnIndex];
		int row = rowIndex;
		ShapeGroup anchorRow = this[rowIndex];
		while (true)
		{
			if (forward)
			{
				row++;
				if (row >= Count)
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
			ShapeGroup currentRow = this[row];
			if (currentRow.TotalCount2 == 0 || currentRow.Bounds.IsEmpty)
			{
				continue;
			}
			if (!GeometryUtil.RowsOverlap(anchorRow, currentRow))
			{
				if (forward || stopOnGap)
				{
					break;
				}
				continue;
			}
			ArrayList columns = FindNearColumns(anchorElement, currentRow, maxHorizontal, maxVertical);
			if (columns.Count == 0)
			{
				continue;
			}
			foreach (int column in columns)
			{
				selection.Add(new ElementCursor(row, column, store));
			}
			if (firstOnly)
			{
				break;
			}
		}
		return selection;
	}

	/// <summary>
	/// Returns column indices, not elements. With maxVertical 5 and maxHorizontal 10, a candidate
	/// with a vertical gap of 3 and a horizontal gap of 8 qualifies; one with a horizontal gap of
	/// 12 qualifies only if it intersects the element.
	/// </summary>
	private ArrayList FindNearColumns(LayoutElement element, ShapeGroup row, float maxHorizontal, float maxVertical)
	{
		ArrayList columns = new ArrayList();
		for (int i = 0; i < row.TotalCount2; i++)
		{
			LayoutElement candidate = row[i];
			if (!(candidate is EmptyLayoutItem) && GeometryUtil.VerticalGap(element, candidate) < maxVertical && (GeometryUtil.Intersects(element, candidate) || GeometryUtil.HorizontalGap(element, candidate) < maxHorizontal))
			{
				columns.Add(i);
			}
		}
		return columns;
	}

	private void Recalculate()
	{
		// Cleared first because UpdateArea reads Bounds; while dirty is still set, that read would
		// call Recalculate again.
		dirty = false;
		if (AllVisible())
		{
			center = default(PointF);
			averageWidth = 0f;
			anchor = default(PointF);
			area = 0f;
			fontStyle = FontStyle.Undefined;
		}
		else
		{
			store.SaveState();
			RefreshBounds();
			UpdateCenter();
			UpdateWidth();
			UpdateAnchor();
			UpdateArea();
			UpdateFontStyle();
			store.RestoreState();
		}
	}

	private void UpdateCenter()
	{
		center = AverageCenter(this);
	}

	private void UpdateWidth()
	{
		averageWidth = AverageWidth(this);
	}

	/// <summary>
	/// The anchor is that of the first element in the first row that has any elements. Recalculate
	/// reaches this only after AllVisible returned false.
	/// </summary>
	private void UpdateAnchor()
	{
		int row = 0;
		while (row < store.RowCount() && store.GetRow(row).Count == 0)
		{
			row++;
		}
		if (row == store.RowCount())
		{
			throw new InvalidOperationException(PdfNamedAction.DecodeText("WOoGLArYvPSjDA9nrtUD2YOBqWk27X4oiXcvOKD4iAnv1K3eE49v_8yiiCxuGudJ3y4qEP7z2_7u4BeC9_A4Kw", 4));
		}
		anchor = ((LayoutElement)store.GetRow(row)[0]).Anchor;
	}

	private void UpdateArea()
	{
		area = FillRatio(this, Bounds.Width, Bounds.Height);
	}

	private void UpdateFontStyle()
	{
		fontStyle = CommonFontStyle(this);
	}

	/// <summary>
	/// Returns the first element's style, or Mixed at the first element that differs; an empty
	/// sequence gives Undefined.
	/// </summary>
	internal static FontStyle CommonFontStyle(IEnumerable items)
	{
		FontStyle style = FontStyle.Undefined;
		bool first = true;
		foreach (ElementCursor item in items)
		{
			if (first)
			{
				style = item.Current.FontStyle;
				first = false;
			}
			else if (style != item.Current.FontStyle)
			{
				return FontStyle.Mixed;
			}
		}
		return style;
	}

	/// <summary>
	/// Unweighted mean of the child centers; for example, (0,0) and (4,2) give (2,1).
	/// </summary>
	internal static PointF AverageCenter(IEnumerable items)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;
		foreach (ElementCursor item in items)
		{
			LayoutElement element = item.Current;
			sumX += element.Center.X;
			sumY += element.Center.Y;
			count += 1f;
		}
		return new PointF(sumX / count, sumY / count);
	}

	internal static float AverageWidth(IEnumerable items)
	{
		float sum = 0f;
		int count = 0;
		foreach (ElementCursor item in items)
		{
			LayoutElement element = item.Current;
			sum += element.Width;
			count++;
		}
		return sum / (float)count;
	}

	/// <summary>
	/// ArrayType children count their full bounding area; other children count their area scaled by
	/// their own Area. A 2x3 child with Area 0.5 contributes 3, which gives 0.25 inside a 4x3
	/// group. A zero-area group returns 0.
	/// </summary>
	internal static float FillRatio(IEnumerable items, float width, float height)
	{
		float filled = 0f;
		foreach (ElementCursor item in items)
		{
			LayoutElement element = item.Current;
			if (element is ArrayType)
			{
				filled += element.Bounds.Width * element.Bounds.Height;
			}
			else
			{
				filled += element.Area * element.Bounds.Width * element.Bounds.Height;
			}
		}
		if (width * height == 0f)
		{
			return 0f;
		}
		return filled / (width * height);
	}

	/// <summary>
	/// Counts rows, not elements; TotalCount counts elements.
	/// </summary>
	internal int Count
	{
		get
		{
			return store.RowCount();
		}
	}

	/// <summary>
	/// The getter wraps the row in a new ShapeGroup on each call; the setter replaces the row's
	/// contents with the given group's elements.
	/// </summary>
	internal ShapeGroup this[int index]
	{
		get
		{
			return new ShapeGroup(store.GetRow(index));
		}
		set
		{
			store.SetRow(index, value.GetElements());
		}
	}

	/// <summary>
	/// The setter ignores its value; the bounds always come from the store after any pending
	/// recalculation.
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			if (dirty)
			{
				Recalculate();
			}
			return store.GetBounds();
		}
		set
		{
		}
	}

	/// <summary>
	/// Concatenates the children's labels row by row and appends the result of
	/// PdfNamedAction.DecodeText after every row.
	/// </summary>
	internal override string Label
	{
		get
		{
			StringBuilder builder = new StringBuilder();
			for (int row = 0; row < store.RowCount(); row++)
			{
				foreach (LayoutElement element in store.GetRow(row))
				{
					builder.Append(element.Label);
				}
				builder.Append(PdfNamedAction.DecodeText("", 1));
			}
			return builder.ToString();
		}
	}

	/// <summary>
	/// Taken from the first element of row 0 only.
	/// </summary>
	internal override RectangleF Extent
	{
		get
		{
			ArrayList firstRow = store.GetRow(0);
			return (firstRow[0] as LayoutElement).Extent;
		}
	}

	internal override PointF Center
	{
		get
		{
			if (dirty)
			{
				Recalculate();
			}
			return center;
		}
	}

	internal override float Width
	{
		get
		{
			if (dirty)
			{
				Recalculate();
			}
			return averageWidth;
		}
	}

	/// <summary>
	/// A value set here is overwritten by the next Recalculate while the group is dirty.
	/// </summary>
	internal override PointF Anchor
	{
		get
		{
			if (dirty)
			{
				Recalculate();
			}
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}

	internal override float Area
	{
		get
		{
			if (dirty)
			{
				Recalculate();
			}
			return area;
		}
	}

	internal override FontStyle FontStyle
	{
		get
		{
			if (dirty)
			{
				Recalculate();
			}
			return fontStyle;
		}
	}

	internal double Ratio
	{
		get
		{
			return store.Ratio();
		}
	}

	ElementCursor ICursor.Current
	{
		get
		{
			return store.Current();
		}
	}

	public override object CurrentItem
	{
		get
		{
			return store.Current();
		}
	}

	internal int TotalCount
	{
		get
		{
			int total = 0;
			for (int row = 0; row < store.RowCount(); row++)
			{
				total += store.GetRow(row).Count;
			}
			return total;
		}
	}

	internal override bool IsVisible
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Compares the absolute row height but keeps the signed value. Rows of -5 then 3 first store
	/// -5, then store 3 because -5 &lt; 3. With no rows, it returns 0.
	/// </summary>
	internal override float MaxHeight
	{
		get
		{
			float maxHeight = float.NegativeInfinity;
			for (int row = 0; row < Count; row++)
			{
				if (maxHeight < Math.Abs(this[row].MaxHeight))
				{
					maxHeight = this[row].MaxHeight;
				}
			}
			if (maxHeight == float.NegativeInfinity)
			{
				return 0f;
			}
			return maxHeight;
		}
	}

	/// <summary>
	/// Returns the first element's Text when every element shares it, otherwise the DecodeText
	/// result; an empty group gives an empty string.
	/// </summary>
	internal override string Text
	{
		get
		{
			string text = "";
			if (AllVisible())
			{
				return text;
			}
			int first = 0;
			// AllVisible returned false, so some row has items and this loop ends.
			while (this[first].TotalCount2 == 0)
			{
				first++;
			}
			text = this[first][0].Text;
			foreach (ElementCursor item in this)
			{
				if (text != item.Current.Text)
				{
					text = PdfNamedAction.DecodeText("", 10);
					break;
				}
			}
			return text;
		}
	}

	/// <summary>
	/// Averages the row averages, not the elements, and empty rows still count in the divisor; rows
	/// averaging 10 and 20 give 15.
	/// </summary>
	internal override float AverageHeight
	{
		get
		{
			float total = 0f;
			for (int row = 0; row < Count; row++)
			{
				total += this[row].AverageHeight;
			}
			if (AllVisible())
			{
				return 0f;
			}
			return total / Count;
		}
	}

	internal override bool IsLeaf
	{
		get
		{
			return true;
		}
	}

	static ElementGroup()
	{
		invalidIndex = -1;
		unboundedValue = float.PositiveInfinity;
	}
}
