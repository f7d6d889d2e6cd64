/*
 * Represents one entry of a ZIP archive: a file name, a data stream and the header fields that
 * describe it. When writing, WriteEntry emits the local header with the CRC and sizes known so
 * far, then the data, then seeks back to patch those three fields; WriteCentralHeader later writes
 * the central record pointing at the recorded header offset. When reading, ReadCentralHeader fills
 * the fields, then OpenForRead jumps to the local header, skips it and buffers the compressed
 * bytes. While hasData is set, the stream holds compressed bytes, and Decompress replaces them
 * with raw data the first time DataStream or Level needs it.
 */
using System;
using System.IO;
using Spire.Compression;
using Spire.Compression.Zip;

internal class ZipEntry : IDisposable {
	#region Fields
	const int MaxAnsiChar = 255;
	CompressionMethod method = CompressionMethod.Deflated;
	CompressionLevel level = CompressionLevel.Normal;
	uint crc;
	Stream stream;
	long compressedSize;
	long uncompressedSize;
	bool ownsStream;
	bool hasData;
	/// <summary>
	/// Offset in the output of the local header's CRC field, recorded by WriteLocalHeader so
	/// UpdateLocalHeader can patch the CRC and both sizes once WriteData knows them.
	/// </summary>
	long crcPosition;
	/// <summary>
	/// Output position of the local header; it is written into the central record and is where
	/// OpenForRead seeks back to.
	/// </summary>
	int headerOffset;
	GeneralPurposeBitFlags flags;
	int attributes;
	bool checkCrc;
	bool usesDataDescriptor;
	string fileName;
	CompoundStorage storage;
	#endregion

	#region Public Properties
	public string FileName {
		get => fileName;
		// Rejects null and empty names with ArgumentOutOfRangeException, because the header
		// writers encode this name.
		set {
			if (value == null)
				throw new ArgumentOutOfRangeException("value");

			if (value.Length == 0)
				throw new ArgumentOutOfRangeException("value");

			fileName = value;
			return;
		}
	}

	public CompressionMethod Method {
		get => method;
		set => method = value;
	}

	public CompressionLevel Level {
		get => level;
		// With hasData set, WriteData would copy the stored compressed bytes verbatim, so the data
		// is first inflated; a new level then takes effect when the entry is compressed again.
		set {
			if (level == value)
				return;

			if (hasData)
				Decompress();
			level = value;
			return;
		}
	}

	public uint Crc => crc;

	public Stream DataStream {
		get {
			if (hasData)
				Decompress();
			return stream;
		}
	}

	public long CompressedSize => compressedSize;
	public long UncompressedSize => uncompressedSize;
	public bool OwnsStream => ownsStream;
	public bool HasData => hasData;
	public FileAttributes Attributes {
		get => (FileAttributes)attributes;
		set => attributes = (int)value;
	}

	public bool UsesDataDescriptor {
		get => usesDataDescriptor;
		set => usesDataDescriptor = value;
	}
	#endregion

	#region ZipEntry Factory
	internal ZipEntry(CompoundStorage storage) => this.storage = storage;

	/// <summary>
	/// Flag bit 2048 is set only when some character is above 255; both header writers and
	/// ReadCentralHeader then use UTF-8 for the name instead of Encoding.Default.
	/// </summary>
	public ZipEntry(CompoundStorage storage, string fileName, Stream stream, bool ownsStream, FileAttributes attributes) : this(storage) {
		this.fileName = fileName;
		this.ownsStream = ownsStream;
		this.stream = stream;
		this.attributes = (int)attributes;

		if (this.RequiresUnicode(this.fileName))
			flags = (GeneralPurposeBitFlags)(short)((short)flags | 2048);
	}
	#endregion

	/// <summary>
	/// Takes already compressed bytes; because hasData becomes true, WriteData copies them
	/// unchanged and keeps the CRC and byte count reported by the source.
	/// </summary>
	public void SetSource(CompressedStream source) {
		if (source == null)
			throw new ArgumentNullException("source");

		if (ownsStream && stream != null)
			stream.Close();

		stream = source.CloseAndGetBuffer();
		compressedSize = stream.Length;
		uncompressedSize = source.GetBytesWritten();
		hasData = true;
		crc = source.GetChecksum();
		ownsStream = false;
	}

