/*
 * Serializes a subclass's content into memory. The subclass writes through a big-endian writer,
 * and callers receive either the stream or its bytes.
 */
using System.IO;


internal abstract class ContentSerializer
{
    internal abstract void WriteContent(BigEndianWriter2 writer);
    /// <summary>
    /// The caller owns the returned stream and is responsible for disposing it.
    /// </summary>
    internal System.IO.MemoryStream SerializeToStream()
    {
        MemoryStream stream = new MemoryStream();
        BigEndianWriter2 writer = new BigEndianWriter2(stream);
        WriteContent(writer);
        return stream;
    }
    /// <summary>
    /// ToArray copies the whole buffer regardless of the stream position, and the stream is then
    /// disposed.
    /// </summary>
    internal byte[] ToByteArray()
    {
        using (MemoryStream stream = SerializeToStream())
        {
            return stream.ToArray();
        }
    }
}
