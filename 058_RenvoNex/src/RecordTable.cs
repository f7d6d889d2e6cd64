/*
 * Keeps subnode-leaf entries sorted by header id and turns them into the block body written by
 * Serialize. That body is an 8-byte prefix followed by one id and two region values per entry,
 * each 4 bytes wide in the 32-bit key layout and 8 bytes otherwise. Entries come in through the
 * constructors, AddEntry and ReplaceEntry. Release first asks the store to shrink the owning item,
 * then loads and releases the record behind each entry's first region.
 */
using System.Collections.Generic;
using System.IO;

internal class RecordTable : IStorageRecord
{
    /// <summary>
    /// Keyed by Header.Id(); SortedList.Add throws on a duplicate key, so AddEntry and the list
    /// constructor fail on repeated ids.
    /// </summary>
    private readonly SortedList<uint, StreamLayout> entries = new SortedList<uint, StreamLayout>(UintComparer.Create());

    private byte formatVersion;

    private byte reservedByte;

    /// <summary>
    /// Set from a count at construction or through the setter; AddEntry and ReplaceEntry leave it
    /// unchanged, and Serialize writes the live entry count.
    /// </summary>
    private ushort entryCount;

    private byte[] rawData;

    private EntryLocation location;

    public RecordTable()
    {
        formatVersion = 2;
        reservedByte = 0;
        entryCount = (ushort)entries.Count;
    }

    /// <summary>
    /// Adopts the given SortedList as the backing store, so changes made through either reference
    /// show in both; the count is taken at this moment.
    /// </summary>
    public RecordTable(SortedList<uint, StreamLayout> list)
    {
        formatVersion = 2;
        reservedByte = 0;
        entryCount = (ushort)list.Count;
        entries = list;
    }

    public RecordTable(IList<StreamLayout> list)
    {
        formatVersion = 2;
        reservedByte = 0;
        entryCount = (ushort)list.Count;
        foreach (StreamLayout entry in list)
        {
            entries.Add(entry.Header.Id(), entry);
        }
    }

    public byte FormatVersion()
    {
        return formatVersion;
    }

    public void FormatVersion(byte value)
    {
        formatVersion = value;
    }

    public byte ReservedByte()
    {
        return reservedByte;
    }

    public void ReservedByte(byte value)
    {
        reservedByte = value;
    }

    public ushort EntryCount()
    {
        return entryCount;
    }

    public void EntryCount(ushort value)
    {
        entryCount = value;
    }

    public IList<StreamLayout> GetEntries()
    {
        return entries.Values;
    }

    public void AddEntry(StreamLayout entry)
    {
        entries.Add(entry.Header.Id(), entry);
    }

    /// <summary>
    /// Remove returns false for a missing id, so this also works as a plain add of a new entry.
    /// </summary>
    public void ReplaceEntry(StreamLayout entry)
    {
        entries.Remove(entry.Header.Id());
        entries.Add(entry.Header.Id(), entry);
    }

    /// <summary>
    /// Example: two entries give 8 + 2 × 12 = 32 bytes in the 32-bit layout and 8 + 2 × 24 = 56
    /// bytes in the 64-bit one.
    /// </summary>
    public byte[] Serialize(VisibilityLevel level)
    {
        byte[] result;
        MemoryStream memoryStream = new MemoryStream();
        try
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            ushort count = (ushort)entries.Count;
            // The prefix is 2, 0, the ushort count and a 4-byte zero, written as constants rather
            // than taken from FormatVersion and ReservedByte.
            binaryWriter.Write((byte)2);
            binaryWriter.Write((byte)0);
            binaryWriter.Write(count);
            binaryWriter.Write(0);
            using (IEnumerator<StreamLayout> enumerator = entries.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    StreamLayout current = enumerator.Current;
                    if (level != VisibilityLevel.UsePst64BitKey)
                    {
                        binaryWriter.Write(current.Header.Id());
                        // The casts keep only the low 32 bits of each region value.
                        binaryWriter.Write((uint)current.FirstRegion.Value);
                        binaryWriter.Write((uint)current.SecondRegion.Value);
                    }
                    else
                    {
                        binaryWriter.Write((ulong)current.Header.Id());
                        binaryWriter.Write(current.FirstRegion.Value);
                        binaryWriter.Write(current.SecondRegion.Value);
                    }
                }
            }
            binaryWriter.Flush();
            result = memoryStream.ToArray();
        }
        finally
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Counts 24 bytes per entry plus the 8-byte prefix, which matches Serialize output only for
    /// the 64-bit layout.
    /// </summary>
    public int ByteSize()
    {
        return 24 * GetEntries().Count + 8;
    }

    public BorderStyle Header
    {
        get { return BorderStyle.SubnodeLeaf; }
    }

    public EntryLocation Metadata
    {
        get { return location; }
        set { location = value; }
    }

    public int ContentLength
    {
        get { return ByteSize(); }
    }

    /// <summary>
    /// Returns the same array as RawData.
    /// </summary>
    public byte[] Padding
    {
        get { return rawData; }
    }

    /// <summary>
    /// Sets the same field as the Metadata setter.
    /// </summary>
    public void RootNode(EntryLocation value)
    {
        location = value;
    }

    public byte[] RawData()
    {
        return rawData;
    }

    public void RawData(byte[] value)
    {
        rawData = value;
    }

    /// <summary>
    /// Entries are released only when the owning item can be shrunk to the raw data length (0 when no
    /// raw data is set); otherwise nothing is released.
    /// </summary>
    public void Release(DataStore store)
    {
        // location, set through Metadata or RootNode, supplies the owner and the first index
        // passed to the shrink call.
        BlockLocator ownerLocator = store.GetItem(location.Owner());
        if (!store.TryShrinkItem(ownerLocator, location.FirstIndex(), (RawData() != null) ? RawData().Length : 0))
        {
            return;
        }
        using (IEnumerator<StreamLayout> enumerator = GetEntries().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                StreamLayout current = enumerator.Current;
                // Each entry's first region is resolved and loaded as a record whose own Release
                // then runs, so a nested table recurses into its children.
                BlockLocator entryLocator = store.GetItem(current.FirstRegion);
                IStorageRecord record = store.LoadPageNode(entryLocator);
                record.Release(store);
            }
        }
    }

    // A subnode leaf holds no node data of its own.
    BlockHandle IStorageRecord.WriteData(NodeId nodeId, byte[] data, DataStore store)
    {
        throw new System.NotSupportedException("A subnode block holds no node data.");
    }

    BlockHandle IStorageRecord.WriteData(NodeId nodeId, AddressPair blockId, byte[] data, DataStore store)
    {
        throw new System.NotSupportedException("A subnode block holds no node data.");
    }

    BlockHandle IStorageRecord.RemoveItem(int index, ushort itemSize, DataStore store)
    {
        throw new System.NotSupportedException("A subnode block holds no node data.");
    }
}
