/*
 * Holds one ZIP archive entry (its name, flags, CRC-32, sizes, attributes and content stream) and
 * reads and writes that entry's ZIP records. On read, ReadCentralHeader fills the fields from a
 * central directory record. ReadHeader then seeks to the recorded local header offset, skips that
 * header and copies the still-compressed bytes into memory; decoding waits until DataStream or a
 * CompressionLevel change calls Decompress. On write, WriteEntry emits a local header, writes
 * stored or deflated data while computing the CRC, then seeks back to patch the CRC and sizes.
 * WriteCentralHeader relies on the offset, CRC and sizes that WriteEntry left behind.
 * m_isCompressed tells every path whether m_stream holds raw or encoded bytes, and m_ownsStream
 * decides whether the entry closes that stream.
 */
using System;
using System.IO;
using System.Text;
using Spire.Compression;
using Spire.Compression.Zip;

internal partial class ZipEntry : IDisposable
{
	/// <summary>
	/// Any name character above this value makes the constructor set the UTF-8 name flag.
	/// </summary>
	private const int MaxAsciiCode = 255;
	/// <summary>
	/// Written first by WriteCentralHeader.
	/// </summary>
	private const int CentralHeaderSignature = 0x02014B50;
	/// <summary>
	/// Written by WriteLocalHeader and required by ReadLocalHeader, which throws on any other
	/// value.
	/// </summary>
	private const int LocalHeaderSignature = 0x04034B50;
	/// <summary>
	/// Buffer size for every copy and decode loop in this class.
	/// </summary>
	private const int ChunkSize = 4096;

	private string m_name;
	/// <summary>
	/// Left as zero by Reset, so the Stored branch of WriteData computes it afresh.
	/// </summary>
	private uint m_crc;
	private Stream m_stream;
	private long m_compressedSize;
	private long m_uncompressedSize;
	/// <summary>
	/// When true, this entry closes m_stream on replacement or in CloseStream; when false, the
	/// stream is left open for its supplier.
	/// </summary>
	private bool m_ownsStream;
	/// <summary>
	/// True while m_stream holds bytes not yet decoded; WriteData then copies them verbatim instead
	/// of compressing.
	/// </summary>
	private bool m_isCompressed;
	/// <summary>
	/// Stream position of the local header's CRC field, saved so UpdateLocalHeader can overwrite
	/// CRC and both sizes after the data is written.
	/// </summary>
	private long m_crcPosition;
	/// <summary>
	/// Read from the central record for ReadHeader, and set by WriteLocalHeader for
	/// WriteCentralHeader.
	/// </summary>
	private int m_localHeaderOffset;
	private GeneralPurposeBitFlags m_flags;
	private int m_attributes;
	private bool m_checkCrc;
	/// <summary>
	/// Makes Decompress wrap the stream for on-demand decoding instead of decoding everything into
	/// memory.
	/// </summary>
	private bool m_deferDecompression;
	private ZipArchive m_archive;

	#region 属性

	/// <summary>
	/// 返回/设置文件名
	/// </summary>
	public string Name
	{
		get { return m_name; }
		set
		{
			// The constructor assigns m_name directly, so this check applies only to later
			// assignments.
			if ((value == null) || (value == string.Empty))
			{
				throw new ArgumentOutOfRangeException(spr3780.qjb(4));
			}

			m_name = value;
		}
	}

	/// <summary>
	/// 返回/设置压缩包的压缩法
	/// </summary>
	public CompressionMethod CompressionMethod
	{
		get { return m_compressionMethod; }
		set { m_compressionMethod = value; }
	}
	private CompressionMethod m_compressionMethod = CompressionMethod.Deflated;

	/// <summary>
	/// 返回/设置压缩包的压缩级别
	/// (如果存储了压缩的内容，会先被解压缩)
	/// </summary>
	public CompressionLevel CompressionLevel
	{
		get { return m_compressionLevel; }
		set
		{
			// The stream is decoded before the level changes, so WriteData recompresses it at the
			// new level rather than copying the old encoded bytes.
			if (m_compressionLevel != value)
			{
				if ((m_isCompressed == true))
				{
					Decompress();
				}

				m_compressionLevel = value;
			}
		}
	}
	private CompressionLevel m_compressionLevel = CompressionLevel.Normal;

	/// <summary>
	/// 返回文件CRC
	/// </summary>
	public uint Crc
	{
		get { return m_crc; }
	}

