/*
 * Serializes a table of strings into one leading record followed by records tagged 60, then writes
 * an index of Stamp values through EntryListRecord. Initialize must run first to take the counts
 * and slots from an EntryTable2; Finish then drives WriteStrings, which picks one of four encoders
 * per string (single-byte or UTF-16, each with or without run bytes). The encoders share buffer,
 * bufferLength, recordOffset and streamBase. When text or runs reach the end of buffer they flush
 * a record and carry the rest on into a fresh buffer. Every bucketSize-th string gets a Stamp
 * holding its stream position and its offset inside the current record.
 */
using System;
using System.Collections;
using System.Text;

internal class SharedStringWriter : PacketBase
{
    /// <summary>
    /// Count taken from the table's TotalRefCount and written as the first 4-byte count of the
    /// leading record; CurrentOffset reads and writes it.
    /// </summary>
    private uint totalCount;

    /// <summary>
    /// Number of slots written by WriteStrings and the second count in the leading record;
    /// TotalSize reads and writes it.
    /// </summary>
    private int uniqueCount;

    /// <summary>
    /// Stamp interval: a Stamp is recorded before string 0 and then before every bucketSize-th
    /// string.
    /// </summary>
    private uint bucketSize;

    private ArrayList stamps;

    /// <summary>
    /// Bytes of buffer filled so far; it is the payload length passed to WriteRecord or
    /// FlushRecord.
    /// </summary>
    private int bufferLength;

    /// <summary>
    /// Stream position that recordOffset is added to when a Stamp is built; FlushRecord advances it
    /// by each flushed payload plus its 4 header bytes.
    /// </summary>
    private long streamBase;

    private RecordKey[] entries;

    private System.Text.RegularExpressions.Regex pattern;

    private bool isFirstRecord = true;

    /// <summary>
    /// Byte position inside the current record, header included; Finish starts it at 12, and
    /// continuation records restart it at 4 or 5.
    /// </summary>
    private int recordOffset;

    private byte[] buffer;

    internal SharedStringWriter()
    {
        Tag(252);
        Size(8);
        this.stamps = new ArrayList();
        // WriteString sends text that matches this pattern to the UTF-16 encoders and any other
        // text to the single-byte ones.
        this.pattern = new System.Text.RegularExpressions.Regex("|(?'serv'http:/|https:/|file:/|mailto:)/(?'serl'.+/)*(?'file'[^#]+)#?(?'mark'.+)?|(?'file'[^#]+)#(?'mark'.+)|(?'file'[^#]*)|#(?'mark'.+)");
    }

    internal void Initialize(EntryTable2 table)
    {
        this.uniqueCount = table.Count;
        this.totalCount = table.TotalRefCount;
        this.entries = table.slots;
        // Example: 1000 strings give 1000/128+1 = 8, so a stamp every 8 strings; 5000 strings give
        // 39+1 = 40, so 125 stamps.
        this.bucketSize = (uint)Math.Max(this.uniqueCount / 128 + 1, 8);
    }

    internal uint CurrentOffset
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

    internal uint TotalSize
    {
        get
        {
            return (uint)this.uniqueCount;
        }
        set
        {
            this.uniqueCount = (int)value;
        }
    }

    /// <summary>
    /// Requires Initialize first. After this runs, buffer, entries and stamps are null and all
    /// counts are zero.
    /// </summary>
    internal void Finish(BinaryStreamWriter writer, WorkbookContext context)
    {
        this.isFirstRecord = true;
        this.streamBase = writer.GetPosition();
        // Skips the 4-byte record header and the two 4-byte counts that precede the first string
        // in the leading record.
        this.recordOffset += 12;
        this.WriteStrings(writer);
        this.buffer = null;
        this.entries = null;
        // The stamp list is written only after all strings, because their positions are known only
        // once the strings have been laid out.
        EntryListRecord record = new EntryListRecord();
        record.WriteEntries(writer, this.stamps);
        this.stamps.Clear();
        this.stamps = null;
        this.bufferLength = this.uniqueCount = this.recordOffset = 0;
        this.totalCount = 0u;
    }

