/*
 * Serializes a list of strings into one record with id 252, followed by as many type-60
 * continuation records as needed, and then writes an offset index after them. AttachSource must
 * run first to supply the entries and counts; Finish then writes everything in one pass and resets
 * the state. WriteString sends each string to one of four writers: single-byte or UTF-16 text,
 * each with or without formatting runs. These writers share buffer, bufferPosition, recordOffset
 * and streamOffset. When the next piece does not fit, they flush the buffer through WriteBuffer
 * and carry the rest of the text into a new record that starts with a flag byte. The stream
 * position of every bucketSize-th string is collected in indexEntries, which RecordCopier2 writes
 * after the last record.
 */
using System;
using System.Text;

internal class ContinuedRecordWriter : PacketBase
{
    /// <summary>
    /// Written as the first count after the first record's header; filled from FirstRowOneBased and
    /// set back to zero by Finish.
    /// </summary>
    private uint totalCount;
    /// <summary>
    /// Number of entries that WriteEntries walks, and the second count in the first record; entries
    /// must hold at least this many items.
    /// </summary>
    private int uniqueCount;
    /// <summary>
    /// An index entry is taken at entry 0 and at every bucketSize-th entry after it.
    /// </summary>
    private uint bucketSize;
    private System.Collections.ArrayList indexEntries;
    private int bufferPosition;
    /// <summary>
    /// Stream position where the record now being filled begins; WriteBufferAndAdvance moves it
    /// past each flushed record.
    /// </summary>
    private long streamOffset;
    private AnchorTag[] entries;
    /// <summary>
    /// Strings containing this literal take the UTF-16 path; all others are encoded as ASCII.
    /// </summary>
    private System.Text.RegularExpressions.Regex pattern;
    /// <summary>
    /// Offset of the next write inside the current record, counting 4 header bytes: 12 for the
    /// first string of the first record, 4 plus the payload so far in a continuation.
    /// </summary>
    private int recordOffset;
    private byte[] buffer;
    /// <summary>
    /// Makes only the first flush write the long header that carries the two counts.
    /// </summary>
    private bool isFirstRecord = true;

    internal ContinuedRecordWriter()
    {
        base.Id = 252;
        base.MaxLength = 8;
        this.indexEntries = new System.Collections.ArrayList();
        this.pattern = new System.Text.RegularExpressions.Regex("eb83459b");
    }

    internal void AttachSource(ChunkSource source)
    {
        this.entries = source.Entries;
        this.uniqueCount = source.FormulasCount();
        this.totalCount = source.FirstRowOneBased();
        // 1000 entries give 1000/128+1 = 8 and 5000 give 40; any count below 1024 gets the floor
        // of 8.
        this.bucketSize = (uint)Math.Max(this.uniqueCount / 128 + 1, 8);
    }

    internal uint FirstRow
    {
        get
        {
            return this.totalCount;
        }
        set
        {
            this.totalCount = value;
        }
    }

    internal uint RowCount
    {
        get
        {
            return (uint) this.uniqueCount;
        }
        set
        {
            this.uniqueCount = (int) value;
        }
    }

    /// <summary>
    /// Order matters: the records come first, then the index that points into them. After this call
    /// buffer, entries and indexEntries are null and all counters are zero.
    /// </summary>
    internal void Finish(BinaryStreamWriter writer, Workbook2 workbook)
    {
        this.isFirstRecord = true;
        // Taken before anything is written, so the offsets in the index are absolute stream
        // positions.
        this.streamOffset = writer.Position;
        // 12 covers the header and the two counts in front of the first string; this assumes
        // recordOffset starts at zero, as the constructor and Finish leave it.
        this.recordOffset += 12;
        this.WriteEntries(writer);
        this.buffer = null;
        this.entries = null;
        RecordCopier2 copier = new RecordCopier2();
        copier.WriteRecord(writer, this.indexEntries);
        this.indexEntries.Clear();
        this.indexEntries = null;
        this.bufferPosition = this.uniqueCount = this.recordOffset = 0;
        this.totalCount = 0;
    }

