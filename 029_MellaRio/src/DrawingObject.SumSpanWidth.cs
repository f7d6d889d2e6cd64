/*
 * Measures pixel distances across runs of rows or columns and turns a pixel distance back into a
 * cell index plus an in-cell offset. Offsets are fractions of RowFormat.DefaultHeight or
 * DefaultWidth scaled by the cell's pixel size, and they are rounded by adding 0.5 before the
 * cast. The Sum methods add three parts: the partial first cell, the cells in between, and the
 * partial last cell. The Compute methods walk cell by cell until the distance is used up. The rest
 * converts values by the view's resolution and writes anchor records into a byte buffer.
 */
using System;

internal partial class DrawingObject
{
	/// <summary>
	/// Offsets are scaled so that an offset equal to RowFormat.DefaultHeight reaches the far edge
	/// of its cell. The end cells are sized with GetHeightPixels.
	/// </summary>
	internal int SumSpanWidth(int first, int firstOffset, int last, int lastOffset)
	{
		int lastFull = 0;
		int index = 0;
		int counted = 0;
		int total = 0;
		int size = 0;
		Allocator allocator = GetSheetLayout().GetAllocator();
		if (last == first)
		{
			size = allocator.GetHeightPixels(first);
			// When both ends are in one cell, only the gap between the offsets counts. For
			// example, offsets 0 and half of DefaultHeight on a 20-pixel cell give 10.
			return (int)((lastOffset - firstOffset) * size / RowFormat.DefaultHeight + 0.5);
		}
		size = allocator.GetHeightPixels(first);
		// The first cell adds only the pixels after firstOffset.
		total += size - (int)(firstOffset * size / RowFormat.DefaultHeight + 0.5);
		lastFull = first;
		first++;
		index = 0;
		counted = 0;
		// Blocks with a channel below first are skipped, so the found index need not be exact. The
		// break assumes blocks come in ascending channel order.
		allocator.Cells().TryFindBlock(first, out index);
		while (index < allocator.Cells().Count)
		{
			Track track = allocator.Cells().BlockAt(index);
			if (track.channel >= first)
			{
				if (track.channel >= last)
				{
					break;
				}
				counted++;
				// Each stored block strictly between the ends adds its Length scaled by dpi/1440.
				// counted tracks how many did.
				total += (int)(track.Length() * GetColumnInfo().GetDpi() / 1440 + 0.5);
			}
			index++;
		}
		// The indices between the ends that had no block get the default RowHeight2 scaled by
		// dpi/72. For example, first 3 and last 8 leave indices 4 to 7; with one block counted, 3
		// indices take the default.
		int remaining = last - lastFull - 1 - counted;
		if (remaining > 0)
		{
			total += remaining * (int)(allocator.RowHeight2 * GetColumnInfo().GetDpi() / 72d + 0.5);
		}
		size = allocator.GetHeightPixels(last);
		// The last cell adds only the pixels before lastOffset.
		total += (int)(lastOffset * size / RowFormat.DefaultHeight + 0.5);
		return total;
	}

