/*
 * Reads a container whose ListSizeHeader gives the byte sizes of two sections of RecordEntry
 * records, followed by a Trailer. Primary records are read until the first section's size is used
 * up, then secondary records until the second section's size is used up, and the trailer comes
 * last. The constructor creates the header, both lists and the trailer, so ReadBody can fill them
 * directly.
 */
using System.Collections;
using System.IO;

internal partial class ShapeGroupContainer : Record
{
    public ListSizeHeader Header
    {
        get
        {
            return this.header;
        }
        set
        {
            this.header = value;
        }
    }
    public ArrayList PrimaryRecords
    {
        get
        {
            return this.primaryRecords;
        }
        set
        {
            this.primaryRecords = value;
        }
    }
    public ArrayList SecondaryRecords
    {
        get
        {
            return this.secondaryRecords;
        }
        set
        {
            this.secondaryRecords = value;
        }
    }
    public Trailer Trailer
    {
        get
        {
            return this.trailer;
        }
        set
        {
            this.trailer = value;
        }
    }
    protected override void ReadBody(BinaryReader reader)
    {
        this.header.Read(reader);
        // The primary section ends GetPrimarySize bytes after the header.
        long end = reader.BaseStream.Position + this.header.GetPrimarySize();
        RecordEntry entry;
        while (reader.BaseStream.Position < end)
        {
            RecordEntry primary = new RecordEntry();
            primary.Read(reader);
            this.primaryRecords.Add(primary);
        }
        // The secondary end is measured from wherever the primary loop stopped, so the two
        // sections must be read in this order.
        end = reader.BaseStream.Position + this.header.GetSecondarySize();
        while (reader.BaseStream.Position < end)
        {
            entry = new RecordEntry();
            entry.Read(reader);
            this.secondaryRecords.Add(entry);
        }
        // The trailer is read from the position after both sections.
        this.trailer.Read(reader);
    }
    public ShapeGroupContainer()
    {
        this.header = new ListSizeHeader();
        this.primaryRecords = new ArrayList();
        this.secondaryRecords = new ArrayList();
        this.trailer = new Trailer();
    }
}
