// Written from its caller (EntrySource.CreateCompressor): the deflate compressor of a zip entry written through
// an EntrySource, over the stream given, which it leaves open (EntrySource.TakeBuffer closes the compressor and hands the
// stream on), as the zip archive's own compressor (ZipArchive.CreateDeflateStream). The archive's levels (0-9) map to
// System.IO.Compression's: none, fastest up to BelowNormal, optimal above.
using System.IO;
using System.IO.Compression;

internal class spr4966 : DeflateStream
{
	internal spr4966(Spire.Compression.CompressionLevel level, Stream stream)
		: base(stream, ToLevel(level), true)
	{
	}

	private static System.IO.Compression.CompressionLevel ToLevel(Spire.Compression.CompressionLevel level)
	{
		if (level == Spire.Compression.CompressionLevel.NoCompression)
			return System.IO.Compression.CompressionLevel.NoCompression;
		if (level <= Spire.Compression.CompressionLevel.BelowNormal)
			return System.IO.Compression.CompressionLevel.Fastest;
		return System.IO.Compression.CompressionLevel.Optimal;
	}
}