	/// <summary>
	/// This works like SumSpanWidth but over the column format table. Hidden entries, where
	/// IsEnabled is true, add nothing, and ComputeRoundedTotal covers the columns with no entry.
	/// </summary>
	internal int SumSpanWidthByRows(int first, int firstOffset, int last, int lastOffset)
	{
		int lastFull = 0;
		int index = 0;
		int counted = 0;
		int total = 0;
		int size = 0;
		Allocator allocator = GetSheetLayout().GetAllocator();
		if (last == first)
		{
			size = allocator.GetColumnWidthPixels(first);
			return (int)((lastOffset - firstOffset) * size / RowFormat.DefaultWidth + 0.5);
		}
		size = allocator.GetColumnWidthPixels(first);
		total += size - (int)(firstOffset * size / RowFormat.DefaultWidth + 0.5);
		lastFull = first;
		first++;
		counted = 0;
		allocator.FormatTable().TryFindIndex(first, out index);
		while (index < allocator.FormatTable().Count)
		{
			AttributeValue value = allocator.FormatTable().GetEntry(index);
			if (value.GetCode() >= first)
			{
				if (value.GetCode() >= last)
				{
					break;
				}
				counted++;
				if (!value.IsEnabled())
				{
					total += SpreadsheetUtilities.ComputeColumnWidthPixels(value.GetAmount(), GetColumnInfo());
				}
			}
			index++;
		}
		// The default-width range starts after as many indices as there were counted entries. For
		// example, first 3, last 8 and two entries give 6 to 7. The third argument here is true,
		// where SumSpanHeight passes false.
		total += allocator.FormatTable().ComputeRoundedTotal(lastFull + counted + 1, last - 1, true, true);
		size = allocator.GetColumnWidthPixels(last);
		total += (int)(lastOffset * size / RowFormat.DefaultWidth + 0.5);
		return total;
	}

	/// <summary>
	/// This mirrors SumSpanWidthByRows but sizes the ends with GetColumnWidthRounded and returns 0
	/// when last is before first.
	/// </summary>
	internal int SumSpanHeight(int first, int firstOffset, int last, int lastOffset)
	{
		int lastFull = 0;
		int index = 0;
		int counted = 0;
		int total = 0;
		int size = 0;
		Allocator allocator = GetSheetLayout().GetAllocator();
		if (last == first)
		{
			size = allocator.GetColumnWidthRounded(first);
			return (int)((lastOffset - firstOffset) * size / RowFormat.DefaultWidth + 0.5);
		}
		if (last < first)
		{
			return 0;
		}
		size = allocator.GetColumnWidthRounded(first);
		total += size - (int)(firstOffset * size / RowFormat.DefaultWidth + 0.5);
		lastFull = first;
		first++;
		counted = 0;
		allocator.FormatTable().TryFindIndex(first, out index);
		while (index < allocator.FormatTable().Count)
		{
			AttributeValue value = allocator.FormatTable().GetEntry(index);
			if (value.GetCode() >= first)
			{
				if (value.GetCode() >= last)
				{
					break;
				}
				counted++;
				if (!value.IsEnabled())
				{
					total += SpreadsheetUtilities.ComputeColumnWidthPixels(value.GetAmount(), GetColumnInfo());
				}
			}
			index++;
		}
		total += allocator.FormatTable().ComputeRoundedTotal(lastFull + counted + 1, last - 1, false, true);
		size = allocator.GetColumnWidthRounded(last);
		total += (int)(lastOffset * size / RowFormat.DefaultWidth + 0.5);
		return total;
	}

