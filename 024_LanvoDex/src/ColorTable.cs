/*
 * Reads and writes a record made of a marker header followed by exactly four Entry items, with the
 * expected header values fixed by CreateMarker. ReadBody rejects input whose header does not match
 * that marker. WriteBody rebuilds the header from the same marker, so the written header always
 * agrees with what ReadBody checks.
 */
using System;
using System.Collections;
using System.IO;

internal class ColorTable : RecordBase
{
    private ByteBuffer6 header;
    private ArrayList items;

    public ByteBuffer6 Header
    {
        get
        {
            return this.header;
        }
        set
        {
            this.header = value;
        }
    }

    public ArrayList Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }

    public static KeyCollection2 CreateMarker()
    {
        KeyCollection2 marker = new KeyCollection2();
        marker.SetAltShort(0);
        marker.SetShort(4);
        marker.SetInt(61726);
        marker.SetLong(16L);
        return marker;
    }

    protected override void ReadBody(BinaryReader reader)
    {
        // A header that does not match throws before anything is added to Items.
        if (!KeyCollection2.MatchesStream(CreateMarker(), reader))
        {
            throw new Exception("");
        }
        Header.Read(reader);
        for (int i = 0; i < 4; i++)
        {
            Entry entry = new Entry();
            entry.Read(reader);
            Items.Add(entry);
        }
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        Header = CreateMarker().BuildKey();
        Header.Write(writer);
        // Items must hold at least four entries, each an Entry, and any entries past the fourth
        // are not written.
        for (int i = 0; i < 4; i++)
        {
            ((Entry)Items[i]).Write(writer);
        }
    }

    public ColorTable()
    {
        this.header = new ByteBuffer6();
        this.items = new ArrayList();
    }
}
