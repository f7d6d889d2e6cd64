using System;
using System.Collections;

// Written from its caller: EXTERNSHEET (23), the workbook's reference table (WorkbookContext.rgr(), XTI
// entries of linked book, first sheet and last sheet) as SheetSerializer.WriteNameTable writes it after the SUPBOOK and
// EXTERNNAME records: the entry count, then 6 bytes per entry. A body longer than 8224 bytes runs on into CONTINUE (60)
// packets (PacketChunk).
internal class ChunkedListPacket : PacketBase
{
	// The CellAddress(book, first sheet, last sheet) entries, filled by SheetReferenceTable.CopyTo.
	internal ArrayList Entries = new ArrayList();

	internal ChunkedListPacket(Session session)
	{
		Tag(23);
		kind = session;
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		byte[] body = new byte[2 + Entries.Count * 6];
		Array.Copy(BitConverter.GetBytes((ushort)Entries.Count), 0, body, 0, 2);
		for (int i = 0; i < Entries.Count; i++)
		{
			CellAddress entry = (CellAddress)Entries[i];
			int offset = 2 + i * 6;
			Array.Copy(BitConverter.GetBytes(entry.ColumnIndex), 0, body, offset, 2);
			Array.Copy(BitConverter.GetBytes(entry.RowIndex), 0, body, offset + 2, 2);
			Array.Copy(BitConverter.GetBytes(entry.SheetIndex), 0, body, offset + 4, 2);
		}
		int length = Math.Min(body.Length, 8224);
		Size((short)length);
		data = new byte[length];
		Array.Copy(body, 0, data, 0, length);
		base.WriteTo(writer);
		for (int offset = length; offset < body.Length; offset += 8224)
		{
			PacketChunk chunk = new PacketChunk();
			chunk.WriteRaw(body, offset, Math.Min(8224, body.Length - offset));
			chunk.WriteTo(writer);
		}
	}
}
