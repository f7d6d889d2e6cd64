/*
 * Reads and writes a drawing object's edges, size, cell offsets and frozen extent through the
 * RowFormat of its context. Each member picks a path in a fixed order: active view, nested inside
 * a ShapeGroup2 owner, grouped (IsGrouped2), and then the current ScaleMode. Nested and grouped
 * shapes scale stored values against a 4000-unit extent of the owning group or styled cell,
 * rounding by adding 0.5 before truncating. The edge setters and SetFrozenExtent switch State to a
 * fixed mode, write the fields, then restore the mode they found. The unit, point and character
 * variants only convert the value and call the pixel methods.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DrawingObject
{
	/// <summary>
	/// Silently ignores values below zero or above RowFormat.DefaultHeight, and also ignores
	/// active-view, nested and grouped shapes; otherwise it writes Height and Level from
	/// ComputeRange.
	/// </summary>
	public void SetLeftEdge(int value)
	{
		if (value < 0 || value > RowFormat.DefaultHeight)
		{
			return;
		}
		if (IsActiveView() || IsNestedShape() || IsGrouped2())
		{
			return;
		}
		// Extent is read before the mode switch, so it reflects the mode the caller left in place.
		int extent = Extent();
		ScaleMode previous = State();
		// Both fields are written in Absolute mode, and the earlier mode is put back afterwards so
		// the caller sees no change in State.
		State(ScaleMode.Absolute);
		int count = get_Context().GetRowFormat().Count();
		int[] range = ComputeRange(extent, value, count);
		get_Context().GetRowFormat().Height(range[0]);
		get_Context().GetRowFormat().Level(range[1]);
		State(previous);
	}

	/// <summary>
	/// Returns 0 for active-view and grouped shapes, and reads Padding directly in Relative mode;
	/// the other cases take element 0 of ComputeBounds.
	/// </summary>
	public int GetLeftEdge()
	{
		if (IsActiveView())
		{
			return 0;
		}
		if (IsNestedShape())
		{
			ShapeGroup2 group = (ShapeGroup2)Owner;
			// Scales Index plus Span by the group's pixel width over 4000 and rounds; for example
			// Index 1000, Span 1000 and a width of 400 give 2000*400/4000 = 200.
			int scaled = (int)((get_Context().GetRowFormat().Index() + get_Context().GetRowFormat().Span()) * group.GetWidthPixels() / 4000f + 0.5);
			int[] groupBounds = ComputeBounds(group.Top(), group.Bottom(), scaled);
			return groupBounds[0];
		}
		if (IsGrouped2())
		{
			return 0;
		}
		if (State() == ScaleMode.Relative)
		{
			return get_Context().GetRowFormat().Padding();
		}
		int margin = 0;
		int index = 0;
		int span = get_Context().GetRowFormat().Span();
		// Only Absolute mode feeds Margin and Index into ComputeBounds; any other mode leaves them
		// at zero and folds Index into the span instead.
		if (State() == ScaleMode.Absolute)
		{
			margin = get_Context().GetRowFormat().Margin();
			index = get_Context().GetRowFormat().Index();
		}
		else
		{
			span += get_Context().GetRowFormat().Index();
		}
		int[] bounds = ComputeBounds(margin, index, span);
		return bounds[0];
	}

	public void SetTopEdge(int value)
	{
		SpreadsheetUtilities.ValidateColumnIndex(value);
		if (IsActiveView() || IsNestedShape() || IsGrouped2())
		{
			return;
		}
		// The current top edge is read before switching to Absolute, so ComputeCellRange sees it
		// in the caller's mode.
		int topEdge = GetTopEdge();
		ScaleMode previous = State();
		State(ScaleMode.Absolute);
		int span = get_Context().GetRowFormat().Span();
		int[] range = ComputeCellRange(value, topEdge, span);
		get_Context().GetRowFormat().Margin(range[0]);
		get_Context().GetRowFormat().Index(range[1]);
		State(previous);
	}

	/// <summary>
	/// Mirrors GetLeftEdge but takes element 1 of each bounds array, and reads Span rather than
	/// Padding in Relative mode.
	/// </summary>
	public int GetTopEdge()
	{
		if (IsActiveView())
		{
			return 0;
		}
		if (IsNestedShape())
		{
			ShapeGroup2 group = (ShapeGroup2)Owner;
			int scaled = (int)((get_Context().GetRowFormat().Index() + get_Context().GetRowFormat().Span()) * group.GetWidthPixels() / 4000f + 0.5);
			int[] groupBounds = ComputeBounds(group.Top(), group.Bottom(), scaled);
			return groupBounds[1];
		}
		if (IsGrouped2())
		{
			return 0;
		}
		if (State() == ScaleMode.Relative)
		{
			return get_Context().GetRowFormat().Span();
		}
		int margin = 0;
		int index = 0;
		int span = get_Context().GetRowFormat().Span();
		if (State() == ScaleMode.Absolute)
		{
			margin = get_Context().GetRowFormat().Margin();
			index = get_Context().GetRowFormat().Index();
		}
		else
		{
			span += get_Context().GetRowFormat().Index();
		}
		int[] bounds = ComputeBounds(margin, index, span);
		return bounds[1];
	}

	/// <summary>
	/// The upper limit here is RowFormat.DefaultWidth, not DefaultHeight; out-of-range values are
	/// dropped without an error.
	/// </summary>
	public void SetRightEdge(int value)
	{
		if (value < 0 || value > RowFormat.DefaultWidth)
		{
			return;
		}
		if (IsActiveView() || IsNestedShape() || IsGrouped2())
		{
			return;
		}
		int leftEdge = GetLeftEdge();
		ScaleMode previous = State();
		State(ScaleMode.Absolute);
		int span = get_Context().GetRowFormat().Span();
		int[] range = ComputeCellRange(leftEdge, value, span);
		get_Context().GetRowFormat().Margin(range[0]);
		get_Context().GetRowFormat().Index(range[1]);
		State(previous);
	}

	public int GetRightEdge()
	{
		int leftEdge = GetLeftEdge();
		int topEdge = GetTopEdge();
		// A zero top edge short-circuits to 0 before SumSpanHeight is called.
		if (topEdge == 0)
		{
			return 0;
		}
		return SumSpanHeight(leftEdge, 0, leftEdge, topEdge);
	}

	public int GetBottomEdge()
	{
		int extent = Extent();
		int offset = Offset2();
		// A zero Offset2 returns 0 without calling ComputeSpanLength.
		if (offset == 0)
		{
			return 0;
		}
		return ComputeSpanLength(extent, 0, extent, offset);
	}

	public int GetWidthPixels()
	{
		if (IsNestedShape())
		{
			ShapeGroup2 group = (ShapeGroup2)Owner;
			// For example, Span 2000 in a group 300 pixels wide gives 2000/4000*300 = 150 pixels.
			return (int)(get_Context().GetRowFormat().Span() / 4000f * group.GetWidthPixels() + 0.5);
		}
		if (IsGrouped2())
		{
			ScaleMode mode = State();
			if (mode == ScaleMode.Absolute)
			{
				return get_Context().GetRowFormat().Span();
			}
			if (mode == ScaleMode.Relative)
			{
				SheetContext context = (SheetContext)Sheet.Parent;
				// The width comes from the part of the 4000-unit range between Index and Span,
				// scaled by the styled cell's pixel width.
				return (int)(context.StyledCell.GetWidthPixels() * (get_Context().GetRowFormat().Span() - get_Context().GetRowFormat().Index()) / 4000f + 0.5);
			}
			// A grouped shape in any mode other than Absolute or Relative reports zero width.
			return 0;
		}
		if (State() == ScaleMode.Absolute || State() == ScaleMode.None)
		{
			return get_Context().GetRowFormat().Span();
		}
		int margin = get_Context().GetRowFormat().Margin();
		int padding = get_Context().GetRowFormat().Padding();
		int index = get_Context().GetRowFormat().Index();
		int span = get_Context().GetRowFormat().Span();
		return SumSpanHeight(margin, index, padding, span);
	}

	/// <summary>
	/// Nested shapes ignore the value, and grouped shapes in modes other than Absolute or Relative
	/// write nothing.
	/// </summary>
	public void SetWidthPixels(int value)
	{
		if (IsNestedShape())
		{
			return;
		}
		if (IsGrouped2())
		{
			ScaleMode mode = State();
			if (mode == ScaleMode.Absolute)
			{
				get_Context().GetRowFormat().Span(value);
			}
			else if (mode == ScaleMode.Relative)
			{
				SheetContext context = (SheetContext)Sheet.Parent;
				// Inverts the Relative read path: value 100 on a 400-pixel cell with Index 500
				// gives 1000 + 500 = 1500, and results are capped at 4000.
				int span = (int)(4000f * value / context.StyledCell.GetWidthPixels() + 0.5) + get_Context().GetRowFormat().Index();
				RowFormat format = get_Context().GetRowFormat();
				format.Span(span > 4000 ? 4000 : span);
			}
			return;
		}
		if (State() == ScaleMode.Absolute || State() == ScaleMode.None)
		{
			get_Context().GetRowFormat().Span(value);
			return;
		}
		int margin = get_Context().GetRowFormat().Margin();
		int index = get_Context().GetRowFormat().Index();
		// Other modes derive Padding and Span together from Margin, Index and the new width.
		int[] bounds = ComputeBounds(margin, index, value);
		get_Context().GetRowFormat().Padding(bounds[0]);
		get_Context().GetRowFormat().Span(bounds[1]);
	}

	public double GetWidthUnits()
	{
		return FromDeviceUnits(GetWidthPixels());
	}

	public void SetWidthUnits(double value)
	{
		SetWidthPixels(ToDeviceUnits(value));
	}

	public double GetWidthPoints()
	{
		// For example, 96 pixels at a resolution of 96 gives 72 points.
		return GetWidthPixels() * 72f / GetColumnInfo().GetResolution();
	}

	public void SetWidthPoints(double value)
	{
		// Rounds to the nearest pixel before storing, so a read back may differ slightly from the
		// value written.
		SetWidthPixels((int)(value * GetColumnInfo().GetResolution() / 72d + 0.5));
	}

	public double GetWidthCharacters()
	{
		return ToInchesFromUnits(GetWidthPixels());
	}

	public void SetWidthCharacters(double value)
	{
		SetWidthPixels(ToHundredthsInch(value));
	}

	/// <summary>
	/// Follows the same branches as GetWidthPixels, with Count and Level in place of Span and
	/// Index, and scales against heights.
	/// </summary>
	public int GetHeightPixels()
	{
		if (IsNestedShape())
		{
			ShapeGroup2 group = (ShapeGroup2)Owner;
			return (int)(get_Context().GetRowFormat().Count() * group.GetHeightPixels() / 4000f + 0.5);
		}
		if (IsGrouped2())
		{
			ScaleMode mode = State();
			if (mode == ScaleMode.Absolute)
			{
				return get_Context().GetRowFormat().Count();
			}
			if (mode == ScaleMode.Relative)
			{
				SheetContext context = (SheetContext)Sheet.Parent;
				return (int)(context.StyledCell.GetHeightPixels() * (get_Context().GetRowFormat().Count() - get_Context().GetRowFormat().Level()) / 4000f + 0.5);
			}
			return 0;
		}
		if (State() == ScaleMode.Absolute || State() == ScaleMode.None)
		{
			return get_Context().GetRowFormat().Count();
		}
		int height = get_Context().GetRowFormat().Height();
		int width = get_Context().GetRowFormat().Width();
		int level = get_Context().GetRowFormat().Level();
		int count = get_Context().GetRowFormat().Count();
		return ComputeSpanLength(height, level, width, count);
	}

	public void SetHeightPixels(int value)
	{
		if (IsNestedShape())
		{
			return;
		}
		if (IsGrouped2())
		{
			ScaleMode mode = State();
			if (mode == ScaleMode.Absolute)
			{
				get_Context().GetRowFormat().Count(value);
			}
			else if (mode == ScaleMode.Relative)
			{
				SheetContext context = (SheetContext)Sheet.Parent;
				// Same conversion as the width path: the pixel value is scaled to the 4000 range,
				// offset by Level and capped at 4000.
				int count = (int)(4000f * value / context.StyledCell.GetHeightPixels() + 0.5) + get_Context().GetRowFormat().Level();
				RowFormat format = get_Context().GetRowFormat();
				format.Count(count > 4000 ? 4000 : count);
			}
			return;
		}
		if (State() == ScaleMode.Absolute || State() == ScaleMode.None)
		{
			get_Context().GetRowFormat().Count(value);
			return;
		}
		int height = get_Context().GetRowFormat().Height();
		int level = get_Context().GetRowFormat().Level();
		// ComputeRowSpan yields the new Width and Count as a pair.
		int[] span = ComputeRowSpan(height, level, value);
		get_Context().GetRowFormat().Width(span[0]);
		get_Context().GetRowFormat().Count(span[1]);
	}

	public double GetHeightUnits()
	{
		return FromDeviceUnits(GetHeightPixels());
	}

	public void SetHeightUnits(double value)
	{
		SetHeightPixels(ToDeviceUnits(value));
	}

	public double GetHeightPoints()
	{
		return GetHeightPixels() * 72f / GetColumnInfo().GetResolution();
	}

	public void SetHeightPoints(double value)
	{
		SetHeightPixels((int)(value * GetColumnInfo().GetResolution() / 72d + 0.5));
	}

	public double GetHeightCharacters()
	{
		return ToInchesFromUnits(GetHeightPixels());
	}

	public void SetHeightCharacters(double value)
	{
		SetHeightPixels(ToHundredthsInch(value));
	}

	public int GetColumnOffset()
	{
		if (IsGrouped2())
		{
			SheetContext context = (SheetContext)Sheet.Parent;
			// Grouped shapes scale Index by the styled cell's width over 4000; the others use the
			// column width at Top() scaled by Bottom() over RowFormat.DefaultWidth.
			return (int)(context.StyledCell.GetWidthPixels() * get_Context().GetRowFormat().Index() / 4000f + 0.5);
		}
		Allocator allocator = GetSheetLayout().GetAllocator();
		int columnWidth = allocator.GetColumnWidthRounded(Top());
		return (int)(columnWidth * Bottom() / RowFormat.DefaultWidth + 0.5);
	}

	public void SetColumnOffset(int value)
	{
		if (IsNestedShape())
		{
			return;
		}
		if (IsGrouped2())
		{
			SheetContext context = (SheetContext)Sheet.Parent;
			// For example, 50 pixels on a 200-pixel cell gives 1000, and any result above 4000 is
			// clamped.
			int index = (int)(value * 4000f / context.StyledCell.GetWidthPixels() + 0.5);
			if (index > 4000)
			{
				index = 4000;
			}
			get_Context().GetRowFormat().Index(index);
			return;
		}
		Allocator allocator = GetSheetLayout().GetAllocator();
		int columnWidth = allocator.GetColumnWidthRounded(Top());
		// Offsets wider than the column are rejected with an ArgumentException instead of being
		// clamped.
		if (columnWidth < value)
		{
			throw new ArgumentException(RecordTableEnumerator.Decode(string.Empty, 3));
		}
		// Stores the offset as a fraction of RowFormat.DefaultWidth relative to the current column
		// width.
		Bottom((int)(value * RowFormat.DefaultWidth / columnWidth + 0.5));
	}

	public double GetColumnOffsetUnits()
	{
		return FromDeviceUnits(GetColumnOffset());
	}

	public void SetColumnOffsetUnits(double value)
	{
		SetColumnOffset(ToDeviceUnits(value));
	}

	public double GetColumnOffsetCharacters()
	{
		return ToInchesFromUnits(GetColumnOffset());
	}

	public void SetColumnOffsetCharacters(double value)
	{
		SetColumnOffset(ToHundredthsInch(value));
	}

	public int GetRowOffset()
	{
		if (IsActiveView())
		{
			return 0;
		}
		if (IsGrouped2())
		{
			SheetContext context = (SheetContext)Sheet.Parent;
			// Grouped shapes scale Level by the styled cell's height over 4000; the others scale
			// the allocator's pixel size at Left() by Right() over RowFormat.DefaultHeight.
			return (int)(get_Context().GetRowFormat().Level() * context.StyledCell.GetHeightPixels() / 4000f + 0.5);
		}
		Allocator allocator = GetSheetLayout().GetAllocator();
		int rowHeight = allocator.GetWidthInPixels(Left());
		return (int)(rowHeight * Right() / RowFormat.DefaultHeight + 0.5);
	}

	public void SetRowOffset(int value)
	{
		if (IsNestedShape())
		{
			return;
		}
		if (IsGrouped2())
		{
			SheetContext context = (SheetContext)Sheet.Parent;
			int level = (int)(value * 4000f / context.StyledCell.GetHeightPixels() + 0.5);
			if (level > 4000)
			{
				level = 4000;
			}
			get_Context().GetRowFormat().Level(level);
			return;
		}
		Allocator allocator = GetSheetLayout().GetAllocator();
		int rowHeight = allocator.GetWidthInPixels(Left());
		// An offset larger than the allocator's pixel size at Left() throws instead of being
		// clamped.
		if (rowHeight < value)
		{
			throw new ArgumentException(RecordTableEnumerator.Decode(string.Empty, 8));
		}
		Right((int)(value * RowFormat.DefaultHeight / rowHeight + 0.5));
	}

	public double GetRowOffsetUnits()
	{
		return FromDeviceUnits(GetRowOffset());
	}

	public void SetRowOffsetUnits(double value)
	{
		SetRowOffset(ToDeviceUnits(value));
	}

	public double GetRowOffsetCharacters()
	{
		return ToInchesFromUnits(GetRowOffset());
	}

	public void SetRowOffsetCharacters(double value)
	{
		SetRowOffset(ToHundredthsInch(value));
	}

	/// <summary>
	/// Grouped shapes report 0, and the stored Level is returned raw only in None mode for
	/// non-nested shapes.
	/// </summary>
	internal int GetFrozenExtent()
	{
		if (IsGrouped2())
		{
			return 0;
		}
		if (State() != ScaleMode.None || IsNestedShape())
		{
			return ComputeSpanLength(0, 0, Left(), Right());
		}
		return get_Context().GetRowFormat().Level();
	}

	internal void SetFrozenExtent(int value)
	{
		if (IsGrouped2() || IsNestedShape())
		{
			return;
		}
		ScaleMode previous = State();
		// Level is written while State is None, matching the mode in which GetFrozenExtent reads
		// it raw, and the earlier mode is then restored.
		State(ScaleMode.None);
		get_Context().GetRowFormat().Level(value);
		State(previous);
	}
}
