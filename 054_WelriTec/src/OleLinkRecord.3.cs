/*
 * Reads and writes a binary link record that describes either an embedded object or a link to an
 * external file, plus two helper codecs. OleLinkRecord parses a buffer as four fixed integers,
 * three optional length-prefixed monikers, a marker, a 16-byte LinkHeader and five reserved
 * integers. Each moniker is itself a LinkHeader followed by raw payload. Save writes a record
 * built from a type and path, adding relative and absolute monikers for links. SizedInt wraps one
 * 4-byte integer, and LinkTable parses an array of offsets followed by FormatRecord entries.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;

internal class OleLinkRecord : BinaryCodec
{
	private const int Signature = 33554433;

	private const int NoExtension = 0;

	private const int FixedLength = 20;

	private const int MissingMarker = -1;

	private const int EmbedFlags = 8;

	private const int LinkFlags = 1;

	private int length;

	private int version;

	private int flags;

	private int options;

	private int extension;

	private int sourceLength;

	private LinkMoniker sourceMoniker;

	private int relativeLength;

	private LinkMoniker relativeMoniker;

	private int absoluteLength;

	private LinkMoniker absoluteMoniker;

	private int marker;

	private LinkHeader header;

	private int reserved1;

	private int reserved2;

	private int reserved3;

	private int reserved4;

	private int reserved5;

	private OleLinkType linkType;

	private string path = string.Empty;

	/// <summary>
	/// Until Deserialize records the buffer length, the record reports the 20-byte fixed part: four
	/// integers plus the source length field.
	/// </summary>
	internal override int Size
	{
		get
		{
			if (length == 0)
			{
				length = FixedLength;
			}
			return length;
		}
	}

	/// <summary>
	/// Reads the whole stream into one buffer and parses it from offset zero.
	/// </summary>
	internal OleLinkRecord(NamedStream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		Deserialize(array, 0);
	}

	/// <summary>
	/// An Embed record gets flags 8 and keeps an empty path. Any other type gets flags 1, options 3
	/// and the given path, which Save(ByteSink) later splits into monikers.
	/// </summary>
	internal OleLinkRecord(OleLinkType type, string linkPath)
	{
		linkType = type;
		version = Signature;
		extension = NoExtension;
		sourceLength = 0;
		if (type == OleLinkType.Embed)
		{
			flags = EmbedFlags;
			return;
		}
		flags = LinkFlags;
		path = linkPath;
		options = 3;
	}

	/// <summary>
	/// Fields are read in order, each ReadInt32 advancing offset by four. The signature and
	/// extension checks come first, so a buffer that fails them throws before anything else is
	/// parsed.
	/// </summary>
	internal override void Deserialize(byte[] data, int offset)
	{
		length = data.Length;
		version = ReadInt32(data, ref offset);
		if (version != Signature)
		{
			throw new InvalidDataException(ColumnCollection.DecodeText("", 13));
		}
		flags = ReadInt32(data, ref offset);
		options = ReadInt32(data, ref offset);
		extension = ReadInt32(data, ref offset);
		if (extension != NoExtension)
		{
			throw new InvalidDataException(ColumnCollection.DecodeText("", 13));
		}
		// Flags 0, 8 and 12 mark records that carry only the 16-byte fixed part, so parsing stops
		// there.
		if (flags == 0 || flags == EmbedFlags || flags == 12)
		{
			return;
		}
		// A buffer that ends right after the fixed part is accepted as is. For example, a length
		// of 20 gives 16 + 4 >= 20.
		if (offset + 4 >= length)
		{
			return;
		}
		sourceLength = ReadInt32(data, ref offset);
		// A moniker is parsed only when its bytes fit strictly inside the buffer. Otherwise the
		// length is still consumed but its bytes are not skipped, so the next length is read from
		// where the moniker would have started.
		if (sourceLength != 0 && offset + sourceLength < length)
		{
			byte[] sourceData = ReadBytes(data, sourceLength, ref offset);
			sourceMoniker = new LinkMoniker(path);
			sourceMoniker.Deserialize(sourceData, 0);
		}
		relativeLength = ReadInt32(data, ref offset);
		if (relativeLength != 0 && offset + relativeLength < length)
		{
			byte[] relativeData = ReadBytes(data, relativeLength, ref offset);
			relativeMoniker = new LinkMoniker(path);
			relativeMoniker.Deserialize(relativeData, 0);
		}
		absoluteLength = ReadInt32(data, ref offset);
		if (absoluteLength != 0 && offset + absoluteLength < length)
		{
			byte[] absoluteData = ReadBytes(data, absoluteLength, ref offset);
			absoluteMoniker = new LinkMoniker(path);
			absoluteMoniker.Deserialize(absoluteData, 0);
		}
		marker = ReadInt32(data, ref offset);
		if (marker == MissingMarker)
		{
			throw new InvalidDataException(ColumnCollection.DecodeText("", 13));
		}
		// The 16 bytes after the marker form a LinkHeader: an int, two shorts and a long.
		byte[] headerData = ReadBytes(data, 16, ref offset);
		header = new LinkHeader();
		header.Deserialize(headerData, 0);
		reserved1 = ReadInt32(data, ref offset);
		reserved2 = ReadInt32(data, ref offset);
		reserved3 = ReadInt32(data, ref offset);
		reserved4 = ReadInt32(data, ref offset);
		reserved5 = ReadInt32(data, ref offset);
	}

	/// <summary>
	/// The result is the buffer length, not the number of bytes written. With flags 0 only the four
	/// leading integers are written.
	/// </summary>
	internal override int Serialize(byte[] data, int offset)
	{
		Write(data, ref offset, version);
		Write(data, ref offset, flags);
		Write(data, ref offset, options);
		Write(data, ref offset, extension);
		if (flags == 0)
		{
			return data.Length;
		}
		Write(data, ref offset, sourceLength);
		if (sourceLength != 0)
		{
			sourceMoniker.Serialize(data, offset);
			// LinkMoniker.Serialize returns 0, so the offset is advanced by the moniker's Size,
			// which is its payload plus the 16-byte header.
			offset += sourceMoniker.Size;
		}
		Write(data, ref offset, relativeLength);
		if (relativeLength != 0)
		{
			relativeMoniker.Serialize(data, offset);
			offset += relativeMoniker.Size;
		}
		Write(data, ref offset, absoluteLength);
		absoluteMoniker.Serialize(data, offset);
		offset += absoluteMoniker.Size;
		Write(data, ref offset, marker);
		header.Serialize(data, offset);
		offset += header.Size;
		Write(data, ref offset, reserved1);
		Write(data, ref offset, reserved2);
		Write(data, ref offset, reserved3);
		Write(data, ref offset, reserved4);
		Write(data, ref offset, reserved5);
		return data.Length;
	}

	/// <summary>
	/// The buffer is sized for 20 bytes and is always written whole. For Embed, that is the four
	/// integers plus sourceLength. For any other type the method returns before writing to the
	/// stream.
	/// </summary>
	internal void Save(NamedStream stream)
	{
		int offset = 0;
		byte[] buffer = new byte[FixedLength];
		Write(buffer, ref offset, version);
		Write(buffer, ref offset, flags);
		Write(buffer, ref offset, options);
		Write(buffer, ref offset, extension);
		if (linkType != OleLinkType.Embed)
		{
			return;
		}
		Write(buffer, ref offset, sourceLength);
		stream.Write(buffer, 0, buffer.Length);
	}

	/// <summary>
	/// Always writes the 20-byte fixed part. Only Link records continue with four zero bytes and
	/// two monikers: one holding the file name, one holding the short form of the full path. Blocks
	/// of zeros follow in the sizes of a LinkHeader and five reserved integers.
	/// </summary>
	internal void Save(ByteSink sink)
	{
		int offset = 0;
		byte[] buffer = new byte[FixedLength];
		Write(buffer, ref offset, version);
		Write(buffer, ref offset, flags);
		Write(buffer, ref offset, options);
		Write(buffer, ref offset, extension);
		Write(buffer, ref offset, sourceLength);
		sink.Write(buffer, 0, buffer.Length);
		if (linkType != OleLinkType.Link)
		{
			return;
		}
		int padding = 4;
		WritePadding(sink, padding);
		// The file name is the text after the last backslash. "C:\docs\a.xls" gives "a.xls", and a
		// path with no backslash is used whole.
		string[] parts = path.Split(new char[1]
		{
			'\\'
		});
		string fileName = parts[parts.Length - 1];
		relativeMoniker = new LinkMoniker(fileName);
		relativeMoniker.Save(sink, false);
		absoluteMoniker = new LinkMoniker(path);
		absoluteMoniker.Save(sink, true);
		WritePadding(sink, 16);
		WritePadding(sink, padding);
		WritePadding(sink, padding);
		WritePadding(sink, padding);
		WritePadding(sink, padding);
		WritePadding(sink, padding);
	}

	private void WritePadding(ByteSink sink, int count)
	{
		byte[] array = new byte[count];
		sink.Write(array, 0, count);
	}

	/// <summary>
	/// Writes a 4-byte length prefix followed by the ASCII bytes. An empty string produces only the
	/// prefix.
	/// </summary>
	private void WriteAnsiString(ByteSink sink, string text)
	{
		byte[] array = new byte[4];
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		int offset = 0;
		byte[] bytes = aSCIIEncoding.GetBytes(text);
		Write(array, ref offset, bytes.Length);
		sink.Write(array, 0, array.Length);
		if (bytes.Length > 0)
		{
			sink.Write(bytes, 0, bytes.Length);
		}
	}

	/// <summary>
	/// Holds one path moniker. When parsed, it is a LinkHeader plus the remaining bytes kept as an
	/// opaque payload. When saved, it is a size field, a header, the ASCII path, a fixed 4-byte
	/// mark and the UTF-16 path.
	/// </summary>
	private class LinkMoniker : BinaryCodec
	{
		private const int NoLength = 0;

		private const int PathSeparatorMark = -559022081;

		private const int SizeFieldLength = 4;

		internal LinkHeader header;

		internal byte[] payload;

		internal string path;

		[DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto)]
		public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string longPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int bufferLength);

		/// <summary>
		/// A moniker that was never parsed has no payload and reports size 0.
		/// </summary>
		internal override int Size
		{
			get
			{
				if (payload != null)
				{
					return payload.Length + 16;
				}
				return NoLength;
			}
		}

		internal LinkMoniker(string linkPath)
		{
			path = linkPath;
		}

		/// <summary>
		/// The payload is everything after the header. This assumes the buffer holds exactly one
		/// moniker, as the callers' ReadBytes slices do.
		/// </summary>
		internal override void Deserialize(byte[] data, int offset)
		{
			header = new LinkHeader();
			header.Deserialize(data, offset);
			offset += header.Size;
			int count = data.Length - header.Size;
			payload = ReadBytes(data, count, ref offset);
		}

		internal override int Serialize(byte[] data, int offset)
		{
			header.Serialize(data, offset);
			offset += header.Size;
			Write(data, ref offset, payload);
			return 0;
		}

		/// <summary>
		/// The size field counts every byte that follows it. For the path "a.xls" that is 16 + 5 +
		/// 4 + 10 = 35.
		/// </summary>
		internal void Save(ByteSink sink, bool useShortPath)
		{
			header = new LinkHeader();
			byte[] headerBytes = new byte[16];
			header.Serialize(headerBytes, 0);
			ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
			UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
			string ansiPath = string.Empty;
			string unicodePath = string.Empty;
			if (useShortPath)
			{
				// The Windows GetShortPathName call fills a 255-character buffer with the 8.3 form
				// of the path. Only the absolute moniker asks for it.
				StringBuilder stringBuilder = new StringBuilder(255);
				GetShortPathName(path, stringBuilder, stringBuilder.Capacity);
				string shortPath = stringBuilder.ToString();
				ansiPath = shortPath;
				unicodePath = shortPath;
			}
			else
			{
				ansiPath = path;
				unicodePath = path;
			}
			// ASCIIEncoding turns each non-ASCII character into '?', while UnicodeEncoding keeps
			// the full path as little-endian UTF-16.
			byte[] ansiBytes = aSCIIEncoding.GetBytes(ansiPath);
			byte[] markBytes = BitConverter.GetBytes(PathSeparatorMark);
			byte[] unicodeBytes = unicodeEncoding.GetBytes(unicodePath);
			int total = headerBytes.Length + ansiBytes.Length + markBytes.Length + unicodeBytes.Length;
			sink.Write(BitConverter.GetBytes(total), 0, SizeFieldLength);
			sink.Write(headerBytes, 0, headerBytes.Length);
			sink.Write(ansiBytes, 0, ansiBytes.Length);
			sink.Write(markBytes, 0, markBytes.Length);
			sink.Write(unicodeBytes, 0, unicodeBytes.Length);
		}
	}

	/// <summary>
	/// A fixed 16-byte block made of an Int32, two Int16 values and an Int64, read and written in
	/// that order.
	/// </summary>
	private class LinkHeader : BinaryCodec
	{
		internal const int HeaderLength = 16;

		internal int version;

		internal short majorCode;

		internal short minorCode;

		internal long timestamp;

		internal override int Size
		{
			get
			{
				return HeaderLength;
			}
		}

		internal LinkHeader()
		{
		}

		internal override void Deserialize(byte[] data, int offset)
		{
			version = ReadInt32(data, ref offset);
			majorCode = ReadInt16(data, ref offset);
			minorCode = ReadInt16(data, ref offset);
			timestamp = ReadInt64(data, ref offset);
		}

		internal override int Serialize(byte[] data, int offset)
		{
			Write(data, ref offset, version);
			Write(data, ref offset, majorCode);
			Write(data, ref offset, minorCode);
			Write(data, ref offset, timestamp);
			return HeaderLength;
		}
	}
}

/// <summary>
/// Wraps one Int32 for conversion to and from a byte array, using BitConverter and the machine's
/// byte order.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal class SizedInt
{
	public const int IntSize = 4;

	private int value;

	internal int Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}

	public SizedInt()
	{
	}

	/// <summary>
	/// Returns the offset just past the value, so calls can be chained. The upper bound allows
	/// offset == data.Length, which BitConverter itself then rejects.
	/// </summary>
	internal int ReadFrom(byte[] data, int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(ColumnCollection.DecodeText("", 19));
		}
		if (offset < 0 || offset > data.Length)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.DecodeText("", 19), ColumnCollection.DecodeText("", 19));
		}
		value = BitConverter.ToInt32(data, offset);
		return offset + IntSize;
	}

	/// <summary>
	/// Unlike ReadFrom, this also checks that all four bytes fit before copying.
	/// </summary>
	internal void WriteTo(byte[] data, int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(ColumnCollection.DecodeText("", 10));
		}
		if (offset < 0 || offset > data.Length)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.DecodeText("", 10));
		}
		if (offset + IntSize > data.Length)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.DecodeText("", 10));
		}
		byte[] bytes = BitConverter.GetBytes(value);
		bytes.CopyTo(data, offset);
	}
}

/// <summary>
/// Holds count + 1 offsets followed by count FormatRecord entries. It is written behind a 1-byte
/// tag and a 4-byte length.
/// </summary>
[CLSCompliant(false)]
internal class LinkTable : RecordBase3
{
	private uint[] offsets;

	private FormatRecord[] records;

	internal LinkTable()
	{
	}

	internal LinkTable(byte[] data)
		: base(data)
	{
	}

	internal override void Deserialize(byte[] data)
	{
		int dataLength = data.Length;
		// Each entry takes 12 bytes: a 4-byte offset plus an 8-byte record. One extra offset takes
		// the remaining 4 bytes. For example, 28 bytes give 2 records and 3 offsets, with records
		// read at positions 12 and 20. Any remainder bytes are ignored.
		int count = (dataLength - 4) / 12;
		offsets = new uint[count + 1];
		records = new FormatRecord[count];
		int byteCount = (count + 1) * 4;
		// Buffer.BlockCopy copies raw bytes straight into the uint array, so the offsets keep the
		// machine's byte order.
		Buffer.BlockCopy(data, 0, offsets, 0, byteCount);
		int position = byteCount;
		for (int i = 0; i < count; i++)
		{
			records[i] = new FormatRecord();
			records[i].ReadFrom(data, position);
			position += 8;
		}
	}

	internal override int Serialize(byte[] data, int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(ColumnCollection.DecodeText("", 9));
		}
		int size = GetSize;
		if (offset < 0 || offset + size > data.Length)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.DecodeText("", 9));
		}
		int start = offset;
		// The tag byte is 2. The length that follows excludes the 5 bytes of tag and length
		// themselves.
		data[offset++] = 2;
		BitConverter.GetBytes(size - 1 - 4).CopyTo(data, offset);
		offset += 4;
		// With no entries, only the tag and length are written, and the offset array is left out.
		if (EntryCount > 0)
		{
			int byteCount = offsets.Length * 4;
			Buffer.BlockCopy(offsets, 0, data, offset, byteCount);
			offset += byteCount;
			int count = EntryCount;
			for (int i = 0; i < count; i++)
			{
				offset += records[i].WriteTo(data, offset);
			}
		}
		return offset - start;
	}

	internal uint[] Offsets
	{
		get
		{
			return offsets;
		}
	}

	internal FormatRecord[] Records
	{
		get
		{
			return records;
		}
	}

	internal override int GetSize
	{
		get
		{
			// The size starts from the offset bytes plus the 5-byte tag and length, then adds each
			// record's Index value.
			int size = offsets.Length * 4 + 1 + 4;
			int count = records.Length;
			for (int i = 0; i < count; i++)
			{
				size += records[i].Index;
			}
			return size;
		}
	}

	internal int EntryCount
	{
		get
		{
			if (records == null)
			{
				return 0;
			}
			return records.Length;
		}
		// Changing the count replaces both arrays with fresh, empty records and count + 1 zero
		// offsets. Setting the current count leaves the existing data untouched.
		set
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.DecodeText("", 15));
			}
			if (value == EntryCount)
			{
				return;
			}
			records = new FormatRecord[value];
			offsets = new uint[value + 1];
			for (int i = 0; i < value; i++)
			{
				records[i] = new FormatRecord();
			}
		}
	}
}
