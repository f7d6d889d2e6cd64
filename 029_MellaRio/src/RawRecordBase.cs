/*
 * Keeps a record's raw bytes in a DataProvider (DataStore) and bridges between that buffer and the
 * record's typed fields. When loading, the record's bytes are first copied out of the shared
 * provider, and then the subclass's parameterless ParseStructure reads its fields from that
 * private copy. When saving, the order is reversed: the subclass's parameterless
 * InfillInternalData writes its fields into DataStore, and the filled bytes are then copied out to
 * the caller's storage. The GetString, SetString and Set* helpers read and write fields inside
 * DataStore, and Dispose releases the buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal abstract class RawRecordBase : OffsetRecord, IDisposable, ICloneable
{
    #region protected data fields

    /// <summary>
    /// data buffer
    /// </summary>
    protected DataProvider DataStore = new DataProvider();

    #endregion

    #region protected methods

    public abstract void ParseStructure();

    public abstract void InfillInternalData(ExcelVersion version);

    #endregion

    ~RawRecordBase()
    {
        Dispose();
    }

    /// <summary>
    /// Order matters here: the copy must be complete before the abstract ParseStructure runs,
    /// because subclasses read their fields from DataStore and not from provider.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int offset, int recordSize, ExcelVersion version)
    {
        DataStore = new DataProvider();
        DataStore.EnsureCapacity(recordSize);
        m_iLength = recordSize;
        provider.CopyTo(offset, DataStore, 0, recordSize);
        ParseStructure();

        // When the record does not keep its raw bytes, the buffer is emptied after parsing, and
        // AutoGrowData is set so that later SetString calls enlarge it as needed.
        if (!NeedDataArray)
        {
            DataStore.Clear();
            AutoGrowData = true;
        }
    }

    /// <summary>
    /// The subclass fills DataStore first; then m_iLength bytes are copied into storage at offset,
    /// and a zero or negative length copies nothing.
    /// </summary>
    public override void InfillInternalData(DataProvider storage, int offset, ExcelVersion version)
    {
        if (storage == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        InfillInternalData(version);

        if (m_iLength > 0)
            DataStore.CopyTo(0, storage, offset, m_iLength);
    }

    /// <summary>
    /// The clone receives a new, empty DataProvider, so the two records never share one buffer.
    /// </summary>
    public override object Clone()
    {
        RawRecordBase result = (RawRecordBase)base.Clone();
        IntPtr heap = IntPtr.Zero;

        object store = DataStore;
        if (store is HeapOwner)
            heap = ((HeapOwner)store).acte();

        result.DataStore = new DataProvider();
        return result;
    }

    protected internal string GetString(int offset, int length)
    {
        int size;
        return GetString(offset, length, out size);
    }

    protected internal string GetString(int offset, int length, out int size)
    {
        return GetString(offset, length, out size, false);
    }

    protected internal string GetString(int offset, int length, out int size, bool isByteCounted)
    {
        return DataStore.ReadString(offset, length, out size, isByteCounted);
    }

    /// <summary>
    /// Reads a string whose bytes may be split at the offsets in breaks. The layout is a 2-byte
    /// character count and an option byte (bit 0 unicode, bit 2 extended data, bit 3 rich text),
    /// then an optional 2-byte run count, an optional 4-byte extended size, the characters,
    /// runCount*4 rich-text bytes and finally the extended bytes. The size parameter returns the
    /// total number of bytes consumed.
    /// </summary>
    protected string GetString(int offset, IList<int> breaks, int breakStart, ref int breakIndex, out int size, out byte[] richText, out byte[] extendedData)
    {
        string result = null;
        int totalSize = 3;
        richText = null;
        extendedData = null;

        ushort charCount = DataStore.ReadUInt16(offset);
        byte options = DataStore.ReadByte(offset + 2);
        bool isUnicode = (options & 1) == 1;
        bool hasExtended = (options & 4) != 0;
        bool hasRichText = (options & 8) != 0;
        int headerSize = 3;
        short runCount = 0;
        int extendedSize = 0;

        if (hasRichText)
        {
            runCount = DataStore.ReadInt16(offset + headerSize);
            headerSize += 2;
            totalSize += 2;
        }

        if (hasExtended)
        {
            extendedSize = DataStore.ReadInt32(offset + headerSize);
            headerSize += 4;
            totalSize += 4;
        }

        int position = offset + headerSize;
        int charsRead = 0;
        Encoding encoding = isUnicode ? Encoding.Unicode : BiffRecordRaw.LatinEncoding;

        // Each pass reads only up to the next break. For example, take 10 unicode characters (20
        // bytes) with a break 8 bytes ahead: the pass reads 4 characters, handles the byte at the
        // break, and the next pass reads the remaining 6 characters.
        while (charsRead < charCount)
        {
            int bytesLeft = isUnicode ? (charCount - charsRead) * 2 : charCount - charsRead;
            int nextBreak = BiffRecordRaw.FindNextBreak(breaks, breakStart, position, ref breakIndex);
            int bytesToBreak = nextBreak - position;

            if (bytesLeft <= bytesToBreak)
            {
                string lastPart = DataStore.ReadString(position, bytesLeft, encoding, isUnicode);
                result = result != null ? string.Concat(result, lastPart) : lastPart;
                totalSize += bytesLeft;
                break;
            }

            string part = DataStore.ReadString(position, bytesToBreak, encoding, isUnicode);
            result = result != null ? string.Concat(result, part) : part;
            charsRead += isUnicode ? bytesToBreak / 2 : bytesToBreak;

            // Only a 0 or 1 at the break is taken as a new option flag; it switches the encoding
            // for the rest of the string and is skipped and counted in size.
            byte flag = DataStore.ReadByte(position + bytesToBreak);
            if (flag == 0 || flag == 1)
            {
                isUnicode = flag == 1;
                encoding = isUnicode ? Encoding.Unicode : BiffRecordRaw.LatinEncoding;
                position++;
                totalSize++;
            }

            position += bytesToBreak;
            totalSize += bytesToBreak;
        }

        if (hasRichText)
        {
            int richTextSize = runCount * 4;
            // A negative count, or a block longer than the capacity left after the string, throws
            // before any array is allocated.
            if (runCount < 0 || richTextSize > DataStore.Capacity - (offset + totalSize))
                throw new ArgumentOutOfRangeException();
            richText = new byte[richTextSize];
            DataStore.ReadArray(offset + totalSize, richText, richTextSize);
            totalSize += richTextSize;
        }

        if (hasExtended)
        {
            if (extendedSize < 0 || extendedSize > DataStore.Capacity - (offset + totalSize))
                throw new ArgumentOutOfRangeException();
            extendedData = new byte[extendedSize];
            DataStore.ReadArray(offset + totalSize, extendedData, extendedSize);
            totalSize += extendedSize;
        }

        size = totalSize;
        // A zero character count gives an empty string, never null.
        return result != null ? result : string.Empty;
    }

    protected internal void SetByte(int offset, byte value)
    {
        DataStore.WriteByte(offset, value);
    }

    protected internal void SetUInt16(int offset, ushort value)
    {
        DataStore.WriteUInt16(offset, value);
    }

    protected internal void SetBytes(int offset, byte[] data, int start, int length)
    {
        DataStore.WriteBytes(offset, data, start, length);
    }

    protected internal void SetBytes(int offset, byte[] data)
    {
        SetBytes(offset, data, 0, data.Length);
    }

    protected internal int SetString(int offset, string value)
    {
        return SetString(offset, value, false);
    }

    /// <summary>
    /// Writes a flag byte 1 followed by the UTF-16 bytes and returns the byte count, so "ab" takes
    /// 1+4=5 bytes. A null or empty value writes nothing and returns 0, unless writeEmpty is set,
    /// in which case a single 0 byte is written and 1 is returned.
    /// </summary>
    protected internal int SetString(int offset, string value, bool writeEmpty)
    {
        if (value == null || value.Length == 0)
        {
            if (!writeEmpty)
                return 0;

            if (AutoGrowData)
                DataStore.EnsureCapacity(offset);

            DataStore.WriteByte(offset, 0);
            return 1;
        }

        byte[] bytes = Encoding.Unicode.GetBytes(value);

        if (AutoGrowData)
            DataStore.EnsureCapacity(offset + bytes.Length);

        DataStore.WriteByte(offset, 1);
        DataStore.WriteBytes(offset + 1, bytes, 0, bytes.Length);
        return bytes.Length + 1;
    }

    /// <summary>
    /// Setting DataStore to null makes a second Dispose call do nothing.
    /// </summary>
    public void Dispose()
    {
        if (DataStore != null)
        {
            DataStore.Dispose();
            DataStore = null;
        }

        GC.SuppressFinalize(this);
    }
}
