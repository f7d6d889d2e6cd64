/*
 * Block record holding a 16-bit version followed by ChildRecord entries, with its extent set by
 * Kind, which must be assigned before reading. Reading stops after the byte count given by Kind
 * and skips one pad byte when that count is odd. Writing pads the block to an even size but leaves
 * Kind unchanged.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordBlock : BinaryRecord
{
    ushort version;
    System.Collections.ArrayList children = new System.Collections.ArrayList();
    ushort kind;

    public ushort Version() { return version; }
    public void SetVersion(ushort value) { version = value; }

    public System.Collections.ArrayList Children() { return children; }
    public void SetChildren(System.Collections.ArrayList value) { children = value; }

    internal ushort Kind() { return kind; }
    internal void SetKind(ushort value) { kind = value; }


    #region Save

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        // Kind counts bytes from the current position, including the version. For example,
        // position 100 with Kind 7 reads the version up to 102, reads children until 107, and then
        // the pad byte for the odd size ends at 108.
        long length = reader.BaseStream.Position + Kind(); // Next block position

        version = reader.ReadUInt16();

        while (reader.BaseStream.Position < length)
        {
            ChildRecord child = new ChildRecord();
            child.Read(reader);
            children.Add(child);
        }

        if (Kind() % 2 != 0)
        {
            reader.ReadByte();
        }
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        long length = writer.BaseStream.Position;
        writer.Write(version);

        foreach (ChildRecord child in children)
        {
            child.Write(writer);
        }

        while ((writer.BaseStream.Position - length) % 2 != 0)
        {
            writer.Write((byte)0);
        }
    }
    #endregion
}
