/*
 * Places a drawn object on a sheet through an anchor with three layouts. Two-cell holds a start
 * and end cell, each with an offset. One-cell holds a start cell and offset, with the size kept as
 * extents in the second offset fields. Absolute keeps extents from the sheet origin in the first
 * offset fields. SetMode rewrites the anchor fields from one layout to another, using the
 * span-measuring and position-search helpers; the getters read whichever layout is current, and
 * the setters switch to one-cell, edit the start, then call SetMode to restore the earlier layout.
 */
using System;

internal partial class CellStyle9
{
	public bool Visible
	{
		set
		{
			SetDisplayed(value);
		}
	}

	/// <summary>
	/// Falls back to Unknown when no annotation is attached, so callers always get a kind.
	/// </summary>
	public RecordKind Source()
	{
		if (GetAnnotation() == null)
		{
			return RecordKind.Unknown;
		}
		return GetAnnotation().GetKind();
	}

	internal void Source(RecordKind value)
	{
		GetAnnotation().SetKind(value);
	}

	public ShapeKind5 Style2
	{
		get
		{
			Type type = typeof(ShapeKind5);
			// The shape type is stored as a raw number; any value outside ShapeKind5 reads back as
			// Nil rather than as an undefined enum value.
			if (Enum.IsDefined(type, GetView().GetShapeFormat().GetShapeType()))
			{
				return (ShapeKind5)GetView().GetShapeFormat().GetShapeType();
			}
			return ShapeKind5.Nil;
		}
		set
		{
			GetView().GetShapeFormat().SetShapeType((short)value);
		}
	}

