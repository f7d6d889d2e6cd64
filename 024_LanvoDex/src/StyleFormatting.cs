/*
 * Binary records read and written through BinaryReader and BinaryWriter. OffsetRecord2 has a fixed
 * six-byte body: a 32-bit unsigned offset followed by a 16-bit signed value. RecordCollection
 * reads ObjectEntry items until an entry's ykb check fails, then reads the trailing aete
 * descriptor. Writing emits the items in list order followed by aete, the layout that reading
 * expects.
 */
using System;
using System.Collections;
using System.IO;

internal class OffsetRecord2 : RecordBase
{
    private uint offset;
    private short value;

    /// <summary>
    /// BinaryReader reads both fields little-endian, and WriteBody writes them in the same order,
    /// so a read followed by a write reproduces the six bytes.
    /// </summary>
    protected override void ReadBody(BinaryReader reader)
    {
        offset = reader.ReadUInt32();
        value = reader.ReadInt16();
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        writer.Write(offset);
        writer.Write(value);
    }
}

internal class RecordCollection : RecordBase
{
    internal readonly ArrayList items;

    public RecordCollection()
    {
        items = new ArrayList();
        // aete starts as a new PieceDescriptor so ReadItems has an object to fill; WriteItems
        // throws if it has since been set to null.
        aete = new PieceDescriptor();
    }

    protected override void ReadItems(BinaryReader reader)
    {
        while (true)
        {
            ObjectEntry entry = new ObjectEntry();
            // ykb is checked before each entry is read. When it returns false, the new entry is
            // discarded and the loop ends, so the list may stay empty.
            if (!entry.ykb(reader))
            {
                break;
            }
            entry.__n5feceb66ffc86f38d952786c(reader);
            items.Add(entry);
        }
        aete.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteItems(BinaryWriter writer)
    {
        if (aete == null)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        foreach (ObjectEntry entry in items)
        {
            entry.__n06de973bb45531d52cdbd483(writer);
        }
        aete.__n06de973bb45531d52cdbd483(writer);
    }

    /// <summary>
    /// Compares counts and aete's descriptor data: item count, FileOffset, two Properties list
    /// counts and ipa(). For each element of lls() it compares the aafs().qyz() value and the
    /// runtime type of aafr(). The ObjectEntry contents themselves are not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        RecordCollection other = obj as RecordCollection;
        if (other == null)
            return false;
        if (items.Count != other.items.Count)
            return false;
        if (aete.FileOffset != other.aete.FileOffset)
            return false;
        if (aete.Properties.llr().Count != other.aete.Properties.llr().Count)
            return false;
        if (aete.Properties.ipa() != other.aete.Properties.ipa())
            return false;
        if (aete.Properties.lls().Count != other.aete.Properties.lls().Count)
            return false;
        for (int i = 0; i < aete.Properties.lls().Count; i++)
        {
            ObjectRecord own = (ObjectRecord)aete.Properties.lls()[i];
            ObjectRecord theirs = (ObjectRecord)other.aete.Properties.lls()[i];
            if (own.aafs().qyz() != theirs.aafs().qyz())
                return false;
            if (own.aafr().GetType() != theirs.aafr().GetType())
                return false;
        }
        return true;
    }
}