	/// <summary>
	/// Any previously owned stream is closed first; Reset clears the CRC so a stored entry gets a
	/// fresh CRC in WriteData.
	/// </summary>
	public void SetStream(Stream newStream, bool owns) {
		if (ownsStream && stream != null)
			stream.Close();

		ownsStream = owns;
		stream = newStream;
		Reset();

		uncompressedSize = newStream != null ? newStream.Length : 0;
	}

	public void Reset() {
		compressedSize = 0;
		uncompressedSize = 0;
		hasData = false;
		crc = 0;
		return;
	}

	internal void WriteEntry(Stream output) {
		// An absent or empty stream is always written as stored, so nothing passes through the
		// compressor.
		if (stream == null || stream.Length == 0) {
			level = CompressionLevel.NoCompression;
			method = CompressionMethod.Stored;
		}

		WriteLocalHeader(output);
		WriteData(output);
		UpdateLocalHeader(output);
	}

	internal void Release() {
		if (stream != null) {
			// The stream and name are cleared only if a stream was present; Dispose relies on the
			// name to run Release once.
			stream.Flush();

			if (ownsStream)
				stream.Close();

			stream = null;
			fileName = null;
		}
		return;
	}

	internal void WriteCentralHeader(Stream output) {
		System.Text.Encoding encoding;
		byte[] nameLengthBytes;
		byte[] nameBytes;

		// The eight zero bytes after the name length cover the extra and comment lengths, which
		// ReadCentralHeader reads back as zero, and four bytes it skips.
		output.Write(BitConverter.GetBytes(33639248), 0, 4);
		output.Write(BitConverter.GetBytes((short)45), 0, 2);
		output.Write(BitConverter.GetBytes((short)20), 0, 2);
		output.Write(BitConverter.GetBytes((short)flags), 0, 2);
		output.Write(BitConverter.GetBytes((short)((int)method)), 0, 2);

		int dosTime = this.ToDosDateTime(DateTime.Now);
		byte[] timeBytes = new byte[4];
		timeBytes[0] = (byte)(dosTime & 0xff);
		timeBytes[1] = (byte)((dosTime & 0xff00) >> 8);
		timeBytes[2] = (byte)((dosTime & 0xff0000) >> 16);
		timeBytes[3] = (byte)((dosTime & 0xff000000) >> 24);
		output.Write(timeBytes, 0, 4);
		output.Write(BitConverter.GetBytes(crc), 0, 4);
		output.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
		output.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);

		if (((short)(flags) & 2048) != 0) {
			encoding = System.Text.Encoding.UTF8;
		} else {
			encoding = System.Text.Encoding.Default;
		}

		nameLengthBytes = encoding.GetBytes(fileName);
		output.Write(BitConverter.GetBytes((short)nameLengthBytes.Length), 0, 2);
		output.WriteByte((byte)0);
		output.WriteByte((byte)0);
		output.WriteByte((byte)0);
		output.WriteByte((byte)0);
		output.WriteByte((byte)0);
		output.WriteByte((byte)0);
		output.WriteByte((byte)0);
		output.WriteByte((byte)0);
		output.Write(BitConverter.GetBytes(attributes), 0, 4);
		output.Write(BitConverter.GetBytes(headerOffset), 0, 4);

