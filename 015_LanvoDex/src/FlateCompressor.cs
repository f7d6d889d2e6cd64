/*
 * Wraps a deflate writer and an inflate reader behind a compressor interface for Flate-filtered
 * content. The byte and text methods put their input in a memory stream, pass it through
 * CompressStream or DecompressStream, and read the result back into an array. Text becomes bytes
 * through UTF-8 in both directions. Each instance keeps its own compression level, read at every
 * compression call, while all instances share the filter name.
 */
using Spire.Compression;
using LanvoDex;
using System;
using System.IO;
using System.Text;
using ms = System.Text.Encoding;

internal class FlateCompressor : ICompressor
{
	#region fields vars
	/// <summary>
	/// Chunk size for copying inflated output, so a large payload takes many read calls.
	/// </summary>
	private const int BufferSize = 32;

	/// <summary>
	/// Set once in the static constructor from the FlateDecode filter value.
	/// </summary>
	private static string filterName;

	private PdfCompressionLevel level;
	#endregion
	#region constructor
	public FlateCompressor()
	{
		level = PdfCompressionLevel.Normal;
	}

	/// <summary>
	/// Chains to the parameterless constructor, so Normal is set first and then overwritten.
	/// </summary>
	public FlateCompressor(PdfCompressionLevel commpressionLevel) : this()
	{
		level = commpressionLevel;
	}
	#endregion
	#region props
	public string Filter
	{
		get
		{
			return filterName;
		}
	}

	public CompressionType Type
	{
		get
		{
			return LanvoDex.CompressionType.Zlib;
		}
	}

	public Encoding GetEncoding()
	{
		return ms.UTF8;
	}

	public PdfCompressionLevel GetCompressionLevel()
	{
		return level;
	}

	public void SetCompressionLevel(PdfCompressionLevel value)
	{
		if (level != value)
		{
			level = value;
		}
	}

	#endregion
	#region methods
	public byte[] CompressBytes(byte[] input)
	{
		byte[] result = null;
		using (MemoryStream memoryStream = new MemoryStream(input ?? throw new ArgumentNullException(spr4548.rdm(6122))))
		{
			using (Stream stream = CompressStream(memoryStream))
			{
				result = PdfStreamContent.ReadStreamBytes(stream);
			}
		}
		return result;
	}

	public Stream CompressStream(Stream unzipped)
	{
		if (unzipped == null)
		{
			throw new ArgumentNullException(spr4548.rdm(6180));
		}
		MemoryStream memoryStream = new MemoryStream();
		PdfCompressionLevel pdfCompressionLevel = GetCompressionLevel();
		// The level is converted through its integer value, so both enums must keep matching
		// numbers for each level.
		CompressionLevel compressionLevel = (CompressionLevel)(int)pdfCompressionLevel;
		DeflateWriter2 deflateWriter = new DeflateWriter2(memoryStream, compressionLevel, isThrowException: false);
		byte[] array = new byte[unzipped.Length];
		// Resetting Position makes the whole stream the input, wherever the caller left it.
		unzipped.Position = 0L;
		unzipped.Read(array, 0, array.Length);
		// With finalize set, this single write ends the deflate output, so each call yields one
		// complete compressed stream.
		deflateWriter.Write(array, 0, array.Length, finalize: true);
		return memoryStream;
	}

	public byte[] CompressText(string input)
	{
		input = input ?? throw new ArgumentNullException(spr4548.rdm(6188));
		byte[] bytes = GetEncoding().GetBytes(input);
		using (MemoryStream memoryStream = new MemoryStream(bytes))
		{
			using (Stream stream = CompressStream(memoryStream))
			{
				return PdfStreamContent.ReadStreamBytes(stream);
			}
		}
	}

	public byte[] DecompressText(string input)
	{
		// The string's UTF-8 bytes are treated as the compressed data.
		input = input ?? throw new ArgumentNullException(spr4548.rdm(6227));
		byte[] bytes = GetEncoding().GetBytes(input);
		using (MemoryStream memoryStream = new MemoryStream(bytes))
		{
			using (Stream stream = DecompressStream(memoryStream))
			{
				return PdfStreamContent.ReadStreamBytes(stream);
			}
		}
	}

	public byte[] DecompressBytes(byte[] input)
	{
		if (input == null)
		{
			throw new ArgumentNullException(spr4548.rdm(6235));
		}
		// Empty input returns the same array instance without running the inflater.
		if (input.Length == 0)
		{
			return input;
		}
		using (MemoryStream memoryStream = new MemoryStream(input))
		{
			using (Stream stream = DecompressStream(memoryStream))
			{
				return PdfStreamContent.ReadStreamBytes(stream);
			}
		}
	}

	public Stream DecompressStream(Stream zipped)
	{
		if (zipped == null)
		{
			throw new ArgumentNullException(spr4548.rdm(6259));
		}
		MemoryStream memoryStream = new MemoryStream();
		InflateReader inflateReader = new InflateReader(zipped);
		byte[] buffer = new byte[BufferSize];
		int count;
		// Copying stops when Read returns zero, which marks the end of the inflated data.
		while ((count = inflateReader.Read(buffer, 0, buffer.Length)) > 0)
		{
			memoryStream.Write(buffer, 0, count);
		}
		return memoryStream;
	}
	#endregion
	static FlateCompressor()
	{
		filterName = StreamFilters.FlateDecode.ToString();
	}
}
