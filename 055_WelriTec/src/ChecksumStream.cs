/*
 * Write-only stream wrapper that passes each Write to an inner stream writing into a private
 * MemoryStream, while keeping a running checksum and byte count over the bytes passed in. The
 * inner stream comes from a caller's factory or, in the private constructor, a best-level
 * CompressionStream. Output closes the inner stream and returns the memory buffer, so it must
 * follow the last Write. Reading, seeking, SetLength and setting Position all throw.
 */
using System;
using WelriTec;
using io = System.IO;

internal class ChecksumStream : io.Stream
{
  private io.Stream innerStream;
  private io.MemoryStream buffer = new io.MemoryStream();


  private uint checksum;

  /// <summary>
  /// Counts the bytes given to Write, which may differ from what the inner stream leaves in buffer.
  /// </summary>
  private long bytesWritten;
  public override bool CanRead {
    get { return innerStream.CanRead; }
  }
  public override bool CanSeek {
    get { return innerStream.CanSeek; }
  }
  public override bool CanWrite {
    get { return innerStream.CanWrite; }
  }
  public override long Length {
    get { return innerStream.Length; }
  }
  public override long Position {
    get { return innerStream.Position; }
    set { throw new Exception(BookmarkStart.b("", 0)); }
  }

  private ChecksumStream() {
    innerStream = CreateCompressionStream(buffer);
  }

  public ChecksumStream(PackageArchive.StreamFactory factory) {
    innerStream = factory(buffer);
  }

  public io.Stream Output() {
    innerStream.Close();
    return buffer;
  }

  public uint Checksum() {
    return checksum;
  }

  public long BytesWritten() {
    return bytesWritten;
  }

  private io.Stream CreateCompressionStream(io.Stream target) {
    return new CompressionStream(Spire.Compression.CompressionLevel.Best, target);
  }
  public override void Flush() {
    innerStream.Flush();
  }
  public override int Read(byte[] buffer, int offset, int count) {
    throw new Exception(BookmarkStart.b("", 6));
  }
  public override long Seek(long offset, io.SeekOrigin origin) {
    throw new Exception(BookmarkStart.b("", 3));
  }
  public override void SetLength(long value) {
    throw new Exception(BookmarkStart.b("", 7));
  }
  public override void Write(byte[] buffer, int offset, int count) {
    innerStream.Write(buffer, offset, count);
    // The checksum covers the caller's bytes rather than the inner stream's output, and each
    // update chains on the previous value, starting from zero.
    checksum = sprỬ.ᜀ(buffer, offset, count, checksum);
    bytesWritten += count;
  }
}
