/// <summary>
/// Holds the description of an embedded OLE object: a 28-byte header followed by length-prefixed
/// user type, clipboard format and program id strings. When a marker value follows, Unicode copies
/// of those strings come after it. An instance is built either from raw stream bytes, which go
/// through Parse, or from an object type, which fills in default strings. WriteTo emits the header,
/// the three strings as ASCII and then zero padding. The Unicode fields are read but never written.
/// </summary>
internal class OleCompObjStream : OleFieldBase
{
	/// <summary>
	/// GetSize reports this while size is still zero, that is, before any Parse.
	/// </summary>
	private const int DefaultSize = 93;

	/// <summary>
	/// Parse throws InvalidDataException for clipboard format lengths above this bound, although
	/// the code uses the literal 400.
	/// </summary>
	private const int MaxStringLength = 400;

	/// <summary>
	/// Parse reads the program id only for lengths from 1 to this value. Other lengths leave it
	/// unchanged.
	/// </summary>
	private const int MaxProgIdLength = 40;

	/// <summary>
	/// Parse reads the Unicode strings only when the value after the ANSI program id equals this.
	/// </summary>
	private const uint UnicodeMarker = 1907505652u;

	private string userType = string.Empty;

	private string clipboardFormat = string.Empty;

	private string progId = string.Empty;

	/// <summary>
	/// Parse sets this to the whole input length, not to the number of bytes consumed from the
	/// offset.
	/// </summary>
	private int size;

	private uint marker = 1907505652u;

	private string unicodeUserType = string.Empty;

	private string unicodeClipboardFormat = string.Empty;

	private string unicodeProgId = string.Empty;

