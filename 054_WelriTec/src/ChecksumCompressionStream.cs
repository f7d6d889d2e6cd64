/*
 * Compresses written bytes into an in-memory buffer while keeping a running checksum and a count
 * of the uncompressed bytes. Each Write goes to a compressor that targets the private
 * MemoryStream, either a default one or one built by the supplied factory. Read, Seek, SetLength
 * and setting Position all throw. GetOutput must come after the last Write, because it closes the
 * compressor before handing back the buffer.
 */
using System.IO;
using System;
using ids = Spire.Compression;
internal class ChecksumCompressionStream : Stream
{
	private MemoryStream output = new MemoryStream();
	private Stream compressor;
	private uint checksum;
	private long bytesWritten;
	private ChecksumCompressionStream()
	{
		compressor = CreateCompressor(output);
	}
	public ChecksumCompressionStream(OpcPackage.CompressorFactory factory)
	{
		compressor = factory.Invoke(output);
	}
	private Stream CreateCompressor(Stream stream)
	{
		return new CompressionWriter(ids.CompressionLevel.Best, stream);
	}
	public override void Flush()
	{
		compressor.Flush();
	}
	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new Exception("");
	}
	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new Exception("");
	}
	public override void SetLength(long value)
	{
		throw new Exception("");
	}
	public override void Write(byte[] buffer, int offset, int count)
	{
		compressor.Write(buffer, offset, count);
		// The checksum covers the uncompressed input and chains from the previous value, which
		// starts at zero.
		checksum = Checksum.Update(buffer, offset, count, checksum);
		// This counts bytes before compression, so it differs from the length of the returned
		// output.
		bytesWritten += count;
	}
	public override bool CanRead
	{
		get
		{
			return compressor.CanRead;
		}
	}
	public override bool CanSeek
	{
		get
		{
			return compressor.CanSeek;
		}
	}
	public override bool CanWrite
	{
		get
		{
			return compressor.CanWrite;
		}
	}
	public override long Length
	{
		get
		{
			return compressor.Length;
		}
	}
	public override long Position
	{
		get
		{
			return compressor.Position;
		}
		set
		{
			throw new Exception("");
		}
	}
	public Stream GetOutput()
	{
		// Closing the compressor lets data it still holds reach the output, and any later Write
		// goes to the closed compressor.
		compressor.Close();
		return output;
	}
	public uint GetChecksum()
	{
		return checksum;
	}
	public long GetBytesWritten()
	{
		return bytesWritten;
	}
}
