/*
 * Packs and unpacks an 8-byte record header. The first 32-bit word holds the instance in its low 4
 * bits, the version in the next 12 bits and the record type in the high 16 bits, and a 32-bit
 * record length follows. Read and Write mirror each other. The setters do no range checks, so
 * Write ORs any oversized value into the neighbouring bit field.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class EscherRecordHeader
{
    private int instance;

    private int version;

    private EscherRecordType recordType;

    private int recordLength;

    internal EscherRecordHeader()
    {
    }

    internal EscherRecordHeader(BinaryReader reader)
    {
        Read(reader);
    }

    public override string ToString()
    {
        return string.Format(BookmarkStart.DecodeString("", 8), recordType, instance, version, recordLength);
    }

    internal void Read(BinaryReader reader)
    {
        int header = reader.ReadInt32();
        // Example: a header of 0xF004000F gives instance 15, version 0 and record type 0xF004.
        instance = header & 0xF;
        version = (header & 0xFFF0) >> 4;
        // Masking with an unsigned constant promotes the expression to 64 bits, so the shift
        // yields 0–65535 even when the sign bit of the header is set.
        recordType = (EscherRecordType)((header & 4294901760u) >> 16);
        recordLength = reader.ReadInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        int header = 0;
        header |= instance;
        header |= version << 4;
        header |= (int)recordType << 16;
        writer.Write(header);
        writer.Write(recordLength);
    }

    internal bool IsContainer()
    {
        return instance == 15;
    }

    /// <summary>
    /// Passing false resets the instance to 0, which discards any other instance value that was
    /// stored.
    /// </summary>
    internal void IsContainer(bool value)
    {
        instance = (value ? 15 : 0);
    }

    internal int Instance()
    {
        return instance;
    }

    internal void Instance(int value)
    {
        instance = value;
    }

    internal int Version()
    {
        return version;
    }

    internal void Version(int value)
    {
        version = value;
    }

    internal EscherRecordType RecordType()
    {
        return recordType;
    }

    internal void RecordType(EscherRecordType value)
    {
        recordType = value;
    }

    internal int RecordLength()
    {
        return recordLength;
    }

    internal void RecordLength(int value)
    {
        recordLength = value;
    }
}
