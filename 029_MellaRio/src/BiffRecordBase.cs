// Class held by no folder: the base of a BIFF record whose data runs on in CONTINUE records (SstRecord; the
// RecordContinuationWriter writes into it), written from those two classes. Read: the record and the CONTINUE
// records after it are joined without their headers into RecordData, ContinueOffsets holding where each
// CONTINUE part begins (a string's characters that run on into a part start there with a new option byte).
// Written: WriteData fills RecordData with the CONTINUE headers in place (ContinueOffsets: their positions,
// FirstPartSize: the size of the first part, -1 when the record fits in one), written out as they stand.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

[CLSCompliant(false)]
internal abstract class BiffRecordBase : BiffRecordRaw
{
    protected internal DataProvider RecordData = new DataProvider();
    protected internal List<int> ContinueOffsets = new List<int>();
    protected int FirstPartSize = -1;

    protected BiffRecordBase()
    {
    }

    // The record's own data may be written in pieces (its size is known only once the data is filled).
    public virtual bool SupportsIncrementalWrite
    {
        get { return false; }
    }

    // The code of the records its data runs on in.
    public virtual TBIFFRecord ContinueType
    {
        get { return TBIFFRecord.Continue; }
    }

    // Parses RecordData (m_iLength bytes) into the record's fields; a record without fields keeps the data.
    public virtual void ReadData()
    {
    }

    // Fills RecordData (and m_iLength) from the record's fields; a record without fields writes the data kept.
    public virtual void WriteData(ExcelVersion version)
    {
    }

    // Size of the data with the CONTINUE headers in it, filled first when needed.
    public virtual int GetRecordSize(ExcelVersion version)
    {
        if (NeedInfill)
        {
            WriteData(version);
            NeedInfill = false;
        }
        return m_iLength;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return GetRecordSize(version);
    }

    public override int FillRecord(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
    {
        Stream stream = reader.BaseStream;
        long start = stream.Position;
        RecordData = new DataProvider();
        ContinueOffsets = new List<int>();
        m_iCode = reader.ReadUInt16();
        int length = reader.ReadUInt16();
        int total = 0;
        ReadPart(reader, length, decryptor, start + 4, ref total);
        while (stream.Position + 4 <= stream.Length)
        {
            long position = stream.Position;
            int code = reader.ReadUInt16();
            if (code != (int)ContinueType)
            {
                stream.Position = position;
                break;
            }
            length = reader.ReadUInt16();
            ContinueOffsets.Add(total);
            ReadPart(reader, length, decryptor, position + 4, ref total);
        }
        m_iLength = total;
        NeedInfill = false;
        ReadData();
        return (int)(stream.Position - start);
    }

    private void ReadPart(BinaryReader reader, int length, IDecryptor decryptor, long streamPosition, ref int total)
    {
        byte[] data = reader.ReadBytes(length);
        if (data.Length < length)
            throw new EndOfStreamException();
        RecordData.WriteBytes(total, data);
        if (decryptor != null)
            decryptor.Decrypt(RecordData, total, length, streamPosition);
        total += length;
    }

    // Header with the first part's size, then the data as filled (CONTINUE headers in place); the parts' data
    // encrypted when an encryptor is given.
    public override int FillStream(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int offset)
    {
        int size = GetRecordSize(ExcelVersion.Version97to2003);
        int firstSize = FirstPartSize >= 0 ? FirstPartSize : size;
        byte[] bytes = new byte[size + 4];
        BitConverter.GetBytes((ushort)RecordCode).CopyTo(bytes, 0);
        BitConverter.GetBytes((ushort)firstSize).CopyTo(bytes, 2);
        RecordData.CopyTo(0, bytes, 4, size);
        if (encryptor != null)
        {
            DataProvider data = new DataProvider(bytes);
            int partStart = 4;
            int partEnd = 4 + firstSize;
            int next = 0;
            while (true)
            {
                encryptor.Encrypt(data, partStart, partEnd - partStart, offset + partStart);
                if (next >= ContinueOffsets.Count)
                    break;
                partStart = 4 + ContinueOffsets[next] + 4;
                next++;
                partEnd = next < ContinueOffsets.Count ? 4 + ContinueOffsets[next] : bytes.Length;
            }
        }
        writer.Write(bytes);
        return bytes.Length;
    }

    public override object Clone()
    {
        BiffRecordBase copy = (BiffRecordBase)base.Clone();
        copy.RecordData = new DataProvider((byte[])RecordData.Find().Clone());
        copy.ContinueOffsets = new List<int>(ContinueOffsets);
        return copy;
    }

    // A BIFF8 string of the shared string table at offset (character count, option byte, run count and
    // phonetic size when flagged, the characters - 8-bit or UTF-16 -, the formatting runs, the phonetic
    // block), read across the CONTINUE parts: characters that run on into a part start there with a new option
    // byte. currentContinue is the first part boundary not yet passed; length the bytes the string took.
    protected string ReadContinuedString(int offset, List<int> continues, int continueCount, ref int currentContinue,
        out int length, out byte[] runs, out byte[] extData)
    {
        int position = offset;
        int charCount = RecordData.ReadUInt16(position);
        position += 2;
        byte options = RecordData.ReadByte(position);
        position++;
        bool unicode = (options & 0x01) != 0;
        int runCount = 0;
        int extSize = 0;
        if ((options & 0x08) != 0)
        {
            runCount = RecordData.ReadUInt16(position);
            position += 2;
        }
        if ((options & 0x04) != 0)
        {
            extSize = RecordData.ReadInt32(position);
            position += 4;
        }
        while (currentContinue < continueCount && continues[currentContinue] <= offset)
            currentContinue++;
        StringBuilder text = new StringBuilder(charCount);
        while (text.Length < charCount)
        {
            int boundary = currentContinue < continueCount ? continues[currentContinue] : m_iLength;
            if (position == boundary && currentContinue < continueCount)
            {
                unicode = (RecordData.ReadByte(position) & 0x01) != 0;
                position++;
                currentContinue++;
                continue;
            }
            int charSize = unicode ? 2 : 1;
            int count = Math.Min(charCount - text.Length, (boundary - position) / charSize);
            if (count <= 0)
                throw new RecordFormatException("The shared string runs past the record data.");
            byte[] chars = new byte[count * charSize];
            RecordData.CopyTo(position, chars, 0, chars.Length);
            if (unicode)
                text.Append(Encoding.Unicode.GetString(chars));
            else
                foreach (byte b in chars)
                    text.Append((char)b);
            position += chars.Length;
        }
        runs = null;
        if (runCount > 0)
        {
            runs = new byte[runCount * 4];
            RecordData.CopyTo(position, runs, 0, runs.Length);
            position += runs.Length;
        }
        extData = null;
        if (extSize > 0)
        {
            extData = new byte[extSize];
            RecordData.CopyTo(position, extData, 0, extSize);
            position += extSize;
        }
        while (currentContinue < continueCount && continues[currentContinue] < position)
            currentContinue++;
        length = position - offset;
        return text.ToString();
    }

    // A string can be written in the 8-bit form (SstRecord writes those bytes as UTF-8: one byte a character
    // only below 0x80).
    internal static bool CanCompress(string value)
    {
        foreach (char c in value)
        {
            if (c >= 0x80)
                return false;
        }
        return true;
    }
}