	/// <summary>
	/// Walks forward distance pixels from offset in column and returns the landing column and
	/// offset.
	/// </summary>
	internal int[] ComputeBounds(int column, int offset, int distance)
	{
		int[] result = new int[2];
		int size = 0;
		Allocator allocator = GetSheetLayout().GetAllocator();
		if (offset != 0)
		{
			size = allocator.GetColumnWidthRounded(column);
			// rest is the pixels left in the column after offset. With size 40, offset at half of
			// DefaultWidth and distance 10, the new offset is 0.75 of DefaultWidth.
			int rest = (int)(size - size * offset / RowFormat.DefaultWidth + 0.5);
			if (distance <= rest)
			{
				result[0] = column;
				result[1] = (int)(distance * RowFormat.DefaultWidth / size + offset + 0.5);
				return result;
			}
			column++;
			distance -= rest;
		}
		int index = 0;
		allocator.FormatTable().TryFindIndex(column, out index);
		// A table entry for the column supplies its Amount, or 0 when IsEnabled. Otherwise ValueAt
		// gives the width. index advances only when an entry is used, which relies on entries
		// being in ascending code order.
		while (true)
		{
			double width = 0d;
			if (index >= allocator.FormatTable().Count)
			{
				width = allocator.FormatTable().ValueAt(column, false);
			}
			else
			{
				AttributeValue value = allocator.FormatTable().GetEntry(index);
				if (value.GetCode() != column)
				{
					width = allocator.FormatTable().ValueAt(column, false);
				}
				else
				{
					index++;
					width = value.IsEnabled() ? 0d : value.Amount;
				}
			}
			size = SpreadsheetUtilities.ComputeColumnWidthPixels(width, GetColumnInfo());
			distance -= size;
			if (distance <= 0)
			{
				break;
			}
			column++;
			// Walking past column 16383 clamps the result to the far edge of that column.
			if (column > 16383)
			{
				result[0] = 16383;
				result[1] = (int)RowFormat.DefaultWidth;
				return result;
			}
		}
		// A distance of exactly zero lands on a boundary, so the result is the next column at
		// offset 0.
		if (distance == 0)
		{
			if (column == 16383)
			{
				result[0] = 16383;
				result[1] = (int)RowFormat.DefaultWidth;
				return result;
			}
			result[0] = column + 1;
			return result;
		}
		result[0] = column;
		// A negative distance means the end fell inside this column, and distance + size is the
		// number of pixels into it. Size 40 and distance -10 give 30 pixels, or 0.75 of
		// DefaultWidth.
		result[1] = (int)((distance + size) * RowFormat.DefaultWidth / size + 0.5);
		return result;
	}

	/// <summary>
	/// Walks backward distance pixels from offset in row, sizing rows with GetWidthInPixels.
	/// </summary>
	internal int[] ComputeRange(int row, int offset, int distance)
	{
		int[] result = new int[2];
		int size = 0;
		Allocator allocator = GetSheetLayout().GetAllocator();
		if (offset != 0)
		{
			size = allocator.GetWidthInPixels(row);
			// used is the pixels before offset. If the distance fits within it, the new offset is
			// the remainder, measured from the row's start.
			int used = (int)(size * offset / RowFormat.DefaultHeight + 0.5);
			if (distance <= used)
			{
				result[0] = row;
				result[1] = (int)((used - distance) * RowFormat.DefaultHeight / size + 0.5);
				return result;
			}
			distance -= used;
		}
		// After the partial row, whole earlier rows are subtracted one at a time.
		row--;
		while (row >= 0)
		{
			size = allocator.GetWidthInPixels(row);
			distance -= size;
			if (distance <= 0)
			{
				break;
			}
			row--;
		}
		// Running past row 0 returns [0, 0].
		if (distance > 0)
		{
			return result;
		}
		if (distance == 0 && row <= 0)
		{
			return result;
		}
		result[0] = row;
		if (distance != 0)
		{
			// -distance is the number of pixels below the start of the landing row. A 20-pixel row
			// with distance -5 gives a quarter of DefaultHeight.
			result[1] = (int)(-distance * RowFormat.DefaultHeight / size + 0.5);
		}
		return result;
	}

	/// <summary>
	/// Column counterpart of ComputeRange, sized with GetColumnWidthRounded. A zero distance
	/// returns the input position unchanged.
	/// </summary>
	internal int[] ComputeCellRange(int column, int offset, int distance)
	{
		int[] result = new int[2];
		if (distance == 0)
		{
			result[0] = column;
			result[1] = offset;
			return result;
		}
		int size = 0;
		Allocator allocator = GetSheetLayout().GetAllocator();
		if (offset != 0)
		{
			size = allocator.GetColumnWidthRounded(column);
			int used = (int)(size * offset / RowFormat.DefaultWidth + 0.5);
			if (distance <= used)
			{
				result[0] = column;
				result[1] = (int)((used - distance) * RowFormat.DefaultWidth / size + 0.5);
				return result;
			}
			distance -= used;
		}
		column--;
		while (column >= 0)
		{
			size = allocator.GetColumnWidthRounded(column);
			distance -= size;
			if (distance <= 0)
			{
				break;
			}
			column--;
		}
		if (distance > 0)
		{
			return result;
		}
		if (distance == 0 && column <= 0)
		{
			return result;
		}
		result[0] = column;
		if (distance != 0)
		{
			result[1] = (int)(-distance * RowFormat.DefaultWidth / size + 0.5);
		}
		return result;
	}

