/*
 * Stores Count+1 keys and Count items in a fixed-size block. The values are zero-padded to 511
 * bytes, and Count is written after the padding, so Deserialize fetches Count from that trailing
 * spot before it reads the lists.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal partial class PaddedRecordList : RecordBase
{
    internal ArrayList Items
    {
        get { return wgc; }
    }

    internal ArrayList Keys
    {
        get { return wgd; }
    }

    internal short Count
    {
        get { return wge; }
        set { wge = value; }
    }

    protected override void Deserialize(BinaryReader reader)
    {
        // Count lies after the 511-byte area, so the reader jumps ahead to read it and then steps
        // back before reading the keys.
        reader.BaseStream.Position += 511L;
        Count = BinaryHelper.iqh(reader);
        reader.BaseStream.Position -= 512L;
        for (short keyIndex = 0; keyIndex <= Count; keyIndex++)
        {
            Keys.Add(BinaryHelper.iqi(reader));
        }
        for (short itemIndex = 0; itemIndex < Count; itemIndex++)
        {
            Items.Add(BinaryHelper.iqh(reader));
        }
    }

    protected override void Serialize(BinaryWriter writer)
    {
        // For example, Count 2 needs three keys and two items. Keys must be boxed longs and items
        // boxed shorts, or the foreach casts throw.
        if (Keys.Count - 1 != Items.Count)
        {
            throw new Exception(PdfNamedAction.b("", 3));
        }
        if (Items.Count != Count)
        {
            throw new Exception(PdfNamedAction.b("", 3));
        }
        long start = writer.BaseStream.Position;
        foreach (long key in Keys)
        {
            BinaryHelper.iqh(writer, key);
        }
        foreach (short item in Items)
        {
            BinaryHelper.iqh(writer, item);
        }
        short written = (short)(writer.BaseStream.Position - start);
        // Keys and items together may take at most 510 bytes, so at least one zero byte of padding
        // always precedes Count.
        if (written >= 511)
        {
            throw new Exception(PdfNamedAction.b("", 3));
        }
        writer.Write(new byte[511 - written]);
        BinaryHelper.iqh(writer, Count);
    }

    public PaddedRecordList()
    {
        wgc = new ArrayList();
        wgd = new ArrayList();
    }
}
