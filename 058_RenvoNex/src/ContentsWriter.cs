/*
 * Produces the bytes of a whole compound document, reporting its format as Outlook: after
 * preparing the entry, it wraps the given storage in a CompoundDocument, saves that into memory
 * and returns the saved bytes.
 */
using System.IO;

internal class ContentsWriter : ContentWriterBase
{
    private CompoundStorage storage;

    [System.Runtime.CompilerServices.SpecialName]
    public override DocumentFormat GetFormat()
    {
        return DocumentFormat.Outlook;
    }

    public override byte[] GetContents(EntryDescriptor entry, ItemCollection items, CompoundStorage storage)
    {
        Prepare(Prepare(entry, items, storage));
        CompoundDocument document = new CompoundDocument(storage);
        using (MemoryStream memoryStream = new MemoryStream())
        {
            document.Save(memoryStream);
            // ToArray returns only the bytes written, without the internal buffer's
            // trailing zero padding.
            return memoryStream.ToArray();
        }
    }

    internal void SetStorage(CompoundStorage storage)
    {
        this.storage = storage;
    }
}
