/// <summary>
/// Stream wrapper that sends every written buffer through a DeflateDecompressor created in Compress
/// mode over the inner stream.
/// </summary>
internal class CompressingStream : StreamWrapper
{
    private readonly DeflateDecompressor compressor;
    internal CompressingStream(System.IO.Stream stream) : base(stream)
    {
        compressor = new DeflateDecompressor(innerStream, LanvoDex.General.Paper.Base.Zip.CompressionMode.Compress);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        compressor.Write(buffer, offset, count);
        // Each Write call flushes and then calls afqh, so no data is held back between calls.
        compressor.Flush();
        compressor.afqh();
    }
}
