using System.IO;

/// <summary>
/// Provides a stream over an array of bytes.
/// </summary>
internal class ByteStreamSource : PdfStreamSource
{
    private byte[] m_result = null;

    private ByteStreamSource()
    {
    }

    /// <summary>
    ///  Initializes a new instance of the <see cref="ByteStreamSource"/> class.
    /// </summary>
    /// <param name="data">stream data</param>
    public ByteStreamSource(byte[] data)
    {
        m_result = data;
    }

    /// <summary>
    /// Get the data for stream
    /// </summary>
    /// <returns>stream data</returns>
    public override Stream GetStream()
    {
        return new MemoryStream(m_result);
    }

    public override object Clone()
    {
        return new ByteStreamSource(this.m_result);
    }
}
