using System.IO;
using System.Text;
using Spire.Compression;
using LanvoDex;
using System;

/// <summary>
/// Represents the flate stream filter.
/// </summary>
internal class FlateFilter : PdfFilter
{
	/// <summary>
	/// Size of the decoding buffer.
	/// </summary>
	private const int BufferSize = 32;

	/// <summary>
	/// Stream filter name.
	/// </summary>
	private static string name = StreamFilters.FlateDecode.ToString();

	private LanvoDex.PdfCompressionLevel compressionLevel;

	/// <summary>
	/// Constructs a <see cref="FlateFilter"/>.
	/// </summary>
	public FlateFilter() {
		compressionLevel = PdfCompressionLevel.Normal;
	}

	/// <summary>
	/// Constructs a <see cref="FlateFilter"/> with the specified
	/// <see cref="PdfCompressionLevel"/>.
	/// </summary>
	/// <param name="level">The <see cref="PdfCompressionLevel"/> for the constructed instance.</param>
	public FlateFilter(PdfCompressionLevel level)
		: this()
	{
		compressionLevel = level;
	}

	/// <summary>
	/// Gets the filter name.
	/// </summary>
	public string GetFilterName()
	{
		return name;
	}

	/// <summary>
	/// Gets the filter type.
	/// </summary>
	public LanvoDex.CompressionType GetCompressionType()
	{
		return LanvoDex.CompressionType.Zlib;
	}

	/// <summary>
	/// Gets the encoding
	/// </summary>
	public Encoding GetEncoding()
	{
		return Encoding.UTF8;
	}

	/// <summary>
	/// Gets the <see cref="PdfCompressionLevel"/> of the current filter.
	/// </summary>
	public PdfCompressionLevel GetCompressionLevel()
	{
		return compressionLevel;
	}

	/// <summary>
	/// Sets the <see cref="PdfCompressionLevel"/> of the current filter.
	/// </summary>
	public void SetCompressionLevel(PdfCompressionLevel value)
	{
		if (compressionLevel != value)
		{
			compressionLevel = value;
		}
	}

	/// <summary>
	/// Encodes the specified array of bytes.
	/// </summary>
	/// <param name="data">The byte array.</param>
	/// <returns>A byte array containing the encoded data.</returns>
	public byte[] CompressBytes(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		byte[] result = null;
		using (MemoryStream ms = new MemoryStream(data))
		{
			using (System.IO.Stream en = WrapWithDeflate(ms))
			{
				result = PdfStream.ReadAllBytes(en);
			}
		}
		return result;
	}

	/// <summary>
	/// Encodes the specified stream.
	/// </summary>
	/// <param name="stream">The stream to encode.</param>
	/// <returns>A stream containing the encoded data.</returns>
	public System.IO.Stream WrapWithDeflate(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}

		MemoryStream output = new MemoryStream();
		Spire.Compression.CompressionLevel pdfcl = (Spire.Compression.CompressionLevel)GetCompressionLevel();
		DeflateCompressor compressedOutput = new DeflateCompressor(output, pdfcl, false);
		byte[] buffer = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(buffer, 0, buffer.Length);
		compressedOutput.Write(buffer, 0, buffer.Length, true);
		return output;
	}

	/// <summary>
	/// Encodes the specified string.
	/// </summary>
	/// <param name="data">The string to encode.</param>
	/// <returns>A byte array containing the encoded data.</returns>
	public byte[] CompressString(string data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		byte[] result = null;
		using (MemoryStream ms = new MemoryStream(GetEncoding().GetBytes(data)))
		{
			using (System.IO.Stream en = WrapWithDeflate(ms))
			{
				result = PdfStream.ReadAllBytes(en);
			}
		}
		return result;
	}

	/// <summary>
	/// Decodes the specified string.
	/// </summary>
	/// <param name="data">The string containing encoded data.</param>
	/// <returns>The decoded data byte array.</returns>
	public byte[] DecompressString(string data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		byte[] result = null;
		using (MemoryStream ms = new MemoryStream(GetEncoding().GetBytes(data)))
		{
			using (System.IO.Stream de = WrapWithInflate(ms))
			{
				result = PdfStream.ReadAllBytes(de);
			}
		}
		return result;
	}

	/// <summary>
	/// Decodes the specified array of bytes.
	/// </summary>
	/// <param name="data">The bytes array containing encoded data.</param>
	/// <returns>The decoded data byte array.</returns>
	public byte[] DecompressBytes(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		if (data.Length == 0)
		{
			return data;
		}

		byte[] result = null;
		using (MemoryStream ms = new MemoryStream(data))
		{
			using (System.IO.Stream de = WrapWithInflate(ms))
			{
				result = PdfStream.ReadAllBytes(de);
			}
		}
		return result;
	}

	/// <summary>
	/// Decodes the specified stream.
	/// </summary>
	/// <param name="stream">The stream to decode.</param>
	/// <returns>A stream containing decoded data.</returns>
	public System.IO.Stream WrapWithInflate(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}

		MemoryStream result;
		InflateStream decoder = new InflateStream(stream);
		result = new MemoryStream();

		byte[] buf = new byte[BufferSize];
		int l;
		while ((l = decoder.Read(buf, 0, buf.Length)) > 0)
		{
			result.Write(buf, 0, l);
		}
		return result;
	}
}
