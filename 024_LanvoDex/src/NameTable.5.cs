/*
 * Reads and writes a fixed table of 18 optional strings after a three-value header that must be
 * 65535, 18 and 0. Each string is stored as its length in UTF-16 characters followed by its UTF-16
 * bytes.
 */
using System;
using System.IO;
using System.Text;

#pragma warning disable
internal partial class NameTable : RecordBase
{
	internal string[] Names
	{
		get
		{
			return nameValues;
		}
		set
		{
			nameValues = value;
		}
	}

	protected override void ReadBody(BinaryReader reader)
	{
		if (BinaryHelper.htq(reader) != 65535)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		if (BinaryHelper.htq(reader) != 18)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		if (BinaryHelper.htq(reader) != 0)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		for (int i = 0; i < 18; i++)
		{
			int length = BinaryHelper.htq(reader);
			// A zero length leaves the slot untouched, which is null in a new table. The byte
			// count is twice the length, so 5 characters read 10 bytes.
			if (length != 0)
			{
				byte[] array = reader.ReadBytes(length * 2);
				nameValues[i] = Encoding.Unicode.GetString(array);
			}
		}
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		BinaryHelper.hto(writer, 65535);
		BinaryHelper.hto(writer, 18);
		BinaryHelper.hto(writer, 0);
		// Slots 6 and 7 are overwritten on every write, replacing whatever was read or assigned
		// there.
		nameValues[6] = LanvoDex.Actions.PdfNamedAction.b("", 2);
		nameValues[7] = LanvoDex.Actions.PdfNamedAction.b("", 2);
		for (int i = 0; i < 18; i++)
		{
			// A null slot is written as a zero length, which reads back as null.
			if (nameValues[i] == null)
			{
				BinaryHelper.hto(writer, 0);
				continue;
			}
			BinaryHelper.hto(writer, nameValues[i].Length);
			writer.Write(Encoding.Unicode.GetBytes(nameValues[i]));
		}
	}

	public NameTable()
	{
		nameValues = new string[18];
	}
}
