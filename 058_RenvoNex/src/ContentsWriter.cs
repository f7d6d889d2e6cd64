using System.IO;

internal class ContentsWriter : ContentWriterBase
{
    private CompoundStorage storage;

    [System.Runtime.CompilerServices.SpecialName]
    public override DocumentFormat GetFormat()
    {
        return DocumentFormat.Outlook;
    }

    /// <summary>
    /// Saves the whole storage as a compound document and returns those bytes.
    /// </summary>
    public override byte[] GetContents(EntryDescriptor entry, ItemCollection items, CompoundStorage storage)
    {
        Prepare(Prepare(entry, items, storage));
        CompoundDocument document = new CompoundDocument(storage);
        using (MemoryStream memoryStream = new MemoryStream())
        {
            document.Save(memoryStream);
            // GetBuffer returns the internal buffer, which may be longer than the bytes written
            // and have trailing zero padding.
            return memoryStream.GetBuffer();
        }
    }

    internal void SetStorage(CompoundStorage storage)
    {
        this.storage = storage;
    }
}
