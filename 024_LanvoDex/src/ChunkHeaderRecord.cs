/*
 * Reads and writes a record made of a fixed header followed by one long value. Reading first
 * checks the stream against a freshly built expected header and throws on mismatch. Writing
 * regenerates the header from that same template, so a header read earlier is replaced.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ChunkHeaderRecord : RecordBase
{
	private PackedRecord header;

	private long data;

	public static EncodedValue CreateChunkHeader()
	{
		EncodedValue chunkHeader = new EncodedValue();
		chunkHeader.vlq(0);
		chunkHeader.vlo((short)0);
		chunkHeader.vlo(61456);
		chunkHeader.vln(4L);
		return chunkHeader;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		if (!EncodedValue.vln(ChunkHeaderRecord.CreateChunkHeader(), reader))
		{
			throw new Exception(PdfNamedAction.b("", 2));
		}
		this.header.__n5feceb66ffc86f38d952786c(reader);
		this.data = BinaryHelper.hxq(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		this.header = ChunkHeaderRecord.CreateChunkHeader().vlo();
		this.header.__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.hxp(writer, this.data);
	}

	public ChunkHeaderRecord()
	{
		this.header = new PackedRecord();
	}
}