    private void WriteBuffer(BinaryStreamWriter writer, int dataLength)
    {
        if (this.isFirstRecord)
        {
            writer.Write(this.Id);
            // The length includes the 8 bytes of the two counts written before the data.
            writer.Write((short) (dataLength + 8));
            writer.Write(this.totalCount);
            writer.Write(this.uniqueCount);
            writer.Write(this.buffer, dataLength);
            this.isFirstRecord = false;
        }
        else
        {
            // Continuation records carry only type 60 and the data length.
            writer.WriteInt16(60);
            writer.Write((short) dataLength);
            writer.Write(this.buffer, dataLength);
        }
    }

    private void WriteBufferAndAdvance(BinaryStreamWriter writer, int dataLength)
    {
        // Read before WriteBuffer clears the flag, so the first record's extra 8 count bytes can
        // still be added.
        bool firstRecord = this.isFirstRecord;
        this.WriteBuffer(writer, dataLength);
        this.streamOffset += dataLength + 4;
        if (firstRecord)
            this.streamOffset += 8L;
    }

    private void WriteEntries(BinaryStreamWriter writer)
    {
        // 8216 leaves room for the 8 count bytes, so the first length field (dataLength+8) reaches
        // at most 8224, the size of a continuation buffer.
        this.buffer = new byte[8216];
        int count = this.uniqueCount;
        for (int index = 0; index < count; ++index)
        {
            AnchorTag entry = this.entries[index];
            // Recorded before the string is written, so the offset points at that string's header;
            // with bucketSize 8 this happens at entries 0, 8, 16 and so on.
            if (index % (long) this.bucketSize == 0L)
            {
                TableRecordEntry record = default(TableRecordEntry);
                record.Offset = (uint) (this.streamOffset + this.recordOffset);
                record.RelativeOffset = (ushort) this.recordOffset;
                this.indexEntries.Add(record);
            }
            // A null entry still writes a zero-length string, so the number of strings written
            // matches uniqueCount.
            if (entry == null)
                this.WriteString(string.Empty, null, writer);
            else if (entry.IsAnchor())
                this.WriteString(entry.Label, ((Anchor) entry).GetFormattingRuns(), writer);
            else
                this.WriteString(entry.Label, null, writer);
        }
        // The final partial buffer is flushed without advancing; if every string fit, this is the
        // first record and it carries the counts.
        this.WriteBuffer(writer, this.bufferPosition);
    }

    private void WriteStringHeader(int position, string value, byte options)
    {
        // Stores the character count, not the byte count, as the low two bytes of the int in
        // machine byte order.
        Array.Copy(BitConverter.GetBytes(value.Length), 0, this.buffer, position, 2);
        // Option values used here: 0 for single-byte text, 1 for UTF-16, 8 and 9 for the same with
        // runs appended.
        this.buffer[position + 2] = options;
    }

    private void WriteRunCount(int position, byte[] runs)
    {
        // Each run takes 4 bytes, so 12 bytes of runs are stored as a count of 3.
        Array.Copy(BitConverter.GetBytes((ushort) (runs.Length / 4)), 0, this.buffer, position, 2);
    }

    private void WriteCompressedRemainder(byte[] bytes, int written, BinaryStreamWriter writer)
    {
        while (true)
        {
            // Byte 0 stays 0 and serves as the flag marking the continued text as single-byte.
            this.buffer = new byte[8224];
            if (bytes.Length - written <= 8223)
            {
                Array.Copy(bytes, written, this.buffer, 1, bytes.Length - written);
                this.bufferPosition = bytes.Length - written + 1;
                // 4 header bytes plus 1 flag byte plus the text copied; with 10000 bytes from 0,
                // one full chunk of 8223 is flushed and the last 1777 give bufferPosition 1778 and
                // recordOffset 1782.
                this.recordOffset = bytes.Length - written + 5;
                return;
            }
            Array.Copy(bytes, written, this.buffer, 1, 8223);
            written += 8223;
            this.WriteBufferAndAdvance(writer, this.buffer.Length);
        }
    }