	private OleHeader header;

	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetSize()
	{
		if (size == 0)
		{
			size = 93;
		}
		return size;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetDisplayName()
	{
		// A null or empty program id falls back to the user type. Objects built for WaveSound
		// leave both empty, so they get an empty name.
		if (!string.IsNullOrEmpty(progId))
		{
			return progId;
		}
		return userType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetContentText()
	{
		return progId;
	}

	internal OleCompObjStream(InputStream stream)
	{
		// The buffer is sized from the stream's Length, and parsing starts at offset zero.
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		Parse(array, 0);
	}

	internal OleCompObjStream(WelriTec.Documents.OleObjectType objectType)
	{
		// Only the string fields depend on the type. Types not listed in the switch keep every
		// string empty.
		header = new OleHeader();
		switch (objectType)
		{
		case WelriTec.Documents.OleObjectType.WaveSound:
		case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
			userType = "";
			progId = "";
			break;
		case WelriTec.Documents.OleObjectType.BitmapImage:
		case WelriTec.Documents.OleObjectType.MediaClip:
		case WelriTec.Documents.OleObjectType.Equation:
		case WelriTec.Documents.OleObjectType.GraphChart:
		case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
		case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
		case WelriTec.Documents.OleObjectType.ExcelChart:
		case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
		case WelriTec.Documents.OleObjectType.ExcelWorksheet:
		case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
		case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
		case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
		case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
		case WelriTec.Documents.OleObjectType.PowerPointPresentation:
		case WelriTec.Documents.OleObjectType.PowerPointSlide:
		case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
		case WelriTec.Documents.OleObjectType.WordDocument:
		case WelriTec.Documents.OleObjectType.WordMacroDocument:
		case WelriTec.Documents.OleObjectType.MIDISequence:
		case WelriTec.Documents.OleObjectType.Package:
		case WelriTec.Documents.OleObjectType.VideoClip:
		case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
			// These types take their user type from OleTextFormatter. Clipboard format and program
			// id stay empty.
			userType = OleTextFormatter.GetTypeName(objectType, true) + "";
			break;
		}
	}

	internal override void Parse(byte[] data, int offset)
	{
		size = data.Length;
		int length = 0;
		System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
		System.Text.UnicodeEncoding unicodeEncoding = new System.Text.UnicodeEncoding();
		// ANSI strings are decoded with code page 1251. Clipboard values given by a four-byte tag
		// use ASCII instead.
		System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(1251);
		header = new OleHeader();
		header.Parse(data, offset);
		// The strings begin right after the fixed header, which is 28 bytes.
		offset += header.GetSize();
		length = ReadInt32(data, ref offset);
		// This rejects a length that would run past the buffer, such as 50 when only 40 bytes
		// remain. A negative length passes the check but skips the read.
		if (length > data.Length - offset)
		{
			throw new System.IO.InvalidDataException("");
		}
		if (length > 0)
		{
			byte[] bytes = ReadBytes(data, length, ref offset);
			userType = encoding.GetString(bytes);
		}
		uint formatLength = ReadUInt32(data, ref offset);
		// The two largest values signal that a 4-byte value follows in place of a string. Its
		// ASCII text overwrites userType, not clipboardFormat.
		if (formatLength == uint.MaxValue || formatLength == 4294967294u)
		{
			byte[] bytes2 = ReadBytes(data, 4, ref offset);
			userType = asciiEncoding.GetString(bytes2);
		}
		else if (formatLength > 0)
		{
			if (formatLength > 400)
			{
				throw new System.IO.InvalidDataException("");
			}
			byte[] bytes3 = ReadBytes(data, (int)formatLength, ref offset);
			clipboardFormat = encoding.GetString(bytes3);
		}
		length = ReadInt32(data, ref offset);
		// A length of zero, a negative length or one above 40 skips the read, so the offset does
		// not move and progId stays empty.
		if (length > 0 && length <= 40)
		{
			byte[] bytes4 = ReadBytes(data, length, ref offset);
			progId = encoding.GetString(bytes4);
		}
		marker = ReadUInt32(data, ref offset);
		// Without the marker, parsing stops after the ANSI fields and the Unicode fields stay
		// empty.
		if (marker != UnicodeMarker)
		{
			return;
		}
		length = ReadInt32(data, ref offset);
		if (length > data.Length - offset)
		{
			throw new System.IO.InvalidDataException("");
		}
		if (length > 0)
		{
			byte[] bytes5 = ReadBytes(data, length, ref offset);
			// UnicodeEncoding decodes UTF-16 little-endian, so a byte length of 10 yields 5
			// characters.
			unicodeUserType = unicodeEncoding.GetString(bytes5);
		}
		formatLength = ReadUInt32(data, ref offset);
		if (formatLength == uint.MaxValue || formatLength == 4294967294u)
		{
			byte[] bytes6 = ReadBytes(data, 4, ref offset);
			unicodeClipboardFormat = unicodeEncoding.GetString(bytes6);
		}
		else if (formatLength > 400)
		{
			throw new System.IO.InvalidDataException("");
		}
		length = ReadInt32(data, ref offset);
		if (length > 0 && length <= 40)
		{
			byte[] bytes7 = ReadBytes(data, length, ref offset);
			unicodeProgId = unicodeEncoding.GetString(bytes7);
		}
	}

	internal override int WriteBytes(byte[] data, int offset)
	{
		throw new System.NotImplementedException("");
	}

	internal void WriteTo(OutputStream stream)
	{
		// The output is the 28-byte header, each string as a 4-byte length plus its bytes, then 16
		// zero bytes. With all strings empty that comes to 28 + 12 + 16 = 56 bytes.
		int padding = 4;
		header.WriteTo(stream);
		WriteString(stream, userType);
		WriteString(stream, clipboardFormat);
		WriteString(stream, progId);
		WritePadding(stream, padding);
		WritePadding(stream, padding);
		WritePadding(stream, padding);
		WritePadding(stream, padding);
	}

	private void WritePadding(OutputStream stream, int count)
	{
		byte[] buffer = new byte[count];
		stream.Write(buffer, 0, count);
	}

	private void WriteString(OutputStream stream, string text)
	{
		// The prefix is the encoded byte count. ASCIIEncoding turns each non-ASCII character into
		// a single '?', so the count matches the character count.
		byte[] array = new byte[4];
		System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
		int position = 0;
		byte[] bytes = asciiEncoding.GetBytes(text);
		WriteInt32(array, ref position, bytes.Length);
		stream.Write(array, 0, array.Length);
		if (bytes.Length > 0)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
	}

	/// <summary>
	/// The header is two 32-bit tags followed by 20 payload bytes, 28 bytes in all.
	/// </summary>
	private class OleHeader : OleFieldBase
	{
		internal const int HeaderLength = 28;

		internal const int DataLength = 20;

		internal int majorTag;

		internal int minorTag;

		internal byte[] payload;

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetSize()
		{
			return 28;
		}

		internal OleHeader()
		{
			// These defaults are the same tag values that WriteBytes writes.
			majorTag = -131071;
			minorTag = 2563;
			payload = new byte[20];
		}

		internal override void Parse(byte[] data, int offset)
		{
			majorTag = ReadInt32(data, ref offset);
			minorTag = ReadInt32(data, ref offset);
			// Parse consumes exactly 28 bytes from the offset, and WriteTo echoes them back
			// unchanged.
			payload = ReadBytes(data, 20, ref offset);
		}

		/// <summary>
		/// WriteBytes ignores the parsed tags, writes fixed values, replaces payload with a fixed
		/// table and returns the offset 28 bytes further on.
		/// </summary>
		internal override int WriteBytes(byte[] data, int offset)
		{
			WriteInt32(data, ref offset, -131071);
			WriteInt32(data, ref offset, 2563);
			payload = new byte[20]
			{
				255, 255, 255, 255, 101, 202, 1, 184, 252, 161,
				208, 17, 133, 173, 68, 69, 83, 84, 0, 0
			};
			WriteByteArray(data, ref offset, payload);
			return offset;
		}

		internal void WriteTo(OutputStream stream)
		{
			int count = 4;
			// BitConverter uses the machine's byte order.
			byte[] bytes = System.BitConverter.GetBytes(majorTag);
			stream.Write(bytes, 0, count);
			bytes = System.BitConverter.GetBytes(minorTag);
			stream.Write(bytes, 0, count);
			// A null payload is written as 20 zero bytes, so the header always occupies 28 bytes.
			if (payload == null)
			{
				stream.Write(new byte[20], 0, 20);
			}
			else
			{
				stream.Write(payload, 0, 20);
			}
		}
	}
}
