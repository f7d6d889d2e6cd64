/*
 * Holds parsed items over a PieceTable's text in two arrays: Entries, which are key/value ranges
 * with packed flag bytes, and Records, which are name/value ranges. The nested collection structs
 * walk the window from FirstIndex (or FirstRecordIndex) up to the count. Each step sets the shared
 * current index and rewinds the Cursor fields to the start of that item's ranges. The accessor
 * structs then measure, read, write, compare or clear text of whichever item is current, through
 * base-class helpers. TryReadEscape decodes backslash escapes, and MatchAt uses it for case-folded
 * comparison. Reset2 empties both windows and puts the cursors before the first slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;

internal class StreamParser : PieceTable
	{
		/// <summary>
		/// Index into Entries that every accessor works on. It is -1 after Reset2 and equals
		/// EntryCount once MoveNext has run past the last entry.
		/// </summary>
		internal int CurrentIndex;
		internal int CurrentRecordIndex;
		internal ControlFlags ControlState;
		internal ModeFlags ModeState;
		/// <summary>
		/// Start of the live window in Entries. Counting, enumeration and FindKey all begin here,
		/// not at zero.
		/// </summary>
		internal int FirstIndex;
		internal Entry[] Entries;
		/// <summary>
		/// Read position inside the current entry's key. It is reset whenever the current entry
		/// changes, so successive ReadKey calls continue from where the last one stopped.
		/// </summary>
		internal Cursor KeyBuffer;
		internal int EntryCount;
		internal Cursor ValueBuffer;
		internal Cursor AltValueBuffer;
		internal int FirstRecordIndex;
		internal Record[] Records;
		internal Cursor RecordKeyBuffer;
		internal int RecordCount;
		internal struct Entry
		{
			internal ushort Key;
			internal byte Tag;
			internal KindFlags Kind;
			internal ValueFlags Extra;
			internal Range KeyText;
			internal Range ValueText;

			[SpecialName]
			internal bool IsTerminal()
			{
                // True only when all three low bits of Kind are set, i.e. the masked value is 7.
                return Kind2() == KindFlags.Full;
            }

			[SpecialName]
			internal bool HasTypeTag()
			{
				// Both bits 0 and 1 must be set, so a low three-bit value of 3 or 7 qualifies.
				return ((byte) (Kind & KindFlags.Low2)) == 3;
			}

			[SpecialName]
			internal bool IsSpecial()
			{
				// Bits 1 and 2 must both be set, so a low three-bit value of 6 or 7 qualifies.
				return ((byte) (Kind & KindFlags.Middle)) == 6;
			}

			[SpecialName]
			internal bool HasLongMark()
			{
				// Tests that bits 1 and 2 of Extra are both set.
				return ((byte) (Extra & ValueFlags.Pair)) == 6;
			}

			[SpecialName]
			internal bool HasWideMark()
			{
				// Tests that bits 3 and 4 of Extra are both set.
				return ((byte) (Extra & ValueFlags.MidMask)) == 24;
			}

			[SpecialName]
			internal KindFlags Kind2()
			{
				return (KindFlags) (byte) (Kind & KindFlags.Full);
			}

			[SpecialName]
			internal ValueFlags ExtraValue()
			{
				return Extra;
			}

			[SpecialName]
			internal void SetExtra(ValueFlags value)
			{
				Extra = value;
			}

			[SpecialName]
			internal bool IsMarked()
			{
				// Reads bit 6 of Kind, which is the bit SetTerminal writes. IsTerminal reads the
				// low three bits instead.
				return ((byte) (Kind & KindFlags.Bit6)) == 64;
			}

			[SpecialName]
			internal void SetTerminal(bool value)
			{
                // Only bit 6 changes; every other bit of Kind is kept.
                Kind = (value ? Kind | KindFlags.Bit6 : Kind & ~KindFlags.Bit6);
			}

			[SpecialName]
			internal bool HasHighBit()
			{
				return ((byte) (Kind & KindFlags.HighBit)) == 128;
			}

			[SpecialName]
			internal void SetHighBit(bool value)
			{
                // Entries with this bit set are left out of CountActive but still included in
                // Count.
                Kind = (value ? Kind | KindFlags.HighBit : Kind & ~KindFlags.HighBit);
			}
		}

		[DefaultMember("Item")]
		internal struct EntryCollection
		{
			private StreamParser parser;

			internal EntryCollection(StreamParser owner)
			{
				parser = owner;
			}

			[SpecialName]
			internal int Count()
			{
				// Counts every entry in the window, whatever its flags.
				return parser.EntryCount - parser.FirstIndex;
			}

			[SpecialName]
			internal int CountActive()
			{
				int num = 0;
				// Scans only the FirstIndex..EntryCount window.
				for (int num2 = parser.FirstIndex; num2 < parser.EntryCount; num2++)
				{
					if (!parser.Entries[num2].HasHighBit())
					{
						num++;
					}
				}
				return num;
			}

			[SpecialName]
			internal StyleRef GetEnumerator()
			{
				return new StyleRef(parser);
			}

			[SpecialName]
			internal int Index()
			{
				return parser.CurrentIndex;
			}

			[SpecialName]
			internal StyleRef MoveTo(int index)
			{
				// Moves to the given entry and rewinds both key and value cursors, so the
				// accessors then read that entry from its beginning.
				parser.CurrentIndex = index;
				parser.KeyBuffer.InitFrom(parser.Entries[index].KeyText);
				parser.ValueBuffer.InitFrom(parser.Entries[index].ValueText);
				return new StyleRef(parser);
			}

			internal bool MoveNext()
			{
				// Once at the end, further calls return false without advancing. Example:
				// FirstIndex 0 and EntryCount 2 after ResetPosition give CurrentIndex 0 (true),
				// then 1 (true), then 2 (false), then stays at 2.
				if (parser.CurrentIndex == parser.EntryCount)
				{
					return false;
				}
				parser.CurrentIndex++;
				// At the end position there is no entry, so the cursors are left untouched.
				if (parser.CurrentIndex != parser.EntryCount)
				{
					parser.KeyBuffer.InitFrom(parser.Entries[parser.CurrentIndex].KeyText);
					parser.ValueBuffer.InitFrom(parser.Entries[parser.CurrentIndex].ValueText);
				}
				return parser.CurrentIndex != parser.EntryCount;
			}

			internal void ResetPosition()
			{
				// Places the cursor one before the first entry, so the first MoveNext lands on
				// FirstIndex.
				parser.CurrentIndex = parser.FirstIndex - 1;
			}

			internal EntryCollection AsEnumerable()
			{
				return this;
			}

			/// <summary>
			/// Linear search that stops at the first entry with a matching key. If none matches,
			/// CurrentIndex and the cursors stay as they were.
			/// </summary>
			internal bool FindKey(ushort key)
			{
				for (int num = parser.FirstIndex; num < parser.EntryCount; num++)
				{
					if (parser.Entries[num].Key != key)
					{
						continue;
					}
					parser.CurrentIndex = num;
					parser.KeyBuffer.InitFrom(parser.Entries[num].KeyText);
					parser.ValueBuffer.InitFrom(parser.Entries[num].ValueText);
					return true;
				}
				return false;
			}
		}

		internal struct KeyAccessor
		{
			private StreamParser parser;

			internal KeyAccessor(StreamParser owner)
			{
				parser = owner;
			}

			[SpecialName]
			internal int KeyLength()
			{
				// Every KeyAccessor member reads Entries[CurrentIndex], so the index must point at
				// a real entry, not -1 or EntryCount.
				return parser.MeasureLength(ref parser.Entries[parser.CurrentIndex].KeyText);
			}

			internal int ReadKey(char[] buffer, int offset, int count)
			{
				// Reads continue from KeyBuffer, which advances between calls.
				return parser.ReadChars(ref parser.Entries[parser.CurrentIndex].KeyText, ref parser.KeyBuffer, buffer, offset, count);
			}

			internal void SkipKey()
			{
				// Rewinds the key cursor to the start of the current key.
				parser.KeyBuffer.InitFrom(parser.Entries[parser.CurrentIndex].KeyText);
			}

			internal void WriteKey(ITextSink sink)
			{
				parser.WriteTo(ref parser.Entries[parser.CurrentIndex].KeyText, sink);
			}

			internal string ReadKeyChars(int count)
			{
				return parser.ExtractString(ref parser.Entries[parser.CurrentIndex].KeyText, count);
			}

			internal void ClearKey()
			{
				// The range is emptied first, then the cursor is rewound so it does not keep a
				// position inside the old text.
				parser.Entries[parser.CurrentIndex].KeyText.Clear();
				SkipKey();
			}
		}

		internal struct ValueAccessor
		{
			private StreamParser parser;

			internal ValueAccessor(StreamParser owner)
			{
				parser = owner;
			}

			[SpecialName]
			internal int ValueLength()
			{
				return parser.MeasureLength(ref parser.Entries[parser.CurrentIndex].ValueText);
			}

			[SpecialName]
			internal bool HasValueContent()
			{
				return parser.IsSingleChunk(ref parser.Entries[parser.CurrentIndex].ValueText);
			}

			[SpecialName]
			internal CharSpan ValueSpan()
			{
				// Builds a span over Text that starts at the value's CharOffset. Its second
				// argument comes from the piece at the range's StartIndex.
				return new CharSpan(parser.Text, parser.Entries[parser.CurrentIndex].ValueText.CharOffset, parser.Pieces[parser.Entries[parser.CurrentIndex].ValueText.StartIndex].kbh());
			}

			internal int ReadValue(char[] buffer, int offset, int count)
			{
				return parser.ReadChars(ref parser.Entries[parser.CurrentIndex].ValueText, ref parser.ValueBuffer, buffer, offset, count);
			}

			internal void SkipValue()
			{
				parser.ValueBuffer.InitFrom(parser.Entries[parser.CurrentIndex].ValueText);
			}

			internal void WriteValue(ITextSink sink)
			{
				parser.WriteTo(ref parser.Entries[parser.CurrentIndex].ValueText, sink);
			}

			internal string ReadValueChars(int count)
			{
				return parser.ExtractString(ref parser.Entries[parser.CurrentIndex].ValueText, count);
			}

			internal bool ValueEquals(string text)
			{
				return parser.MatchPrefix(ref parser.Entries[parser.CurrentIndex].ValueText, text);
			}

			internal bool ValueMatches(string text)
			{
				return parser.ContainsString(ref parser.Entries[parser.CurrentIndex].ValueText, text);
			}

			internal void ClearValue()
			{
				// Unlike ResetValue, this normalizes the range in place rather than emptying it.
				// Both rewind the value cursor afterwards.
				parser.Normalize(ref parser.Entries[parser.CurrentIndex].ValueText);
				SkipValue();
			}

			internal void ResetValue()
			{
				parser.Entries[parser.CurrentIndex].ValueText.Clear();
				SkipValue();
			}
		}

		/// <summary>
		/// Works on Records[CurrentRecordIndex].ValueText through AltValueBuffer, the same cursor
		/// that RecordCollection navigation rewinds.
		/// </summary>
		internal struct AltValueAccessor
		{
			private StreamParser parser;

			internal AltValueAccessor(StreamParser owner)
			{
				parser = owner;
			}

			[SpecialName]
			internal int AltValueLength()
			{
				return parser.MeasureLength(ref parser.Records[parser.CurrentRecordIndex].ValueText);
			}

			internal int ReadAltValue(char[] buffer, int offset, int count)
			{
				return parser.ReadChars(ref parser.Records[parser.CurrentRecordIndex].ValueText, ref parser.AltValueBuffer, buffer, offset, count);
			}

			internal void SkipAltValue()
			{
				parser.AltValueBuffer.InitFrom(parser.Records[parser.CurrentRecordIndex].ValueText);
			}

			internal void WriteAltValue(ITextSink sink)
			{
				parser.WriteTo(ref parser.Records[parser.CurrentRecordIndex].ValueText, sink);
			}

			internal string ReadAltValueChars(int count)
			{
				return parser.ExtractString(ref parser.Records[parser.CurrentRecordIndex].ValueText, count);
			}

			internal bool AltValueEquals(string text)
			{
				return parser.MatchPrefix(ref parser.Records[parser.CurrentRecordIndex].ValueText, text);
			}

			internal bool AltValueMatches(string text)
			{
				return parser.ContainsString(ref parser.Records[parser.CurrentRecordIndex].ValueText, text);
			}

			internal void ClearAltValue()
			{
				parser.Normalize(ref parser.Records[parser.CurrentRecordIndex].ValueText);
				SkipAltValue();
			}

			internal void ResetAltValue()
			{
				parser.Records[parser.CurrentRecordIndex].ValueText.Clear();
				SkipAltValue();
			}
		}

		/// <summary>
		/// HasValue tests bits 0 and 1 of ControlState, and IsTerminated tests bits 1 and 2.
		/// </summary>
		internal enum ControlFlags : byte
		{
            Low2 = 3,
            Low3 = 7,
            Bit1 = 2,
            Middle = 6,
            None = 0
        }

		internal enum ModeFlags : byte
		{
			BitsThree = 24,
			Bit4 = 16,
			None = 0,
			Pair48 = 48,
			Mask176 = 176,
			HighBit = 128,
			Mask56 = 56
		}

		internal struct Record
		{
			internal TagCode Key;
			internal bool IsActive;
			internal Range NameText;
			internal Range ValueText;
			internal byte Marker;
			internal ModeChoice Extra;

			[SpecialName]
			internal bool IsActive2()
			{
				return IsActive;
			}

			[SpecialName]
			internal void SetActive(bool value)
			{
				IsActive = value;
			}
		}

		[DefaultMember("Item")]
		internal struct RecordCollection
		{
			private StreamParser parser;

			internal RecordCollection(StreamParser owner)
			{
				parser = owner;
			}

			[SpecialName]
			internal int Count()
			{
				// Counts every record in the window, active or not.
				return parser.RecordCount - parser.FirstRecordIndex;
			}

			[SpecialName]
			internal int CountFiltered()
			{
				int num = 0;
				for (int i = parser.FirstRecordIndex; i < parser.RecordCount; i++)
				{
					if (!parser.Records[i].IsActive2())
					{
						num++;
					}
				}
				return num;
			}

			[SpecialName]
			internal AttributeCollection GetEnumerator()
			{
				return new AttributeCollection(parser);
			}

			[SpecialName]
			internal int RecordIndex()
			{
				return parser.CurrentRecordIndex;
			}

			[SpecialName]
			internal AttributeCollection SeekRecord(int index)
			{
				parser.CurrentRecordIndex = index;
				parser.RecordKeyBuffer.InitFrom(parser.Records[index].NameText);
				parser.AltValueBuffer.InitFrom(parser.Records[index].ValueText);
				return new AttributeCollection(parser);
			}

			internal bool MoveNextRecord()
			{
				// Same end-of-window behavior as MoveNext: returns false at RecordCount and never
				// advances past it.
				if (parser.CurrentRecordIndex == parser.RecordCount)
				{
					return false;
				}
				parser.CurrentRecordIndex++;
				if (parser.CurrentRecordIndex != parser.RecordCount)
				{
					parser.RecordKeyBuffer.InitFrom(parser.Records[parser.CurrentRecordIndex].NameText);
					parser.AltValueBuffer.InitFrom(parser.Records[parser.CurrentRecordIndex].ValueText);
				}
				return parser.CurrentRecordIndex != parser.RecordCount;
			}

			internal void ResetRecords()
			{
				parser.CurrentRecordIndex = parser.FirstRecordIndex - 1;
			}

			internal RecordCollection AsRecordEnumerable()
			{
				return this;
			}

			internal bool FindRecord(TagCode key)
			{
				// Returns the first record in the window with the given key. When nothing matches,
				// the current record is unchanged.
				for (int i = parser.FirstRecordIndex; i < parser.RecordCount; i++)
				{
					if (parser.Records[i].Key != key)
					{
						continue;
					}
					parser.CurrentRecordIndex = i;
					parser.RecordKeyBuffer.InitFrom(parser.Records[i].NameText);
					parser.AltValueBuffer.InitFrom(parser.Records[i].ValueText);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// The members named RecordValue all operate on the record's NameText through
		/// RecordKeyBuffer.
		/// </summary>
		internal struct RecordNameAccessor
		{
			private StreamParser parser;

			internal RecordNameAccessor(StreamParser owner)
			{
				parser = owner;
			}

			[SpecialName]
			internal int RecordValueLength()
			{
				return parser.MeasureLength(ref parser.Records[parser.CurrentRecordIndex].NameText);
			}

			internal int ReadRecordValue(char[] buffer, int offset, int count)
			{
				return parser.ReadChars(ref parser.Records[parser.CurrentRecordIndex].NameText, ref parser.RecordKeyBuffer, buffer, offset, count);
			}

			internal void SkipRecordValue()
			{
				parser.RecordKeyBuffer.InitFrom(parser.Records[parser.CurrentRecordIndex].NameText);
			}

			internal void WriteRecordValue(ITextSink sink)
			{
				parser.WriteTo(ref parser.Records[parser.CurrentRecordIndex].NameText, sink);
			}

			internal string ReadRecordValueChars(int count)
			{
				return parser.ExtractString(ref parser.Records[parser.CurrentRecordIndex].NameText, count);
			}

			internal void ClearRecordValue()
			{
				parser.Records[parser.CurrentRecordIndex].NameText.Clear();
				SkipRecordValue();
			}
		}

		internal enum ValueFlags : byte
		{
			LowMask = 3,
			MidMask = 24,
			LowThreeBits = 7,
			Mask31 = 31,
			Mask63 = 63,
			HighMask = 56,
			Bit1 = 2,
			Bit4 = 16,
			None = 0,
			Pair = 6,
			Mask30 = 30,
			Mask62 = 62,
			HighPair = 48
		}

		internal enum KindFlags : byte
		{
			Low2 = 3,
			Low3 = 7,
			Bit1 = 2,
			HighBit = 128,
			Middle = 6,
			Full = 7,
			None = 0,
			Bit6 = 64
		}

		/// <summary>
		/// Returns false with nothing changed unless current is a backslash. Otherwise position
		/// moves onto the character after the backslash.
		/// </summary>
		internal static bool TryReadEscape(char[] buffer, int limit, ref char current, ref int position)
		{
			if (current != '\\')
			{
				return false;
			}
			position++;
			current = buffer[position];
			AccessMask flags = CharClassifier.GetCharFlags(current);
			// Caps a hex run at six characters, or fewer if limit is nearer.
			int end = position + 6 < limit ? position + 6 : limit;
			if (CharClassifier.HasFlagSignBit(flags))
			{
				int value = 0;
				do
				{
					value <<= 4;
					value |= CharClassifier.HexDigitValue(current);
					position++;
					current = buffer[position];
					flags = CharClassifier.GetCharFlags(current);
				}
				while (position < end && CharClassifier.HasFlagSignBit(flags));
				// A single whitespace character after the digits ends the escape and is skipped.
				if (current == ' ' || current == '\t' || current == '\r' || current == '\n' || current == '\f')
				{
					position++;
				}
				current = (char) value;
				return true;
			}
			// A control character or DEL after the backslash is not an escape. The method returns
			// false with position already past the backslash.
			if (current < ' ' || current == '\u007f')
			{
				return false;
			}
			// Any other character stands for itself, and position moves past it.
			current = buffer[position];
			position++;
			return true;
		}

		/// <summary>
		/// Compares text from start onward against Text at position, decoding escapes along the
		/// way. Only characters read from Text are lowered; characters of text are compared
		/// unchanged.
		/// </summary>
		internal override bool MatchAt(int position, string text, int start)
		{
			int index = start;
			while (index < text.Length)
			{
				char current = Text[position];
				if (!TryReadEscape(Text, Text.Length - 1, ref current, ref position))
				{
					// A plain character takes one slot. An escape has already advanced position
					// itself.
					position++;
				}
				if (CharClassifier.ToLowerAscii(current) != text[index++])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Empties both windows and puts both current indexes at -1, before any entry or record.
		/// </summary>
		internal void Reset2()
		{
            ControlState = ControlFlags.None;
            ModeState = ModeFlags.None;
			FirstIndex = EntryCount = 0;
			CurrentIndex = -1;
			FirstRecordIndex = RecordCount = 0;
			CurrentRecordIndex = -1;
		}

		[SpecialName]
		internal bool HasValue()
		{
			return ((byte) (ControlState & ControlFlags.Low2)) == 3;
		}

		[SpecialName]
		internal bool IsTerminated()
		{
			return ((byte) (ControlState & ControlFlags.Middle)) == 6;
		}

		[SpecialName]
		internal ControlFlags Control()
		{
			return ControlState;
		}

		[SpecialName]
		internal ModeFlags Mode()
		{
			return ModeState;
		}

		[SpecialName]
		internal EntryCollection Entries2()
		{
			return new EntryCollection(this);
		}

		[SpecialName]
		internal RecordCollection Records2()
		{
			return new RecordCollection(this);
		}

		[SpecialName]
		internal byte CurrentByte()
		{
			// Keeps only the low eight bits of the CurrentHost value.
			return (byte) CurrentHost();
		}
	}
