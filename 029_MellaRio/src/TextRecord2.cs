/*
 * Builds a packet with tag 198 from a PivotCache2, laying its counts, flags and title into a byte
 * buffer sized for the title's encoding.
 */
using System;

internal class TextRecord2 : PacketBase
{
	internal TextRecord2(PivotCache2 cache)
	{
		Tag(198);
		int offset = 0;
		bool isCompact = SpreadsheetUtilities.IsLatin1Compatible(cache.Title);
		int headerSize = 21;
		int textLength;
		if (isCompact)
		{
			textLength = cache.Title.Length;
		}
		else
		{
			textLength = cache.Title.Length * 2;
		}
		// The size is 21 fixed bytes plus one byte per title character when the title is Latin-1
		// compatible, or two otherwise; for example, a compatible five-character title gives 26.
		Size((short)(headerSize + textLength));
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes(cache.MaxItemIndex), 0, data, offset, 4);
		// A SourceId of zero is written as 1.
		if (cache.SourceId != 0)
		{
			Array.Copy(BitConverter.GetBytes((ushort)cache.SourceId), 0, data, offset + 4, 2);
		}
		else
		{
			Array.Copy(BitConverter.GetBytes((ushort)1), 0, data, offset + 4, 2);
		}
		Array.Copy(BitConverter.GetBytes(cache.Flags), 0, data, offset + 6, 2);
		offset += 8;
		Array.Copy(BitConverter.GetBytes((ushort)cache.Limit), 0, data, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cache.FieldCount), 0, data, offset + 2, 2);
		// With no Items list the two bytes at offset 12 stay zero, since a new byte array starts
		// zeroed.
		if (cache.Items != null)
		{
			ushort value = (ushort)cache.Items.Count;
			Array.Copy(BitConverter.GetBytes(value), 0, data, offset + 4, 2);
		}
		Array.Copy(BitConverter.GetBytes((ushort)1), 0, data, offset + 6, 2);
		offset += 8;
		Array.Copy(BitConverter.GetBytes((ushort)(byte)cache.SourceKind), 0, data, offset, 2);
		offset += 2;
		string title = cache.Title;
		Array.Copy(BitConverter.GetBytes((short)title.Length), 0, data, offset, 2);
		offset += 2;
		offset += StringCodec.WritePrefixedString(data, offset, title);
	}
}
