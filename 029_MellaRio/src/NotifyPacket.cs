// Written from its callers (SpreadsheetRecordWriter.WriteColorDetails and
// ClientSession.SendNotify): the chart frame's fill record GELFRAME (4198) that follows the area format record. Its
// payload is the fill of the CellFormat2 as fill style properties (an MS-ODRAW property table with its 8-byte header),
// the reverse of CellFormat2.Build/Load, which read the record back; ModelSerializer.WriteFill, the export the drawing
// shapes use, fills the properties. A payload past 8224 bytes goes on in CONTINUE records (PacketChunk), as the readers
// take them (SheetRecordReader.3.FlushRecords: record 4198 or 60).
using System;

internal class NotifyPacket : PacketBase
{
	private const int MaxChunkSize = 8224;

	internal NotifyPacket()
	{
		Tag(4198);
	}

	internal void SetInfo(CellFormat2 format)
	{
		PropertySet2 properties = new PropertySet2(format);
		ColorCodes fill = new ColorCodes(null, properties, format.workbook);
		ModelSerializer.WriteFill(format, fill, properties, format.workbook);
		data = new byte[properties.SerializedSize() + 8];
		properties.Serialize(null, data, 0, false);
		SetSize(Math.Min(data.Length, MaxChunkSize));
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		if (data == null || data.Length <= MaxChunkSize)
		{
			base.WriteTo(writer);
			return;
		}
		byte[] payload = data;
		data = new byte[MaxChunkSize];
		Array.Copy(payload, 0, data, 0, MaxChunkSize);
		base.WriteTo(writer);
		data = payload;
		for (int offset = MaxChunkSize; offset < payload.Length; offset += MaxChunkSize)
		{
			PacketChunk chunk = new PacketChunk();
			chunk.WriteRaw(payload, offset, Math.Min(MaxChunkSize, payload.Length - offset));
			chunk.WriteTo(writer);
		}
	}
}
