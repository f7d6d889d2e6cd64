/*
 * Each class builds one binary record: it sets a numeric tag through Tag, often a length through
 * Size, and writes fields at fixed offsets of the inherited data array through BitConverter.
 * Several classes allocate data in their constructors. RangeRecord, SheetRecord4, ScaleRecord and
 * SortedEntriesRecord allocate it only in their Write or Set methods, so no payload exists until
 * those run. TextPacket alone overrides WriteTo, splitting long text into continuation records.
 */
using System;
using System.Collections;

internal class StatusPacket : PacketBase
{
	internal StatusPacket()
	{
		Tag(0x87c);
		Size(20);

		data = new byte[Size()];
	}

	internal void SetStatus(int x, uint y)
	{
		// Bytes 0 and 1 repeat the tag 0x87c in little-endian order (7c 08).
		data[0] = 0x7c;
		data[1] = 0x08;

	    Array.Copy(BitConverter.GetBytes((UInt16)x), 0, this.data, 14, 2);

	    Array.Copy(BitConverter.GetBytes(y), 0, this.data, 16, 4);
	}
}

internal class TextPacket : PacketBase
{
	int length;
	bool singleByte = true;

	internal TextPacket(String s)
	{
		Tag(0x207);
		data = SpreadsheetUtilities.EncodeAsSingleByteChars(s);

		length = s.Length;
		// Text counts as single-byte when encoding gave one byte per character; a null encoding
		// leaves the flag true.
		singleByte = (data != null ? data.Length == s.Length : true);
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		if (data == null)
		{
			// With no encoded bytes, a bare 7-byte record goes out: the tag bytes, a length of 3,
			// then zeros.
			data = new byte[7];
			data[0] = 0x07;
			data[1] = 0x02;
			data[2] = 0x03;
			writer.Write(data);
			return;
		}

		// The 3 extra bytes are the character count and flag after the tag and length; 8224 is the
		// largest length written into any one record here.
		int size = 3 + data.Length;
		byte[] header = new byte[7];
		header[0] = 0x07;
		header[1] = 0x02;
		Array.Copy(BitConverter.GetBytes(length), 0, header, 4, 2);
		if (!singleByte) header[6] = 0x01;

		if (size < 8224)
		{
			Array.Copy(BitConverter.GetBytes(3 + data.Length), 0, header, 2, 2);
			writer.Write(header);
			writer.Write(data);
			return;
		}

		// Too long for one record, the first carries 8221 bytes, or 8220 when not single-byte, so
		// its length field is 8224 or 8223.
		int count = singleByte ? 8221 : 8220;
		Array.Copy(BitConverter.GetBytes(3 + count), 0, header, 2, 2);
		writer.Write(header);
		writer.Write(data, 0, count);
		int offset = count;

		// Continuation records, tagged 0x3c, have a 1-byte flag in place of the 3-byte prefix. For
		// 20000 single-byte bytes, chunks of 8221, 8223 and 3556 are written, the last with length
		// 3557.
		count = singleByte ? 8223 : 8222;
		header = new byte[5];
		header[0] = 0x3c;
		if (!singleByte) header[4] = 0x01;

	    while (offset < data.Length)
	    {
	        // The last chunk is cut to what remains; the shared header's length is rewritten each
	        // pass.
	        if (count > data.Length - offset)
	        {
	            count = data.Length - offset;
	        }

	        Array.Copy(BitConverter.GetBytes(1 + count), 0, header, 2, 2);
	        writer.Write(header);
	        writer.Write(this.data, offset, count);
	        offset += count;
	    }
	}
}

internal partial class RangeRecord : PacketBase
{
	internal RangeRecord()
	{
		Tag(0x4bc);
	}

	internal void WriteRange(ShapeRecord shape)
	{
		byte[] bytes = shape.Data;
		Size((short)(bytes.Length + 8));

		data = new byte[Size()];

		RangeBounds bounds = shape.Range;
		Array.Copy(BitConverter.GetBytes((UInt16)bounds.FirstX), 0, this.data, 0, 2);
		Array.Copy(BitConverter.GetBytes((UInt16)bounds.LastX), 0, this.data, 2, 2);
		data[4] = (byte)bounds.FirstY;
		data[5] = (byte)bounds.LastY;
		// Byte 7 is the range's cell count truncated to a byte: X 0..2 and Y 0..3 give 12.
		data[7] = (byte)((bounds.LastX - bounds.FirstX + 1) * (bounds.LastY - bounds.FirstY + 1));
		Array.Copy(bytes, 0, this.data, 8, bytes.Length);
	}
}

internal class WordRecord : PacketBase
{
	internal WordRecord()
	{
		Tag(0x104a);
		Size(2);
		data = new byte[2];
	}

	internal void SetWord(UInt16 flag)
	{
	    Array.Copy(BitConverter.GetBytes(flag), this.data, 2);
	}
}

internal class SheetRecord4 : PacketBase
{
	internal SheetRecord4()
	{
		Tag(0x1d);
	}

