/*
 * Reads and writes a binary block made of one header record followed by a counted list of Item2
 * entries. On read, the header must match the template from CreateHeader. The header's Level
 * carries the entry count in both directions.
 */
using System;
using System.Collections;
using System.IO;

internal class ObjectTree
{
    private PackedHeader root;
    private ArrayList entries;

    public PackedHeader Root()
    {
        return root;
    }

    public void Root(PackedHeader value)
    {
        root = value;
    }

    public ArrayList Entries()
    {
        return entries;
    }

    public ObjectTree()
    {
        root = new PackedHeader();
        entries = new ArrayList();
    }

    public static ValueFilter CreateHeader()
    {
        ValueFilter filter = new ValueFilter();
        filter.ResetSecondaryShort(15);
        filter.ResetInt(61445);
        return filter;
    }

    public void Read(BinaryReader reader)
    {
        // A header that does not match the template aborts the read before any entry is read.
        if (!ValueFilter.ReadAndMatch(CreateHeader(), reader))
        {
            throw new Exception("");
        }

        Root().Read(reader);
        int index = 0;
        Item2 entry;
        while (index < Root().Level())
        {
            entry = new Item2();
            entry.Read(reader);
            Entries().Add(entry);
            index++;
        }
    }

    public void Write(BinaryWriter writer)
    {
        Root(CreateHeader().BuildEntry());
        // The count is cast to short, so a list longer than 32767 entries wraps around.
        Root().Level((short)Entries().Count);
        // The header is written twice: first as a placeholder, then again once the size of the
        // entries is known. This needs a seekable stream and a header that serialises to the same
        // length both times. For example, 108 bytes from start to end gives an Offset of 100.
        long start = writer.BaseStream.Position;
        Root().Write(writer);
        Item2 entry;
        foreach (object item in Entries())
        {
            entry = (Item2)item;
            entry.Write(writer);
        }

        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        Root().Offset(end - start - 8L);
        Root().Write(writer);
        writer.BaseStream.Position = end;
    }
}
