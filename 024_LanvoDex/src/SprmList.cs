/*
 * Reads a container header followed by ItemRecord entries until the stream ends, and writes them
 * back in list order.
 */
using System;
using System.Collections;
using System.IO;

internal partial class SprmList : RecordBase
{
    #region Properties

    public ContainerRecord Header
    {
        get { return this.header; }
    }

    public ArrayList Entries
    {
        get { return this.entries; }
    }
    #endregion

    #region Constructor

    public SprmList()
    {
        this.header = new ContainerRecord();
        this.entries = new ArrayList();
    }

    #endregion

    #region Abstract methods
    protected override void ReadFrom(BinaryReader reader)
    {
        Header.Read(reader);

        // Any exception while reading an entry ends the loop quietly, keeping the entries already
        // added and dropping the one that failed.
        while (reader.BaseStream.Position < reader.BaseStream.Length) 
        {
            try
            {
                ItemRecord dop = new ItemRecord();
                dop.Read(reader);
                Entries.Add(dop);
            }
            catch (Exception)
            {
                break;
            }
        }
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        Header.Write(writer);
        // Each element is cast to ItemRecord, so anything else added through Entries throws here.
        foreach (ItemRecord dop in Entries)
        {
            dop.Write(writer);
        }
    }
    #endregion
}
