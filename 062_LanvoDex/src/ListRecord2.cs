/*
 * Maps a fixed 512-byte block: Count + 1 unsigned 32-bit entries, then Count one-byte children,
 * then zero padding, with Count itself in the final byte. Read first jumps to that final byte to
 * learn Count and then returns to the start of the block. Write checks the list sizes, writes both
 * lists and pads so that the count lands at offset 511.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// A 512 byte block: Count + 1 entries, Count children, zero padding and the count in the last byte.
/// </summary>
internal class ListRecord2 : RecordBase
{
    private short _count;
    private readonly ArrayList _children = new ArrayList();
    private readonly ArrayList _entries = new ArrayList();

    internal ArrayList Children
    {
        get { return _children; }
    }

    internal ArrayList Entries
    {
        get { return _entries; }
    }

    internal short Count
    {
        get { return _count; }
    }

    internal void SetCount(short count)
    {
        _count = count;
    }

    protected override void Read(BinaryReader reader)
    {
        reader.BaseStream.Position += 511L;
        SetCount(StreamHelper.ReadByte(reader));
        // Skipping 511 bytes and then reading one byte makes 512, so this puts the position back
        // at the block start.
        reader.BaseStream.Position -= 512L;

        for (int i = 0; i <= Count; i++)
        {
            Entries.Add(StreamHelper.ReadUInt32(reader));
        }
        for (int i = 0; i < Count; i++)
        {
            Children.Add(StreamHelper.ReadByte(reader));
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        // Together the two checks require exactly one more entry than children and exactly Count
        // children.
        if (Entries.Count - 1 != Children.Count)
            throw new Exception(PdfNamedAction.DecryptString("", 13));
        if (Children.Count != Count)
            throw new Exception(PdfNamedAction.DecryptString("", 13));

        long start = writer.BaseStream.Position;
        foreach (long entry in Entries)
        {
            StreamHelper.WriteUInt32(writer, entry);
        }
        foreach (short child in Children)
        {
            StreamHelper.WriteByte(writer, child);
        }

        // Each entry takes 4 bytes and each child 1, so written is 5 * Count + 4. Count 3 gives 19
        // bytes, 492 padding bytes and the count at offset 511. Count 101 gives 509, while 102
        // gives 514 and throws.
        short written = (short)(writer.BaseStream.Position - start);
        if (written >= 511)
            throw new Exception(PdfNamedAction.DecryptString("", 13));

        writer.Write(new byte[511 - written]);
        StreamHelper.WriteByte(writer, Count);
    }
}
