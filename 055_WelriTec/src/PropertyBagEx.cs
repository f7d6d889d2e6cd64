/*
 * Holds a record made of fragments with stream offsets, a deduplicated string pool, and an index
 * of start/end spans keyed by an int from each fragment. Read runs the base read, then loads the
 * string pool and span index from offsets in the StreamHeader; Write does the reverse and stores
 * the new offsets and sizes back into that header. MapFragment adds a fragment, its offset and,
 * when the fragment carries a span key, its span. The leading and trailing size methods then
 * measure a fragment's offset against the span found through that key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

[CLSCompliant(false)]
internal class PropertyBagEx : RecordBase
{
	private List<string> bstrKeyValuePairs;

	private SpanIndex pids;

	private Fragment prot;

	private int _selectedIdxNo = -1;

	internal PropertyBagEx(Stream stream, StreamHeader header) : base(stream, header)
	{
	}

	internal PropertyBagEx()
	{
		pids = new SpanIndex();
	}

	internal override void Read(Stream A_0, StreamHeader A_1)
	{
		base.Read(A_0, A_1);
		Load(A_1.GetStringsOffset(), A_1.GetStringsSize());
		pids = new SpanIndex(reader, A_1);
	}

	internal override void Write(Stream A_0, StreamHeader A_1)
	{
		base.Write(A_0, A_1);
		saveProperties();
		pids.Write(writer, A_1);
	}

	internal void MapFragment(Fragment A_0, int A_1, int A_2, int A_3)
	{
		AddFragment(A_0, A_1);
		int key = A_0.GetSpanKey();
		if (key != -1)
		{
			pids.Add(key, new Span(A_2, A_3));
		}
	}

	internal void AddFragment(Fragment A_0, int A_1)
	{
		fragments.Add(A_0);
		AddOffset(A_1);
	}

	internal int InternString(string A_0)
	{
		// Lookup is a linear search, so a repeated string reuses its first index and the pool
		// never holds duplicates.
		int num = bstrKeyValuePairs.IndexOf(A_0);
		if (num == -1)
		{
			num = bstrKeyValuePairs.Count;
			bstrKeyValuePairs.Add(A_0);
		}
		return num;
	}

	internal Fragment GetFragment(int A_0)
	{
		// The last selected fragment is cached; an index at or beyond the fragment count returns
		// that cached fragment, or null before any selection.
		if (A_0 != _selectedIdxNo && A_0 < fragments.Count)
		{
			prot = fragments[A_0];
			_selectedIdxNo = A_0;
		}
		return prot;
	}

	internal string GetString(int A_0)
	{
		Fragment entry = GetFragment(A_0);
		if (entry == null)
		{
			return "";
		}
		if (entry.GetStringIndex() >= bstrKeyValuePairs.Count)
		{
			return "";
		}
		return bstrKeyValuePairs[(int)entry.GetStringIndex()].ToString();
	}

	internal int GetTrailingSize(int A_0)
	{
		Fragment entry = GetFragment(A_0);
		if (entry.GetSpanKey() == -1)
		{
			return 0;
		}
		Span span = pids.GetSpan(entry.GetSpanKey());
		if (span == null)
		{
			return 0;
		}
		// Distance from the span start to this fragment's offset: a span 10..50 with offset 25
		// gives 15.
		return offsets[A_0] - span.GetStart();
	}

	internal int GetLeadingSize(int A_0)
	{
		Fragment entry = GetFragment(A_0);
		if (entry.GetSpanKey() == -1)
		{
			return 0;
		}
		Span span = pids.GetSpan(entry.GetSpanKey());
		if (span == null)
		{
			return 0;
		}
		// Distance from this fragment's offset to the span end: for span 10..50 and offset 25 this
		// is 25.
		return span.GetEnd() - offsets[A_0];
	}

	internal int GetOffset(int A_0)
	{
		return offsets[A_0];
	}

	private void Load(int A_0, int A_1)
	{
		if (A_1 <= 0)
		{
			return;
		}
		reader.BaseStream.Position = A_0;
		// Each string is an int16 character count followed by that many UTF-16 code units, so "ab"
		// takes 2 + 4 bytes; a zero count or reaching offset + size ends the loop.
		int num = reader.ReadInt16();
		while (num != 0)
		{
			string text = Encoding.Unicode.GetString(reader.ReadBytes(num * 2));
			InternString(text);
			if (reader.BaseStream.Position != A_0 + A_1)
			{
				num = reader.ReadInt16();
			}
			else
			{
				num = 0;
			}
		}
	}

	private void saveProperties()
	{
		if (bstrKeyValuePairs.Count <= 0)
		{
			return;
		}
		header.SetStringsOffset((int)writer.BaseStream.Position);
		string text = null;
		int start = 0;
		int end = bstrKeyValuePairs.Count;
		// Strings are written in pool order, so indices handed out by InternString stay valid
		// after a reload.
		while (start < end)
		{
			text = bstrKeyValuePairs[start];
			short value = (short)text.Length;
			writer.Write(value);
			writer.Write(Encoding.Unicode.GetBytes(text));
			start++;
		}
		header.SetStringsSize((int)(writer.BaseStream.Position - header.GetStringsOffset()));
	}

	protected override void Initialize()
	{
		base.Initialize();
		bstrKeyValuePairs = new List<string>();
	}

	protected override void LoadFragments()
	{
		int size = header.GetTableSize();
		if (size > 0)
		{
			reader.BaseStream.Position = header.GetTableOffset();
			// Table entries are 4 bytes each.
			int count = size / 4;
			ReadTable(count);
		}
	}

	protected override void LoadStrings()
	{
		int size = header.GetFragmentsSize();
		if (size > 0)
		{
			reader.BaseStream.Position = header.GetFragmentsOffset();
			ReadFragments(size, 30);
			base.LoadStrings();
		}
	}

	protected override void ReadFragment(BinaryReader A_0, int A_1, int A_2)
	{
		if (A_0.BaseStream.Position >= A_0.BaseStream.Length)
		{
			return;
		}
		base.ReadFragment(A_0, A_1, A_2);
		// A Fragment is parsed from the reader's current position after the base read.
		fragments.Add(new Fragment(A_0));
	}

	protected override void WriteFragments()
	{
		header.SetFragmentsOffset((int)writer.BaseStream.Position);
		// Positions are written before the fragments, and the recorded size covers both.
		WritePositions(positions);
		Fragment fragment = null;
		int start = 0;
		int end = fragments.Count;
		while (start < end)
		{
			fragment = fragments[start];
			fragment.Write(writer);
			start++;
		}
		header.SetFragmentsSize((int)(writer.BaseStream.Position - header.GetFragmentsOffset()));
	}

	protected override void WriteTable()
	{
		if (entries.Count > 0)
		{
			header.SetTableOffset((int)writer.BaseStream.Position);
			WriteTableEntries();
			header.SetTableSize((int)(writer.BaseStream.Position - header.GetTableOffset()));
		}
	}

	internal class Span
	{
		/// <summary>
		/// Both ends default to -1 until set.
		/// </summary>
		private int start = -1;

		private int end = -1;

		internal Span(int A_0, int A_1)
		{
			end = A_1;
			start = A_0;
		}

		internal int GetStart()
		{
			return start;
		}

		internal void SetStart(int A_0)
		{
			start = A_0;
		}

		internal int GetEnd()
		{
			return end;
		}

		internal void SetEnd(int A_0)
		{
			end = A_0;
		}
	}

	internal class SpanIndex
	{
		private BookmarkRangeWriter ranges;

		private int count;

		/// <summary>
		/// Parallel to the entries in ranges: the key at index i belongs to range i, so Add must
		/// append to both together.
		/// </summary>
		private List<int> keys = new List<int>();

		internal SpanIndex(BinaryReader A_0, StreamHeader A_1)
		{
			Read(A_0, A_1);
		}

		internal SpanIndex()
		{
			ranges = new BookmarkRangeWriter();
		}

		internal Span GetSpan(int A_0)
		{
			if (keys.Contains(A_0))
			{
				int index = keys.IndexOf(A_0);
				// Returns a fresh Span built from the stored values, so editing it leaves the
				// index unchanged.
				return new Span(ranges.GetStart(index), ranges.GetEnd(index));
			}
			return null;
		}

		internal void Read(BinaryReader A_0, StreamHeader A_1)
		{
			ReadKeys(A_0, A_1.GetKeysOffset(), A_1.GetKeysSize());
			if (count > 0)
			{
				ranges = new BookmarkRangeWriter(A_0.BaseStream, count, A_1.GetStartsOffset(), A_1.GetStartsSize(), A_1.GetEndsOffset(), A_1.GetEndsSize());
			}
		}

		internal void Add(int A_0, Span A_1)
		{
			keys.Add(A_0);
			ranges.Add(A_1.GetStart());
			// The end is set on the entry just appended, matching the key added first.
			ranges.SetEnd(ranges.GetCount() - 1, A_1.GetEnd());
		}

		internal void Write(BinaryWriter A_0, StreamHeader A_1)
		{
			if (ranges.GetCount() == 0)
			{
				return;
			}
			int length = ranges.GetCount();
			int[] starts = new int[length];
			int[] spanKeys = new int[length];
			for (int i = 0; i < ranges.GetCount(); i++)
			{
				starts[i] = ranges.GetStart(i);
				spanKeys[i] = keys[i];
			}
			// Sorts the starts ascending and reorders the keys with them, so keys and starts are
			// written by start position.
			Array.Sort(starts, spanKeys, new IntAscendingComparer());
			A_1.SetKeysOffset((int)A_0.BaseStream.Position);
			WriteKeys(A_0, spanKeys);
			A_1.SetKeysSize((int)(A_0.BaseStream.Position - A_1.GetKeysOffset()));
			// This value follows the last start and the last end as a closing entry.
			int last = A_1.GetCharacterCount() + 2;
			A_1.SetStartsOffset((int)A_0.BaseStream.Position);
			WriteStarts(A_0, starts, spanKeys, last);
			A_1.SetStartsSize((int)(A_0.BaseStream.Position - A_1.GetStartsOffset()));
			A_1.SetEndsOffset((int)A_0.BaseStream.Position);
			WriteEnds(A_0, last);
			A_1.SetEndsSize((int)(A_0.BaseStream.Position - A_1.GetEndsOffset()));
		}

		private void ReadKeys(BinaryReader A_0, int A_1, int A_2)
		{
			if (A_2 <= 0)
			{
				return;
			}
			// Skips the leading int16, then reads the count; each entry is 12 bytes with the key
			// in its middle int32, matching the layout WriteKeys produces.
			A_0.BaseStream.Position = A_1 + 2;
			count = A_0.ReadInt16();
			A_0.ReadInt16();
			for (int i = 0; i < count; i++)
			{
				A_0.ReadInt32();
				keys.Add(A_0.ReadInt32());
				A_0.ReadInt32();
			}
		}

		private void WriteKeys(BinaryWriter A_0, int[] A_1)
		{
			A_0.Write((short)(-1));
			A_0.Write((short)ranges.GetCount());
			A_0.Write((short)10);
			for (int i = 0; i < A_1.Length; i++)
			{
				A_0.Write(16777216);
				A_0.Write(A_1[i]);
				A_0.Write(-1);
			}
		}

		private void WriteStarts(BinaryWriter A_0, int[] A_1, int[] A_2, int A_3)
		{
			int[] indexes = new int[A_1.Length];
			for (int i = 0; i < A_1.Length; i++)
			{
				// For each sorted entry, records its key's insertion index (the first match if a
				// key repeats) so readers can link sorted starts to ends, which WriteEnds leaves
				// in insertion order.
				indexes[i] = keys.IndexOf(A_2[i]);
				A_0.Write(A_1[i]);
			}
			A_0.Write(A_3);
			for (int i = 0; i < A_1.Length; i++)
			{
				A_0.Write(indexes[i]);
			}
		}

		private void WriteEnds(BinaryWriter A_0, int A_1)
		{
			for (int i = 0; i < ranges.GetCount(); i++)
			{
				A_0.Write(ranges.GetEnd(i));
			}
			A_0.Write(A_1);
		}

		internal class IntAscendingComparer : IComparer
		{
			public int Compare(object A_0, object A_1)
			{
				// Unboxes both arguments as int; any other type throws InvalidCastException.
				int num = (int)A_0;
				int num2 = (int)A_1;
				if (num > num2)
				{
					return 1;
				}
				if (num == num2)
				{
					return 0;
				}
				return -1;
			}
		}
	}
}
