/*
 * Fills a packet body for one BitField: an 8-byte header holding the owner kind, bit count, flags
 * and item total, then the label, or 0xFFFF when the label is null.
 */
using System;

internal class ViewFieldWriter : PacketBase
{
	internal ViewFieldWriter()
	{
		Tag(177);
	}

	internal void WriteRows(BitField field)
	{
		PivotField2 owner = field.Owner;
		Size((short)(10 + SpreadsheetUtilities.GetUnicodeStringSize(field.Label)));
		data = new byte[Size()];
		int itemCount = 0;
		if (owner.items != null)
		{
			itemCount = owner.items.oqv();
		}
		int offset = 0;
		short bitCount = field.BitCount;
		ushort kind = (ushort)owner.kind;
		if (owner.IsSelectedInParent())
		{
			// Bit 3 marks an owner that is selected in its parent.
			kind |= 8;
		}
		Array.Copy(BitConverter.GetBytes(kind), 0, data, offset, 2);
		Array.Copy(BitConverter.GetBytes(bitCount), 0, data, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes(field.Flags), 0, data, offset + 4, 2);
		// The total is zero when the owner has no items. Otherwise 5 items and 3 bits give 8.
		int total = (itemCount == 0) ? 0 : itemCount + bitCount;
		Array.Copy(BitConverter.GetBytes(total), 0, data, offset + 6, 2);
		offset += 8;
		if (field.Label == null)
		{
			data[offset++] = byte.MaxValue;
			data[offset++] = byte.MaxValue;
		}
		else
		{
			Array.Copy(BitConverter.GetBytes((short)field.Label.Length), 0, data, offset, 2);
			offset += 2;
			offset += StringCodec.WritePrefixedString(data, offset, field.Label);
		}
	}
}
