/*
 * Serializes a header that mixes scalar fields with two nested entries, all in one fixed order:
 * Size, Bounds, Sequence, Position, Kind, Version. The 64-bit and 16-bit values go through SprmIO,
 * and Bounds and Sequence handle their own bytes. Read and Write list the fields in the same
 * order, which the format needs.
 */
using System;
using System.IO;

internal class FileHeader : EntryListBase
{
    private long size;
    private IntRectangle bounds;
    private Sequence sequence;
    private long position;
    private short kind;
    private short version;

    public long Size
    {
        get { return this.size; }
        set { this.size = value; }
    }

    /// <summary>
    /// Bounds and Sequence have getters only. The constructor creates them once and Process fills
    /// them in place.
    /// </summary>
    internal IntRectangle Bounds
    {
        get { return this.bounds; }
    }

    internal Sequence Sequence
    {
        get { return this.sequence; }
    }

    public long Position
    {
        get { return this.position; }
        set { this.position = value; }
    }

    public short Kind
    {
        get { return this.kind; }
        set { this.kind = value; }
    }

    public short Version
    {
        get { return this.version; }
        set { this.version = value; }
    }

    public FileHeader()
    {
        this.bounds = new IntRectangle();
        this.sequence = new Sequence();
    }

    protected override void Read(BinaryReader reader)
    {
        this.Size = SprmIO.ReadInt64(reader);
        // By IntRectangle's own code, Bounds takes 16 bytes: four 32-bit values.
        this.Bounds.Process(reader);
        this.Sequence.Process(reader);
        this.Position = SprmIO.ReadInt64(reader);
        this.Kind = SprmIO.ReadInt16(reader);
        this.Version = SprmIO.ReadInt16(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmIO.Write(writer, this.Size);
        this.Bounds.Process(writer);
        this.Sequence.Process(writer);
        SprmIO.Write(writer, this.Position);
        SprmIO.Write(writer, this.Kind);
        SprmIO.Write(writer, this.Version);
    }
}
