/*
 * Bundles one package part's name, its PageMetrics part type and its raw bytes, fixed at
 * construction and only read afterwards.
 */
using System.IO.Compression;

internal class PackageEntry
{
    private readonly byte[] content;
    private readonly PageMetrics partType;
    private readonly string name;

    internal PackageEntry(string name, PageMetrics partType, byte[] content)
    {
        this.name = name;
        this.partType = partType;
        this.content = content;
    }

    internal string Name
    {
        get { return this.name; }
    }

    internal PageMetrics PartType
    {
        get { return this.partType; }
    }

    /// <summary>
    /// Hands out the stored array itself, so writes through it alter this entry's content.
    /// </summary>
    internal byte[] Content
    {
        get { return this.content; }
    }
}
