/*
 * Applies Flate compression and decompression to PDF stream data, working over byte arrays,
 * strings and streams. The array and string methods wrap their input in a MemoryStream and hand it
 * to CompressStream or DecompressStream. They then read the resulting stream back into an array
 * with ContentStream.ReadAllBytes. Compression writes through a DeflateOutputStream at the level
 * held in compressionLevel, which defaults to Normal. Decompression pulls from an
 * InflateInputStream in small chunks, and both text methods encode their string as UTF-8 first.
 */
using System;
using System.IO;
using System.Text;
using Spire.Compression;
using LanvoDex;

internal class PdfStreamCompressor : ICompressor
{
	private const int BufferSize = 32;

	/// <summary>
	/// Shared by every instance and set once, by the static constructor, from the FlateDecode
	/// filter's name.
	/// </summary>
	private static string filterName;

	private PdfCompressionLevel compressionLevel;

	public string FilterName()
	{
		return filterName;
	}

	string ICompressor.Name
	{
		get { return this.FilterName(); }
	}

	public CompressionType Filter()
	{
		return CompressionType.Zlib;
	}

	CompressionType ICompressor.Level
	{
		get { return this.Filter(); }
	}

	public Encoding TextEncoding()
	{
		return Encoding.UTF8;
	}

	public PdfCompressionLevel Level()
	{
		return compressionLevel;
	}

	public void SetLevel(PdfCompressionLevel level)
	{
		if (compressionLevel != level)
		{
			compressionLevel = level;
		}
	}

	public PdfStreamCompressor()
	{
		compressionLevel = PdfCompressionLevel.Normal;
	}

	public PdfStreamCompressor(PdfCompressionLevel level)
		: this()
	{
		compressionLevel = level;
	}

	static PdfStreamCompressor()
	{
		filterName = StreamFilters.FlateDecode.ToString();
	}

	public byte[] Compress(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			using (Stream stream = CompressStream(memoryStream))
			{
				return ContentStream.ReadAllBytes(stream);
			}
		}
	}

	public Stream CompressStream(Stream inputStream)
	{
		if (inputStream == null)
		{
			throw new ArgumentNullException("inputStream");
		}
		MemoryStream memoryStream = new MemoryStream();
		// The cast maps by underlying numeric value, so each PdfCompressionLevel member must share
		// its number with the intended CompressionLevel.
		CompressionLevel level = (CompressionLevel)Level();
		DeflateOutputStream deflateStream = new DeflateOutputStream(memoryStream, level, false);
		// The buffer is sized from Length, so the input must report Length and allow seeking.
		// Rewinding to 0 compresses the whole stream whatever its current position.
		byte[] array = new byte[inputStream.Length];
		inputStream.Position = 0L;
		inputStream.Read(array, 0, array.Length);
		deflateStream.Write(array, 0, array.Length, true);
		return memoryStream;
	}

	public byte[] CompressText(string data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		byte[] bytes = TextEncoding().GetBytes(data);
		using (MemoryStream memoryStream = new MemoryStream(bytes))
		{
			using (Stream stream = CompressStream(memoryStream))
			{
				return ContentStream.ReadAllBytes(stream);
			}
		}
	}

	public byte[] DecompressText(string data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		byte[] bytes = TextEncoding().GetBytes(data);
		using (MemoryStream memoryStream = new MemoryStream(bytes))
		{
			using (Stream stream = DecompressStream(memoryStream))
			{
				return ContentStream.ReadAllBytes(stream);
			}
		}
	}

	public byte[] Decompress(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// An empty array is returned as is, without going through the inflater.
		if (data.Length == 0)
		{
			return data;
		}
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			using (Stream stream = DecompressStream(memoryStream))
			{
				return ContentStream.ReadAllBytes(stream);
			}
		}
	}

	public Stream DecompressStream(Stream inputStream)
	{
		if (inputStream == null)
		{
			throw new ArgumentNullException("inputStream");
		}
		MemoryStream memoryStream = new MemoryStream();
		InflateInputStream inflateStream = new InflateInputStream(inputStream);
		byte[] array = new byte[BufferSize];
		int num;
		// Copies up to 32 bytes per read until Read returns 0, so 70 inflated bytes take at least
		// three reads.
		while ((num = inflateStream.Read(array, 0, array.Length)) > 0)
		{
			memoryStream.Write(array, 0, num);
		}
		return memoryStream;
	}
}
