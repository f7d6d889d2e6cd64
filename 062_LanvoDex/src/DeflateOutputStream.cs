using System.IO;

#pragma warning disable 1591

internal partial class DeflateOutputStream : StreamWrapper
	{
		// The deflater of the embedded zlib copy (held nowhere) is the System.IO.Compression writer of the other half
		// (062); each write is sync-flushed to the output, as the zlib copy does.
		internal DeflateOutputStream(Stream stream)
			: this(stream, Spire.Compression.CompressionLevel.Normal, false) { }

		public override void Write(byte[] buffer, int offset, int count)
		{
			this.Write(buffer, offset, count, false);
			this.body.Flush();
		}
	}
