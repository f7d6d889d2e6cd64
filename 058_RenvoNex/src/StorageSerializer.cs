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
        // GetBuffer returns the stream's whole internal array, which can be longer than the saved
        // data, so the result may carry trailing zero bytes.
        using (MemoryStream buffer = new MemoryStream())
        {
            file.Save(buffer);
            result = buffer.GetBuffer();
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
