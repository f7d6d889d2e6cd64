// Replacement for the embedded zip library copy (062 ZipArchive.cs, 015 ZipEntry.cs, out): the archive of predefined CMaps
// that 015 CMap and PDFFontEncoding open, and the container ZipEntryEnumerator walks, over System.IO.Compression.
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal partial class ZipArchive : System.IDisposable
{
    private readonly List<ZipEntry> entries = new List<ZipEntry>();

    private readonly Dictionary<string, ZipEntry> entryMap = new Dictionary<string, ZipEntry>();

    public delegate Stream StreamFactory(Stream A_0);

    internal Dictionary<string, ZipEntry> EntryMap()
    {
        return this.entryMap;
    }

    // Reads the entries of the archive in the stream; their data is read at once, so the stream may be closed after.
    public void ReadFrom(Stream A_0, bool A_1)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("inStream");
        }
        using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(A_0, System.IO.Compression.ZipArchiveMode.Read, true))
        {
            foreach (System.IO.Compression.ZipArchiveEntry item in archive.Entries)
            {
                MemoryStream data = new MemoryStream();
                using (Stream source = item.Open())
                {
                    source.CopyTo(data);
                }
                data.Position = 0L;
                ZipEntry entry = new ZipEntry(item.FullName, data);
                this.entries.Add(entry);
                this.entryMap[item.FullName] = entry;
            }
        }
    }

    public void Dispose()
    {
        foreach (ZipEntry entry in this.entries)
        {
            entry.Dispose();
        }
    }
}

internal class ZipEntry : System.IDisposable
{
    private readonly string name;

    private Stream dataStream;

    internal ZipEntry(string name, Stream dataStream)
    {
        this.name = name;
        this.dataStream = dataStream;
    }

    public string Name()
    {
        return this.name;
    }

    // The uncompressed content of the entry.
    public Stream DataStream
    {
        get { return this.dataStream; }
    }

    public void Dispose()
    {
        if (this.dataStream != null)
        {
            this.dataStream.Dispose();
            this.dataStream = null;
        }
    }
}

// The zip container ZipEntryEnumerator reads: its entries in archive order.
internal class ZipContainer : IEnumerable
{
    private readonly List<ZipContainerEntry> entries = new List<ZipContainerEntry>();

    public static ZipContainer Read(Stream stream)
    {
        ZipContainer container = new ZipContainer();
        using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read, true))
        {
            foreach (System.IO.Compression.ZipArchiveEntry item in archive.Entries)
            {
                MemoryStream data = new MemoryStream();
                using (Stream source = item.Open())
                {
                    source.CopyTo(data);
                }
                container.entries.Add(new ZipContainerEntry(item.FullName, data.ToArray()));
            }
        }
        return container;
    }

    public IEnumerator GetEnumerator()
    {
        return this.entries.GetEnumerator();
    }
}

internal class ZipContainerEntry
{
    private readonly string fileName;

    private readonly byte[] data;

    internal ZipContainerEntry(string fileName, byte[] data)
    {
        this.fileName = fileName;
        this.data = data;
    }

    public string GetFileName()
    {
        return this.fileName;
    }

    // Writes the uncompressed content of the entry to the stream.
    public void Extract(Stream target)
    {
        target.Write(this.data, 0, this.data.Length);
    }
}
