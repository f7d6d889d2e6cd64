using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Spire.Compression;

internal partial class ZipArchive : IDisposable, IEnumerable
{
	[ThreadStatic]
	private static byte[] buffer;
	private IStringTransformer mapper;
	private bool useCustomStream;

	/// <summary>
	/// The delegate used to create the stream that compresses the data of each entry.
	/// </summary>
	public CompressorFactory Factory;

	/// <summary>
	/// Indicates a delegate for a method used to create a new stream for storing compressed data for each record in the archive.
	/// </summary>
	/// <param name="stream">The stream that will contain the compressed data for the record.</param>
	/// <returns>The stream used to store data for the record.</returns>
	public delegate Stream CompressorFactory(Stream stream);

	/// <summary>
	/// Gets the record stored at specified index in the archive.
	/// </summary>
	/// <param name="index">The index of the record in the archive to return.</param>
	/// <returns>Returns the record stored at the specified index of the archive.</returns>
	/// <exception cref="ArgumentOutOfRangeException">Thrown if index is an invalid index into the records stored in the archive.</exception>
	public ZipEntry this[int index]
	{
		get
		{
			if (index < 0 || index >= entries.Count)
			{
				throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 3));
			}
			return entries[index];
		}
	}

	/// <summary>
	/// Returns the record stored in the archive that matches the specified file name.
	/// </summary>
	/// <param name="name">The record name to search for in the archive.</param>
	/// <returns>Returns the matching record. Returns null if no match could be found.</returns>
	public ZipEntry GetEntry(string name)
	{
		ZipEntry entry;
		entriesByName.TryGetValue(name, out entry);
		return entry;
	}

	/// <summary>
	/// Gets the number of records stored in the archive.
	/// </summary>
	public int Count
	{
		get
		{
			if (entries == null)
			{
				return 0;
			}
			return entries.Count;
		}
	}

	/// <summary>
	/// Gets or sets the mapper applied to the names of files and directories added from disk.
	/// </summary>
	public IStringTransformer Mapper
	{
		get
		{
			return mapper;
		}
		set
		{
			mapper = value;
		}
	}

	/// <summary>
	/// Gets or sets the compression level to use when compressing newly added records.
	/// </summary>
	public CompressionLevel Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	/// <summary>
	/// Gets or sets whether the records are compressed (default is true).
	/// </summary>
	public bool CompressEntries
	{
		get
		{
			return compressEntries;
		}
		set
		{
			compressEntries = value;
		}
	}

	/// <summary>
	/// Gets or sets whether the library's own compressing stream is used instead of a deflate stream.
	/// </summary>
	public bool UseCustomStream
	{
		get
		{
			return useCustomStream;
		}
		set
		{
			useCustomStream = value;
		}
	}

	/// <summary>
	/// Searches backwards from the end of the stream for the given signature.
	/// </summary>
	/// <param name="stream">The stream to read.</param>
	/// <param name="signature">The signature to look for.</param>
	/// <param name="maxScan">The number of bytes from the end of the stream to search.</param>
	/// <returns>The position of the signature, or -1 if it was not found.</returns>
	[CLSCompliant(false)]
	public static long LocateCentralDirectory(Stream stream, uint signature, int maxScan)
	{
		int key = 15;
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
		}
		if (!stream.CanRead)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
		}
		long length = stream.Length;
		if (length < 4L)
		{
			return -1L;
		}
		byte[] bytes = new byte[4];
		long lowerBound = Math.Max(0L, length - maxScan);
		long position = length - 1L - 4L;
		stream.Position = position;
		stream.Read(bytes, 0, 4);
		uint value = BitConverter.ToUInt32(bytes, 0);
		bool found = value == signature;
		while (!found && position > lowerBound)
		{
			value <<= 8;
			position--;
			stream.Position = position;
			value += (uint)stream.ReadByte();
			found = value == signature;
		}
		if (found)
		{
			return position;
		}
		return -1L;
	}

	public static int ReadInt32(Stream stream)
	{
		int key = 16;
		EnsureBuffer();
		if (stream.Read(buffer, 0, 4) != 4)
		{
			throw new ArchiveException(WelriTec.BookmarkStart.b("", key));
		}
		return BitConverter.ToInt32(buffer, 0);
	}

	public static short ReadInt16(Stream stream)
	{
		int key = 0;
		EnsureBuffer();
		if (stream.Read(buffer, 0, 2) != 2)
		{
			throw new ArchiveException(WelriTec.BookmarkStart.b("", key));
		}
		return BitConverter.ToInt16(buffer, 0);
	}

	public static void EnsureBuffer()
	{
		if (buffer == null)
		{
			buffer = new byte[4];
		}
	}

	private List<ZipEntry> entries = new List<ZipEntry>();
	private Dictionary<string, ZipEntry> entriesByName = new Dictionary<string, ZipEntry>();
	private bool compressEntries = true;
	/// <summary>
	/// The compression level to use when writing files to the archive.
	/// (Files added after setting this property are not effected.)
	/// </summary>
	private CompressionLevel level = CompressionLevel.Best;

	/// <summary>
	/// Creates a new archive using the default compressor as the stream generator.
	/// </summary>
	public ZipArchive()
	{
		Factory = new CompressorFactory(CreateCompressor);
	}

	static ZipArchive()
	{
		buffer = new byte[4];
	}

	private Stream CreateCompressor(Stream stream)
	{
		if (useCustomStream)
		{
			return new CompressionStream(CompressionLevel.Best, stream);
		}
		return new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true);
	}

	/// <summary>
	/// Adds a directory entry to the archive based on the specified directory.
	/// </summary>
	/// <param name="name">The name of the directory to add to the archive.</param>
	/// <returns>The newly added directory entry.</returns>
	public ZipEntry AddDirectory(string name)
	{
		int key = 6;
		if (name == null || name.Length == 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
		}
		DirectoryInfo info = new DirectoryInfo(name);
		FileAttributes attributes = info.Attributes;
		if (mapper != null)
		{
			name = mapper.Transform(name);
		}
		return AddEntry(name, null, false, attributes);
	}

	/// <summary>
	/// Adds a file to the archive based on the specified file name.
	/// </summary>
	/// <param name="fileName">The name of the file, including any path, to add to the archive.</param>
	/// <returns>The newly added entry.</returns>
	public ZipEntry AddFile(string fileName)
	{
		Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		FileInfo info = new FileInfo(fileName);
		FileAttributes attributes = info.Attributes;
		if (mapper != null)
		{
			fileName = mapper.Transform(fileName);
		}
		return AddEntry(fileName, stream, true, attributes);
	}

	/// <summary>
	/// Adds to the archive an entry that will be named as specified, using the provided stream object.
	/// </summary>
	/// <param name="name">The name of the entry to add.</param>
	/// <param name="stream">The stream from which to read the actual data to be used for the entry.</param>
	/// <param name="closeStream">Indicates whether the stream should be closed when the archive is closed.</param>
	/// <param name="attributes">The file attributes to be set on the entry being added.</param>
	/// <returns>The entry newly added.</returns>
	public ZipEntry AddEntry(string name, Stream stream, bool closeStream, FileAttributes attributes)
	{
		int key = 7;
		name = name.Replace('\\', '/');
		if (name.IndexOf(':') != name.LastIndexOf(':'))
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key) + name + WelriTec.BookmarkStart.b("", key));
		}
		if (entriesByName.ContainsKey(name))
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		}
		ZipEntry entry = new ZipEntry(this, name, stream, closeStream, attributes);
		entry.CompressionLevel = level;
		return Register(entry);
	}

	/// <summary>
	/// Adds a file to the archive, using the specified name and the bytes in the specified byte array for content.
	/// </summary>
	/// <param name="name">The name of the file to add to the archive.</param>
	/// <param name="data">The data to use for the file.</param>
	/// <returns>The entry newly added.</returns>
	public ZipEntry AddBytes(string name, byte[] data)
	{
		MemoryStream stream = new MemoryStream(data);
		return AddEntry(name, stream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Adds the provided record to the archive.
	/// </summary>
	/// <param name="entry">The record to add to the archive.</param>
	/// <returns>The record added to the archive.</returns>
	/// <exception cref="System.ArgumentNullException">Thrown if the argument is null.</exception>
	public ZipEntry Register(ZipEntry entry)
	{
		int key = 18;
		if (entry == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
		}
		entries.Add(entry);
		entriesByName.Add(entry.FileName, entry);
		return entry;
	}

	/// <summary>
	/// Removes the specified record from the archive, if it is present.
	/// </summary>
	/// <param name="name">The full file name of the record to be removed from the archive.</param>
	public void RemoveEntry(string name)
	{
		int index = IndexOfEntry(name);
		if (index < 0)
		{
			return;
		}
		RemoveEntryAt(index);
	}

	/// <summary>
	/// Removes the specified record from the archive.
	/// </summary>
	/// <param name="index">The zero based index of the record in the archive to remove.</param>
	/// <exception cref="ArgumentOutOfRangeException">Thrown if the index is not valid.</exception>
	public void RemoveEntryAt(int index)
	{
		int key = 18;
		if (index < 0 || index >= entries.Count)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
		}
		ZipEntry entry = this[index];
		entries.RemoveAt(index);
		entriesByName.Remove(entry.FileName);
	}

	/// <summary>
	/// Removes records from the archive whose file names match the specified regular expression.
	/// </summary>
	/// <param name="pattern">The regular expression to use when matching file names.</param>
	public void RemoveMatching(Regex pattern)
	{
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			ZipEntry entry = entries[i];
			string name = entry.FileName;
			if (pattern.IsMatch(name))
			{
				entries.RemoveAt(i);
				entriesByName.Remove(name);
				i--;
				count--;
			}
		}
	}

	/// <summary>
	/// Replaces the content of the entry with the specified name by the specified stream.
	/// </summary>
	/// <param name="name">The name and path of the entry in the archive.</param>
	/// <param name="stream">The stream to use as content for the entry.</param>
	/// <param name="closeStream">Indicates whether the stream should be closed when the archive is closed.</param>
	public void UpdateEntry(string name, Stream stream, bool closeStream)
	{
		int key = 18;
		ZipEntry entry = GetEntry(name);
		if (entry == null)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		}
		entry.SetStream(stream, closeStream);
	}

	/// <summary>
	/// Updates the content of the entry with the specified name, or adds a new entry if there is none with that name.
	/// </summary>
	/// <param name="name">The name of the entry to insert or update.</param>
	/// <param name="stream">The stream to use as content for the entry.</param>
	/// <param name="closeStream">Indicates whether the stream should be closed when the archive is closed.</param>
	/// <param name="attributes">The file attributes for a newly added entry.</param>
	public void UpdateOrAdd(string name, Stream stream, bool closeStream, FileAttributes attributes)
	{
		ZipEntry entry = GetEntry(name);
		if (entry != null)
		{
			entry.SetStream(stream, closeStream);
			return;
		}
		AddEntry(name, stream, closeStream, attributes);
	}

	/// <summary>
	/// Replaces the content of the entry with the specified name by the bytes in the byte array.
	/// </summary>
	/// <param name="name">The name of the entry to update.</param>
	/// <param name="data">The data to use as content for the entry.</param>
	public void UpdateBytes(string name, byte[] data)
	{
		int key = 15;
		ZipEntry entry = GetEntry(name);
		if (entry == null)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		}
		MemoryStream stream = new MemoryStream(data);
		entry.SetStream(stream, true);
	}

	/// <summary>
	/// Writes the archive to the specified file.
	/// </summary>
	/// <param name="fileName">The path of the file to write.</param>
	public void SaveFile(string fileName)
	{
		int key = 6;
		if (fileName == null || fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
		}
		WriteFile(fileName, false);
	}

	/// <summary>
	/// Writes the archive to the specified file.
	/// </summary>
	/// <param name="fileName">The path of the file to write.</param>
	/// <param name="createDirectory">true to create the directory of the file if it does not exist.</param>
	public void WriteFile(string fileName, bool createDirectory)
	{
		int key = 18;
		if (fileName == null || fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
		}
		if (createDirectory)
		{
			string fullPath = Path.GetFullPath(fileName);
			string directory = Path.GetDirectoryName(fullPath);
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
		}
		using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
		{
			WriteStream(stream, false);
		}
	}

	/// <summary>
	/// Writes the archive to the specified stream.
	/// </summary>
	/// <param name="stream">The stream to which the archive is written. It must be writeable, but it does not have to be seekable.</param>
	/// <param name="closeStream">Using true will close the stream thus invalidating it for future use.</param>
	public void WriteStream(Stream stream, bool closeStream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		Stream target = null;
		if (!stream.CanSeek)
		{
			target = stream;
			stream = new MemoryStream();
		}
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			ZipEntry entry = entries[i];
			entry.WriteEntry(stream);
		}
		WriteCentralDirectory(stream);
		if (target != null)
		{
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

	/// <summary>
	/// Reads an archive from a file.
	/// </summary>
	/// <param name="fileName">The name of the file to read, including an absolute or relative path.</param>
	public void LoadFile(string fileName)
	{
		int key = 19;
		if (fileName == null || fileName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
		}
		using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
		{
			ReadArchive(stream, false);
		}
	}

	/// <summary>
	/// Reads the records of an archive from the specified stream.
	/// </summary>
	/// <param name="stream">The stream to read, which must be readable and seekable.</param>
	/// <param name="closeStream">Not used.</param>
	/// <exception cref="ArchiveException">Thrown when the end of the central directory cannot be found.</exception>
	public void ReadArchive(Stream stream, bool closeStream)
	{
		int key = 9;
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
		}
		long position = LocateCentralDirectory(stream, 101010256u, 65557);
		if (position < 0L)
		{
			throw new ArchiveException(WelriTec.BookmarkStart.b("", key));
		}
		stream.Position = position + 12L;
		int size = ReadInt32(stream);
		long start = position - size;
		stream.Position = start;
		ReadCentralDirectory(stream);
		ReadEntries(stream);
	}

	/// <summary>
	/// Closes the streams of all records and clears the archive.
	/// </summary>
	public void ReleaseEntries()
	{
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			ZipEntry entry = entries[i];
			entry.CloseStream();
		}
		entries.Clear();
		entriesByName.Clear();
		entriesByName = null;
	}

	/// <summary>
	/// Returns the index of the record with the specified name, or -1 if there is none.
	/// </summary>
	public int IndexOfEntry(string name)
	{
		int index = -1;
		ZipEntry entry;
		if (entriesByName.TryGetValue(name, out entry))
		{
			int count = entries.Count;
			for (int i = 0; i < count; i++)
			{
				if (ReferenceEquals(entries[i], entry))
				{
					index = i;
					break;
				}
			}
		}
		return index;
	}

	/// <summary>
	/// Returns the index of the first record whose file name matches the specified regular expression, or -1 if there is none.
	/// </summary>
	public int CountMatching(Regex pattern)
	{
		int index = -1;
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			ZipEntry entry = entries[i];
			string name = entry.FileName;
			if (pattern.IsMatch(name))
			{
				index = i;
				break;
			}
		}
		return index;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return entries.GetEnumerator();
	}

	private void WriteCentralDirectory(Stream stream)
	{
		long start = stream.Position;
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			ZipEntry entry = entries[i];
			entry.WriteCentralHeader(stream);
		}
		WriteEndOfCentralDirectory(stream, start);
	}

	/// <summary>
	/// Writes the end of central directory record to the output stream.
	/// </summary>
	/// <param name="stream">The stream to which the record is written.</param>
	/// <param name="start">The position in the stream where the central directory begins.</param>
	private void WriteEndOfCentralDirectory(Stream stream, long start)
	{
		int key = 8;
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
		}
		int size = (int)(stream.Position - start);
		stream.Write(BitConverter.GetBytes(101010256), 0, 4);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
		byte[] count = BitConverter.GetBytes((short)entries.Count);
		stream.Write(count, 0, 2);
		stream.Write(count, 0, 2);
		stream.Write(BitConverter.GetBytes(size), 0, 4);
		stream.Write(BitConverter.GetBytes((int)start), 0, 4);
		stream.WriteByte(0);
		stream.WriteByte(0);
	}

	private void ReadCentralDirectory(Stream stream)
	{
		int key = 2;
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
		}
		while (ReadInt32(stream) == 33639248)
		{
			ZipEntry entry = new ZipEntry(this);
			entry.ReadCentralHeader(stream);
			entries.Add(entry);
		}
	}

	private void ReadEntries(Stream stream)
	{
		int key = 17;
		if (stream == null)
		{
			throw new ArgumentNullException();
		}
		if (!stream.CanSeek || !stream.CanRead)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		}
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			ZipEntry entry = entries[i];
			entry.OpenEntry(stream, compressEntries);
			entriesByName.Add(entry.FileName, entry);
		}
	}

	/// <summary>
	/// Creates a clone of the current archive. In doing so a deep clone of the records list is also created.
	/// </summary>
	/// <returns>An identical clone of the archive.</returns>
	public ZipArchive Clone()
	{
		ZipArchive copy = (ZipArchive)MemberwiseClone();
		copy.entries = new List<ZipEntry>();
		copy.entriesByName = new Dictionary<string, ZipEntry>();
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			ZipEntry entry = entries[i];
			entry = entry.Clone();
			copy.Register(entry);
		}
		return copy;
	}

	/// <summary>
	/// Disposes the records of the archive.
	/// </summary>
	public void Dispose()
	{
		if (entries == null)
		{
			return;
		}
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			ZipEntry entry = entries[i];
			entry.Dispose();
		}
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Finalizes the archive, ensuring its records are released.
	/// </summary>
	~ZipArchive()
	{
		if (entries != null)
		{
			Dispose();
		}
	}
}
