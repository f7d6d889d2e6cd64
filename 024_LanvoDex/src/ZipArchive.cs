/*
 * Builds, writes and reads ZIP archives as an ordered list of EmbeddedCMap entries plus a
 * name-keyed dictionary over the same objects; adds and removes update both. Writing walks the
 * list three times over one stream: each entry's local data, then each entry's central-directory
 * record, then an end-of-central-directory record that points back at that directory. Reading
 * finds the end record by scanning backward from the stream's end and follows it to the central
 * directory, taking the ZIP64 locator route when a 16- or 32-bit field is saturated. It fills the
 * list from the directory records, and only afterwards reads local entries and keys the dictionary
 * by name.
 */
using Spire.Compression;
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
internal class ZipArchive : IDisposable
{
	public delegate Stream StreamTransform(Stream stream);

	/// <summary>
	/// Four-byte scratch buffer for ReadInt32 and ReadInt16, allocated once in the static
	/// constructor and shared by every instance.
	/// </summary>
	static byte[] buffer;
	ITextTransform pathTransform;
	bool useCustomStreams;
	/// <summary>
	/// Set to CreateCompressionStream by the constructor; assign another StreamTransform to wrap
	/// output streams differently.
	/// </summary>
	public StreamTransform CompressionStreamFactory;
	/// <summary>
	/// List order is the order entries are written and indexed; entriesByName must hold exactly the
	/// same objects, keyed by each entry's xik() value.
	/// </summary>
	private List<EmbeddedCMap> entries = new List<EmbeddedCMap>();
	private Dictionary<string, EmbeddedCMap> entriesByName = new Dictionary<string, EmbeddedCMap>();
	private bool compressEntries = true;
	/// <summary>
	/// Handed to an entry only when AddEntry creates it, so changing this later leaves entries
	/// already added untouched.
	/// </summary>
	private CompressionLevel deflateLevel = CompressionLevel.Best;

	internal Dictionary<string, EmbeddedCMap> EntriesByName
	{
		get
		{
			return this.entriesByName;
		}
	}

	public EmbeddedCMap this[int index]
	{
		get
		{
			// Out-of-range indexes throw here, whereas the name indexer below returns null for a
			// missing name.
			if (index >= 0 && index < this.entries.Count)
			{
				return this.entries[index];
			}
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", 13));
		}
	}

	public EmbeddedCMap this[string name]
	{
		get
		{
			EmbeddedCMap result;
			// TryGetValue leaves result null when the name is absent, so callers test for null
			// instead of catching.
			this.entriesByName.TryGetValue(name, out result);
			return result;
		}
	}

	public int EntryCount
	{
		get
		{
			if (this.entries == null)
			{
				return 0;
			}
			return this.entries.Count;
		}
	}

	public List<EmbeddedCMap> Entries
	{
		get
		{
			return this.entries;
		}
	}

	public ITextTransform PathTransform
	{
		get
		{
			return this.pathTransform;
		}
		set
		{
			this.pathTransform = value;
		}
	}

	public CompressionLevel DeflateLevel
	{
		get
		{
			return this.deflateLevel;
		}
		set
		{
			this.deflateLevel = value;
		}
	}

	public bool CompressEntries
	{
		get
		{
			return this.compressEntries;
		}
		set
		{
			this.compressEntries = value;
		}
	}

	public bool UseCustomStreams
	{
		get
		{
			return this.useCustomStreams;
		}
		set
		{
			this.useCustomStreams = value;
		}
	}

