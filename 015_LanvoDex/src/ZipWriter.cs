/*
 * Collects named entries in a RecordWriter2 set to Level5 by default and hands it the
 * constructor's stream only in Finish, so Finish comes after every AddEntry or AddBytes.
 */
using System.IO;

internal class ZipWriter
{
    private readonly Stream m_data;
    private readonly RecordWriter2 m_zipOutputStream;
    public ZipWriter(Stream data)
    {
        m_zipOutputStream = new RecordWriter2();
        m_zipOutputStream.nua(LanvoDex.General.Paper.Base.Zip.CompressionLevel.Level5);
        this.m_data = data;
    }
    public void AddEntry(string entryName, Stream stream)
    {
        m_zipOutputStream.nty(entryName, null, stream);
    }
    public void SetCompressionLevel(int level)
    {
        // Any int is cast to CompressionLevel without a range check.
        m_zipOutputStream.nua((LanvoDex.General.Paper.Base.Zip.CompressionLevel)level);
    }
    public void AddBytes(string entryName, byte[] data)
    {
        StreamCopier2 entry = m_zipOutputStream.nua(entryName, null, data);
        entry.aoim(0);
    }
    public void Finish()
    {
        m_zipOutputStream.nty(m_data);
    }
}
