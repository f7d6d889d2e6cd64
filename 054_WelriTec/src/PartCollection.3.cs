/*
 * Holds resource files keyed by path in a BookmarkTable. When built with an archive, Add writes
 * each file's content into the archive at once and then closes and clears that stream, keeping
 * only the file object in the table. SaveParts writes the files in pendingParts to the archive in
 * the same way.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class PartCollection : IEnumerable
{
    private readonly BookmarkTable parts;

    private ZipArchive archive;

    private ArrayList pendingParts = new ArrayList();

    [SpecialName]
    public int Count()
    {
        return parts.Count;
    }

    [SpecialName]
    public ResourceFile Item(string path)
    {
        return (ResourceFile)parts[path];
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return parts.GetValueList().GetEnumerator();
    }

    public PartCollection()
    {
        parts = new BookmarkTable(false);
    }

    public PartCollection(ZipArchive archive)
    {
        this.archive = archive;
        parts = new BookmarkTable(false);
    }

    public void Add(ResourceFile file)
    {
        // Without an archive the content stream is left open and is only indexed.
        if (archive != null)
        {
            // The stream is rewound so the whole content is written; once it is closed and set to
            // null, the file's content can no longer be read back through this collection.
            file.Content().Position = 0L;
            archive.AddEntry(TrimLeadingSlash(file.Path()), file.Content());
            file.Content().Close();
            file.Content((Stream)null);
        }
        // The file is keyed by its full path, leading slash included, whereas the archive entry
        // uses the trimmed name.
        parts.Add(file.Path(), file);
    }

    public void SaveParts()
    {
        foreach (ResourceFile item in pendingParts)
        {
            item.Content().Position = 0L;
            archive.AddEntry(TrimLeadingSlash(item.Path()), item.Content());
            item.Content().Close();
            item.Content((Stream)null);
        }
    }

    public bool ContainsPart(string path)
    {
        return parts.Contains(path);
    }

    private static string TrimLeadingSlash(string path)
    {
        // Archive entry names drop leading slashes: "/word/document.xml" becomes
        // "word/document.xml".
        return path.TrimStart('/');
    }
}
