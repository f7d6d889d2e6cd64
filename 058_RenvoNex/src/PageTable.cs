/*
 * Keeps two arrays of parsed records over the character buffer inherited from TextNodeReader:
 * entries, each a key and value node range with packed flag bytes, and tags, each a key and value
 * range tied to an owner. Enumerator structs walk or search a window of each array and, on landing
 * on a record, reset the table's shared cursors to that record's ranges. Accessor structs then
 * read, write, match or clear the key or value of whichever record the table's current index
 * points at. Every struct holds only a reference to the table, so all position state lives in the
 * table's fields and is shared by every copy. MatchesAt separately compares buffer text
 * case-insensitively after decoding backslash escapes.
 */
using System;
using System.Reflection;

internal class PageTable : TextNodeReader
{
	/// <summary>
	/// Index into Entries that the accessors act on; -1 after Reset2, BaseIndex - 1 after the
	/// enumerator's Reset, and EntryCount once MoveNext has run past the end.
	/// </summary>
	internal int CurrentIndex;

	internal int CurrentTagIndex;

	internal PageTable.StateMask StateBits;

	internal PageTable.EntryMask FlagBits;

	/// <summary>
	/// First index of the entry window; enumerators scan from BaseIndex up to but not including
	/// EntryCount, so EntryCount is an end index, not a length: with BaseIndex 2 and EntryCount 5,
	/// Count gives 3.
	/// </summary>
	internal int BaseIndex;

	internal PageTable.EntryRecord[] Entries;

	/// <summary>
	/// Key read position shared by every enumerator and accessor copy; each move to a new entry
	/// resets it to that entry's KeyRange.
	/// </summary>
	internal TextNodeReader.ReadPosition EntryCursor;

	internal int EntryCount;

	internal TextNodeReader.ReadPosition ValueCursor;

	internal TextNodeReader.ReadPosition TagValueCursor;

	/// <summary>
	/// TagBaseIndex and TagCount bound the tag window the same way BaseIndex and EntryCount bound
	/// the entry window.
	/// </summary>
	internal int TagBaseIndex;

	internal PageTable.TagRecord[] Tags;

	internal TextNodeReader.ReadPosition TagCursor;

	internal int TagCount;

	/// <summary>
	/// Decodes one backslash escape starting at chars[position]. It returns false and changes
	/// nothing when current is not a backslash. Otherwise it steps past the backslash; characters
	/// for which HasSurrogateFlag holds are read as hex digits, and anything else is taken
	/// literally. On true, current holds the decoded character and position points past the escape;
	/// end caps how far the hex digits may run.
	/// </summary>
	internal static bool TryReadEscape(char[] chars, int end, ref char current, ref int position)
	{
		if (current != '\\')
		{
			return false;
		}
		current = chars[++position];
		WindowStyle flags = CharClassifier.GetCharFlags(current);
		// At most six hex digits are read, fewer if end comes first.
		int limit = position + 6;
		if (limit >= end)
		{
			limit = end;
		}
		if (!CharClassifier.HasSurrogateFlag(flags))
		{
			// A control character or DEL after the backslash is not an escape; false is returned
			// with position already one past the backslash.
			if (current < ' ' || current == '\u007f')
			{
				return false;
			}
			// Literal escape: current already equals chars[position], so this keeps it and moves
			// position past it, e.g. "\;" yields ';' with position two places on.
			current = chars[position++];
			return true;
		}
		// Builds the value four bits per digit: for "\41 " the loop reads 4 then 1, giving 0x41.
		int value = 0;
		do
		{
			value <<= 4;
			value |= CharClassifier.HexDigitValue(current);
			current = chars[++position];
			flags = CharClassifier.GetCharFlags(current);
		}
		while (position < limit && CharClassifier.HasSurrogateFlag(flags));
		// One whitespace character ending the hex run belongs to the escape and is consumed, so
		// "\41 b" decodes to 'A' with position on 'b'.
		if (current == ' ' || current == '\t' || current == '\r' || current == '\n' || current == '\f')
		{
			position++;
		}
		// The cast keeps only the low 16 bits, so a six-digit value above FFFF wraps around.
		current = (char)value;
		return true;
	}

