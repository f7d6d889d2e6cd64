/*
 * Reads and writes one section of a property set: a size word, an entry count, a table of
 * id/offset pairs with offsets relative to the section start, then the values. ReadEntries parses
 * the table and then each value; entries with ids 0 and 1 are read and then dropped, and id 0
 * supplies a name dictionary that labels the entries after it. WriteEntries works in reverse: it
 * first prepends a dictionary entry built from the entries' Text, then reserves the table, writes
 * the values, and seeks back to fill in the table and the size. Offset must be set before
 * ReadEntries, and WriteEntries resets it to the current stream position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spire.CompoundFile.Doc;

internal class PropertySection
{
	private const int HighBit = int.MinValue;

	private int offset;

	private Guid formatId;

	private int size;

	private List<PropertyValue> entries = new List<PropertyValue>();

	public int Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public Guid FormatId
	{
		get
		{
			return formatId;
		}
		set
		{
			formatId = value;
		}
	}

	public int Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	public List<PropertyValue> Entries
	{
		get
		{
			return entries;
		}
	}

	public PropertySection(Guid A_0, int A_1)
	{
		formatId = A_0;
		offset = A_1;
	}

	public void ReadEntries(Stream stream)
	{
		byte[] buffer = new byte[4];
		stream.Position = offset;
		size = StreamHelper.ReadInt32(stream, buffer);
		int count = StreamHelper.ReadInt32(stream, buffer);
		// Each table pair takes 8 bytes, so a count that cannot fit in the remaining bytes is
		// rejected; with 80 bytes left, at most 10 entries pass.
		if (count < 0 || count > (stream.Length - stream.Position) / 8)
		{
			throw new InvalidDataException();
		}
		List<int> offsets = new List<int>();
		for (int i = 0; i < count; i++)
		{
			int id = StreamHelper.ReadInt32(stream, buffer);
			int valueOffset = StreamHelper.ReadInt32(stream, buffer);
			if (valueOffset < 0 || (long)offset + valueOffset > stream.Length)
			{
				throw new InvalidDataException();
			}
			entries.Add(new PropertyValue(id));
			offsets.Add(valueOffset);
		}
		// Extra last element so that offsets[i + 1] exists when the final entry's length is
		// computed.
		offsets.Add((int)stream.Length);
		Dictionary<int, string> names = null;
		for (int i = 0; i < count; i++)
		{
			PropertyValue entry = entries[i];
			int start = offsets[i];
			int end = offsets[i + 1];
			stream.Position = offset + offsets[i];
			int length = end - start;
			// Ids 0 and 1 go to ReadSpecialEntry and are then removed from both lists; i and count
			// step back so the following entry is not skipped.
			if (entry.RawCount >= 2)
			{
				entry.ReadValue(stream, length);
				string name;
				// Only entries read after the id 0 dictionary can get a label, because names stays
				// null until then.
				if (names != null && names.TryGetValue(entry.RawCount, out name))
				{
					entry.Label = name;
				}
			}
			else
			{
				ReadSpecialEntry(entry, stream, length, ref names);
				entries.RemoveAt(i);
				offsets.RemoveAt(i);
				count--;
				i--;
			}
		}
	}

	private void ReadSpecialEntry(PropertyValue entry, Stream stream, int length, ref Dictionary<int, string> names)
	{
		int id = entry.RawCount;
		if (id == 0)
		{
			names = ReadDictionary(stream);
			return;
		}
		entry.ReadValue(stream, length);
	}

	private Dictionary<int, string> ReadDictionary(Stream stream)
	{
		byte[] buffer = new byte[4];
		int count = StreamHelper.ReadInt32(stream, buffer);
		// Each dictionary record begins with a 4-byte id, which bounds the count by the remaining
		// bytes; a repeated id makes Dictionary.Add throw.
		if (count < 0 || count > (stream.Length - stream.Position) / 4)
		{
			throw new InvalidDataException();
		}
		Dictionary<int, string> result = new Dictionary<int, string>();
		for (int i = 0; i < count; i++)
		{
			int id = StreamHelper.ReadInt32(stream, buffer);
			string name = StreamHelper.ReadAnsiString(stream, -1);
			result.Add(id, name);
		}
		return result;
	}

	public void WriteEntries(Stream stream)
	{
		offset = (int)stream.Position;
		// Placeholder for the section size, patched once all values have been written.
		StreamHelper.WriteInt32(stream, 0);
		Dictionary<int, string> names = BuildDictionary();
		PropertyValue codePage = new PropertyValue(1);
		codePage.Kind = PropertyType.Int16;
		short codePageValue;
		if (names.Count == 0)
		{
			codePageValue = 1251;
		}
		else
		{
			codePageValue = -535;
		}
		codePage.Value = codePageValue;
		// Taken after BuildDictionary so that the inserted dictionary entry is counted and gets a
		// table slot.
		int count = entries.Count;
		StreamHelper.WriteInt32(stream, count);
		// Skips the id/offset table, 8 bytes per entry, which is filled in once the value
		// positions are known.
		stream.Position += count * 4 * 2;
		List<int> offsets = new List<int>();
		for (int i = 0; i < count; i++)
		{
			PropertyValue entry = entries[i];
			offsets.Add((int)stream.Position);
			entry.Serialize(stream);
		}
		long endPosition = stream.Position;
		stream.Position = offset + 8;
		int offsetCount = offsets.Count;
		for (int i = 0; i < offsetCount; i++)
		{
			// Table offsets are stored relative to the section start, not the stream.
			int relativeOffset = offsets[i] - offset;
			StreamHelper.WriteInt32(stream, entries[i].RawCount);
			StreamHelper.WriteInt32(stream, relativeOffset);
		}
		size = (int)(endPosition - offset);
		stream.Position = offset;
		StreamHelper.WriteInt32(stream, size);
		// Leaves the stream just past the section so that a caller can write what follows.
		stream.Position = endPosition;
	}

	private Dictionary<int, string> BuildDictionary()
	{
		Dictionary<int, string> names = new Dictionary<int, string>();
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			PropertyValue entry = entries[i];
			// Each entry with Text adds its id and Text as a name; two such entries with the same
			// id make Add throw.
			if (entry.Text != null)
			{
				names.Add(entry.RawCount, entry.Text);
			}
		}
		if (names.Count > 0)
		{
			PropertyValue dictionary = new PropertyValue(0);
			dictionary.Value = names;
			entries.Insert(0, dictionary);
		}
		return names;
	}
}
