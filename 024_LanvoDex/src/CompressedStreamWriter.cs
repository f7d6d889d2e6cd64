/*
 * Wraps a stream so each Write sends its bytes through a DeflateWriter2 in compress mode built
 * over jde, flushes it at once, then calls its ᜄ method.
 */
using LanvoDex.General.Paper.Base.Zip;
using System.IO;

class CompressedStreamWriter : sprᲀ
{
    private readonly DeflateWriter2 deflater;

    internal CompressedStreamWriter(Stream stream)
        : base(stream)
    {
        deflater = new DeflateWriter2(jde, CompressionMode.Compress);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        deflater.Write(buffer, offset, count);
        deflater.Flush();
        deflater.ᜄ();
    }
}
