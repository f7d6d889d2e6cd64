/*
 * Reads and writes a binary link block that opens with four 32-bit words: a version word that must
 * match a fixed value, flags, an update option and a reserved word that must be zero. Unless the
 * flags are 0 or 8, the block continues with three length-prefixed path entries, an indicator
 * word, a 16-byte header and five more words. The stream constructor loads the whole stream and
 * passes it to ProcessBlock, and Serialize writes the fields back in the same order. The nested
 * PathEntry wraps a 16-byte EntryHeader plus raw bytes, and can write a path to a compound-file
 * stream.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal class Archive2 : BinaryCodec2
{
	private const int Signature = 33554433;
	private const int EmptyValue = 0;
	/// <summary>
	/// Equals the five 4-byte words that both WriteHeader overloads emit.
	/// </summary>
	private const int HeaderSize = 20;
	private const int InvalidIndicator = -1;
	private const int EmbeddedFlag = 8;
	private const int LinkedFlag = 1;
	/// <summary>
	/// Cached block size; zero means it has not been set yet, which makes GetSize fall back to the
	/// fixed header size.
	/// </summary>
	private int size;
	private int version;
	private int flags;
	private int linkUpdateOption;
	private int reserved1;
	private int reservedEntrySize;
	private PathEntry reservedEntry;
	private int relativeEntrySize;
	private PathEntry relativeEntry;
	private int absoluteEntrySize;
	private PathEntry absoluteEntry;
	private int headerIndicator;
	private EntryHeader entryHeader;
	private int reservedName;
	private int reserved2;
	private int localUpdateTime;
	private int localCheckTime;
	private int remoteUpdateTime;
	private string path = string.Empty;

	/// <summary>
	/// Caches on first use, so it reports the parsed buffer length after ProcessBlock and 20
	/// otherwise; later field changes do not alter the cached value.
	/// </summary>
	internal override int GetSize()
	{
		if (size != 0)
		{
			return size;
		}
		size = 20;
		return size;
	}

	internal Archive2(StorageStream stream)
	{
		// The whole stream is read as one block, and the cast to int limits it to what a single
		// array can hold.
		byte[] array = new byte[(int)stream.Length];
		stream.Read(array, 0, array.Length);
		ProcessBlock(array, 0);
	}

	/// <summary>
	/// Flags stay 0 here, so Serialize emits only the first four words for an instance built this
	/// way.
	/// </summary>
	internal Archive2(string filePath)
	{
		version = 33554433;
		reserved1 = 0;
		reservedEntrySize = 0;
		path = filePath;
		linkUpdateOption = 3;
	}

	internal override void ProcessBlock(byte[] buffer, int offset)
	{
		// Records the length of the whole buffer, not the number of bytes consumed from offset
		// onward.
		size = buffer.Length;
		version = ReadInt32(buffer, ref offset);
		if (version != 33554433)
		{
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		flags = ReadInt32(buffer, ref offset);
		linkUpdateOption = ReadInt32(buffer, ref offset);
		reserved1 = ReadInt32(buffer, ref offset);
		if (reserved1 != 0)
		{
			throw new InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		// A flags value of 0 or 8 ends the block after 16 bytes, and every later field keeps its
		// default.
		if (flags == 0 || flags == 8)
		{
			return;
		}
		reservedEntrySize = ReadInt32(buffer, ref offset);
		// A zero size means the entry is absent and reservedEntry stays null; the relative entry
		// follows the same rule.
		if (reservedEntrySize != 0)
		{
			byte[] array = ReadBytes(buffer, reservedEntrySize, ref offset);
			reservedEntry = new PathEntry(path);
			reservedEntry.ProcessBlock(array, 0);
		}
		relativeEntrySize = ReadInt32(buffer, ref offset);
		if (relativeEntrySize != 0)
		{
			byte[] array2 = ReadBytes(buffer, relativeEntrySize, ref offset);
			relativeEntry = new PathEntry(path);
			relativeEntry.ProcessBlock(array2, 0);
		}
		absoluteEntrySize = ReadInt32(buffer, ref offset);
		// The absolute entry is read even when its size is zero, in which case PathEntry receives
		// an empty array.
		byte[] array3 = ReadBytes(buffer, absoluteEntrySize, ref offset);
		absoluteEntry = new PathEntry(path);
		absoluteEntry.ProcessBlock(array3, 0);
		headerIndicator = ReadInt32(buffer, ref offset);
		if (headerIndicator == -1)
		{
			throw new InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		// Sixteen bytes is exactly EntryHeader.Size.
		byte[] array4 = ReadBytes(buffer, 16, ref offset);
		entryHeader = new EntryHeader();
		entryHeader.ProcessBlock(array4, 0);
		reservedName = ReadInt32(buffer, ref offset);
		reserved2 = ReadInt32(buffer, ref offset);
		localUpdateTime = ReadInt32(buffer, ref offset);
		localCheckTime = ReadInt32(buffer, ref offset);
		remoteUpdateTime = ReadInt32(buffer, ref offset);
	}

	internal override int Serialize(byte[] buffer, int offset)
	{
		Write(buffer, ref offset, version);
		Write(buffer, ref offset, flags);
		Write(buffer, ref offset, linkUpdateOption);
		Write(buffer, ref offset, reserved1);
		// Only flags equal to 0 end the output here. The method returns the buffer length rather
		// than the number of bytes written.
		if (flags == 0)
		{
			return buffer.Length;
		}
		Write(buffer, ref offset, reservedEntrySize);
		if (reservedEntrySize != 0)
		{
			// PathEntry.Serialize returns 0, so the offset is advanced by GetSize, which is 16
			// header bytes plus the data length.
			reservedEntry.Serialize(buffer, offset);
			offset += reservedEntry.GetSize();
		}
		Write(buffer, ref offset, relativeEntrySize);
		if (relativeEntrySize != 0)
		{
			relativeEntry.Serialize(buffer, offset);
			offset += relativeEntry.GetSize();
		}
		Write(buffer, ref offset, absoluteEntrySize);
		// Whenever flags are nonzero this requires absoluteEntry and entryHeader to be set,
		// because neither is checked for null.
		absoluteEntry.Serialize(buffer, offset);
		offset += absoluteEntry.GetSize();
		Write(buffer, ref offset, headerIndicator);
		entryHeader.Serialize(buffer, offset);
		offset += entryHeader.GetSize();
		Write(buffer, ref offset, reservedName);
		Write(buffer, ref offset, reserved2);
		Write(buffer, ref offset, localUpdateTime);
		Write(buffer, ref offset, localCheckTime);
		Write(buffer, ref offset, remoteUpdateTime);
		return buffer.Length;
	}

	/// <summary>
	/// Writes the four leading words plus reservedEntrySize as 20 bytes; the CompoundFileStream
	/// overload below is identical except for the stream type.
	/// </summary>
	internal void WriteHeader(StorageStream stream)
	{
		int num = 0;
		byte[] array = new byte[20];
		Write(array, ref num, version);
		Write(array, ref num, flags);
		Write(array, ref num, linkUpdateOption);
		Write(array, ref num, reserved1);
		Write(array, ref num, reservedEntrySize);
		stream.Write(array, 0, array.Length);
	}

	internal void WriteHeader(CompoundFileStream stream)
	{
		int num = 0;
		byte[] array = new byte[20];
		Write(array, ref num, version);
		Write(array, ref num, flags);
		Write(array, ref num, linkUpdateOption);
		Write(array, ref num, reserved1);
		Write(array, ref num, reservedEntrySize);
		stream.Write(array, 0, array.Length);
	}

	private void WritePadding(CompoundFileStream stream, int count)
	{
		byte[] array = new byte[count];
		stream.Write(array, 0, count);
	}

	/// <summary>
	/// Writes a 4-byte byte count followed by the ASCII bytes, so an empty string produces only the
	/// count. ASCIIEncoding replaces characters outside ASCII with '?'.
	/// </summary>
	private void WriteString(CompoundFileStream stream, string text)
	{
		byte[] array = new byte[4];
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		int num = 0;
		byte[] bytes = aSCIIEncoding.GetBytes(text);
		Write(array, ref num, bytes.Length);
		stream.Write(array, 0, array.Length);
		if (bytes.Length > 0)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
	}

	private class PathEntry : BinaryCodec2
	{
		private const int EmptyValue = 0;
		private const int PathMarker = -559022081;
		private const int LengthSize = 4;
		internal EntryHeader header;
		internal byte[] data;
		internal string path;

		[DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto)]
		public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string longPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int bufferLength);

		/// <summary>
		/// Returns 0 until data has been set, otherwise the data length plus the 16-byte header.
		/// </summary>
		internal override int GetSize()
		{
			if (data == null)
			{
				return 0;
			}
			return data.Length + 16;
		}

		internal PathEntry(string filePath)
		{
			path = filePath;
		}

		internal override void ProcessBlock(byte[] buffer, int offset)
		{
			header = new EntryHeader();
			header.ProcessBlock(buffer, offset);
			offset += header.GetSize();
			// The data length is derived from the buffer length, so this assumes offset is 0,
			// which is what every caller in Archive2 passes.
			int num = buffer.Length - header.GetSize();
			data = ReadBytes(buffer, num, ref offset);
		}

		internal override int Serialize(byte[] buffer, int offset)
		{
			header.Serialize(buffer, offset);
			offset += header.GetSize();
			Write(buffer, ref offset, data);
			return 0;
		}

		/// <summary>
		/// Writes a 4-byte length, a 16-byte header of default (zero) fields, the path as ASCII, a
		/// 4-byte marker, then the path as UTF-16. The length excludes its own 4 bytes; for a
		/// four-character path it is 16 + 4 + 4 + 8 = 32.
		/// </summary>
		internal void Save(CompoundFileStream stream, bool useShortPath)
		{
			header = new EntryHeader();
			byte[] array = new byte[16];
			header.Serialize(array, 0);
			ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
			UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
			string ansiPath = string.Empty;
			string unicodePath = string.Empty;
			if (!useShortPath)
			{
				ansiPath = path;
				unicodePath = path;
			}
			else
			{
				// GetShortPathName fills the builder with at most 255 characters, and the same
				// short form is used for both encodings.
				StringBuilder stringBuilder = new StringBuilder(255);
				GetShortPathName(path, stringBuilder, stringBuilder.Capacity);
				string shortPath = stringBuilder.ToString();
				ansiPath = shortPath;
				unicodePath = shortPath;
			}
			byte[] array2 = aSCIIEncoding.GetBytes(ansiPath);
			byte[] array3 = BitConverter.GetBytes(-559022081);
			// UnicodeEncoding with default settings produces little-endian UTF-16 and GetBytes
			// adds no byte-order mark.
			byte[] array4 = unicodeEncoding.GetBytes(unicodePath);
			int value = array.Length + array2.Length + array3.Length + array4.Length;
			int count = 4;
			stream.Write(BitConverter.GetBytes(value), 0, count);
			stream.Write(array, 0, array.Length);
			stream.Write(array2, 0, array2.Length);
			stream.Write(array3, 0, array3.Length);
			stream.Write(array4, 0, array4.Length);
		}
	}

	/// <summary>
	/// Packs an int, two shorts and a long into 4 + 2 + 2 + 8 = 16 bytes.
	/// </summary>
	private class EntryHeader : BinaryCodec2
	{
		internal const int Size = 16;
		internal int data1;
		internal short data2;
		internal short data3;
		internal long timestamp;

		internal override int GetSize()
		{
			return 16;
		}

		internal EntryHeader()
		{
		}

		internal override void ProcessBlock(byte[] buffer, int offset)
		{
			data1 = ReadInt32(buffer, ref offset);
			data2 = ReadInt16(buffer, ref offset);
			data3 = ReadInt16(buffer, ref offset);
			timestamp = ReadInt64(buffer, ref offset);
		}

		internal override int Serialize(byte[] buffer, int offset)
		{
			Write(buffer, ref offset, data1);
			Write(buffer, ref offset, data2);
			Write(buffer, ref offset, data3);
			Write(buffer, ref offset, timestamp);
			return 16;
		}
	}
}
