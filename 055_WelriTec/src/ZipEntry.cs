/*
 * Represents one member of a ZIP archive: its name, flags, CRC, sizes, attributes and a data
 * stream that holds either plain content or compressed bytes. Writing runs WriteEntry (local
 * header, data, then a patch of the header), and WriteCentralHeader later reuses the offset, CRC
 * and sizes that step recorded. Reading runs ReadCentralHeader to fill the fields, including the
 * local header offset, then ReadFromArchive to copy the raw compressed bytes into memory. The
 * bytes stay compressed until DataStream or the CompressionLevel setter calls Decompress.
 * m_ownsStream decides whether replacing or closing the data stream also closes it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Spire.Compression;
using Spire.Compression.Zip;

internal class ZipEntry : IDisposable
{
	private const int MaxAnsiChar = 255;
	/// <summary>
	/// Bit 11 of the general purpose flags. When it is set, names are encoded and decoded as UTF-8
	/// instead of Encoding.Default.
	/// </summary>
	private const short Utf8NameFlag = 0x800;
	private const int BufferSize = 4096;
	private const int CopyBufferSize = 32768;
	/// <summary>
	/// These are the standard ZIP record signatures. BitConverter writes them in the machine's byte
	/// order.
	/// </summary>
	private const int LocalHeaderSignature = 0x04034b50;
	private const int CentralHeaderSignature = 0x02014b50;
	private const short VersionMadeBy = 45;
	private const short VersionNeeded = 20;
	/// <summary>
	/// ReadCompressedData treats the first 'P','K' byte pair as the start of the next ZIP record.
	/// </summary>
	private const byte MarkerP = 0x50;
	private const byte MarkerK = 0x4B;

	private string m_fileName;
	private uint m_crc32;
	/// <summary>
	/// Holds plain content while m_isCompressed is false, and the archive's compressed bytes while
	/// it is true.
	/// </summary>
	private Stream m_dataStream;
	private long m_compressedSize;
	private long m_uncompressedSize;
	private bool m_ownsStream;
	private bool m_isCompressed;
	/// <summary>
	/// Position of the local header's CRC field in the output, so UpdateLocalHeader can overwrite
	/// CRC and sizes once the data is written.
	/// </summary>
	private long m_crcPosition;
	private int m_localHeaderOffset;
	private GeneralPurposeBitFlags m_flags;
	private int m_attributes;
	private bool m_checkCrc;
	/// <summary>
	/// Picks how Deflated data is expanded: a lazy DeflateStream wrapper when true, a full
	/// in-memory decompression when false.
	/// </summary>
	private bool m_isFinalized;
	private ArchiveWriter m_archive;
	private CompressionMethod m_compressionMethod = CompressionMethod.Deflated;
	private Spire.Compression.CompressionLevel m_compressionLevel = Spire.Compression.CompressionLevel.Normal;

	internal ZipEntry(ArchiveWriter archive)
	{
		m_archive = archive;
	}

	public ZipEntry(ArchiveWriter archive, string fileName, Stream stream, bool ownsStream, FileAttributes attributes)
		: this(archive)
	{
		m_fileName = fileName;
		m_ownsStream = ownsStream;
		m_dataStream = stream;
		m_attributes = (int)attributes;
		// IsUnicode throws ArgumentException on a null or empty name, so this constructor rejects
		// both.
		if (IsUnicode(m_fileName))
		{
			m_flags = (GeneralPurposeBitFlags)((short)m_flags | Utf8NameFlag);
		}
	}

	~ZipEntry()
	{
		Dispose();
	}

	public string FileName
	{
		get { return m_fileName; }
		set
		{
			if (value == null || value.Length == 0)
				throw new ArgumentOutOfRangeException("value");
			m_fileName = value;
		}
	}

	public CompressionMethod CompressionMethod
	{
		get { return m_compressionMethod; }
		set { m_compressionMethod = value; }
	}

	public Spire.Compression.CompressionLevel CompressionLevel
	{
		get { return m_compressionLevel; }
		set
		{
			// Already-compressed bytes are expanded first, so WriteData compresses them again
			// instead of copying them as they are.
			if (m_compressionLevel == value)
				return;
			if (m_isCompressed)
				Decompress();
			m_compressionLevel = value;
		}
	}

	public uint Crc32
	{
		get { return m_crc32; }
	}

	public Stream DataStream
	{
		get
		{
			// The first access decompresses. Later accesses return the plain stream, or the
			// DeflateStream wrapper for finalized entries.
			if (m_isCompressed)
				Decompress();
			return m_dataStream;
		}
	}

	public long CompressedSize
	{
		get { return m_compressedSize; }
	}

	public long UncompressedSize
	{
		get { return m_uncompressedSize; }
	}

	public bool IsDeferred
	{
		get { return m_ownsStream; }
	}

	public bool IsDataLoaded
	{
		get { return m_isCompressed; }
	}

	public FileAttributes Attributes
	{
		get { return (FileAttributes)m_attributes; }
		set { m_attributes = (int)value; }
	}

	public bool IsFinalized
	{
		get { return m_isFinalized; }
		set { m_isFinalized = value; }
	}

	/// <summary>
	/// Takes finished compressed output: sizes and CRC come from the source, and the resulting
	/// stream is not owned, so it is never closed here.
	/// </summary>
	public void LoadFromSource(CompressingStream source)
	{
		if (source == null)
			throw new ArgumentNullException("source");
		if (m_dataStream != null && m_ownsStream)
			m_dataStream.Close();
		m_dataStream = source.Finish();
		m_compressedSize = m_dataStream.Length;
		m_uncompressedSize = source.BytesWritten();
		m_isCompressed = true;
		m_crc32 = source.CurrentChecksum();
		m_ownsStream = false;
	}

	/// <summary>
	/// CRC and compressed size are reset to zero here. WriteData fills them in when the entry is
	/// written.
	/// </summary>
	public void AttachStream(Stream stream, bool ownsStream)
	{
		if (m_dataStream != null && m_ownsStream)
			m_dataStream.Close();
		m_ownsStream = ownsStream;
		m_dataStream = stream;
		ResetState();
		m_uncompressedSize = stream != null ? stream.Length : 0L;
	}

	public void ResetState()
	{
		m_compressedSize = 0L;
		m_uncompressedSize = 0L;
		m_isCompressed = false;
		m_crc32 = 0u;
	}

	internal void WriteEntry(Stream stream)
	{
		// With no data the entry is forced to Stored, so WriteData writes nothing and the CRC and
		// sizes stay zero.
		if (m_dataStream == null || m_dataStream.Length == 0L)
		{
			m_compressionLevel = Spire.Compression.CompressionLevel.NoCompression;
			m_compressionMethod = CompressionMethod.Stored;
		}
		// The local header goes out first with the current CRC and sizes, which are zeros for new
		// data. UpdateLocalHeader then overwrites them with the values WriteData produced.
		WriteLocalHeader(stream);
		WriteData(stream);
		UpdateLocalHeader(stream);
	}

	internal void CloseStreams()
	{
		if (m_dataStream == null)
			return;
		m_dataStream.Flush();
		if (m_ownsStream)
			m_dataStream.Close();
		m_dataStream = null;
		// Clearing the name also marks the entry as disposed, because Dispose returns early when
		// m_fileName is null.
		m_fileName = null;
	}

	/// <summary>
	/// Must run after WriteEntry, since the CRC, sizes and m_localHeaderOffset written here are the
	/// ones WriteEntry produced.
	/// </summary>
	internal void WriteCentralHeader(Stream stream)
	{
		stream.Write(BitConverter.GetBytes(CentralHeaderSignature), 0, 4);
		stream.Write(BitConverter.GetBytes(VersionMadeBy), 0, 2);
		stream.Write(BitConverter.GetBytes(VersionNeeded), 0, 2);
		stream.Write(BitConverter.GetBytes((short)m_flags), 0, 2);
		stream.Write(BitConverter.GetBytes((short)m_compressionMethod), 0, 2);
		// The stamp is the moment of writing, not a time taken from the source data.
		int dosTime = ToDosDateTime(DateTime.Now);
		byte[] timeBytes = new byte[4];
		// Splits the packed value low byte first: the two time bytes, then the two date bytes.
		timeBytes[0] = (byte)(dosTime & 0xFF);
		timeBytes[1] = (byte)((dosTime & 0xFF00) >> 8);
		timeBytes[2] = (byte)((dosTime & 0xFF0000) >> 16);
		timeBytes[3] = (byte)((dosTime & 0xFF000000L) >> 24);
		stream.Write(timeBytes, 0, 4);
		stream.Write(BitConverter.GetBytes(m_crc32), 0, 4);
		stream.Write(BitConverter.GetBytes((int)m_compressedSize), 0, 4);
		stream.Write(BitConverter.GetBytes((int)m_uncompressedSize), 0, 4);
		Encoding encoding = ((short)m_flags & Utf8NameFlag) != 0 ? Encoding.UTF8 : Encoding.Default;
		byte[] nameBytes = encoding.GetBytes(m_fileName);
		// The name length is followed by eight zero bytes: extra field length, comment length,
		// disk number start and internal attributes, two bytes each.
		stream.Write(BitConverter.GetBytes((short)nameBytes.Length), 0, 2);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.Write(BitConverter.GetBytes(m_attributes), 0, 4);
		stream.Write(BitConverter.GetBytes(m_localHeaderOffset), 0, 4);
		byte[] nameData = encoding.GetBytes(m_fileName);
		stream.Write(nameData, 0, nameData.Length);
	}

	/// <summary>
	/// Packs seconds/2, minutes and hours into the low word and day, month and years since 1980
	/// into the high word. Example: 14:30:46 gives 23 | 30&lt;&lt;5 | 14&lt;&lt;11 = 29655, and a
	/// year offset of 44 contributes 44&lt;&lt;9 = 22528.
	/// </summary>
	private int ToDosDateTime(DateTime dateTime)
	{
		dateTime = dateTime.ToLocalTime();
		ushort date = (ushort)((dateTime.Day & 0x1F) | ((dateTime.Month << 5) & 0x1E0) | (((dateTime.Year - 1980) << 9) & 0xFE00));
		ushort time = (ushort)(((dateTime.Second / 2) & 0x1F) | ((dateTime.Minute << 5) & 0x7E0) | ((dateTime.Hour << 11) & 0xF800));
		return (date << 16) | time;
	}

	/// <summary>
	/// Expects the stream just past the central header signature. The first skip covers the two
	/// version fields, the second the time and date, the third the disk number and internal
	/// attributes.
	/// </summary>
	internal void ReadCentralHeader(Stream stream)
	{
		stream.Position += 4L;
		m_flags = (GeneralPurposeBitFlags)ArchiveWriter.ReadInt16(stream);
		m_compressionMethod = (CompressionMethod)ArchiveWriter.ReadInt16(stream);
		// Data later read from the archive is the stored raw bytes, so it stays marked compressed
		// until Decompress runs.
		m_isCompressed = true;
		stream.Position += 4L;
		m_crc32 = (uint)ArchiveWriter.ReadInt32(stream);
		m_compressedSize = ArchiveWriter.ReadInt32(stream);
		m_uncompressedSize = ArchiveWriter.ReadInt32(stream);
		int nameLength = ArchiveWriter.ReadInt16(stream);
		int extraLength = ArchiveWriter.ReadInt16(stream);
		int commentLength = ArchiveWriter.ReadInt16(stream);
		stream.Position += 4L;
		m_attributes = ArchiveWriter.ReadInt32(stream);
		m_localHeaderOffset = ArchiveWriter.ReadInt32(stream);
		byte[] nameBytes = new byte[nameLength];
		stream.Read(nameBytes, 0, nameLength);
		Encoding encoding = ((short)m_flags & Utf8NameFlag) != 0 ? Encoding.UTF8 : Encoding.Default;
		m_fileName = encoding.GetString(nameBytes, 0, nameBytes.Length);
		// Skipping the extra field and comment leaves the stream at the next central record.
		stream.Position += extraLength + commentLength;
	}

	internal void ReadFromArchive(Stream stream, bool checkCrc)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		// m_localHeaderOffset must already be set, normally by ReadCentralHeader.
		stream.Position = m_localHeaderOffset;
		m_checkCrc = checkCrc;
		SkipLocalHeader(stream);
		ReadCompressedData(stream);
	}

	private void ReadCompressedData(Stream stream)
	{
		// A known compressed size is copied exactly. A size of zero falls through to scanning for
		// the next 'P','K' pair.
		if (m_compressedSize > 0L)
		{
			if (m_compressedSize > stream.Length - stream.Position)
				throw new ZipException("Unexpected end of archive data.");
			MemoryStream data = new MemoryStream();
			int remaining = (int)m_compressedSize;
			data.Capacity = remaining;
			byte[] buffer = new byte[BufferSize];
			while (remaining > 0)
			{
				int count = Math.Min(remaining, BufferSize);
				if (stream.Read(buffer, 0, count) != count)
					throw new ZipException("Unexpected end of archive data.");
				data.Write(buffer, 0, count);
				remaining -= count;
			}
			m_dataStream = data;
			m_ownsStream = true;
			return;
		}

		long length = stream.Length;
		long position = stream.Position;
		int byteCount = 0;
		MemoryStream scanned = new MemoryStream();
		scanned.Capacity = BufferSize;
		byte previous = 0;
		byte[] current = new byte[1];
		// Reads one byte at a time. On a 'P' followed by 'K' it rewinds two bytes, so the archive
		// stream is left at that signature. Reaching the end without a match throws.
		while (position <= length)
		{
			int toRead = 1;
			if (stream.Read(current, 0, toRead) != toRead)
				throw new ZipException("Unexpected end of archive data.");
			if (previous == MarkerP && current[0] == MarkerK)
			{
				stream.Position = stream.Position - 2L;
				break;
			}
			position = stream.Position;
			scanned.Write(current, 0, toRead);
			previous = current[0];
			byteCount++;
		}
		m_dataStream = scanned;
		m_ownsStream = true;
		// byteCount includes the 'P' already counted before the match. Example: bytes A, B, P, K
		// give byteCount 3 and a compressed size of 2.
		m_compressedSize = byteCount - 1;
	}

	private void SkipLocalHeader(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		if (ArchiveWriter.ReadInt32(stream) != LocalHeaderSignature)
			throw new ZipException("Invalid local file header signature.");
		// Skips the 22 bytes from the version through the uncompressed size. The sizes and CRC in
		// the local header are ignored in favour of the central header values.
		stream.Position += 22L;
		int nameLength = ArchiveWriter.ReadInt16(stream);
		int extraLength = ArchiveWriter.ReadInt16(stream);
		stream.Position += nameLength + extraLength;
	}

	private void Decompress()
	{
		if (!m_isCompressed)
			return;
		// Both Deflated branches rewind the compressed bytes first. The finalized path does no CRC
		// or size check. Methods other than Deflated and Stored throw.
		if (m_compressionMethod == CompressionMethod.Deflated)
		{
			m_dataStream.Position = 0L;
			if (m_isFinalized)
				WrapInDeflateStream();
			else
				DecompressToMemory();
			m_isCompressed = false;
			return;
		}
		if (m_compressionMethod == CompressionMethod.Stored)
		{
			m_isCompressed = false;
			return;
		}
		throw new NotSupportedException("Compression method " + m_compressionMethod.ToString() + " is not supported.");
	}

	/// <summary>
	/// Fallback used when DeflateStream yields nothing. It throws if fewer bytes come out than the
	/// central header promised.
	/// </summary>
	private void DecompressWithReader()
	{
		DeflateReader reader = new DeflateReader(m_dataStream, true);
		MemoryStream data = new MemoryStream();
		data.Capacity = BufferSize;
		byte[] buffer = new byte[BufferSize];
		int read;
		while ((read = reader.Read(buffer, 0, BufferSize)) > 0)
		{
			data.Write(buffer, 0, read);
		}
		if (m_uncompressedSize > data.Length)
			throw new ZipException("Unexpected end of archive data.");
		if (m_ownsStream)
			m_dataStream.Close();
		m_ownsStream = true;
		m_dataStream = data;
		// SetLength trims any bytes beyond the recorded size, and the reduced Capacity keeps the
		// buffer the same length.
		data.SetLength(m_uncompressedSize);
		data.Capacity = (int)m_uncompressedSize;
		if (m_checkCrc)
			VerifyCrc(data.GetBuffer());
		m_dataStream.Position = 0L;
	}

	/// <summary>
	/// Nothing is expanded here. Decompression happens as the caller reads.
	/// </summary>
	private void WrapInDeflateStream()
	{
		m_dataStream = new DeflateStream(m_dataStream, CompressionMode.Decompress, m_ownsStream);
	}

	private void DecompressToMemory()
	{
		DeflateStream deflate = new DeflateStream(m_dataStream, CompressionMode.Decompress, true);
		MemoryStream data = new MemoryStream();
		data.Capacity = BufferSize;
		byte[] buffer = new byte[BufferSize];
		bool hasData = false;
		long total = 0L;
		int read;
		while ((read = deflate.Read(buffer, 0, BufferSize)) > 0)
		{
			hasData = true;
			data.Write(buffer, 0, read);
			total += read;
		}
		// The inner stream was left open, so the fallback below can still rewind and re-read it.
		deflate.Dispose();
		// An unknown (zero) size is replaced by the number of bytes actually decompressed.
		if (m_uncompressedSize <= 0L)
			m_uncompressedSize = total;
		if (!hasData)
		{
			m_dataStream.Position = 0L;
			DecompressWithReader();
			return;
		}
		if (m_uncompressedSize > total)
			throw new ZipException("Unexpected end of archive data.");
		if (m_ownsStream)
			m_dataStream.Close();
		m_ownsStream = true;
		m_dataStream = data;
		data.SetLength(m_uncompressedSize);
		data.Capacity = (int)m_uncompressedSize;
		if (m_checkCrc)
			VerifyCrc(data.GetBuffer());
		m_dataStream.Position = 0L;
	}

	private void WriteLocalHeader(Stream stream)
	{
		// The offset is saved for WriteCentralHeader, and m_crcPosition below marks the fields
		// UpdateLocalHeader rewrites.
		m_localHeaderOffset = (int)stream.Position;
		stream.Write(BitConverter.GetBytes(LocalHeaderSignature), 0, 4);
		stream.Write(BitConverter.GetBytes(VersionNeeded), 0, 2);
		stream.Write(BitConverter.GetBytes((short)m_flags), 0, 2);
		stream.Write(BitConverter.GetBytes((short)m_compressionMethod), 0, 2);
		int dosTime = ToDosDateTime(DateTime.Now);
		byte[] timeBytes = new byte[4];
		timeBytes[0] = (byte)(dosTime & 0xFF);
		timeBytes[1] = (byte)((dosTime & 0xFF00) >> 8);
		timeBytes[2] = (byte)((dosTime & 0xFF0000) >> 16);
		timeBytes[3] = (byte)((dosTime & 0xFF000000L) >> 24);
		stream.Write(timeBytes, 0, 4);
		m_crcPosition = stream.Position;
		stream.Write(BitConverter.GetBytes(m_crc32), 0, 4);
		stream.Write(BitConverter.GetBytes((int)m_compressedSize), 0, 4);
		stream.Write(BitConverter.GetBytes((int)m_uncompressedSize), 0, 4);
		Encoding encoding = ((short)m_flags & Utf8NameFlag) != 0 ? Encoding.UTF8 : Encoding.Default;
		byte[] nameBytes = encoding.GetBytes(m_fileName);
		int nameLength = nameBytes.Length;
		// The name length is followed by a zero extra field length.
		stream.Write(BitConverter.GetBytes((short)nameLength), 0, 2);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.Write(nameBytes, 0, nameBytes.Length);
	}

	/// <summary>
	/// Three cases. Plain Deflated data is compressed through the archive's compressor with the CRC
	/// taken over the uncompressed bytes. Compressed or Stored data is copied verbatim, with the
	/// CRC computed only for Stored data whose CRC is still zero. Plain data under any other method
	/// writes nothing.
	/// </summary>
	private void WriteData(Stream stream)
	{
		long remaining = m_dataStream != null ? m_dataStream.Length : 0L;
		if (remaining <= 0L)
			return;
		long startPosition = stream.Position;
		if (!m_isCompressed && m_compressionMethod != CompressionMethod.Stored)
		{
			if (m_compressionMethod == CompressionMethod.Deflated)
			{
				m_uncompressedSize = remaining;
				m_dataStream.Position = 0L;
				m_crc32 = 0u;
				byte[] buffer = new byte[BufferSize];
				Stream compressor = m_archive.CompressorFactory.Invoke(stream);
				while (remaining > 0L)
				{
					int read = m_dataStream.Read(buffer, 0, BufferSize);
					compressor.Write(buffer, 0, read);
					remaining -= read;
					// Each call is seeded with the previous CRC, so the chunks combine into one
					// checksum over the whole content.
					m_crc32 = Crc32Calculator.Compute(buffer, 0, read, m_crc32);
				}
				compressor.Close();
			}
		}
		else
		{
			m_dataStream.Position = 0L;
			byte[] buffer = new byte[BufferSize];
			bool computeCrc = m_compressionMethod == CompressionMethod.Stored && m_crc32 == 0u;
			while (remaining > 0L)
			{
				int read = m_dataStream.Read(buffer, 0, BufferSize);
				stream.Write(buffer, 0, read);
				remaining -= read;
				if (computeCrc)
					m_crc32 = Crc32Calculator.Compute(buffer, 0, read, m_crc32);
			}
		}
		// The compressed size is whatever this call added to the output, measured by position.
		m_compressedSize = stream.Position - startPosition;
	}

	private void UpdateLocalHeader(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		long position = stream.Position;
		// Needs a seekable output. The position is restored afterwards so writing continues after
		// the data.
		stream.Position = m_crcPosition;
		stream.Write(BitConverter.GetBytes(m_crc32), 0, 4);
		stream.Write(BitConverter.GetBytes((int)m_compressedSize), 0, 4);
		stream.Write(BitConverter.GetBytes((int)m_uncompressedSize), 0, 4);
		stream.Position = position;
	}

	private void VerifyCrc(byte[] data)
	{
		// Only the first m_uncompressedSize bytes of the buffer are checked.
		uint crc = Crc32Calculator.Compute(data, 0, (int)m_uncompressedSize, 0u);
		if (crc != m_crc32)
			throw new ZipException("CRC check failed.");
	}

	internal ZipEntry Clone()
	{
		// MemberwiseClone shares every field, including m_archive. Only the data stream is
		// replaced, so the two entries never share a stream position.
		ZipEntry copy = (ZipEntry)MemberwiseClone();
		copy.m_dataStream = CopyToMemory(m_dataStream);
		return copy;
	}

	public static Stream CopyToMemory(Stream stream)
	{
		if (stream == null)
			return null;
		long position = stream.Position;
		// Copies the whole stream from its start, whatever the current position is, then puts the
		// saved position on both the source and the copy.
		MemoryStream copy = new MemoryStream((int)stream.Length);
		stream.Position = 0L;
		byte[] buffer = new byte[CopyBufferSize];
		int read;
		while ((read = stream.Read(buffer, 0, CopyBufferSize)) != 0)
		{
			copy.Write(buffer, 0, read);
		}
		stream.Position = position;
		copy.Position = position;
		return copy;
	}

	public void Dispose()
	{
		if (m_fileName == null)
			return;
		CloseStreams();
		m_fileName = null;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// True as soon as a character is above 255. For example, 'é' (233) stays false, while '€'
	/// (8364) returns true.
	/// </summary>
	private bool IsUnicode(string text)
	{
		if (text == null || text == string.Empty)
			throw new ArgumentException("text");
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] > MaxAnsiChar)
				return true;
		}
		return false;
	}
}
