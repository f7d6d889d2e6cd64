/*
 * Reads and writes a fixed table of 18 optional strings. Each begins with a three-value header
 * that is checked on read and written on write, followed by a length and UTF-16 text for each
 * slot. A zero length leaves that slot null.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class StringListRecord : RecordBase {
	private string[] titles;

	internal string[] Titles {
		get {
			return titles;
		}
		set {
			titles = value;
		}
	}

	protected override void Read(BinaryReader reader) 
	{
		// Any header mismatch throws before the slot loop, so titles keeps its earlier contents.
		if (BinaryHelper.idh(reader) != 65535)
		{
			throw new Exception(PdfNamedAction.b("\x1a", 4));
		}
		if (BinaryHelper.idh(reader) != 18)
		{
			throw new Exception(PdfNamedAction.b("\x1a", 4));
		}
		if (BinaryHelper.idh(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("\x1a", 4));
		}
		for (int index = 0; index < 18; index++)
		{
			int length = BinaryHelper.idh(reader);
			if (length != 0)
			{
				// Length counts UTF-16 code units, so a length of 5 reads 10 bytes.
				byte[] bytes = reader.ReadBytes(length * 2);
				titles[index] = Encoding.Unicode.GetString(bytes);
			}
		}
	}

	protected override void Write(BinaryWriter writer) {
		BinaryHelper.idf(writer, 65535);
		BinaryHelper.idf(writer, 18);
		BinaryHelper.idf(writer, 0);
		// Every write replaces slots 6 and 7, whatever the caller set.
		titles[6] = PdfNamedAction.b("\x1a", 13);
		titles[7] = PdfNamedAction.b("\x1a", 13);
		for (int index = 0; index < 18; index++)
		{
			if (titles[index] == null)
			{
				BinaryHelper.idf(writer, 0);
			}
			else
			{
				BinaryHelper.idf(writer, titles[index].Length);
				writer.Write(Encoding.Unicode.GetBytes(titles[index]));
			}
		}
	}

	public StringListRecord() {
		titles = new string[18];
	}
}
