/*
 * Keeps an ordered list of Sprm entries, stores it as a total size followed by the entries, and
 * compares two lists position by position.
 */
using System;
using System.Collections;
using System.IO;
internal partial class EntryList : RecordBase
{
    public override bool Equals2(object other)
    {
        EntryList oth = other as EntryList;
        if (oth == null)
        {
            return false;
        }
        // Lists of different length are unequal at once; otherwise entries are matched in order,
        // so equal entries in another order still compare unequal.
        if (Entries.Count != oth.Entries.Count)
        {
            return false;
        }
        for (int i = 0; i < Entries.Count; i++)
        {
            if (!Entries[i].Equals(oth.Entries[i]))
            {
                return false;
            }
        }
        return true;
    }

    public System.Collections.ArrayList Entries { get { return vko; } set { vko = value; } }
    protected override void ReadEntries(BinaryReader Reader)
    {
        int len = BinaryHelper.hxq(Reader);
        // The value from hxq is used as a byte count from here on; entries are read until that
        // point and are appended to whatever Entries already holds.
        long remaining = Reader.BaseStream.Position + len;
        while (Reader.BaseStream.Position < remaining)
        {
            Sprm MCIDRange = new Sprm();
            MCIDRange.__n5feceb66ffc86f38d952786c(Reader);
            Entries.Add(MCIDRange);
        }
    }
    protected override void WriteEntries(BinaryWriter Writer)
    {
        int len = 0;
        // Every entry must be a Sprm or the cast throws; the summed Size is written first as the
        // bound ReadEntries stops at.
        foreach (Sprm MCIDRange in Entries)
        {
            len = len + MCIDRange.Size;
        }
        BinaryHelper.hxo(Writer, len);
        foreach (Sprm MCIDRange in Entries)
        {
            MCIDRange.__n06de973bb45531d52cdbd483(Writer);
        }
    }

    public EntryList()
    {
        vko = new System.Collections.ArrayList();
    }
}