	/// <summary>
	/// ToDeviceUnits rounds, while FromDeviceUnits divides by the same resolution without rounding.
	/// </summary>
	private int ToDeviceUnits(double value)
	{
		return (int)(value * GetColumnInfo().GetResolution() + 0.5);
	}

	internal double FromDeviceUnits(double value)
	{
		return value / GetColumnInfo().GetResolution();
	}

	private int ToHundredthsInch(double value)
	{
		return (int)(value * GetColumnInfo().GetResolution() / 2.5399999618530273 + 0.5);
	}

	/// <summary>
	/// Reverses ToHundredthsInch's scaling without rounding.
	/// </summary>
	internal double ToInchesFromUnits(int value)
	{
		return value * 2.5399999618530273 / GetColumnInfo().GetResolution();
	}

	/// <summary>
	/// True only for a Chart shape that is first in Sorting() while PrintMode is Chart.
	/// </summary>
	private bool IsActiveView()
	{
		{
			if (Mode() != ShapeKind.Chart)
			{
				return false;
			}
			if ((object)this != (object)GetSheetLayout().Sorting()[0])
			{
				return false;
			}
			return GetSheetLayout().PrintMode() == BoundSheetType.Chart;
		}
	}

	/// <summary>
	/// Writes an 8-byte header, four 32-bit values in the platform byte order, and a second 8-byte
	/// header, and returns 32 whatever the start. Header bytes that aren't set keep the buffer's
	/// old contents.
	/// </summary>
	internal int WriteChildAnchor(byte[] buffer, int offset, Insets2 insets)
	{
		buffer[offset + 2] = 15;
		buffer[offset + 3] = 240;
		buffer[offset + 4] = 16;
		offset += 8;
		// insets.Top scales the horizontal anchor values and insets.Bottom the vertical ones. For
		// example, Left 100, Top 4000 and Index 1000 give 1100.
		int left = insets.Left + (int)(insets.Top * (Context.Anchor().Index() / 4000f) + 0.5);
		Array.Copy(BitConverter.GetBytes(left), 0, buffer, offset, 4);
		offset += 4;
		int top = insets.Right + (int)(insets.Bottom * (Context.Anchor().Level() / 4000f) + 0.5);
		Array.Copy(BitConverter.GetBytes(top), 0, buffer, offset, 4);
		offset += 4;
		int edge = 0;
		// The far edges are written as the near edge plus the scaled Span or Count.
		edge = (int)(insets.Top * (Context.Anchor().Span() / 4000f) + 0.5) + left;
		Array.Copy(BitConverter.GetBytes(edge), 0, buffer, offset, 4);
		offset += 4;
		edge = (int)(insets.Bottom * (Context.Anchor().Count() / 4000f) + 0.5) + top;
		Array.Copy(BitConverter.GetBytes(edge), 0, buffer, offset, 4);
		offset += 4;
		buffer[offset + 2] = 17;
		buffer[offset + 3] = 240;
		offset += 8;
		return 32;
	}

