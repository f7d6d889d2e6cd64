/*
 * Reads and writes a record of a header object plus a long value, after checking the stream
 * against the expected header built by CreateHeader.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ClientTextboxRecord : BinaryRecord
{
	internal long Data;

	public sprṔ Header;

	internal ClientTextboxRecord()
	{
		Header = new sprṔ();
	}

	public static RecordHeader CreateHeader()
	{
		RecordHeader header = new RecordHeader();
		header.ᜃ(0);
		header.ᜂ(15);
		header.ᜁ((short)0);
		header.ᜁ(61453);
		header.ᜀ(4L);
		return header;
	}

	protected override void Read(BinaryReader reader)
	{
		int key = 19;
		// A mismatch throws before Header or Data is read.
		if (!RecordHeader.ᜀ(CreateHeader(), reader))
		{
			throw new Exception(PdfNamedAction.b("", key));
		}
		Header.ᜉ(reader);
		Data = spr᳘.ᜂ(reader);
	}

	protected override void Write(BinaryWriter writer)
	{
		Header.ᜉ(writer);
		spr᳘.ᜀ(writer, Data);
	}
}