	public Alignment5 Mode()
	{
			return GetView().GetAnchor().GetMode();
	}
	/// <summary>
	/// Detached objects, objects inside a container and a request for the current mode leave the
	/// anchor untouched.
	/// </summary>
	public void SetMode(Alignment5 value)
	{
			if (IsDetached())
			{
				return;
			}
			if (HasParentView())
			{
				return;
			}
			if (GetView().GetAnchor().GetMode() == value)
			{
				return;
			}
			// Protected state has its own conversion: switching to Absolute is refused, and only
			// the second offsets are rescaled against the active sheet's pixel size.
			if (IsProtected())
			{
				if (value == Alignment5.Absolute)
				{
					return;
				}
				SheetContext sheet = (SheetContext)GetBook().GetActiveSheet();
				int pageWidth = sheet.StyledCell.GetWidthPixels();
				int pageHeight = sheet.StyledCell.GetHeightPixels();
				if (GetView().GetAnchor().GetMode() == Alignment5.TwoCell)
				{
					// Two-cell to one-cell turns the offset difference into a size; with pageWidth
					// 800, RowOffset1 100 and RowOffset2 600, (800 * 500) / 4000 + 0.5 gives 100.
					int size = (int)(pageWidth * (GetView().GetAnchor().GetRowOffset2() - GetView().GetAnchor().GetRowOffset1()) / 4000f + 0.5);
					GetView().GetAnchor().SetRowOffset2(size);
					size = (int)(pageHeight * (GetView().GetAnchor().GetColumnOffset2() - GetView().GetAnchor().GetColumnOffset1()) / 4000f + 0.5);
					GetView().GetAnchor().SetColumnOffset2(size);
				}
				else
				{
					// The reverse rescales the stored size back and adds the first offset, so 100
					// * 4000 / 800 + 0.5 gives 500, plus 100 restores 600.
					GetView().GetAnchor().SetRowOffset2((int)(GetView().GetAnchor().GetRowOffset2() * 4000f / pageWidth + 0.5) + GetView().GetAnchor().GetRowOffset1());
					GetView().GetAnchor().SetColumnOffset2((int)(GetView().GetAnchor().GetColumnOffset2() * 4000f / pageHeight + 0.5) + GetView().GetAnchor().GetColumnOffset1());
				}
				GetView().GetAnchor().SetMode(value);
				return;
			}

			// These locals keep the starting cell as read before any field is overwritten; later
			// span measurements rely on those original values.
			int column1 = 0;
			int columnOffset1 = 0;
			int row1 = 0;
			int rowOffset1 = 0;
			int extentY;
			int extentX;
			int[] cell;

			if (GetView().GetAnchor().GetMode() == Alignment5.TwoCell)
			{
				column1 = GetView().GetAnchor().GetColumn1();
				columnOffset1 = GetView().GetAnchor().GetColumnOffset1();
				row1 = GetView().GetAnchor().GetRow1();
				rowOffset1 = GetView().GetAnchor().GetRowOffset1();
				int column2 = GetView().GetAnchor().GetColumn2();
				int columnOffset2 = GetView().GetAnchor().GetColumnOffset2();
				int row2 = GetView().GetAnchor().GetRow2();
				int rowOffset2 = GetView().GetAnchor().GetRowOffset2();
				// For Absolute, the first offsets become the distances from the sheet origin to
				// the start cell. Both extents are measured from cell 0, offset 0.
				if (value == Alignment5.Absolute)
				{
					extentY = SumSpanReverse(0, 0, row1, rowOffset1);
					extentX = MeasureRowSpan(0, 0, column1, columnOffset1);
					GetView().GetAnchor().SetColumnOffset1(extentX);
					GetView().GetAnchor().SetRowOffset1(extentY);
				}
				// For either target, the second offsets become the extents from the start cell to
				// the end cell. This yields the one-cell size or the absolute width and height.
				extentY = SumSpanReverse(row1, rowOffset1, row2, rowOffset2);
				extentX = MeasureRowSpan(column1, columnOffset1, column2, columnOffset2);
				GetView().GetAnchor().SetRowOffset2(extentY);
				GetView().GetAnchor().SetColumnOffset2(extentX);
				GetView().GetAnchor().SetMode(value);
				return;
			}

			if (GetView().GetAnchor().GetMode() == Alignment5.OneCell)
			{
				column1 = GetView().GetAnchor().GetColumn1();
				columnOffset1 = GetView().GetAnchor().GetColumnOffset1();
				row1 = GetView().GetAnchor().GetRow1();
				rowOffset1 = GetView().GetAnchor().GetRowOffset1();
				// The stored extents are walked forward from the start cell to find the end cell
				// and the offset within it.
				if (value == Alignment5.TwoCell)
				{
					extentY = GetView().GetAnchor().GetRowOffset2();
					extentX = GetView().GetAnchor().GetColumnOffset2();
					cell = SearchPosition(row1, rowOffset1, extentY);
					GetView().GetAnchor().SetRow2(cell[0]);
					GetView().GetAnchor().SetRowOffset2(cell[1]);
					cell = LayoutRowRange(column1, columnOffset1, extentX);
					GetView().GetAnchor().SetColumn2(cell[0]);
					GetView().GetAnchor().SetColumnOffset2(cell[1]);
				}
				else if (value == Alignment5.Absolute)
				{
					// One-cell to absolute only replaces the start position; the size extents in
					// the second offsets carry over unchanged.
					extentY = SumSpanReverse(0, 0, row1, rowOffset1);
					GetView().GetAnchor().SetRowOffset1(extentY);
					extentX = MeasureRowSpan(0, 0, column1, columnOffset1);
					GetView().GetAnchor().SetColumnOffset1(extentX);
				}
				GetView().GetAnchor().SetMode(value);
				return;
			}

			// An anchor in none of the three modes falls through and is left as it was.
			if (GetView().GetAnchor().GetMode() == Alignment5.Absolute)
			{
				extentY = GetView().GetAnchor().GetRowOffset1();
				extentX = GetView().GetAnchor().GetColumnOffset1();
				// The absolute start is resolved to a cell first, and the locals are updated, so
				// the end-cell search can walk from it.
				cell = LayoutRowRange(0, 0, extentX);
				GetView().GetAnchor().SetColumn1(cell[0]);
				GetView().GetAnchor().SetColumnOffset1(cell[1]);
				column1 = cell[0];
				columnOffset1 = cell[1];
				cell = SearchPosition(0, 0, extentY);
				GetView().GetAnchor().SetRow1(cell[0]);
				GetView().GetAnchor().SetRowOffset1(cell[1]);
				row1 = cell[0];
				rowOffset1 = cell[1];
				// For OneCell no more work is needed, because the second offsets already hold the
				// size extents.
				if (value == Alignment5.TwoCell)
				{
					extentY = GetView().GetAnchor().GetRowOffset2();
					extentX = GetView().GetAnchor().GetColumnOffset2();
					cell = LayoutRowRange(column1, columnOffset1, extentX);
					GetView().GetAnchor().SetColumn2(cell[0]);
					GetView().GetAnchor().SetColumnOffset2(cell[1]);
					cell = SearchPosition(row1, rowOffset1, extentY);
					GetView().GetAnchor().SetRow2(cell[0]);
					GetView().GetAnchor().SetRowOffset2(cell[1]);
				}
				GetView().GetAnchor().SetMode(value);
			}
	}

