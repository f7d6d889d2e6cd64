/*
 * Zlib filter that compresses bytes, UTF-8 text or a stream into an in-memory stream and inflates
 * such data back. Each byte-array and string overload wraps its input in a MemoryStream, calls the
 * matching stream overload and copies the result out with ContentStream.ReadStreamBytes. The only
 * mutable instance state is the compression level, which is read at each Compress call.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;

internal class FlateFilter : sprᯫ
{
	#region Fields 
	
	/// <summary>
	/// Chunk size for each read from the inflater in Decompress(Stream); it limits each copy, not
	/// the output size.
	/// </summary>
	private const int BufferSize = 32;
	
	/// <summary>
	/// Shared by all instances and set once in the static constructor.
	/// </summary>
	private static string filterName;
	
	private PdfCompressionLevel compressionLevel;
	
	#endregion 
	
	#region Constructor 
	public FlateFilter()
	{
		compressionLevel = PdfCompressionLevel.Normal;
	}
	
	/// <summary>
	/// Chains to the parameterless constructor, which sets Normal, then replaces that with level.
	/// </summary>
	public FlateFilter(PdfCompressionLevel level) : this()
	{
		compressionLevel = level;
	}
	
	#endregion 
	
	#region Properties 
	string sprᯫ.ᜁ()
	{
		return this.FilterName;
	}
	
	public string FilterName
	{
		get
		{
			return filterName;
		}
	}
	
	CompressionType sprᯫ.ᜀ()
	{
		return this.Compression;
	}
	
	public CompressionType Compression
	{
		get
		{
			return CompressionType.Zlib;
		}
	}
	
	public Encoding TextEncoding
	{
		get
		{
			return Encoding.UTF8;
		}
	}
	
	public PdfCompressionLevel CompressionLevel
	{
		get
		{
			return compressionLevel;
		}
		set
		{
			if (compressionLevel != value)
			{
				compressionLevel = value;
			}
		}
	}
	
	#endregion 
	
	#region Methods 
	public byte[] Compress(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		byte[] result = null;
		using (MemoryStream input = new MemoryStream(data))
		{
			using (Stream stream = Compress(input))
			{
				result = ContentStream.ReadStreamBytes(stream);
			}
		}
		return result;
	}
	
	public Stream Compress(Stream source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		MemoryStream memoryStream = new MemoryStream();
		PdfCompressionLevel pdfCompressionLevel = CompressionLevel;
		// The cast maps by underlying numeric value, so both enums must keep matching member
		// values.
		Spire.Compression.CompressionLevel level = (Spire.Compression.CompressionLevel)pdfCompressionLevel;
		DeflateWriter writer = new DeflateWriter(memoryStream, level, false);
		// The whole source is read from position 0 whatever its current position, so it must be
		// seekable and report Length.
		byte[] array = new byte[source.Length];
		source.Position = 0L;
		source.Read(array, 0, array.Length);
		// The whole buffer goes to the writer in one call; the output collects in memoryStream,
		// which is returned undisposed for the caller to own.
		writer.ᜂ(array, 0, array.Length, true);
		return memoryStream;
	}
	
	public byte[] Compress(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		byte[] result = null;
		byte[] bytes = TextEncoding.GetBytes(text);
		using (MemoryStream memoryStream = new MemoryStream(bytes))
		{
			using (Stream stream = Compress(memoryStream))
			{
				result = ContentStream.ReadStreamBytes(stream);
			}
		}
		return result;
	}
	
	public byte[] Decompress(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		byte[] result = null;
		// The text is turned into bytes with UTF-8 before inflating.
		byte[] bytes = TextEncoding.GetBytes(text);
		using (MemoryStream memoryStream = new MemoryStream(bytes))
		{
			using (Stream stream = Decompress(memoryStream))
			{
				result = ContentStream.ReadStreamBytes(stream);
			}
		}
		return result;
	}
	
	public byte[] Decompress(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		if (data.Length == 0)
		{
			// An empty array comes back as the same instance, without creating an inflater.
			return data;
		}
		byte[] result = null;
		using (MemoryStream input = new MemoryStream(data))
		{
			using (Stream stream = Decompress(input))
			{
				result = ContentStream.ReadStreamBytes(stream);
			}
		}
		return result;
	}
	
	public Stream Decompress(Stream source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		MemoryStream memoryStream = new MemoryStream();
		InflateStream inflater = new InflateStream(source);
		byte[] array = new byte[BufferSize];
		int num;
		// Loops until ReadDecompressed returns zero or less, writing only the byte count it
		// reported on each pass.
		while ((num = inflater.ReadDecompressed(array, 0, array.Length)) > 0)
		{
			memoryStream.Write(array, 0, num);
		}
		return memoryStream;
	}
	#endregion

	static FlateFilter()
	{
		// Runs once before first use, so FilterName holds the text of StreamFilters.FlateDecode.
		filterName = StreamFilters.FlateDecode.ToString();
	}
	
}
