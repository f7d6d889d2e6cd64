using System;
using System.IO;
using System.Drawing.Imaging;

/// <summary>
/// Provides access to StructuredStorage.
/// </summary>
internal class StorageContentSource : ContentSource
{
    private const char PathSeparator = '/';
    private readonly CompoundFileReader reader;

    internal StorageContentSource(CompoundFileReader reader)
    {
        this.reader = reader;
    }

    /// <summary>
    /// Returns Stream for file in StructuredStorage.
    /// </summary>
    /// <param name="entry">File(may be in sub-storage).</param>
    public System.IO.Stream OpenStream(ListEntry2 entry)
    {
        string name = entry.ShortName.Substring(1);
        EmbeddedStorage storage = reader.GetRootStorage();
        while (name.IndexOf('/') > 0)       // Sub-storage syntax
        {
            int index = name.IndexOf('/');
            storage = storage.GetFolder(name.Substring(0, index));
            name = name.Substring(index + 1);
        }
        return storage.GetStreamRequired(name);
    }
}