	public int StartX
	{
		get
		{
			if (IsDetached())
			{
				return 0;
			}
			// Inside a container, the first column offset is scaled by the container's height in
			// twips over 4000, then walked from the container's start to locate a column.
			if (HasParentView())
			{
				ContainerNode container = (ContainerNode)Context;
				int position = (int)(GetView().GetAnchor().GetColumnOffset1() * container.GetHeightTwips() / 4000f + 0.5);
				int[] cell = LayoutRowRange(container.StartX, container.StartY, position);
				return cell[0];
			}
			if (IsProtected())
			{
				return 0;
			}
			// Both cell-based modes store the column directly; absolute mode has to search from
			// the sheet origin.
			if (Mode() == Alignment5.OneCell || Mode() == Alignment5.TwoCell)
			{
				return GetView().GetAnchor().GetColumn1();
			}
			int left = GetView().GetAnchor().GetColumnOffset1();
			int[] result = LayoutRowRange(0, 0, left);
			return result[0];
		}
	}

	public int LeftOffset
	{
		set
		{
			SpreadsheetUtilities.ValidateColumnIndex(value);
			if (IsDetached())
			{
				return;
			}
			if (HasParentView())
			{
				return;
			}
			if (IsProtected())
			{
				return;
			}
			// Switching to one-cell first makes the start column independent of the end cell. The
			// later SetMode then recomputes the end cell or absolute distance from the new start.
			Alignment5 mode = Mode();
			SetMode(Alignment5.OneCell);
			GetView().GetAnchor().SetColumn1(value);
			SetMode(mode);
		}
	}

	public int StartY
	{
		get
		{
			if (IsDetached())
			{
				return 0;
			}
			if (HasParentView())
			{
				ContainerNode container = (ContainerNode)Context;
				int position = (int)(GetView().GetAnchor().GetColumnOffset1() * container.GetHeightTwips() / 4000f + 0.5);
				int[] cell = LayoutRowRange(container.StartX, container.StartY, position);
				return cell[1];
			}
			if (IsProtected())
			{
				return 0;
			}
			if (Mode() == Alignment5.OneCell || Mode() == Alignment5.TwoCell)
			{
				// The returned offset is capped at Units.MaxColumnOffset even when the stored
				// value is larger.
				if (GetView().GetAnchor().GetColumnOffset1() > Units.MaxColumnOffset)
				{
					return (int)Units.MaxColumnOffset;
				}
				return GetView().GetAnchor().GetColumnOffset1();
			}
			int left = GetView().GetAnchor().GetColumnOffset1();
			int[] result = LayoutRowRange(0, 0, left);
			return result[1];
		}
	}

	/// <summary>
	/// Values outside 0..Units.MaxColumnOffset are ignored silently. A valid value replaces the
	/// start-cell offset using the same one-cell round trip.
	/// </summary>
	public int Width
	{
		set
		{
			if (value < 0)
			{
				return;
			}
			if (value > Units.MaxColumnOffset)
			{
				return;
			}
			if (IsDetached())
			{
				return;
			}
			if (HasParentView())
			{
				return;
			}
			if (IsProtected())
			{
				return;
			}
			Alignment5 mode = Mode();
			SetMode(Alignment5.OneCell);
			GetView().GetAnchor().SetColumnOffset1(value);
			SetMode(mode);
		}
	}

