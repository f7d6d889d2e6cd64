/*
 * Holds the same 8-byte record header layout as EscherRecordHeader, but with unsigned fields and
 * the type kept as MSOFBT. Read takes one 32-bit word holding version, instance and type, followed
 * by a 32-bit length, and Write packs them back in that order.
 */
using WelriTec.Core.Escher;
using System;
using System.IO;
using WelriTec;

internal class RecordHeader : BinaryStreamHelper
{
    public void Read(Stream stream)
    {
        uint offset = ReadUInt32(stream);
        // Unsigned masking and shifting avoids sign extension, so instance ranges from 0 to 4095
        // and type from 0 to 65535.
        this.version = (offset & 15U);
        this.instance = ((offset & 65520U) >> 4);
        this.recordType = (MSOFBT)((offset & 4294901760U) >> 16);
        this.length = ReadUInt32(stream);
    }

    public void Write(Stream stream)
    {
        // The fields are combined by addition. This matches the bit layout only while version is
        // below 16 and instance below 4096; larger values carry into the next field.
        uint offset = this.version;
        offset += (this.instance << 4);
        offset += ((uint)this.recordType << 16);
        WriteUInt32(stream, offset);
        WriteUInt32(stream, this.length);
    }

    public uint Version
    {
        get
        {
            return this.version;
        }
        set
        {
            this.version = value;
        }
    }

    public uint Instance
    {
        get
        {
            return this.instance;
        }
        set
        {
            this.instance = value;
        }
    }

    internal MSOFBT RecordType
    {
        get
        {
            return this.recordType;
        }
        set
        {
            this.recordType = value;
        }
    }

    public uint Length
    {
        get
        {
            return this.length;
        }
        set
        {
            this.length = value;
        }
    }

    private uint version;
    private uint instance;
    private MSOFBT recordType;
    private uint length;
}