    /// <summary>
    /// The leading record carries Tag(), a size that includes the 8 bytes of the two counts, and
    /// then those counts. Every later record has tag 60 and its bare payload length.
    /// </summary>
    private void WriteRecord(BinaryStreamWriter writer, int length)
    {
        if (this.isFirstRecord)
        {
            writer.Write(Tag());
            writer.Write((short)(length + 8));
            writer.Write(this.totalCount);
            writer.Write(this.uniqueCount);
            writer.Write(this.buffer, length);
            this.isFirstRecord = false;
            return;
        }
        writer.WriteInt16(60);
        writer.Write((short)length);
        writer.Write(this.buffer, length);
    }

    /// <summary>
    /// Writes a record and moves streamBase past it. The isFirstRecord test runs after WriteRecord
    /// has already cleared that flag.
    /// </summary>
    private void FlushRecord(BinaryStreamWriter writer, int length)
    {
        this.WriteRecord(writer, length);
        this.streamBase += length + 4;
        if (this.isFirstRecord)
        {
            this.streamBase += 8L;
        }
    }

    private void WriteStrings(BinaryStreamWriter writer)
    {
        // The first buffer is 8 bytes smaller than the 8224-byte continuation buffers, so the two
        // counts plus the strings fit the same payload limit.
        this.buffer = new byte[8216];
        int count = this.uniqueCount;
        for (int i = 0; i < count; i++)
        {
            RecordKey entry = this.entries[i];
            // The stamp is taken before the string is encoded, so it points at the string's first
            // header byte even if that string later spills into another record.
            if (i % this.bucketSize == 0L)
            {
                Stamp stamp = default(Stamp);
                stamp.Timestamp = (uint)(this.streamBase + this.recordOffset);
                stamp.Sequence = (ushort)this.recordOffset;
                this.stamps.Add(stamp);
            }
            // A null slot is written as an empty string, so the slot numbering of later strings
            // stays intact.
            if (entry == null)
            {
                this.WriteString("", null, writer);
            }
            else if (entry.IsRecord())
            {
                // Entries that report IsRecord are cast to PayloadResource, and their payload
                // becomes the run bytes appended after the text.
                this.WriteString(entry.Name, ((PayloadResource)(object)entry).GetPayload(), writer);
            }
            else
            {
                this.WriteString(entry.Name, null, writer);
            }
        }
        // Writes whatever the last string left in buffer, even when bufferLength is 0.
        this.WriteRecord(writer, this.bufferLength);
    }

    /// <summary>
    /// A null or empty runs array counts as no runs, so only the plain encoders are used.
    /// </summary>
    private void WriteString(string text, byte[] runs, BinaryStreamWriter writer)
    {
        System.Text.RegularExpressions.Match match = this.pattern.Match(text);
        if (match.Success)
        {
            if (runs != null && runs.Length != 0)
            {
                this.WriteUnicodeRichString(text, runs, writer);
                return;
            }
            this.WriteUnicodeString(text, writer);
            return;
        }
        if (runs != null && runs.Length != 0)
        {
            this.WriteCompressedRichString(text, Encoding.ASCII.GetBytes(text), runs, writer);
            return;
        }
        this.WriteCompressedString(text, Encoding.ASCII.GetBytes(text), writer);
    }

    /// <summary>
    /// Continues single-byte text from offset in fresh 8224-byte records. Byte 0 of each new array
    /// stays 0 as the option byte, so up to 8223 characters fit per record.
    /// </summary>
    private void WriteCompressedTail(byte[] bytes, int offset, BinaryStreamWriter writer)
    {
        while (true)
        {
            this.buffer = new byte[8224];
            if (bytes.Length - offset <= 8223)
            {
                Array.Copy(bytes, offset, this.buffer, 1, bytes.Length - offset);
                this.bufferLength = bytes.Length - offset + 1;
                // Example: 20000 bytes left are flushed as 8223, then 8223, and the last 3554 stay
                // in buffer. That gives bufferLength 3555 and recordOffset 3559 (4 header, 1
                // option, 3554 text).
                this.recordOffset = bytes.Length - offset + 5;
                return;
            }
            Array.Copy(bytes, offset, this.buffer, 1, 8223);
            offset += 8223;
            this.FlushRecord(writer, this.buffer.Length);
        }
    }

