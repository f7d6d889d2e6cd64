/*
 * Keeps an ordered list of Hyperlink entries, each tied to an inclusive rectangle of cell bounds,
 * for an owner that may or may not be a Worksheet2. Entries come from coordinates, cell
 * references, copies of another collection, or binary records decoded by ParseRecord and
 * ReadFileMoniker. The address's prefix decides whether an entry is flagged as linked or hidden.
 * Deleting or clearing entries also calls CompareKey(null) on the owner sheet's covered cells, and
 * the shift and offset methods move or drop bounds when rows or columns change.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RangeCollection : CollectionBase
{
	/// <summary>
	/// Any object is accepted, but sheet cell cleanup happens only when it is a Worksheet2.
	/// </summary>
	private object owner;

	internal RangeCollection(object owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Returns null for any owner that is not a Worksheet2, and callers use that null to skip cell
	/// cleanup.
	/// </summary>
	internal Worksheet2 OwnerSheet
	{
		get
		{
			if (owner is Worksheet2)
			{
				return (Worksheet2)owner;
			}
			return null;
		}
	}

	public Hyperlink this[int index]
	{
		get
		{
			return (Hyperlink)InnerList[index];
		}
	}

	public int AddRange(int firstX, int firstY, int countX, int countY, string address)
	{
		// Last coordinates are inclusive, so firstX 2 with countX 3 gives LastX 4.
		SpreadsheetUtilities.ValidateRangeBounds(firstX, firstY, firstX + countX - 1, firstY + countY - 1);
		string lowered = address.ToLower();
		RangeBounds bounds = new RangeBounds();
		bounds.FirstX = firstX;
		bounds.FirstY = firstY;
		bounds.LastX = firstX + countX - 1;
		bounds.LastY = firstY + countY - 1;
		Hyperlink link = new Hyperlink(this, bounds);
		link.UpdateCellText(address);
		// An address that matches none of these four prefixes is flagged as linked. If its second
		// character is a colon and it is longer than two characters, it is also flagged hidden.
		if (!lowered.StartsWith(RecordTableEnumerator.b("", 2))
			&& !lowered.StartsWith(RecordTableEnumerator.b("", 2))
			&& !lowered.StartsWith(RecordTableEnumerator.b("", 2))
			&& !lowered.StartsWith(RecordTableEnumerator.b("", 2)))
		{
			link.IsLinked(true);
			if (address.Length > 2 && address[1] == ':')
			{
				link.IsHidden(true);
			}
		}
		// A matching address is stored with that prefix put in front of it, while the display text
		// set above keeps the address as it was passed in.
		if (lowered.StartsWith(RecordTableEnumerator.b("", 2)))
		{
			link.Address(RecordTableEnumerator.b("", 2) + address);
		}
		else
		{
			link.Address(address);
		}
		InnerList.Add(link);
		// The new entry was appended, so its index is always Count - 1.
		return Count - 1;
	}

	/// <summary>
	/// Unlike AddRange, this stores the address unchanged, copies it into the display text and
	/// always flags the entry as linked.
	/// </summary>
	private int AddLocalRange(int firstX, int firstY, int countX, int countY, string address)
	{
		SpreadsheetUtilities.ValidateRangeBounds(firstX, firstY, firstX + countX - 1, firstY + countY - 1);
		RangeBounds bounds = new RangeBounds();
		bounds.FirstX = firstX;
		bounds.FirstY = firstY;
		bounds.LastX = firstX + countX - 1;
		bounds.LastY = firstY + countY - 1;
		Hyperlink link = new Hyperlink(this, bounds);
		link.Address(address);
		link.AssignDisplayText(address);
		link.IsLinked(true);
		if (address.Length > 2 && address[1] == ':')
		{
			link.IsHidden(true);
		}
		InnerList.Add(link);
		return InnerList.Count - 1;
	}

	/// <summary>
	/// Always appends a new entry and never searches existing ones. It is the path that ParseRecord
	/// uses.
	/// </summary>
	internal int AddOrFindRange(int firstX, int firstY, int countX, int countY, string address)
	{
		SpreadsheetUtilities.ValidateRangeBounds(firstX, firstY, firstX + countX - 1, firstY + countY - 1);
		string lowered = address.ToLower();
		// Addresses matching none of the prefixes go to AddLocalRange. Matching ones are stored
		// with the address as display text and without the linked flag.
		if (!lowered.StartsWith(RecordTableEnumerator.b("", 11))
			&& !lowered.StartsWith(RecordTableEnumerator.b("", 11))
			&& !lowered.StartsWith(RecordTableEnumerator.b("", 11))
			&& !lowered.StartsWith(RecordTableEnumerator.b("", 11)))
		{
			return AddLocalRange(firstX, firstY, countX, countY, address);
		}
		RangeBounds bounds = new RangeBounds();
		bounds.FirstX = firstX;
		bounds.FirstY = firstY;
		bounds.LastX = firstX + countX - 1;
		bounds.LastY = firstY + countY - 1;
		Hyperlink link = new Hyperlink(this, bounds);
		link.Address(address);
		link.AssignDisplayText(address);
		InnerList.Add(link);
		return InnerList.Count - 1;
	}

	public int AddRangeByReference(string cellReference, int countX, int countY, string address)
	{
		int firstX;
		int firstY;
		// The reference only gives the top-left corner, and the span comes from the counts.
		FormatDetector.ParseCellAddress(cellReference, out firstX, out firstY);
		return AddRange(firstX, firstY, countX, countY, address);
	}

	public int AddRangeSpan(string firstCell, string lastCell, string address, string displayText, string screenTip)
	{
		int firstX;
		int firstY;
		int lastX;
		int lastY;
		FormatDetector.ParseCellAddress(firstCell, out firstX, out firstY);
		FormatDetector.ParseCellAddress(lastCell, out lastX, out lastY);
		// Counts are inclusive, so a span from X 1 to X 3 becomes countX 3.
		int index = AddRange(firstX, firstY, lastX - firstX + 1, lastY - firstY + 1, address);
		Hyperlink link = this[index];
		// Null or empty values keep the display text and screen tip that AddRange set.
		if (displayText != null && displayText != "")
		{
			link.DisplayText(displayText);
		}
		if (screenTip != null && screenTip != "")
		{
			link.ScreenTip(screenTip);
		}
		return index;
	}

	/// <summary>
	/// Appends without validating bounds or setting any flags.
	/// </summary>
	internal int Add(Hyperlink link)
	{
		InnerList.Add(link);
		return InnerList.Count - 1;
	}

	internal void RemoveRangeAt(int index)
	{
		InnerList.RemoveAt(index);
	}

	/// <summary>
	/// The entry is removed from the list first, so the list shrinks even when there is no owner
	/// sheet.
	/// </summary>
	public void DeleteRange(int index)
	{
		Hyperlink link = (Hyperlink)InnerList[index];
		InnerList.RemoveAt(index);
		Worksheet2 sheet = OwnerSheet;
		if (sheet == null)
		{
			return;
		}
		RangeBounds bounds = link.Position();
		CellRunList runs = sheet.Context().Cells();
		for (int x = bounds.FirstX; x <= bounds.LastX; x++)
		{
			// Columns for which FindOrInsertBlock returns null are skipped.
			Track track = runs.FindOrInsertBlock(x, true, false);
			if (track == null)
			{
				continue;
			}
			for (int y = bounds.FirstY; y <= bounds.LastY; y++)
			{
				Cell cell = track.FindEventAtOrAfter(y);
				if (cell != null)
				{
					cell.CompareKey(null);
				}
			}
		}
	}

	public void ClearRanges()
	{
		for (int i = 0; i < Count; i++)
		{
			Hyperlink link = (Hyperlink)InnerList[i];
			Worksheet2 sheet = OwnerSheet;
			if (sheet == null)
			{
				return;
			}
			RangeBounds bounds = link.Position();
			CellRunList runs = sheet.Context().Cells();
			for (int x = bounds.FirstX; x <= bounds.LastX; x++)
			{
				Track track = runs.FindOrInsertBlock(x, true, false);
				if (track == null)
				{
					continue;
				}
				for (int y = bounds.FirstY; y <= bounds.LastY; y++)
				{
					Cell cell = track.FindEventAtOrAfter(y);
					if (cell != null)
					{
						cell.CompareKey(null);
					}
				}
			}
		}
		InnerList.Clear();
	}

	/// <summary>
	/// Appends fresh copies after any existing entries, so later changes to a copy do not touch the
	/// source list's objects.
	/// </summary>
	internal void CopyFrom(RangeCollection source)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			Hyperlink original = (Hyperlink)source.InnerList[i];
			Hyperlink copy = new Hyperlink();
			copy.CopyFrom(original);
			InnerList.Add(copy);
		}
	}

	/// <summary>
	/// Entries that AdjustRowSpan reports as removed are deleted, and the rest get the adjusted
	/// bounds.
	/// </summary>
	internal void OffsetRangeBounds(int start, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Hyperlink link = this[i];
			RangeBounds bounds = link.Position();
			bool removed = false;
			bounds = RangeUtilities.AdjustRowSpan(bounds, start, count, ref removed);
			if (!removed)
			{
				link.Position(bounds);
			}
			else
			{
				// The post-decrement makes the loop look at slot i again, which now holds the next
				// entry after the removal.
				DeleteRange(i--);
			}
		}
	}

	/// <summary>
	/// Same as OffsetRangeBounds, but the bounds are adjusted through AdjustColumnSpan.
	/// </summary>
	internal void OffsetRangeRows(int start, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Hyperlink link = this[i];
			RangeBounds bounds = link.Position();
			bool removed = false;
			bounds = RangeUtilities.AdjustColumnSpan(bounds, start, count, ref removed);
			if (!removed)
			{
				link.Position(bounds);
			}
			else
			{
				DeleteRange(i--);
			}
		}
	}

	/// <summary>
	/// Only InsertRows and InsertColumns are handled, and every other ChangeKind leaves the entries
	/// unchanged.
	/// </summary>
	internal void ApplyRangeOperation(RangeBounds area, int offset, ChangeKind kind)
	{
		if (kind == ChangeKind.InsertRows)
		{
			ShiftRows(area, offset);
			return;
		}
		if (kind == ChangeKind.InsertColumns)
		{
			ShiftColumns(area, offset);
		}
	}

	private void ShiftRows(RangeBounds area, int offset)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Hyperlink link = this[i];
			RangeBounds bounds = link.Position();
			// Only entries whose Y span lies inside the area's Y span are touched.
			if (area.FirstY > bounds.FirstY || area.LastY < bounds.LastY)
			{
				continue;
			}
			// An entry starting at or after area.FirstX moves whole, while one that straddles it
			// only grows. For example, X 3..6 with area.FirstX 5 and offset 2 becomes 3..8.
			if (area.FirstX <= bounds.FirstX)
			{
				bounds.FirstX = bounds.FirstX + offset;
				bounds.LastX = bounds.LastX + offset;
			}
			else if (area.FirstX <= bounds.LastX)
			{
				bounds.LastX = bounds.LastX + offset;
			}
			link.Position(bounds);
		}
	}

	private void ShiftColumns(RangeBounds area, int offset)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Hyperlink link = this[i];
			RangeBounds bounds = link.Position();
			// Mirrors ShiftRows with the axes swapped, and Position is written only when the
			// bounds change.
			if (area.FirstX > bounds.FirstX || area.LastX < bounds.LastX)
			{
				continue;
			}
			if (area.FirstY <= bounds.FirstY)
			{
				bounds.FirstY = bounds.FirstY + offset;
				bounds.LastY = bounds.LastY + offset;
				link.Position(bounds);
			}
			else if (area.FirstY <= bounds.LastY)
			{
				bounds.LastY = bounds.LastY + offset;
				link.Position(bounds);
			}
		}
	}

	internal void MoveRange(RangeCollection source, RangeBounds from, RangeBounds to)
	{
		// The count is taken once, so if the source is this collection, entries added during the
		// loop are not revisited.
		int count = source.Count;
		for (int i = 0; i < count; i++)
		{
			Hyperlink link = source[i];
			object overlap = RangeUtilities.IntersectRanges(link.Position(), from);
			if (overlap == null)
			{
				continue;
			}
			RangeBounds part = (RangeBounds)overlap;
			// The overlap keeps its offset from the source area. For example, from.FirstX 2,
			// part.FirstX 4 and to.FirstX 10 give targetX 12.
			int deltaX = part.FirstX - from.FirstX;
			int deltaY = part.FirstY - from.FirstY;
			int targetX = to.FirstX + deltaX;
			int targetY = to.FirstY + deltaY;
			// Going through AddRange reapplies the address prefix rules and flags to the moved
			// part.
			int index = AddRange(targetX, targetY, part.LastX - part.FirstX + 1, part.LastY - part.FirstY + 1, link.Address());
			if (link.DisplayText() != null)
			{
				this[index].DisplayText(link.DisplayText());
			}
			if (link.ScreenTip() != null)
			{
				this[index].ScreenTip(link.ScreenTip());
			}
		}
	}

	/// <summary>
	/// Copies only the rows of each entry that overlap firstY..lastY, keeping the full column span.
	/// For example, bounds Y 3..10 with firstY 5 and countY 4 give start 5 and end 8, so the copy
	/// covers targetY..targetY+3.
	/// </summary>
	internal void SplitRange(RangeCollection source, int firstY, int targetY, int countY)
	{
		int lastY = firstY + countY - 1;
		int count = source.Count;
		for (int i = 0; i < count; i++)
		{
			Hyperlink link = source[i];
			RangeBounds bounds = link.Position();
			int start = firstY > bounds.FirstY ? firstY : bounds.FirstY;
			int end = lastY < bounds.LastY ? lastY : bounds.LastY;
			if (start > end)
			{
				continue;
			}
			int shift = start - firstY;
			RangeBounds target = new RangeBounds();
			target.FirstX = bounds.FirstX;
			target.LastX = bounds.LastX;
			target.FirstY = targetY + shift;
			target.LastY = target.FirstY + end - start;
			Hyperlink copy = new Hyperlink(this, target);
			// Position is set by the constructor, so only the other fields are copied from the
			// source entry.
			copy.CopyFieldsWithoutPosition(link);
			Add(copy);
		}
	}

	internal void ParseRecord(byte[] data)
	{
		// X comes from two UInt16 values at bytes 0 and 2, while each Y is read from a single byte
		// at 4 and 6.
		int firstX = BitConverter.ToUInt16(data, 0);
		int lastX = BitConverter.ToUInt16(data, 2);
		int firstY = data[4];
		int lastY = data[6];
		if (lastY < firstY)
		{
			int swap = lastY;
			lastY = firstY;
			firstY = swap;
		}
		string displayText = null;
		// The four flag bytes start at byte 28, and every following field is read at a running
		// offset.
		int offset = 28;
		byte[] flags = new byte[4];
		Array.Copy(data, offset, flags, 0, 4);
		offset += 4;
		int length;
		int byteCount;
		// The length counts UTF-16 characters including a terminator. For example, length 5 reads
		// 8 bytes and then skips 10.
		if ((flags[0] & 16) != 0)
		{
			length = BitConverter.ToInt32(data, offset);
			offset += 4;
			byteCount = length + length - 2;
			displayText = Encoding.Unicode.GetString(data, offset, byteCount);
			offset += byteCount + 2;
		}
		// This string is only skipped, at two bytes per character plus its 4-byte length.
		if ((flags[0] & 128) != 0)
		{
			length = BitConverter.ToInt32(data, offset);
			offset += 4 + length + length;
		}
		string address = "";
		if ((flags[0] & 1) != 0)
		{
			bool isWide = (flags[1] & 1) != 0;
			bool parsed = false;
			if (!isWide)
			{
				// When the first two bytes are 3 and 3, the data is read by ReadFileMoniker.
				// Otherwise 16 bytes are skipped before a length-prefixed string.
				if (data[offset] == 3 && data[offset + 1] == 3)
				{
					address = ReadFileMoniker(data, ref offset);
					parsed = true;
				}
				else
				{
					offset += 16;
				}
			}
			if (!parsed)
			{
				length = BitConverter.ToInt32(data, offset);
				offset += 4;
				// A narrow string reads length - 2 bytes and a wide one reads 2 * length - 2. For
				// example, length 6 reads 4 or 10 bytes.
				byteCount = length - 2;
				if (isWide)
				{
					byteCount += length;
				}
				address = Encoding.Unicode.GetString(data, offset, byteCount);
				// Anything after the first NUL character is dropped.
				int terminator = address.IndexOf('\0');
				if (terminator != -1)
				{
					address = address.Substring(0, terminator);
				}
				offset += byteCount + 2;
			}
			if ((flags[0] & 8) != 0)
			{
				int locationLength = BitConverter.ToInt32(data, offset);
				// The location is appended only when its bytes fit inside the record.
				// (locationLength - 1) * 2 leaves out the terminator.
				if (4 + locationLength * 2 + offset <= data.Length)
				{
					offset += 4;
					string location = Encoding.Unicode.GetString(data, offset, (locationLength - 1) * 2);
					address = address + RecordTableEnumerator.b("", 10) + location;
				}
			}
		}
		else if (offset < data.Length)
		{
			// When flag bit 1 is clear but data remains, a single length-prefixed Unicode string
			// becomes the address.
			length = BitConverter.ToInt32(data, offset);
			offset += 4;
			byteCount = length + length - 2;
			address = Encoding.Unicode.GetString(data, offset, byteCount);
		}
		int index = AddOrFindRange(firstX, firstY, lastX - firstX + 1, lastY - firstY + 1, address);
		// A null or empty display text leaves the one AddOrFindRange set from the address.
		if (displayText != null && displayText != "")
		{
			this[index].AssignDisplayText(displayText);
		}
	}

	/// <summary>
	/// Reads a path at the current offset and moves offset past everything it consumed, so
	/// ParseRecord can continue from there.
	/// </summary>
	private string ReadFileMoniker(byte[] data, ref int offset)
	{
		offset = offset + 16;
		int upLevels = BitConverter.ToInt16(data, offset);
		offset = offset + 2;
		int length = BitConverter.ToInt32(data, offset);
		offset = offset + 4;
		// The path is read with Encoding.Default and leaves out its last byte.
		string path = Encoding.Default.GetString(data, offset, length - 1);
		if (upLevels > 0)
		{
			StringBuilder prefix = new StringBuilder();
			for (int i = 0; i < upLevels; i++)
			{
				// This fixed string is repeated upLevels times in front of the path.
				prefix.Append(RecordTableEnumerator.b("", 5));
			}
			path = prefix.ToString() + path;
		}
		// Skips the path's full length plus 24 further bytes to reach a size field.
		offset = offset + (length + 24);
		int extraSize = BitConverter.ToInt32(data, offset);
		// A nonzero size means a Unicode string starting 10 bytes after the size field replaces
		// the path, with its byte length read 4 bytes after that field.
		if (extraSize != 0)
		{
			length = BitConverter.ToInt32(data, offset + 4);
			path = Encoding.Unicode.GetString(data, offset + 10, length);
		}
		offset = offset + (4 + extraSize);
		return path;
	}
}