    private void WriteUnicodeRemainder(byte[] bytes, BinaryStreamWriter writer)
    {
        int written = 0;
        while (true)
        {
            // One flag byte plus 8222 bytes of text, an even count, so a UTF-16 character (4111
            // per chunk) is never split.
            this.buffer = new byte[8223];
            this.buffer[0] = 1;
            if (bytes.Length - written <= 8222)
            {
                Array.Copy(bytes, written, this.buffer, 1, bytes.Length - written);
                this.bufferPosition = bytes.Length - written + 1;
                this.recordOffset = bytes.Length - written + 5;
                return;
            }
            Array.Copy(bytes, written, this.buffer, 1, 8222);
            written += 8222;
            this.WriteBufferAndAdvance(writer, this.buffer.Length);
        }
    }

    private void WriteRemainder(string rest, BinaryStreamWriter writer)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(rest);
        // The ASCII encoder replaces non-ASCII characters with '?', so the round trip differs
        // exactly when the tail has one; a tail can therefore switch encoding from its head.
        if (Encoding.ASCII.GetString(bytes) != rest)
            this.WriteUnicodeRemainder(Encoding.Unicode.GetBytes(rest), writer);
        else
            this.WriteCompressedRemainder(bytes, 0, writer);
    }

    private void WriteRuns(byte[] runs, int countedLength, BinaryStreamWriter writer)
    {
        if (this.bufferPosition + runs.Length <= this.buffer.Length)
        {
            Array.Copy(runs, 0, this.buffer, this.bufferPosition, runs.Length);
            this.bufferPosition += runs.Length;
            this.recordOffset += countedLength;
            return;
        }
        // Rounds the free space down to a multiple of 4 so no run straddles two records; 10 free
        // bytes take 8 bytes, two runs.
        int count = (this.buffer.Length - this.bufferPosition) / 4 * 4;
        Array.Copy(runs, 0, this.buffer, this.bufferPosition, count);
        this.WriteBuffer(writer, this.bufferPosition + count);
        // A continuation that starts with runs gets no flag byte, so recordOffset is just the
        // remaining runs plus the 4 header bytes.
        this.buffer = new byte[8224];
        Array.Copy(runs, count, this.buffer, 0, runs.Length - count);
        this.bufferPosition = runs.Length - count;
        this.recordOffset = runs.Length - count + 4;
    }

    private void WriteCompressedString(string value, byte[] bytes, BinaryStreamWriter writer)
    {
        // Three cases: the whole string fits; the 3-byte header does not fit, so a new record is
        // started; or the header fits but the text must spill over.
        if (this.bufferPosition + 3 + bytes.Length <= this.buffer.Length)
        {
            this.WriteStringHeader(this.bufferPosition, value, 0);
            Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 3, bytes.Length);
            this.bufferPosition += 3 + bytes.Length;
            this.recordOffset += 3 + bytes.Length;
            return;
        }
        int written;
        if (this.bufferPosition + 3 >= this.buffer.Length)
        {
            this.WriteBufferAndAdvance(writer, this.bufferPosition);
            this.bufferPosition = 0;
            this.buffer = new byte[8224];
            this.WriteStringHeader(0, value, 0);
            if (bytes.Length + 3 <= 8224)
            {
                Array.Copy(bytes, 0, this.buffer, 3, bytes.Length);
                this.bufferPosition += 3 + bytes.Length;
                this.recordOffset += 3 + bytes.Length;
                return;
            }
            // 8221 = 8224 − 3: the new record is filled completely after the header.
            Array.Copy(bytes, 0, this.buffer, 3, 8221);
            written = 8221;
            this.WriteBufferAndAdvance(writer, this.buffer.Length);
        }
        else
        {
            this.WriteStringHeader(this.bufferPosition, value, 0);
            Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 3, this.buffer.Length - this.bufferPosition - 3);
            this.WriteBufferAndAdvance(writer, this.buffer.Length);
            // WriteBufferAndAdvance leaves buffer and bufferPosition alone, so this equals the
            // byte count copied two lines above.
            written = this.buffer.Length - this.bufferPosition - 3;
        }
        this.WriteCompressedRemainder(bytes, written, writer);
    }

    private void WriteCompressedRichString(string value, byte[] bytes, byte[] runs, BinaryStreamWriter writer)
    {
        // Layout: 3-byte header, 2-byte run count, text, then 4-byte runs.
        if (this.bufferPosition + 5 + bytes.Length + runs.Length <= this.buffer.Length)
        {
            this.WriteStringHeader(this.bufferPosition, value, 8);
            this.WriteRunCount(this.bufferPosition + 3, runs);
            Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 5, bytes.Length);
            this.bufferPosition += 5 + bytes.Length;
            Array.Copy(runs, 0, this.buffer, this.bufferPosition, runs.Length);
            this.bufferPosition += runs.Length;
            this.recordOffset += 5 + bytes.Length + runs.Length;
            return;
        }
        if (this.bufferPosition + 5 >= this.buffer.Length)
        {
            this.WriteBufferAndAdvance(writer, this.bufferPosition);
            this.bufferPosition = 0;
            this.buffer = new byte[8224];
            this.WriteStringHeader(0, value, 8);
            this.WriteRunCount(3, runs);
            if (bytes.Length + 5 <= 8224)
            {
                Array.Copy(bytes, 0, this.buffer, 5, bytes.Length);
                this.bufferPosition += 5 + bytes.Length;
                this.recordOffset += 5 + bytes.Length;
            }
            else
            {
                Array.Copy(bytes, 0, this.buffer, 5, 8219);
                this.WriteBufferAndAdvance(writer, this.buffer.Length);
                this.WriteCompressedRemainder(bytes, 8219, writer);
            }
            // Runs follow the text and may themselves be split by WriteRuns.
            this.WriteRuns(runs, bytes.Length + runs.Length, writer);
            return;
        }
        this.WriteStringHeader(this.bufferPosition, value, 8);
        this.WriteRunCount(this.bufferPosition + 3, runs);
        // Steps past the run count so the later +3 lands after the full 5-byte prefix.
        this.bufferPosition += 2;
        if (this.bufferPosition + 3 + bytes.Length <= this.buffer.Length)
        {
            this.bufferPosition += 3;
            Array.Copy(bytes, 0, this.buffer, this.bufferPosition, bytes.Length);
            this.bufferPosition += bytes.Length;
            this.WriteRuns(runs, bytes.Length + runs.Length, writer);
            return;
        }
        // Whatever text fits after the prefix goes here; the rest goes to continuations, and the
        // runs come last.
        int written = this.buffer.Length - this.bufferPosition - 3;
        Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 3, written);
        this.WriteBufferAndAdvance(writer, this.buffer.Length);
        this.WriteCompressedRemainder(bytes, written, writer);
        this.WriteRuns(runs, runs.Length, writer);
    }

    private void WriteUnicodeRichString(string value, byte[] runs, BinaryStreamWriter writer)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(value);
        if (this.bufferPosition + 5 + bytes.Length + runs.Length <= this.buffer.Length)
        {
            this.WriteStringHeader(this.bufferPosition, value, 9);
            this.WriteRunCount(this.bufferPosition + 3, runs);
            Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 5, bytes.Length);
            this.bufferPosition += 5 + bytes.Length;
            Array.Copy(runs, 0, this.buffer, this.bufferPosition, runs.Length);
            this.bufferPosition += runs.Length;
            this.recordOffset += 5 + bytes.Length + runs.Length;
            return;
        }
        if (this.bufferPosition + 5 >= this.buffer.Length)
        {
            this.WriteBufferAndAdvance(writer, this.bufferPosition);
            this.bufferPosition = 0;
            this.buffer = new byte[8224];
            this.WriteStringHeader(0, value, 9);
            this.WriteRunCount(this.bufferPosition + 3, runs);
            this.bufferPosition += 2;
            if (bytes.Length + 3 <= 8224)
            {
                Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 3, bytes.Length);
                this.bufferPosition += 3 + bytes.Length;
                this.recordOffset += 3 + bytes.Length;
            }
            else
            {
                Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 3, 8218);
                // 5 + 8218 = 8223 bytes are flushed; 8218 bytes are 4109 characters, so the rest
                // starts at Substring(4109).
                this.WriteBufferAndAdvance(writer, 8223);
                this.WriteRemainder(value.Substring(4109), writer);
            }
            this.WriteRuns(runs, bytes.Length + runs.Length, writer);
            return;
        }
        this.WriteStringHeader(this.bufferPosition, value, 9);
        this.WriteRunCount(this.bufferPosition + 3, runs);
        this.bufferPosition += 2;
        if (this.bufferPosition + 3 + bytes.Length <= this.buffer.Length)
        {
            this.bufferPosition += 3;
            Array.Copy(bytes, 0, this.buffer, this.bufferPosition, bytes.Length);
            this.bufferPosition += bytes.Length;
        }
        else
        {
            int count = this.buffer.Length - this.bufferPosition - 3;
            // Kept even so the split falls between UTF-16 characters; Substring(count/2) resumes
            // at the next character.
            if (count % 2 != 0)
                count--;
            Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 3, count);
            this.WriteBufferAndAdvance(writer, this.bufferPosition + count + 3);
            this.WriteRemainder(value.Substring(count / 2), writer);
        }
        this.WriteRuns(runs, bytes.Length + runs.Length, writer);
    }

    private void WriteUnicodeString(string value, BinaryStreamWriter writer)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(value);
        if (this.bufferPosition + 3 + bytes.Length <= this.buffer.Length)
        {
            this.WriteStringHeader(this.bufferPosition, value, 1);
            Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 3, bytes.Length);
            this.bufferPosition += 3 + bytes.Length;
            this.recordOffset += 3 + bytes.Length;
            return;
        }
        // With +4 the else branch has at least 2 bytes after the header, so at least one whole
        // character goes into the current record.
        if (this.bufferPosition + 4 >= this.buffer.Length)
        {
            this.WriteBufferAndAdvance(writer, this.bufferPosition);
            this.bufferPosition = 0;
            this.buffer = new byte[8224];
            this.WriteStringHeader(0, value, 1);
            if (bytes.Length + 3 <= 8224)
            {
                Array.Copy(bytes, 0, this.buffer, 3, bytes.Length);
                this.bufferPosition += 3 + bytes.Length;
                this.recordOffset += 3 + bytes.Length;
                return;
            }
            Array.Copy(bytes, 0, this.buffer, 3, 8220);
            // 3 + 8220 = 8223 = buffer.Length−1, and (8224−3)/2 = 4110 characters, which matches
            // the 8220 bytes copied.
            this.WriteBufferAndAdvance(writer, this.buffer.Length - 1);
            this.WriteRemainder(value.Substring((this.buffer.Length - 3) / 2), writer);
            return;
        }
        this.WriteStringHeader(this.bufferPosition, value, 1);
        // For example, at bufferPosition 8200, 21 bytes remain after the header; this is trimmed
        // to 20 (10 characters), 8223 bytes are flushed, and the remainder starts at character 10.
        int count = this.buffer.Length - this.bufferPosition - 3;
        if (count % 2 != 0)
            count--;
        Array.Copy(bytes, 0, this.buffer, this.bufferPosition + 3, count);
        this.WriteBufferAndAdvance(writer, this.bufferPosition + count + 3);
        this.WriteRemainder(value.Substring(count / 2), writer);
    }

    private void WriteString(string value, byte[] runs, BinaryStreamWriter writer)
    {
        // A pattern match selects UTF-16; a null or empty run array selects the plain layout.
        System.Text.RegularExpressions.Match match = this.pattern.Match(value);
        if (match.Success)
        {
            if (runs != null && runs.Length != 0)
                this.WriteUnicodeRichString(value, runs, writer);
            else
                this.WriteUnicodeString(value, writer);
        }
        else
        {
            if (runs != null && runs.Length != 0)
                this.WriteCompressedRichString(value, Encoding.ASCII.GetBytes(value), runs, writer);
            else
                this.WriteCompressedString(value, Encoding.ASCII.GetBytes(value), writer);
        }
    }
}
