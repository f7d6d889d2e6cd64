/*
 * Serializes image headers and byte blocks into the ByteSink passed to the constructor.
 */
using System.IO;

internal class ImageWriter : StreamWriterBase
{
    ByteSink sink;
    internal ImageWriter(ByteSink str)
    {
        sink = str;
    }

    public Stream GetStream()
    {
        return null;
    }

    public void WriteImageHeader(ImageHeader fileHeaders)
    {
        // The header fields go out in this fixed order, with the literal byte 8 third, so a reader
        // must consume them in the same order.
        sink.vxh(fileHeaders.aslg());
        sink.vxf(fileHeaders.asli());
        sink.vxe((byte)8);
        sink.vxh((byte)fileHeaders.aslj());
        sink.vxe(fileHeaders.asld());
    }

    public void Flush()
    {
    }

    public void WriteBytes(byte[] xmpHeader)
    {
        EncodedByteBuffer fs = new EncodedByteBuffer(xmpHeader, sink.vxg(), sink.vxk(), sink.vxj());
        sink.vxe(fs);
    }

    public void __n4e07408562bedb8b60ce05c1()
    {
    }
}
