/*
 * Builds a zip archive with Spire.Compression and writes it to the constructor's stream only when
 * Save is called. Entries and the compression level must therefore be set before Save.
 */
using System.IO;
using Spire.Compression;

internal class ArchiveWriter
{
    #region fields
    private readonly Stream outputStream;
    private readonly ZipArchive archive;
    #endregion

    #region init
    public ArchiveWriter(Stream stream)
    {
        archive = new ZipArchive();
        this.outputStream = stream;
    }
    #endregion

    #region others
    public void AddStream(string path, Stream streamToZip)
    {
        archive.AddEntry(path, streamToZip, false, FileAttributes.Archive);
    }

    public void SetCompressionLevel(int level)
    {
        // The integer is cast straight to CompressionLevel, with no range check here.
        archive.Level = (CompressionLevel)level;
    }

    public void AddBytes(string path, byte[] bytesToZip)
    {
        archive.AddBytes(path, bytesToZip);
    }

    public void Save()
    {
        archive.WriteStream(outputStream, false);
    }
    #endregion


}
