/// <summary>
/// Record holding a list of entries.
/// </summary>
internal class ListRecord : RecordBase
{
    private ushort recordKind;
    private ushort dataLength;
    private System.Collections.ArrayList items = new System.Collections.ArrayList();

    /// <summary>
    /// Gets the record kind.
    /// </summary>
    /// <returns>System.UInt16.</returns>
    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetRecordKind()
    {
        return recordKind;
    }

    /// <summary>
    /// Sets the record kind.
    /// </summary>
    /// <param name="value">The new record kind.</param>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRecordKind(ushort value)
    {
        recordKind = value;
    }

    /// <summary>
    /// Gets the list.
    /// </summary>
    /// <returns>System.Collections.ArrayList.</returns>
    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList GetItems()
    {
        return items;
    }

    /// <summary>
    /// Sets the list.
    /// </summary>
    /// <param name="value">The new list.</param>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetItems(System.Collections.ArrayList value)
    {
        items = value;
    }

    /// <summary>
    /// Gets the data length.
    /// </summary>
    /// <returns>System.UInt16.</returns>
    [System.Runtime.CompilerServices.SpecialName]
    internal System.UInt16 GetDataLength()
    {
        return dataLength;
    }

    /// <summary>
    /// Sets the data length.
    /// </summary>
    /// <param name="value">The new data length.</param>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDataLength(System.UInt16 value)
    {
        dataLength = value;
    }

    /// <summary>
    /// Reads the record and its entries.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void Read(System.IO.BinaryReader reader)
    {
        long end = reader.BaseStream.Position + GetDataLength();
        recordKind = reader.ReadUInt16();
        while (reader.BaseStream.Position < end)
        {
            ListEntry entry = new ListEntry();
            entry.Read(reader);
            items.Add(entry);
        }
        if (GetDataLength() % 2 != 0)
        {
            reader.ReadByte();
        }
    }

    /// <summary>
    /// Writes the record and its entries, padded to an even length.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void Write(System.IO.BinaryWriter writer)
    {
        long start = writer.BaseStream.Position;
        writer.Write(recordKind);
        foreach (ListEntry entry in items)
        {
            entry.Write(writer);
        }
        if ((writer.BaseStream.Position - start) % 2 != 0)
        {
            writer.Write((byte)0);
        }
    }
}
