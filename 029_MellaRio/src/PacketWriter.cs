/*
 * Serializes one drawing or form-control object into a binary record with tag 93, followed when
 * needed by continuation records whose first byte is 60, for output through BinaryStreamWriter.
 * Each method that builds a payload sets Size through PacketBase and allocates data to exactly
 * that many bytes. It then calls WriteHeader to fill the leading 22-byte block and adds further
 * blocks, each opening with a two-byte identifier and a two-byte body length. WriteItemPayload
 * picks the layout from the shape kind and otherwise falls back to the raw byte parts in Link.tuh
 * or Link.Payload. Flush must follow a build because it reads data and Size, and any byte not set
 * stays zero in the fresh array.
 */
using System;
using System.Collections;
using System.Text;

internal class PacketWriter : PacketBase {
	/// <summary>
	/// Set only by WriteListBoxData when list entries do not fit in data. Each element is an
	/// 8228-byte array with 60 in byte 0 and the used length after its 4-byte header in bytes 2–3.
	/// While this stays null, Flush writes only the main record.
	/// </summary>
	private ArrayList continuationRecords;

	internal PacketWriter()
	{
		// Flush writes this tag as the first two bytes, ahead of the payload length and data.
		this.Tag(93);
	}

	/// <summary>
	/// The first call builds a fixed 70-byte payload: the header, a 24-byte scroll block at offset
	/// 22 and, for drop-downs, a 20-byte list block at 46 chosen by the source type, with 4 zero
	/// bytes at the end. A later call on the same instance only overwrites bytes 6–7, the slot
	/// WriteHeader filled from ZOrder, with the low 16 bits of objectId.
	/// </summary>
	internal void WriteItem(DrawingObject item, int objectId)
	{
		if (this.data != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)objectId), 0, this.data, 6, 2);
			return;
		}
		this.Size(70);
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		// These overwrite the two flag bytes WriteHeader just built from Enabled, Active and Link
		// state, so those properties do not affect this payload.
		this.data[8] = 1;
		this.data[9] = 33;
		offset += this.WriteScrollRange(offset, 100, 10);
		// Non-drop-down items stop here, and bytes 46–69 stay zero; a source of any other type
		// below has the same result.
		if (item.Mode() != ShapeKind.DropDown)
		{
			return;
		}
		object source = ((SharedString)item).Source();
		byte[] trailer;
		// Each trailer begins with the same four bytes that WriteListBoxData writes at the start
		// of its block and differs only in a few fixed fields.
		if (source is CellRangeState)
		{
			trailer = new byte[]
			{
				19, 0, 238, 31, 0, 0, 0, 0, 4, 0,
				1, 3, 0, 0, 2, 0, 8, 0, 108, 0
			};
		}
		else if (source is CellRangeCollection3)
		{
			trailer = new byte[]
			{
				19, 0, 238, 31, 0, 0, 0, 0, 1, 0,
				1, 6, 0, 0, 2, 0, 8, 0, 64, 0
			};
		}
		else if (source is CellRangeScanner)
		{
			trailer = new byte[]
			{
				19, 0, 238, 31, 0, 0, 0, 0, 0, 0,
				1, 1, 0, 0, 2, 0, 8, 0, 0, 0
			};
		}
		else
		{
			return;
		}
		Array.Copy(trailer, 0, this.data, offset, trailer.Length);
	}

	/// <summary>
	/// Check boxes, option buttons, list boxes and drop-downs always get a dedicated layout, and
	/// OLE objects with IsPackageName go straight to WriteTableEntry. Every other item uses the raw
	/// parts in Link.tuh when there are any. Otherwise the size starts at 26 (the 22-byte header
	/// plus 4 trailing zero bytes), which the group, spinner, scroll-bar, group-box and OLE
	/// builders grow by their own blocks.
	/// </summary>
	internal void WriteItemPayload(DrawingObject item)
	{
		ShapeKind kind = item.Mode();
		switch (kind)
		{
		case ShapeKind.CheckBox:
			this.WriteSectionEntry((VisibilityController)item);
			return;
		case ShapeKind.OptionButton:
			this.WriteGroupEntry((DataItem)item);
			return;
		case ShapeKind.ListBox:
			this.WriteAttributeEntry((FormulaRecord2)item);
			return;
		case ShapeKind.DropDown:
			// A flagged context writes the drop-down from its raw parts instead of rebuilding it,
			// so an empty Link.tuh yields a 22-byte, header-only payload.
			if (item.Context.aubk().Flagged())
			{
				this.WriteItemList(item);
			}
			else
			{
				this.WriteRecordEntry((SharedString)item);
			}
			return;
		case ShapeKind.OleObject:
			if (((EmbeddedObject)item).IsPackageName())
			{
				this.WriteTableEntry((EmbeddedObject)item);
				return;
			}
			// An OLE object without a package name falls through here, so its raw parts take
			// precedence over WriteTableEntry whenever it has any.
			break;
		}
		if (item.Link.tuh != null && item.Link.tuh.Count != 0)
		{
			this.WriteItemList(item);
			return;
		}
		this.Size(26);
		switch (item.Mode())
		{
		case ShapeKind.Group:
			this.WriteFlagEntry((ShapeGroup2)item);
			return;
		case ShapeKind.Spinner:
		case ShapeKind.ScrollBar:
			this.WriteExtendedItem(item);
			return;
		case ShapeKind.GroupBox:
			this.WriteSlotEntry((ChildCollector)item);
			return;
		case ShapeKind.OleObject:
			this.WriteTableEntry((EmbeddedObject)item);
			return;
		}
		// Default layout is the header followed by Link.Payload verbatim, so a 10-byte payload
		// gives Size 36. A null payload leaves the header plus 4 zero bytes.
		byte[] extra = item.Link.Payload;
		if (extra != null)
		{
			this.Size((short)(this.Size() + extra.Length));
		}
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		if (extra != null)
		{
			Array.Copy(extra, 0, this.data, offset, extra.Length);
			offset += extra.Length;
		}
	}

	/// <summary>
	/// Sums the byte lengths of all parts in Link.tuh and returns 0 for a null or empty list; for
	/// example, parts of 8 and 12 bytes give 20.
	/// </summary>
	internal int ComputeItemsLength(DrawingObject item)
	{
		int length = 0;
		if (item.Link.tuh == null || item.Link.tuh.Count == 0)
		{
			return length;
		}
		foreach (byte[] part in item.Link.tuh)
		{
			length += part.Length;
		}
		return length;
	}

	/// <summary>
	/// The payload is the 22-byte header followed by every part in Link.tuh in list order, so parts
	/// of 10 and 6 bytes give Size 38. Each running total is cast to short, so it wraps above
	/// 32767.
	/// </summary>
	internal void WriteItemList(DrawingObject item)
	{
		this.Size(22);
		if (item.Link.tuh != null && item.Link.tuh.Count != 0)
		{
			foreach (byte[] part in item.Link.tuh)
			{
				this.Size((short)(this.Size() + part.Length));
			}
		}
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		if (item.Link.tuh == null || item.Link.tuh.Count == 0)
		{
			return;
		}
		foreach (byte[] part in item.Link.tuh)
		{
			Array.Copy(part, 0, this.data, offset, part.Length);
			offset += part.Length;
		}
	}

	/// <summary>
	/// Adds a 10-byte block with identifier 15 and a 6-byte body to the size already set, so it
	/// depends on the caller's base (26 from WriteItemPayload, giving 36). Body byte 4 is 1 only
	/// when the item is not expanded.
	/// </summary>
	internal void WriteSlotEntry(ChildCollector item)
	{
		this.Size((short)(this.Size() + 10));
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		this.data[offset] = 15;
		this.data[offset + 2] = 6;
		offset += 4;
		if (!item.Expanded())
		{
			this.data[offset + 4] = 1;
		}
	}

	/// <summary>
	/// Adds a 6-byte block with identifier 6 and a 2-byte zero body after the header; from
	/// WriteItemPayload the total is 32.
	/// </summary>
	internal void WriteFlagEntry(ShapeGroup2 item)
	{
		this.Size((short)(this.Size() + 6));
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		this.data[offset] = 6;
		this.data[offset + 2] = 2;
	}

	/// <summary>
	/// The fixed 72 bytes cover the header (22), block 10 (16), block 11 (10), block 18 (12), block
	/// 17 (8) and 4 trailing zero bytes. An optional formula block of 11 plus its length goes
	/// between blocks 11 and 18, and the raw parts go after block 17, ahead of the trailing zeros.
	/// </summary>
	internal void WriteGroupEntry(DataItem item)
	{
		this.Size(72);
		byte[] formula = item.GetImageData2();
		if (formula != null)
		{
			this.Size((short)(this.Size() + 11 + formula.Length));
		}
		if (item.Link.tuh != null && item.Link.tuh.Count > 0)
		{
			foreach (byte[] part in item.Link.tuh)
			{
				this.Size((short)(this.Size() + part.Length));
			}
		}
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		// In the block 10 body, byte 0 mirrors IsDirty and byte 10 is fixed at 3. Bytes 2–5 are
		// set only when a formula block follows.
		this.data[offset] = 10;
		this.data[offset + 2] = 12;
		offset += 4;
		if (item.IsDirty())
		{
			this.data[offset] = 1;
		}
		if (formula != null)
		{
			this.data[offset + 2] = 12;
			this.data[offset + 4] = 108;
			this.data[offset + 5] = 1;
		}
		this.data[offset + 10] = 3;
		offset += 12;
		this.data[offset] = 11;
		this.data[offset + 2] = 6;
		offset += 4;
		// The two-byte value in the block 11 body depends only on IsDirty, and bytes 2–4 are
		// fixed.
		if (item.IsDirty())
		{
			this.data[offset] = 88;
			this.data[offset + 1] = 14;
		}
		else
		{
			this.data[offset] = 240;
			this.data[offset + 1] = 37;
		}
		this.data[offset + 2] = 202;
		this.data[offset + 3] = 1;
		this.data[offset + 4] = 1;
		offset += 6;
		if (formula != null)
		{
			offset += this.WriteCheckBoxFormula(offset, formula);
		}
		this.data[offset] = 18;
		this.data[offset + 2] = 8;
		offset += 4;
		if (item.IsDirty())
		{
			this.data[offset] = 1;
		}
		// Byte 6 of the block 18 body is 2 when locked and 3 otherwise.
		if (item.GetLocked())
		{
			this.data[offset + 6] = 2;
		}
		else
		{
			this.data[offset + 6] = 3;
		}
		offset += 8;
		this.data[offset] = 17;
		this.data[offset + 2] = 4;
		offset += 4;
		this.data[offset + 2] = 1;
		offset += 4;
		if (item.Link.tuh == null || item.Link.tuh.Count <= 0)
		{
			return;
		}
		foreach (byte[] part in item.Link.tuh)
		{
			Array.Copy(part, 0, this.data, offset, part.Length);
			offset += part.Length;
		}
	}

	/// <summary>
	/// Adds to whatever size is already set rather than resetting it. The 54 bytes cover the
	/// header, block 10 (16), block 18 (12) and 4 trailing zero bytes. Space is added for every raw
	/// part, but the loops below copy at most two: the first part whose identifier bytes are 4,0
	/// and the first part that does not start that way.
	/// </summary>
	internal void WriteSectionEntry(VisibilityController item)
	{
		this.Size((short)(this.Size() + 54));
		PriorityKind state = item.GetState();
		byte[] formula = item.GetImageData2();
		if (formula != null)
		{
			this.Size((short)(this.Size() + 11 + formula.Length));
		}
		if (item.Link.tuh != null && item.Link.tuh.Count > 0)
		{
			foreach (byte[] part in item.Link.tuh)
			{
				this.Size((short)(this.Size() + part.Length));
			}
		}
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		this.data[offset] = 10;
		this.data[offset + 2] = 12;
		offset += 4;
		// The same state value goes into body byte 0 here and again into block 18.
		this.data[offset] = (byte)state;
		if (formula != null)
		{
			this.data[offset + 2] = 12;
			this.data[offset + 4] = 201;
			this.data[offset + 5] = 1;
		}
		offset += 12;
		if (formula != null)
		{
			offset += this.WriteCheckBoxFormula(offset, formula);
		}
		if (item.Link.tuh != null && item.Link.tuh.Count > 0)
		{
			foreach (byte[] part in item.Link.tuh)
			{
				// A part whose first two bytes read as identifier 4 goes after the optional
				// formula block and before block 18. The loop stops at the first such part.
				if (part[0] == 4 && part[1] == 0)
				{
					Array.Copy(part, 0, this.data, offset, part.Length);
					offset += part.Length;
					break;
				}
			}
		}
		this.data[offset] = 18;
		this.data[offset + 2] = 8;
		offset += 4;
		this.data[offset] = (byte)state;
		// Byte 6 of the block 18 body is 2 when queued and 3 otherwise.
		if (item.IsQueued())
		{
			this.data[offset + 6] = 2;
		}
		else
		{
			this.data[offset + 6] = 3;
		}
		offset += 8;
		if (item.Link.tuh == null || item.Link.tuh.Count <= 0)
		{
			return;
		}
		// Copies only the first part that does not start with 4,0 after block 18, then returns.
		foreach (byte[] part in item.Link.tuh)
		{
			if (part[0] != 4 || part[1] != 0)
			{
				Array.Copy(part, 0, this.data, offset, part.Length);
				offset += part.Length;
				return;
			}
		}
	}

	/// <summary>
	/// The base 70 is the header (22), the scroll block (24), the list block's fixed 20 bytes
	/// including the drop-line field, and 4 trailing zero bytes. Raw parts, the optional formula
	/// block, the list-source formula (7 plus its length) and the literal entries are added on top.
	/// </summary>
	internal void WriteRecordEntry(SharedString item)
	{
		this.Size(70);
		if (item.Link.tuh != null && item.Link.tuh.Count > 0)
		{
			foreach (byte[] part in item.Link.tuh)
			{
				this.Size((short)(this.Size() + part.Length));
			}
		}
		byte[] formula = item.GetImageData2();
		if (formula != null)
		{
			this.Size((short)(this.Size() + 11 + formula.Length));
		}
		int lineCount = 0;
		byte[] listFormula = item.BinaryData();
		if (listFormula != null)
		{
			lineCount = item.Count();
			this.Size((short)(this.Size() + 7 + listFormula.Length));
		}
		// Each entry takes 3 bytes plus two per character, so "Apple" takes 13. Counting stops at
		// the first entry that would push the total past 8224, and WriteListBoxData moves that
		// entry and the rest into continuation records.
		if (item.items != null)
		{
			for (int index = 0; index < item.items.Length; index++)
			{
				int entryLength = 3 + item.items[index].Length * 2;
				if (this.Size() + entryLength > 8224)
				{
					break;
				}
				this.Size((short)(this.Size() + entryLength));
			}
		}
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		// The scroll block here has a maximum of 0 and a page of 8.
		offset += this.WriteScrollRange(offset, 0, 8);
		// Block order is the first part whose first byte is 4, then the formula block, then the
		// first part whose first byte is not 4, and finally the list block.
		if (item.Link.tuh != null && item.Link.tuh.Count > 0)
		{
			foreach (byte[] part in item.Link.tuh)
			{
				if (part[0] == 4)
				{
					Array.Copy(part, 0, this.data, offset, part.Length);
					offset += part.Length;
					break;
				}
			}
		}
		if (formula != null)
		{
			offset += this.WriteScrollFormula(offset, formula);
		}
		if (item.Link.tuh != null && item.Link.tuh.Count > 0)
		{
			foreach (byte[] part in item.Link.tuh)
			{
				if (part[0] != 4)
				{
					Array.Copy(part, 0, this.data, offset, part.Length);
					offset += part.Length;
					break;
				}
			}
		}
		// Drop-downs pass selection type 0 and DefaultWidth as the drop-line count, so their list
		// block always carries the extra 6-byte field.
		this.WriteListBoxData(offset, listFormula, lineCount, item.Index3(), item.IsHidden3(), 0, item.DefaultWidth(), null, item.items);
	}

	/// <summary>
	/// The base 60 is the header (22), the scroll settings (24) and the 14-byte list block without
	/// a drop-line field. A non-zero selection style reserves one extra byte per line for the
	/// selection map that WriteListBoxData fills from GetColumnIndexes. Raw parts are counted in
	/// the size, but none are copied here.
	/// </summary>
	internal void WriteAttributeEntry(FormulaRecord2 item)
	{
		this.Size(60);
		if (item.Link.tuh != null && item.Link.tuh.Count > 0)
		{
			foreach (byte[] part in item.Link.tuh)
			{
				this.Size((short)(this.Size() + part.Length));
			}
		}
		byte[] formula = item.GetImageData2();
		if (formula != null)
		{
			this.Size((short)(this.Size() + 11 + formula.Length));
		}
		int lineCount = 0;
		byte[] listFormula = item.GetEncodedFormula();
		if (listFormula != null)
		{
			lineCount = item.GetSpanLength();
			this.Size((short)(this.Size() + 7 + listFormula.Length));
			if (item.GetReferenceStyle() != 0)
			{
				this.Size((short)(this.Size() + lineCount));
			}
		}
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		offset += this.WriteScrollSettings(offset, item.GetSheetIndex(), item.GetRowOffset2(), item.GetColumnOffset2(), item.GetFormatVersion(), item.GetBufferCapacity(), item.IsShared());
		if (formula != null)
		{
			offset += this.WriteScrollFormula(offset, formula);
		}
		// Passing -1 for the drop lines leaves that field out, and null items means no literal
		// entries are written.
		this.WriteListBoxData(offset, listFormula, lineCount, item.GetFirstColumnIndex(), item.IsShared(), (byte)item.GetReferenceStyle(), -1, item.GetColumnIndexes(), null);
	}

	/// <summary>
	/// Adds the 24-byte settings block to the base from WriteItemPayload (26, giving 50), plus 11
	/// and the formula length when there is a formula. Scroll bars are read as ScrollBarState, and
	/// every other kind is cast to ColumnRange2.
	/// </summary>
	internal void WriteExtendedItem(DrawingObject item)
	{
		this.Size((short)(this.Size() + 24));
		byte[] formula;
		if (item.Mode() != ShapeKind.ScrollBar)
		{
			formula = ((ColumnRange2)item).GetImageData2();
		}
		else
		{
			formula = ((ScrollBarState)item).GetImageData2();
		}
		if (formula != null)
		{
			this.Size((short)(this.Size() + 11 + formula.Length));
		}
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		if (item.Mode() != ShapeKind.ScrollBar)
		{
			offset += this.WriteSpinnerSettings(offset, (ColumnRange2)item);
		}
		else
		{
			offset += this.WriteScrollBarSettings(offset, (ScrollBarState)item);
		}
		if (formula != null)
		{
			offset += this.WriteScrollFormula(offset, formula);
		}
	}

	/// <summary>
	/// Writes block 12 with a 20-byte body: 4 zero bytes, then current, minimum, maximum, step and
	/// default as 16-bit values. The ushort cast turns -1 into 65535 and 70000 into 4464. Body byte
	/// 16 is 16, and byte 18 is 9 when disabled and 1 when enabled. Always returns 24.
	/// </summary>
	private int WriteSpinnerSettings(int offset, ColumnRange2 range)
	{
		this.data[offset] = 12;
		this.data[offset + 2] = 20;
		offset += 4;
		offset += 4;
		Array.Copy(BitConverter.GetBytes((ushort)range.Current()), 0, this.data, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.Minimum()), 0, this.data, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.Maximum()), 0, this.data, offset + 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.Step()), 0, this.data, offset + 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.DefaultValue()), 0, this.data, offset + 8, 2);
		this.data[offset + 12] = 16;
		if (!range.IsEnabled())
		{
			this.data[offset + 14] = 9;
		}
		else
		{
			this.data[offset + 14] = 1;
		}
		return 24;
	}

	/// <summary>
	/// Uses the spinner's layout, except that body byte 14 is 1 when read-only and the final flag
	/// follows IsVisible3 (9 when false).
	/// </summary>
	private int WriteScrollBarSettings(int offset, ScrollBarState scrollBar)
	{
		this.data[offset] = 12;
		this.data[offset + 2] = 20;
		offset += 4;
		offset += 4;
		Array.Copy(BitConverter.GetBytes((ushort)scrollBar.Value()), 0, this.data, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)scrollBar.Minimum()), 0, this.data, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)scrollBar.Maximum()), 0, this.data, offset + 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)scrollBar.SmallChange()), 0, this.data, offset + 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)scrollBar.LargeChange()), 0, this.data, offset + 8, 2);
		if (scrollBar.IsReadOnly())
		{
			this.data[offset + 10] = 1;
		}
		this.data[offset + 12] = 16;
		if (!scrollBar.IsVisible3())
		{
			this.data[offset + 14] = 9;
		}
		else
		{
			this.data[offset + 14] = 1;
		}
		return 24;
	}

	/// <summary>
	/// Writes the same 24-byte block as WriteScrollSettings with value and minimum left zero.
	/// Maximum goes in body bytes 8–9, step is fixed at 1, page goes in 12–13, and the final flag
	/// is fixed at 1. WriteItem passes 100 and 10, and WriteRecordEntry passes 0 and 8.
	/// </summary>
	private int WriteScrollRange(int offset, int maximum, int page)
	{
		this.data[offset] = 12;
		this.data[offset + 2] = 20;
		offset += 4;
		Array.Copy(BitConverter.GetBytes((ushort)maximum), 0, this.data, offset + 8, 2);
		this.data[offset + 10] = 1;
		Array.Copy(BitConverter.GetBytes((ushort)page), 0, this.data, offset + 12, 2);
		this.data[offset + 16] = 16;
		this.data[offset + 18] = 1;
		return 24;
	}

	/// <summary>
	/// Fills the same five 16-bit slots as the spinner layout; the final flag byte is 9 when is3D
	/// is false and 1 when it is true.
	/// </summary>
	private int WriteScrollSettings(int offset, int value, int minimum, int maximum, int step, int page, bool is3D)
	{
		this.data[offset] = 12;
		this.data[offset + 2] = 20;
		offset += 4;
		offset += 4;
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, this.data, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)minimum), 0, this.data, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)maximum), 0, this.data, offset + 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)step), 0, this.data, offset + 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)page), 0, this.data, offset + 8, 2);
		this.data[offset + 12] = 16;
		if (!is3D)
		{
			this.data[offset + 14] = 9;
		}
		else
		{
			this.data[offset + 14] = 1;
		}
		return 24;
	}

	/// <summary>
	/// Writes a block with identifier 14 whose length field is 7 plus the formula length. Its body
	/// holds the formula length, four fixed bytes and then the formula. Returns 11 plus the formula
	/// length, so a 5-byte formula returns 16. Both lengths are stored as single bytes and wrap
	/// above 255.
	/// </summary>
	private int WriteScrollFormula(int offset, byte[] formula)
	{
		this.data[offset] = 14;
		this.data[offset + 2] = (byte)(7 + formula.Length);
		offset += 4;
		this.data[offset] = (byte)formula.Length;
		this.data[offset + 2] = 104;
		this.data[offset + 3] = 42;
		this.data[offset + 4] = 202;
		this.data[offset + 5] = 1;
		Array.Copy(formula, 0, this.data, offset + 6, formula.Length);
		return 11 + formula.Length;
	}

	/// <summary>
	/// Writes the list block at offset and returns how many bytes it used. The length field starts
	/// as two fixed bytes and is rewritten only when entries spill into continuation records. With
	/// a list-source formula, the two counts, four fixed bytes, the formula, a marker byte and
	/// lineCount follow. Without one, the entry count fills the second half of a 4-byte field.
	/// </summary>
	private int WriteListBoxData(int offset, byte[] formula, int lineCount, int selectedIndex, bool is3D, byte selectionType, int dropLines, ArrayList selectedIndexes, string[] items)
	{
		int start = offset;
		this.data[offset] = 19;
		this.data[offset + 2] = 238;
		this.data[offset + 3] = 31;
		offset += 4;
		if (formula != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)(formula.Length + 7)), 0, this.data, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)formula.Length), 0, this.data, offset + 2, 2);
			offset += 4;
			this.data[offset++] = 104;
			this.data[offset++] = 42;
			this.data[offset++] = 192;
			this.data[offset++] = 1;
			Array.Copy(formula, 0, this.data, offset, formula.Length);
			offset += formula.Length;
			this.data[offset++] = 240;
			if (lineCount != 0)
			{
				Array.Copy(BitConverter.GetBytes((ushort)lineCount), 0, this.data, offset, 2);
			}
			offset += 2;
		}
		else
		{
			if (items != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)items.Length), 0, this.data, offset + 2, 2);
			}
			offset += 4;
		}
		// Single selection stores the index one-based, so index 2 is written as 3; an index of -1
		// or a non-zero selection type leaves the field 0.
		if (selectionType == 0 && selectedIndex != -1)
		{
			Array.Copy(BitConverter.GetBytes((ushort)(selectedIndex + 1)), 0, this.data, offset, 2);
		}
		// The selection type goes in the high nibble. Bit 2 marks literal entries without a
		// formula, and bit 8 marks is3D false. For example, type 1 with no items and is3D false
		// gives 16 | 8 = 24.
		byte flags = (byte)(selectionType << 4);
		if (items != null && formula == null)
		{
			flags |= 2;
		}
		if (!is3D)
		{
			flags |= 8;
		}
		this.data[offset + 2] = flags;
		offset += 6;
		if (dropLines != -1)
		{
			Array.Copy(BitConverter.GetBytes((ushort)dropLines), 0, this.data, offset + 2, 2);
			offset += 6;
		}
		if (items != null)
		{
			// Entries start 4 bytes further on. Each one is a 16-bit character count, a byte set
			// to 1, then the text in UTF-16 little-endian.
			offset += 4;
			for (int index = 0; index < items.Length; index++)
			{
				// Once an entry would start at or past the end of data, the block length is
				// rewritten to end inside data. That entry and all later ones go into 8228-byte
				// continuation records. When the next entry would not fit, the current record's
				// used length is stored and a new record begins.
				if (offset >= this.Size())
				{
					int recordLength = this.Size() - (start + 4) - 1;
					Array.Copy(BitConverter.GetBytes(recordLength), 0, this.data, start + 2, 2);
					this.continuationRecords = new ArrayList();
					byte[] record = new byte[8228];
					record[0] = 60;
					this.continuationRecords.Add(record);
					int position = 4;
					for (; index < items.Length; index++)
					{
						if (position + 3 + 2 * items[index].Length > record.Length)
						{
							Array.Copy(BitConverter.GetBytes(position - 4), 0, record, 2, 2);
							record = new byte[8228];
							record[0] = 60;
							this.continuationRecords.Add(record);
							position = 4;
						}
						Array.Copy(BitConverter.GetBytes((ushort)items[index].Length), 0, record, position, 2);
						record[position + 2] = 1;
						Array.Copy(Encoding.Unicode.GetBytes(items[index]), 0, record, position + 3, items[index].Length * 2);
						position += 3 + items[index].Length * 2;
					}
					if (position > 4)
					{
						Array.Copy(BitConverter.GetBytes(position - 4), 0, record, 2, 2);
					}
					break;
				}
				Array.Copy(BitConverter.GetBytes((ushort)items[index].Length), 0, this.data, offset, 2);
				this.data[offset + 2] = 1;
				Array.Copy(Encoding.Unicode.GetBytes(items[index]), 0, this.data, offset + 3, items[index].Length * 2);
				offset += 3 + items[index].Length * 2;
			}
		}
		// For multiple selection, one byte per line follows, set to 1 for each index in
		// selectedIndexes; indexes 0 and 3 with lineCount 5 give 1,0,0,1,0.
		if (selectionType != 0 && selectedIndexes != null && selectedIndexes.Count != 0)
		{
			foreach (ushort selected in selectedIndexes)
			{
				this.data[offset + selected] = 1;
			}
			offset += lineCount;
		}
		return offset - start;
	}

	/// <summary>
	/// Has the same shape as WriteScrollFormula but uses identifier 20 and different fixed bytes.
	/// Check boxes and option buttons use it, and it returns 11 plus the formula length.
	/// </summary>
	private int WriteCheckBoxFormula(int offset, byte[] formula)
	{
		this.data[offset] = 20;
		this.data[offset + 2] = (byte)(7 + formula.Length);
		offset += 4;
		this.data[offset] = (byte)formula.Length;
		this.data[offset + 2] = 184;
		this.data[offset + 3] = 44;
		this.data[offset + 4] = 202;
		this.data[offset + 5] = 1;
		Array.Copy(formula, 0, this.data, offset + 6, formula.Length);
		return 11 + formula.Length;
	}

	/// <summary>
	/// Writes blocks 7 and 8 (6 bytes each, with Flags in block 8), then block 9 in one of two
	/// forms, then the raw parts. When IsLocked3 is set, block 9 is a 20-byte template patched with
	/// the object index and the one-based position of the matching entry. If either lookup fails,
	/// the name form is written instead.
	/// </summary>
	internal void WriteTableEntry(EmbeddedObject item)
	{
		this.Size(26);
		int length = 0;
		byte[] nameBytes = null;
		bool padded = false;
		byte[] reference = null;
		bool linked = item.IsLocked3();
		if (linked)
		{
			reference = new byte[]
			{
				9, 0, 16, 0, 14, 0, 7, 0, 232, 72,
				230, 4, 57, 0, 0, 0, 0, 0, 0, 0
			};
			int objectIndex = item.FindObjectIndex();
			if (objectIndex == -1)
			{
				linked = false;
			}
			else
			{
				Hyperlink3 link = item.GetColumnInfo().rgg().ahio(objectIndex);
				int position = -1;
				for (int index = 0; index < link.Entries().Count; index++)
				{
					CellRecord3 record = (CellRecord3)link.Entries()[index];
					if (record.RawIndex() == item.GetObjectId())
					{
						// Position is one-based, so a match at list index 0 stores 1.
						position = index + 1;
						break;
					}
				}
				if (position == -1)
				{
					linked = false;
				}
				else
				{
					// Only the first two bytes of each int are copied into template bytes 13–16.
					Array.Copy(BitConverter.GetBytes(objectIndex), 0, reference, 13, 2);
					Array.Copy(BitConverter.GetBytes(position), 0, reference, 15, 2);
					length = reference.Length - 4;
				}
			}
		}
		if (!linked)
		{
			// The name form's body length is 21 plus the name bytes, rounded up to even: a 6-byte
			// name gives 27, padded to 28, with one zero byte after the name.
			nameBytes = StringCodec.GetCompactBytes(item.DisplayName());
			length = 21 + nameBytes.Length;
			padded = length % 2 != 0;
			if (padded)
			{
				length++;
			}
		}
		// The 12 covers blocks 7 and 8, and the 4 covers block 9's header; length is block 9's
		// body, which is 16 for the linked template.
		this.Size((short)(this.Size() + 12 + length + 4));
		int itemsLength = this.ComputeItemsLength(item);
		this.Size((short)(this.Size() + itemsLength));
		this.data = new byte[this.Size()];
		int offset = this.WriteHeader(item);
		this.data[offset] = 7;
		this.data[offset + 2] = 2;
		this.data[offset + 4] = 2;
		offset += 6;
		this.data[offset] = 8;
		this.data[offset + 2] = 2;
		this.data[offset + 4] = item.Flags();
		offset += 6;
		if (linked)
		{
			Array.Copy(reference, 0, this.data, offset, reference.Length);
			offset += reference.Length;
		}
		else
		{
			this.data[offset] = 9;
			Array.Copy(BitConverter.GetBytes((ushort)length), 0, this.data, offset + 2, 2);
			offset += 4;
			Array.Copy(BitConverter.GetBytes((ushort)(length - 6)), 0, this.data, offset, 2);
			offset += 2;
			byte[] prefix = new byte[] { 5, 0, 148, 14, 202, 1, 2, 220, 19, 168, 1, 3 };
			Array.Copy(prefix, 0, this.data, offset, prefix.Length);
			offset += prefix.Length;
			Array.Copy(BitConverter.GetBytes((ushort)item.DisplayName().Length), 0, this.data, offset, 2);
			// The byte after the character count is 0 when the encoded name has exactly one byte
			// per character and 1 otherwise.
			if (nameBytes.Length == item.DisplayName().Length)
			{
				this.data[offset + 2] = 0;
			}
			else
			{
				this.data[offset + 2] = 1;
			}
			offset += 3;
			Array.Copy(nameBytes, 0, this.data, offset, nameBytes.Length);
			offset += nameBytes.Length;
			if (padded)
			{
				offset++;
			}
			Array.Copy(BitConverter.GetBytes(item.GetObjectId()), 0, this.data, offset, 4);
			offset += 4;
		}
		if (itemsLength == 0)
		{
			return;
		}
		foreach (byte[] part in item.Link.tuh)
		{
			Array.Copy(part, 0, this.data, offset, part.Length);
			offset += part.Length;
		}
	}

	/// <summary>
	/// Requires data of at least 22 bytes. Writes block 21 with an 18-byte body: the shape kind in
	/// byte 0 (OLE objects are stored as 8), ZOrder in bytes 2–3, bits 1 (Enabled) and 16 (Active)
	/// in byte 4, and bits 1 (Dirty), 32 (Hidden) and 64 (Printable) in byte 5. For example, an
	/// enabled, printable item sets data[8] to 1 and data[9] to 64. Returns 22, the offset of the
	/// next block.
	/// </summary>
	internal int WriteHeader(DrawingObject item)
	{
		this.data[0] = 21;
		this.data[2] = 18;
		int offset = 4;
		ShapeKind kind = item.Mode();
		if (kind != ShapeKind.OleObject)
		{
			this.data[offset] = (byte)item.Mode();
		}
		else
		{
			this.data[offset] = 8;
		}
		Array.Copy(BitConverter.GetBytes(item.ZOrder), 0, this.data, offset + 2, 2);
		if (item.Enabled())
		{
			this.data[offset + 4] |= 1;
		}
		if (item.Active())
		{
			this.data[offset + 4] |= 16;
		}
		if (item.Link.Dirty)
		{
			this.data[offset + 5] |= 1;
		}
		if (item.Link.Hidden)
		{
			this.data[offset + 5] |= 32;
		}
		if (item.Link.Printable)
		{
			this.data[offset + 5] |= 64;
		}
		offset += 18;
		return offset;
	}

	/// <summary>
	/// Builds a range token. A sheetIndex of -1 gives 9 bytes starting with 37; any other value
	/// gives 11 bytes starting with 59, with the sheet index in bytes 1–2. FirstX and LastX follow
	/// as 16-bit values. FirstY and LastY each fill only the low byte of a two-byte slot, so a
	/// FirstY of 300 is stored as 44.
	/// </summary>
	internal byte[] BuildPrefix(int sheetIndex, RangeBounds bounds)
	{
		byte[] token;
		int offset = 1;
		if (sheetIndex == -1)
		{
			token = new byte[9];
			token[0] = 37;
		}
		else
		{
			token = new byte[11];
			token[0] = 59;
			Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, token, 1, 2);
			offset = 3;
		}
		Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstX), 0, token, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)bounds.LastX), 0, token, offset + 2, 2);
		token[offset + 4] = (byte)bounds.FirstY;
		token[offset + 6] = (byte)bounds.LastY;
		return token;
	}

	/// <summary>
	/// Writes the main record as tag, Size and data, then each continuation record cut to its
	/// 4-byte header plus stored length. The length field comes from Size rather than data.Length,
	/// so the two must agree, as they do in every builder here.
	/// </summary>
	internal void Flush(BinaryStreamWriter writer)
	{
		byte[] record = new byte[this.data.Length + 4];
		Array.Copy(BitConverter.GetBytes(this.Tag()), 0, record, 0, 2);
		Array.Copy(BitConverter.GetBytes(this.Size()), 0, record, 2, 2);
		Array.Copy(this.data, 0, record, 4, this.data.Length);
		writer.Write(record);
		if (this.continuationRecords == null)
		{
			return;
		}
		for (int index = 0; index < this.continuationRecords.Count; index++)
		{
			byte[] continuation = (byte[])this.continuationRecords[index];
			// The length is read back from bytes 2–3, so a record holding 8224 used bytes writes
			// all 8228.
			int length = BitConverter.ToInt16(continuation, 2);
			writer.Write(continuation, length + 4);
		}
	}
}
