/*
 * Keeps an in-memory ZIP archive as an ordered list of entries plus a name map that the add and
 * remove methods update together, and reads or writes it in the standard ZIP layout. Saving writes
 * each entry's local record in list order, then the central directory records, then an end record
 * pointing back at them. Loading finds the end record by scanning backward from the stream's end,
 * jumps to the central directory and creates one entry per directory record. Only after that does
 * each entry read its local data and join the name map. The file and directory helpers read disk
 * attributes, optionally rename through the preprocessor, and pass everything to
 * AddEntryFromStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Spire.Compression;
using LanvoDex.Actions;

internal class ZipPackage : IDisposable
{
	/// <summary>
	/// Scratch space shared by the static ReadInt32 and ReadInt16; each call overwrites it, so a
	/// value must be converted before the next read.
	/// </summary>
	private static byte[] buffer = new byte[4];

	private FileNamePreprocessor fileNamePreprocessor;

	private bool useDeflateOutputStream;

	public ZipPackage.StreamFilter StreamWrapper;

	/// <summary>
	/// Entries in archive order; saving writes them in this order, and the indexer and index
	/// methods count positions in it.
	/// </summary>
	private List<ZipEntry> entries = new List<ZipEntry>();

	/// <summary>
	/// Name-to-entry map kept beside the list; a duplicate key makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<string, ZipEntry> entriesByName = new Dictionary<string, ZipEntry>();

	private bool checkCrc = true;

	/// <summary>
	/// Copied into each entry that AddEntryFromStream creates; entries passed to AddEntry or loaded
	/// from a stream are not set from it here.
	/// </summary>
	private CompressionLevel compressionLevel = CompressionLevel.Best;

	public ZipPackage()
	{
		// The default filter is WrapStream; callers may replace this public delegate.
		this.StreamWrapper = new ZipPackage.StreamFilter(this.WrapStream);
	}

	~ZipPackage()
	{
		if (this.entries != null)
		{
			this.Dispose();
		}
	}

	internal Dictionary<string, ZipEntry> EntriesByName
	{
		get
		{
			return this.entriesByName;
		}
	}

	public ZipEntry this[int index]
	{
		get
		{
			if (index < 0 || index >= this.entries.Count)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("\u0302ᘱ\u1837ᙳᜑᡕ\u17f9ᝫ\u1823\u17ff\u1821\u177f películaᝫ\u1821\u177ferences᠙\u17b9", 2));
			}
			return this.entries[index];
		}
	}

	public int Count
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

	public List<ZipEntry> Entries
	{
		get
		{
			// Returns the live list; changing it directly does not update the name map, so
			// FindEntry and IndexOfEntry can then disagree with it.
			return this.entries;
		}
	}

	public FileNamePreprocessor FileNamePreprocessor
	{
		get
		{
			return this.fileNamePreprocessor;
		}
		set
		{
			this.fileNamePreprocessor = value;
		}
	}

	public CompressionLevel CompressionLevel
	{
		get
		{
			return this.compressionLevel;
		}
		set
		{
			this.compressionLevel = value;
		}
	}

	public bool CheckCrc
	{
		get
		{
			return this.checkCrc;
		}
		set
		{
			this.checkCrc = value;
		}
	}

	public bool UseDeflateOutputStream
	{
		get
		{
			return this.useDeflateOutputStream;
		}
		set
		{
			this.useDeflateOutputStream = value;
		}
	}

	public ZipEntry FindEntry(string name)
	{
		ZipEntry result;
		// TryGetValue leaves result null on a miss, so an unknown name returns null; a null name
		// throws from the dictionary.
		this.entriesByName.TryGetValue(name, out result);
		return result;
	}

	/// <summary>
	/// Scans backward for a four-byte signature and returns the offset where it starts, or -1. The
	/// first window is the four bytes starting at length minus five. Each later step moves the
	/// window down one byte while reading only that one byte, matching a little-endian read. The
	/// search stops at length minus maxSearch, clamped to 0.
	/// </summary>
	[CLSCompliant(false)]
	public static long LocateEndOfCentralDirectory(Stream stream, uint signature, int maxSearch)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		if (!stream.CanSeek || !stream.CanRead)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
		}
		long length = stream.Length;
		// Streams shorter than one signature report not found.
		if (length < 4L)
		{
			return -1L;
		}
		byte[] data = new byte[4];
		long lowerBound = Math.Max(0L, length - maxSearch);
		long position = length - 1L - 4L;
		stream.Position = position;
		stream.Read(data, 0, 4);
		uint current = BitConverter.ToUInt32(data, 0);
		bool found = current == signature;
		while (!found && position > lowerBound)
		{
			// Example: if current holds bytes p..p+3, the shift drops byte p+3 and adding byte p-1
			// gives the four bytes starting at p-1.
			current <<= 8;
			position--;
			stream.Position = position;
			current += (uint)stream.ReadByte();
			found = current == signature;
		}
		if (found)
		{
			return position;
		}
		return -1L;
	}

	public static int ReadInt32(Stream stream)
	{
		// A single Read must return all four bytes; a short read, as at end of stream, throws
		// ZipFormatException; byte order is the machine's, as BitConverter uses.
		if (stream.Read(buffer, 0, 4) != 4)
		{
			throw new ZipFormatException(PdfNamedAction.b("", 2));
		}
		return BitConverter.ToInt32(buffer, 0);
	}

	public static short ReadInt16(Stream stream)
	{
		if (stream.Read(buffer, 0, 2) != 2)
		{
			throw new ZipFormatException(PdfNamedAction.b("", 7));
		}
		return BitConverter.ToInt16(buffer, 0);
	}

	private Stream WrapStream(Stream stream)
	{
		// The library deflate path always uses the Best level, not the package's compressionLevel;
		// the framework path passes leaveOpen true, so disposing the deflate stream leaves the
		// wrapped stream open.
		if (this.useDeflateOutputStream)
		{
			return new DeflateOutputStream(CompressionLevel.Best, stream);
		}
		return new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true);
	}

	public ZipEntry AddDirectory(string directoryName)
	{
		if (directoryName == null || directoryName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
		}
		// Attributes come from the real path before the preprocessor renames it, and the entry is
		// created with no stream.
		DirectoryInfo info = new DirectoryInfo(directoryName);
		FileAttributes attributes = info.Attributes;
		if (this.fileNamePreprocessor != null)
		{
			directoryName = this.fileNamePreprocessor.PreprocessName(directoryName);
		}
		return this.AddEntryFromStream(directoryName, null, false, attributes);
	}

	public ZipEntry AddFile(string fileName)
	{
		// The file is opened before renaming and handed over with closeStream true, so the entry
		// owns the stream; a missing file throws here from FileStream.
		Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		FileInfo info = new FileInfo(fileName);
		FileAttributes attributes = info.Attributes;
		if (this.fileNamePreprocessor != null)
		{
			fileName = this.fileNamePreprocessor.PreprocessName(fileName);
		}
		return this.AddEntryFromStream(fileName, stream, true, attributes);
	}

	public ZipEntry AddEntryFromStream(string name, Stream stream, bool closeStream, FileAttributes attributes)
	{
		// Backslashes become slashes first, so the duplicate check and the name map see one form;
		// for example a\b.txt and a/b.txt collide.
		name = name.Replace('\\', '/');
		// IndexOf and LastIndexOf differ only when the name holds two or more colons; one colon or
		// none passes.
		if (name.IndexOf(':') != name.LastIndexOf(':'))
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
		}
		if (this.entriesByName.ContainsKey(name))
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19) + name + PdfNamedAction.b("", 19));
		}
		ZipEntry entry = new ZipEntry(this, name, stream, closeStream, attributes);
		entry.CompressionLevel = this.compressionLevel;
		return this.AddEntry(entry);
	}

	public ZipEntry AddEntry(ZipEntry entry)
	{
		if (entry == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		// The entry's own Name is the key, with no slash conversion; a duplicate makes
		// Dictionary.Add throw after the list has already gained the entry.
		this.entries.Add(entry);
		this.entriesByName.Add(entry.Name, entry);
		return entry;
	}

	public void RemoveEntry(string name)
	{
		// Unknown names are ignored; only RemoveEntryAt throws on a bad index.
		int index = this.IndexOfEntry(name);
		if (index >= 0)
		{
			this.RemoveEntryAt(index);
		}
	}

	public void RemoveEntryAt(int index)
	{
		if (index < 0 || index >= this.entries.Count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 14));
		}
		ZipEntry entry = this[index];
		// Both collections are updated so the list and the name map stay in step.
		this.entries.RemoveAt(index);
		this.entriesByName.Remove(entry.Name);
	}

	public void RemoveMatching(Regex pattern)
	{
		int i = 0;
		int count = this.entries.Count;
		while (i < count)
		{
			ZipEntry entry = this.entries[i];
			string name = entry.Name;
			if (pattern.IsMatch(name))
			{
				this.entries.RemoveAt(i);
				this.entriesByName.Remove(name);
				// Stepping i and count back makes the loop re-examine slot i, which now holds the
				// next entry; for example, removing index 2 of 5 leaves count 4 and checks the
				// former index 3 at slot 2.
				i--;
				count--;
			}
			i++;
		}
	}

	public void WriteEntry(string name, Stream stream, bool closeStream)
	{
		// Only replaces the data of an existing entry; an unknown name throws.
		ZipEntry entry = this.FindEntry(name);
		if (entry == null)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
		}
		entry.SetData(stream, closeStream);
	}

	public void WriteOrAddEntry(string name, Stream stream, bool closeStream, FileAttributes attributes)
	{
		// Attributes are used only for a new entry; an existing entry just gets the new stream.
		ZipEntry entry = this.FindEntry(name);
		if (entry == null)
		{
			this.AddEntryFromStream(name, stream, closeStream, attributes);
			return;
		}
		entry.SetData(stream, closeStream);
	}

	public void WriteEntryBytes(string name, byte[] data)
	{
		ZipEntry entry = this.FindEntry(name);
		if (entry == null)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
		}
		// The array is wrapped in a MemoryStream that the entry owns, because closeStream is true.
		MemoryStream stream = new MemoryStream(data);
		entry.SetData(stream, true);
	}

	public void SaveFile(string fileName)
	{
		if (fileName == null || fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 5));
		}
		this.SaveFileWithDirectories(fileName, false);
	}

	public void SaveFileWithDirectories(string fileName, bool createDirectories)
	{
		if (fileName == null || fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 5));
		}
		if (createDirectories)
		{
			// Only the folder part of the full path is created; Directory.CreateDirectory also
			// builds any missing parents.
			string fullPath = Path.GetFullPath(fileName);
			string directory = Path.GetDirectoryName(fullPath);
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
		}
		// FileMode.Create truncates an existing file; closeStream is false because the using block
		// closes the stream.
		using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
		{
			this.SaveToStream(stream, false);
		}
	}

	public void SaveToStream(Stream stream, bool closeStream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		Stream target = null;
		// When the stream cannot seek, the archive is built in a MemoryStream and copied to the
		// caller's stream at the end.
		if (!stream.CanSeek)
		{
			target = stream;
			stream = new MemoryStream();
		}
		for (int i = 0; i < this.entries.Count; i++)
		{
			ZipEntry entry = this.entries[i];
			entry.WriteLocalEntry(stream);
		}
		// The central directory must follow every local record, since its start position becomes
		// the offset stored in the end record.
		this.WriteCentralDirectory(stream);
		if (target != null)
		{
			stream.Position = 0L;
			((MemoryStream)stream).WriteTo(target);
			stream.Close();
			// Reassigning stream makes closeStream apply to the caller's stream; the memory buffer
			// is closed either way.
			stream = target;
		}
		if (closeStream)
		{
			stream.Close();
		}
	}

	public void LoadFile(string fileName)
	{
		if (fileName == null || fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
		}
		using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
		{
			// This path reads both plain and Zip64 end records, while LoadFromStream uses only the
			// 32-bit directory size.
			this.ReadEndOfCentralDirectory(stream);
		}
	}

	public void LoadFromStream(Stream stream, bool closeStream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		// 65557 is 65535, the longest ZIP comment, plus 22, the size of an end record with no
		// comment.
		long endPosition = LocateEndOfCentralDirectory(stream, 101010256u, 65557);
		if (endPosition < 0L)
		{
			throw new ZipFormatException(PdfNamedAction.b("", 4));
		}
		// Offset 12 from the signature skips the signature, two disk numbers and two entry counts
		// to reach the 32-bit directory size.
		stream.Position = endPosition + 12L;
		int directorySize = ReadInt32(stream);
		// The directory is taken to end right where the end record begins; for example, an end
		// record at 1000 with size 300 puts the directory at 700.
		long directoryStart = endPosition - directorySize;
		stream.Position = directoryStart;
		this.ReadCentralDirectory(stream);
		this.ReadEntries(stream);
	}

	private ushort ReadUInt16(Stream stream)
	{
		// Bytes are assembled low first, so the result is little-endian on any machine; end of
		// stream throws EndOfStreamException.
		int low = stream.ReadByte();
		if (low < 0)
		{
			throw new EndOfStreamException(PdfNamedAction.b("", 9));
		}
		int high = stream.ReadByte();
		if (high < 0)
		{
			throw new EndOfStreamException(PdfNamedAction.b("", 9));
		}
		return (ushort)((ushort)low | (ushort)(high << 8));
	}

	private uint ReadUInt32(Stream stream)
	{
		// C# evaluates the left operand first, so the first two bytes read form the low half.
		return this.ReadUInt16(stream) | (uint)this.ReadUInt16(stream) << 16;
	}

	private ulong ReadUInt64(Stream stream)
	{
		return this.ReadUInt32(stream) | (ulong)this.ReadUInt32(stream) << 32;
	}

	public long FindSignature(int signature, Stream stream, int backOffset, int maxSearch)
	{
		// The first candidate is backOffset bytes before the current position; each step seeks one
		// byte earlier and reads four bytes, down to maxSearch bytes below the start, clamped to
		// 0.
		long position = stream.Position - backOffset;
		if (position < 0L)
		{
			return -1L;
		}
		long lowerBound = Math.Max(position - maxSearch, 0L);
		while (position >= lowerBound)
		{
			stream.Seek(position--, SeekOrigin.Begin);
			if (this.ReadUInt32(stream) == signature)
			{
				// Returns the position just after the signature, which is the record's first
				// field, not the signature's start.
				return stream.Position;
			}
		}
		return -1L;
	}

	public void ReadEndOfCentralDirectory(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		if (!stream.CanSeek)
		{
			throw new ZipFormatException(PdfNamedAction.b("", 2));
		}
		// Starting at Length with backOffset 22 makes the first candidate an end record with an
		// empty comment; the 65535 further bytes cover the longest comment.
		stream.Position = stream.Length;
		long endPosition = this.FindSignature(101010256, stream, 22, 65535);
		if (endPosition < 0L)
		{
			throw new ZipFormatException(PdfNamedAction.b("", 2));
		}
		// The stream now sits just after the signature, so the fields are read in record order:
		// this disk, directory disk, entries here, total entries, directory size, directory
		// offset.
		ushort diskNumber = this.ReadUInt16(stream);
		ushort directoryDisk = this.ReadUInt16(stream);
		ulong diskEntries = this.ReadUInt16(stream);
		ulong totalEntries = this.ReadUInt16(stream);
		ulong directorySize = this.ReadUInt32(stream);
		long directoryOffset = this.ReadUInt32(stream);
		// Skips the 16-bit comment length.
		stream.Position += 2L;
		// A field holding its all-ones maximum means the real value is stored in the Zip64 record.
		if (diskNumber == 65535 || directoryDisk == 65535 || diskEntries == 65535ul || totalEntries == 65535ul || directorySize == 4294967295ul || directoryOffset == 4294967295L)
		{
			stream.Position = endPosition;
			long locatorPosition = this.FindSignature(117853008, stream, 0, 4096);
			if (locatorPosition < 0L)
			{
				throw new ZipFormatException(PdfNamedAction.b("", 2));
			}
			// Skips the disk number to reach the 64-bit offset of the Zip64 end record.
			stream.Position += 4L;
			ulong recordOffset = this.ReadUInt64(stream);
			stream.Position += 4L;
			stream.Position = (long)recordOffset;
			long recordSignature = this.ReadUInt32(stream);
			if (recordSignature != 101075792L)
			{
				throw new ZipFormatException(string.Format(PdfNamedAction.b("", 2), recordOffset));
			}
			// Skips the 8-byte record size, two 2-byte version fields and two 4-byte disk numbers,
			// 20 bytes in all.
			stream.Position += 20L;
			diskEntries = this.ReadUInt64(stream);
			totalEntries = this.ReadUInt64(stream);
			directorySize = this.ReadUInt64(stream);
			directoryOffset = (long)this.ReadUInt64(stream);
		}
		// Directory records are read first so that every entry exists before ReadEntries visits
		// the local records.
		stream.Seek(directoryOffset, SeekOrigin.Begin);
		this.ReadCentralDirectory(stream);
		this.ReadEntries(stream);
	}

	public void Clear()
	{
		for (int i = 0; i < this.entries.Count; i++)
		{
			ZipEntry entry = this.entries[i];
			entry.Release();
		}
		// Each entry is released before the collections are emptied; the name map is then set to
		// null, while the list stays as an empty list.
		this.entries.Clear();
		this.entriesByName.Clear();
		this.entriesByName = null;
	}

	public int IndexOfEntry(string name)
	{
		int result = -1;
		ZipEntry entry;
		if (this.entriesByName.TryGetValue(name, out entry))
		{
			// The dictionary lookup turns away unknown names quickly; the list scan then compares
			// references to find the position.
			for (int i = 0; i < this.entries.Count; i++)
			{
				if ((object)this.entries[i] == (object)entry)
				{
					result = i;
					break;
				}
			}
		}
		return result;
	}

	public int IndexOfMatch(Regex pattern)
	{
		int result = -1;
		// Returns the first match in list order, or -1.
		for (int i = 0; i < this.entries.Count; i++)
		{
			ZipEntry entry = this.entries[i];
			string name = entry.Name;
			if (pattern.IsMatch(name))
			{
				result = i;
				break;
			}
		}
		return result;
	}

	private void WriteCentralDirectory(Stream stream)
	{
		// This start position is both the offset stored in the end record and the base for the
		// directory's size.
		long directoryStart = stream.Position;
		for (int i = 0; i < this.entries.Count; i++)
		{
			ZipEntry entry = this.entries[i];
			entry.WriteCentralDirectoryEntry(stream);
		}
		this.WriteEndOfCentralDirectory(stream, directoryStart);
	}

	private void WriteEndOfCentralDirectory(Stream stream, long directoryStart)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		int directorySize = (int)(stream.Position - directoryStart);
		stream.Write(BitConverter.GetBytes(101010256), 0, 4);
		// Four zero bytes: this disk and the directory's disk are both 0.
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		// The count is cast to short and written twice, once for this disk and once as the total;
		// only the low 16 bits survive, so 65537 entries would be written as 1.
		byte[] entryCount = BitConverter.GetBytes((short)this.entries.Count);
		stream.Write(entryCount, 0, 2);
		stream.Write(entryCount, 0, 2);
		stream.Write(BitConverter.GetBytes(directorySize), 0, 4);
		// The offset is cast to int, so only its low 32 bits are stored.
		stream.Write(BitConverter.GetBytes((int)directoryStart), 0, 4);
		stream.WriteByte(0);
		stream.WriteByte(0);
	}

	private void ReadCentralDirectory(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		// Each pass consumes a four-byte signature; the loop ends at the first value that is not a
		// directory record, normally the end record signature, and those four bytes stay consumed.
		while (ReadInt32(stream) == 33639248)
		{
			ZipEntry entry = new ZipEntry(this);
			entry.ReadCentralDirectoryEntry(stream);
			// Entries enter only the list here; the name map is filled in ReadEntries.
			this.entries.Add(entry);
		}
	}

	private void ReadEntries(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		if (!stream.CanSeek || !stream.CanRead)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		}
		for (int i = 0; i < this.entries.Count; i++)
		{
			ZipEntry entry = this.entries[i];
			// Each entry reads its local record with the package's CRC setting; a duplicate name
			// in the archive makes Dictionary.Add throw.
			entry.ReadLocalEntry(stream, this.checkCrc);
			this.entriesByName.Add(entry.Name, entry);
		}
	}

	public ZipPackage Clone()
	{
		// MemberwiseClone shares the settings, the preprocessor and the StreamWrapper delegate,
		// which still targets the original's WrapStream; new collections then hold a clone of
		// every entry, added through AddEntry so the list and map match.
		ZipPackage copy = (ZipPackage)this.MemberwiseClone();
		copy.entries = new List<ZipEntry>();
		copy.entriesByName = new Dictionary<string, ZipEntry>();
		for (int i = 0; i < this.entries.Count; i++)
		{
			ZipEntry entry = this.entries[i];
			entry = entry.Clone();
			copy.AddEntry(entry);
		}
		return copy;
	}

	public void Dispose()
	{
		// Does nothing when no list exists; otherwise every entry is disposed and finalization is
		// suppressed.
		if (this.entries == null)
		{
			return;
		}
		for (int i = 0; i < this.entries.Count; i++)
		{
			ZipEntry entry = this.entries[i];
			entry.Dispose();
		}
		GC.SuppressFinalize(this);
	}

	public delegate Stream StreamFilter(Stream stream);
}
