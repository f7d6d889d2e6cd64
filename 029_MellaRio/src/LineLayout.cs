/*
 * Keeps a worksheet split's position, extents and active pane, and rebuilds the worksheet's
 * per-pane cell selections from them. ApplyText and LayoutCells set the split from a cell address
 * or from explicit row, column and pane sizes, store the worksheet's first visible row and column,
 * then call CommitRows. CommitRows replaces the list returned by AutoFilter with one selection per
 * pane and sets the active pane. ShiftBox and ExtendBox later move the split and those selections
 * when a signed count shifts columns or rows ahead of it.
 */
using System;

internal class LineLayout
{
	private Worksheet2 worksheet;

	private int leftPosition;

	/// <summary>
	/// Stored as 16 bits; every setter casts, so values outside the short range wrap.
	/// </summary>
	private short topPosition;

	private int width;

	private int height;

	/// <summary>
	/// Active pane number 0 to 3; 3 is the default and the value SetAlignmentKind forces when width
	/// and height are both zero.
	/// </summary>
	private byte alignment = 3;

	internal LineLayout(Worksheet2 worksheet)
	{
		this.worksheet = worksheet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetLeftPosition()
	{
		return leftPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLeftPosition(int value)
	{
		leftPosition = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetTopPosition()
	{
		return topPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTopPosition(int value)
	{
		topPosition = (short)value;
	}

	/// <summary>
	/// With both extents zero the result is None whatever alignment holds. With only width nonzero,
	/// 2 gives Left and anything else Right; with only height nonzero, 1 gives Top and anything
	/// else Bottom. With both nonzero, 0, 1 and 2 give BottomRight, TopRight and BottomLeft, and
	/// any other value TopLeft.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public RangeFlags GetAlignmentKind()
	{
		if (height == 0)
		{
			if (width == 0)
			{
				return RangeFlags.None;
			}
			if (alignment == 2)
			{
				return RangeFlags.Left;
			}
			return RangeFlags.Right;
		}
		if (width == 0)
		{
			if (alignment == 1)
			{
				return RangeFlags.Top;
			}
			return RangeFlags.Bottom;
		}
		switch (alignment)
		{
		case 0:
			return RangeFlags.BottomRight;
		case 1:
			return RangeFlags.TopRight;
		case 2:
			return RangeFlags.BottomLeft;
		default:
			return RangeFlags.TopLeft;
		}
	}

	/// <summary>
	/// Inverse of GetAlignmentKind for the current shape; a value that does not belong to that
	/// shape, such as Top when height is zero, leaves alignment unchanged.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetAlignmentKind(RangeFlags value)
	{
		if (height == 0)
		{
			if (width == 0)
			{
				alignment = 3;
				return;
			}
			switch (value)
			{
			case RangeFlags.Left:
				alignment = 2;
				break;
			case RangeFlags.Right:
				alignment = 3;
				break;
			}
			return;
		}
		if (width == 0)
		{
			switch (value)
			{
			case RangeFlags.Bottom:
				alignment = 3;
				break;
			case RangeFlags.Top:
				alignment = 1;
				break;
			}
			return;
		}
		switch (value)
		{
		case RangeFlags.BottomLeft:
			alignment = 2;
			break;
		case RangeFlags.BottomRight:
			alignment = 0;
			break;
		case RangeFlags.TopLeft:
			alignment = 3;
			break;
		case RangeFlags.TopRight:
			alignment = 1;
			break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte GetAlignment()
	{
		return alignment;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetAlignment(byte value)
	{
		alignment = value;
	}

	/// <summary>
	/// Moves the column split by cof when param lies before it and within the height columns
	/// starting at FirstColumn. Height shrinks no lower than 1, and cof is then cut to the amount
	/// actually removed so the split and the selections move together.
	/// </summary>
	internal void ShiftBox(int param, int cof)
	{
		if (topPosition <= param)
		{
			return;
		}
		// A one-column extent cannot shrink further, so negative shifts are ignored.
		if (height <= 1 && cof < 0)
		{
			return;
		}
		int firstColumn = worksheet.FirstColumn();
		if (param < firstColumn || param >= firstColumn + height)
		{
			return;
		}
		int newHeight = height + cof;
		if (newHeight > 0)
		{
			height = newHeight;
		}
		else
		{
			// Example: height 3 and cof -5 give -2, so cof becomes -2 and height 1.
			cof = -height + 1;
			height = 1;
		}
		EntryList7 autoFilter = worksheet.AutoFilter();
		topPosition = (short)(topPosition + cof);
		for (int i = 0; i < autoFilter.Count; i++)
		{
			CellSelection selection = (CellSelection)autoFilter[i];
			for (int j = 0; j < selection.Ranges2.Count; j++)
			{
				bool flag = false;
				RangeBounds range = (RangeBounds)selection.Ranges2[j];
				// When AdjustColumnSpan sets flag, the adjusted range is discarded and the stored
				// one kept.
				range = RangeUtilities.AdjustColumnSpan(range, param, cof, ref flag);
				if (!flag)
				{
					selection.Ranges2[j] = range;
				}
			}
			if (selection.Column2 >= param)
			{
				selection.Column2 = selection.Column2 + cof;
				// Example: Column2 5, param 4 and cof -3 give 2, which is clamped back to 4.
				if (selection.Column2 < param)
				{
					selection.Column2 = param;
				}
			}
		}
	}

	/// <summary>
	/// Row counterpart of ShiftBox, using leftPosition, width and FirstRow, and adjusting row spans
	/// and Row2 the same way.
	/// </summary>
	internal void ExtendBox(int param, int cof)
	{
		if (leftPosition <= param)
		{
			return;
		}
		if (width <= 1 && cof < 0)
		{
			return;
		}
		int firstRow = worksheet.FirstRow();
		if (param < firstRow || param >= firstRow + width)
		{
			return;
		}
		int newWidth = width + cof;
		if (newWidth > 0)
		{
			width = newWidth;
		}
		else
		{
			cof = -width + 1;
			width = 1;
		}
		leftPosition += cof;
		EntryList7 autoFilter = worksheet.AutoFilter();
		for (int i = 0; i < autoFilter.Count; i++)
		{
			CellSelection selection = (CellSelection)autoFilter[i];
			for (int j = 0; j < selection.Ranges2.Count; j++)
			{
				bool flag = false;
				RangeBounds range = (RangeBounds)selection.Ranges2[j];
				range = RangeUtilities.AdjustRowSpan(range, param, cof, ref flag);
				if (!flag)
				{
					selection.Ranges2[j] = range;
				}
			}
			if (selection.Row2 >= param)
			{
				selection.Row2 = selection.Row2 + cof;
				// As in the column case, a deleted row clamps the selection row to param.
				if (selection.Row2 < param)
				{
					selection.Row2 = param;
				}
			}
		}
	}

	/// <summary>
	/// Copies only the five layout fields; this instance keeps its own worksheet reference.
	/// </summary>
	internal void CopyLayoutFrom(LineLayout source)
	{
		leftPosition = source.leftPosition;
		topPosition = source.topPosition;
		width = source.width;
		height = source.height;
		alignment = source.alignment;
	}

	/// <summary>
	/// Reads the same field as GetLeftPosition, so the Edge and Position accessor pairs are
	/// interchangeable.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetLeftEdge()
	{
		return leftPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeftEdge(int value)
	{
		leftPosition = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetTopEdge()
	{
		return topPosition;
	}

	/// <summary>
	/// Applies the same short cast as SetTopPosition.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopEdge(int value)
	{
		topPosition = (short)value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetWidth()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetWidth(int value)
	{
		width = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetHeight()
	{
		return height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeight(int value)
	{
		height = value;
	}

	/// <summary>
	/// Parses address into row and column and sizes the split above and left of that cell. Row 0
	/// with column 0 gives a fixed default split at row 15, column 8.
	/// </summary>
	internal void ApplyText(string address)
	{
		FormatDetector.ParseCellAddress(address, out var row, out var column);
		if (row == 0)
		{
			if (column == 0)
			{
				height = 8070;
				width = 4275;
				leftPosition = 15;
				topPosition = 8;
			}
			else
			{
				width = 0;
				// Widths are summed only for up to 7 columns and converted from pixels to twips
				// (1/20 point) at the sheet's DPI, e.g. 96 px at 96 DPI gives 1440; 8 or more
				// columns use the fixed 8070.
				if (column < 8)
				{
					Allocator allocator = worksheet.Context();
					for (int i = 0; i < column; i++)
					{
						height += allocator.GetColumnWidth2(i);
					}
					height = (int)(height * 72f * 20f / worksheet.Records().GetDpi() + 0.5);
				}
				else
				{
					height = 8070;
				}
				topPosition = (short)column;
				leftPosition = 0;
			}
		}
		else if (column == 0)
		{
			height = 0;
			if (row >= 15)
			{
				width = 4275;
			}
			else
			{
				Allocator allocator = worksheet.Context();
				for (int i = 0; i < row; i++)
				{
					// Row heights are multiplied by 20 and rounded, so 15 gives 300; 15 or more
					// rows use the fixed 4275.
					width += (int)(allocator.GetRowHeight(i) * 20.0 + 0.5);
				}
			}
			leftPosition = row;
			topPosition = 0;
		}
		else
		{
			if (row >= 15)
			{
				width = 4275;
			}
			else
			{
				Allocator allocator = worksheet.Context();
				for (int i = 0; i < row; i++)
				{
					width += (int)(allocator.GetRowHeight(i) * 20.0 + 0.5);
				}
			}
			if (column >= 8)
			{
				height = 8070;
			}
			else
			{
				Allocator allocator = worksheet.Context();
				for (int i = 0; i < column; i++)
				{
					height += allocator.GetColumnWidth2(i);
				}
				height = (int)(height * 72f * 20f / worksheet.Records().GetDpi() + 0.5);
			}
			leftPosition = row;
			topPosition = (short)column;
		}
		// The first visible row and column sit at most 15 rows and 8 columns before the split; row
		// 20 gives 5, and row 6 gives 0.
		int firstRow = ((row - 15 > 0) ? (row - 15) : 0);
		worksheet.SetFirstRow(firstRow);
		int firstColumn = ((column - 8 > 0) ? (column - 8) : 0);
		worksheet.SetFirstColumn(firstColumn);
		// FirstRow and FirstColumn are stored first because CommitRows reads them for the pane
		// selections.
		CommitRows();
	}

	/// <summary>
	/// Replaces the worksheet's selection list rather than editing it, so earlier selections are
	/// dropped. Pane 3 always selects the first visible cell. Then leftPosition 0 adds pane 1;
	/// otherwise topPosition 0 adds pane 2; otherwise panes 2, 1 and 0 are added. The last pane
	/// added selects the split cell and becomes alignment.
	/// </summary>
	internal void CommitRows()
	{
		EntryList7 autoFilter = new EntryList7(worksheet);
		worksheet.SetAutoFilter(autoFilter);
		CellSelection selection = null;
		if (leftPosition == 0)
		{
			selection = new CellSelection(3);
			selection.SelectCell(worksheet.FirstRow(), worksheet.FirstColumn());
			autoFilter.Add(selection);
			selection = new CellSelection(1);
			alignment = 1;
			selection.SelectCell(leftPosition, topPosition);
			autoFilter.Add(selection);
		}
		else if (topPosition == 0)
		{
			selection = new CellSelection(3);
			selection.SelectCell(worksheet.FirstRow(), worksheet.FirstColumn());
			autoFilter.Add(selection);
			selection = new CellSelection(2);
			alignment = 2;
			selection.SelectCell(leftPosition, topPosition);
			autoFilter.Add(selection);
		}
		else
		{
			selection = new CellSelection(3);
			selection.SelectCell(worksheet.FirstRow(), worksheet.FirstColumn());
			autoFilter.Add(selection);
			selection = new CellSelection(2);
			selection.SelectCell(leftPosition, worksheet.FirstColumn());
			autoFilter.Add(selection);
			selection = new CellSelection(1);
			selection.SelectCell(worksheet.FirstRow(), topPosition);
			autoFilter.Add(selection);
			selection = new CellSelection(0);
			alignment = 0;
			selection.SelectCell(leftPosition, topPosition);
			autoFilter.Add(selection);
		}
	}

	/// <summary>
	/// Argument order is width, height, left, top; SetBoundsFromLeft takes left, top, width,
	/// height.
	/// </summary>
	internal void SetBoundsFromTop(int a, int b, int c, int d)
	{
		width = a;
		height = b;
		leftPosition = c;
		topPosition = (short)d;
	}

	internal void SetBoundsFromLeft(int a, int b, int c, int d)
	{
		width = c;
		height = d;
		leftPosition = a;
		topPosition = (short)b;
	}

	/// <summary>
	/// A zero pane size cancels the split in that direction; if neither direction remains,
	/// ArgumentException is thrown.
	/// </summary>
	internal void LayoutCells(int row, int column, int paneWidth, int paneHeight)
	{
		if (paneWidth == 0)
		{
			row = 0;
		}
		if (paneHeight == 0)
		{
			column = 0;
		}
		if (row == 0 && column == 0)
		{
			throw new ArgumentException();
		}
		leftPosition = row;
		topPosition = (short)column;
		width = paneWidth;
		height = paneHeight;
		int firstRow = 0;
		int firstColumn = 0;
		if (row == 0)
		{
			alignment = 1;
			width = 0;
			firstRow = 0;
			// Example: column 10 with paneHeight 4 gives first column 6; column 3 with paneHeight
			// 5 clips height to 3 and first column to 0.
			if (paneHeight <= column)
			{
				firstColumn = column - paneHeight;
			}
			else
			{
				height = column;
				firstColumn = 0;
			}
		}
		else if (column != 0)
		{
			alignment = 0;
			if (paneHeight <= column)
			{
				firstColumn = column - paneHeight;
			}
			else
			{
				height = column;
				firstColumn = 0;
			}
			if (paneWidth <= row)
			{
				firstRow = row - paneWidth;
			}
			else
			{
				width = row;
				firstRow = 0;
			}
		}
		else
		{
			firstColumn = 0;
			alignment = 2;
			height = 0;
			if (paneWidth <= row)
			{
				firstRow = row - paneWidth;
			}
			else
			{
				width = row;
				firstRow = 0;
			}
		}
		Allocator allocator = worksheet.Context();
		if (firstRow != 0)
		{
			// The loop range is fixed by the starting value, so decrementing firstRow inside does
			// not lengthen it. Example: first row 6 and row 10, with two selected blocks in rows 6
			// to 9, give 4.
			for (int i = firstRow; i < row; i++)
			{
				int index = allocator.Cells().FindBlockIndex(i);
				if (index != -1 && allocator.Cells().GetBlock(index).IsSelected())
				{
					firstRow--;
				}
			}
		}
		if (firstColumn != 0)
		{
			// Columns work the same way, counting format-table entries whose IsEnabled is true.
			for (int i = firstColumn; i < column; i++)
			{
				int index = allocator.FormatTable().BinarySearchIndex(i);
				if (index != -1 && allocator.FormatTable().ReadEntry(index).IsEnabled())
				{
					firstColumn--;
				}
			}
		}
		worksheet.SetFirstRow(firstRow);
		worksheet.SetFirstColumn(firstColumn);
		CommitRows();
	}
}
