// The zip archive's members under the names the XPS package reader (062 XpsPackageReader) calls them by: open from a file, the entries in archive order, and the index of an entry by name or name pattern.
using System.IO;
using System.Text.RegularExpressions;

internal partial class ZipArchive
{
    // Reads the archive in the file (its entries' data is read at once).
    public void Load(string path)
    {
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            ReadFrom(stream, false);
        }
    }

    internal ZipEntry[] GetEntries()
    {
        return this.entries.ToArray();
    }

    internal ZipEntry GetEntry(int index)
    {
        return this.entries[index];
    }

    // The index of the entry with this name, -1 if none.
    internal int IndexOfName(string name)
    {
        return this.entries.FindIndex(delegate(ZipEntry entry) { return entry.Name() == name; });
    }

    // The index of the first entry whose name matches the pattern, -1 if none.
    internal int IndexOfMatch(Regex pattern)
    {
        return this.entries.FindIndex(delegate(ZipEntry entry) { return pattern.IsMatch(entry.Name()); });
    }
}

// The reader is done with an entry's data (XpsPackageReader, after deserializing a part). The archive keeps every
// entry's data in memory (read at once), so there is nothing to read again later: the data is only rewound for its
// next reader.
internal static class ZipEntryData
{
    internal static void ReleaseData(this ZipEntry entry)
    {
        if (entry.DataStream != null)
        {
            entry.DataStream.Position = 0L;
        }
    }
}