	public int EndX
	{
		get
		{
			if (IsDetached())
			{
				return 0;
			}
			// This path and EndY scale the first row offset by the container's width in twips and
			// search from the container's end position.
			if (HasParentView())
			{
				ContainerNode container = (ContainerNode)Context;
				int position = (int)(GetView().GetAnchor().GetRowOffset1() * container.GetWidthTwips() / 4000f + 0.5);
				int[] cell = SearchPosition(container.EndX, container.EndY, position);
				return cell[0];
			}
			if (IsProtected())
			{
				return 0;
			}
			if (Mode() == Alignment5.OneCell || Mode() == Alignment5.TwoCell)
			{
				return GetView().GetAnchor().GetRow1();
			}
			int top = GetView().GetAnchor().GetRowOffset1();
			int[] result = SearchPosition(0, 0, top);
			return result[0];
		}
	}

	public int TopOffset
	{
		set
		{
			SpreadsheetUtilities.ValidateRowIndex(value);
			if (IsDetached())
			{
				return;
			}
			if (HasParentView())
			{
				return;
			}
			if (IsProtected())
			{
				return;
			}
			Alignment5 mode = Mode();
			SetMode(Alignment5.OneCell);
			GetView().GetAnchor().SetRow1(value);
			SetMode(mode);
		}
	}

	public int EndY
	{
		get
		{
			if (IsDetached())
			{
				return 0;
			}
			if (HasParentView())
			{
				ContainerNode container = (ContainerNode)Context;
				int position = (int)(GetView().GetAnchor().GetRowOffset1() * container.GetWidthTwips() / 4000f + 0.5);
				int[] cell = SearchPosition(container.EndX, container.EndY, position);
				return cell[1];
			}
			if (IsProtected())
			{
				return 0;
			}
			// As with StartY, the stored offset is capped, here at Units.MaxRowOffset.
			if (Mode() == Alignment5.OneCell || Mode() == Alignment5.TwoCell)
			{
				if (GetView().GetAnchor().GetRowOffset1() > Units.MaxRowOffset)
				{
					return (int)Units.MaxRowOffset;
				}
				return GetView().GetAnchor().GetRowOffset1();
			}
			int top = GetView().GetAnchor().GetRowOffset1();
			int[] result = SearchPosition(0, 0, top);
			return result[1];
		}
	}

	public int Height
	{
		set
		{
			if (value < 0)
			{
				return;
			}
			if (value > Units.MaxRowOffset)
			{
				return;
			}
			if (IsDetached())
			{
				return;
			}
			if (HasParentView())
			{
				return;
			}
			if (IsProtected())
			{
				return;
			}
			Alignment5 mode = Mode();
			SetMode(Alignment5.OneCell);
			GetView().GetAnchor().SetRowOffset1(value);
			SetMode(mode);
		}
	}

	public int CountVisibleSegments
	{
		get
		{
			// Starts from the end column. Only a two-cell anchor on a protected writer can be
			// lowered from there.
			int column = ComputeTotalExtent;
			if (Mode() != Alignment5.TwoCell)
			{
				return column;
			}
			SheetDataWriter writer = GetMetrics().GetSheetWriter();
			if (!writer.IsProtected)
			{
				return column;
			}
			CellRunList rows = writer.GetCellStore();
			// An empty store yields 0 rather than the end column.
			if (rows.Count == 0)
			{
				return 0;
			}
			// Scans from the last track back, skipping selected ones. The first unselected track
			// caps the column at its channel and ends the scan; if every track is selected, the
			// column is returned unchanged.
			for (int index = rows.Count - 1; index >= 0; index--)
			{
				Track track = rows.GetTrack(index);
				if (track.IsSelected())
				{
					continue;
				}
				if (column > track.Channel())
				{
					column = track.Channel();
				}
				return column;
			}
			return column;
		}
	}