	/// <summary>
	/// Returns true when the buffer from position onward spells text from index start to its end.
	/// Each buffer character, escape-decoded through TryReadEscape, goes through ToAsciiLower and
	/// must equal the next text character exactly, so text has to be lower-case to match. An empty
	/// remainder of text matches without reading the buffer.
	/// </summary>
	internal override bool MatchesAt(int position, string text, int start)
	{
		int index = start;
		while (index < text.Length)
		{
			char current = this.Chars[position];
			// When no escape was decoded, the plain character is consumed by stepping one place.
			if (!TryReadEscape(this.Chars, this.Chars.Length - 1, ref current, ref position))
			{
				position++;
			}
			if (CharClassifier.ToAsciiLower(current) != text[index++])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// With both counts at zero and indices at -1, a following MoveNext moves to 0, finds it equal
	/// to the zero count and returns false.
	/// </summary>
	internal void Reset2()
	{
		this.StateBits = PageTable.StateMask.Clear;
		this.FlagBits = PageTable.EntryMask.Empty;
		this.BaseIndex = this.EntryCount = 0;
		this.CurrentIndex = -1;
		this.TagBaseIndex = this.TagCount = 0;
		this.CurrentTagIndex = -1;
	}

	internal bool IsComplete()
	{
		// True only when bits 0 and 1 of StateBits are both set: 3 or 7 qualifies, 2 does not.
		return (byte)((byte)this.StateBits & 3) == 3;
	}

	internal bool IsPacked()
	{
		// Tests bits 1 and 2 together: 6 or 7 qualifies, 3 does not, so a StateBits of 7 is both
		// complete and packed.
		return (byte)((byte)this.StateBits & 6) == 6;
	}

	internal PageTable.StateMask GetStateBits()
	{
		return this.StateBits;
	}

	internal PageTable.EntryMask GetFlagBits()
	{
		return this.FlagBits;
	}

	internal PageTable.EntryEnumerator GetEntryEnumerator()
	{
		return new PageTable.EntryEnumerator(this);
	}

	internal PageTable.TagEnumerator GetTagEnumerator()
	{
		return new PageTable.TagEnumerator(this);
	}

	internal byte CurrentByte()
	{
		// Narrows ActiveContext to a byte, keeping only its low eight bits.
		return (byte)this.ActiveContext;
	}

	/// <summary>
	/// Low2 and Bits12 equal the masks IsComplete and IsPacked test.
	/// </summary>
	internal enum StateMask : byte
	{
		Low2 = 3,
		Low3 = 7,
		Bit1 = 2,
		Bits12 = 6,
		Clear = 0
	}

	/// <summary>
	/// Combined members are unions of single bits, e.g. Wide 24 is 16|8 and Packed 176 is 128|48.
	/// </summary>
	internal enum EntryMask : byte
	{
		Wide = 24,
		Half = 16,
		Empty = 0,
		Double = 48,
		Packed = 176,
		High = 128,
		UpperBits = 56
	}

	/// <summary>
	/// One parsed entry. FlagBitsValue packs three fields into one byte: the low three bits are the
	/// flag kind, bit 6 the mark and bit 7 the high bit, so each setter below changes one bit and
	/// leaves the rest intact.
	/// </summary>
	internal struct EntryRecord
	{
		internal bool IsLeaf()
		{
			// GetFlagKind masks off the mark and high bits first, so a marked, high entry whose
			// low bits are 7 is still a leaf.
			return this.GetFlagKind() == PageTable.FlagKind.Seven;
		}

		internal bool HasValue()
		{
			return (byte)((byte)this.FlagBitsValue & 3) == 3;
		}

		internal bool HasChildren()
		{
			return (byte)((byte)this.FlagBitsValue & 6) == 6;
		}

		/// <summary>
		/// IsSticky and IsWide test KindBits, not FlagBitsValue.
		/// </summary>
		internal bool IsSticky()
		{
			return (byte)((byte)this.KindBits & 6) == 6;
		}

		internal bool IsWide()
		{
			return (byte)((byte)this.KindBits & 24) == 24;
		}

		internal PageTable.FlagKind GetFlagKind()
		{
			return (PageTable.FlagKind)(byte)((byte)this.FlagBitsValue & 7);
		}

		internal PageTable.EntryKind Kind()
		{
			return this.KindBits;
		}

		internal void SetKind(PageTable.EntryKind kind)
		{
			this.KindBits = kind;
		}

		internal bool IsMarked()
		{
			return (byte)((byte)this.FlagBitsValue & 64) == 64;
		}

		internal void SetMarked(bool marked)
		{
			byte flags;
			if (marked)
			{
				flags = (byte)((byte)this.FlagBitsValue | 64);
			}
			else
			{
				// 191 is 255 without 64, so only the mark bit drops.
				flags = (byte)((byte)this.FlagBitsValue & 191);
			}
			this.FlagBitsValue = (PageTable.FlagKind)flags;
		}

		internal bool IsHighBit()
		{
			return (byte)((byte)this.FlagBitsValue & 128) == 128;
		}

		internal void SetHighBit(bool high)
		{
			byte flags;
			if (high)
			{
				flags = (byte)((byte)this.FlagBitsValue | 128);
			}
			else
			{
				// 127 clears only bit 7.
				flags = (byte)((byte)this.FlagBitsValue & 127);
			}
			this.FlagBitsValue = (PageTable.FlagKind)flags;
		}

		/// <summary>
		/// KeyHash is the field EntryEnumerator.FindKey compares.
		/// </summary>
		internal ushort KeyHash;

		internal byte LengthByte;

		internal PageTable.FlagKind FlagBitsValue;

		internal PageTable.EntryKind KindBits;

		internal TextNodeReader.NodeRange KeyRange;

		internal TextNodeReader.NodeRange ValueRange;
	}

	/// <summary>
	/// Several members are unions of others, e.g. Extended 31 is 16|8|7 and Max 63 is 56|7.
	/// </summary>
	internal enum EntryKind : byte
	{
		Short = 3,
		Wide = 24,
		Masked = 7,
		Extended = 31,
		Max = 63,
		Upper = 56,
		Two = 2,
		Nibble = 16,
		None = 0,
		Six = 6,
		Thirty = 30,
		SixtyTwo = 62,
		Forty8 = 48
	}

	/// <summary>
	/// Holds only the table, so every copy, including the one GetEnumerator returns for foreach,
	/// advances the same CurrentIndex.
	/// </summary>
	[DefaultMember("Item")]
	internal struct EntryEnumerator
	{
		internal EntryEnumerator(PageTable table)
		{
			this.table = table;
		}

		internal int Count()
		{
			return this.table.EntryCount - this.table.BaseIndex;
		}

		/// <summary>
		/// Counts entries in the window whose high bit is clear; entries with IsHighBit set are not
		/// counted.
		/// </summary>
		internal int CountHighBit()
		{
			int num = 0;
			int i = this.table.BaseIndex;
			while (i < this.table.EntryCount)
			{
				if (!this.table.Entries[i].IsHighBit())
				{
					num++;
				}
				i++;
			}
			return num;
		}

		internal ItemView Cursor()
		{
			return new ItemView(this.table);
		}

		internal int Index()
		{
			return this.table.CurrentIndex;
		}

		/// <summary>
		/// No bounds check: index must be a valid Entries slot.
		/// </summary>
		internal ItemView SeekTo(int index)
		{
			this.table.CurrentIndex = index;
			this.table.EntryCursor.ResetToRange(this.table.Entries[index].KeyRange);
			this.table.ValueCursor.ResetToRange(this.table.Entries[index].ValueRange);
			return new ItemView(this.table);
		}

		/// <summary>
		/// Advances CurrentIndex and loads the new entry's ranges into both cursors. Reaching
		/// EntryCount returns false and parks the index there; later calls return false without
		/// moving it. With BaseIndex 0 and EntryCount 2 after Reset: index 0 true, 1 true, 2 false,
		/// then false again.
		/// </summary>
		internal bool MoveNext()
		{
			int entryCount = this.table.EntryCount;
			if (this.table.CurrentIndex == entryCount)
			{
				return false;
			}
			this.table.CurrentIndex++;
			if (this.table.CurrentIndex == entryCount)
			{
				return false;
			}
			this.table.EntryCursor.ResetToRange(this.table.Entries[this.table.CurrentIndex].KeyRange);
			this.table.ValueCursor.ResetToRange(this.table.Entries[this.table.CurrentIndex].ValueRange);
			return true;
		}

		internal void Reset()
		{
			this.table.CurrentIndex = this.table.BaseIndex - 1;
		}

		internal PageTable.EntryEnumerator GetEnumerator()
		{
			return this;
		}

		/// <summary>
		/// Linear scan of the window; the first entry with an equal hash wins, and on a miss
		/// CurrentIndex and the cursors stay as they were.
		/// </summary>
		internal bool FindKey(ushort keyHash)
		{
			for (int i = this.table.BaseIndex; i < this.table.EntryCount; i++)
			{
				if (this.table.Entries[i].KeyHash == keyHash)
				{
					this.table.CurrentIndex = i;
					this.table.EntryCursor.ResetToRange(this.table.Entries[i].KeyRange);
					this.table.ValueCursor.ResetToRange(this.table.Entries[i].ValueRange);
					return true;
				}
			}
			return false;
		}

		private PageTable table;
	}

	/// <summary>
	/// Works on Entries[CurrentIndex], which must be a valid slot; using it while the index is
	/// still -1 throws IndexOutOfRangeException.
	/// </summary>
	internal struct KeyAccessor
	{
		internal KeyAccessor(PageTable table)
		{
			this.table = table;
		}

		internal int KeyLength()
		{
			return this.table.MeasureText(ref this.table.Entries[this.table.CurrentIndex].KeyRange);
		}

		internal int ReadKey(char[] buffer, int offset, int count)
		{
			// EntryCursor is passed by ref, so the read position is kept in the table between
			// calls; SkipKey resets it through ResetToRange.
			return this.table.ReadCharSpan(ref this.table.Entries[this.table.CurrentIndex].KeyRange, ref this.table.EntryCursor, buffer, offset, count);
		}

		internal void SkipKey()
		{
			this.table.EntryCursor.ResetToRange(this.table.Entries[this.table.CurrentIndex].KeyRange);
		}

		internal void WriteKeyTo(CharSink sink)
		{
			this.table.WriteTo(ref this.table.Entries[this.table.CurrentIndex].KeyRange, sink);
		}

		internal string GetKeyString(int maxLength)
		{
			return this.table.ReadString(ref this.table.Entries[this.table.CurrentIndex].KeyRange, maxLength);
		}

		internal void RemoveKey()
		{
			// After clearing, the cursor is reset to the cleared range rather than left at its old
			// position.
			this.table.Entries[this.table.CurrentIndex].KeyRange.Clear();
			this.SkipKey();
		}

		private PageTable table;
	}

	/// <summary>
	/// Seven and Full share the value 7; FlagBitsValue may also hold combinations no member names,
	/// such as 71 (64|7).
	/// </summary>
	internal enum FlagKind : byte
	{
		Two = 3,
		Seven = 7,
		Bit1 = 2,
		High = 128,
		Pair = 6,
		Full = 7,
		Empty = 0,
		Marked = 64
	}

	/// <summary>
	/// Value-side counterpart of KeyAccessor, acting on ValueRange and ValueCursor of the current
	/// entry.
	/// </summary>
	internal struct ValueAccessor
	{
		internal ValueAccessor(PageTable table)
		{
			this.table = table;
		}

		internal int ValueLength()
		{
			return this.table.MeasureText(ref this.table.Entries[this.table.CurrentIndex].ValueRange);
		}

		internal int ReadValue(char[] buffer, int offset, int count)
		{
			return this.table.ReadCharSpan(ref this.table.Entries[this.table.CurrentIndex].ValueRange, ref this.table.ValueCursor, buffer, offset, count);
		}

		internal bool IsValueNull()
		{
			return this.table.IsSingleTextNode(ref this.table.Entries[this.table.CurrentIndex].ValueRange);
		}

		internal void SkipValue()
		{
			this.table.ValueCursor.ResetToRange(this.table.Entries[this.table.CurrentIndex].ValueRange);
		}

		internal CharSegment ValueReader()
		{
			// The segment starts at ValueRange.Offset and takes its length from the first node,
			// NodeArray[ValueRange.Start], so it spans only that node.
			return new CharSegment(this.table.Chars, this.table.Entries[this.table.CurrentIndex].ValueRange.Offset, this.table.NodeArray[this.table.Entries[this.table.CurrentIndex].ValueRange.Start].Length);
		}

		internal void WriteValue(CharSink sink)
		{
			this.table.WriteTo(ref this.table.Entries[this.table.CurrentIndex].ValueRange, sink);
		}

		internal string GetValueString(int maxLength)
		{
			return this.table.ReadString(ref this.table.Entries[this.table.CurrentIndex].ValueRange, maxLength);
		}

		internal bool TryMatchValue(string text)
		{
			return this.table.MatchKeyword(ref this.table.Entries[this.table.CurrentIndex].ValueRange, text);
		}

		internal bool ValueEquals(string text)
		{
			return this.table.MatchWord(ref this.table.Entries[this.table.CurrentIndex].ValueRange, text);
		}

		internal void EraseValue()
		{
			// EraseValue moves the range with SeekNextText, while DeleteValue clears it; both then
			// reset ValueCursor to the changed range.
			this.table.SeekNextText(ref this.table.Entries[this.table.CurrentIndex].ValueRange);
			this.SkipValue();
		}

		internal void DeleteValue()
		{
			this.table.Entries[this.table.CurrentIndex].ValueRange.Clear();
			this.SkipValue();
		}

		private PageTable table;
	}

	/// <summary>
	/// Same pattern as ValueAccessor, on Tags[CurrentTagIndex].TagValueRange with TagValueCursor.
	/// </summary>
	internal struct TagAccessor
	{
		internal TagAccessor(PageTable table)
		{
			this.table = table;
		}

		internal int TagLength()
		{
			return this.table.MeasureText(ref this.table.Tags[this.table.CurrentTagIndex].TagValueRange);
		}

		internal int ReadTag(char[] buffer, int offset, int count)
		{
			return this.table.ReadCharSpan(ref this.table.Tags[this.table.CurrentTagIndex].TagValueRange, ref this.table.TagValueCursor, buffer, offset, count);
		}

		internal void SkipTag()
		{
			this.table.TagValueCursor.ResetToRange(this.table.Tags[this.table.CurrentTagIndex].TagValueRange);
		}

		internal void WriteTag(CharSink sink)
		{
			this.table.WriteTo(ref this.table.Tags[this.table.CurrentTagIndex].TagValueRange, sink);
		}

		internal string GetTagString(int maxLength)
		{
			return this.table.ReadString(ref this.table.Tags[this.table.CurrentTagIndex].TagValueRange, maxLength);
		}

		internal bool TryMatchTag(string text)
		{
			return this.table.MatchKeyword(ref this.table.Tags[this.table.CurrentTagIndex].TagValueRange, text);
		}

		internal bool TagEquals(string text)
		{
			return this.table.MatchWord(ref this.table.Tags[this.table.CurrentTagIndex].TagValueRange, text);
		}

		internal void RemoveTag()
		{
			this.table.SeekNextText(ref this.table.Tags[this.table.CurrentTagIndex].TagValueRange);
			this.SkipTag();
		}

		internal void ClearTag()
		{
			this.table.Tags[this.table.CurrentTagIndex].TagValueRange.Clear();
			this.SkipTag();
		}

		private PageTable table;
	}

	/// <summary>
	/// FindTag matches on Owner, and CountLinked counts records whose IsLinkedFlag is false.
	/// </summary>
	internal struct TagRecord
	{
		internal bool IsLinked()
		{
			return this.IsLinkedFlag;
		}

		internal void SetLinked(bool linked)
		{
			this.IsLinkedFlag = linked;
		}

		internal ContentType2 Owner;

		internal bool IsLinkedFlag;

		internal TextNodeReader.NodeRange TagKeyRange;

		internal TextNodeReader.NodeRange TagValueRange;

		internal byte TagFlags;

		internal SortOrder2 TagData;
	}

	/// <summary>
	/// Mirrors EntryEnumerator over Tags from TagBaseIndex up to TagCount, moving CurrentTagIndex
	/// and loading TagCursor and TagValueCursor.
	/// </summary>
	[DefaultMember("Item")]
	internal struct TagEnumerator
	{
		internal TagEnumerator(PageTable table)
		{
			this.table = table;
		}

		internal int Count()
		{
			return this.table.TagCount - this.table.TagBaseIndex;
		}

		internal int CountLinked()
		{
			int num = 0;
			int i = this.table.TagBaseIndex;
			while (i < this.table.TagCount)
			{
				if (!this.table.Tags[i].IsLinked())
				{
					num++;
				}
				i++;
			}
			return num;
		}

		internal ItemCursor GetCursor()
		{
			return new ItemCursor(this.table);
		}

		internal int Index()
		{
			return this.table.CurrentTagIndex;
		}

		internal ItemCursor SeekTo(int index)
		{
			this.table.CurrentTagIndex = index;
			this.table.TagCursor.ResetToRange(this.table.Tags[index].TagKeyRange);
			this.table.TagValueCursor.ResetToRange(this.table.Tags[index].TagValueRange);
			return new ItemCursor(this.table);
		}

		/// <summary>
		/// Same end handling as the entry MoveNext: the index stops at TagCount and further calls
		/// return false.
		/// </summary>
		internal bool MoveNext()
		{
			int tagCount = this.table.TagCount;
			if (this.table.CurrentTagIndex == tagCount)
			{
				return false;
			}
			this.table.CurrentTagIndex++;
			if (this.table.CurrentTagIndex == tagCount)
			{
				return false;
			}
			this.table.TagCursor.ResetToRange(this.table.Tags[this.table.CurrentTagIndex].TagKeyRange);
			this.table.TagValueCursor.ResetToRange(this.table.Tags[this.table.CurrentTagIndex].TagValueRange);
			return true;
		}

		internal void Reset()
		{
			this.table.CurrentTagIndex = this.table.TagBaseIndex - 1;
		}

		internal PageTable.TagEnumerator GetEnumerator()
		{
			return this;
		}

		/// <summary>
		/// Owner is compared with ==; the first matching tag wins, and on a miss CurrentTagIndex
		/// and both cursors stay as they were.
		/// </summary>
		internal bool FindTag(ContentType2 owner)
		{
			for (int i = this.table.TagBaseIndex; i < this.table.TagCount; i++)
			{
				if (this.table.Tags[i].Owner == owner)
				{
					this.table.CurrentTagIndex = i;
					this.table.TagCursor.ResetToRange(this.table.Tags[i].TagKeyRange);
					this.table.TagValueCursor.ResetToRange(this.table.Tags[i].TagValueRange);
					return true;
				}
			}
			return false;
		}

		private PageTable table;
	}

	/// <summary>
	/// Key side of the current tag, using TagKeyRange and TagCursor, the cursor the tag enumerator
	/// resets to each tag's key.
	/// </summary>
	internal struct TagKeyAccessor
	{
		internal TagKeyAccessor(PageTable table)
		{
			this.table = table;
		}

		internal int TagKeyLength()
		{
			return this.table.MeasureText(ref this.table.Tags[this.table.CurrentTagIndex].TagKeyRange);
		}

		internal int ReadTagKey(char[] buffer, int offset, int count)
		{
			return this.table.ReadCharSpan(ref this.table.Tags[this.table.CurrentTagIndex].TagKeyRange, ref this.table.TagCursor, buffer, offset, count);
		}

		internal void SkipTagKey()
		{
			this.table.TagCursor.ResetToRange(this.table.Tags[this.table.CurrentTagIndex].TagKeyRange);
		}

		internal void WriteTagKey(CharSink sink)
		{
			this.table.WriteTo(ref this.table.Tags[this.table.CurrentTagIndex].TagKeyRange, sink);
		}

		internal string GetTagKeyString(int maxLength)
		{
			return this.table.ReadString(ref this.table.Tags[this.table.CurrentTagIndex].TagKeyRange, maxLength);
		}

		/// <summary>
		/// Clears TagKeyRange, then resets TagCursor to the cleared range.
		/// </summary>
		internal void RemoveTagKey()
		{
			this.table.Tags[this.table.CurrentTagIndex].TagKeyRange.Clear();
			this.SkipTagKey();
		}

		private PageTable table;
	}
}
