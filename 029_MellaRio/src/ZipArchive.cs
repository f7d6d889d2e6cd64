/*
 * Builds, reads and edits ZIP archives as an ordered list of entries plus a case-insensitive name
 * index that must stay in step with that list. Adding and removing go through both collections
 * together. Saving writes each entry's data, then each entry's central header, then an
 * end-of-central-directory record that points back to where those headers start. Loading runs the
 * other way: it scans backward from the end for that record, jumps to the central directory, reads
 * every header, and then reads each entry's local data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Spire.Compression;

internal class ZipArchive : System.IDisposable
{ 
 	/// <summary>
 	/// Hook for wrapping an output stream; the constructor sets it to a Deflate compressor.
 	/// </summary>
 	public delegate Stream StreamTransform(Stream stream);

	private List<ZipEntry> entries = new List<ZipEntry>(); 
	/// <summary>
	/// Keys ignore case, so "A.txt" and "a.txt" count as the same entry name.
	/// </summary>
	private Dictionary<string,ZipEntry> entriesByName = new Dictionary<string,ZipEntry>(StringComparer.OrdinalIgnoreCase);

    private INameTransformer nameMapper;
	private bool closeStreams = true;
	private CompressionLevel compressionLevel = CompressionLevel.Best;

	public ZipArchive.StreamTransform StreamFilter;

	public ZipArchive()
	{
		this.StreamFilter = new ZipArchive.StreamTransform(this.CreateDeflateStream);
	}

	private Stream CreateDeflateStream(Stream stream)
	{
		// The leaveOpen argument is true, so disposing the compressor leaves the wrapped stream
		// open for further writing.
		System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true);
		return deflateStream;
	}

	public ZipEntry this[int index]
	{
		get
		{
			if (index < 0 || index >= this.entries.Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return this.entries[index];
		}
	}

	/// <summary>
	/// Returns null rather than throwing when no entry has that name.
	/// </summary>
	public ZipEntry this[string name]
	{
		get
		{
			ZipEntry result;
			this.entriesByName.TryGetValue(name, out result);
			return result;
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


	public INameTransformer NameMapper
	{
		get
		{
			return this.nameMapper;
		}
		set
		{
			this.nameMapper = value;
		}
	}

	public CompressionLevel CompressionSetting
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

	public bool CloseStreams
	{
		get
		{
			return this.closeStreams;
		}
		set
		{
			this.closeStreams = value;
		}
	}

	/// <summary>
	/// Scans backward from near the end of the stream for a 4-byte little-endian signature and
	/// returns its offset, or -1. It searches no lower than length minus maxSearch; for example,
	/// length 100 with maxSearch 65557 gives a lower bound of 0.
	/// </summary>
	[CLSCompliant(false)]
	public static long FindEndOfCentralDirectory(Stream stream, uint signature, int maxSearch)
	{
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentOutOfRangeException("stream");
		}
		if (!stream.CanRead)
		{
			throw new ArgumentOutOfRangeException("stream");
		}
		long length = stream.Length;
		if (length < 4L)
		{
			return -1L;
		}
		byte[] array = new byte[4];
		long lowerBound = Math.Max(0L, length - maxSearch);
		long position = length - 1L - 4L;
		stream.Position = position;
		stream.Read(array, 0, 4);
		uint value = BitConverter.ToUInt32(array, 0);

		bool found = value == signature;
		// Each step drops the top byte and adds the byte one position earlier as the new low byte,
		// so value always holds the little-endian uint that starts at position without reading 4
		// bytes again.
		while (!found && position > lowerBound)
		{
			value = (value << 8);
			position -= 1L;
			stream.Position = position;
			value += (uint)stream.ReadByte();

			found = (value == signature);
		}
		if (!found)
		{
			return -1L;
		}
		return position;
	}

	/// <summary>
	/// BitConverter uses the machine's byte order, which matches ZIP's little-endian fields on
	/// little-endian hosts; a short read throws ZipException.
	/// </summary>
	public static int ReadInt32(Stream stream)
	{
		byte[] array = new byte[4];
		if (stream.Read(array, 0, 4) != 4)
		{
			throw new ZipException();
		}
		return BitConverter.ToInt32(array, 0);
	}

	public static short ReadInt16(Stream stream)
	{
		byte[] array = new byte[4];
		if (stream.Read(array, 0, 2) != 2)
		{
			throw new ZipException();
		}
		return BitConverter.ToInt16(array, 0);
	}

	public ZipEntry AddDirectory(string directoryName) 
	{ 
		if(directoryName == null || directoryName.Length == 0) 
		{ 
			throw new ArgumentOutOfRangeException("directoryName"); 
		} 

		// Attributes are read from the real path before any name mapping, so the directory must
		// exist on disk.
		DirectoryInfo directoryInfo = new DirectoryInfo(directoryName); 
        FileAttributes fileAttributes = directoryInfo.Attributes; 
        if (this.nameMapper != null) 
        { 
            directoryName = this.nameMapper.TransformName(directoryName);
        } 
        // A directory entry has no data stream.
        return this.AddEntry(directoryName, null, false, fileAttributes); 
    } 

    public ZipEntry AddFile(string fileName) 
	{ 
        FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read); 
        FileInfo fileInfo = new FileInfo(fileName); 
        FileAttributes fileAttributes = fileInfo.Attributes; 
        if (this.nameMapper != null) 
        { 
            fileName = this.nameMapper.TransformName(fileName);
        } 
        // The entry receives the open file stream with closeStream true, so the entry is
        // responsible for closing it.
        return this.AddEntry(fileName, fileStream, true, fileAttributes); 
    } 


	public ZipEntry AddEntry(string entryName, Stream stream, bool closeStream, FileAttributes attributes)
	{
		// More than one colon is refused; "C:\a.txt" passes, but "C:\a:b" has two colons and
		// throws.
		if (entryName.IndexOf(':') != entryName.LastIndexOf(':'))
		{
			throw new ArgumentOutOfRangeException("entryName", "The entry name format is not recognized. This method does not open or write disc folders or volumes.");
		}
		// Normalising to forward slashes before the duplicate check means "Dir\a.txt" and
		// "dir/a.txt" clash.
		entryName = entryName.Replace('\\', '/');
		if (this.entriesByName.ContainsKey(entryName))
		{
			throw new ArgumentOutOfRangeException("The entry named '" + entryName + "' has already been stored here.");
		}
		ZipEntry entry = new ZipEntry(this, entryName, stream, closeStream, attributes);
		entry.CompressionLevel = this.compressionLevel;
		return this.RegisterEntry(entry);
	}

	public ZipEntry RegisterEntry(ZipEntry newEntry)
	{
		if (newEntry == null)
		{
			throw new ArgumentNullException("newEntry");
		}
		this.entries.Add(newEntry);
		// Dictionary.Add throws on a duplicate name, and by then the entry is already in the list.
		this.entriesByName.Add(newEntry.Name, newEntry);
		return newEntry;
	}

	public void RemoveEntry(string name)
	{
		// Repeats until IndexOfEntry reports -1, removing from both collections each time.
		int index = this.IndexOfEntry(name);
		while (index >= 0)
		{
			this.RemoveEntryAt(index);
			index = this.IndexOfEntry(name);
		}
	}

	public void RemoveEntryAt(int index)
	{
		if (index < 0 || index >= this.entries.Count)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		ZipEntry entry = this[index];
		this.entries.RemoveAt(index);
		this.entriesByName.Remove(entry.Name);
	}

	public void RemoveEntries(Regex pattern)
	{
		int i = 0;
		int count = this.entries.Count;
		while (i < count)
		{
			ZipEntry entry = this.entries[i]; 
			string text = entry.Name;
            if (pattern.IsMatch(text)) 
            { 
				this.entries.RemoveAt(i);
				this.entriesByName.Remove(text);
				// RemoveAt shifts later entries down, so i is stepped back and count reduced to
				// test the entry that now sits at the same index.
				i--;
				count--;
            } 
			i++; 
        } 
    } 


	public void ReplaceEntryStream(string name, Stream stream, bool closeStream)
	{
		ZipEntry entry = this[name];
		if (entry == null)
		{
			throw new ArgumentOutOfRangeException("name", "No Entry by that name.");
		}
		entry.SetDataStream(stream, closeStream);
	}

	/// <summary>
	/// Replaces the data of an existing entry, or adds a new entry when none has that name.
	/// </summary>
	public void SetEntryStream(string name, Stream stream, bool closeStream, FileAttributes attributes)
	{
		ZipEntry entry = this[name];
		if (entry != null)
		{
			entry.SetDataStream(stream, closeStream);
			return;
		}
		this.AddEntry(name, stream, closeStream, attributes);
	}

    public void SetEntryBytes(string name, byte[] data)
	{
		ZipEntry entry = this[name];
		if (entry == null)
		{
			throw new ArgumentOutOfRangeException("name", "No Entry by that name.");
		}
		// The entry is given closeStream true, so it owns the wrapping MemoryStream.
		MemoryStream memoryStream = new MemoryStream(data);
		entry.SetDataStream(memoryStream, true);
	}

	public void Save(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentOutOfRangeException("stream");
		}
		if (fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException("filename");
		}
		this.SaveToFile(fileName, false);
	}

	public void SaveToFile(string fileName, bool createDirectory) 
	{ 
		if (fileName == null || fileName.Length == 0) 
		{ 
			throw new ArgumentOutOfRangeException("filename"); 
		} 

		if (createDirectory) 
        { 
			string fullPath = Path.GetFullPath (fileName); 
			string directoryName = Path.GetDirectoryName (fullPath); 
			if (!Directory.Exists (directoryName)) 
			{ 
				Directory.CreateDirectory (directoryName); 
			} 
        } 
        FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write); 
        try 
        { 
            this.SaveToStream(fileStream, false); 
        } 
        finally 
        { 
            if (fileStream != null) 
            { 
                fileStream.Close(); 
            } 
        } 
    }

	/// <summary>
	/// Writes all local entries, then the central directory, in list order.
	/// </summary>
	public void SaveToStream(Stream stream, bool closeStream)
	{
		Stream target = null;
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		// A non-seekable target is kept aside, and the archive is built in a MemoryStream and
		// copied to it at the end.
		if (!stream.CanSeek)
		{
			target = stream;
			stream = new MemoryStream();
		}
		int i = 0;
		int count = this.entries.Count;
		while (i < count)
		{
			ZipEntry entry = this.entries[i];
			entry.WriteEntry(stream);
			i++;
		}
		this.WriteCentralDirectory(stream);
		if (target != null)
		{
			stream.Position = 0L;
			((MemoryStream)stream).WriteTo(target);
			stream.Close();
			stream = target;
		}
		// This closes the caller's stream, including the original target when buffering was used.
		if (closeStream)
		{
			stream.Close();
		}
	}

	public void LoadFromFile(string fileName)
	{
		if (fileName == null || fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException("filename");
		}
		FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		try
		{
			this.LoadFromStream(fileStream, false);
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
		}
	}

	public void LoadFromStream(Stream stream, bool closeStream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		// 101010256 is the ZIP end-of-central-directory signature; 65557 allows for the 22-byte
		// record plus a comment of up to 65535 bytes.
		long endPosition = ZipArchive.FindEndOfCentralDirectory(stream, 101010256u, 65557);
		if (endPosition < 0L)
		{
			throw new ZipException();
		}
		// Skips the signature, the two disk numbers and the two entry counts (12 bytes) to reach
		// the central directory size.
		stream.Position = endPosition + 12L;
		int directorySize = ZipArchive.ReadInt32(stream);
		// The central directory sits just before the end record, so its start is the record offset
		// minus its size.
		long position = endPosition - directorySize;
		stream.Position = position;
		this.ReadCentralDirectory(stream);
		this.ReadEntries(stream);
	}

	/// <summary>
	/// Each entry's stream is closed before both collections are emptied.
	/// </summary>
	public void Clear()
	{
		int index = 0; 
        int count = this.entries.Count; 
        while (index < count) 
        { 
            ZipEntry entry = this.entries[index]; 
            entry.CloseStream(); 
            index++; 
        } 
		this.entries.Clear();
		this.entriesByName.Clear();
		this.entriesByName = null;
	}

	public int IndexOfEntry(string name)
	{
		ZipEntry value = null;
		int index;
		// The name lookup finds the entry object, and a reference scan of the list then gives its
		// position.
		if (!this.entriesByName.TryGetValue(name, out value))
		{
			index = -1;
		} else
        { 
            index = 0; 
			int count = this.entries.Count; 
			while (index < count) 
			{ 
				if (this.entries[index] == value) 
				{ 
					break;
				} 
				index++; 
			} 
			if (index == count)
			{
				index = -1;
			}
        } 
		return index;
	}

	public int FindIndex(Regex pattern)
	{
		int i = 0;
		int count = this.entries.Count;
		while (i < count)
		{
			ZipEntry entry = this.entries[i];
			string text = entry.Name;
			if (pattern.IsMatch(text))
			{
				return i;
			}
			i++;
		}
		return -1;
	}

	private void WriteCentralDirectory(Stream stream)
	{
		// The start offset is recorded here so the end record can store both the directory's size
		// and its start.
		long position = stream.Position;
		int i = 0;
		int count = this.entries.Count;
		while (i < count)
		{
			ZipEntry entry = this.entries[i];
			entry.WriteCentralHeader(stream);
			i++;
		}
		this.WriteEndOfCentralDirectory(stream, position);
	}

	private void WriteEndOfCentralDirectory(Stream stream, long directoryStart)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("outstream");
		}
		int directorySize = (int)(stream.Position - directoryStart);
		// Record layout: signature, two zero disk numbers, the entry count twice (this disk and
		// total), directory size, directory offset, and a zero comment length.
		stream.Write(BitConverter.GetBytes(101010256), 0, 4);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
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
			throw new ArgumentNullException("instream");
		}
		// 33639248 is the central file header signature; the loop stops at the first 4 bytes that
		// differ, normally the end record's signature.
		while (ZipArchive.ReadInt32(stream) == 33639248)
		{
			ZipEntry entry = new ZipEntry(this);
			entry.ReadCentralHeader(stream);
			this.entries.Add(entry);
		}
	}

	/// <summary>
	/// Second pass over the headers already read: each entry reads its local data, and only then is
	/// its name added to the index.
	/// </summary>
	private void ReadEntries(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentOutOfRangeException("outstream", "Archive streams must be seekable");
		}
		if (!stream.CanRead)
		{
			throw new ArgumentOutOfRangeException("outstream", "archive streams must be readable");
		}
		int i = 0;
		int count = this.entries.Count;
		while (i < count)
		{
			ZipEntry entry = this.entries[i];
			entry.ReadHeader(stream, this.closeStreams);
			this.entriesByName.Add(entry.Name, entry);
			i++;
		}
	}

	public ZipArchive Clone()
	{
		// MemberwiseClone copies the settings, then fresh collections replace the shared ones so
		// the two archives do not share entry lists.
		ZipArchive archive = (ZipArchive)base.MemberwiseClone();
		archive.entries = new List<ZipEntry>();
		archive.entriesByName = new Dictionary<string,ZipEntry>();
		int i = 0;
		int count = this.entries.Count;
		while (i < count)
		{
			ZipEntry entry = this.entries[i];
			// Each entry is cloned rather than shared before it is registered.
			entry = entry.Clone();
			archive.RegisterEntry(entry);
			i++;
		}
		return archive;
	}

	public void Dispose()
	{
		if (this.entries != null)
		{
			int i = 0;
			int count = this.entries.Count;
			while (i < count)
			{
				ZipEntry entry = this.entries[i];
				entry.Dispose();
				i++;
			}
		}
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The finalizer only runs Dispose when the entry list is still present.
	/// </summary>
	~ZipArchive()
	{
		if (this.entries != null)
		{
			this.Dispose();
		}
	}
}
