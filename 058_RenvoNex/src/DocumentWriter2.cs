using System;

#if !UNCOMPRESSEDFIELDS
#pragma warning disable CS0675
#pragma warning disable CS0679
#endif
internal class DocumentWriter2 : TokenBuilder
{
    protected PageTable state;
    protected int ItemLimit;
    protected int RecordLimit;
    internal DocumentWriter2(char[] buffer, int itemLimit, int recordLimit, int length)
        : base(new PageTable(), buffer, length)
    {
        state = (PageTable)Output();
        int initialEntryCapacity = 16;
        int initialTagCapacity = 16;
        ItemLimit = itemLimit;
        RecordLimit = recordLimit;
        state.Entries = new PageTable.EntryRecord[initialEntryCapacity];
        state.Tags = new PageTable.TagRecord[initialTagCapacity];
    }
    internal void StartEntry()
    {
        AddRecordSlot();
        AddRecord(0, 0);
    }
    internal bool HasItemRoom()
    {
        return state.EntryCount - state.BaseIndex < ItemLimit;
    }
    internal bool HasRecordRoom()
    {
        return state.TagCount - state.TagBaseIndex < RecordLimit;
    }
    internal void ProcessInput()
    {
        if (Stage == 44)
        {
            state.Entries[state.EntryCount].KeyRange.End = state.Range.End;
            SetEntryName(0, 0);
        }
        else if (Stage == 46)
        {
            state.Entries[state.EntryCount].ValueRange.End = state.Range.End;
            FinishEntry();
        }
        if (Stage == 45 || Stage == 47)
        {
            MarkEntryDone();
        }
        Stage = 43;
        state.StateBits = (PageTable.StateMask)(byte)((byte)state.StateBits | 6);
        dirty = true;
    }
    internal void MarkEntryDone()
    {
        state.Entries[state.EntryCount].FlagBitsValue = (PageTable.FlagKind)(byte)((byte)state.Entries[state.EntryCount].FlagBitsValue | 6);
        state.EntryCount++;
        if (state.EntryCount < state.Entries.Length)
        {
            state.Entries[state.EntryCount].FlagBitsValue = 0;
            state.Entries[state.EntryCount].KindBits = 0;
        }
        if (state.FlagBits == (PageTable.EntryMask)24)
        {
            state.FlagBits = (PageTable.EntryMask)128;
        }
        else if (state.FlagBits == (PageTable.EntryMask)16)
        {
            state.FlagBits = (PageTable.EntryMask)48;
        }
        else
        {
            state.FlagBits = (PageTable.EntryMask)(byte)((byte)state.FlagBits | 128);
        }
        Stage = 43;
    }
    internal void SetEntryName(int length, short hash)
    {
        state.Entries[state.EntryCount].KeyRange.End = state.Range.End;
        state.Entries[state.EntryCount].KindBits = (PageTable.EntryKind)(byte)((byte)state.Entries[state.EntryCount].KindBits | 6);
        if (state.Entries[state.EntryCount].HasValue())
        {
            state.Entries[state.EntryCount].KeyHash = LookupCode(length, hash, state.Entries[state.EntryCount].KeyRange);
        }
        Stage = 45;
    }
    internal void FinishEntry()
    {
        state.Entries[state.EntryCount].ValueRange.End = state.Range.End;
        state.Entries[state.EntryCount].KindBits = (PageTable.EntryKind)(byte)((byte)state.Entries[state.EntryCount].KindBits | 48);
        Stage = 47;
    }
    internal void ParseDocument()
    {
        if (Stage >= 43)
        {
            ProcessInput();
        }
        dirty = true;
        Stage = 6;
        buffer.Position.ResetToRange(buffer.Range);
    }
    internal void SetRecordMark()
    {
        state.Tags[state.TagCount].TagValueRange.End = state.Range.End;
        Stage = 27;
    }
    internal void AddRecord(int length, short hash)
    {
        state.Tags[state.TagCount].TagKeyRange.End = state.Range.End;
        state.Tags[state.TagCount].Owner = LookupTypeCode(length, hash, state.Tags[state.TagCount].TagKeyRange);
        Stage = 25;
    }
    internal void AdvanceRecord()
    {
        state.TagCount++;
    }
    internal void WriteItem(uint tag)
    {
        int index = buffer.Range.End;
        do
        {
            index--;
            TextNodeReader.TextNode node = buffer.NodeArray[index];
            if (node.Kind != 0)
            {
                if (tag == node.PayloadTag)
                {
                    buffer.NodeArray[index].Initialize(0u, node.Flags, node.PayloadTag, node.Length, node.Value);
                }
                return;
            }
        }
        while (index > 0);
    }
    internal ushort LookupCode(int length, short hash, TextNodeReader.NodeRange range)
    {
        if (length > 26)
        {
            return 0;
        }
        int index = CssPropertyTable.Instance.HashIndex()[hash];
        if (index <= 0)
        {
            return 0;
        }
        while (true)
        {
            string name = CssPropertyTable.Instance.Entries()[index].Name;
            if (name.Length == length && buffer.MatchesAt(range.Offset, name, 0))
            {
                return (ushort)index;
            }
            index++;
            if (CssPropertyTable.Instance.Entries()[index].Hash != hash)
            {
                return 0;
            }
        }
    }
    internal ContentType2 LookupTypeCode(int length, short hash, TextNodeReader.NodeRange range)
    {
        if (length > 14)
        {
            return (ContentType2)6;
        }
        int index = (byte)NameTable.HashIndex[(int)hash];
        if (index <= 0)
        {
            return (ContentType2)6;
        }
        while (true)
        {
            string name = NameTable.Entries[index].Name;
            if (name.Length == length)
            {
                if (range.End != range.Start + 1)
                {
                    if (buffer.MatchKeyword(ref range, name))
                    {
                        return (ContentType2)(byte)index;
                    }
                }
                else if (name[0] == CharClassifier.ToAsciiLower(buffer.Chars[range.Offset])
                    && (length == 1 || buffer.MatchesAt(range.Offset + 1, name, 1)))
                {
                    return (ContentType2)(byte)index;
                }
            }
            index++;
            if (NameTable.Entries[index].Hash != hash)
            {
                return (ContentType2)6;
            }
        }
    }
    internal byte ToByteValue(byte value)
    {
        return (byte)SetSink((Priority2)value);
    }
    internal void CloseItem()
    {
        state.Entries[state.EntryCount].SetHighBit(true);
    }
    internal bool MatchOffset(uint tag, int start, int end)
    {
        if (end != start)
        {
            if (!Reserve(1))
            {
                return false;
            }
            WriteChunk((ProtectionMask)(uint)(tag == 0u ? 0 : int.MinValue), (FlagMask)(uint)(tag == 134217728u ? 134217728 : 805306368), tag, start, end, 0);
        }
        return true;
    }
    public override void Reset()
    {
        if (Stage >= 6)
        {
            state.Reset2();
        }
        base.Reset();
    }
    internal void SetEntryChar(char value)
    {
        state.Entries[state.EntryCount].SetMarked(true);
        state.Entries[state.EntryCount].LengthByte = (byte)value;
    }
    internal void SetRecordValue(SortOrder2 value, bool previous)
    {
        int index = state.TagCount;
        if (previous)
        {
            index--;
        }
        state.Tags[index].TagData = value;
    }
    internal void StartSegment(int offset)
    {
        Stage = 43;
        if (state.Context == 0)
        {
            state.Context = (Priority2)5;
        }
        state.StateBits = (PageTable.StateMask)3;
        state.FlagBits = 0;
        state.Range.Offset = offset;
        Position = offset;
    }
    internal void AddItem()
    {
        if (state.EntryCount == state.Entries.Length)
        {
            int newSize;
            if (ItemLimit / 2 <= state.Entries.Length)
            {
                newSize = ItemLimit;
            }
            else
            {
                newSize = state.Entries.Length * 2;
            }
            PageTable.EntryRecord[] grown;
            grown = new PageTable.EntryRecord[newSize];
            Array.Copy(state.Entries, 0, grown, 0, state.EntryCount);
            state.Entries = grown;
        }
        if (state.FlagBits == 0)
        {
            state.FlagBits = (PageTable.EntryMask)24;
        }
        state.Entries[state.EntryCount].KeyHash = 0;
        state.Entries[state.EntryCount].FlagBitsValue = (PageTable.FlagKind)3;
        state.Entries[state.EntryCount].KindBits = (PageTable.EntryKind)3;
        state.Entries[state.EntryCount].LengthByte = 0;
        state.Entries[state.EntryCount].KeyRange.SetRange(state.Range.End, Position);
        state.Entries[state.EntryCount].ValueRange.Clear();
        Stage = 44;
    }
    internal void SetItemValue()
    {
        state.Entries[state.EntryCount].ValueRange.SetRange(state.Range.End, Position);
        state.Entries[state.EntryCount].KindBits = (PageTable.EntryKind)(byte)((byte)state.Entries[state.EntryCount].KindBits | 24);
        Stage = 46;
    }
    internal void SetMode(int offset, byte mode)
    {
        Stage = 23;
        state.Context = (Priority2)mode;
        state.Range.Offset = offset;
        Position = offset;
    }
    internal void SetRecordFlag(byte flags)
    {
        state.Tags[state.TagCount].TagValueRange.SetRange(state.Range.End, Position);
        state.Tags[state.TagCount].TagFlags = flags;
        Stage = 26;
    }
    internal void AddRecordSlot()
    {
        if (state.TagCount == state.Tags.Length)
        {
            int newSize;
            if (RecordLimit / 2 <= state.Tags.Length)
            {
                newSize = RecordLimit;
            }
            else
            {
                newSize = state.Tags.Length * 2;
            }
            PageTable.TagRecord[] grown;
            grown = new PageTable.TagRecord[newSize];
            Array.Copy(state.Tags, 0, grown, 0, state.TagCount);
            state.Tags = grown;
        }
        state.Tags[state.TagCount].Owner = (ContentType2)6;
        state.Tags[state.TagCount].TagKeyRange.SetRange(state.Range.End, Position);
        state.Tags[state.TagCount].TagValueRange.Clear();
        Stage = 24;
    }
    internal bool Finished
    {
        get
        {
            return Stage > 10;
        }
    }
    internal PageTable State
    {
        get
        {
            return state;
        }
    }
}
