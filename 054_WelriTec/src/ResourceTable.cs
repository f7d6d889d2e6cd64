/*
 * Reads and writes a table of annotation items together with their character positions, a list of
 * author strings stored once each, and a map from bookmark keys to start/end extents. Every block
 * is found through an offset and size kept in the FileInformationBlock. Load runs the base table
 * load, then reads the author strings, then the extents. Save writes in the same order and records
 * each block's new offset and size in the fib as it writes. Items refer to strings by author index
 * and to extents by bookmark key, and GetItem caches the last item it looked up.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Linq;

[System.CLSCompliant(false)]
internal partial class ResourceTable : PlcTable
{
	internal partial class Extent
	{
		internal int GetStart()
		{
			return m_start;
		}
		internal void SetStart(int start)
		{
			m_start = start;
		}
		internal int GetEnd()
		{
			return m_end;
		}
		internal void SetEnd(int end)
		{
			m_end = end;
		}
		internal Extent(int start, int end)
		{
			m_start = -1;
			m_end = -1;
			m_end = end;
			m_start = start;
		}
	}
	internal partial class ExtentMap
	{
		/// <summary>
		/// Orders boxed ints ascending; Save passes it to Array.Sort so the starts are sorted and
		/// each key moves along with its start.
		/// </summary>
		internal class IntAscendingComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				int left = (int)x;
				int right = (int)y;
				if (left > right)
				{
					return (1);
				}
				if (left == right)
				{
					return (0);
				}
				return (-1);
			}
		}
		/// <summary>
		/// Finds the key's index in m_keys and builds a new Extent from the table row at that same
		/// index, so keys and rows must stay in the same order; an unknown key returns null.
		/// Example: keys {7, 3} and key 3 give index 1, so the result has row 1's start and end.
		/// </summary>
		internal Extent this[int key]
		{
			get
			{
				if (m_keys.Contains(key))
				{
					int index = m_keys.IndexOf(key);
					Extent extent = new Extent(m_table.GetStart(index), m_table.GetEnd(index));
					return (extent);
				}
				return null;
			}
		}
		internal ExtentMap(System.IO.BinaryReader reader, FileInformationBlock fib)
		{
			m_keys = new List<int>();
			Load(reader, fib);
		}
		internal ExtentMap()
		{
			m_keys = new List<int>();
			m_table = new ListLevelTable();
		}
		internal void Load(System.IO.BinaryReader reader, FileInformationBlock fib)
		{
			// Keys are read first because ReadKeys sets m_keyCount, which tells the ListLevelTable
			// how many starts and ends to read.
			ReadKeys(reader, fib.GetBookmarkNamesOffset(), fib.GetBookmarkNamesSize());
			// With no keys the table starts empty, so Save and Add still have a table to work on
			// for tables loaded from a file that has no spans.
			if (m_keyCount > 0)
			{
				m_table = new ListLevelTable(reader.BaseStream, m_keyCount, fib.GetBookmarkStartsOffset(), fib.GetBookmarkStartsSize(), fib.GetBookmarkEndsOffset(), fib.GetBookmarkEndsSize());
			}
			else
			{
				m_table = new ListLevelTable();
			}
		}
		/// <summary>
		/// Appends the key and a table row in lockstep: the start becomes the new last row, and its
		/// end is set on that same row, at index GetCount() - 1.
		/// </summary>
		internal void Add(int key, Extent extent)
		{
			m_keys.Add(key);
			m_table.AddStart(extent.GetStart());
			m_table.SetEnd(m_table.GetCount() - 1, extent.GetEnd());
		}
		/// <summary>
		/// Writes the names block, then the starts block, then the ends block. Each block's offset
		/// is set before it is written and its size is taken from the stream position afterwards.
		/// An empty table writes nothing and leaves the fib unchanged.
		/// </summary>
		internal void Save(System.IO.BinaryWriter writer, FileInformationBlock fib)
		{
			int[] starts = null;
			int[] keys = null;
			int count;
			int index = 0;
			if (m_table.GetCount() == 0)
			{
				return;
			}
			count = m_table.GetCount();
			starts = new int[count];
			keys = new int[count];
			for (index = 0; index < m_table.GetCount(); index++)
			{
				starts[index] = m_table.GetStart(index);
				keys[index] = m_keys[index];
			}
			// Example: starts {40, 10} with keys {5, 9} become starts {10, 40} with keys {9, 5}.
			Array.Sort(starts, keys, new IntAscendingComparer());
			fib.SetBookmarkNamesOffset((int)writer.BaseStream.Position);
			WriteKeys(writer, keys);
			fib.SetBookmarkNamesSize((int)(writer.BaseStream.Position - fib.GetBookmarkNamesOffset()));
			// lastPosition is written as a trailing entry after both the starts and the ends.
			int lastPosition = fib.GetMainTextLength() + 2;
			fib.SetBookmarkStartsOffset((int)writer.BaseStream.Position);
			WriteStarts(writer, starts, keys, lastPosition);
			fib.SetBookmarkStartsSize((int)(writer.BaseStream.Position - fib.GetBookmarkStartsOffset()));
			fib.SetBookmarkEndsOffset((int)writer.BaseStream.Position);
			WriteEnds(writer, lastPosition);
			fib.SetBookmarkEndsSize((int)(writer.BaseStream.Position - fib.GetBookmarkEndsOffset()));
		}
		void ReadKeys(System.IO.BinaryReader reader, int offset, int size)
		{
			int index = 0;
			if (size <= 0)
			{
				return;
			}
			// Skips the first two bytes, reads the count, then reads and discards one more 16-bit
			// value; this matches the three-value header WriteKeys writes.
			reader.BaseStream.Position = offset + 2;
			m_keyCount = reader.ReadInt16();
			reader.ReadInt16();
			index = 0;
			while (index < m_keyCount)
			{
				// Each entry is three 32-bit values, and only the middle one is kept as the key.
				reader.ReadInt32();
				m_keys.Add(reader.ReadInt32());
				reader.ReadInt32();
				index++;
			}
		}
		void WriteKeys(System.IO.BinaryWriter writer, int[] keys)
		{
			// Header of three 16-bit values with the row count in the middle, then each key
			// written as the middle of three 32-bit values.
			writer.Write((short) - 1);
			writer.Write((short)m_table.GetCount());
			writer.Write((short)10);
			int index = 0;
			while (index < keys.Length)
			{
				writer.Write(0x1000000);
				writer.Write(keys[index]);
				writer.Write(-1);
				index++;
			}
		}
		/// <summary>
		/// After the sorted starts and lastPosition, writes for each sorted start the index of its
		/// key in m_keys, which is its row in the unsorted table. Example: m_keys {5, 9} with
		/// sorted keys {9, 5} give indices {1, 0}.
		/// </summary>
		void WriteStarts(System.IO.BinaryWriter writer, int[] starts, int[] keys, int lastPosition)
		{
			int target = 0;
			int index = 0;
			int source = 0;
			int[] indices = new int[starts.Length];
			while (source < starts.Length)
			{
				indices[target] = m_keys.IndexOf(keys[source]);
				writer.Write(starts[source]);
				target++;
				source++;
			}
			writer.Write(lastPosition);
			for (index = 0; index < starts.Length; index++)
			{
				writer.Write(indices[index]);
			}
		}
		/// <summary>
		/// Ends are written in the table's own row order, not in the sorted order, followed by
		/// lastPosition.
		/// </summary>
		void WriteEnds(System.IO.BinaryWriter writer, int lastPosition)
		{
			int index = 0;
			for (index = 0; index < m_table.GetCount(); index++)
			{
				writer.Write(m_table.GetEnd(index));
			}
			writer.Write(lastPosition);
		}
	}
	internal ResourceTable(System.IO.Stream stream, FileInformationBlock fib)
		: base(stream, fib)
	{
		// -1 marks that nothing is cached yet, so the first GetItem call always reads from Items.
		m_cachedIndex = -1;
	}
	internal ResourceTable()
	{
		m_cachedIndex = -1;
		m_extents = new ExtentMap();
	}
	internal override void Load(System.IO.Stream stream, FileInformationBlock fib)
	{
		base.Load(stream, fib);
		ReadStrings(fib.GetAuthorsOffset(), fib.GetAuthorsSize());
		m_extents = new ExtentMap(Reader, fib);
	}
	internal override void Save(System.IO.Stream stream, FileInformationBlock fib)
	{
		base.Save(stream, fib);
		WriteStrings();
		m_extents.Save(Writer, fib);
	}
	/// <summary>
	/// The item and its position are always added; an extent is recorded only when the item's
	/// bookmark key is not -1.
	/// </summary>
	internal void Add(AnnotationItem item, int position, int start, int end)
	{
		Add(item, position);
		int key = item.GetBookmarkKey();
		if (key != -1)
		{
			m_extents.Add(key, new Extent(start, end));
		}
	}
	internal void Add(AnnotationItem item, int position)
	{
		Items.Add(item);
		AddPosition(position);
	}
	/// <summary>
	/// A duplicate string returns its existing index, so each author text is stored once. Example:
	/// with {"A", "B"}, AddString("B") returns 1, and AddString("C") appends the text and returns
	/// 2.
	/// </summary>
	internal int AddString(string text)
	{
		int index = m_strings.IndexOf(text);
		if (index == -1)
		{
			index = m_strings.Count;
			m_strings.Add(text);
		}
		return (index);
	}
	/// <summary>
	/// A repeated index returns the cached item without touching Items; an index at or past
	/// Items.Count returns the previously cached item unchanged.
	/// </summary>
	internal AnnotationItem GetItem(int index)
	{
		if (index == m_cachedIndex)
		{
			return (m_cachedItem);
		}
		if (index >= Items.Count)
		{
			return (m_cachedItem);
		}
		m_cachedItem = Items[index];
		m_cachedIndex = index;
		return (m_cachedItem);
	}
	/// <summary>
	/// Returns an empty string when no item is found or when the item's author index is outside the
	/// string list.
	/// </summary>
	internal string GetString(int index)
	{
		AnnotationItem item = GetItem(index);
		if (item == null)
		{
			return ("");
		}
		if (item.GetAuthorIndex() < 0 || item.GetAuthorIndex() >= m_strings.Count)
		{
			return ("");
		}
		return (m_strings[item.GetAuthorIndex()].ToString());
	}
	/// <summary>
	/// Returns the distance from the extent's start to the item's position, or 0 when the item has
	/// no bookmark key or the key has no extent. Example: start 100 and position 130 give 30.
	/// </summary>
	internal int GetRelativeOffset(int index)
	{
		AnnotationItem item = GetItem(index);
		if (item.GetBookmarkKey() == -1)
		{
			return (0);
		}
		Extent extent = m_extents[item.GetBookmarkKey()];
		if (extent == null)
		{
			return 0;
		}
		return (Positions[index] - extent.GetStart());
	}
	/// <summary>
	/// Returns the distance from the item's position to the extent's end, with the same 0 cases.
	/// Example: position 130 and end 150 give 20.
	/// </summary>
	internal int GetSize(int index)
	{
		AnnotationItem item = GetItem(index);
		if (item.GetBookmarkKey() == -1)
		{
			return (0);
		}
		Extent extent = m_extents[item.GetBookmarkKey()];
		if (extent == null)
		{
			return 0;
		}
		return (extent.GetEnd() - Positions[index]);
	}
	internal int GetOffset(int index)
	{
		return (Positions[index]);
	}
	/// <summary>
	/// Each string is a 16-bit character count followed by that many 2-byte UTF-16 units. Reading
	/// stops on a count of zero or less, at the end of the block, or at the end of the stream.
	/// </summary>
	private void ReadStrings(int offset, int size)
	{
		int length;
		string text;
		if (size <= 0)
		{
			return;
		}
		Reader.BaseStream.Position = offset;
		length = Reader.ReadInt16();
		while (length > 0)
		{
			text = System.Text.Encoding.Unicode.GetString(Reader.ReadBytes(length * 2));
			AddString(text);
			length = (Reader.BaseStream.Position < offset + size && Reader.BaseStream.Position < Reader.BaseStream.Length) ? Reader.ReadInt16() : 0;
		}
	}
	/// <summary>
	/// Uses the same length-prefixed UTF-16 form that ReadStrings reads; with no strings, the
	/// authors offset and size are not set.
	/// </summary>
	private void WriteStrings()
	{
		if (m_strings.Count > 0)
		{
			Fib.SetAuthorsOffset((int)Writer.BaseStream.Position);
			for (int index = 0, count = m_strings.Count; index < count; index++)
			{
				string text = m_strings[index];
				short length = (short)text.Length;
				Writer.Write(length);
				Writer.Write(System.Text.Encoding.Unicode.GetBytes(text));
			}
			Fib.SetAuthorsSize((int)(Writer.BaseStream.Position - Fib.GetAuthorsOffset()));
		}
	}
	protected override void Initialize()
	{
		base.Initialize();
		m_strings = new List<string>();
	}
	protected override void ReadPositionTable()
	{
		int size = Fib.GetAnnotationTextTableSize();
		if (size <= 0)
		{
			return;
		}
		Reader.BaseStream.Position = Fib.GetAnnotationTextTableOffset();
		// Each position takes 4 bytes, so a size of 40 gives 10 positions.
		int count = size / 4;
		ReadPositions(count);
	}
	protected override void WriteHeader()
	{
		int size = Fib.GetAnnotationReferencesSize();
		if (size <= 0)
		{
			return;
		}
		Reader.BaseStream.Position = Fib.GetAnnotationReferencesOffset();
		ReadEntries(size, 30);
		base.FinishEntries();
	}
	/// <summary>
	/// Once the stream is exhausted, returns without adding an item, so a short block yields fewer
	/// items.
	/// </summary>
	protected override void ReadEntry(System.IO.BinaryReader reader, int index, int count)
	{
		if (reader.BaseStream.Position >= reader.BaseStream.Length)
		{
			return;
		}
		base.ReadEntry(reader, index, count);
		Items.Add(new AnnotationItem(reader));
	}
	/// <summary>
	/// Positions are written first and then one record per item; the recorded size covers both.
	/// </summary>
	protected override void WriteEntries()
	{
		Fib.SetAnnotationReferencesOffset((int)Writer.BaseStream.Position);
		WritePositions(CharacterPositions);
		foreach (AnnotationItem item in Items)
		{
			item.Write(Writer);
		}
		Fib.SetAnnotationReferencesSize((int)(Writer.BaseStream.Position - Fib.GetAnnotationReferencesOffset()));
	}
	/// <summary>
	/// With an empty position list nothing is written, and the text table offset and size keep
	/// their earlier values.
	/// </summary>
	protected override void WriteFooter()
	{
		if (PositionList.Count == 0)
		{
			return;
		}
		Fib.SetAnnotationTextTableOffset((int)Writer.BaseStream.Position);
		WritePositionList();
		Fib.SetAnnotationTextTableSize((int)(Writer.BaseStream.Position - Fib.GetAnnotationTextTableOffset()));
	}
}
