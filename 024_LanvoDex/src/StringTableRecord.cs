/*
 * Stores 18 strings and serializes them as a header of 0xffff, 18 and 0, then a character count
 * and UTF-16 bytes for each slot; reading throws on any other header.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;


internal partial class StringTableRecord : SerializableBase
{
	internal string[] Entries
	{
		get
		{
			return wvz;
		}
		set
		{
			wvz = value;
		}
	}

	protected override void ReadEntries(BinaryReader reader)
	{
		int i;
		int j;
		byte[] buf;

		if (PrimitiveIO.hvw(reader) != 0xffff)
		{
			throw new Exception(PdfNamedAction.b("", 15));
		}
		if (PrimitiveIO.hvw(reader) != 18)
		{
			throw new Exception(PdfNamedAction.b("", 15));
		}
		if (PrimitiveIO.hvw(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("", 15));
		}

		for (i = 0; i < 18; i++)
		{
			j = PrimitiveIO.hvw(reader);
			// A zero count leaves that slot as it was.
			if (j == 0)
			{
				continue;
			}
			// The count is in UTF-16 code units, so 5 characters read 10 bytes.
			buf = reader.ReadBytes(j * 2);
			wvz[i] = Encoding.Unicode.GetString(buf);
		}
	}

	protected override void WriteEntries(BinaryWriter writer)
	{
		PrimitiveIO.hvu(writer, 0xffff);
		PrimitiveIO.hvu(writer, 18);
		PrimitiveIO.hvu(writer, 0);
		// Slots 6 and 7 are overwritten before every write.
		wvz[6] = PdfNamedAction.b("", 17);
		wvz[7] = PdfNamedAction.b("", 17);

		for (int i = 0; i < 18; i++)
		{
			// A null slot writes a zero count, as does an empty string.
			if (wvz[i] == null)
			{
				PrimitiveIO.hvu(writer, 0);
				continue;
			}

			PrimitiveIO.hvu(writer, wvz[i].Length);
			writer.Write(Encoding.Unicode.GetBytes(wvz[i]));
		}
	}

	public StringTableRecord()
	{
		wvz = new string[18];
	}
}
