// Replacement for the zip archive library that 015 ZipWriter is written on (RecordWriter2, its entry StreamCopier2 and
// LanvoDex.General.Paper.Base.Zip.CompressionLevel), held by no folder: the members ZipWriter calls, over System.IO.Compression.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace LanvoDex.General.Paper.Base.Zip
{
    internal enum CompressionLevel
    {
        Level5 = 5
    }
}

internal class RecordWriter2
{
    private readonly List<StreamCopier2> entries = new List<StreamCopier2>();
    private LanvoDex.General.Paper.Base.Zip.CompressionLevel level = LanvoDex.General.Paper.Base.Zip.CompressionLevel.Level5;

    // Sets the compression level of the entries added after it (0 none .. 9 best).
    public void nua(LanvoDex.General.Paper.Base.Zip.CompressionLevel level)
    {
        this.level = level;
    }

    // Adds an entry with the content of the stream.
    public StreamCopier2 nty(string entryName, string directory, Stream stream)
    {
        MemoryStream data = new MemoryStream();
        stream.CopyTo(data);
        return Add(directory == null ? entryName : directory + "/" + entryName, data.ToArray());
    }

    // Adds an entry with the given bytes.
    public StreamCopier2 nua(string entryName, string directory, byte[] data)
    {
        return Add(directory == null ? entryName : directory + "/" + entryName, data);
    }

    private StreamCopier2 Add(string name, byte[] data)
    {
        StreamCopier2 entry = new StreamCopier2(name, data, level == 0 ? (short)0 : (short)8);
        entries.Add(entry);
        return entry;
    }

    // Writes the archive to the stream.
    public void nty(Stream output)
    {
        using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(output, ZipArchiveMode.Create, true))
        {
            foreach (StreamCopier2 entry in entries)
            {
                System.IO.Compression.CompressionLevel entryLevel = entry.Method == 0
                    ? System.IO.Compression.CompressionLevel.NoCompression
                    : (int)level == 1 ? System.IO.Compression.CompressionLevel.Fastest : System.IO.Compression.CompressionLevel.Optimal;
                using (Stream target = archive.CreateEntry(entry.Name, entryLevel).Open())
                    target.Write(entry.Data, 0, entry.Data.Length);
            }
        }
    }
}

internal class StreamCopier2
{
    internal readonly string Name;
    internal readonly byte[] Data;
    internal short Method;

    internal StreamCopier2(string name, byte[] data, short method)
    {
        Name = name;
        Data = data;
        Method = method;
    }

    // Sets the entry's compression method (the two-byte field of the zip entry header: 0 stored, 8 deflated).
    public void aoim(short method)
    {
        Method = method;
    }
}
