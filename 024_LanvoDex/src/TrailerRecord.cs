/*
 * Checks the stream against the expected chunk header from CreateHeader and throws on a mismatch,
 * then reads an embedded record and four reserved bytes. Writing emits the record and the bytes.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal class TrailerRecord : RecordBase
{
	private RecordHeader2 header;

	private byte[] reserved;

	public TrailerRecord()
	{
		// Starts as four zero bytes, so a trailer written before any read still emits its
		// four-byte tail.
		reserved = new byte[4];
		header = new RecordHeader2();
	}

	public static ChunkHeader CreateHeader()
	{
		ChunkHeader chunk = new ChunkHeader();
		chunk.vmf(0);
		chunk.vmd((short)0);
		chunk.vmd(61457);
		chunk.vmc(4L);
		return chunk;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		if (!ChunkHeader.vmc(CreateHeader(), reader))
		{
			throw new Exception(PdfNamedAction.b("", 18));
		}
		header.__n5feceb66ffc86f38d952786c(reader);
		reserved = reader.ReadBytes(4);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		header.__n06de973bb45531d52cdbd483(writer);
		writer.Write(reserved);
	}
}
