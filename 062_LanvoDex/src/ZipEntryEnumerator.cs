/*
 * Reads a whole ZIP container from a stream when constructed, then walks its entries with a
 * non-generic enumerator. MoveNext must return true before CurrentName or either extract method
 * reads the current entry.
 */
using System.Collections;
using System.IO;

internal class ZipEntryEnumerator
{
    private readonly IEnumerator entries;
    private readonly ZipContainer container;

    public ZipEntryEnumerator(Stream stream)
    {
        container = ZipContainer.Read(stream);
        entries = ((IEnumerable)container).GetEnumerator();
    }

    public string CurrentName()
    {
        return CurrentEntry().GetFileName();
    }

    private ZipContainerEntry CurrentEntry()
    {
        return (ZipContainerEntry)entries.Current;
    }

    public bool MoveNext()
    {
        return entries.MoveNext();
    }

    public MemoryStream ExtractToStream()
    {
        MemoryStream memoryStream = new MemoryStream();
        ExtractTo(memoryStream);
        // Rewound so the caller reads the extracted bytes from the beginning.
        memoryStream.Position = 0L;
        return memoryStream;
    }

    public void ExtractTo(Stream target)
    {
        CurrentEntry().Extract(target);
    }
}
