/*
 * Reads and writes a record body made of a channel record followed by four reserved bytes, first
 * checking the record header when reading.
 */
using System;
using System.IO;

internal class RecordBlock : RecordBase
{
	private ChannelRecord channel;

	private byte[] reserved;

	public static RecordHeader CreateDefault()
	{
		RecordHeader header = new RecordHeader();
		header.SetVersion(0);
		header.SetInstance((short)0);
		header.SetType(61457);
		header.SetLength(4L);
		return header;
	}

	public RecordBlock()
	{
		this.reserved = new byte[4];
		this.channel = new ChannelRecord();
	}

	protected override void Read(BinaryReader A_0)
	{
		int num = 7;
		RecordHeader header = RecordBlock.CreateDefault();
		// A failed header check throws before any body bytes are consumed, so channel and reserved
		// stay unchanged.
		if (!RecordHeader.ReadAndVerify(header, A_0))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		this.channel.ReadFrom(A_0);
		this.reserved = A_0.ReadBytes(4);
	}

	protected override void Write(BinaryWriter A_0)
	{
		// Writes the channel first, then the reserved bytes, matching the order Read consumes
		// them.
		this.channel.WriteTo(A_0);
		A_0.Write(this.reserved);
	}
}
