/*
 * Keeps a list of ItemSettings ordered by Label and writes their labels into a StringTable-backed
 * stream. TryFind performs a binary search, so Sort must have run first. Label writes are split
 * into blocks: table.BlockSize counts the bytes in the current block. WriteContinue starts a new
 * block using the next entry of table.Records.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class SortedEntryList: IEnumerable
{
	
	private StringTable table;
	
	private ArrayList entries = new ArrayList();
	
	public SortedEntryList(StringTable table)
	{
		this.table = table;
	}
	
	public IEnumerator GetEnumerator()
	{
		return entries.GetEnumerator();
	}
	
	public int Add(ItemSettings item)
	{
		return entries.Add(item);
	}
	
	public void RemoveAt(int index)
	{
		entries.RemoveAt(index);
	}
	
	public void Insert(int index, ItemSettings item)
	{
		entries.Insert(index, item);
	}
	
	/// <summary>
	/// On a match, index receives the stored Index of the matched entry. Otherwise it receives the
	/// insertion position. Example with labels a, b, c: searching bb moves low to 2 and high to 1,
	/// so the method returns false with index 2.
	/// </summary>
	public bool TryFind(string label, ref int index)
	{
		bool found = false;
		int low = 0;
		int high = Count - 1;
		while (low <= high)
		{
			int middle = (low + high) >> 1;
			int comparison = string.Compare(this[middle].Label, label);
			if (comparison < 0)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
				if (comparison == 0)
				{
					found = true;
					// Setting high below middle already ends the loop, so low keeps the matched
					// position.
					low = middle;
				}
			}
		}
		index = low;
		if (found)
		{
			index = this[index].Index;
		}
		return found;
	}

	public void Sort()
	{
		entries.Sort(new EntryComparer());
	}
	
	private void WriteContinue(Stream stream)
	{
		byte[] array = null;
		RecordHeader header;
		header.aub = 60;
		// Each call takes the next value in table.Records and advances Revision, so continuations
		// use the records in order.
		header.auc = (ushort)table.Records[table.Revision];
		table.Revision = table.Revision + 1;
		array = RecordHeader.aud(header);
		stream.Write(array, 0, array.Length);
	}
	
	public void WriteEntry(int index, Stream stream)
	{
		string text = this[index].Label;
		int length = text.Length;
		// The size is a 2-byte count, 1 flag byte and two bytes per UTF-16 char, so a
		// five-character label takes 13 bytes.
		int size = length * 2 + 3;
		byte flags = 1;
		ushort charCount = 0;
		byte[] bytes = null;
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		if (table.BlockSize + size <= 8224)
		{
			charCount = (ushort)text.Length;
			bytes = BitConverter.GetBytes(charCount);
			stream.Write(bytes, 0, bytes.Length);
			bytes = BitConverter.GetBytes((short)flags);
			stream.Write(bytes, 0, 1);
			bytes = unicodeEncoding.GetBytes(text);
			stream.Write(bytes, 0, size - 3);
			table.BlockSize = table.BlockSize + size;
			return;
		}
		// A label that does not fit in the current block starts a new one, and BlockSize resets to
		// zero.
		WriteContinue(stream);
		table.BlockSize = 0;
		if (size <= 8224)
		{
			charCount = (ushort)text.Length;
			bytes = BitConverter.GetBytes(charCount);
			stream.Write(bytes, 0, bytes.Length);
			bytes = BitConverter.GetBytes((short)flags);
			stream.Write(bytes, 0, 1);
			bytes = unicodeEncoding.GetBytes(text);
			stream.Write(bytes, 0, size - 3);
			table.BlockSize = table.BlockSize + size;
			return;
		}
		charCount = (ushort)text.Length;
		bytes = BitConverter.GetBytes(charCount);
		stream.Write(bytes, 0, bytes.Length);
		bytes = BitConverter.GetBytes((short)flags);
		stream.Write(bytes, 0, 1);
		bytes = unicodeEncoding.GetBytes(text);
		// A label larger than a whole block is split: the count and flag take 3 of the first 8224
		// bytes. Each later block opens with a single zero byte followed by up to 8223 text bytes.
		stream.Write(bytes, 0, 8221);
		size -= 8221;
		int continuationFlags = 0;
		while (size > 8224)
		{
			WriteContinue(stream);
			bytes = BitConverter.GetBytes(continuationFlags);
			stream.Write(bytes, 0, 1);
			bytes = unicodeEncoding.GetBytes(text);
			stream.Write(bytes, 0, 8223);
			size -= 8223;
		}
		if (size > 0)
		{
			WriteContinue(stream);
			bytes = BitConverter.GetBytes(continuationFlags);
			stream.Write(bytes, 0, 1);
			bytes = unicodeEncoding.GetBytes(text);
			stream.Write(bytes, 0, size);
		}
	}

	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	public ItemSettings this[int index]
	{
		get
		{
			return entries[index] as ItemSettings;
		}
		set
		{
			entries[index] = value;
		}
	}

	public StringTable Buffer
	{
		get
		{
			return table;
		}
	}

	/// <summary>
	/// Compares labels ignoring case.
	/// </summary>
	private class EntryComparer : IComparer
	{
		int IComparer.Compare(Object x, Object y)
		{
			return string.Compare((x as ItemSettings).Label, (y as ItemSettings).Label, true);
		}
	}
}