	/// <summary>
	/// 返回对文件内容进行流读/写的流
	/// </summary>
	public Stream DataStream
	{
		get
		{
			// 确保流已被解压缩
			if ((m_isCompressed == true))
			{
				Decompress();
			}

			return m_stream;
		}
	}

	/// <summary>
	/// 返回文件的实际压缩大小
	/// </summary>
	public long CompressedSize
	{
		get { return m_compressedSize; }
	}

	/// <summary>
	/// 返回压缩文件的原来大小
	/// </summary>
	public long UncompressedSize
	{
		get { return m_uncompressedSize; }
	}

	public bool LeaveOpen
	{
		get { return m_ownsStream; }
	}

	/// <summary>
	/// 返回流中的数据是否仍是压缩的
	/// </summary>
	public bool HasData
	{
		get { return m_isCompressed; }
	}

	/// <summary>
	/// 返回/设置该文件的属性
	/// </summary>
	public FileAttributes Attributes
	{
		get { return (FileAttributes)m_attributes; }
		set { m_attributes = (int)value; }
	}

	public bool IsDirectory
	{
		get { return m_deferDecompression; }
		// Stores the flag that Decompress uses to choose lazy wrapping over decoding into memory.
		set { m_deferDecompression = value; }
	}

	#endregion

	internal ZipEntry(ZipArchive A_0)
	{
		// Only the archive link is set; the other fields keep their defaults until
		// ReadCentralHeader, Load or SetDataStream fills them.
		m_archive = A_0;
	}

	public ZipEntry(ZipArchive A_0, string A_1, Stream A_2, bool A_3, FileAttributes A_4) : this(A_0)
	{
		// The name is checked by ContainsNonAsciiChars below, which throws on null or empty.
		m_name = A_1;
		m_ownsStream = A_3;
		m_stream = A_2;

		m_attributes = (int)A_4;
		if (ContainsNonAsciiChars(m_name))
		{
			// Bit 11 (2048) is what both header writers and ReadCentralHeader test to pick UTF-8
			// over Encoding.Default for the name bytes.
			m_flags = (GeneralPurposeBitFlags)((short)m_flags | 2048);	//使用 UTF-8（第 11 位）
		}
	}

