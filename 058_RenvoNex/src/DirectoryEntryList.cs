/// <summary>
/// Stores directory entries by the uint ids used in their link fields and serializes all of them
/// into one memory stream padded to whole sectors.
/// </summary>
internal class DirectoryEntryList : System.Collections.Generic.List<DirectoryEntry>
{
    internal DirectoryEntry this[uint index]
    {
        get
        {
            return base[(int)index];
        }
        set
        {
            base[(int)index] = value;
        }
    }
    internal DirectoryEntry GetEntryOrNull(uint index)
    {
        // Both NoStreamId and an id past the end of the list give null instead of throwing.
        if (index >= (ulong)this.Count || index == 4294967295u)
        {
            return null;
        }
        return this[index];
    }
    internal System.IO.MemoryStream Serialize()
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);
        uint index = 0u;
        while (index < (ulong)this.Count)
        {
            this[index].WriteTo(binaryWriter);
            index += 1u;
        }
        DirectoryEntry emptyEntry = new DirectoryEntry();
        // Each padding entry is 128 bytes. If SectorSize were 512, then 5 entries (640 bytes)
        // would get 3 empty entries, bringing the stream to 1024 bytes.
        while (stream.Length % SectorLayout.SectorSize != 0L)
        {
            emptyEntry.WriteTo(binaryWriter);
        }
        return stream;
    }
}
