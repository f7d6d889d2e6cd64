/*
 * Reads and writes a length-prefixed list of FontEntry records: a size byte, then entries until
 * that many bytes are consumed. Size is stored rather than derived, so RecalculateSize has to run
 * after Entries changes and before writing.
 */
using System.Collections;
using System.IO;

// The font list record of DocumentStream, named FontListRecord: the name FontTable is the sfnt table base (015 FontTable.cs).
internal class FontListRecord : BinaryRecord
{
    private short size;
    private ArrayList entries;

    [System.Runtime.CompilerServices.SpecialName]
    internal short Size()
    {
        return this.size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Size(short value)
    {
        this.size = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList Entries()
    {
        return this.entries;
    }

    internal FontListRecord()
    {
        this.entries = new ArrayList();
    }

    protected override void ReadContent(BinaryReader reader)
    {
        this.Size(StreamUtils.ReadByte(reader));
        // Size counts entry bytes only, not the size byte itself. An entry that crosses the end is
        // still read whole and then ends the loop. A size of 0 reads no entries.
        long end = reader.BaseStream.Position + this.Size();
        while (reader.BaseStream.Position < end)
        {
            FontEntry entry = new FontEntry();
            entry.Load(reader);
            this.Entries().Add(entry);
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        // The stored Size is written as it is. If it disagrees with the entries' total length,
        // reading the data back yields a different list.
        StreamUtils.WriteByte(writer, this.Size());
        foreach (FontEntry entry in this.Entries())
        {
            entry.Save(writer);
        }
    }

    public override bool ContentEquals(object obj)
    {
        // Two records are equal when they have the same size, the same count and entries that are
        // pairwise Equals in the same order.
        FontListRecord other = obj as FontListRecord;
        short currentSize = this.Size();
        if (!currentSize.Equals(other.Size()))
            return false;
        if (this.Entries().Count != other.Entries().Count)
            return false;
        for (int index = 0; index < this.Entries().Count; index++)
        {
            if (!this.Entries()[index].Equals(other.Entries()[index]))
                return false;
        }
        return true;
    }

    internal void RecalculateSize()
    {
        // Sums entry.Length() in short arithmetic: entries of 10 and 14 bytes give a Size of 24.
        this.Size((short)0);
        foreach (FontEntry entry in this.Entries())
        {
            this.Size((short)(this.Size() + entry.Length()));
        }
    }
}
