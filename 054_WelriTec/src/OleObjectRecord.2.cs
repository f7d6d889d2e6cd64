/*
 * Parses and builds an embedded-object descriptor: a 28-byte OleHeader, then length-prefixed ANSI
 * strings (user type, clipboard format, reserved name), then, when a marker matches, the same
 * three strings in UTF-16. One constructor reads a whole NamedStream and hands it to Parse. The
 * other builds a fresh header and fills the strings from an OleObjectType. WriteTo emits the
 * header, the three ANSI strings with 4-byte length prefixes, and then 16 zero bytes.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

using WelriTec;
using WelriTec.Documents;

internal class OleObjectRecord : DataSource
{
	/// <summary>
	/// Holds the parsed buffer length; while it is zero, Size() reports 93 and stores that value.
	/// </summary>
	private int size;
	private OleHeader header;
	private string ansiUserType;
	private string ansiClipboardFormat;
	private string ansiReserved;
	/// <summary>
	/// Parse reads the UTF-16 section only when the marker it reads equals this value.
	/// </summary>
	private uint unicodeMarker;
	private string unicodeUserType;
	private string unicodeClipboardFormat;
	private string unicodeReserved;

	internal OleObjectRecord(NamedStream A_0)
	{
		this.ansiUserType = string.Empty;
		this.ansiClipboardFormat = string.Empty;
		this.ansiReserved = string.Empty;
		this.unicodeMarker = 1907505652u;
		this.unicodeUserType = string.Empty;
		this.unicodeClipboardFormat = string.Empty;
		this.unicodeReserved = string.Empty;
		// The whole stream is read into one buffer with a single Read call, and parsing starts at
		// offset 0.
		byte[] array = new byte[A_0.Length];
		A_0.Read(array, 0, array.Length);
		this.Parse(array, 0);
	}
	internal OleObjectRecord(OleObjectType A_0)
	{
		this.ansiUserType = string.Empty;
		this.ansiClipboardFormat = string.Empty;
		this.ansiReserved = string.Empty;
		this.unicodeMarker = 1907505652u;
		this.unicodeUserType = string.Empty;
		this.unicodeClipboardFormat = string.Empty;
		this.unicodeReserved = string.Empty;
		this.header = new OleHeader();
		switch (A_0)
		{
		case OleObjectType.WaveSound:
			// Strings carry a trailing NUL, so written lengths include it; e.g. "Package\0" gets a
			// prefix of 8.
			this.ansiUserType = "Package" + "\0";
			this.ansiReserved = "WAVE Sound Package" + "\0";
			break;
		case OleObjectType.AdobeAcrobatDocument:
			this.ansiUserType = "AcroExch.Document.7" + "\0";
			this.ansiReserved = "Adobe Acrobat Document" + "\0";
			break;
		case OleObjectType.BitmapImage:
		case OleObjectType.MediaClip:
		case OleObjectType.Equation:
		case OleObjectType.GraphChart:
		case OleObjectType.Excel_97_2003_Worksheet:
		case OleObjectType.ExcelBinaryWorksheet:
		case OleObjectType.ExcelChart:
		case OleObjectType.ExcelMacroWorksheet:
		case OleObjectType.ExcelWorksheet:
		case OleObjectType.PowerPoint_97_2003_Presentation:
		case OleObjectType.PowerPoint_97_2003_Slide:
		case OleObjectType.PowerPointMacroPresentation:
		case OleObjectType.PowerPointMacroSlide:
		case OleObjectType.PowerPointPresentation:
		case OleObjectType.PowerPointSlide:
		case OleObjectType.Word_97_2003_Document:
		case OleObjectType.WordDocument:
		case OleObjectType.WordMacroDocument:
		case OleObjectType.MIDISequence:
		case OleObjectType.Package:
		case OleObjectType.VideoClip:
		case OleObjectType.VisioDrawing_2013:
			// The listed types take their user type from OleObjectMapper, and any type not handled
			// leaves every string empty.
			this.ansiUserType = OleObjectMapper.GetOleObjectProgId(A_0, true) + "\0";
			break;
		}
	}
	[SpecialName]
	internal override int Size()
	{
		if (this.size == 0)
		{
			this.size = 93;
		}
		return this.size;
	}
	[SpecialName]
	internal string PreferredName()
	{
		// Falls back to the user type when the reserved string is null or empty.
		if (!string.IsNullOrEmpty(this.ansiReserved))
		{
			return this.ansiReserved;
		}
		return this.ansiUserType;
	}
	[SpecialName]
	internal string FilePath()
	{
		return this.ansiReserved;
	}
	internal override void Parse(byte[] A_0, int A_1)
	{
		// Size becomes the full buffer length, whatever offset A_1 parsing starts from.
		this.size = A_0.Length;
		ASCIIEncoding ascii = new ASCIIEncoding();
		UnicodeEncoding unicode = new UnicodeEncoding();
		Encoding ansi = Encoding.GetEncoding(1251);
		this.header = new OleHeader();
		this.header.Parse(A_0, A_1);
		// Advances by the header's fixed 28 bytes, whatever OleHeader.Parse consumed.
		A_1 += this.header.Size();
		int length = DataSource.ReadInt32(A_0, ref A_1);
		if (length > 0)
		{
			// Rejects a length longer than the bytes left; e.g. 50 with only 30 remaining throws.
			if (length > A_0.Length - A_1)
			{
				throw new InvalidDataException(BookmarkStart.DecryptString("", 9));
			}
			byte[] array = DataSource.ReadBytes(A_0, length, ref A_1);
			this.ansiUserType = ansi.GetString(array);
		}
		uint marker = DataSource.ReadUInt32(A_0, ref A_1);
		// Either of these two marker values means a fixed 4 bytes follow, decoded as ASCII.
		if (marker == uint.MaxValue || marker == 4294967294u)
		{
			byte[] array = DataSource.ReadBytes(A_0, 4, ref A_1);
			this.ansiUserType = ascii.GetString(array);
		}
		else if (marker > 0u)
		{
			// Any other non-zero marker is itself a byte count, capped at 400.
			if (marker > 400u)
			{
				throw new InvalidDataException(BookmarkStart.DecryptString("", 9));
			}
			byte[] array = DataSource.ReadBytes(A_0, (int)marker, ref A_1);
			this.ansiClipboardFormat = ansi.GetString(array);
		}
		length = DataSource.ReadInt32(A_0, ref A_1);
		// Lengths outside 1..40 read no string bytes, so the next field is read straight after
		// this length.
		if (length > 0 && length <= 40)
		{
			byte[] array = DataSource.ReadBytes(A_0, length, ref A_1);
			this.ansiReserved = ansi.GetString(array);
		}
		this.unicodeMarker = DataSource.ReadUInt32(A_0, ref A_1);
		// When the marker differs, parsing ends here and the UTF-16 strings keep their empty
		// defaults.
		if (this.unicodeMarker != 1907505652u)
		{
			return;
		}
		length = DataSource.ReadInt32(A_0, ref A_1);
		if (length > 0)
		{
			if (length > A_0.Length - A_1)
			{
				throw new InvalidDataException(BookmarkStart.DecryptString("", 9));
			}
			byte[] array = DataSource.ReadBytes(A_0, length, ref A_1);
			this.unicodeUserType = unicode.GetString(array);
		}
		marker = DataSource.ReadUInt32(A_0, ref A_1);
		if (marker == uint.MaxValue || marker == 4294967294u)
		{
			byte[] array = DataSource.ReadBytes(A_0, 4, ref A_1);
			this.unicodeClipboardFormat = unicode.GetString(array);
		}
		else if (marker > 400u)
		{
			throw new InvalidDataException(BookmarkStart.DecryptString("", 9));
		}
		length = DataSource.ReadInt32(A_0, ref A_1);
		if (length > 0 && length <= 40)
		{
			byte[] array = DataSource.ReadBytes(A_0, length, ref A_1);
			this.unicodeReserved = unicode.GetString(array);
		}
	}
	internal override int ReadFromBytes(byte[] A_0, int A_1)
	{
		throw new NotImplementedException(BookmarkStart.DecryptString("", 17));
	}
	internal void WriteTo(CompoundFileStream A_0)
	{
		// The Unicode fields are not written, and their place is taken by four 4-byte zero blocks.
		int num = 4;
		this.header.WriteTo(A_0);
		this.WriteString(A_0, this.ansiUserType);
		this.WriteString(A_0, this.ansiClipboardFormat);
		this.WriteString(A_0, this.ansiReserved);
		this.WritePadding(A_0, num);
		this.WritePadding(A_0, num);
		this.WritePadding(A_0, num);
		this.WritePadding(A_0, num);
	}
	/// <summary>
	/// Writes A_1 zero-valued bytes.
	/// </summary>
	private void WritePadding(CompoundFileStream A_0, int A_1)
	{
		byte[] buffer = new byte[A_1];
		A_0.Write(buffer, 0, A_1);
	}
	private void WriteString(CompoundFileStream A_0, string A_1)
	{
		byte[] array = new byte[4];
		ASCIIEncoding ascii = new ASCIIEncoding();
		int num = 0;
		// ASCIIEncoding turns any non-ASCII character into '?', so the length prefix counts the
		// encoded bytes; an empty string writes only the prefix.
		byte[] bytes = ascii.GetBytes(A_1);
		DataSource.WriteInt32(array, ref num, bytes.Length);
		A_0.Write(array, 0, array.Length);
		if (bytes.Length > 0)
		{
			A_0.Write(bytes, 0, bytes.Length);
		}
	}

	#region Nested Types

	/// <summary>
	/// A fixed-size header of two Int32 values and 20 reserved bytes, and Size() stays 28 whatever
	/// Parse read.
	/// </summary>
	private class OleHeader : DataSource
	{
		private int byteOrder;
		private int version;
		private byte[] reserved;

		[SpecialName]
		internal override int Size()
		{
			return 28;
		}
		internal OleHeader()
		{
			// The defaults equal the constants WriteHeader writes, so a new header writes the same
			// two values either way.
			this.byteOrder = -131071;
			this.version = 2563;
			this.reserved = new byte[20];
		}
		internal override void Parse(byte[] A_0, int A_1)
		{
			this.byteOrder = DataSource.ReadInt32(A_0, ref A_1);
			this.version = DataSource.ReadInt32(A_0, ref A_1);
			this.reserved = DataSource.ReadBytes(A_0, 20, ref A_1);
		}
		/// <summary>
		/// Writes the constants rather than the fields and replaces reserved with a fixed 20-byte
		/// pattern, which a later WriteTo also emits. It returns the offset just past the 28 bytes.
		/// </summary>
		internal override int WriteHeader(byte[] A_0, int A_1)
		{
			DataSource.WriteInt32(A_0, ref A_1, -131071);
			DataSource.WriteInt32(A_0, ref A_1, 2563);
			this.reserved = new byte[]
			{
				byte.MaxValue,
				byte.MaxValue,
				byte.MaxValue,
				byte.MaxValue,
				101,
				202,
				1,
				184,
				252,
				161,
				208,
				17,
				133,
				173,
				68,
				69,
				83,
				84,
				0,
				0
			};
			DataSource.WriteBytes(A_0, ref A_1, this.reserved);
			return A_1;
		}
		internal void WriteTo(CompoundFileStream A_0)
		{
			int num2 = 4;
			// BitConverter follows the platform's byte order, and GetBytes(int) yields exactly 4
			// bytes.
			byte[] bytes = System.BitConverter.GetBytes(this.byteOrder);
			A_0.Write(bytes, 0, num2);
			bytes = System.BitConverter.GetBytes(this.version);
			A_0.Write(bytes, 0, num2);
			// A null reserved array is written as 20 zero bytes, so the header stays 28 bytes
			// long.
			if (this.reserved == null)
			{
				A_0.Write(new byte[20], 0, 20);
				return;
			}
			A_0.Write(this.reserved, 0, 20);
		}
	}

	#endregion
}
