/*
 * Builds an Outlook message as a compound file: storages and property streams are added one by one
 * while data is written to the output right away, and Save then writes the directory, allocation
 * tables and header. Each Add call writes its bytes at once, either as big blocks straight into
 * the output or as 64-byte blocks into an in-memory mini stream, and appends the block chain to
 * the matching table. Names are collected in a tree under the root entry, which is only one
 * storage level deep. Save must come last, because it clears the root entry so later Add calls
 * fail.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Storage.System;

/// <summary>
/// Writes an Outlook message file as a compound file.
/// </summary>
internal sealed class MsgFileWriter
{
    internal const string RootEntryName = "Root Entry";
    internal const string NameIdStorageName = "__nameid_version1.0";
    internal const string PropertiesStreamName = "__properties_version1.0";

    private const string ATTACH_STORAGE_NAME_TEMPLATE = "__attach_version1.0_#{0:X8}";
    private const string RECIP_STORAGE_NAME_TEMPLATE = "__recip_version1.0_#{0:X8}";
    private const string STREAM_NAME_TEMPLATE = "__substg1.0_{0:X8}";

    private const int PT_STRING8 = 0x001E;
    private const int PT_UNICODE = 0x001F;
    private const int PT_BINARY = 0x0102;

    private const uint END_OF_CHAIN = 0xFFFFFFFE;

    #region Fields

    private readonly Stream _Stream;
    private readonly PstHeader _Header;
    private readonly CompoundFileStorage _Fat;
    private readonly EntryList2 _Ssat;
    private readonly MemoryStream _ShortStream;
    private DirectoryEntry _RootEntry;
    private readonly bool _OwnsStream;

    #endregion

    #region Inititalisation

    /// <summary>
    /// Create an instance of MsgFileWriter writing to a new file.
    /// </summary>
    /// <param name="filename">Full path to an Outlook msg file.</param>
    public MsgFileWriter(string filename) : this(File.Create(filename))
    {
        // The chained constructor runs first, so the flag is set only after everything else is set
        // up; only this constructor makes Save dispose the stream.
        _OwnsStream = true;
    }

    /// <summary>
    /// Create an instance of MsgFileWriter writing to the stream provided.
    /// </summary>
    /// <param name="stream">Stream receiving the Outlook msg file.</param>
    public MsgFileWriter(Stream stream)
    {
        // The block size is set through a static setter, so it is shared with any other code that
        // reads BlockSizing.
        BlockSizing.SetActiveSize(BlockSizing.Size.Version3);
        _Stream = stream;
        // The first block is skipped and left for the header, which Save writes back at offset 0.
        _Stream.Position = BlockSizing.GetActiveSize();

        _Header = new PstHeader();
        _Fat = new CompoundFileStorage(_Stream, _Header);
        _Ssat = new EntryList2();
        _ShortStream = new MemoryStream();
        _RootEntry = new DirectoryEntry(RootEntryName);
    }

    #endregion

    #region Adding Streams

    internal string AttachmentStorageName(int id)
    {
        return string.Format(ATTACH_STORAGE_NAME_TEMPLATE, id);
    }

    internal string RecipientStorageName(int id)
    {
        return string.Format(RECIP_STORAGE_NAME_TEMPLATE, id);
    }

    internal void WritePropertiesStream(byte[] bytes, string storageName)
    {
        AddStream(PropertiesStreamName, new MemoryStream(bytes), storageName);
    }

    internal void WriteProperty(MapiProperty property, string storageName)
    {
        AddStream(property.Tag(), property.Data(), storageName);
    }

    internal void WriteNameIdStorage()
    {
        AddStorage(NameIdStorageName, RootEntryName);
    }

    internal void WriteAttachmentStorage(int id)
    {
        string storageName = AttachmentStorageName(id);
        AddStorage(storageName, RootEntryName);
    }

    internal void WriteRecipientStorage(int id)
    {
        string storageName = RecipientStorageName(id);
        AddStorage(storageName, RootEntryName);
    }

    internal void WritePropertyValue(long propertyId, byte[] data, string storageName, PropertyStreamBase propertyStream)
    {
        // The low 16 bits of the tag hold the property type, e.g. 0x0037001F gives 0x001F, the
        // Unicode case.
        switch ((int)(propertyId & 0xFFFF))
        {
            case PT_STRING8:
                AddStream(propertyId, data, storageName);

                MapiProperty str = new MapiProperty(propertyId, (byte[])null);
                // The recorded length counts one terminating byte, so a 3-byte value records 4.
                str.SetLongData(data.Length + Encoding.ASCII.GetBytes("\0").Length);

                propertyStream.GetStore().SetProperty(propertyId, str);
                break;
            case PT_UNICODE:
                AddStream(propertyId, data, storageName);

                MapiProperty s = new MapiProperty(propertyId, (byte[])null);
                // The recorded length counts a two-byte terminator, so "abc" (6 bytes) records 8.
                s.SetLongData(data.Length + Encoding.Unicode.GetBytes("\0").Length);

                propertyStream.GetStore().SetProperty(propertyId, s);
                break;
            case PT_BINARY:
                AddStream(propertyId, data, storageName);

                MapiProperty st = new MapiProperty(propertyId, (byte[])null);
                // The data length is stored together with a fixed second value.
                st.SetLongPairData(data.Length, 0x0300EA07L);

                propertyStream.GetStore().SetProperty(propertyId, st);
                break;
            default:
                // Any other type is stored inline in the property stream, and no separate stream
                // is written.
                propertyStream.GetStore().SetProperty(propertyId, new MapiProperty(propertyId, data));
                break;
        }
    }

    internal void WriteNamedProperty(NamedPropertyKey key, string storageName, PropertyStreamBase propertyStream)
    {
        WritePropertyValue(key.GetTag(), key.GetData(), storageName, propertyStream);
    }

    #endregion

    #region Writing Streams

    /// <summary>
    /// Writes the directory, the allocation tables and the header to the stream.
    /// </summary>
    public void Save()
    {
        int blocksNumber;
        DirEntryList entries = new DirEntryList();
        // The tree is flattened depth-first with the root at index 0; the root is passed as last
        // so it gets no right sibling.
        AddDirectoryEntries(_RootEntry, entries, true);
        _RootEntry = null;

        if (_ShortStream.Length > 0L)
        {
            // The mini stream becomes the root entry's own stream and is forced into big blocks.
            entries.GetEntry(0u).StartSector = WriteStream(_ShortStream, true, out blocksNumber);
            entries.GetEntry(0u).StreamSize = _ShortStream.Length;
            // With no mini stream, no short table is written and its offset is set to
            // END_OF_CHAIN.
            _Header.AmapBlockOffset = WriteStream(_Ssat.ToStream(), true, out _Header.BlockCount);
        }
        else
        {
            _Header.AmapBlockOffset = END_OF_CHAIN;
        }

        // The directory is written after the mini stream so all start sectors are already known.
        _Header.RootBTreeOffset = WriteStream(entries.Serialize(), true, out blocksNumber);
        _Fat.WriteDirectory();
        _Stream.Position = 0L;
        _Header.WriteHeader(new BinaryWriter(_Stream, Encoding.Unicode));
        // Position goes back to the end so a caller-owned stream is left after the written data.
        _Stream.Position = _Stream.Length;
        if (_OwnsStream)
        {
            _Stream.Dispose();
        }
    }

    #endregion

    private uint WriteStream(MemoryStream memoryStream, bool isStates, out int blocksNumber)
    {
        blocksNumber = 0;
        // An empty stream uses no blocks and adds no table entries.
        if (memoryStream.Length == 0L)
        {
            return END_OF_CHAIN;
        }

        // Streams are written as big blocks when isStates is set or the header says the length
        // passes its limit; otherwise they go to the mini stream in 64-byte blocks.
        bool useBigBlocks = _Header.IsBeyondFileSizeLimit(memoryStream.Length) || isStates;
        EntryList2 table = useBigBlocks ? (EntryList2)_Fat : _Ssat;
        Stream stream = useBigBlocks ? _Stream : _ShortStream;
        int bytesCount = useBigBlocks ? BlockSizing.GetActiveSize() : 64;

        // The first block index comes from the target stream's position before the copy.
        uint result = BlockSizing.ToBlockIndex(stream.Position, useBigBlocks);
        memoryStream.Position = 0L;
        ArgumentGuard.CopyStream(memoryStream, stream);
        // Padding keeps the next stream starting on a block boundary, so its index can be computed
        // from position.
        ArgumentGuard.PadToBlockSize(stream, bytesCount);
        blocksNumber = ArgumentGuard.GetBlockCount(memoryStream.Length, bytesCount);

        // The chain links each block to the next, e.g. 3 blocks from r add r+1, r+2 and then
        // END_OF_CHAIN.
        for (uint i = 1u; i < blocksNumber; i++)
        {
            table.Add(result + i);
        }
        table.Add(END_OF_CHAIN);
        return result;
    }

    private string GetStreamName(long identifier)
    {
        // The tag is written as eight hex digits, e.g. 0x0037001F gives "__substg1.0_0037001F".
        return String.Format(STREAM_NAME_TEMPLATE, identifier);
    }

    private void AddStream(long identifier, byte[] bytes, string storageName)
    {
        string streamName = GetStreamName(identifier);
        AddStream(streamName, new MemoryStream(bytes), storageName);
    }

    private void AddStream(string streamName, MemoryStream stream, string storageName)
    {
        int blocksNumber;
        uint sid = WriteStream(stream, false, out blocksNumber);
        DirectoryEntry stramEntry = new DirectoryEntry(streamName, sid, stream.Length);

        // The target must be the root or a storage directly under it; deeper paths are not
        // searched.
        if (_RootEntry.GetName() == storageName)
        {
            _RootEntry.GetChildren().Add(streamName, stramEntry);
        }
        else
        {
            _RootEntry.GetChild(storageName).GetChildren().Add(streamName, stramEntry);
        }
    }

    private void AddStorage(string storageName, string parentName)
    {
        DirectoryEntry storageEntry = new DirectoryEntry(storageName);
        if (_RootEntry.GetName() == parentName)
        {
            _RootEntry.GetChildren().Add(storageName, storageEntry);
        }
        else
        {
            _RootEntry.GetChild(parentName).GetChildren().Add(storageName, storageEntry);
        }
    }

    private void AddDirectoryEntries(DirectoryEntry parentEntry, DirEntryList entries, bool isLast)
    {
        // Only the root entry gets the fixed class id; every other entry gets an empty one.
        bool isRoot = parentEntry.GetName() == RootEntryName;
        Guid classId = isRoot
            ? new Guid("{00020d0b-0000-0000-c000-000000000046}")
            : Guid.Empty;
        DirEntry entry = new DirEntry(parentEntry.GetName(), isRoot, classId);
        entries.Add(entry);

        int count = parentEntry.GetChildren().Count;
        if (count > 0)
        {
            // A node's first child is always the next entry added, so its index is the current
            // count.
            entry.ChildId = (uint)entries.Count;
        }

        int index = 0;
        foreach (DirectoryEntry child in parentEntry.GetChildren().Values)
        {
            // Children with length -1 are storages and are handled by recursion; all others are
            // streams.
            if (child.GetLength() != -1L)
            {
                DirEntry streamEntry = new DirEntry(child.GetName(), DirEntryType.Stream, child.GetLength());
                streamEntry.StartSector = child.GetStartSector();
                entries.Add(streamEntry);
                if (index < count - 1)
                {
                    // A stream that is not the last child points to the next list index, where the
                    // next child is added.
                    streamEntry.RightSiblingId = (uint)entries.Count;
                }
            }
            else
            {
                AddDirectoryEntries(child, entries, index == count - 1);
            }
            index++;
        }

        if (!isLast)
        {
            // This runs after the subtree has been added, so the sibling index points past all of
            // this storage's descendants.
            entry.RightSiblingId = (uint)entries.Count;
        }
    }
}
