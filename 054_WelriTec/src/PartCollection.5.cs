/*
 * Keeps package parts in a collection keyed by part name and, when built with a PackageWriter,
 * streams each part to that writer as it is added. AddPart rewinds the entry's stream, writes it
 * under its name with leading slashes removed, closes the stream and passes null to the entry's ᜀ.
 * It then records the entry under its original, unstripped name. Without a writer, entries are
 * only stored.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class PartCollection : IEnumerable
{
    private readonly sprἢ parts = new sprἢ(false);

    private PackageWriter writer;

    private ArrayList pendingParts = new ArrayList();

    public PartCollection()
    {
    }

    public PartCollection(PackageWriter writer)
    {
        this.writer = writer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        return this.parts.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PackageEntry GetPart(string name)
    {
        return (PackageEntry)this.parts[name];
    }

    IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        // Enumeration yields the stored entries, not their names.
        return this.parts.GetValueList().GetEnumerator();
    }

    public void AddPart(PackageEntry entry)
    {
        if (this.writer != null)
        {
            entry.ᜅ().Position = 0L;
            this.writer.ᜀ(PartCollection.TrimLeadingSlash(entry.ᜁ()), entry.ᜅ());
            entry.ᜅ().Close();
            entry.ᜀ(null);
        }
        this.parts.Add(entry.ᜁ(), entry);
    }

    public void WritePendingParts()
    {
        foreach (PackageEntry entry in this.pendingParts)
        {
            entry.ᜅ().Position = 0L;
            this.writer.ᜀ(PartCollection.TrimLeadingSlash(entry.ᜁ()), entry.ᜅ());
            entry.ᜅ().Close();
            entry.ᜀ(null);
        }
    }

    public bool ContainsPart(string name)
    {
        return this.parts.Contains(name);
    }

    /// <summary>
    /// Strips every leading '/', so "//a/b" becomes "a/b"; slashes inside the name are kept.
    /// </summary>
    private static string TrimLeadingSlash(string name)
    {
        return name.TrimStart(new char[]
        {
            '/'
        });
    }
}
