/*
 * Holds 18 string slots in a binary record. Each record has a fixed three-value header, then for
 * each slot a UInt16 character count and that many UTF-16 characters; a count of 0 marks an empty
 * slot.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal partial class NameTableRecord : RecordBase
{
	public NameTableRecord()
	{
		names = new string[18];
	}

	internal string[] NameTable()
	{
		return names;
	}

	internal void NameTable(string[] value)
	{
		names = value;
	}

	protected override void ReadData(BinaryReader reader)
	{
		// Any header mismatch throws, and the || chain stops reading at the first mismatch.
		if (BinaryHelper.ReadUInt16(reader) != 65535
			|| BinaryHelper.ReadUInt16(reader) != 18
			|| BinaryHelper.ReadUInt16(reader) != 0)
		{
			throw new Exception("Error: PatternDictionary segment does not start with 0xFF000012");
		}
		for (int i = 0; i < 18; i++)
		{
			int length = BinaryHelper.ReadUInt16(reader);
			if (length != 0)
			{
				// The count is in characters, so twice as many bytes are read; empty slots stay
				// null.
				byte[] bytes = reader.ReadBytes(length * 2);
				names[i] = Encoding.Unicode.GetString(bytes);
			}
		}
	}

	protected override void WriteData(BinaryWriter writer)
	{
		BinaryHelper.WriteUInt16(writer, 65535);
		BinaryHelper.WriteUInt16(writer, 18);
		BinaryHelper.WriteUInt16(writer, 0);
		// Slots 6 and 7 are replaced on every write, whatever NameTable set there.
		names[6] = PdfNamedAction.DecryptString("", 1);
		names[7] = PdfNamedAction.DecryptString("", 1);
		for (int i = 0; i < 18; i++)
		{
			if (names[i] == null)
			{
				BinaryHelper.WriteUInt16(writer, 0);
			}
			else
			{
				BinaryHelper.WriteUInt16(writer, names[i].Length);
				writer.Write(Encoding.Unicode.GetBytes(names[i]));
			}
		}
	}
}
