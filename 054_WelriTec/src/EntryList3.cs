using System;
using System.Collections;
using System.IO;

/// <summary>
/// Represents a collection of named entries in a document
/// </summary>
internal class EntryList3 : IEnumerable
{
    #region Methods

    #region Aggregation
    /// <summary>
    /// Reads the entries from the stream at the given location
    /// </summary>
    /// <param name="reader">Binary reader</param>
    /// <param name="offsetData">Location of the entries in the stream</param>
    internal void Read(BinaryReader reader, SettingsLocator offsetData)
    {
        if (offsetData.afei == 0)
            return;

        reader.BaseStream.Position = offsetData.afeh;

        //count of entries
        int count = reader.ReadInt32();

        for (int i = 0; i < count; i++)
            this.entries.Add(new NamedRecord(reader));
    }

    /// <summary>
    /// Writes the entries and returns their location
    /// </summary>
    /// <param name="writer">Binary writer</param>
    /// <returns>Location of the written entries</returns>
    internal SettingsLocator Write(BinaryWriter writer)
    {
        int offset = (int)writer.BaseStream.Position;
        writer.Write(entries.Count);

        foreach (NamedRecord bemkd in this.entries)
            bemkd.mjb(writer);

        return new SettingsLocator(offset, (int)writer.BaseStream.Position - offset);
    }
    #endregion
    #region Helper methods
    /// <summary>
    /// Gets the entry at the given index
    /// </summary>
    public NamedRecord this[int index]
    {
        get { return ((NamedRecord)this.entries[index]); }
    }

    /// <summary>
    /// Adds a new element to the collection
    /// </summary>
    internal void Add(ItemBlock bkmk)
    {
        this.entries.Add(bkmk);
    }

    /// <summary>
    /// Implementing IEnumerable
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return this.entries.GetEnumerator();
    }
    #endregion
    #endregion

    #region Properties
    /// <summary>
    /// Gets the entries count
    /// </summary>
    internal int GetCount()
    {
        return this.entries.Count;
    }
    #endregion

    #region Fields
    private readonly ArrayList entries = new ArrayList();
    #endregion

    /// <summary>
    /// Finds the first entry with the specified name
    /// </summary>
    /// <remarks>If not exist, adds a new entry with that name.</remarks>
    /// <param name="name">Entry name</param>
    /// <returns>Index of the entry</returns>
    internal int FindOrAdd(string name)
    {
        NamedRecord bkmk;
        for (int i = 0; i < this.entries.Count; i++)
        {
            bkmk = (NamedRecord)this.entries[i];
            if (bkmk.mjb() == name)
            {
                return i;
            }
        }
        bkmk = new NamedRecord(name);
        this.entries.Add(bkmk);
        return entries.Count - 1;
    }
}
