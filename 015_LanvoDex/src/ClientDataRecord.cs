/*
 * Reads and writes a record of a header object plus four payload bytes, after checking the stream
 * against the expected header built by CreateHeader.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ClientDataRecord : BinaryRecord
{
	internal sprṔ Header;

	private byte[] data;

	public ClientDataRecord()
	{
		Header = new sprṔ();
		data = new byte[4];
	}

	public static RecordHeader CreateHeader()
	{
		RecordHeader header = new RecordHeader();
		header.ᜃ(0);
		header.ᜁ((short)0);
		header.ᜁ(61457);
		header.ᜀ(4L);
		return header;
	}

	protected override void Read(BinaryReader reader)
	{
		int key = 3;
		// A mismatch throws before Header or data is read from the stream.
		if (!RecordHeader.ᜀ(CreateHeader(), reader))
		{
			throw new Exception(PdfNamedAction.b("", key));
		}
		Header.ᜉ(reader);
		data = reader.ReadBytes(4);
	}

	protected override void Write(BinaryWriter writer)
	{
		Header.ᜉ(writer);
		writer.Write(data);
	}
}
