/*
 * Collects entries in a ZipContainer and writes the archive to the stream given at construction
 * only when Save is called; the compression level starts at Level5 until SetCompressionLevel
 * changes it.
 */
using System.IO;
using LanvoDex.General.Paper.Base.Zip;

internal class ZipContainerWriter
{
    private readonly Stream output;
    private readonly ZipContainer container;

    public ZipContainerWriter(Stream stream)
    {
        container = new ZipContainer();
        container.SetCompressionLevel(CompressionLevel.Level5);
        output = stream;
    }

    public void AddEntry(string name, Stream content)
    {
        container.AddEntry(name, null, content);
    }

    public void SetCompressionLevel(int level)
    {
        // The integer is cast straight to the enum with no range check.
        container.SetCompressionLevel((CompressionLevel)level);
    }

    public void AddEntryBytes(string name, byte[] content)
    {
        ZipContainerEntry entry = container.AddEntry(name, null, content);
        // In the ZIP format, compression method 0 means the bytes are stored uncompressed.
        entry.SetCompressionMethod((short)0);
    }

    public void Save()
    {
        container.Save(output);
    }
}
