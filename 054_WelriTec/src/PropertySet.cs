/*
 * Reads and writes one property set at streamOffset: a byte length, an entry count, a table of
 * (value from ᜅ(), offset) pairs of 8 bytes each, then the item data. On Load, entries whose ᜅ()
 * is 0 or 1 are consumed and removed from Items. The entry with 0 supplies a dictionary of names,
 * which is then applied to the entries read after it. On Save, a dictionary entry is built from
 * named items and a code-page entry is inserted. The table is reserved first and filled in after
 * the data, when the offsets are known, and Save leaves both inserted entries in Items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spire.CompoundFile.Doc;

internal class PropertySet
{
	/// <summary>
	/// This is a const '-2147483648'.
	/// </summary>
	private const int HighBitMask = -2147483648;
	private int streamOffset;
	private Guid formatId;
	private int byteLength;
	private List<PropertyValue2> items = new List<PropertyValue2>();

	public int StreamOffset
	{
		get
		{
			return streamOffset;
		}
		set
		{
			streamOffset = value;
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

	public int ByteLength
	{
		get
		{
			return byteLength;
		}
		set
		{
			byteLength = value;
		}
	}

	public int ItemCount
	{
		get
		{
			return items.Count;
		}
	}

	public List<PropertyValue2> Items
	{
		get
		{
			return items;
		}
	}

	public PropertySet(Guid formatId, int streamOffset)
	{
		this.formatId = formatId;
		this.streamOffset = streamOffset;
	}

	public void Load(Stream stream)
	{
		byte[] buffer = new byte[4];
		stream.Position = streamOffset;
		byteLength = (int)StreamIO.ᜁ(stream, buffer);

		int count = (int)StreamIO.ᜁ(stream, buffer);
		// Each table entry takes 8 bytes, so 80 remaining bytes allow at most 10 entries. Anything
		// larger or negative is rejected before any allocation.
		if (count < 0 || count > (stream.Length - stream.Position) / 8)
		{
			throw new InvalidDataException("Property count exceeds the stream size.");
		}
		List<int> offsets = new List<int>();
		Dictionary<int, string> dictionary = null;

		for (int index = 0; index < count; index++)
		{
			int id = (int)StreamIO.ᜁ(stream, buffer);
			int offset = (int)StreamIO.ᜁ(stream, buffer);
			// Offsets are relative to streamOffset, so only their sum is checked against the
			// stream length.
			if (offset < 0 || (long)streamOffset + offset > stream.Length)
			{
				throw new InvalidDataException("Property offset is outside the stream.");
			}
			items.Add(new PropertyValue2(id));
			offsets.Add(offset);
		}

		// The appended sentinel gives the last entry an offsets[index + 1] to compute its size
		// from.
		offsets.Add((int)stream.Length);
		dictionary = null;
		for (int index = 0; index < count; index++)
		{
			PropertyValue2 item = items[index];
			int start = offsets[index];
			int end = offsets[index + 1];
			stream.Position = streamOffset + offsets[index];
			int size = end - start;
			// Entries below 2 are removed from both lists. Decrementing index and count keeps the
			// next entry from being skipped.
			if (item.ᜅ() < 2)
			{
				ReadItem(item, stream, size, ref dictionary);
				items.RemoveAt(index);
				offsets.RemoveAt(index);
				count--;
				index--;
				continue;
			}
			item.ᜂ(stream, size);
			// Names apply only to entries processed after the dictionary entry. Earlier entries
			// keep no name.
			if (dictionary == null)
			{
				continue;
			}
			string name;
			if (dictionary.TryGetValue(item.ᜅ(), out name))
			{
				item.ᜀ(name);
			}
		}
	}

	private void ReadItem(PropertyValue2 item, Stream stream, int size, ref Dictionary<int, string> dictionary)
	{
		// Entry 0 replaces the shared dictionary. Any other entry here reads its own data and is
		// then discarded by Load.
		if (item.ᜅ() == 0)
		{
			dictionary = ReadDictionary(stream);
		}
		else
		{
			item.ᜂ(stream, size);
		}
	}

	private Dictionary<int, string> ReadDictionary(Stream stream)
	{
		byte[] buffer = new byte[4];
		int count = (int)StreamIO.ᜁ(stream, buffer);
		// The entry count has the same bound as in Load. A repeated key makes Dictionary.Add
		// throw.
		if (count < 0 || count > (stream.Length - stream.Position) / 8)
		{
			throw new InvalidDataException("Dictionary entry count exceeds the stream size.");
		}
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		for (int index = 0; index < count; index++)
		{
			int key = (int)StreamIO.ᜁ(stream, buffer);
			string value = StreamIO.ᜁ(stream, -1);
			dictionary.Add(key, value);
		}
		return dictionary;
	}

	public void Save(Stream stream)
	{
		// A placeholder is written at the start and overwritten with the real length once the data
		// is written.
		streamOffset = (int)stream.Position;
		StreamIO.ᜂ(stream, 0);
		Dictionary<int, string> dictionary = BuildDictionary();
		PropertyValue2 codePage = new PropertyValue2(1);
		codePage.jnn = PropertyType.Int16;
		short codePageValue;
		// The code-page value depends only on whether any item carries a name.
		if (dictionary.Count > 0)
		{
			codePageValue = -535;
		}
		else
		{
			codePageValue = 1251;
		}
		codePage.ᜀ((object)codePageValue);
		items.Insert(0, codePage);
		int count = items.Count;
		StreamIO.ᜂ(stream, count);
		// Reserves the pair table: 3 items take 3 × 2 × 4 = 24 bytes.
		stream.Position += count * 4 * 2;
		List<int> offsets = new List<int>();
		for (int index = 0; index < count; index++)
		{
			PropertyValue2 item = items[index];
			offsets.Add((int)stream.Position);
			item.ᜀ(stream);
		}
		long endPosition = stream.Position;
		// Adding 8 skips the length and count fields. Each pair stores an offset relative to
		// streamOffset.
		stream.Position = streamOffset + 8;
		int entry = 0;
		int entryCount = offsets.Count;
		while (entry < entryCount)
		{
			int relativeOffset = offsets[entry] - streamOffset;
			StreamIO.ᜂ(stream, (int)items[entry].ᜅ());
			StreamIO.ᜂ(stream, relativeOffset);
			entry++;
		}
		byteLength = (int)(endPosition - streamOffset);
		stream.Position = streamOffset;
		StreamIO.ᜂ(stream, byteLength);
		// Restoring endPosition leaves the stream just after the set for the caller.
		stream.Position = endPosition;
	}

	/// <summary>
	/// Keys come from each named item's ᜅ(), so two named items with the same key throw. The
	/// dictionary entry goes to index 0, and Save then puts the code-page entry ahead of it.
	/// </summary>
	private Dictionary<int, string> BuildDictionary()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		int index = 0;
		int count = items.Count;
		PropertyValue2 item;
		for (; index < count; index++)
		{
			item = items[index];
			if (item.ᜀ() == null)
			{
				continue;
			}
			dictionary.Add(item.ᜅ(), item.ᜀ());
		}
		if (dictionary.Count > 0)
		{
			PropertyValue2 dictionaryItem = new PropertyValue2(0);
			dictionaryItem.ᜀ(dictionary);
			items.Insert(0, dictionaryItem);
		}
		return dictionary;
	}
}
