/*
 * Holds a document's text as one string split into pieces, each stored in an archive stream either
 * as UTF-16 or as single-byte code page 1252, and maps between character offsets and stream
 * positions. ReadFrom fills the parallel per-piece lists from the archive's piece table and reads
 * each piece's bytes. InsertText and AppendText edit the string while keeping piece boundaries and
 * fragment offsets in step. WriteTo writes the pieces back to back, pads to a 512-byte block and
 * installs a rebuilt table on the archive.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

class TextRunBuffer
{
    /// <summary>
    /// Stream position where each piece's bytes start, one entry per piece.
    /// </summary>
    ArrayList filePositions;
    /// <summary>
    /// Character offset where each piece begins, plus a final entry marking the end of the text, so
    /// it holds one element more than the other per-piece lists.
    /// </summary>
    internal ArrayList textOffsets;
    /// <summary>
    /// Per piece: true when stored as one code page 1252 byte per character, false when stored as
    /// two-byte UTF-16.
    /// </summary>
    ArrayList compressedFlags;
    /// <summary>
    /// Taken from the table's wrappers on read and wrapped again unchanged on write.
    /// </summary>
    ArrayList entries;
    ArrayList flagPayloads;
    /// <summary>
    /// Per-piece index into flagPayloads (or shortRecords for the list below), -1 for none; equal
    /// payloads share one slot.
    /// </summary>
    ArrayList flagPayloadIndexes;
    ArrayList shortRecords;
    ArrayList shortRecordIndexes;
    /// <summary>
    /// Formatting objects whose offset lists InsertText shifts along with the text.
    /// </summary>
    ArrayList fragments;
    internal string text;

    public ArrayList FragmentList
    {
        get { return fragments; }
    }

    public string GetText()
    {
        return (string)text.Clone();
    }

    public long GetLastOffset()
    {
        if (textOffsets.Count == 0)
        {
            return 0L;
        }
        return (long)textOffsets[textOffsets.Count - 1];
    }

    /// <summary>
    /// Lets the first AppendText replace text, which starts out null, instead of concatenating onto
    /// it.
    /// </summary>
    internal bool isFirstAppend = true;

    public TextRunBuffer()
    {
        filePositions = new ArrayList();
        textOffsets = new ArrayList();
        compressedFlags = new ArrayList();
        entries = new ArrayList();
        flagPayloads = new ArrayList();
        flagPayloadIndexes = new ArrayList();
        shortRecords = new ArrayList();
        shortRecordIndexes = new ArrayList();
        fragments = new ArrayList();
    }

    void Reset()
    {
        filePositions.Clear();
        textOffsets.Clear();
        compressedFlags.Clear();
        entries.Clear();
        flagPayloads.Clear();
        flagPayloadIndexes.Clear();
        shortRecords.Clear();
        shortRecordIndexes.Clear();
    }

    /// <summary>
    /// Example: offsets [0,10,20] with flags [true,true], inserting 2 UTF-16 characters at 5, gives
    /// offsets [0,5,12,22] and flags [true,false,true]. A piece that already has the requested
    /// storage only moves later boundaries; otherwise it is split at position.
    /// </summary>
    public void InsertText(long position, string value, bool compressed)
    {
        text = text.Insert((int)position, value);
        // A miss yields the piece whose start precedes position; an exact hit on the closing
        // boundary counts as the last piece, so inserting at the end extends that piece.
        int index = textOffsets.BinarySearch(position);
        if (index < 0)
        {
            index = ~index - 1;
        }
        else if (index == textOffsets.Count - 1)
        {
            index--;
        }
        if ((bool)compressedFlags[index] == compressed)
        {
            if (index + 1 >= textOffsets.Count - 1)
            {
                textOffsets[index + 1] = (long)textOffsets[index + 1] + value.Length;
            }
            else
            {
                for (int i = index + 1; i < textOffsets.Count; i++)
                {
                    textOffsets[i] = (long)textOffsets[i] + value.Length;
                }
            }
        }
        else if (index + 1 >= textOffsets.Count - 1)
        {
            // The new piece copies the split piece's payload indexes. Because the flags differ in
            // this branch, the new flag always works out to false, which is UTF-16 and can hold
            // any character.
            flagPayloadIndexes.Insert(index, flagPayloadIndexes[index]);
            shortRecordIndexes.Insert(index, shortRecordIndexes[index]);
            textOffsets.Insert(index + 1, position);
            compressedFlags.Insert(index + 1, (bool)compressedFlags[index] ? compressed : false);
            textOffsets[index + 2] = (long)textOffsets[index + 2] + value.Length;
        }
        else
        {
            flagPayloadIndexes.Insert(index, flagPayloadIndexes[index]);
            shortRecordIndexes.Insert(index, shortRecordIndexes[index]);
            textOffsets.Insert(index + 1, position);
            bool insertedFlag = (bool)compressedFlags[index] ? compressed : false;
            compressedFlags.Insert(index + 1, insertedFlag);
            for (int j = index + 2; j < textOffsets.Count; j++)
            {
                textOffsets[j] = (long)textOffsets[j] + value.Length;
            }
        }
        // Fragment offset lists use the same boundary scheme and shift by the inserted length.
        foreach (FormatBase fragment in fragments)
        {
            ShiftOffsets(fragment.__n5feceb66ffc86f38d952786c(), position, (long)value.Length);
        }
    }

    /// <summary>
    /// Adds delta to every boundary after the one at or before position. A boundary equal to
    /// position stays put, so text inserted there joins the run that starts at it.
    /// </summary>
    void ShiftOffsets(ArrayList offsets, long position, long delta)
    {
        int index = offsets.BinarySearch(position);
        if (index < 0)
        {
            index = ~index - 1;
        }
        if (index + 1 >= offsets.Count - 1)
        {
            offsets[index + 1] = (long)offsets[index + 1] + delta;
            return;
        }
        for (int i = index + 1; i < offsets.Count; i++)
        {
            offsets[i] = (long)offsets[i] + delta;
        }
    }

    /// <summary>
    /// The closing boundary is written directly, so textOffsets must already hold at least one
    /// entry.
    /// </summary>
    internal void AppendText(string value)
    {
        if (isFirstAppend)
        {
            text = value;
            textOffsets[textOffsets.Count - 1] = (long)value.Length;
            isFirstAppend = false;
            return;
        }
        text += value;
        textOffsets[textOffsets.Count - 1] = (long)textOffsets[textOffsets.Count - 1] + value.Length;
    }

    /// <summary>
    /// Rebuilds each UTF-16 code unit from its little-endian byte pair and tests it against 255:
    /// 'é' (0xE9) passes while '€' (0x20AC) fails.
    /// </summary>
    bool FitsSingleByte()
    {
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        for (int i = 0; i < bytes.Length; i += 2)
        {
            int code = bytes[i + 1] << 8 | bytes[i];
            if (code > 255)
            {
                return false;
            }
        }
        return true;
    }

    public void WriteTo(DocumentArchive archive)
    {
        // The whole text is tested, not each piece, so one character above 255 turns every piece
        // to UTF-16.
        if (!FitsSingleByte())
        {
            for (int i = 0; i < compressedFlags.Count; i++)
            {
                compressedFlags[i] = false;
            }
        }
        ListRecord records = new ListRecord(0L);
        // Writing restarts at the first piece's old position, so filePositions needs at least one
        // entry; it is then refilled in piece order.
        archive.TempWriter().BaseStream.Position = (long)filePositions[0];
        filePositions.Clear();
        for (int i = 0; i < textOffsets.Count - 1; i++)
        {
            records.Offsets.Add(textOffsets[i]);
            filePositions.Add(archive.TempWriter().BaseStream.Position);
            long start = (long)textOffsets[i];
            long length = (long)textOffsets[i + 1] - (long)textOffsets[i];
            string piece = text.Substring((int)start, (int)length);
            if (!(bool)compressedFlags[i])
            {
                archive.TempWriter().Write(Encoding.Unicode.GetBytes(piece));
            }
            else
            {
                archive.TempWriter().Write(Encoding.GetEncoding(1252).GetBytes(piece));
            }
            // The descriptor payload is the stream position, doubled for single-byte pieces;
            // ReadFrom halves it again, so the two must stay in step.
            PackedFlags flags = new PackedFlags();
            flags.Flagged = (bool)compressedFlags[i];
            flags.Payload = (long)filePositions[i];
            if (flags.Flagged)
            {
                flags.Payload = flags.Payload * 2L;
            }
            OptionalEntry entry = new OptionalEntry();
            entry.SetHasTail(false);
            entry.SetDescriptor(flags);
            // A flag payload takes precedence over a short record when a piece has both.
            if ((int)flagPayloadIndexes[i] != -1)
            {
                entry.SetHasTail(true);
                entry.SetPayload((ValueRecord)(FlagPayload)flagPayloads[(int)flagPayloadIndexes[i]]);
            }
            else if ((int)shortRecordIndexes[i] != -1)
            {
                entry.SetHasTail(true);
                entry.SetPayload((ValueRecord)(FlaggedShortRecord)shortRecords[(int)shortRecordIndexes[i]]);
            }
            records.Lengths.Add(entry);
        }
        // Pads to the next 512-byte boundary. For example, at position 1300, 1300 >> 9 is 2 and 3
        // << 9 is 1536, so 236 zero bytes are written. The padding is at most 511, which fits the
        // short.
        if (archive.TempWriter().BaseStream.Position % 512L != 0L)
        {
            int block = (int)(archive.TempWriter().BaseStream.Position >> 9);
            short padding = (short)(((block + 1) << 9) - archive.TempWriter().BaseStream.Position);
            archive.TempWriter().Write(new byte[(int)padding]);
        }
        records.Offsets.Add(textOffsets[textOffsets.Count - 1]);
        ObjectListComparer table = new ObjectListComparer();
        LongRecord record = new LongRecord();
        record.SetPayload(records);
        record.SetOffset((long)records.DataSize);
        table.abiu = record;
        foreach (EntryListRecord item in entries)
        {
            WrapperRecord wrapper = new WrapperRecord();
            wrapper.Payload = item;
            table.abit.Add(wrapper);
        }
        archive.RecordEntry = table;
        archive.Model().zis = text.Length;
    }

    /// <summary>
    /// An exact piece start returns that piece's offset. Otherwise the preceding piece is used and
    /// its byte distance is halved for UTF-16: a UTF-16 piece at 1024 starting at offset 0 maps
    /// position 1100 to 76 bytes, so 38 characters. A distance beyond the piece's end throws
    /// ArgumentException.
    /// </summary>
    public long ToTextOffset(long position)
    {
        int index = filePositions.BinarySearch(position);
        if (index >= 0)
        {
            return (long)textOffsets[index];
        }
        index = ~index - 1;
        long delta = position - (long)filePositions[index];
        if (!(bool)compressedFlags[index])
        {
            delta /= 2L;
        }
        if (delta <= (long)textOffsets[index + 1] - (long)textOffsets[index])
        {
            return (long)textOffsets[index] + delta;
        }
        throw new ArgumentException();
    }

    /// <summary>
    /// The closing boundary has no stream position of its own, so it resolves through the last
    /// piece. With offsets [0,300] and one UTF-16 piece at 1024, offset 300 hits index 1, which
    /// equals filePositions.Count, and so returns 1024 + 600 = 1624.
    /// </summary>
    public long ToStreamPosition(long offset)
    {
        int index = textOffsets.BinarySearch(offset);
        if (index >= 0 && index != filePositions.Count)
        {
            return (long)filePositions[index];
        }
        if (index < 0)
        {
            index = ~index;
        }
        index--;
        long delta = offset - (long)textOffsets[index];
        if (!(bool)compressedFlags[index])
        {
            delta *= 2L;
        }
        return (long)filePositions[index] + delta;
    }

    /// <summary>
    /// Linear search by Equals, so that ReadFrom stores identical payloads once.
    /// </summary>
    int FindFlagPayload(FlagPayload value)
    {
        for (int i = 0; i < flagPayloads.Count; i++)
        {
            if (flagPayloads[i].Equals(value))
            {
                return i;
            }
        }
        return -1;
    }

    int FindShortRecord(FlaggedShortRecord value)
    {
        for (int i = 0; i < shortRecords.Count; i++)
        {
            if (shortRecords[i].Equals(value))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Reset leaves text untouched, so each piece's decoded characters are appended to whatever
    /// text already holds.
    /// </summary>
    public void ReadFrom(DocumentArchive archive)
    {
        Reset();
        archive.BaseReader().BaseStream.Seek(archive.Model().zlq, SeekOrigin.Begin);
        ObjectListComparer table = new ObjectListComparer();
        table.__n5feceb66ffc86f38d952786c(archive.BaseReader);
        foreach (WrapperRecord wrapper in table.abit)
        {
            entries.Add(wrapper.Payload);
        }
        ListRecord records = table.abiu.GetPayload();
        for (int i = 0; i < records.Offsets.Count - 1; i++)
        {
            textOffsets.Add(records.Offsets[i]);
            OptionalEntry entry = (OptionalEntry)records.Lengths[i];
            compressedFlags.Add(entry.GetDescriptor().Flagged);
            if (entry.GetPayload() == null)
            {
                flagPayloadIndexes.Add(-1);
                shortRecordIndexes.Add(-1);
            }
            else if (!entry.GetPayload().GetType().Equals(typeof(FlagPayload)))
            {
                int shortIndex = FindShortRecord((FlaggedShortRecord)(object)entry.GetPayload());
                if (shortIndex == -1)
                {
                    shortIndex = shortRecords.Add(entry.GetPayload());
                }
                shortRecordIndexes.Add(shortIndex);
                flagPayloadIndexes.Add(-1);
            }
            else
            {
                int flagIndex = FindFlagPayload((FlagPayload)(object)entry.GetPayload());
                if (flagIndex == -1)
                {
                    flagIndex = flagPayloads.Add(entry.GetPayload());
                }
                flagPayloadIndexes.Add(flagIndex);
                shortRecordIndexes.Add(-1);
            }
            long length = (long)records.Offsets[i + 1] - (long)records.Offsets[i];
            // Unflagged pieces are read at the payload position as 2 bytes per character; flagged
            // ones at half the payload as 1 byte per character.
            if (!entry.GetDescriptor().Flagged)
            {
                archive.MainReader().BaseStream.Position = entry.GetDescriptor().Payload;
                filePositions.Add(archive.MainReader().BaseStream.Position);
                if (archive.Offset == 0L)
                {
                    archive.Offset = archive.MainReader().BaseStream.Position;
                }
                byte[] unicodeBytes = archive.MainReader().ReadBytes((int)length * 2);
                text += Encoding.Unicode.GetString(unicodeBytes);
            }
            else
            {
                archive.MainReader().BaseStream.Position = entry.GetDescriptor().Payload / 2L;
                filePositions.Add(archive.MainReader().BaseStream.Position);
                if (archive.Offset == 0L)
                {
                    archive.Offset = archive.MainReader().BaseStream.Position;
                }
                byte[] ansiBytes = archive.MainReader().ReadBytes((int)length);
                text += Encoding.GetEncoding(1252).GetString(ansiBytes);
            }
        }
        // The closing boundary is restored, so textOffsets again has one entry more than there are
        // pieces.
        textOffsets.Add(records.Offsets[records.Offsets.Count - 1]);
    }
}
