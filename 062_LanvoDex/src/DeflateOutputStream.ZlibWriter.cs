// The zlib (RFC 1950) writer the PDF stream filter makes: 062 PdfStreamCompressor.CompressStream
// (new DeflateOutputStream(output, level, false); Write(data, 0, n, true)) and its twin 024 FlateCompressor
// (DeflateWriter(output, level, false).aebx(data, 0, n, true)); the last argument ends the stream. The product's
// deflate engine (DeflaterStream, ZlibCodec, DeflateCore/InflateCore) is held by no folder, so the deflate blocks
// come from the framework's System.IO.Compression.DeflateStream; the zlib header and the Adler-32 trailer (062
// Adler32Checksum) are written here, as 062 InflateStream.ReadHeader expects them.
using System.IO;

internal partial class DeflateOutputStream
{
    // Whether disposing this writer may close the output; the callers read the output back after the final Write,
    // and nothing here closes it.
    private readonly bool leaveOpen;
    private readonly System.IO.Compression.CompressionLevel zlibLevel;
    private System.IO.Compression.DeflateStream body;
    private long adler = 1L;
    private bool finished;

    internal DeflateOutputStream(Stream stream, Spire.Compression.CompressionLevel level, bool leaveOpen)
        : base(stream)
    {
        this.leaveOpen = leaveOpen;
        if (level == Spire.Compression.CompressionLevel.NoCompression)
            zlibLevel = System.IO.Compression.CompressionLevel.NoCompression;
        else if (level <= Spire.Compression.CompressionLevel.BelowNormal)
            zlibLevel = System.IO.Compression.CompressionLevel.Fastest;
        else
            zlibLevel = System.IO.Compression.CompressionLevel.Optimal;
    }

    /// <summary>
    /// Writes the bytes; with <paramref name="final"/> the stream is ended (deflate end block, Adler-32).
    /// </summary>
    public void Write(byte[] buffer, int offset, int count, bool final)
    {
        if (finished)
            throw new System.ObjectDisposedException("DeflateOutputStream");
        if (body == null)
        {
            // CMF 0x78: deflate, 32K window; FLG by level, check bits so that (CMF * 256 + FLG) % 31 == 0.
            innerStream.WriteByte(0x78);
            innerStream.WriteByte(zlibLevel == System.IO.Compression.CompressionLevel.Optimal ? (byte)0x9C : (byte)0x01);
            body = new System.IO.Compression.DeflateStream(innerStream, zlibLevel, true);
        }
        if (count > 0)
        {
            body.Write(buffer, offset, count);
            adler = Adler32Checksum.Update(adler, buffer, offset, count);
        }
        if (final)
        {
            body.Dispose();
            innerStream.WriteByte((byte)(adler >> 24));
            innerStream.WriteByte((byte)(adler >> 16));
            innerStream.WriteByte((byte)(adler >> 8));
            innerStream.WriteByte((byte)adler);
            innerStream.Flush();
            finished = true;
        }
    }
}
