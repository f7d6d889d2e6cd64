/*
 * Initializes the base metadata, then saves the storage passed in as a compound file into a memory
 * buffer and returns that buffer's bytes.
 */
using System.IO;

/// <summary>
/// Saves a whole storage as a compound file and returns its bytes.
/// </summary>
internal class StorageSerializer : NodeFactory
{
    private StreamStorage storage;

    public override ClockSource Kind
    {
        get { return ClockSource.ForStorage(); }
    }

    public override byte[] GetBytes(DirectoryEntry2 entry, AttachmentSet entries, StreamStorage storage)
    {
        Initialize(CreateMetadata(entry, entries, storage));
        StructuredStorageFile file = new StructuredStorageFile(storage);
        byte[] result;
        using (MemoryStream buffer = new MemoryStream())
        {
            file.Save(buffer);
            // ToArray copies the whole buffer whatever its position, so the result is complete
            // before the using block disposes the buffer.
            result = buffer.ToArray();
        }
        return result;
    }

    internal void SetStorage(StreamStorage storage)
    {
        this.storage = storage;
    }

    public StorageSerializer()
    {
    }
}