	[CLSCompliant(false)]
	public static long FindEndOfCentralDirectory(Stream stream, uint signature, int maxScan)
	{
		int key = 12;
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
		}
		if (!stream.CanSeek || !stream.CanRead)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳⪦⪵⪫⪲⪳⪨⩾⪣⪱⪲⭞⫯⭾≽≱∭≰⫱⪨⪽⩸⩫⩹⪩", key));
		}
		long length = stream.Length;
		if (length < 4L)
		{
			return -1L;
		}
		byte[] array = new byte[4];
		// Lower bound of the backward scan: for a 100-byte stream and maxScan 65557 this is max(0,
		// -65457) = 0, so the whole stream may be searched.
		long minPosition = Math.Max(0L, length - (long)maxScan);
		long position = length - 1L - 4L;
		stream.Position = position;
		stream.Read(array, 0, 4);
		// Bytes are read as a little-endian uint, the byte order ZIP signatures are stored in.
		uint value = BitConverter.ToUInt32(array, 0);
		if (value == signature)
		{
			return position;
		}
		while (position > minPosition)
		{
			// Moving back one byte shifts the window left, dropping the top byte, and adds the
			// newly read byte as the low byte, so each step costs one ReadByte instead of a
			// four-byte read.
			value <<= 8;
			position -= 1L;
			stream.Position = position;
			value += (uint)stream.ReadByte();
			if (value == signature)
			{
				return position;
			}
		}
		return -1L;
	}

	public static int ReadInt32(Stream stream)
	{
		// A short read throws ZipException rather than returning a value built from stale buffer
		// bytes.
		if (stream.Read(buffer, 0, 4) != 4)
		{
			throw new ZipException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", 16));
		}
		return BitConverter.ToInt32(buffer, 0);
	}

	public static short ReadInt16(Stream stream)
	{
		if (stream.Read(buffer, 0, 2) != 2)
		{
			throw new ZipException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", 1));
		}
		return BitConverter.ToInt16(buffer, 0);
	}

	public ZipArchive()
	{
		this.CompressionStreamFactory = new StreamTransform(this.CreateCompressionStream);
	}

	private Stream CreateCompressionStream(Stream stream)
	{
		// With UseCustomStreams set, a CompressionLevelStream at CompressionLevel.Best is used;
		// otherwise a framework DeflateStream.
		if (this.useCustomStreams)
		{
			return new CompressionLevelStream(CompressionLevel.Best, stream);
		}
		// leaveOpen is true, so disposing the deflate stream leaves the caller's stream open.
		return new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true);
	}

	public EmbeddedCMap AddDirectory(string path)
	{
		if (path == null || path.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳⪦⪵⪫⪲⪳⪨⩾▶⪣≱⫸≿≻≴≴≨≱⪹⪯⪹⪺⪧⪭", 14));
		}
		// Attributes come from the real path on disk before PathTransform renames it, so the
		// directory must exist; the entry gets no stream.
		FileAttributes attributes = new DirectoryInfo(path).Attributes;
		if (this.pathTransform != null)
		{
			path = this.pathTransform.getBaseLocation(path);
		}
		return this.AddEntry(path, null, false, attributes);
	}

	public EmbeddedCMap AddFile(string path)
	{
		// The opened FileStream is passed with ownsStream true, so the entry holds the file handle
		// from here on.
		FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
		FileInfo fileInfo = new FileInfo(path);
		FileAttributes attributes = fileInfo.Attributes;
		if (this.pathTransform != null)
		{
			path = this.pathTransform.getBaseLocation(path);
		}
		return this.AddEntry(path, fileStream, true, attributes);
	}

	public EmbeddedCMap AddEntry(string name, Stream stream, bool ownsStream, FileAttributes attributes)
	{
		int key = 19;
		// Backslashes become forward slashes before the duplicate check, so "a\b" and "a/b" count
		// as the same name.
		name = name.Replace('\\', '/');
		// Rejects names with two or more colons; zero colons (both indexes -1) or one colon, as in
		// "C:/x", pass.
		if (name.IndexOf(':') != name.LastIndexOf(':'))
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳⪦⪵⪫⪲⪳⪪⪲≿≮≹≭≡≶≩", key), PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪖⪳⪺≩⩾⪤≼≵≸√≰≣", key));
		}
		if (this.entriesByName.ContainsKey(name))
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key) + name + PdfNamedAction.b("≵", key));
		}
		EmbeddedCMap entry = new EmbeddedCMap(this, name, stream, ownsStream, attributes);
		// Gives the new entry the archive's current DeflateLevel.
		entry.xin(this.deflateLevel);
		return this.RegisterEntry(entry);
	}

	public EmbeddedCMap RegisterEntry(EmbeddedCMap entry)
	{
		if (entry == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", 3));
		}
		this.entries.Add(entry);
		// Dictionary.Add throws ArgumentException on a duplicate key, so calling this directly
		// with an existing name fails after the list already holds the entry.
		this.entriesByName.Add(entry.xik(), entry);
		return entry;
	}

	public void RemoveEntry(string name)
	{
		int index = this.IndexOfEntry(name);
		// An unknown name is ignored rather than treated as an error.
		if (index < 0)
		{
			return;
		}
		this.RemoveEntryAt(index);
	}

	public void RemoveEntryAt(int index)
	{
		if (index < 0 || index >= this.entries.Count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳⪦⪵⪫⪲⪳⪨⩾▶⪣≱⫸≿≻≴≴≨≱⪹⪯⪺⪹≭⪥", 13));
		}
		EmbeddedCMap entry = this[index];
		this.entries.RemoveAt(index);
		this.entriesByName.Remove(entry.xik());
	}

	public void RemoveMatching(Regex regex)
	{
		int count = this.entries.Count;
		// After a removal, i and count are both lowered so the element that shifted into slot i is
		// tested next; with names a, b, c and a pattern matching a and b, both go and c stays.
		for (int i = 0; i < count; i++)
		{
			EmbeddedCMap entry = this.entries[i];
			string text = entry.xik();
			if (regex.IsMatch(text))
			{
				this.entries.RemoveAt(i);
				this.entriesByName.Remove(text);
				i--;
				count--;
			}
		}
	}

	public void SetEntryContent(string name, Stream stream, bool ownsStream)
	{
		EmbeddedCMap entry = this[name];
		if (entry == null)
		{
			int key = 16;
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key), PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
		}
		entry.xin(stream, ownsStream);
	}

	public void UpsertEntry(string name, Stream stream, bool ownsStream, FileAttributes attributes)
	{
		EmbeddedCMap entry = this[name];
		// An existing entry keeps its attributes and only its content is replaced; the attributes
		// argument applies only to a new entry.
		if (entry != null)
		{
			entry.xin(stream, ownsStream);
			return;
		}
		this.AddEntry(name, stream, ownsStream, attributes);
	}

	public void SetEntryBytes(string name, byte[] data)
	{
		EmbeddedCMap entry = this[name];
		if (entry == null)
		{
			int key = 13;
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key), PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
		}
		// The entry owns the wrapping MemoryStream, passed with ownsStream true.
		MemoryStream memoryStream = new MemoryStream(data);
		entry.xin(memoryStream, true);
	}

	public void SaveToFile(string path)
	{
		if (path == null || path.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳⪦⪵⪫⪲⪳⪫⪽≳≶≠≰≷⪬", 17));
		}
		this.SaveToPath(path, false);
	}

	public void SaveToPath(string path, bool createDirectory)
	{
		if (path == null || path.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳⪩⫶⪪⫸≰≵≷≰⩾⪪≪≥≠⩸⪻⪡⪲≩≲", 1));
		}
		if (createDirectory)
		{
			// The parent directory is taken from the full path, so relative paths create folders
			// relative to the current directory.
			string fullPath = Path.GetFullPath(path);
			string directory = Path.GetDirectoryName(fullPath);
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
		}
		FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
		try
		{
			this.WriteArchive(fileStream, false);
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Dispose();
			}
		}
	}

	public void WriteArchive(Stream stream, bool closeStream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		Stream target = null;
		// For a stream that cannot seek, the whole archive is built in a MemoryStream first and
		// copied over at the end, so the target only receives one sequential write.
		if (!stream.CanSeek)
		{
			target = stream;
			stream = new MemoryStream();
		}
		int count = this.entries.Count;
		for (int i = 0; i < count; i++)
		{
			EmbeddedCMap entry = this.entries[i];
			entry.xiv(stream);
		}
		// The central directory has to follow every entry's local data, because it is written at
		// the stream position reached after them.
		this.WriteCentralDirectory(stream);
		if (target != null)
		{
			// The buffer is rewound before WriteTo, then closed and swapped out, so closeStream
			// below acts on the caller's stream.
			stream.Position = 0L;
			((MemoryStream)stream).WriteTo(target);
			stream.Close();
			stream = target;
		}
		if (closeStream)
		{
			stream.Close();
		}
	}

	public void LoadFromFile(string path)
	{
		if (path == null || path.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳⪫⪽≳≶≠≰≷⪬", 16));
		}
		FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
		try
		{
			// Loads through the ZIP64-aware path, not through ReadArchive.
			this.ReadEndOfCentralDirectory(fileStream);
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Dispose();
			}
		}
	}

	public void ReadArchive(Stream stream, bool closeStream)
	{
		int key = 4;
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
		}
		// 65557 is the 22-byte end record plus the largest 16-bit comment length, 65535, the
		// furthest back the signature can sit.
		long endPosition = FindEndOfCentralDirectory(stream, 101010256u, 65557);
		if (endPosition < 0L)
		{
			throw new ZipException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
		}
		// Byte 12 of the end record, after the signature, two disk numbers and two entry counts,
		// holds the central directory size.
		stream.Position = endPosition + 12L;
		int size = ReadInt32(stream);
		// The directory is taken to end where the end record starts, so its start is the record
		// position minus its size.
		long position = endPosition - (long)size;
		stream.Position = position;
		this.ReadCentralDirectory(stream);
		this.ReadLocalEntries(stream);
	}

	private ushort ReadUInt16(Stream stream)
	{
		int low = stream.ReadByte();
		if (low < 0)
		{
			throw new EndOfStreamException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", 2));
		}
		int high = stream.ReadByte();
		if (high < 0)
		{
			throw new EndOfStreamException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", 2));
		}
		// Bytes are combined little-endian; either byte missing throws EndOfStreamException.
		return (ushort)((ushort)low | (ushort)(high << 8));
	}

	private uint ReadUInt32(Stream stream)
	{
		// Two 16-bit reads, the first as the low half, so a 32-bit read consumes four bytes in
		// order.
		return (uint)this.ReadUInt16(stream) | (uint)this.ReadUInt16(stream) << 16;
	}

	private ulong ReadUInt64(Stream stream)
	{
		return this.ReadUInt32(stream) | (ulong)this.ReadUInt32(stream) << 32;
	}

	public long FindSignature(int signature, Stream stream, int offset, int maxScan)
	{
		// The scan begins offset bytes before the current position and moves backward one byte per
		// attempt, reading four bytes each time.
		long position = stream.Position - (long)offset;
		if (position < 0L)
		{
			return -1L;
		}
		long minPosition = Math.Max(position - (long)maxScan, 0L);
		while (position >= minPosition)
		{
			stream.Seek(position--, SeekOrigin.Begin);
			if (this.ReadUInt32(stream) == signature)
			{
				// The returned position lies just past the matched signature, not at its start, so
				// callers can read the following fields directly.
				return stream.Position;
			}
		}
		return -1L;
	}

	public void ReadEndOfCentralDirectory(Stream stream)
	{
		int key = 9;
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
		}
		if (!stream.CanSeek)
		{
			throw new ZipException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
		}
		stream.Position = stream.Length;
		// Starts 22 bytes before the end, where an end record with no comment would begin, and
		// searches up to 65535 further bytes back for a comment.
		long endPosition = this.FindSignature(101010256, stream, 22, 65535);
		if (endPosition < 0L)
		{
			throw new ZipException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
		}
		ushort diskNumber = this.ReadUInt16(stream);
		ushort directoryDisk = this.ReadUInt16(stream);
		ulong entriesOnDisk = this.ReadUInt16(stream);
		ulong totalEntries = this.ReadUInt16(stream);
		ulong directorySize = this.ReadUInt32(stream);
		long directoryOffset = this.ReadUInt32(stream);
		// Skips the comment length; the comment itself is never read.
		stream.Position += 2L;
		// A field holding its all-ones maximum means the real value lives in the ZIP64 end record,
		// which must then be located.
		if (diskNumber == 65535 || directoryDisk == 65535 || entriesOnDisk == 65535ul || totalEntries == 65535ul || directorySize == 4294967295ul || directoryOffset == 4294967295L)
		{
			stream.Position = endPosition;
			long locatorPosition = this.FindSignature(117853008, stream, 0, 4096);
			if (locatorPosition < 0L)
			{
				throw new ZipException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
			}
			// Skips the four-byte disk number so the next read is the eight-byte offset of the
			// ZIP64 end record.
			stream.Position += 4L;
			ulong zip64EndPosition = this.ReadUInt64(stream);
			stream.Position += 4L;
			stream.Position = (long)zip64EndPosition;
			long zip64Signature = this.ReadUInt32(stream);
			if (zip64Signature != 101075792L)
			{
				throw new ZipException(string.Format(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳⪫⪽≳≶≠≰≷≥⪟≸∯≶⩵⪯⪮≹", key), zip64EndPosition));
			}
			// Skips the record size, both version fields and both disk numbers, 8+2+2+4+4 = 20
			// bytes, to reach the 64-bit entry counts.
			stream.Position += 20L;
			entriesOnDisk = this.ReadUInt64(stream);
			totalEntries = this.ReadUInt64(stream);
			directorySize = this.ReadUInt64(stream);
			directoryOffset = (long)this.ReadUInt64(stream);
		}
		stream.Seek(directoryOffset, SeekOrigin.Begin);
		this.ReadCentralDirectory(stream);
		this.ReadLocalEntries(stream);
	}

	public void Reset()
	{
		int count = this.entries.Count;
		for (int i = 0; i < count; i++)
		{
			EmbeddedCMap entry = this.entries[i];
			// Each entry's xiy() runs before both collections are emptied.
			entry.xiy();
		}
		this.entries.Clear();
		this.entriesByName.Clear();
		this.entriesByName = null;
	}

	public int IndexOfEntry(string name)
	{
		int result = -1;
		EmbeddedCMap entry;
		// A dictionary miss returns -1 at once; a hit is followed by a reference search of the
		// list to find its position.
		if (!this.entriesByName.TryGetValue(name, out entry))
		{
			return result;
		}
		int count = this.entries.Count;
		for (int i = 0; i < count; i++)
		{
			if ((object)this.entries[i] == (object)entry)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	public int FindFirstMatch(Regex regex)
	{
		int result = -1;
		int count = this.entries.Count;
		for (int i = 0; i < count; i++)
		{
			EmbeddedCMap entry = this.entries[i];
			string input = entry.xik();
			if (regex.IsMatch(input))
			{
				result = i;
				break;
			}
		}
		return result;
	}

	private void WriteCentralDirectory(Stream stream)
	{
		long position = stream.Position;
		int count = this.entries.Count;
		for (int i = 0; i < count; i++)
		{
			EmbeddedCMap entry = this.entries[i];
			entry.xiz(stream);
		}
		this.WriteEndOfCentralDirectory(stream, position);
	}

	private void WriteEndOfCentralDirectory(Stream stream, long directoryStart)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", 3));
		}
		// Size is the span the directory records just covered: starting at 1000 and ending at 1150
		// gives 150.
		int directorySize = (int)(stream.Position - directoryStart);
		stream.Write(BitConverter.GetBytes(101010256), 0, 4);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		// The same 16-bit count is written twice, as entries on this disk and as total entries;
		// both disk-number fields above are zero.
		byte[] bytes = BitConverter.GetBytes((short)this.entries.Count);
		stream.Write(bytes, 0, 2);
		stream.Write(bytes, 0, 2);
		stream.Write(BitConverter.GetBytes(directorySize), 0, 4);
		stream.Write(BitConverter.GetBytes((int)directoryStart), 0, 4);
		stream.WriteByte(0);
		stream.WriteByte(0);
	}

	private void ReadCentralDirectory(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", 1));
		}
		// Reading stops at the first four bytes that are not a central-directory record signature;
		// those four bytes are consumed.
		while (ReadInt32(stream) == 33639248)
		{
			EmbeddedCMap entry = new EmbeddedCMap(this);
			entry.xiu(stream);
			this.entries.Add(entry);
		}
	}

	private void ReadLocalEntries(Stream stream)
	{
		int key = 19;
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		if (!stream.CanSeek || !stream.CanRead)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key), PdfNamedAction.b("⫹⪫⩹⪳⫻⫲⪦⪫⪳≨≮≩⭢≬≠≲⪠⪳⫰⪪⪳∴≸∱≭√≣⩲∵≽⪅⪲⪻⪮⪥", key));
		}
		int count = this.entries.Count;
		for (int i = 0; i < count; i++)
		{
			EmbeddedCMap entry = this.entries[i];
			entry.xil(stream, this.compressEntries);
			// Names go into the dictionary only after xil() has run on each entry, and a duplicate
			// name makes Dictionary.Add throw.
			this.entriesByName.Add(entry.xik(), entry);
		}
	}

	public ZipArchive Clone()
	{
		// MemberwiseClone copies the settings fields, then fresh collections replace the shared
		// ones so the two archives' entry lists stay separate.
		ZipArchive archive = (ZipArchive)base.MemberwiseClone();
		archive.entries = new List<EmbeddedCMap>();
		archive.entriesByName = new Dictionary<string, EmbeddedCMap>();
		int count = this.entries.Count;
		for (int i = 0; i < count; i++)
		{
			// Each entry is copied with xjd() and added through RegisterEntry, so the clone's list
			// and dictionary stay matched.
			EmbeddedCMap entry = this.entries[i].xjd();
			archive.RegisterEntry(entry);
		}
		return archive;
	}

	public void Dispose()
	{
		if (this.entries == null)
		{
			return;
		}
		int count = this.entries.Count;
		for (int i = 0; i < count; i++)
		{
			EmbeddedCMap entry = this.entries[i];
			entry.Dispose();
		}
		// Entries are disposed but left in the list; finalization is suppressed so the finalizer
		// does not run Dispose again.
		GC.SuppressFinalize(this);
	}

	~ZipArchive()
	{
		// The finalizer disposes entries only when the list still exists.
		if (this.entries != null)
		{
			this.Dispose();
		}
	}

	static ZipArchive()
	{
		buffer = new byte[4];
	}
}
