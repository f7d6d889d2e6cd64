/*
 * Fills the entry and record arrays of a StreamParser that it creates and hands to its ChunkWriter
 * base, with the numbered State field tracking which step comes next. An entry goes GrowState
 * (44), ReadCode (45), EndItem (46), EmitSegment (47) and then MarkEnd, which counts it and
 * returns to 43; Process closes whichever entry step is open. A record goes GrowItems (24),
 * EndRecordName (25), EndRecordValue (26) and BeginItem (27), and is counted only by CommitItem.
 * Each step records Span.EndIndex or Position at the moment it runs, so the calls must follow the
 * buffer in order.
 */
using System;

internal class FormulaParser : ChunkWriter
{
	internal FormulaParser(char[] text, int segmentLimit, int itemLimit, int mode)
		: base(new StreamParser(), text, mode)
	{
		// The cast object is the same parser the base writes through, so both share one state.
		state = (StreamParser)Output();
		this.segmentLimit = segmentLimit;
		this.itemLimit = itemLimit;
		state.Entries = new StreamParser.Entry[16];
		state.Records = new StreamParser.Record[16];
	}

	internal void Flush2()
	{
		GrowItems();
		EndRecordName(0, 0);
	}

	internal bool HasSegmentRoom()
	{
		// Only entries at or after FirstIndex count against the limit.
		return state.EntryCount - state.FirstIndex < segmentLimit;
	}

	internal bool HasItemRoom()
	{
		return state.RecordCount - state.FirstRecordIndex < itemLimit;
	}

	internal void Process()
	{
		// At 44 or 46 the open text range is closed at the current span end before the step below
		// runs.
		if (State != 20)
		{
			if (State == 44)
			{
				state.Entries[state.EntryCount].KeyText.EndIndex = state.Span.EndIndex;
			}
			else if (State == 46)
			{
				state.Entries[state.EntryCount].ValueText.EndIndex = state.Span.EndIndex;
			}
		}
		if (State == 44)
		{
			ReadCode(0, 0);
		}
		else if (State == 46)
		{
			EmitSegment();
		}
		// A step that has just run, or one that was already finished, commits the entry here.
		if (State == 45 || State == 47)
		{
			MarkEnd();
		}
		State = 43;
		// Any earlier control bits are kept; 6 is ORed in.
		state.ControlState = (StreamParser.ControlFlags)((byte)state.ControlState | 6);
		dirty = true;
	}

	internal void MarkEnd()
	{
		state.Entries[state.EntryCount].Kind = (StreamParser.KindFlags)((byte)state.Entries[state.EntryCount].Kind | 6);
		state.EntryCount++;
		// The next slot is cleared only if the array has one; GrowState resets it in any case.
		if (state.EntryCount < state.Entries.Length)
		{
			state.Entries[state.EntryCount].Kind = 0;
			state.Entries[state.EntryCount].Extra = 0;
		}
		// The first entry after Start has ModeState 24 (set by GrowState), which becomes 128 here;
		// 16 becomes 48; any other value keeps its bits and gains 128.
		if (state.ModeState == (StreamParser.ModeFlags)24)
		{
			state.ModeState = (StreamParser.ModeFlags)128;
		}
		else if (state.ModeState == (StreamParser.ModeFlags)16)
		{
			state.ModeState = (StreamParser.ModeFlags)48;
		}
		else
		{
			state.ModeState = (StreamParser.ModeFlags)((byte)state.ModeState | 128);
		}
		State = 43;
	}

	internal void ReadCode(int length, short code)
	{
		state.Entries[state.EntryCount].KeyText.EndIndex = state.Span.EndIndex;
		state.Entries[state.EntryCount].Extra = (StreamParser.ValueFlags)((byte)state.Entries[state.EntryCount].Extra | 6);
		// The key is looked up only when HasTypeTag is true; otherwise Key keeps the 0 that
		// GrowState set.
		if (state.Entries[state.EntryCount].HasTypeTag())
		{
			state.Entries[state.EntryCount].Key = LookupCharCode(length, code, state.Entries[state.EntryCount].KeyText);
		}
		State = 45;
	}

