/*
 * Serializes the same id and flag sections as RecordSerializer, but stores their offsets and sizes
 * through a different set of header accessors. Each section is written only when its list is
 * non-empty and read only when the header reports a positive size, so an empty list round-trips as
 * an absent section.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class ExtendedRecordSerializer : RecordSerializer
{
    internal ExtendedRecordSerializer()
    {
    }

    internal ExtendedRecordSerializer(Stream stream, CacheHeader header) : base(stream, header)
    {
    }

    protected override void WriteHeader()
    {
        if (PageIds.Count <= 0)
        {
            return;
        }
        // The start offset goes into the header before the ids are written. The size stored
        // afterwards is the end position minus oou().
        Header.osz((int)Writer.BaseStream.Position);
        WriteIds();
        Header.oni((int)(Writer.BaseStream.Position - Header.oou()));
    }

    protected override void WriteBody()
    {
        if (Flags.Count <= 0)
        {
            return;
        }
        Header.osl((int)Writer.BaseStream.Position);
        WriteFreeIds(HeaderSize);
        int count = Flags.Count;
        for (int i = 0; i < count; i++)
        {
            short value = Flags[i];
            Writer.Write(value);
        }
        Header.oru((int)(Writer.BaseStream.Position - Header.orw()));
    }

    protected override void __n5feceb66ffc86f38d952786c()
    {
        int size = Header.otp();
        if (size <= 0)
        {
            return;
        }
        Reader.BaseStream.Position = (long)Header.oou();
        // Each id takes four bytes, so a 12-byte section yields 3 entries.
        int count = size / 4;
        __nef2d127de37b942baad06145(count);
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        if (Header.ory() <= 0)
        {
            return;
        }
        Reader.BaseStream.Position = (long)Header.orw();
        Header.ory();
        Reader.ReadBytes(Header.ory());
        Reader.BaseStream.Position = (long)Header.orw();
        ReadRange(Header.ory(), 2);
        base.__n4e07408562bedb8b60ce05c1();
    }

    protected override void __n5feceb66ffc86f38d952786c(BinaryReader reader, int start, int length)
    {
        // At exactly the end of the stream this returns without adding a flag, instead of letting
        // ReadInt16 throw.
        if (reader.BaseStream.Position >= reader.BaseStream.Length)
        {
            return;
        }
        Flags.Add(reader.ReadInt16());
        base.ReadEntries(reader, start, length);
    }
}
