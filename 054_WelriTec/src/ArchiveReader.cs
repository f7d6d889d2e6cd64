/*
 * Reads a zip archive from a stream with Spire.Compression and walks its entries one at a time,
 * giving the current entry's name and contents. The enumerator is created once in the constructor.
 * Callers must call MoveNext and get true before they use CurrentName or the copy and extract
 * methods.
 */
using System.IO;
using System.Collections;
using Spire.Compression;

internal class ArchiveReader
{
    #region fields
    private readonly IEnumerator entries;
    private readonly ZipArchive archive;
    #endregion

    #region init
    public ArchiveReader(Stream stream)
    {
        archive = new ZipArchive();
        archive.ReadArchive(stream, false);
        entries = ((IEnumerable)archive).GetEnumerator();
    }
    #endregion

    #region properties
    public string CurrentName
    {
        get { return CurrentEntry.FileName; }
    }

    private ZipEntry CurrentEntry
    {
        get { return (ZipEntry)entries.Current; }
    }
    #endregion

    #region others
    public bool MoveNext()
    {
        return entries.MoveNext();
    }

    public MemoryStream ReadCurrentEntryToMemory()
    {
        MemoryStream inputStream = new MemoryStream();
        this.CopyCurrentEntryTo(inputStream);
        // Rewinds so the caller reads the copied entry from its first byte.
        inputStream.Position = 0;
        return inputStream;
    }

    public void CopyCurrentEntryTo(Stream stream)
    {
        CurrentEntry.WriteEntry(stream);
    }

    public void ExtractCurrentEntry(Stream stream)
    {
        // Copies the entry's DataStream in one buffer sized to the stream's full length.
        long length = CurrentEntry.DataStream.Length;
        byte[] buffer = new byte[length];
        //Set position to the begin of stream.
        CurrentEntry.DataStream.Position = 0;
        CurrentEntry.DataStream.Read(buffer, 0, (int)length);
        stream.Write(buffer, 0, (int)length);
        buffer = null;
    }
    #endregion
}
