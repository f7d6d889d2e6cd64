/*
 * Handles a record of five 32-bit values in which only the second is variable. On read, the other
 * four must be 0, 0x40, 0 and 10, and any other value throws before the rest is read. Write emits
 * those same constants around the index, so its output always passes Read's checks.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class IndexedRecord : EntryListBase
{
    private int index;

    internal int Index
    {
        get { return this.index; }
        set { this.index = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        if (SprmIO.ReadInt32(reader) != 0)
        {
            throw new Exception(PdfNamedAction.b("", 4));
        }
        // The index is stored before the remaining checks run, so a failure in the third to fifth
        // values leaves it already updated.
        this.index = SprmIO.ReadInt32(reader);
        if (SprmIO.ReadInt32(reader) != 0x40)
        {
            throw new Exception(PdfNamedAction.b("", 4));
        }
        if (SprmIO.ReadInt32(reader) != 0)
        {
            throw new Exception(PdfNamedAction.b("", 4));
        }
        if (SprmIO.ReadInt32(reader) != 10)
        {
            throw new Exception(PdfNamedAction.b("", 4));
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmIO.Write(writer, 0);
        SprmIO.Write(writer, this.index);
        SprmIO.Write(writer, 0x40);
        SprmIO.Write(writer, 0);
        SprmIO.Write(writer, 10);
    }
}
