/*
 * Groups layout elements into rows by vertical position, keeps each row ordered by X, and tracks a
 * rectangle covering everything added. A row and cell cursor, reset to -1/-1, is moved by
 * AdvanceRow and AdvanceCell, and AdvanceCell skips EmptyElement cells. AddItem saves the cursor
 * and scans rows until the first one with a non-empty cell decides where the item goes: into that
 * row, into a new row just before it, or into a row appended at the end. It then restores the
 * cursor. When merging is requested, adjacent text elements with the same CodeKey name, style and
 * size can be folded together, and Bounds and MeasureHeight compute figures from the stored rows.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;

internal class FlowLayout {
	private readonly ArrayList rows = new ArrayList();
	private int rowIndex;
	private int cellIndex;
	/// <summary>
	/// Holds row and cell pairs, pushed row first, so RestoreCursor pops them in reverse; each
	/// SaveCursor needs a matching RestoreCursor.
	/// </summary>
	private readonly Stack cursorStack = new Stack();
	/// <summary>
	/// Static, so it is shared by every instance; it starts true and is changed through Editable.
	/// </summary>
	private static bool readOnly;
	private static readonly string breakMarker;
	private static readonly string lineMarker;
	private static readonly float tolerance;
	private RectangleF bounds;

	static FlowLayout()
	{
		readOnly = true;
		breakMarker = PdfNamedAction.b("", 17);
		lineMarker = PdfNamedAction.b("", 17);
		tolerance = 0.15f;
	}

	#region Constructor
	internal FlowLayout()
	{
		ResetCursor();
	}
	#endregion

	/// <summary>
	/// After each RemoveAt the index steps back so the shifted neighbour is not skipped. Returns
	/// true if at least one row became empty and was dropped.
	/// </summary>
	internal bool RemoveBreakItems()
	{
		bool removedRow = false;
		for (int r = 0; r < Count; r++)
		{
			ArrayList row = (ArrayList)rows[r];
			for (int i = 0; i < row.Count; i++)
			{
				LayoutElement item = (LayoutElement)row[i];
				if (item is EmptyElement)
				{
					row.RemoveAt(i);
					i--;
				}
			}
			if (row.Count == 0)
			{
				rows.RemoveAt(r);
				r--;
				removedRow = true;
			}
		}
		return removedRow;
	}

	internal void SaveCursor()
	{
		cursorStack.Push(rowIndex);
		cursorStack.Push(cellIndex);
	}

	internal void RestoreCursor()
	{
		cellIndex = (int)cursorStack.Pop();
		rowIndex = (int)cursorStack.Pop();
	}

	internal void AddRow(ArrayList row)
	{
		rows.Add(row);
	}

	internal void Add(LayoutElement item)
	{
		AddItem(item, false);
	}

	internal void AddItem(LayoutElement item, bool merge)
	{
		SaveCursor();
		bool placed = false;
		ResetCursor();
		while (!placed && AdvanceRow())
		{
			if (AdvanceCell())
			{
				bool overlaps = GeometryUtil.OverlapsVertically(item, CurrentCursor.Element);
				// Counts as the same line when Location.Y differs by at most 0.15 or Bounds.Y by
				// at most 1.5; for example, Y values of 100.1 and 100.0 match.
				bool sameLine = GeometryUtil.NearlyEqual(item.Location.Y, CurrentCursor.Element.Location.Y, tolerance)
					|| GeometryUtil.NearlyEqual(item.Bounds.Y, CurrentCursor.Element.Bounds.Y, 1.5);
				if (sameLine && overlaps)
				{
					bool isGroup = item is LayoutElementGroup || CurrentCursor.Element is LayoutElementGroup;
					InsertIntoRow(item, merge, isGroup);
				}
				else
				{
					// The new row goes in at rowIndex, ahead of the row just compared, because the
					// item is not on that row's line.
					ArrayList row = new ArrayList();
					row.Add(item);
					rows.Insert(rowIndex, row);
				}
				placed = true;
			}
			else
			{
				// Reached when the row holds no non-empty cell.
				placed = TryAddToEmptyRow(item);
			}
		}
		if (!placed)
		{
			AppendRow(item);
		}
		// Bounds grow with every item, and restoring the cursor leaves the caller's position
		// unchanged.
		ExpandBounds(item);
		RestoreCursor();
	}

	internal void AddAll(ArrayList items)
	{
		foreach (object item in items)
		{
			Add(item as LayoutElement);
		}
	}

	/// <summary>
	/// Resets cellIndex to -1 so the next AdvanceCell lands on cell 0. On the last row it returns
	/// false and moves nothing.
	/// </summary>
	internal bool AdvanceRow()
	{
		if (rowIndex < rows.Count - 1)
		{
			rowIndex++;
			cellIndex = -1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// hasNext is read before the increment, so once the last cell has been passed, cellIndex sits
	/// one past the end and the method returns false.
	/// </summary>
	internal bool AdvanceCell()
	{
		if (rowIndex == -1)
		{
			return false;
		}
		bool hasNext;
		do
		{
			hasNext = cellIndex < ((ArrayList)rows[rowIndex]).Count - 1;
			cellIndex++;
			if (hasNext)
			{
				CurrentCursor.Refresh();
				if (!(CurrentCursor.Element is EmptyElement))
				{
					return true;
				}
			}
		}
		while (hasNext);
		return false;
	}

	internal void RemoveItem(LayoutElement item)
	{
		ArrayList row = null;
		for (int r = 0; r < rows.Count; r++)
		{
			row = (ArrayList)rows[r];
			// The row is matched by exact equality with the Y of its first element.
			if (item.Location.Y == ((LayoutElement)row[0]).Location.Y)
			{
				break;
			}
		}
		if (row != null)
		{
			row.Remove(item);
		}
	}

	internal void ResetCursor()
	{
		rowIndex = -1;
		cellIndex = -1;
	}

	internal void Clear()
	{
		rows.Clear();
	}

	/// <summary>
	/// Example: with bounds X 10 and width 20, an item spanning 5 to 35 first widens the bounds to
	/// X 5 and width 25, then to width 30, so the right edge reaches 35.
	/// </summary>
	internal void ExpandBounds(LayoutElement item)
	{
		if (bounds.IsEmpty)
		{
			bounds = item.Bounds;
			return;
		}
		if (item.Bounds.Left < bounds.Left)
		{
			bounds.Width += bounds.Left - item.Bounds.Left;
			bounds.X = item.Bounds.X;
		}
		if (item.Bounds.Right > bounds.Right)
		{
			bounds.Width += item.Bounds.Right - bounds.Right;
		}
		if (item.Bounds.Top < bounds.Top)
		{
			bounds.Height += bounds.Top - item.Bounds.Top;
			bounds.Y = item.Bounds.Y;
		}
		if (item.Bounds.Bottom > bounds.Bottom)
		{
			bounds.Height += item.Bounds.Bottom - bounds.Bottom;
		}
	}

	/// <summary>
	/// Rebuilds the bounds from scratch and skips EmptyElement cells. After the first rectangle is
	/// taken, empty rectangles are skipped as well.
	/// </summary>
	internal void ComputeBounds()
	{
		RectangleF union = default(RectangleF);
		foreach (ArrayList row in rows)
		{
			foreach (LayoutElement element in row)
			{
				if (element is EmptyElement)
				{
					continue;
				}
				if (!union.IsEmpty)
				{
					if (!element.Bounds.IsEmpty)
					{
						union = RectangleF.Union(element.Bounds, union);
					}
				}
				else
				{
					union = element.Bounds;
				}
			}
		}
		bounds = union;
	}

	/// <summary>
	/// Runs backwards so RemoveAt never shifts indices that are still to be visited; it returns
	/// false in every case.
	/// </summary>
	internal bool RemoveMarkedItems()
	{
		for (int r = Count - 1; r >= 0; r--)
		{
			ArrayList row = this[r];
			for (int i = row.Count - 1; i >= 0; i--)
			{
				if (((LayoutElement)row[i]).Text == breakMarker || ((LayoutElement)row[i]).Text == lineMarker)
				{
					row.RemoveAt(i);
				}
			}
			if (row.Count != 0)
			{
				this[r] = row;
			}
			else
			{
				rows.RemoveAt(r);
			}
		}
		return false;
	}

	private void AppendRow(LayoutElement item)
	{
		ArrayList row = new ArrayList();
		row.Add(item);
		rows.Add(row);
	}

	/// <summary>
	/// With more than one row, it drops the current row and steps rowIndex back so AdvanceRow
	/// revisits that position, then returns false so the scan goes on. With a single row, it
	/// appends the item to that row and reports it as placed.
	/// </summary>
	private bool TryAddToEmptyRow(LayoutElement item)
	{
		bool singleRow = rows.Count == 1;
		if (!singleRow)
		{
			rows.RemoveAt(rowIndex);
			rowIndex--;
		}
		else
		{
			ArrayList row = (ArrayList)rows[rowIndex];
			row.Add(item);
		}
		return singleRow;
	}

	/// <summary>
	/// Walks the row from the cursor and inserts the item before the first element with a larger X.
	/// On a near-equal X, a non-group item goes to InsertChecked, while a group is nudged right by
	/// 0.075 and then appended. If the row ends first, the item is appended, possibly merged.
	/// </summary>
	private void InsertIntoRow(LayoutElement item, bool merge, bool isGroup)
	{
		bool inserted = false;
		while (true)
		{
			CursorGroup group = CurrentCursor.Element as CursorGroup;
			if (group != null)
			{
				// For a group, each member's X is compared; the item is inserted before the group
				// as soon as one member lies to its right.
				foreach (Cursor cursor in group)
				{
					if (item.Location.X < cursor.Element.Location.X)
					{
						ArrayList target = (ArrayList)rows[rowIndex];
						target.Insert(cellIndex, item);
						return;
					}
				}
			}
			else if (item.Location.X < CurrentCursor.Element.Location.X)
			{
				ArrayList target = (ArrayList)rows[rowIndex];
				target.Insert(cellIndex, item);
				inserted = true;
				break;
			}
			else if (GeometryUtil.NearlyEqual(item.Location.X, CurrentCursor.Element.Location.X))
			{
				if (!isGroup)
				{
					InsertChecked(item);
					inserted = true;
				}
				else
				{
					PointF location = item.Location;
					location.X += tolerance / 2f;
					item.Location = location;
				}
				break;
			}
			if (!AdvanceCell())
			{
				break;
			}
		}
		if (inserted)
		{
			return;
		}
		ArrayList row = (ArrayList)rows[rowIndex];
		bool merged = false;
		if (merge)
		{
			// Only the row's last element is a merge candidate.
			FlowTextElement last = row[row.Count - 1] as FlowTextElement;
			FlowTextElement text = item as FlowTextElement;
			if (last != null && text != null)
			{
				merged = TryMerge(last, text);
				if (merged)
				{
					// The absorbed element keeps no bounds and is not added to the row.
					text.ClearBounds();
				}
			}
		}
		if (!merged)
		{
			row.Add(item);
		}
	}

	/// <summary>
	/// When the first key is null, the result is true only if the second key is also null.
	/// </summary>
	internal static bool SameFragment(CodeKey first, CodeKey second)
	{
		if (first == null)
		{
			return (object)first == (object)second;
		}
		if (second == null)
		{
			return false;
		}
		if (!(first.Name == second.Name))
		{
			return false;
		}
		if (first.Style != second.Style)
		{
			return false;
		}
		return first.Size == second.Size;
	}

	/// <summary>
	/// The padding is 5% of the font size, so size 12 inflates each side by 0.6; without a key the
	/// padding is 0.5.
	/// </summary>
	internal static bool ContainsWithPadding(RectangleF outer, RectangleF inner, CodeKey key)
	{
		float padding = 0.5f;
		if (key != null)
		{
			padding = key.Size * 0.05f;
		}
		outer.Inflate(padding, padding);
		return outer.Contains(inner);
	}

	/// <summary>
	/// Refuses the merge when the gap from the target's right edge to next's left edge is at least
	/// one space width, so overlapping elements, whose gap is negative, pass that test. It also
	/// refuses when next sits inside the padded target but the target does not sit inside next.
	/// </summary>
	private bool TryMerge(FlowTextElement target, FlowTextElement next)
	{
		if (!SameFragment(target.FormatReference, next.FormatReference))
		{
			return false;
		}
		RectangleF nextRect = next.Rectangle;
		if (!(nextRect.Left - target.Rectangle.Right < GeometryUtil.SpaceWidth(target.FormatReference)))
		{
			return false;
		}
		if (ContainsWithPadding(target.Rectangle, next.Rectangle, target.FormatReference)
			&& !ContainsWithPadding(next.Rectangle, target.Rectangle, target.FormatReference))
		{
			return false;
		}
		target.MergeWith(next);
		return true;
	}

	/// <summary>
	/// Throws unless Editable has been set to true, because the static constructor starts the class
	/// read-only.
	/// </summary>
	private void InsertChecked(LayoutElement item)
	{
		int resourceID = 13;
		if (readOnly)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", resourceID));
		}
		InsertAtCursor(item);
	}

	/// <summary>
	/// While the item's X matches the current element's X, it shifts the item 0.025 right and
	/// advances. If the row runs out, cellIndex equals the row count, so the insert acts as an
	/// append.
	/// </summary>
	private void InsertAtCursor(LayoutElement item)
	{
		if (!CanInsert(item))
		{
			return;
		}
		while (true)
		{
			PointF location = item.Location;
			if (!GeometryUtil.NearlyEqual(location.X, CurrentCursor.Element.Location.X))
			{
				break;
			}
			item.Location = new PointF(item.Location.X + 0.025f, item.Location.Y);
			if (!AdvanceCell())
			{
				break;
			}
		}
		ArrayList row = (ArrayList)rows[rowIndex];
		row.Insert(cellIndex, item);
	}

	/// <summary>
	/// Rejects ElementGroup and GraphicElement items, and any item whose Text equals that of the
	/// current element.
	/// </summary>
	private bool CanInsert(LayoutElement item)
	{
		if (item is ElementGroup)
		{
			return false;
		}
		if (item is GraphicElement)
		{
			return false;
		}
		return CurrentCursor.Element.Text != item.Text;
	}

	internal ArrayList this[int index]
	{
		get
		{
			return (ArrayList)rows[index];
		}
		set
		{
			rows[index] = value;
		}
	}

	internal Cursor CurrentCursor
	{
		get
		{
			// Each access builds a new Cursor from the current indices.
			return new Cursor(rowIndex, cellIndex, this);
		}
	}

	internal int Count
	{
		get
		{
			return rows.Count;
		}
	}

	/// <summary>
	/// When the stored bounds are empty, they are rebuilt by walking every non-empty cell, with the
	/// cursor saved and restored around the walk.
	/// </summary>
	internal RectangleF Bounds
	{
		get
		{
			if (bounds.IsEmpty)
			{
				SaveCursor();
				ResetCursor();
				while (AdvanceRow())
				{
					while (AdvanceCell())
					{
						ExpandBounds(CurrentCursor.Element);
					}
				}
				RestoreCursor();
			}
			return bounds;
		}
	}

	internal static bool Editable
	{
		get
		{
			return !readOnly;
		}
		set
		{
			readOnly = !value;
		}
	}

	/// <summary>
	/// Collects gaps under 1.0 between neighbouring elements in each row and returns the mean plus
	/// 1.8 times the deviation. For example, a mean of 0.2 and a deviation of 0.1 give 0.38, and
	/// the result is 0 when no gaps are found.
	/// </summary>
	internal double MeasureHeight
	{
		get
		{
			ArrayList gaps = new ArrayList();
			for (int r = 0; r < Count; r++)
			{
				ArrayList row = (ArrayList)rows[r];
				if (row.Count <= 1)
				{
					continue;
				}
				for (int i = 1; i < row.Count; i++)
				{
					LayoutElement previous = (LayoutElement)row[i - 1];
					LayoutElement current = (LayoutElement)row[i];
					double gap = GeometryUtil.HorizontalGap(previous, current);
					if (gap < 1.0)
					{
						gaps.Add(gap);
					}
				}
			}
			double deviation = 0.0;
			double mean = 0.0;
			if (gaps.Count != 0)
			{
				Metrics.MeanAndDeviation(gaps, out mean, out deviation);
			}
			return mean + 1.8f * deviation;
		}
	}
}
