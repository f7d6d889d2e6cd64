/*
 * Collects entries in a Spire.Compression ZipArchive. AddEntry and AddBytes only add entries to
 * the archive. Finish writes the whole archive to the stream given at construction, so it must be
 * called last. SetCompressionLevel casts the int straight to CompressionLevel.
 */
using System.IO;
using System.Windows.Forms;
using Spire.Compression;

internal class ZipPackageWriter
{
    private readonly Stream stream;
    private readonly ZipArchive archive;

    public ZipPackageWriter(Stream stream)
        : base()
    {
        archive = new ZipArchive();
        this.stream = stream;
    }

    public void AddEntry(string name, Stream data)
    {
        archive.AddEntry(name, data, false, FileAttributes.Archive);
    }

    public void SetCompressionLevel(int level)
    {
        archive.Level = (CompressionLevel)level;
    }

    public void AddBytes(string name, byte[] data)
    {
        archive.AddBytes(name, data);
    }

    public void Finish()
    {
        archive.WriteStream(stream, false);
    }
}
