/// <summary>
/// Deflate-compresses each Write into the wrapped stream, then flushes the compressor and its
/// current block so every call's data reaches the inner stream at once.
/// </summary>
internal class CompressingStream : CompressionStreamBase
{
  private readonly DeflateCompressor compressor;

  internal CompressingStream(System.IO.Stream stream)
    : base(stream)
  {
    compressor = new DeflateCompressor(InnerStream, LanvoDex.General.Paper.Base.Zip.CompressionMode.Compress);
  }

  public override void Write(byte[] buffer, int offset, int count)
  {
    compressor.Write(buffer, offset, count);
    compressor.Flush();
    compressor.FlushBlock();
  }
}
