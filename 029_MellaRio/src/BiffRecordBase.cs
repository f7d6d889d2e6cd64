// Class held by no folder: the base of a BIFF record whose data runs on in CONTINUE records (BitmapRecord.3.cs),
// written from SstRecord and RecordContinuationWriter (SstRecord is now on the project's ContinuedRecordBase).
// Read: the record and the CONTINUE records after it are joined without their headers into RecordData, ContinueOffsets holding where each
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
}
