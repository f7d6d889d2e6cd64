/*
 * Maps a drawing object's size and position onto row-format values and pixel sizes, choosing the
 * path by three tests: whether the shape is grouped, nested, or a picture. Setters check their
 * input range, write Context.GetRowFormat(), and in Move or Proportional scale mode turn the value
 * into an end position or a viewport-relative figure. ComputeRowSpan and ComputeSpanLength turn
 * pixel heights into row/offset pairs and back by walking the sheet's row tracks, where an offset
 * counts a fraction of a row against RowFormat.DefaultHeight.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DrawingObject
{
	/// <summary>
	/// Grouped shapes report 0; shapes not in Absolute mode, and nested ones, measure the span
	/// between Top() and Bottom(); the rest read the stored row-format index.
	/// </summary>
	internal int ResolveWidth()
	{
		if (IsGrouped2())
		{
			return 0;
		}
		if (State() != ScaleMode.Absolute || IsNestedShape())
		{
			return SumSpanHeight(0, 0, Top(), Bottom());
		}
		return Context.GetRowFormat().Index();
	}

	internal void ApplyWidth(int value)
	{
		if (IsGrouped2() || IsNestedShape())
		{
			return;
		}
		// The index is written while the mode is Absolute, and the caller's mode is put back
		// afterwards, so only the stored value changes.
		ScaleMode state = State();
		State(ScaleMode.Absolute);
		Context.GetRowFormat().Index(value);
		State(state);
	}

	public int GetDisplayWidth()
	{
		return ResolveWidth();
	}

	public void SetDisplayWidth(int value)
	{
		ApplyWidth(value);
	}

	public int GetDisplayHeight()
	{
		return GetFrozenExtent();
	}

	public void SetDisplayHeight(int value)
	{
		SetFrozenExtent(value);
	}

	public int GetWidthScalePercent()
	{
		// Non-picture shapes always report 100; pictures compare the current pixel width with the
		// width of their last image part.
		if (Mode() != ShapeKind.Picture)
		{
			return 100;
		}
		PictureShape picture = (PictureShape)(object)this;
		return (int)(GetWidthPixels() * 100 / picture.LastImagePart().GetWidth() + 0.5);
	}

	public void ScaleWidth(int percent)
	{
		if (IsNestedShape())
		{
			// Nested shapes scale the row-format span instead of pixels; for example 151 at 50
			// percent gives 75.5 + 0.5, which truncates to 76.
			Context.GetRowFormat().Span((int)(Context.GetRowFormat().Span() * percent / 100f + 0.5));
			return;
		}
		if (Mode() == ShapeKind.Picture)
		{
			PictureShape picture = (PictureShape)(object)this;
			// Pictures scale from the image part's own width, not the current width, so repeated
			// calls do not compound.
			int width = (int)(picture.LastImagePart().GetWidth() * percent / 100f + 0.5);
			SetWidthPixels(width);
			return;
		}
		int scaledWidth = (int)(GetWidthPixels() * percent / 100f + 0.5);
		SetWidthPixels(scaledWidth);
	}

	public int GetHeightScalePercent()
	{
		if (Mode() == ShapeKind.Picture)
		{
			PictureShape picture = (PictureShape)(object)this;
			return (int)(GetHeightPixels() * 100 / picture.LastImagePart().GetHeight() + 0.5);
		}
		return 100;
	}

	public void ScaleHeight(int percent)
	{
		if (percent <= 0)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("￨厘呆夾收噮", 7));
		}
		if (IsNestedShape())
		{
			// The nested branch uses integer arithmetic and truncates, unlike the rounded pixel
			// branches.
			Context.GetRowFormat().Count(Context.GetRowFormat().Count() * percent / 100);
			return;
		}
		if (Mode() == ShapeKind.Picture)
		{
			PictureShape picture = (PictureShape)(object)this;
			int height = (int)(picture.LastImagePart().GetHeight() * percent / 100f + 0.5);
			SetHeightPixels(height);
			return;
		}
		int scaledHeight = (int)(GetHeightPixels() * percent / 100f + 0.5);
		SetHeightPixels(scaledHeight);
	}

	public int GetOffsetWidth()
	{
		if (IsGrouped2() || IsNestedShape())
		{
			return Context.GetRowFormat().Level();
		}
		return 0;
	}

	public void SetWidthInternal(int value)
	{
		if (!IsGrouped2() && !IsNestedShape())
		{
			return;
		}
		if (value < 0 || value > 4000)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("辨吲壊媺", 1));
		}
		// In Move mode the extent Count minus Level is kept, so the end moves with the start:
		// Level 10, Count 50, value 30 gives Count 70.
		if (State() == ScaleMode.Move)
		{
			int extent = Context.GetRowFormat().Count() - Context.GetRowFormat().Level();
			Context.GetRowFormat().Level(value);
			Context.GetRowFormat().Count(value + extent);
			return;
		}
		Context.GetRowFormat().Level(value);
	}

	public int GetStoredWidth()
	{
		if (IsGrouped2() || IsNestedShape())
		{
			return Context.GetRowFormat().Index();
		}
		return 0;
	}

	public void SetStoredWidth(int value)
	{
		if (!IsGrouped2() && !IsNestedShape())
		{
			return;
		}
		if (value < 0 || value > 4000)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("辨吲壊媺", 13));
		}
		// The same Move-mode rule holds for Index and Span here.
		if (State() == ScaleMode.Move)
		{
			int extent = Context.GetRowFormat().Span() - Context.GetRowFormat().Index();
			Context.GetRowFormat().Index(value);
			Context.GetRowFormat().Span(extent + value);
			return;
		}
		Context.GetRowFormat().Index(value);
	}

	public int GetAvailableWidth()
	{
		if (IsNestedShape())
		{
			return Context.GetRowFormat().Span();
		}
		if (!IsGrouped2())
		{
			return 0;
		}
		if (State() != ScaleMode.Proportional)
		{
			// Outside Proportional mode the width is the distance from Index to Span.
			return Context.GetRowFormat().Span() - Context.GetRowFormat().Index();
		}
		SheetContext context = (SheetContext)Sheet.Parent;
		// Proportional mode expresses the span per 4000 of the viewport width: a span of 200 on an
		// 800-pixel viewport gives 1000. Results above 4000 are clamped.
		int width = (int)(Context.GetRowFormat().Span() * 4000f / context.GetViewport().GetWidthPixels() + 0.5);
		if (width > 4000)
		{
			return 4000;
		}
		return width;
	}

	public void ApplyMinWidth(int value)
	{
		if (value < 0 || value > 4000)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("￨厘呆夾收噮", 18));
		}
		// A nested shape writes Span here and still goes on to the grouped checks below.
		if (IsNestedShape())
		{
			Context.GetRowFormat().Span(value);
		}
		if (!IsGrouped2())
		{
			return;
		}
		if (State() != ScaleMode.Proportional)
		{
			Context.GetRowFormat().Span(value + Context.GetRowFormat().Index());
			return;
		}
		SheetContext context = (SheetContext)Sheet.Parent;
		// This is the inverse of the proportional case in GetAvailableWidth, turning the 0 to 4000
		// value back into viewport pixels.
		Context.GetRowFormat().Span((int)(value * context.GetViewport().GetWidthPixels() / 4000f + 0.5));
	}

	public int GetAvailableHeight()
	{
		if (IsNestedShape())
		{
			return Context.GetRowFormat().Count();
		}
		if (!IsGrouped2())
		{
			return 0;
		}
		if (State() != ScaleMode.Proportional)
		{
			return Context.GetRowFormat().Count() - Context.GetRowFormat().Level();
		}
		SheetContext context = (SheetContext)Sheet.Parent;
		// The height uses the same per-4000 scaling against the viewport height, clamped at 4000.
		int height = (int)(Context.GetRowFormat().Count() * 4000f / context.GetViewport().GetHeightPixels() + 0.5);
		if (height > 4000)
		{
			return 4000;
		}
		return height;
	}

	public void ApplyHeight(int value)
	{
		if (value < 0 || value > 4000)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("￨厘呆夾收噮", 10));
		}
		if (IsNestedShape())
		{
			Context.GetRowFormat().Count(value);
		}
		if (!IsGrouped2())
		{
			return;
		}
		if (State() != ScaleMode.Proportional)
		{
			Context.GetRowFormat().Count(value + Context.GetRowFormat().Level());
			return;
		}
		SheetContext context = (SheetContext)Sheet.Parent;
		int height = (int)(value * context.GetViewport().GetHeightPixels() / 4000f + 0.5);
		Context.GetRowFormat().Count(height);
	}

	public ShapeGroup2 GetOwnerSheet()
	{
		if (IsNestedShape())
		{
			return (ShapeGroup2)Owner;
		}
		return null;
	}

	public CellErrorValue GetFormat()
	{
		return Options();
	}

	public bool IsVisible()
	{
		return Borders().Visible();
	}

	public void SetVisible(bool value)
	{
		Borders().Visible(value);
	}

	public bool IsCustomHeight()
	{
		return Fill().IsVisible();
	}

	public void SetCustomHeight(bool value)
	{
		Fill().IsVisible(value);
	}

	public bool IsAutoFit()
	{
		return Context.GetFlip().IsFlippedHorizontally();
	}

	public void SetAutoFit(bool value)
	{
		Context.GetFlip().SetFlippedHorizontally(value);
	}

	public bool IsBestFit()
	{
		return Context.GetFlip().IsFlippedVertically();
	}

	public void SetHidden(bool value)
	{
		Context.GetFlip().SetFlippedVertically(value);
	}

	/// <summary>
	/// Returns {row, offset}, found by moving down from row/offset by height pixels. A zero height
	/// returns the start unchanged.
	/// </summary>
	internal int[] ComputeRowSpan(int row, int offset, int height)
	{
		int[] result = new int[2];
		if (height == 0)
		{
			result[0] = row;
			result[1] = offset;
			return result;
		}
		int rowHeight = 0;
		int count;
		Allocator rows = GetSheetLayout().GetRows();
		if (offset != 0)
		{
			rowHeight = rows.GetWidthInPixels(row);
			// Pixels left in the start row after the offset; with a 20-pixel row and an offset of
			// half of DefaultHeight this is 10, and a height of 4 stays in this row, moving the
			// offset by a fifth of DefaultHeight.
			int remaining = (int)(rowHeight - rowHeight * offset / RowFormat.DefaultHeight + 0.5);
			if (height <= remaining)
			{
				result[0] = row;
				result[1] = (int)(height * RowFormat.DefaultHeight / rowHeight + offset + 0.5);
				return result;
			}
			row++;
			height -= remaining;
		}
		// Rows without their own track use the sheet's row height converted from points to pixels
		// at the column info's DPI.
		int defaultHeight = (int)(rows.RowHeight2 * GetColumnInfo().GetDpi() / 72d + 0.5);
		int index = 0;
		// With no row tracks every row has the default height, so the number of rows crossed comes
		// from one ceiling division.
		if (rows.Cells().Count == 0)
		{
			count = (int)Math.Ceiling((double)height / (double)defaultHeight);
			row += count - 1;
			height -= defaultHeight * count;
			rowHeight = defaultHeight;
		}
		else
		{
			rows.Cells().TryFindBlock(row, out index);
			if (index < rows.Cells().Count)
			{
				Track track = rows.Cells().BlockAt(index);
				while (row <= 1048575)
				{
					// Rows between tracks use the default height; a matching track gives its own
					// height, and the walk moves to the next track.
					if (track.channel != row)
					{
						rowHeight = defaultHeight;
						height -= rowHeight;
						if (height <= 0)
						{
							break;
						}
					}
					else
					{
						rowHeight = (int)(track.Duration() * GetColumnInfo().GetDpi() / 72d + 0.5);
						height -= rowHeight;
						if (height <= 0)
						{
							break;
						}
						index++;
						if (index >= rows.Cells().Count)
						{
							// Past the last track the rest is covered by default rows at once.
							count = (int)Math.Ceiling((double)height / (double)defaultHeight);
							row += count;
							height -= defaultHeight * count;
							rowHeight = defaultHeight;
							break;
						}
						track = rows.Cells().BlockAt(index);
					}
					row++;
				}
			}
			else
			{
				count = (int)Math.Ceiling((double)height / (double)defaultHeight);
				row += count - 1;
				height -= defaultHeight * count;
				rowHeight = defaultHeight;
			}
		}
		// Running past row 1048575 with height left, or landing exactly on it, pins the result to
		// that row at a full offset.
		if (height > 0 || (height == 0 && row == 1048575))
		{
			result[0] = 1048575;
			result[1] = (int)RowFormat.DefaultHeight;
			return result;
		}
		if (height != 0)
		{
			result[0] = row;
			// Height is now zero or negative, so height + rowHeight is the part of the last row
			// used, turned into an offset.
			result[1] = (int)((height + rowHeight) * RowFormat.DefaultHeight / rowHeight + 0.5);
			return result;
		}
		// Exactly used up: the end falls at the start of the next row, with offset 0.
		result[0] = row + 1;
		return result;
	}

	/// <summary>
	/// Pixel distance from one row/offset position to another: the rest of the start row, every row
	/// in between, and the part of the end row. Offsets are clamped to DefaultHeight; an end before
	/// the start gives 0.
	/// </summary>
	internal int ComputeSpanLength(int startRow, int startOffset, int endRow, int endOffset)
	{
		int length = 0;
		int rowHeight = 0;
		Allocator rows = GetSheetLayout().GetRows();
		if (startOffset >= RowFormat.DefaultHeight)
		{
			startOffset = (int)RowFormat.DefaultHeight;
		}
		if (endOffset >= RowFormat.DefaultHeight)
		{
			endOffset = (int)RowFormat.DefaultHeight;
		}
		if (endRow == startRow)
		{
			rowHeight = rows.GetWidthInPixels(startRow);
			return (int)((endOffset - startOffset) * rowHeight / RowFormat.DefaultHeight + 0.5);
		}
		if (endRow < startRow)
		{
			return 0;
		}
		rowHeight = rows.GetWidthInPixels(startRow);
		length += rowHeight - (int)(startOffset * rowHeight / RowFormat.DefaultHeight + 0.5);
		int firstRow = startRow;
		startRow++;
		int index = 0;
		int customRows = 0;
		rows.Cells().TryFindBlock(startRow, out index);
		while (index < rows.Cells().Count)
		{
			Track track = rows.Cells().BlockAt(index);
			if (track.channel >= startRow)
			{
				if (track.channel >= endRow)
				{
					break;
				}
				customRows++;
				length += (int)(track.Duration() * GetColumnInfo().GetDpi() / 72d + 0.5);
			}
			index++;
		}
		// Rows in between that have no track are counted as default rows, and they add height only
		// when IsLocked is false.
		int defaultRows = endRow - firstRow - 1 - customRows;
		if (defaultRows > 0 && !rows.IsLocked)
		{
			length += defaultRows * (int)(rows.RowHeight2 * GetColumnInfo().GetDpi() / 72d + 0.5);
		}
		rowHeight = rows.GetWidthInPixels(endRow);
		length += (int)(endOffset * rowHeight / RowFormat.DefaultHeight + 0.5);
		return length;
	}
}
