using System.IO;

// The archive writer of the package and SVG-page writers over System.IO.Compression: the zip library it was written on
// (RecordWriter2 with its entry class StreamCopier2) is held nowhere. Entries are gathered in memory and the archive is
// written to the target stream by Finish, as before.
internal class ZipWriter
{
    private readonly Stream m_data;
    private readonly MemoryStream m_buffer;
    private readonly System.IO.Compression.ZipArchive m_zipOutputStream;
    private System.IO.Compression.CompressionLevel m_level;
    public ZipWriter(Stream data)
    {
        m_buffer = new MemoryStream();
        m_zipOutputStream = new System.IO.Compression.ZipArchive(m_buffer, System.IO.Compression.ZipArchiveMode.Create, true);
        // Level5 of the old library: the middle (default) level.
        m_level = System.IO.Compression.CompressionLevel.Optimal;
        this.m_data = data;
    }
    public void AddEntry(string entryName, Stream stream)
    {
        using (Stream entry = m_zipOutputStream.CreateEntry(entryName, m_level).Open())
        {
            stream.CopyTo(entry);
        }
    }
    public void SetCompressionLevel(int level)
    {
        // The old library's levels run 0 (none) .. 9 (best); 1 is its fastest.
        if (level == 0)
            m_level = System.IO.Compression.CompressionLevel.NoCompression;
        else if (level == 1)
            m_level = System.IO.Compression.CompressionLevel.Fastest;
        else
            m_level = System.IO.Compression.CompressionLevel.Optimal;
    }
    public void AddBytes(string entryName, byte[] data)
    {
        using (Stream entry = m_zipOutputStream.CreateEntry(entryName, m_level).Open())
        {
            entry.Write(data, 0, data.Length);
        }
    }
    public void Finish()
    {
        m_zipOutputStream.Dispose();
        m_buffer.WriteTo(m_data);
    }
}
