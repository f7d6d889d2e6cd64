/*
 * Reads and writes up to two parts, trailer then tagged, and Visit sets how many of them are
 * present.
 */
using System;
using System.IO;
using System.Windows;

internal class SimplePayload : SerializableBase, IShortVisitor
{
    private Int16 sectionCount;
    private BodyRecord trailer;
    private TaggedRecord2 tagged;

    public SimplePayload()
    {
        // Both parts are used by default; Visit must be called before Read or Write to change
        // this.
        sectionCount = 2;
        trailer = new BodyRecord();
        tagged = new TaggedRecord2();
    }

    public BodyRecord Trailer() 
    {
        return trailer;
    }

    public void Trailer(BodyRecord value)
    {
        trailer = value;
    }
    protected override void ReadSections(BinaryReader reader)
    {
        // A count of 1 handles only the trailer, 0 or less handles nothing, and any count above 2
        // acts as 2.
        if (sectionCount > 0)
        {
            trailer.Read(reader);
        }
        if (sectionCount > 1)
        {
            tagged.Read(reader);
        }
    }

    protected override void WriteSections(BinaryWriter writer)
    {
        if (sectionCount > 0)
        {
            trailer.Write(writer);
        }
        if (sectionCount > 1)
        {
            tagged.Write(writer);
        }
    }

    public void Visit(Int16 value)
    {
        sectionCount = value;
    }
}