	/// <summary>
	/// Returns 34: an 8-byte header, 2 flag bytes, 16 point bytes and an 8-byte trailer.
	/// </summary>
	internal int WriteHeaderRecord(byte[] buffer, int offset)
	{
		buffer[offset + 2] = 16;
		buffer[offset + 3] = 240;
		buffer[offset + 4] = 18;
		offset += 8;
		ScaleMode kind = Context.Anchor().Kind();
		switch (kind)
		{
		case ScaleMode.FreeFloating:
			buffer[offset] = 3;
			break;
		case ScaleMode.Move:
			buffer[offset] = 2;
			break;
		// For any other kind, the flag byte is written only when Flagged. Otherwise it keeps its
		// old value.
		default:
			if (Context.Anchor().Flagged())
			{
				buffer[offset] = 1;
			}
			break;
		}
		offset += 2;
		if (State() == ScaleMode.MoveAndSize)
		{
			offset = WritePointRecords(buffer, offset);
		}
		else
		{
			// These values are read before State(MoveAndSize) and written back afterward, so
			// anything that call changes in them is undone once the records are written. The saved
			// state goes to Kind.
			int level = Context.Anchor().Level();
			int index = Context.Anchor().Index();
			int count = Context.Anchor().Count();
			int span = Context.Anchor().Span();
			int height = Context.Anchor().Height();
			int margin = Context.Anchor().Margin();
			int width = Context.Anchor().Width();
			int padding = Context.Anchor().Padding();
			ScaleMode state = State();
			State(ScaleMode.MoveAndSize);
			offset = WritePointRecords(buffer, offset);
			Context.Anchor().Level(level);
			Context.Anchor().Height(height);
			Context.Anchor().Index(index);
			Context.Anchor().Margin(margin);
			Context.Anchor().Count(count);
			Context.Anchor().Width(width);
			Context.Anchor().Span(span);
			Context.Anchor().Padding(padding);
			Context.Anchor().Kind(state);
		}
		buffer[offset + 2] = 17;
		buffer[offset + 3] = 240;
		offset += 8;
		return 34;
	}

	/// <summary>
	/// Writes exactly 16 bytes and returns the advanced offset.
	/// </summary>
	internal int WritePointRecords(byte[] buffer, int offset)
	{
		if (IsGrouped2())
		{
			Array.Copy(BitConverter.GetBytes(Context.Anchor().Index()), 0, buffer, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(Context.Anchor().Level()), 0, buffer, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(Context.Anchor().Span()), 0, buffer, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(Context.Anchor().Count()), 0, buffer, offset, 4);
			offset += 4;
			return offset;
		}
		// In the ungrouped branch, each 4-byte slot pairs two values truncated to 16 bits. Margin
		// and Padding must be at most 255, and Height and Width at most 65535. A larger value
		// writes fixed bytes instead of either value.
		if (Context.Anchor().Margin() <= 255)
		{
			Array.Copy(BitConverter.GetBytes((ushort)Context.Anchor().Margin()), 0, buffer, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Context.Anchor().Index()), 0, buffer, offset + 2, 2);
		}
		else
		{
			buffer[offset] = 255;
			buffer[offset + 1] = 0;
			buffer[offset + 2] = 0;
			buffer[offset + 3] = 4;
		}
		offset += 4;
		if (Context.Anchor().Height() <= 65535)
		{
			Array.Copy(BitConverter.GetBytes((ushort)Context.Anchor().Height()), 0, buffer, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Context.Anchor().Level()), 0, buffer, offset + 2, 2);
		}
		else
		{
			buffer[offset] = 255;
			buffer[offset + 1] = 255;
			buffer[offset + 2] = 0;
			buffer[offset + 3] = 1;
		}
		offset += 4;
		if (Context.Anchor().Padding() <= 255)
		{
			Array.Copy(BitConverter.GetBytes((ushort)Context.Anchor().Padding()), 0, buffer, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Context.Anchor().Span()), 0, buffer, offset + 2, 2);
		}
		else
		{
			buffer[offset] = 255;
			buffer[offset + 1] = 0;
			buffer[offset + 2] = 0;
			buffer[offset + 3] = 4;
		}
		offset += 4;
		if (Context.Anchor().Width() <= 65535)
		{
			Array.Copy(BitConverter.GetBytes((ushort)Context.Anchor().Width()), 0, buffer, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Context.Anchor().Count()), 0, buffer, offset + 2, 2);
		}
		else
		{
			buffer[offset] = 255;
			buffer[offset + 1] = 255;
			buffer[offset + 2] = 0;
			buffer[offset + 3] = 1;
		}
		offset += 4;
		return offset;
	}
}
