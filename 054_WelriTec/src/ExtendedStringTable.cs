/*
 * Keeps an ordered list of byte entries, filled from UTF-16 strings or raw data, and reads or
 * writes them as a table: a three-word header, then for each entry a 16-bit character count, the
 * bytes and a two-byte trailer. Reading appends to the entries already held.
 */
using System.Collections;
using System.IO;

internal class ExtendedStringTable
{
	private const int ExtraDataSize = 2;

	private readonly ArrayList entries = new ArrayList();

	internal int Count()
	{
		return entries.Count;
	}

	internal byte[] GetRawEntry(int index)
	{
		return (byte[])entries[index];
	}

	internal string GetString(int index)
	{
		return System.Text.Encoding.Unicode.GetString(GetRawEntry(index));
	}

	internal void AddString(string value)
	{
		AddEntry(System.Text.Encoding.Unicode.GetBytes(value));
	}

	internal void AddEntry(byte[] data)
	{
		entries.Add(data);
	}

	/// <summary>
	/// A zero length reads nothing and leaves the stream position alone; otherwise only the
	/// header's second word sets how many entries are read.
	/// </summary>
	internal void ReadEntries(BinaryReader reader, int offset, int length)
	{
		if (length == 0)
		{
			return;
		}
		reader.BaseStream.Position = offset;
		reader.ReadUInt16();
		int count = reader.ReadInt16();
		reader.ReadUInt16();
		for (int i = 0; i < count; i++)
		{
			int charCount = reader.ReadInt16();
			byte[] data = reader.ReadBytes(charCount * 2);
			reader.ReadUInt16();
			entries.Add(data);
		}
	}

	/// <summary>
	/// Returns the number of bytes written, or 0 with nothing written when empty; one entry "AB"
	/// writes 6 + 2 + 4 + 2 = 14 bytes.
	/// </summary>
	internal int WriteEntries(BinaryWriter writer)
	{
		int count = entries.Count;
		if (count == 0)
		{
			return 0;
		}
		long position = writer.BaseStream.Position;
		writer.Write((ushort)65535);
		writer.Write((short)count);
		writer.Write((short)2);
		for (int i = 0; i < count; i++)
		{
			byte[] data = (byte[])entries[i];
			int charCount = data.Length / 2;
			writer.Write((short)charCount);
			writer.Write(data);
			writer.Write((short)1);
		}
		return (int)(writer.BaseStream.Position - position);
	}
}