    /// <summary>
    /// Continues UTF-16 bytes in records whose option byte is 1. The 8222 bytes per record are an
    /// even count, so no character is split.
    /// </summary>
    private void WriteUnicodeTail(byte[] bytes, BinaryStreamWriter writer)
    {
        int offset = 0;
        while (true)
        {
            // Whatever this leaves unflushed sits in an 8223-byte buffer, so later strings in that
            // record have one byte less room.
            this.buffer = new byte[8223];
            this.buffer[0] = 1;
            if (bytes.Length - offset <= 8222)
            {
                Array.Copy(bytes, offset, this.buffer, 1, bytes.Length - offset);
                this.bufferLength = bytes.Length - offset + 1;
                this.recordOffset = bytes.Length - offset + 5;
                return;
            }
            Array.Copy(bytes, offset, this.buffer, 1, 8222);
            offset += 8222;
            this.FlushRecord(writer, this.buffer.Length);
        }
    }

    /// <summary>
    /// Each continuation record states its own option byte, so a UTF-16 string whose remainder is
    /// all ASCII continues as single bytes.
    /// </summary>
    private void WriteTextTail(string rest, BinaryStreamWriter writer)
    {
        byte[] data = Encoding.ASCII.GetBytes(rest);
        // Encoding.ASCII replaces non-ASCII characters with '?', so a failed round trip means the
        // remainder needs UTF-16.
        if (Encoding.ASCII.GetString(data) != rest)
        {
            this.WriteUnicodeTail(Encoding.Unicode.GetBytes(rest), writer);
            return;
        }
        this.WriteCompressedTail(data, 0, writer);
    }

    /// <summary>
    /// textLength is added to recordOffset here because the callers copy the text without counting
    /// it there.
    /// </summary>
    private void WriteRuns(byte[] runs, int textLength, BinaryStreamWriter writer)
    {
        if (this.bufferLength + runs.Length <= this.buffer.Length)
        {
            Array.Copy(runs, 0, this.buffer, this.bufferLength, runs.Length);
            this.bufferLength += runs.Length;
            this.recordOffset += textLength + runs.Length;
            return;
        }
        // Only whole 4-byte runs stay in the full record. Example: 14 bytes free gives 12, so 3
        // runs stay and the rest start the next buffer at index 0.
        int count = (this.buffer.Length - this.bufferLength) / 4 * 4;
        Array.Copy(runs, 0, this.buffer, this.bufferLength, count);
        this.WriteRecord(writer, this.bufferLength + count);
        this.buffer = new byte[8224];
        Array.Copy(runs, count, this.buffer, 0, runs.Length - count);
        this.bufferLength = runs.Length - count;
        // The new record's offset counts its 4 header bytes; it has no option byte before the
        // runs.
        this.recordOffset = runs.Length - count + 4;
    }