	public int ComputeTotalExtent
	{
		get
		{
			if (IsDetached())
			{
				return 0;
			}
			if (HasParentView())
			{
				ContainerNode container = (ContainerNode)Context;
				int position = (int)((GetView().GetAnchor().GetColumnOffset1() + GetView().GetAnchor().GetColumnOffset2()) * container.GetHeightTwips() / 4000f + 0.5);
				int[] cell = LayoutRowRange(container.StartX, container.StartY, position);
				return cell[0];
			}
			if (IsProtected())
			{
				return 0;
			}
			// Two-cell anchors store the end column directly. The other modes walk a size extent
			// to reach it.
			if (Mode() == Alignment5.TwoCell)
			{
				return GetView().GetAnchor().GetColumn2();
			}
			int extent = GetView().GetAnchor().GetColumnOffset2();
			int column = 0;
			int offset = 0;
			if (Mode() == Alignment5.OneCell)
			{
				column = GetView().GetAnchor().GetColumn1();
				offset = GetView().GetAnchor().GetColumnOffset1();
			}
			else
			{
				// Absolute mode walks from the origin by start distance plus width; for example,
				// extents 300 and 200 walk 500 from column 0.
				extent += GetView().GetAnchor().GetColumnOffset1();
			}
			int[] result = LayoutRowRange(column, offset, extent);
			return result[0];
		}
	}

	public int ApplyLeftMargin
	{
		set
		{
			SpreadsheetUtilities.ValidateColumnIndex(value);
			if (IsDetached())
			{
				return;
			}
			if (HasParentView())
			{
				return;
			}
			if (IsProtected())
			{
				return;
			}
			// The end offset is read before the switch to one-cell; it feeds the search for the
			// new start.
			int offset = ComputeBaseline;
			Alignment5 mode = Mode();
			SetMode(Alignment5.OneCell);
			int width = GetView().GetAnchor().GetColumnOffset2();
			// Given the new end column, the end offset and the width, the search works out the
			// start cell that keeps the object's size. The second offsets are never changed.
			int[] cell = FindPosition(value, offset, width);
			GetView().GetAnchor().SetColumn1(cell[0]);
			GetView().GetAnchor().SetColumnOffset1(cell[1]);
			SetMode(mode);
		}
	}

	public int ComputeBaseline
	{
		get
		{
			if (IsDetached())
			{
				return 0;
			}
			if (HasParentView())
			{
				ContainerNode container = (ContainerNode)Context;
				// Same container scaling as ComputeTotalExtent, but this returns the offset within
				// the end column.
				int position = (int)((GetView().GetAnchor().GetColumnOffset1() + GetView().GetAnchor().GetColumnOffset2()) * container.GetHeightTwips() / 4000f + 0.5);
				int[] cell = LayoutRowRange(container.StartX, container.StartY, position);
				return cell[1];
			}
			if (IsProtected())
			{
				return 0;
			}
			if (Mode() == Alignment5.TwoCell)
			{
				return GetView().GetAnchor().GetColumnOffset2();
			}
			int extent = GetView().GetAnchor().GetColumnOffset2();
			int column = 0;
			int offset = 0;
			if (Mode() == Alignment5.OneCell)
			{
				column = GetView().GetAnchor().GetColumn1();
				offset = GetView().GetAnchor().GetColumnOffset1();
			}
			else
			{
				extent += GetView().GetAnchor().GetColumnOffset1();
			}
			int[] result = LayoutRowRange(column, offset, extent);
			return result[1];
		}
	}

	public int ApplyRightMargin
	{
		set
		{
			if (value < 0)
			{
				return;
			}
			if (value > Units.MaxColumnOffset)
			{
				return;
			}
			if (IsDetached())
			{
				return;
			}
			if (HasParentView())
			{
				return;
			}
			if (IsProtected())
			{
				return;
			}
			// Mirrors ApplyLeftMargin: the end column is kept, and the value becomes the end
			// offset used to place the start cell.
			int column = ComputeTotalExtent;
			Alignment5 mode = Mode();
			SetMode(Alignment5.OneCell);
			int width = GetView().GetAnchor().GetColumnOffset2();
			int[] cell = FindPosition(column, value, width);
			GetView().GetAnchor().SetColumn1(cell[0]);
			GetView().GetAnchor().SetColumnOffset1(cell[1]);
			SetMode(mode);
		}
	}
}
