using System.IO;
using System.Windows.Forms;
using Spire.Compression;

internal class ZipPackageWriter
{
    private readonly Stream stream;
    private readonly PackageArchive archive;

    public ZipPackageWriter(Stream stream)
        : base()
    {
        archive = new PackageArchive();
        this.stream = stream;
    }

    public void AddEntry(string name, Stream data)
    {
        archive.afjq(name, data, false, FileAttributes.Archive);
    }

    public void SetCompressionLevel(int level)
    {
        archive.afjk((CompressionLevel)level);
    }

    public void AddBytes(string name, byte[] data)
    {
        archive.afjq(name, data);
    }

    public void Finish()
    {
        archive.afjk(stream, false);
    }
}