    /// <summary>
    /// Header is the first two bytes of BitConverter's int length (the low 16 bits on little-endian
    /// machines), then option byte 0, then one byte per character.
    /// </summary>
    private void WriteCompressedString(string text, byte[] bytes, BinaryStreamWriter writer)
    {
        if (this.bufferLength + 3 + bytes.Length <= this.buffer.Length)
        {
            Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, this.bufferLength, 2);
            this.buffer[this.bufferLength + 2] = 0;
            Array.Copy(bytes, 0, this.buffer, this.bufferLength + 3, bytes.Length);
            this.bufferLength += 3 + bytes.Length;
            this.recordOffset += 3 + bytes.Length;
            return;
        }
        int offset;
        // When not even the 3-byte header fits, the string starts a fresh record instead of
        // splitting its header across two.
        if (this.bufferLength + 3 >= this.buffer.Length)
        {
            this.FlushRecord(writer, this.bufferLength);
            this.bufferLength = 0;
            this.buffer = new byte[8224];
            Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, 0, 2);
            this.buffer[2] = 0;
            if (bytes.Length + 3 <= 8224)
            {
                Array.Copy(bytes, 0, this.buffer, 3, bytes.Length);
                this.bufferLength += 3 + bytes.Length;
                this.recordOffset += 3 + bytes.Length;
                return;
            }
            // 3 header bytes plus 8221 text bytes fill the 8224-byte record exactly;
            // WriteCompressedTail resumes at byte 8221.
            Array.Copy(bytes, 0, this.buffer, 3, 8221);
            offset = 8221;
            this.FlushRecord(writer, this.buffer.Length);
        }
        else
        {
            // The header fits, so as much text as fits goes into this record. The offset below is
            // computed from the unchanged bufferLength and so equals the bytes just copied.
            Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, this.bufferLength, 2);
            this.buffer[this.bufferLength + 2] = 0;
            Array.Copy(bytes, 0, this.buffer, this.bufferLength + 3, this.buffer.Length - this.bufferLength - 3);
            this.FlushRecord(writer, this.buffer.Length);
            offset = this.buffer.Length - this.bufferLength - 3;
        }
        this.WriteCompressedTail(bytes, offset, writer);
    }

    /// <summary>
    /// Same layout as the plain form with option byte 8 and a 2-byte run count (runs.Length/4, 4
    /// bytes per run) before the text, and the runs after it.
    /// </summary>
    private void WriteCompressedRichString(string text, byte[] bytes, byte[] runs, BinaryStreamWriter writer)
    {
        if (this.bufferLength + 5 + bytes.Length + runs.Length <= this.buffer.Length)
        {
            Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, this.bufferLength, 2);
            this.buffer[this.bufferLength + 2] = 8;
            Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, this.buffer, this.bufferLength + 3, 2);
            Array.Copy(bytes, 0, this.buffer, this.bufferLength + 5, bytes.Length);
            this.bufferLength += 5 + bytes.Length;
            Array.Copy(runs, 0, this.buffer, this.bufferLength, runs.Length);
            this.bufferLength += runs.Length;
            this.recordOffset += 5 + bytes.Length + runs.Length;
            return;
        }
        // Requires room for the whole 5-byte header, or the string moves to a fresh record. In
        // every split path WriteRuns then places the runs, splitting them on 4-byte boundaries if
        // needed.
        if (this.bufferLength + 5 >= this.buffer.Length)
        {
            this.FlushRecord(writer, this.bufferLength);
            this.bufferLength = 0;
            this.buffer = new byte[8224];
            Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, 0, 2);
            this.buffer[2] = 8;
            Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, this.buffer, 3, 2);
            if (bytes.Length + 5 <= 8224)
            {
                Array.Copy(bytes, 0, this.buffer, 5, bytes.Length);
                this.bufferLength += 5 + bytes.Length;
                this.recordOffset += 5 + bytes.Length;
            }
            else
            {
                // 5 header bytes plus 8219 text bytes fill the record; the tail resumes at byte
                // 8219.
                Array.Copy(bytes, 0, this.buffer, 5, 8219);
                this.FlushRecord(writer, this.buffer.Length);
                this.WriteCompressedTail(bytes, 8219, writer);
            }
            this.WriteRuns(runs, bytes.Length, writer);
            return;
        }
        Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, this.bufferLength, 2);
        this.buffer[this.bufferLength + 2] = 8;
        Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, this.buffer, this.bufferLength + 3, 2);
        // bufferLength now points just past the character count, so the checks and copies below
        // add 3 for the option byte and run count.
        this.bufferLength += 2;
        if (this.bufferLength + 3 + bytes.Length <= this.buffer.Length)
        {
            this.bufferLength += 3;
            Array.Copy(bytes, 0, this.buffer, this.bufferLength, bytes.Length);
            this.bufferLength += bytes.Length;
            this.WriteRuns(runs, bytes.Length, writer);
            return;
        }
        // Fills the record with text, and the tail carries the rest. WriteRuns gets 0 as
        // textLength because the tail has already set recordOffset for its record.
        Array.Copy(bytes, 0, this.buffer, this.bufferLength + 3, this.buffer.Length - this.bufferLength - 3);
        this.FlushRecord(writer, this.buffer.Length);
        int offset = this.buffer.Length - this.bufferLength - 3;
        this.WriteCompressedTail(bytes, offset, writer);
        this.WriteRuns(runs, 0, writer);
    }

    /// <summary>
    /// UTF-16 strings use option byte 1 and two bytes per character; the stored length is still the
    /// character count.
    /// </summary>
    private void WriteUnicodeString(string text, BinaryStreamWriter writer)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        if (this.bufferLength + 3 + bytes.Length <= this.buffer.Length)
        {
            Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, this.bufferLength, 2);
            this.buffer[this.bufferLength + 2] = 1;
            Array.Copy(bytes, 0, this.buffer, this.bufferLength + 3, bytes.Length);
            this.bufferLength += 3 + bytes.Length;
            this.recordOffset += 3 + bytes.Length;
            return;
        }
        // The threshold of 4 rather than 3 moves the string to a fresh record unless the header
        // and at least one 2-byte character fit.
        if (this.bufferLength + 4 >= this.buffer.Length)
        {
            this.FlushRecord(writer, this.bufferLength);
            this.bufferLength = 0;
            this.buffer = new byte[8224];
            Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, 0, 2);
            this.buffer[2] = 1;
            if (bytes.Length + 3 <= 8224)
            {
                Array.Copy(bytes, 0, this.buffer, 3, bytes.Length);
                this.bufferLength += 3 + bytes.Length;
                this.recordOffset += 3 + bytes.Length;
                return;
            }
            // 3 header bytes plus 8220 text bytes (4110 characters) are flushed as 8223.
            // (8224-3)/2 = 4110 is the index of the first character left for the tail.
            Array.Copy(bytes, 0, this.buffer, 3, 8220);
            this.FlushRecord(writer, this.buffer.Length - 1);
            this.WriteTextTail(text.Substring((this.buffer.Length - 3) / 2), writer);
            return;
        }
        Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, this.bufferLength, 2);
        this.buffer[this.bufferLength + 2] = 1;
        // Rounded down to even so the record ends between characters. Example: 8224-8000-3 = 221
        // becomes 220, so the tail restarts at character 110.
        int count = this.buffer.Length - this.bufferLength - 3;
        if (count % 2 != 0)
        {
            count--;
        }
        Array.Copy(bytes, 0, this.buffer, this.bufferLength + 3, count);
        this.FlushRecord(writer, this.bufferLength + count + 3);
        this.WriteTextTail(text.Substring(count / 2), writer);
    }

    /// <summary>
    /// UTF-16 form with option byte 9, a run count and trailing runs. It splits like
    /// WriteUnicodeString, and WriteRuns always places the runs after the text.
    /// </summary>
    private void WriteUnicodeRichString(string text, byte[] runs, BinaryStreamWriter writer)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        if (this.bufferLength + 5 + bytes.Length + runs.Length <= this.buffer.Length)
        {
            Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, this.bufferLength, 2);
            this.buffer[this.bufferLength + 2] = 9;
            Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, this.buffer, this.bufferLength + 3, 2);
            Array.Copy(bytes, 0, this.buffer, this.bufferLength + 5, bytes.Length);
            this.bufferLength += 5 + bytes.Length;
            Array.Copy(runs, 0, this.buffer, this.bufferLength, runs.Length);
            this.bufferLength += runs.Length;
            this.recordOffset += 5 + bytes.Length + runs.Length;
            return;
        }
        if (this.bufferLength + 5 >= this.buffer.Length)
        {
            this.FlushRecord(writer, this.bufferLength);
            this.bufferLength = 0;
            this.buffer = new byte[8224];
            Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, 0, 2);
            this.buffer[2] = 9;
            // bufferLength is 0 here, so the run count lands at bytes 3–4, and the += 2 makes
            // later copies start text at byte 5.
            Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, this.buffer, this.bufferLength + 3, 2);
            this.bufferLength += 2;
            if (bytes.Length + 5 <= 8224)
            {
                Array.Copy(bytes, 0, this.buffer, this.bufferLength + 3, bytes.Length);
                this.bufferLength += 3 + bytes.Length;
                this.recordOffset += 3 + bytes.Length;
            }
            else
            {
                // 8218 text bytes (4109 characters) after the 5-byte header give the 8223 bytes
                // flushed, so the tail restarts at character 4109.
                Array.Copy(bytes, 0, this.buffer, this.bufferLength + 3, 8218);
                this.FlushRecord(writer, 8223);
                this.WriteTextTail(text.Substring(4109), writer);
            }
            this.WriteRuns(runs, bytes.Length, writer);
            return;
        }
        Array.Copy(BitConverter.GetBytes(text.Length), 0, this.buffer, this.bufferLength, 2);
        this.buffer[this.bufferLength + 2] = 9;
        Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, this.buffer, this.bufferLength + 3, 2);
        this.bufferLength += 2;
        if (this.bufferLength + 3 + bytes.Length <= this.buffer.Length)
        {
            this.bufferLength += 3;
            Array.Copy(bytes, 0, this.buffer, this.bufferLength, bytes.Length);
            this.bufferLength += bytes.Length;
            this.WriteRuns(runs, bytes.Length, writer);
            return;
        }
        // Same even rounding as WriteUnicodeString, so no character is split before the tail and
        // the runs.
        int count = this.buffer.Length - this.bufferLength - 3;
        if (count % 2 != 0)
        {
            count--;
        }
        Array.Copy(bytes, 0, this.buffer, this.bufferLength + 3, count);
        this.FlushRecord(writer, this.bufferLength + count + 3);
        this.WriteTextTail(text.Substring(count / 2), writer);
        this.WriteRuns(runs, bytes.Length, writer);
    }
}