	internal void EmitSegment()
	{
		state.Entries[state.EntryCount].ValueText.EndIndex = state.Span.EndIndex;
		state.Entries[state.EntryCount].Extra = (StreamParser.ValueFlags)((byte)state.Entries[state.EntryCount].Extra | 0x30);
		State = 47;
	}

	internal void Advance()
	{
		// An open entry stage (43 or above) is finished before State drops to 6.
		if (State >= 43)
		{
			Process();
		}
		dirty = true;
		State = 6;
		buffer.Position.kas(buffer.Span);
	}

	internal void BeginItem()
	{
		state.Records[state.RecordCount].ValueText.EndIndex = state.Span.EndIndex;
		State = 27;
	}

	internal void EndRecordName(int length, short code)
	{
		state.Records[state.RecordCount].NameText.EndIndex = state.Span.EndIndex;
		state.Records[state.RecordCount].Key = LookupTag(length, code, state.Records[state.RecordCount].NameText);
		State = 25;
	}

	internal void CommitItem()
	{
		state.RecordCount++;
	}

	internal void CopyMatchingPiece(uint tag)
	{
		// Walks back from the last piece to the most recent one with a nonzero Kind; only that
		// piece is compared, and it is rewritten with Kind 0 and its other fields kept if its Tag
		// matches.
		int index = buffer.Span.EndIndex;
		PieceTable.Piece piece;
		do
		{
			index--;
			piece = buffer.Pieces[index];
			if (piece.Kind() != 0)
			{
				if (tag == piece.Tag())
				{
					buffer.Pieces[index].Assign(0, piece.Category(), piece.Tag(), piece.Length(), piece.Value());
				}
				return;
			}
		}
		while (index > 0);
	}

	internal ushort LookupCharCode(int length, short code, PieceTable.Range range)
	{
		// Names longer than 26 characters return 0, which is also the no-match result.
		if (length > 26)
		{
			return 0;
		}
		// The table gives the first candidate index for this code; candidates for one code sit
		// next to each other, so the loop stops at the first entry whose udd differs.
		int index = CharTable.ucs.ucu()[code];
		if (index <= 0)
		{
			return 0;
		}
		while (true)
		{
			string s = CharTable.ucs.ucw()[index].ude;
			if (s.Length == length && buffer.MatchAt(range.CharOffset, s, 0))
			{
				return (ushort)index;
			}
			index++;
			if (CharTable.ucs.ucw()[index].udd != code)
			{
				return 0;
			}
		}
	}

	internal TagCode LookupTag(int length, short code, PieceTable.Range range)
	{
		// Failure returns TagCode 6, the same value GrowItems stores as a record's default key.
		if (length > 14)
		{
			return (TagCode)6;
		}
		int index = (byte)EntityTable.oxt[code];
		if (index <= 0)
		{
			return (TagCode)6;
		}
		while (true)
		{
			string s = EntityTable.oxu[index].oyz;
			if (s.Length == length)
			{
				// A range spanning several pieces is compared with MatchPrefix; a single-piece
				// range lowercases only its first character and compares the rest from offset 1.
				if (range.EndIndex != range.StartIndex + 1)
				{
					if (buffer.MatchPrefix(ref range, s))
					{
						return (TagCode)(byte)index;
					}
				}
				else if (s[0] == CharClassifier.ToLowerAscii(buffer.Text[range.CharOffset]) && (length == 1 || buffer.MatchAt(range.CharOffset + 1, s, 1)))
				{
					return (TagCode)(byte)index;
				}
			}
			index++;
			if (EntityTable.oxu[index].oyw != code)
			{
				return (TagCode)6;
			}
		}
	}

	internal byte ApplyMode(byte mode)
	{
		return (byte)SetSink((ParseMode)mode);
	}

	internal void MarkItemValid()
	{
		state.Entries[state.EntryCount].SetHighBit(true);
	}

	internal bool WriteRun(uint tag, int start, int end)
	{
		// An empty run writes nothing and counts as success; false means Reserve could not make
		// room for one chunk.
		if (end == start)
		{
			return true;
		}
		if (!Reserve(1))
		{
			return false;
		}
		// The access high bit is set only for a nonzero tag; the token flags value is chosen by
		// comparing the tag with 134217728.
		WriteChunk((UnsignedAccessFlags)(tag == 0 ? 0u : 2147483648u), (TokenFlags)(tag == 134217728 ? 134217728u : 805306368u), tag, start, end, 0);
		return true;
	}