	private bool ContainsNonAsciiChars(string A_0)
	{
		if ((A_0 == null) || (A_0 == string.Empty))
		{
			throw new ArgumentException(spr3780.qjb(8));
		}
		// Every char is checked. For example, "a.txt" returns false, while a name containing
		// U+4E2D (code 20013) returns true at that char.
		Char[] cArray = A_0.ToCharArray();
		foreach (Char c in cArray)
		{
			if ((c > MaxAsciiCode))	//处理超出单字节范围的字符
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 从数据源加载文件内容
	/// </summary>
	public void Load(EntrySource A_0)
	{
		if ((A_0 == null))
		{
			throw new ArgumentNullException(spr3780.qjb(1));
		}

		// An owned stream is closed before being replaced; a borrowed one is left for its owner.
		if ((m_ownsStream == true) && (m_stream != null))
		{
			m_stream.Close();
		}

		// The buffer is taken as already-compressed content. Compressed size is its length, while
		// the uncompressed size and CRC come from the source, so WriteData later copies it
		// unchanged.
		m_stream = A_0.TakeBuffer();

		m_compressedSize = m_stream.Length;
		m_uncompressedSize = A_0.BytesWritten();
		m_isCompressed = true;
		m_crc = A_0.Checksum();
		// The entry does not close the taken buffer.
		m_ownsStream = false;
	}

	/// <summary>
	/// 设置文件内容的流
	/// </summary>
	public void SetDataStream(Stream A_0, bool A_1)
	{
		// An unreadable stream is silently ignored, and the entry keeps its old content.
		if ((A_0.CanRead == false))
		{
			return;
		}

		// Passing the current stream again does not close it.
		if ((m_stream != null) && (m_ownsStream == true) && (m_stream != A_0))
		{
			m_stream.Close();
		}

		m_ownsStream = A_1;
		m_stream = A_0;
		// Reset zeroes the sizes, so the uncompressed size must be set after this call.
		Reset();

		m_uncompressedSize = ((A_0 != null) ? A_0.Length : 0);
	}

	/// <summary>
	/// 清除大小、CRC与压缩状态
	/// </summary>
	public void Reset()
	{
		// These values mark the stream as raw content, so WriteData compresses it or, for Stored,
		// computes the CRC.
		m_compressedSize = 0;
		m_uncompressedSize = 0;
		m_isCompressed = false;
		m_crc = 0;
	}

	/// <summary>
	/// 将头文件与数据写入
	/// </summary>
	internal void WriteEntry(Stream A_0)
	{
		// 没有数据时不压缩
		if ((m_stream == null) || (m_stream.Length == 0))
		{
			// A missing or empty stream is written as Stored with no data bytes, so no compressing
			// stream is opened for zero bytes.
			m_compressionLevel = CompressionLevel.NoCompression;
			m_compressionMethod = CompressionMethod.Stored;
		}

		// Zip头文件
		WriteLocalHeader(A_0);

		// 数据
		WriteData(A_0);

		// 更新头文件中的CRC与大小
		UpdateLocalHeader(A_0);
	}

	/// <summary>
	/// 释放流
	/// </summary>
	internal void CloseStream()
	{
		if ((m_stream != null))
		{
			// Flushed even when not owned; the reference is dropped either way.
			m_stream.Flush();
			if ((m_ownsStream == true))
			{
				m_stream.Close();
			}

			m_stream = null;
			// With the name cleared, a later Dispose, which tests m_name, does nothing.
			m_name = null;
		}
	}

	/// <summary>
	/// 写入次目录头文件
	/// </summary>
	internal void WriteCentralHeader(Stream A_0)
	{
		A_0.Write(BitConverter.GetBytes(CentralHeaderSignature), 0, 4);
		// Version made by is 45 and version needed is 20, followed by flags and method.
		A_0.Write(BitConverter.GetBytes((short)45), 0, 2);
		A_0.Write(BitConverter.GetBytes((short)20), 0, 2);
		A_0.Write(BitConverter.GetBytes((short)m_flags), 0, 2);
		A_0.Write(BitConverter.GetBytes((short)((int)m_compressionMethod)), 0, 2);

		// The current time is written, not any time read from an existing archive.
		int dosTime = this.GetDosTime(DateTime.Now);

		byte[] time = new byte[4];
		// The low byte comes first. The time word is the low half and the date word the high half,
		// so the bytes come out time then date.
		time[0] = (byte)(dosTime & 0xFF);
		time[1] = (byte)((dosTime & 65280) >> 8);
		time[2] = (byte)((dosTime & 16711680) >> 16);
		time[3] = (byte)((dosTime & 4278190080L) >> 24);
		A_0.Write(time, 0, 4);

		A_0.Write(BitConverter.GetBytes(m_crc), 0, 4);
		// Sizes are truncated to 32 bits.
		A_0.Write(BitConverter.GetBytes((int)m_compressedSize), 0, 4);
		A_0.Write(BitConverter.GetBytes((int)m_uncompressedSize), 0, 4);

		Encoding entryEncoding = Encoding.Default;
		int nameEncodingCount = 0;
		if ((((short)m_flags & 2048) != 0))
		{
			entryEncoding = Encoding.UTF8;
		}
		// The length is counted in bytes of the chosen encoding. For example, "中.txt" is 7 bytes
		// in UTF-8 (3 + 4).
		nameEncodingCount = entryEncoding.GetByteCount(m_name);
		A_0.Write(BitConverter.GetBytes((short)nameEncodingCount), 0, 2);	//文件名长度

		// These eight zero bytes are the extra field length, comment length, disk number start and
		// internal attributes, two bytes each.
		A_0.WriteByte(0);
		A_0.WriteByte(0);
		A_0.WriteByte(0);
		A_0.WriteByte(0);

		A_0.WriteByte(0);
		A_0.WriteByte(0);
		A_0.WriteByte(0);
		A_0.WriteByte(0);

		A_0.Write(BitConverter.GetBytes(m_attributes), 0, 4);//外部文件属性
		// This is the offset recorded by WriteLocalHeader, so WriteEntry must have run for this
		// entry first.
		A_0.Write(BitConverter.GetBytes(m_localHeaderOffset), 0, 4);

		byte[] arrFileName = entryEncoding.GetBytes(m_name);
		A_0.Write(arrFileName, 0, arrFileName.Length);
	}

	/// <summary>
	/// 读取次目录头文件
	/// </summary>
	internal void ReadCentralHeader(Stream A_0)
	{
		// 跳过头文件标记
		A_0.Position += 4;

		// 一般目的标记
		m_flags = (GeneralPurposeBitFlags)ZipArchive.ReadInt16(A_0);
		// Bit 3 (8) is cleared by masking with -9 (~8); the local header this entry writes later
		// carries the real CRC and sizes.
		if ((((short)m_flags & 8) == 8))
		{
			m_flags = (GeneralPurposeBitFlags)((short)m_flags & -9);
		}

		// 压缩法
		m_compressionMethod = (CompressionMethod)ZipArchive.ReadInt16(A_0);
		// Entries read from an archive start encoded, so the first DataStream access decodes them.
		m_isCompressed = true;

		// Dos 格式、数据/时间
		A_0.Position += 4;

		// CRC、压缩包大小和未压缩大小
		m_crc = (uint)ZipArchive.ReadInt32(A_0);
		// A negative value here sends ReadCompressedData to its scanning branch.
		m_compressedSize = ZipArchive.ReadInt32(A_0);
		m_uncompressedSize = ZipArchive.ReadInt32(A_0);

		// 文件名、扩展数据字段与注释的长度
		int nameLen = ZipArchive.ReadInt16(A_0);
		int excLen = ZipArchive.ReadInt16(A_0);
		int commentLen = ZipArchive.ReadInt16(A_0);

		// 硬盘号、内部属性，外部属性
		A_0.Position += 4;
		m_attributes = ZipArchive.ReadInt32(A_0);

		// 相对头文件偏移
		m_localHeaderOffset = ZipArchive.ReadInt32(A_0);

		// 文件名
		byte[] buff = new byte[nameLen];
		A_0.Read(buff, 0, nameLen);

		Encoding encodingLocal = Encoding.Default;
		if ((((short)m_flags & 2048) != 0))
		{
			encodingLocal = Encoding.UTF8;
		}
		// The name bytes are decoded the same way the writers encode them, chosen by bit 11.
		m_name = encodingLocal.GetString(buff, 0, buff.Length);

		// The extra field and comment are skipped, leaving the stream at the next record.
		A_0.Position += excLen + commentLen;
	}

	/// <summary>
	/// 读取zip头文件与数据
	/// </summary>
	internal void ReadHeader(Stream A_0, bool A_1)
	{
		// 校验流
		if ((A_0 == null))
		{
			throw new ArgumentNullException(spr3780.qjb(9));
		}

		// This depends on the offset from ReadCentralHeader, which must have run first.
		A_0.Position = m_localHeaderOffset;
		m_checkCrc = A_1;
		ReadLocalHeader(A_0);
		ReadCompressedData(A_0);
	}

	/// <summary>
	/// 读取压缩的数据
	/// </summary>
	private void ReadCompressedData(Stream A_0)
	{
		// A positive size is copied exactly, a negative size is found by scanning, and zero leaves
		// m_stream untouched.
		if ((m_compressedSize > 0))
		{
			MemoryStream memStream = new MemoryStream();
			// A size running past the end of the stream is rejected before any copy.
			if ((m_compressedSize > A_0.Length - A_0.Position))
			{
				throw new ZipException(spr3780.qjb(18));
			}
			int remaining = (int)m_compressedSize;
			memStream.Capacity = remaining;
			byte[] btaBuff = new byte[ChunkSize];

			while ((remaining > 0))
			{
				int count = Math.Min(remaining, ChunkSize);
				// A short read means truncated data and throws.
				if ((A_0.Read(btaBuff, 0, count) != count))
				{
					throw new ZipException(spr3780.qjb(18));
				}
				memStream.Write(btaBuff, 0, count);
				remaining -= count;
			}

			// The copy is owned by the entry and is still encoded; m_isCompressed stays true.
			m_stream = memStream;
			m_ownsStream = true;
		}
		else if ((m_compressedSize < 0))
		{
			// 大小未知：读到次目录头文件为止
			MemoryStream memStream = new MemoryStream();
			int b = 0;
			bool searching = true;

			while ((searching))
			{
				b = A_0.ReadByte();
				if ((b < 0))
				{
					throw new ZipException(spr3780.qjb(18));
				}

				// 80 is the first stored byte of the central signature 0x02014B50 in little-endian
				// order.
				if ((b == 80))
				{
					// Stepping back one byte re-reads four bytes from the candidate. Moving back
					// three afterwards leaves the position just past that byte, so a non-matching
					// byte is kept and scanning resumes.
					A_0.Position -= 1;
					int signature = ZipArchive.ReadInt32(A_0);
					if ((signature == CentralHeaderSignature))
					{
						searching = false;
					}
					A_0.Position -= 3;
				}

				if ((searching))
				{
					memStream.WriteByte((byte)b);
				}
			}

			m_stream = memStream;
			// The compressed size becomes the count of bytes collected before the central
			// signature.
			m_compressedSize = m_stream.Length;
			m_ownsStream = true;
		}
	}

	/// <summary>
	/// 读取本地头文件并跳过文件名与扩展数据字段
	/// </summary>
	private void ReadLocalHeader(Stream A_0)
	{
		if ((A_0 == null))
		{
			throw new ArgumentNullException(spr3780.qjb(12));
		}

		if ((ZipArchive.ReadInt32(A_0) != LocalHeaderSignature))
		{
			throw new ZipException(spr3780.qjb(12));
		}

		// The 22 bytes skipped are version, flags, method, time, date, CRC and both sizes
		// (2+2+2+2+2+4+4+4), so the CRC and sizes come from the central record.
		A_0.Position += 22;
		int nameLen = ZipArchive.ReadInt16(A_0);
		int excLen = ZipArchive.ReadInt16(A_0);
		A_0.Position += nameLen + excLen;
	}

	/// <summary>
	/// 解压缩流中的数据
	/// </summary>
	private void Decompress()
	{
		if ((m_isCompressed == false))
		{
			return;
		}

		switch (m_compressionMethod)
		{
			case CompressionMethod.Deflated:
				// The stream is rewound because ReadCompressedData left it at its end.
				m_stream.Position = 0;
				// Lazy wrapping needs a known positive size and the defer flag; otherwise
				// everything is decoded into memory.
				if ((m_uncompressedSize > 0) && (m_deferDecompression == true))
				{
					WrapInDeflateStream();
				}
				else
				{
					DecompressToMemory();
				}
				m_isCompressed = false;
				break;
			case CompressionMethod.Stored:
				// Stored bytes are already raw, so only the flag changes.
				m_isCompressed = false;
				break;
			default:
				throw new NotSupportedException(spr3780.qjb(6) + m_compressionMethod.ToString() + spr3780.qjb(6));
		}
	}

	/// <summary>
	/// 使用内部解压器解压缩到内存
	/// </summary>
	private void DecompressWithInflater()
	{
		// The source is left open so it can be closed below based on ownership.
		System.IO.Compression.DeflateStream reader = new System.IO.Compression.DeflateStream(m_stream, System.IO.Compression.CompressionMode.Decompress, true);
		MemoryStream memStream = new MemoryStream();

		Byte[] b = new Byte[ChunkSize];
		int intRead;
		while (((intRead = reader.Read(b, 0, ChunkSize)) > 0))
		{
			memStream.Write(b, 0, intRead);
		}

		if ((m_ownsStream == true))
		{
			m_stream.Close();
		}

		// The size comes from the bytes actually decoded, not from the header.
		m_uncompressedSize = memStream.Length;
		m_ownsStream = true;
		m_stream = memStream;
		memStream.SetLength(m_uncompressedSize);
		// Trimming capacity to the length makes GetBuffer return just the decoded bytes for
		// CheckCrc.
		memStream.Capacity = (int)m_uncompressedSize;

		if ((m_checkCrc == true))
		{
			CheckCrc(memStream.GetBuffer());
		}

		m_stream.Position = 0;
	}

	/// <summary>
	/// 读取时再解压缩
	/// </summary>
	private void WrapInDeflateStream()
	{
		// Bytes are decoded as they are read. Closing the wrapper closes the inner stream only
		// when the entry owns it, and no CRC check runs on this path.
		m_stream = new System.IO.Compression.DeflateStream(m_stream, System.IO.Compression.CompressionMode.Decompress, m_ownsStream);
	}

	/// <summary>
	/// 解压缩到内存
	/// </summary>
	private void DecompressToMemory()
	{
		System.IO.Compression.DeflateStream tabStream = new System.IO.Compression.DeflateStream(m_stream, System.IO.Compression.CompressionMode.Decompress, true);
		MemoryStream memStream = new MemoryStream();

		Byte[] b = new Byte[ChunkSize];
		bool hasOutput = false;
		int intRead;
		while (((intRead = tabStream.Read(b, 0, ChunkSize)) > 0))
		{
			hasOutput = true;
			memStream.Write(b, 0, intRead);
		}

		tabStream.Dispose();

		// When the first pass yields nothing, the source is rewound and decoded again through
		// DecompressWithInflater.
		if ((hasOutput == false))
		{
			// 没有解压出数据时改用内部解压器
			m_stream.Position = 0;
			DecompressWithInflater();
			return;
		}

		if ((m_ownsStream == true))
		{
			m_stream.Close();
		}

		// The header size is kept when it lies between 0 and the decoded length. For example, a
		// header size of 100 with 120 decoded bytes keeps 100, which SetLength then trims to,
		// while -1 or 150 becomes 120.
		if ((m_uncompressedSize < 0) || (m_uncompressedSize > memStream.Length))
		{
			m_uncompressedSize = memStream.Length;
		}

		m_ownsStream = true;
		m_stream = memStream;
		memStream.SetLength(m_uncompressedSize);
		memStream.Capacity = (int)m_uncompressedSize;

		if ((m_checkCrc == true))
		{
			CheckCrc(memStream.GetBuffer());
		}

		m_stream.Position = 0;
	}

	/// <summary>
	/// 返回DOS格式的日期时间
	/// </summary>
	private int GetDosTime(DateTime value)
	{
		// DateTime.Now is already local, so this leaves the value unchanged.
		value = value.ToLocalTime();
		ushort num = (ushort)((((int)value.Day & 31) | (((int)value.Month << 5) & 480)) | ((((int)value.Year - 1980) << 9) & 65024));
		// Seconds are halved into bits 0-4, minutes go into 5-10 and hours into 11-15. For
		// example, 14:30:08 gives (14<<11)|(30<<5)|4 = 28672+960+4 = 29636.
		ushort num2 = (ushort)((((int)value.Second / 2 & 31) | (((int)value.Minute << 5) & 2016)) | (((int)value.Hour << 11) & 63488));
		return (int)((((uint)num) << 16) | num2);
	}

	/// <summary>
	/// 将本地头文件写入
	/// </summary>
	private void WriteLocalHeader(Stream A_0)
	{
		// The offset is stored for WriteCentralHeader and truncated to int.
		m_localHeaderOffset = (int)A_0.Position;
		A_0.Write(BitConverter.GetBytes(LocalHeaderSignature), 0, 4);
		A_0.Write(BitConverter.GetBytes((short)20), 0, 2);
		A_0.Write(BitConverter.GetBytes((short)m_flags), 0, 2);
		A_0.Write(BitConverter.GetBytes((short)((int)m_compressionMethod)), 0, 2);

		int dosTime = this.GetDosTime(DateTime.Now);
		byte[] time = new byte[4];
		time[0] = (byte)(dosTime & 0xFF);
		time[1] = (byte)((dosTime & 65280) >> 8);
		time[2] = (byte)((dosTime & 16711680) >> 16);
		time[3] = (byte)((dosTime & 4278190080L) >> 24);
		A_0.Write(time, 0, 4);

		// 记下CRC的位置，以便之后更新
		m_crcPosition = A_0.Position;

		// These twelve bytes may be stale here; UpdateLocalHeader rewrites them after WriteData.
		A_0.Write(BitConverter.GetBytes(m_crc), 0, 4);
		A_0.Write(BitConverter.GetBytes((int)m_compressedSize), 0, 4);
		A_0.Write(BitConverter.GetBytes((int)m_uncompressedSize), 0, 4);

		Encoding entryEncoding = Encoding.Default;
		int nameEncodingCount = 0;
		if ((((short)m_flags & 2048) != 0))
		{
			//使用 UTF-8 
			entryEncoding = Encoding.UTF8;
		}
		nameEncodingCount = entryEncoding.GetByteCount(m_name);
		A_0.Write(BitConverter.GetBytes((short)nameEncodingCount), 0, 2);   //文件名长度

		A_0.WriteByte(0);	//扩展数据字段
		A_0.WriteByte(0);

		byte[] arrFileName = entryEncoding.GetBytes(m_name);
		A_0.Write(arrFileName, 0, arrFileName.Length);
	}

	/// <summary>
	/// 将文件的数据写入
	/// </summary>
	private void WriteData(Stream A_0)
	{
		// A missing or empty stream writes nothing and leaves m_compressedSize unchanged.
		long remaining = ((m_stream != null) ? m_stream.Length : 0);
		if ((remaining <= 0))
		{
			return;
		}

		long originalPosition = A_0.Position;
		byte[] btaBuf = new byte[ChunkSize];

		if ((m_isCompressed == true) || (m_compressionMethod == CompressionMethod.Stored))
		{
			// 直接复制数据
			bool computeCrc = (m_compressionMethod == CompressionMethod.Stored) && (m_crc == 0);
			m_stream.Position = 0;

			while ((remaining > 0))
			{
				int actualReadNum = m_stream.Read(btaBuf, 0, ChunkSize);
				A_0.Write(btaBuf, 0, actualReadNum);
				remaining -= actualReadNum;
				if ((computeCrc == true))
				{
					// Each chunk extends the running CRC seeded with the previous value.
					m_crc = Crc32.ZipChecksum(btaBuf, 0, actualReadNum, m_crc);
				}
			}
		}
		else if ((m_compressionMethod == CompressionMethod.Deflated))
		{
			// 压缩数据
			m_uncompressedSize = remaining;
			m_stream.Position = 0;
			m_crc = 0;

			// The archive supplies the stream that receives the raw bytes and writes into A_0. It
			// is closed before the size is measured below.
			Stream tabStream = m_archive.StreamFilter(A_0);

			while ((remaining > 0))
			{
				int intRead = m_stream.Read(btaBuf, 0, ChunkSize);
				tabStream.Write(btaBuf, 0, intRead);
				remaining -= intRead;
				m_crc = Crc32.ZipChecksum(btaBuf, 0, intRead, m_crc);
			}

			tabStream.Close();
		}

		// The compressed size is the number of bytes this method added to A_0.
		m_compressedSize = A_0.Position - originalPosition;
	}

	/// <summary>
	/// 以Crc，压缩与未压缩大小更新本地头文件
	/// </summary>
	private void UpdateLocalHeader(Stream A_0)
	{
		if ((A_0 == null))
		{
			throw new ArgumentNullException(spr3780.qjb(1));
		}

		long position = A_0.Position;
		// A_0 must be seekable: this jumps back to the CRC field, overwrites 12 bytes, then
		// returns to the end of the data so the next entry follows it.
		A_0.Position = m_crcPosition;

		A_0.Write(BitConverter.GetBytes(m_crc), 0, 4);
		A_0.Write(BitConverter.GetBytes((int)m_compressedSize), 0, 4);
		A_0.Write(BitConverter.GetBytes((int)m_uncompressedSize), 0, 4);

		A_0.Position = position;
	}

	/// <summary>
	/// 校验解压缩数据的CRC
	/// </summary>
	private void CheckCrc(byte[] A_0)
	{
		// Only the first m_uncompressedSize bytes are checked, matching the length set by the
		// decoders.
		uint crc = Crc32.ZipChecksum(A_0, 0, (int)m_uncompressedSize, 0u);
		if ((crc != m_crc))
		{
			throw new ZipException(spr3780.qjb(8));
		}
	}

	/// <summary>
	/// 复制文件条目及其数据
	/// </summary>
	internal ZipEntry Clone()
	{
		// All fields are copied, but the stream is replaced by a memory copy so the two entries do
		// not share a position.
		ZipEntry entry = (ZipEntry)MemberwiseClone();
		entry.m_stream = CopyToMemoryStream(m_stream);
		return entry;
	}

	/// <summary>
	/// 将流完整复制到内存
	/// </summary>
	public static Stream CopyToMemoryStream(Stream A_0)
	{
		if ((A_0 == null))
		{
			return null;
		}

		long position = A_0.Position;
		// The whole source is copied from its start, then both streams are set to the source's old
		// position. A null source yields null.
		MemoryStream memStream = new MemoryStream((int)A_0.Length);
		A_0.Position = 0;

		byte[] btaMemBuff = new byte[32768];
		int i = 0;
		while ((i = A_0.Read(btaMemBuff, 0, 32768)) != 0)
		{
			memStream.Write(btaMemBuff, 0, i);
		}

		A_0.Position = position;
		memStream.Position = position;

		return memStream;
	}

	/// <summary>
	/// 释放流并清除文件名
	/// </summary>
	public void Dispose()
	{
		// m_name is cleared by CloseStream, so repeated calls do nothing.
		if ((m_name != null))
		{
			CloseStream();

			m_name = null;

			GC.SuppressFinalize(this);
		}
	}

	~ZipEntry()
	{
		Dispose();
	}
}
