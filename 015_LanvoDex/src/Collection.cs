/*
 * Keeps a list of DirectoryEntry records that the Compound base fills and saves: ReadRecords
 * appends entries until the stream's end, and WriteRecords writes them back in list order.
 */
using System;
using System.Collections;
using System.IO;

internal class Collection : Compound
{
    private ArrayList records;

    public ArrayList Records()
    {
        return records;
    }

    public Collection()
    {
        records = new ArrayList();
    }

    /// <summary>
    /// Any exception ends reading silently. Entries added so far stay in the list, and an entry
    /// whose Read throws is never added.
    /// </summary>
    protected override void ReadRecords(BinaryReader reader)
    {
        DirectoryEntry entry;
        try
        {
            while(true)
            {
                if(reader.BaseStream.Position == reader.BaseStream.Length)
                    break;

                entry = new DirectoryEntry();
                entry.Read(reader);
                this.Records().Add(entry);
            }
        }
        catch(Exception)
        {
        }
    }

    protected override void WriteRecords(BinaryWriter writer)
    {
        foreach(DirectoryEntry entry in this.Records())
            entry.Write(writer);
    }
}
