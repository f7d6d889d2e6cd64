/*
 * Holds a header of cell properties, a version number and four packed flag records. It reads or
 * writes them as one binary sequence in a fixed order: header, 16-bit version, then body, footer,
 * trailer and appendix. The write order must match the read order for a record to read back as it
 * was written. Writing calls into all five parts, so each must be set beforehand.
 */
using System;
using System.IO;

internal class SerializableRecord : SerializableBase
{
    private CellProperties header;
    private int version;
    private PackedFlagsRecord body;
    private PackedFlagsRecord footer;
    private PackedFlagsRecord trailer;
    private PackedFlagsRecord appendix;

    internal CellProperties Header()
    {
        return header;
    }

    internal void Header(CellProperties value)
    {
        header = value;
    }

    internal int Version()
    {
        return version;
    }

    internal void Version(int value)
    {
        version = value;
    }

    internal PackedFlagsRecord Body()
    {
        return body;
    }

    internal void Body(PackedFlagsRecord value)
    {
        body = value;
    }

    internal PackedFlagsRecord Footer()
    {
        return footer;
    }

    internal void Footer(PackedFlagsRecord value)
    {
        footer = value;
    }

    internal PackedFlagsRecord Trailer()
    {
        return trailer;
    }

    internal void Trailer(PackedFlagsRecord value)
    {
        trailer = value;
    }

    internal PackedFlagsRecord Appendix()
    {
        return appendix;
    }

    internal void Appendix(PackedFlagsRecord value)
    {
        appendix = value;
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        // Every part is replaced with a new object before it is read, so references held to the
        // previous parts no longer belong to this record.
        Header(new CellProperties());
        Header().Read(reader);
        Version(BinaryHelper.ReadUInt16Value(reader));
        Body(new PackedFlagsRecord());
        Body().Read(reader);
        Footer(new PackedFlagsRecord());
        Footer().Read(reader);
        Trailer(new PackedFlagsRecord());
        Trailer().Read(reader);
        Appendix(new PackedFlagsRecord());
        Appendix().Read(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        Header().Write(writer);
        BinaryHelper.WriteInt16FromInt(writer, Version());
        Body().Write(writer);
        Footer().Write(writer);
        Trailer().Write(writer);
        Appendix().Write(writer);
    }
}
