using System;
using System.Collections;

/// <summary>
/// Named collection of package parts that can pass the parts' data on to an archive writer.
/// </summary>
internal class PackagePartCollection : IEnumerable
{
    private readonly sprἢ parts;
    private ArchiveWriter writer;
    private readonly ArrayList pending = new ArrayList();

    /// <summary>
    /// Create empty instance of the entry container.
    /// </summary>
    public PackagePartCollection()
    {
        parts = new sprἢ(false);
    }

    public PackagePartCollection(ArchiveWriter writer)
    {
        this.writer = writer;
        parts = new sprἢ(false);
    }

    /// <summary>
    /// Gets the number of entries in the collection.
    /// </summary>
    public int Count
    {
        get { return parts.Count; }
    }

    /// <summary>
    /// Gets the entry with the specified name.
    /// </summary>
    public EmbeddedFile this[string name]
    {
        get { return (EmbeddedFile)parts[name]; }
    }

    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return parts.GetValueList().GetEnumerator();
    }

    /// <summary>
    /// Add new item to the container.
    /// </summary>
    /// <param name="item">The item to add.</param>
    public void Add(EmbeddedFile item)
    {
        // hand the data on to the writer when there is one
        if (writer != null)
        {
            item.ᜅ().Position = 0;
            writer.ᜀ(TrimLeadingSlash(item.ᜁ()), item.ᜅ());
            item.ᜅ().Close();
            item.ᜀ(null);
        }
        parts.Add(item.ᜁ(), item);

    }

    /// <summary>
    /// Writes the pending items to the archive writer.
    /// </summary>
    public void Save()
    {
        if (writer == null) return;
        foreach (EmbeddedFile item in pending)
        {
            item.ᜅ().Position = 0;
            writer.ᜀ(TrimLeadingSlash(item.ᜁ()), item.ᜅ());
            item.ᜅ().Close();
            item.ᜀ(null);
        }
    }

    /// <summary>
    /// Determine if a particular item is found.
    /// </summary>
    /// <param name="name">The item name to match.</param>
    public bool Contains(string name)
    {
        return parts.Contains(name);
    }

    /// <summary>
    /// Removes the leading slashes from an entry name.
    /// </summary>
    /// <param name="name">The name of the entry.</param>
    private static string TrimLeadingSlash(string name)
    {
        return name.TrimStart(new[] { '/' });
    }
}