	internal void WriteCells(CellSelection selection)
	{
		ArrayList al = selection.Ranges2;

		// Nine header bytes plus six per range: two ranges give 21 bytes, the second at offset 15.
		Size((short)(9 + 6 * al.Count));
		data = new byte[Size()];

		data[0] = selection.Kind2;

		Array.Copy(BitConverter.GetBytes((UInt16)selection.Row2), 0, this.data, 1, 2);
		Array.Copy(BitConverter.GetBytes((UInt16)selection.Column2), 0, this.data, 3, 2);
		Array.Copy(BitConverter.GetBytes((UInt16)selection.Index2), 0, this.data, 5, 2);
		Array.Copy(BitConverter.GetBytes((UInt16)al.Count), 0, this.data, 7, 2);

		int pos = 9;

		for (int i = 0; i < al.Count; i++)
		{
			RangeBounds cr = (RangeBounds)al[i];

			Array.Copy(BitConverter.GetBytes((UInt16)cr.FirstX), 0, this.data, pos, 2);

			Array.Copy(BitConverter.GetBytes((UInt16)cr.LastX), 0, this.data, pos + 2, 2);

			data[pos + 4] = (byte)cr.FirstY;

			data[pos + 5] = (byte)cr.LastY;

			pos += 6;
		}
	}

	internal void WriteCellRange(byte id, int num, int pos)
	{
		// Same layout as WriteCells with one range: num in the Row2 slot, pos in the Column2 slot,
		// a range count of 1 at 7, then a range with both X bounds num and both Y bounds pos.
		Size(15);
		data = new byte[Size()];
		data[0] = id;
		Array.Copy(BitConverter.GetBytes((UInt16)(num)), 0, this.data, 1, 2);
		data[3] = (byte)(pos);

		data[7] = (0x01);
		Array.Copy(BitConverter.GetBytes((UInt16)(num)), 0, this.data, 9, 2);
		Array.Copy(BitConverter.GetBytes((UInt16)(num)), 0, this.data, 11, 2);
		data[13] = (byte)(pos);
		data[14] = (byte)(pos);
	}
}

internal class ScaleRecord : PacketBase
{
	internal ScaleRecord()
	{
		Tag(0x854);
	}

	internal void SetScale(int value)
	{
		Size(12);

		data = new byte[12];
		data[0] = 0x54;
		data[1] = 0x08;
		data[4] = (byte)value;

		if (value == 0x11)
		{
			data[8] = 0x09;
		}
	}
}

internal class RowListRecord : PacketBase
{
	internal RowListRecord(UInt16 column, Int16 col1, Int16 col2, ArrayList Data)
	{
		Tag(0xbe);

		// One UInt16 per position from col1 to col2 inclusive: col1 = 3, col2 = 5 give a 12-byte
		// payload with entries at 4, 6, 8 and col2 at 10.
		int size = col2 - col1 + 1;

		Size((short)(6 + 2 * size));

		data = new byte[Size()];

		// fill row
		data[0] = BitConverter.GetBytes(column)[0];
		data[1] = BitConverter.GetBytes(column)[1];
		// fill colMin
		data[2] = BitConverter.GetBytes(col1)[0];
		data[3] = BitConverter.GetBytes(col1)[1];
		// fill cols
		for (int i = 0; i < size; i++)
		{
			// Every element of Data must be a boxed UInt16, or unboxing throws
			// InvalidCastException.
			UInt16 val = (UInt16)Data[i];
			Array.Copy(BitConverter.GetBytes(val), 0, this.data, 2 * i + 4, 2);
		}
		// fill colMax
		data[Size() - 2] = BitConverter.GetBytes(col2)[0];
		data[Size() - 1] = BitConverter.GetBytes(col2)[1];
	}
}

internal class IndexRecord3 : PacketBase
{
	internal IndexRecord3(UInt16 cmcs, UInt16 irwFirst, UInt16 irwLast, UInt32 iColFirst)
	{
		Tag(0xfd);
		Size(10);
		data = new byte[10];
		Array.Copy(BitConverter.GetBytes(cmcs), 0, this.data, 0, 2);

		Array.Copy(BitConverter.GetBytes(irwFirst), 0, this.data, 2, 2);
		Array.Copy(BitConverter.GetBytes(irwLast), 0, this.data, 4, 2);
		Array.Copy(BitConverter.GetBytes(iColFirst), 0, this.data, 6, 4);
	}
}

internal class SortedEntriesRecord : PacketBase
{
	internal SortedEntriesRecord(Session session)
	{
		Tag(0x1b);
		kind = session;
	}

	internal void WriteEntries(EntryList8 ser)
	{
		int count = ser.Count;
		Size((short)(2 + 6 * count));
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes(count), 0, this.data, 0, 2);

		// SortedList.Add throws ArgumentException when ItemComparer3 judges two entries equal.
		SortedList sorted = new SortedList(new ItemComparer3());
		int iPos = 0;

		for (iPos = 0; iPos < count; iPos++)
		{
			ColorAdjustment entry = ser[iPos];
			sorted.Add(entry, entry);
		}

		iPos = 0;
		foreach (ColorAdjustment sa in sorted.Values)
		{
			// Each entry takes six bytes after the 2-byte count, so entry 1 fills bytes 8 to 13.
			Array.Copy(BitConverter.GetBytes((UInt16)sa.BaseValue), 0, this.data, 6 * iPos + 2, 2);
			Array.Copy(BitConverter.GetBytes(sa.Offset), 0, this.data, 6 * iPos + 4, 2);
			Array.Copy(BitConverter.GetBytes(sa.Maximum), 0, this.data, 6 * iPos + 6, 2);
			iPos++;
		}
	}
}
