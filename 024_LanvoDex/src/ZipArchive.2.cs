/*
 * Builds, reads and writes ZIP archives kept as an ordered list of entries plus a name-keyed
 * dictionary, and the two must always hold the same entries. The Add and Remove methods update
 * both collections together. Writing streams each entry's data, then the central directory
 * records, then an end record pointing back at them. Reading goes the other way: it finds the end
 * record near the tail of the stream, jumps to the central directory, builds entries from it, and
 * only then loads each entry's data and indexes it by name. Compression streams come from
 * CompressorFactory, which by default calls CreateCompressor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Spire.Compression;
using LanvoDex.Actions;
using CompressionLevel = Spire.Compression.CompressionLevel;

internal class ZipArchive : IDisposable {
	/// <summary>
	/// Shared 4-byte scratch buffer used by the static ReadInt32 and ReadInt16, so their results
	/// are valid only until the next read.
	/// </summary>
	private static byte[] s_buffer;

	/// <summary>
	/// Keeps archive order, which is the order entries are written and the order of indexes
	/// returned by IndexOf.
	/// </summary>
	private List<ZipEntry> m_entries = new List<ZipEntry>();
	private Dictionary<string, ZipEntry> m_entriesByName = new Dictionary<string, ZipEntry>();
	private NameTransformer m_pathTransformer;
	/// <summary>
	/// Passed to each entry while loading. It is not used when writing.
	/// </summary>
	private bool m_leaveOpen = true;
	private CompressionLevel m_compressionLevel = CompressionLevel.Best;
	private bool m_useDeflate;

	public StreamFactory CompressorFactory;

	static ZipArchive() {
		s_buffer = new byte[4];
	}

	public ZipArchive() {
		CompressorFactory = new StreamFactory(CreateCompressor);
	}

	internal Dictionary<string, ZipEntry> EntriesByName {
		get { return m_entriesByName; }
	}

	public ZipEntry this[int index] {
		get {
			// Unlike the name indexer, a bad position throws rather than returning null.
			if (index < 0 || index >= m_entries.Count) {
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
			}
			return m_entries[index];
		}
	}

	public ZipEntry this[string name] {
		get {
			ZipEntry entry;
			// A missing name leaves entry null, so callers such as SetStream test for null instead
			// of catching.
			m_entriesByName.TryGetValue(name, out entry);
			return entry;
		}
	}

	public int Count {
		get {
			// Guards against a null list, and 0 is returned in that case.
			if (m_entries == null) {
				return 0;
			}
			return m_entries.Count;
		}
	}

	public List<ZipEntry> Entries {
		get { return m_entries; }
	}

	public NameTransformer PathTransformer {
		get { return m_pathTransformer; }
		set { m_pathTransformer = value; }
	}

	public CompressionLevel CompressionLevel {
		get { return m_compressionLevel; }
		set { m_compressionLevel = value; }
	}

	public bool LeaveOpen {
		get { return m_leaveOpen; }
		set { m_leaveOpen = value; }
	}

	public bool UseDeflate {
		get { return m_useDeflate; }
		set { m_useDeflate = value; }
	}

	[CLSCompliant(false)]
	public static long SeekSignature(Stream stream, uint signature, int maxScan) {
		if (stream == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		if (!stream.CanSeek || !stream.CanRead) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
		}
		long length = stream.Length;
		// Too short to hold even one 4-byte value.
		if (length < 4L) {
			return -1L;
		}
		byte[] buffer = new byte[4];
		long minPosition = Math.Max(0L, length - maxScan);
		long position = length - 1L - 4L;
		stream.Position = position;
		stream.Read(buffer, 0, 4);
		uint value = BitConverter.ToUInt32(buffer, 0);
		bool found = value == signature;
		while (!found && position > minPosition) {
			value <<= 8;
			position--;
			stream.Position = position;
			// A ReadByte of -1 at end of stream would be cast to 0xFFFFFFFF. This cannot happen
			// here because position stays below length.
			value += (uint)stream.ReadByte();
			found = value == signature;
		}
		return found ? position : -1L;
	}

	public static int ReadInt32(Stream stream) {
		// A short read throws instead of returning a value built partly from bytes left over from
		// an earlier read.
		if (stream.Read(s_buffer, 0, 4) != 4) {
			throw new ZipException(PdfNamedAction.b("", 11));
		}
		return BitConverter.ToInt32(s_buffer, 0);
	}

	public static short ReadInt16(Stream stream) {
		if (stream.Read(s_buffer, 0, 2) != 2) {
			throw new ZipException(PdfNamedAction.b("", 12));
		}
		return BitConverter.ToInt16(s_buffer, 0);
	}

	private Stream CreateCompressor(Stream stream) {
		if (m_useDeflate) {
			// The wrapper always gets level Best. The framework DeflateStream is opened with
			// leaveOpen true, so disposing it does not close the archive stream.
			return new DeflateWrapperStream(CompressionLevel.Best, stream);
		}
		return new DeflateStream(stream, CompressionMode.Compress, true);
	}

	public ZipEntry AddDirectory(string path) {
		if (path == null || path.Length == 0) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
		}
		// Attributes are taken from the real path before any transform renames it.
		DirectoryInfo info = new DirectoryInfo(path);
		FileAttributes attributes = info.Attributes;
		if (m_pathTransformer != null) {
			path = m_pathTransformer.__n5feceb66ffc86f38d952786c(path);
		}
		return AddEntry(path, null, false, attributes);
	}

	public ZipEntry AddFile(string path) {
		// The stream is opened first and then handed over with closeStream true, so the entry owns
		// it and closes it.
		Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
		FileInfo info = new FileInfo(path);
		FileAttributes attributes = info.Attributes;
		if (m_pathTransformer != null) {
			path = m_pathTransformer.__n5feceb66ffc86f38d952786c(path);
		}
		return AddEntry(path, stream, true, attributes);
	}

	public ZipEntry AddEntry(string name, Stream stream, bool closeStream, FileAttributes attributes) {
		// Names are stored with forward slashes, so both the duplicate check and later lookups
		// must use the slash form.
		name = name.Replace('\\', '/');
		// Allows at most one colon. For "a:b:c", IndexOf is 1 and LastIndexOf is 3, so the name is
		// rejected, while "C:/x" passes.
		if (name.IndexOf(':') != name.LastIndexOf(':')) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
		}
		if (m_entriesByName.ContainsKey(name)) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8) + name + PdfNamedAction.b("", 8));
		}
		ZipEntry entry = new ZipEntry(this, name, stream, closeStream, attributes);
		entry.wqt(m_compressionLevel);
		return Add(entry);
	}

	public ZipEntry Add(ZipEntry entry) {
		if (entry == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		m_entries.Add(entry);
		// Dictionary.Add throws on a duplicate name. When the list add has already happened, that
		// leaves the list and dictionary out of step.
		m_entriesByName.Add(entry.wqq(), entry);
		return entry;
	}

	public void Remove(string name) {
		int index = IndexOf(name);
		if (index >= 0) {
			RemoveAt(index);
		}
	}

	public void RemoveAt(int index) {
		if (index < 0 || index >= m_entries.Count) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 14));
		}
		ZipEntry entry = this[index];
		m_entries.RemoveAt(index);
		m_entriesByName.Remove(entry.wqq());
	}

	public void RemoveMatching(Regex regex) {
		int index = 0;
		int count = m_entries.Count;
		while (index < count) {
			ZipEntry entry = m_entries[index];
			string name = entry.wqq();
			if (regex.IsMatch(name)) {
				m_entries.RemoveAt(index);
				m_entriesByName.Remove(name);
				// Stepping back one cancels the index++ below, so the entry that shifted into this
				// slot is tested next. For example, removing at index 2 of 5 rechecks index 2 with
				// count 4.
				index--;
				count--;
			}
			index++;
		}
	}

	public void SetStream(string name, Stream stream, bool closeStream) {
		ZipEntry entry = this[name];
		if (entry == null) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		}
		entry.wqr(stream, closeStream);
	}

	public void SetOrAddStream(string name, Stream stream, bool closeStream, FileAttributes attributes) {
		ZipEntry entry = this[name];
		if (entry != null) {
			entry.wqr(stream, closeStream);
			return;
		}
		AddEntry(name, stream, closeStream, attributes);
	}

	public void SetBytes(string name, byte[] data) {
		ZipEntry entry = this[name];
		if (entry == null) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
		}
		// The entry is told to close this MemoryStream. The caller's array is wrapped rather than
		// copied.
		MemoryStream stream = new MemoryStream(data);
		entry.wqr(stream, true);
	}

	public void Save(string path) {
		if (path == null || path.Length == 0) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9));
		}
		SaveFile(path, false);
	}

	public void SaveFile(string path, bool createDirectory) {
		if (path == null || path.Length == 0) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 13));
		}
		if (createDirectory) {
			string fullPath = Path.GetFullPath(path);
			string directory = Path.GetDirectoryName(fullPath);
			if (!Directory.Exists(directory)) {
				Directory.CreateDirectory(directory);
			}
		}
		// FileMode.Create truncates an existing file, and the using block closes the file even if
		// writing fails.
		using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write)) {
			WriteArchive(stream, false);
		}
	}

	public void WriteArchive(Stream stream, bool closeStream) {
		if (stream == null) {
			throw new ArgumentNullException();
		}
		Stream target = null;
		// WriteCentralDirectory needs stream.Position to record where the directory starts. A
		// non-seekable target is therefore written to memory first and copied out at the end.
		if (!stream.CanSeek) {
			target = stream;
			stream = new MemoryStream();
		}
		for (int i = 0, count = m_entries.Count; i < count; i++) {
			ZipEntry entry = m_entries[i];
			entry.wqs(stream);
		}
		WriteCentralDirectory(stream);
		if (target != null) {
			stream.Position = 0L;
			((MemoryStream)stream).WriteTo(target);
			stream.Close();
			stream = target;
		}
		if (closeStream) {
			stream.Close();
		}
	}

	public void Load(string path) {
		if (path == null || path.Length == 0) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 14));
		}
		// Uses the ZIP64-aware reader, unlike ReadFrom.
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
			ReadEndOfCentralDirectory(stream);
		}
	}

	public void ReadFrom(Stream stream, bool leaveOpen) {
		if (stream == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		long endPosition = SeekSignature(stream, 101010256u, 65557);
		if (endPosition < 0L) {
			throw new ZipException(PdfNamedAction.b("", 5));
		}
		// The central directory size sits 12 bytes after the start of the end record.
		stream.Position = endPosition + 12L;
		int directorySize = ReadInt32(stream);
		// This assumes the central directory ends right where the end record begins. For example,
		// an end record at 1000 with size 200 gives a start of 800.
		long directoryStart = endPosition - directorySize;
		stream.Position = directoryStart;
		// Entries must be created from the directory before ReadEntries loads their data and
		// indexes their names.
		ReadCentralDirectory(stream);
		ReadEntries(stream);
	}

	private ushort ReadUInt16(Stream stream) {
		int low = stream.ReadByte();
		if (low < 0) {
			throw new EndOfStreamException(PdfNamedAction.b("", 7));
		}
		int high = stream.ReadByte();
		if (high < 0) {
			throw new EndOfStreamException(PdfNamedAction.b("", 7));
		}
		return (ushort)(low | (high << 8));
	}

	private uint ReadUInt32(Stream stream) {
		// Reads the low half first, because the values are little-endian.
		return ReadUInt16(stream) | (uint)ReadUInt16(stream) << 16;
	}

	private ulong ReadUInt64(Stream stream) {
		return ReadUInt32(stream) | (ulong)ReadUInt32(stream) << 32;
	}

	public long FindSignature(int signature, Stream stream, int backOffset, int maxScan) {
		// Searches backward from Position - backOffset. On a match it returns the position just
		// after the signature, so the next reads fall on the fields that follow it.
		long position = stream.Position - backOffset;
		if (position < 0L) {
			return -1L;
		}
		long limit = Math.Max(position - maxScan, 0L);
		while (position >= limit) {
			// The post-decrement moves the scan back one byte per try, so every alignment is
			// tested down to limit.
			stream.Seek(position--, SeekOrigin.Begin);
			if (ReadUInt32(stream) == signature) {
				return stream.Position;
			}
		}
		return -1L;
	}

	public void ReadEndOfCentralDirectory(Stream stream) {
		if (stream == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		if (!stream.CanSeek) {
			throw new ZipException(PdfNamedAction.b("", 9));
		}
		stream.Position = stream.Length;
		// Starting 22 bytes before the end covers an end record with no comment. With length 100
		// the scan starts at 78, and a match there returns 82.
		long endPosition = FindSignature(101010256, stream, 22, 65535);
		if (endPosition < 0L) {
			throw new ZipException(PdfNamedAction.b("", 9));
		}
		ushort diskNumber = ReadUInt16(stream);
		ushort directoryDisk = ReadUInt16(stream);
		ulong entriesOnDisk = ReadUInt16(stream);
		ulong totalEntries = ReadUInt16(stream);
		ulong directorySize = ReadUInt32(stream);
		long directoryOffset = ReadUInt32(stream);
		// Skips the 2-byte comment length.
		stream.Position += 2L;
		// A field holding its all-ones maximum means the real value is stored in the ZIP64
		// records, which are then located through the locator found searching backward from the
		// end record.
		if (diskNumber == 65535 || directoryDisk == 65535 || entriesOnDisk == 65535ul || totalEntries == 65535ul
			|| directorySize == 4294967295ul || directoryOffset == 4294967295L) {
			stream.Position = endPosition;
			long locatorPosition = FindSignature(117853008, stream, 0, 4096);
			if (locatorPosition < 0L) {
				throw new ZipException(PdfNamedAction.b("", 9));
			}
			stream.Position += 4L;
			ulong zip64EndOffset = ReadUInt64(stream);
			// Skipping 4 bytes past the offset has no effect, because Position is overwritten on
			// the next line.
			stream.Position += 4L;
			stream.Position = (long)zip64EndOffset;
			long zip64Signature = ReadUInt32(stream);
			if (zip64Signature != 101075792L) {
				throw new ZipException(string.Format(PdfNamedAction.b("", 9), zip64EndOffset));
			}
			// Skips the 8-byte record size, two 2-byte version fields and two 4-byte disk numbers,
			// which lands on the 64-bit entry counts.
			stream.Position += 20L;
			entriesOnDisk = ReadUInt64(stream);
			totalEntries = ReadUInt64(stream);
			directorySize = ReadUInt64(stream);
			directoryOffset = (long)ReadUInt64(stream);
		}
		// Only the offset is used to reach the directory. The counts and size read above are not
		// checked against what ReadCentralDirectory finds.
		stream.Seek(directoryOffset, SeekOrigin.Begin);
		ReadCentralDirectory(stream);
		ReadEntries(stream);
	}

	public void Close() {
		for (int i = 0, count = m_entries.Count; i < count; i++) {
			ZipEntry entry = m_entries[i];
			entry.wre();
		}
		m_entries.Clear();
		m_entriesByName.Clear();
		// After Close, any name lookup or Add fails on the null dictionary, so Close must be the
		// last call made on the archive.
		m_entriesByName = null;
	}

	public int IndexOf(string name) {
		int index = -1;
		ZipEntry entry;
		// The dictionary proves the name exists. The linear scan by reference then finds its
		// position in list order.
		if (m_entriesByName.TryGetValue(name, out entry)) {
			for (int i = 0, count = m_entries.Count; i < count; i++) {
				if (object.ReferenceEquals(m_entries[i], entry)) {
					index = i;
					break;
				}
			}
		}
		return index;
	}

	public int IndexOfMatch(Regex regex) {
		int index = -1;
		for (int i = 0, count = m_entries.Count; i < count; i++) {
			ZipEntry entry = m_entries[i];
			string name = entry.wqq();
			if (regex.IsMatch(name)) {
				index = i;
				break;
			}
		}
		return index;
	}

	private void WriteCentralDirectory(Stream stream) {
		long directoryStart = stream.Position;
		for (int i = 0, count = m_entries.Count; i < count; i++) {
			ZipEntry entry = m_entries[i];
			entry.wqq(stream);
		}
		WriteEndOfCentralDirectory(stream, directoryStart);
	}

	private void WriteEndOfCentralDirectory(Stream stream, long directoryStart) {
		if (stream == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		// The size is measured as the bytes just written by the entries' directory records.
		int directorySize = (int)(stream.Position - directoryStart);
		stream.Write(BitConverter.GetBytes(101010256), 0, 4);
		// Four zero bytes fill the two 2-byte disk-number fields.
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		// The count is written twice, once for this disk and once for the total. It is stored as
		// 16 bits.
		byte[] entryCount = BitConverter.GetBytes((short)m_entries.Count);
		stream.Write(entryCount, 0, 2);
		stream.Write(entryCount, 0, 2);
		stream.Write(BitConverter.GetBytes(directorySize), 0, 4);
		stream.Write(BitConverter.GetBytes((int)directoryStart), 0, 4);
		// A comment length of zero ends the record.
		stream.WriteByte(0);
		stream.WriteByte(0);
	}

	private void ReadCentralDirectory(Stream stream) {
		if (stream == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		// Each loop step reads 4 bytes. The first value that does not match, usually the end
		// record's signature, stops the loop after those bytes have been consumed.
		while (ReadInt32(stream) == 33639248) {
			ZipEntry entry = new ZipEntry(this);
			entry.wqy(stream);
			m_entries.Add(entry);
		}
	}

	private void ReadEntries(Stream stream) {
		if (stream == null) {
			throw new ArgumentNullException();
		}
		if (!stream.CanSeek || !stream.CanRead) {
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
		}
		for (int i = 0, count = m_entries.Count; i < count; i++) {
			ZipEntry entry = m_entries[i];
			entry.wqt(stream, m_leaveOpen);
			// Names are indexed only here, after each entry has loaded its data. Add is not used
			// because the entries are already in the list.
			m_entriesByName.Add(entry.wqq(), entry);
		}
	}

	public ZipArchive Clone() {
		ZipArchive copy = (ZipArchive)MemberwiseClone();
		// MemberwiseClone shares the collections, so fresh ones are made before each entry copy is
		// added.
		copy.m_entries = new List<ZipEntry>();
		copy.m_entriesByName = new Dictionary<string, ZipEntry>();
		for (int i = 0, count = m_entries.Count; i < count; i++) {
			ZipEntry entry = m_entries[i];
			entry = entry.wrj();
			copy.Add(entry);
		}
		return copy;
	}

	public void Dispose() {
		if (m_entries != null) {
			for (int i = 0, count = m_entries.Count; i < count; i++) {
				ZipEntry entry = m_entries[i];
				entry.Dispose();
			}
			// The finalizer is suppressed only when there were entries to dispose.
			GC.SuppressFinalize(this);
		}
	}

	~ZipArchive() {
		// The finalizer disposes the entries only when the list is still non-null.
		if (m_entries != null) {
			Dispose();
		}
	}

	public delegate Stream StreamFactory(Stream stream);
}