	public override void Reset()
	{
		// Parser state is cleared only from State 6 upward, before the base reset.
		if (State >= 6)
		{
			state.Reset2();
		}
		base.Reset();
	}

	internal void SetEntryTag(char tag)
	{
		state.Entries[state.EntryCount].SetTerminal(true);
		state.Entries[state.EntryCount].Tag = (byte)tag;
	}

	internal void SetRecordChoice(ModeChoice choice, bool previous)
	{
		int index = state.RecordCount;
		// With previous set the choice goes to the last committed record, RecordCount - 1.
		if (previous)
		{
			index--;
		}
		state.Records[index].Extra = choice;
	}

	internal void Start(int offset)
	{
		State = 43;
		// A zero Host defaults to 5; StartWithMode instead sets Host directly and leaves the
		// control and mode flags alone.
		if ((byte)state.Host == 0)
		{
			state.Host = (ParseMode)5;
		}
		state.ControlState = (StreamParser.ControlFlags)3;
		state.ModeState = 0;
		state.Span.CharOffset = offset;
		Position = offset;
	}

	internal void GrowState()
	{
		if (state.EntryCount == state.Entries.Length)
		{
			// Capacity doubles while half the limit exceeds it, then jumps to the limit: with
			// segmentLimit 100, 16 grows to 32 and then 64, and 64 grows to 100.
			int size = (segmentLimit / 2 > state.Entries.Length) ? state.Entries.Length * 2 : segmentLimit;
			StreamParser.Entry[] array = new StreamParser.Entry[size];
			Array.Copy(state.Entries, 0, array, 0, state.EntryCount);
			state.Entries = array;
		}
		if ((byte)state.ModeState == 0)
		{
			state.ModeState = (StreamParser.ModeFlags)24;
		}
		state.Entries[state.EntryCount].Key = 0;
		state.Entries[state.EntryCount].Kind = (StreamParser.KindFlags)3;
		state.Entries[state.EntryCount].Extra = (StreamParser.ValueFlags)3;
		state.Entries[state.EntryCount].Tag = 0;
		// The key range opens at the current span end and character position; ReadCode or Process
		// closes it.
		state.Entries[state.EntryCount].KeyText.Assign(state.Span.EndIndex, Position);
		state.Entries[state.EntryCount].ValueText.Clear();
		State = 44;
	}

	internal void EndItem()
	{
		state.Entries[state.EntryCount].ValueText.Assign(state.Span.EndIndex, Position);
		state.Entries[state.EntryCount].Extra = (StreamParser.ValueFlags)((byte)state.Entries[state.EntryCount].Extra | 0x18);
		State = 46;
	}

	internal void StartWithMode(int offset, byte mode)
	{
		State = 23;
		state.Host = (ParseMode)mode;
		state.Span.CharOffset = offset;
		Position = offset;
	}

	internal void EndRecordValue(byte marker)
	{
		state.Records[state.RecordCount].ValueText.Assign(state.Span.EndIndex, Position);
		state.Records[state.RecordCount].Marker = marker;
		State = 26;
	}

	internal void GrowItems()
	{
		if (state.RecordCount == state.Records.Length)
		{
			// Same growth rule as entries, capped by itemLimit.
			int size = (itemLimit / 2 > state.Records.Length) ? state.Records.Length * 2 : itemLimit;
			StreamParser.Record[] array = new StreamParser.Record[size];
			Array.Copy(state.Records, 0, array, 0, state.RecordCount);
			state.Records = array;
		}
		state.Records[state.RecordCount].Key = (TagCode)6;
		state.Records[state.RecordCount].NameText.Assign(state.Span.EndIndex, Position);
		state.Records[state.RecordCount].ValueText.Clear();
		State = 24;
	}

	internal bool IsFailed()
	{
		// Any State above 10 returns true, which includes every entry and record stage (23 to 47)
		// set in this class.
		return State > 10;
	}

	internal StreamParser State2()
	{
		return state;
	}

	protected StreamParser state;

	protected int segmentLimit;

	protected int itemLimit;
}
