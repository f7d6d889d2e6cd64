/*
 * Parses a section made of a BorderDescriptor header, then PrlEntry records filling header.Left
 * bytes into Entries, then PrlEntry records filling header.Top bytes into Extras, then a trailing
 * ByteBlock2. The header must be read first because its Left and Top values bound the two loops.
 */
using System.Collections;
using System.IO;

internal partial class StreamSection : RecordBase
{
    public BorderDescriptor Header
    {
        get { return wfl; }
        set { wfl = value; }
    }

    public ArrayList Entries
    {
        get { return wfm; }
        set { wfm = value; }
    }

    public ArrayList Extras
    {
        get { return wfn; }
        set { wfn = value; }
    }

    public ByteBlock2 Footer
    {
        get { return wfo; }
        set { wfo = value; }
    }

    protected override void Deserialize(BinaryReader reader)
    {
        wfl.ReadFrom(reader);
        long end = reader.BaseStream.Position + wfl.Left;
        // Entries are read until the position reaches the end mark. A zero length yields no
        // entries, and an entry that crosses the mark ends the loop past it.
        while (reader.BaseStream.Position < end)
        {
            PrlEntry entry = new PrlEntry();
            entry.__n5feceb66ffc86f38d952786c(reader);
            wfm.Add(entry);
        }
        end = reader.BaseStream.Position + wfl.Top;
        while (reader.BaseStream.Position < end)
        {
            PrlEntry extra = new PrlEntry();
            extra.__n5feceb66ffc86f38d952786c(reader);
            wfn.Add(extra);
        }
        wfo.__n5feceb66ffc86f38d952786c(reader);
    }

    public StreamSection()
    {
        wfl = new BorderDescriptor();
        wfm = new ArrayList();
        wfn = new ArrayList();
        wfo = new ByteBlock2();
    }
}
