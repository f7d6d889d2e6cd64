/*
 * Reads and writes up to three parts in a fixed order (header, body, trailer), and the count set
 * through Visit decides how many take part. Reading and writing apply the same tests, so both
 * sides must use the same count to stay aligned.
 */
using System;
using System.IO;
using System.Windows;

internal class VersionedPayload : SerializableBase, IShortVisitor
{
    private Int16 sectionCount;
    private WrappedRecord header;
    private ChildListRecord body;
    private BodyRecord trailer;

    public VersionedPayload()
    {
        // All three parts are used unless Visit changes the count before reading or writing.
        sectionCount = 3;
        header = new WrappedRecord();
        body = new ChildListRecord();
        trailer = new BodyRecord();
    }

    public WrappedRecord Header()
    {
        return header;
    }

    public ChildListRecord Body()
    {
        return body;
    }

    public BodyRecord Trailer()
    {
        return trailer;
    }

    public void Header(WrappedRecord value)
    {
        header = value;
    }

    public void Body(ChildListRecord value)
    {
        body = value;
    }

    public void Trailer(BodyRecord value)
    {
        trailer = value;
    }
    protected override void ReadSections(BinaryReader reader)
    {
        if (sectionCount > 0)
        {
            header.Read(reader);
        }
        if (sectionCount > 1)
        {
            body.Read(reader);
        }
        // Only counts of 3 or more include the trailer; a count of 1 reads only the header.
        if (sectionCount > 2)
        {
            trailer.Read(reader);
        }
    }

    protected override void WriteSections(BinaryWriter writer)
    {
        if (sectionCount > 0)
        {
            header.Write(writer);
        }
        if (sectionCount > 1)
        {
            body.Write(writer);
        }
        if (sectionCount > 2)
        {
            trailer.Write(writer);
        }
    }

    public void Visit(Int16 value)
    {
        sectionCount = value;
    }
}
