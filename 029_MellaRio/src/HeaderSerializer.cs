/*
 * Builds BIFF record 343 for a sheet region. It writes a fixed 64-byte block of bounds, codes, row
 * counts, flags and six row-height values, then the region's three optional strings and three
 * trailing slots. Absent strings and the trailing slots are written as four 0xFF bytes. The buffer
 * is sized first from the same three strings, so both passes must agree on which ones are present.
 */
using System;

internal class HeaderSerializer : BiffRecord
{
	internal HeaderSerializer(SheetRegion region)
	{
		this.recordId = 343;
		// 88 is the 64-byte fixed part plus 4 bytes for each of the six trailing slots; each
		// present string adds two bytes per character.
		int size = 88;
		byte[] empty = new byte[]
		{
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue
		};
		string text = region.BaseName();
		if (text != null)
		{
			size += text.Length * 2;
		}
		text = region.DisplayName();
		if (text != null)
		{
			size += text.Length * 2;
		}
		text = region.Note();
		if (text != null)
		{
			size += text.Length * 2;
		}
		this.data = new byte[size];
		byte flags = 0;
		BinaryCodec.WriteRegion(this.GetBounds(region), this.data, 0);
		int value = ContentTypeCatalog.SortOrderToCode(region.Host());
		Array.Copy(BitConverter.GetBytes(value), 0, this.data, 16, 4);
		Array.Copy(BitConverter.GetBytes(region.BaseIndex()), 0, this.data, 20, 4);
		int headerRows;
		// A Scale of -1 is stored as 1 at offset 24; any other value is stored as is.
		if (region.Scale() == -1)
		{
			headerRows = 1;
		}
		else
		{
			headerRows = region.Scale();
		}
		Array.Copy(BitConverter.GetBytes(headerRows), 0, this.data, 24, 4);
		if (region.IsFolded())
		{
			flags |= 1;
			int totalsRows;
			// Revisions of 1 or less become 1; bytes 28-31 stay zero when the region is not
			// folded.
			if (region.Revision() <= 1)
			{
				totalsRows = 1;
			}
			else
			{
				totalsRows = region.Revision();
			}
			Array.Copy(BitConverter.GetBytes(totalsRows), 0, this.data, 28, 4);
		}
		if (region.IsGrouped())
		{
			flags |= 2;
		}
		if (region.IsDirty())
		{
			flags |= 16;
		}
		if (region.IsLocked())
		{
			flags |= 8;
		}
		// Flag bits are 1 folded, 2 grouped, 8 locked and 16 dirty; bytes 33-35 stay zero.
		this.data[32] = flags;
		Array.Copy(BitConverter.GetBytes(region.rowHeights[0]), 0, this.data, 36, 4);
		Array.Copy(BitConverter.GetBytes(region.rowHeights[1]), 0, this.data, 40, 4);
		Array.Copy(BitConverter.GetBytes(region.rowHeights[2]), 0, this.data, 44, 4);
		Array.Copy(BitConverter.GetBytes(region.rowHeights[3]), 0, this.data, 48, 4);
		Array.Copy(BitConverter.GetBytes(region.rowHeights[4]), 0, this.data, 52, 4);
		Array.Copy(BitConverter.GetBytes(region.rowHeights[5]), 0, this.data, 56, 4);
		// An Order of -1 leaves bytes 60-63 zero.
		if (region.Order() != -1)
		{
			Array.Copy(BitConverter.GetBytes(region.Order()), 0, this.data, 60, 4);
		}
		int offset = 64;
		text = region.BaseName();
		if (text != null)
		{
			BinaryCodec.WriteString(this.data, ref offset, text);
		}
		else
		{
			Array.Copy(empty, 0, this.data, offset, 4);
			offset += 4;
		}
		text = region.DisplayName();
		if (text != null)
		{
			BinaryCodec.WriteString(this.data, ref offset, text);
		}
		else
		{
			Array.Copy(empty, 0, this.data, offset, 4);
			offset += 4;
		}
		text = region.Note();
		if (text != null)
		{
			BinaryCodec.WriteString(this.data, ref offset, text);
		}
		else
		{
			Array.Copy(empty, 0, this.data, offset, 4);
			offset += 4;
		}
		Array.Copy(empty, 0, this.data, offset, 4);
		offset += 4;
		Array.Copy(empty, 0, this.data, offset, 4);
		offset += 4;
		Array.Copy(empty, 0, this.data, offset, 4);
		offset += 4;
	}

	/// <summary>
	/// Puts rows in the X fields and columns in the Y fields of the bounds written at offset 0.
	/// </summary>
	private RangeBounds GetBounds(SheetRegion region)
	{
		return new RangeBounds
		{
			FirstX = region.FirstRow(),
			FirstY = region.FirstColumn(),
			LastX = region.LastRow(),
			LastY = region.LastColumn()
		};
	}
}
