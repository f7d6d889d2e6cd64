/*
 * Holds a record header with kind, size, offset and flags, and converts it to and from two
 * unsigned 32-bit values. The first value packs flags into bits 0–3, kind into bits 4–15 and
 * offset into bits 16 and up. The second value holds size alone.
 */
using System;
using System.IO;

internal class RecordHeader2:SerializableRecord
{
    private short kind;
    private long size;
    private int offset;
    private short flags;

    internal short Kind
    {
        get
        {
            return this.kind;
        }
        set
        {
            this.kind = value;
        }
    }

    internal long Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    internal int Offset
    {
        get
        {
            return this.offset;
        }
        set
        {
            this.offset = value;
        }
    }

    internal short Flags
    {
        get
        {
            return this.flags;
        }
        set
        {
            this.flags = value;
        }
    }

    protected override void ReadFields(BinaryReader reader)
    {
        long value = ByteConverter.ReadUInt32(reader);
        // For example, a raw value of 0x00050123 gives flags 3, kind 0x012 (18) and offset 5.
        this.Flags = (short)(value & 15L);
        this.Kind = (short)(value >> 4 & 4095L);
        this.Offset = (int)(value >> 16);
        this.Size = ByteConverter.ReadUInt32(reader);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        // The same layout is rebuilt by shifting and OR-ing, so reading then writing an in-range
        // header gives back the same 32-bit value.
        long value = this.Offset << 16 | this.Kind << 4 | this.Flags;
        ByteConverter.WriteUInt32(writer, value);
        ByteConverter.WriteUInt32(writer, this.Size);
    }
}