		nameBytes = encoding.GetBytes(fileName);
		output.Write(nameBytes, 0, nameBytes.Length);
	}

	/// <summary>
	/// Packs the date as day, month shifted by 5 and years since 1980 shifted by 9, and the time as
	/// seconds halved, minutes shifted by 5 and hours shifted by 11. For 10:30:20 the time part is
	/// 10 + 960 + 20480 = 21450; odd seconds round down.
	/// </summary>
	private int ToDosDateTime(DateTime time) {
		time = time.ToLocalTime();
		ushort date = (ushort)(time.Day & 31 | (time.Month << 5 & 480) | (time.Year - 1980 << 9 & 65024));
		ushort clock = (ushort)((time.Second / 2 & 31) | (time.Minute << 5 & 2016) | (time.Hour << 11 & 63488));
		int result = date << 16 | clock;
		return result;
	}

	/// <summary>
	/// The input must be positioned just past the record's 4-byte signature: the first skip passes
	/// the two version fields that WriteCentralHeader puts before the flags.
	/// </summary>
	internal void ReadCentralHeader(Stream input) {
		System.Text.Encoding encoding;
		byte[] nameBytes;

		input.Position += 4;
		flags = (GeneralPurposeBitFlags)CompoundStorage.ReadInt16(input);
		method = (CompressionMethod)CompoundStorage.ReadInt16(input);
		// The entry's stream is treated as compressed until Decompress runs.
		hasData = true;

		input.Position += 4;
		crc = (uint)CompoundStorage.ReadInt32(input);
		compressedSize = CompoundStorage.ReadInt32(input);
		uncompressedSize = CompoundStorage.ReadInt32(input);

		int nameLength = CompoundStorage.ReadInt16(input);
		int extraLength = CompoundStorage.ReadInt16(input);
		int commentLength = CompoundStorage.ReadInt16(input);

		input.Position += 4;
		attributes = CompoundStorage.ReadInt32(input);
		headerOffset = CompoundStorage.ReadInt32(input);

		nameBytes = new byte[nameLength];
		input.Read(nameBytes, 0, nameLength);

		if (((short)(flags) & 2048) != 0) {
			encoding = System.Text.Encoding.UTF8;
		} else {
			encoding = System.Text.Encoding.Default;
		}

		fileName = encoding.GetString(nameBytes, 0, nameBytes.Length);
		// Leaves the input at the start of the next central record.
		input.Position += (extraLength + commentLength);
	}

	internal void OpenForRead(Stream source, bool verifyCrc) {
		if (source == null)
			throw new ArgumentNullException("source");

		// Relies on headerOffset from ReadCentralHeader.
		source.Position = headerOffset;
		checkCrc = verifyCrc;
		SkipLocalHeader(source);
		ReadCompressedData(source);
	}

	/// <summary>
	/// Copies exactly compressedSize bytes in 4096-byte chunks into a new owned MemoryStream; a
	/// short read, or fewer bytes left than promised, raises ZipException.
	/// </summary>
	private void ReadCompressedData(Stream source) {
		if (compressedSize <= 0)
			return;

		if (compressedSize > source.Length - source.Position)
			throw new ZipException("Unable to read compressed data.");

		MemoryStream data = new MemoryStream();
		int remaining = (int)compressedSize;
		data.Capacity = remaining;
		byte[] buffer = new byte[4096];

		while (remaining > 0) {
			int count = Math.Min(remaining, 4096);
			if (source.Read(buffer, 0, count) != count)
				throw new ZipException("Unable to read compressed data.");

			data.Write(buffer, 0, count);
			remaining -= count;
		}

		stream = data;
		ownsStream = true;
	}

	/// <summary>
	/// Checks the signature that WriteLocalHeader writes, then skips the 22 bytes of version,
	/// flags, method, time, CRC and both sizes. The name and extra lengths follow; the extra field
	/// is skipped by its length.
	/// </summary>
	private void SkipLocalHeader(Stream source) {
		if (source == null)
			throw new ArgumentNullException("source");

		if (CompoundStorage.ReadInt32(source) != 67324752)
			throw new ZipException("Wrong local header signature.");

		source.Position += 22;
		int nameLength = CompoundStorage.ReadInt16(source);
		int extraLength = CompoundStorage.ReadInt16(source);
		source.Position += (nameLength + extraLength);
	}

	/// <summary>
	/// Runs once per load: hasData is cleared on every path that does not throw. Stored data is
	/// already raw. Deflated data with a zero size is left as it is.
	/// </summary>
	private void Decompress() {
		if (!hasData)
			return;

		if (method == CompressionMethod.Deflated) {
			if (uncompressedSize > 0) {
				stream.Position = 0;
				// With a data descriptor the size in the header is not relied on, so the data is
				// inflated lazily through a wrapping stream, without a size or CRC check.
				if (usesDataDescriptor)
					WrapInDeflateStream();
				else
					InflateToMemory();
			}
		} else if (method != CompressionMethod.Stored) {
			throw new NotSupportedException("Compression method " + ((object)method).ToString() + " is not supported.");
		}

		hasData = false;
	}

	/// <summary>
	/// Fallback inflater used when DeflateStream yields nothing; it reads the same data and applies
	/// the same length and CRC rules as InflateToMemory.
	/// </summary>
	private void InflateWithInflateStream() {
		InflateStream inflater = new InflateStream(stream, true);
		MemoryStream output = new MemoryStream();
		byte[] buffer = new byte[4096];
		long remaining = uncompressedSize;
		int read;

		while (remaining > 0 && (read = inflater.Read(buffer, 0, (int)Math.Min(remaining, 4096))) > 0) {
			output.Write(buffer, 0, read);
			remaining -= read;
		}

		if (output.Length < uncompressedSize)
			throw new ZipException("Unable to read compressed data.");

		if (ownsStream)
			stream.Close();

		ownsStream = true;
		stream = output;
		// Trims the stream to the expected size so Length and the buffer given to VerifyCrc match
		// the entry.
		output.SetLength(uncompressedSize);
		output.Capacity = (int)uncompressedSize;

		if (checkCrc)
			this.VerifyCrc(output.GetBuffer());

		stream.Position = 0;
	}

	private void WrapInDeflateStream() {
		stream = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Decompress, ownsStream);
	}

	/// <summary>
	/// Reads at most uncompressedSize bytes; fewer than that raises ZipException. The deflater
	/// leaves the source open so it can be rewound for the fallback and closed below only if owned.
	/// </summary>
	private void InflateToMemory() {
		System.IO.Compression.DeflateStream deflater = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Decompress, true);
		MemoryStream output = new MemoryStream();
		byte[] buffer = new byte[4096];
		bool anyRead = false;
		long remaining = uncompressedSize;
		int read;

		while (remaining > 0 && (read = deflater.Read(buffer, 0, (int)Math.Min(remaining, 4096))) > 0) {
			anyRead = true;
			output.Write(buffer, 0, read);
			remaining -= read;
		}

		deflater.Dispose();

		// A first read that yields nothing means the data was not understood, so it is retried
		// with InflateStream from the start.
		if (!anyRead) {
			stream.Position = 0;
			InflateWithInflateStream();
			return;
		}

		if (output.Length < uncompressedSize)
			throw new ZipException("Unable to read compressed data.");

		if (ownsStream)
			stream.Close();

		ownsStream = true;
		stream = output;
		output.SetLength(uncompressedSize);
		output.Capacity = (int)uncompressedSize;

		if (checkCrc)
			this.VerifyCrc(output.GetBuffer());

		stream.Position = 0;
	}

	private void WriteLocalHeader(Stream output) {
		System.Text.Encoding encoding;
		byte[] nameBytes;

		// Cast to int: the offset field in both headers is 4 bytes wide.
		headerOffset = (int)output.Position;
		output.Write(BitConverter.GetBytes(67324752), 0, 4);
		output.Write(BitConverter.GetBytes((short)20), 0, 2);
		output.Write(BitConverter.GetBytes((short)flags), 0, 2);
		output.Write(BitConverter.GetBytes((short)((int)method)), 0, 2);

		int dosTime = this.ToDosDateTime(DateTime.Now);
		byte[] timeBytes = new byte[4];
		timeBytes[0] = (byte)(dosTime & 0xff);
		timeBytes[1] = (byte)((dosTime & 0xff00) >> 8);
		timeBytes[2] = (byte)((dosTime & 0xff0000) >> 16);
		timeBytes[3] = (byte)((dosTime & 0xff000000) >> 24);
		output.Write(timeBytes, 0, 4);
		// CRC and sizes may still be zero here; UpdateLocalHeader overwrites these 12 bytes later.
		crcPosition = output.Position;
		output.Write(BitConverter.GetBytes(crc), 0, 4);
		output.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
		output.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);

		if (((short)(flags) & 2048) != 0) {
			encoding = System.Text.Encoding.UTF8;
		} else {
			encoding = System.Text.Encoding.Default;
		}

		nameBytes = encoding.GetBytes(fileName);
		int nameLength = nameBytes.Length;
		output.Write(BitConverter.GetBytes((short)nameLength), 0, 2);
		output.WriteByte((byte)0);
		output.WriteByte((byte)0);
		output.Write(nameBytes, 0, nameBytes.Length);
	}

	/// <summary>
	/// Sets compressedSize to the number of bytes this call adds to the output.
	/// </summary>
	private void WriteData(Stream output) {
		long remaining = stream != null ? stream.Length : 0;
		if (remaining <= 0)
			return;

		long start = output.Position;

		if (hasData || method == CompressionMethod.Stored) {
			stream.Position = 0;
			byte[] buffer = new byte[4096];
			// For already compressed data the CRC is kept as given; for stored data it is computed
			// only when no CRC is set yet.
			bool computeCrc = crc == 0;

			while (remaining > 0) {
				int read = stream.Read(buffer, 0, 4096);
				output.Write(buffer, 0, read);
				remaining -= read;

				if (method == CompressionMethod.Stored && computeCrc)
					crc = Crc32.ComputeCrc(buffer, 0, read, crc);
			}
		} else if (method == CompressionMethod.Deflated) {
			// The CRC is taken over the raw bytes before compression, chaining each chunk through
			// the running value.
			uncompressedSize = remaining;
			stream.Position = 0;
			crc = 0;
			byte[] buffer = new byte[4096];
			Stream compressor = storage.CreateCompressor(output);

			while (remaining > 0) {
				int read = stream.Read(buffer, 0, 4096);
				compressor.Write(buffer, 0, read);
				remaining -= read;
				crc = Crc32.ComputeCrc(buffer, 0, read, crc);
			}

			compressor.Close();
		}

		compressedSize = output.Position - start;
	}

	/// <summary>
	/// Needs a seekable output; it restores the position so the next entry follows this one's data.
	/// </summary>
	private void UpdateLocalHeader(Stream output) {
		if (output == null)
			throw new ArgumentNullException("source");

		long position = output.Position;

		output.Position = crcPosition;
		output.Write(BitConverter.GetBytes(crc), 0, 4);
		output.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
		output.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);

		output.Position = position;
	}

	private void VerifyCrc(byte[] data) {
		// Only the first uncompressedSize bytes count, since a MemoryStream buffer can be longer
		// than its content.
		uint actual = Crc32.ComputeCrc(data, 0, (int)uncompressedSize, 0);

		if (actual != crc)
			throw new ZipException("Wrong CRC.");
	}

	/// <summary>
	/// Every field is shared with the original except the stream, which is copied so the two
	/// entries can be closed independently.
	/// </summary>
	internal ZipEntry Clone() {
		ZipEntry clone = (ZipEntry)MemberwiseClone();
		clone.stream = CopyToMemory(stream);
		return clone;
	}

	/// <summary>
	/// Copies from the start but restores the source position and gives the copy that same
	/// position; null stays null.
	/// </summary>
	public static Stream CopyToMemory(Stream source) {
		if (source == null)
			return null;

		long position = source.Position;
		MemoryStream copy = new MemoryStream((int)source.Length);

		source.Position = 0;
		byte[] buffer = new byte[32768];
		int read;

		while ((read = source.Read(buffer, 0, 32768)) != 0)
			copy.Write(buffer, 0, read);

		source.Position = position;
		copy.Position = position;
		return copy;
	}

	public void Dispose() {
		// A null name means the entry was already disposed, so repeated calls and the finalizer do
		// nothing.
		if (fileName != null) {
			Release();
			fileName = null;
			GC.SuppressFinalize(this);
		}
	}

	~ZipEntry() {
		Dispose();
	}

	private bool RequiresUnicode(string name) {
		if (name == null || name == string.Empty)
			throw new ArgumentException("name");

		char[] chars = name.ToCharArray();
		for (int i = 0; i < chars.Length; i++) {
			if (chars[i] > MaxAnsiChar)
				return true;
		}

		return false;
	}
}
