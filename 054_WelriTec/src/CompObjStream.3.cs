/*
 * Parses and writes a binary record made of a fixed 28-byte header and three length-prefixed
 * single-byte strings (user type, clipboard format, program identifier), optionally followed by
 * the same three strings in UTF-16 behind a marker word. An instance comes from raw bytes, where
 * the ByteStream constructor buffers the whole stream for ReadFrom, or from an object type, where
 * the header takes defaults and the type picks the strings. Save writes the header, the three
 * single-byte strings and trailing zero words; the UTF-16 fields are filled only by ReadFrom.
 */
using System;
using System.IO;
using System.Text;

internal class CompObjStream : BinaryRecordBase
{
	/// <summary>
	/// Two 32-bit words plus a 20-byte class identifier: 4 + 4 + 20 = 28 bytes, matching HeaderSize
	/// and RecordSize.
	/// </summary>
	private class ObjectHeader : BinaryRecordBase
	{
		internal const int HeaderSize = 28;

		internal const int ClassIdSize = 20;

		internal int FormatVersion;

		internal int FormatFlags;

		internal byte[] classId;

		internal override int RecordSize()
		{
			return 28;
		}

		internal ObjectHeader()
		{
			FormatVersion = -131071;
			FormatFlags = 2563;
			classId = new byte[20];
		}

		internal override void ReadFrom(byte[] A_0, int A_1)
		{
			FormatVersion = ReadInt32(A_0, ref A_1);
			FormatFlags = ReadInt32(A_0, ref A_1);
			classId = ReadBytes(A_0, 20, ref A_1);
		}

		/// <summary>
		/// Writes the constructor's constant words and a fixed identifier, not the current fields,
		/// stores that identifier in classId, and returns the offset past the header, A_1 + 28.
		/// </summary>
		internal override int WriteTo(byte[] A_0, int A_1)
		{
			WriteInt32(A_0, ref A_1, -131071);
			WriteInt32(A_0, ref A_1, 2563);
			classId = new byte[20]
			{
				255,
				255,
				255,
				255,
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
			WriteBytes(A_0, ref A_1, classId);
			return A_1;
		}

		/// <summary>
		/// Writes the current fields, each word as BitConverter's four bytes in machine byte order;
		/// a null classId becomes 20 zero bytes, so the header always takes 28 bytes.
		/// </summary>
		internal void Save(OutputStream A_0)
		{
			int num = 4;
			byte[] bytes = BitConverter.GetBytes(FormatVersion);
			A_0.Write(bytes, 0, num);
			bytes = BitConverter.GetBytes(FormatFlags);
			A_0.Write(bytes, 0, num);
			if (classId == null)
			{
				A_0.Write(new byte[20], 0, 20);
			}
			else
			{
				A_0.Write(classId, 0, 20);
			}
		}
	}

	private const int DefaultRecordSize = 93;

	private const int MaxClipboardFormatLength = 400;

	private const int MaxProgIdLength = 40;

	private const uint UnicodeMarkerValue = 1907505652u;

	private int recordSize;

	private ObjectHeader header;

	private string userType = string.Empty;

	private string clipboardFormat = string.Empty;

	private string progId = string.Empty;

	private uint unicodeMarker = 1907505652u;

	private string unicodeUserType = string.Empty;

	private string unicodeClipboardFormat = string.Empty;

	private string unicodeProgId = string.Empty;

	/// <summary>
	/// ReadFrom sets recordSize to the buffer length; a type-built instance has 0 and reports 93,
	/// cached on first call.
	/// </summary>
	internal override int RecordSize()
	{
		if (recordSize == 0)
		{
			recordSize = 93;
		}
		return recordSize;
	}

	internal string DisplayName()
	{
		if (!string.IsNullOrEmpty(progId))
		{
			return progId;
		}
		return userType;
	}

	internal string FileName()
	{
		return progId;
	}

	internal CompObjStream(ByteStream A_0)
	{
		byte[] array = new byte[A_0.Length];
		A_0.Read(array, 0, array.Length);
		ReadFrom(array, 0);
	}

	/// <summary>
	/// Types in the last group or not listed keep all three strings empty.
	/// </summary>
	internal CompObjStream(WelriTec.Documents.OleObjectType A_0)
	{
		header = new ObjectHeader();
		switch (A_0)
		{
		case WelriTec.Documents.OleObjectType.WaveSound:
			userType = spr.ᜀ(765925741);
			progId = spr.ᜀ(765925741);
			break;
		case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
			userType = spr.ᜀ(429054207);
			progId = spr.ᜀ(429054207);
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
			// progId stays empty, so DisplayName returns this userType.
			userType = OleNames.GetName(A_0, true) + spr.ᜀ(765925741);
			break;
		case WelriTec.Documents.OleObjectType.VisioDrawing:
		case WelriTec.Documents.OleObjectType.OpenDocumentPresentation:
		case WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet:
		case WelriTec.Documents.OleObjectType.OpenDocumentText:
		case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet1_1:
		case WelriTec.Documents.OleObjectType.OpenOfficeText_1_1:
		case WelriTec.Documents.OleObjectType.WordPadDocument:
		case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet:
		case WelriTec.Documents.OleObjectType.OpenOfficeText:
		default:
			break;
		}
	}

	/// <summary>
	/// Each read advances A_1 by reference. Every string is a 32-bit length then its bytes: a user
	/// type length of 5 at offset 28 covers bytes 32 to 36, and the next length starts at 37.
	/// </summary>
	internal override void ReadFrom(byte[] A_0, int A_1)
	{
		recordSize = A_0.Length;
		int num = 0;
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		Encoding encoding = Encoding.GetEncoding(1251);
		header = new ObjectHeader();
		header.ReadFrom(A_0, A_1);
		A_1 += header.RecordSize();
		num = ReadInt32(A_0, ref A_1);
		// Zero or negative lengths read nothing; a length past the buffer's end throws.
		if (num > 0)
		{
			if (num > A_0.Length - A_1)
			{
				throw new InvalidDataException();
			}
			byte[] bytes = ReadBytes(A_0, num, ref A_1);
			userType = encoding.GetString(bytes);
		}
		uint num2 = ReadUInt32(A_0, ref A_1);
		if (num2 > 0)
		{
			// These values are not lengths: four bytes follow and are decoded as ASCII into
			// userType, leaving clipboardFormat empty.
			if (num2 == uint.MaxValue || num2 == 4294967294u)
			{
				byte[] bytes2 = ReadBytes(A_0, 4, ref A_1);
				userType = aSCIIEncoding.GetString(bytes2);
			}
			else
			{
				if (num2 > 400)
				{
					throw new InvalidDataException(spr.ᜀ(-1045799174));
				}
				byte[] bytes3 = ReadBytes(A_0, (int)num2, ref A_1);
				clipboardFormat = encoding.GetString(bytes3);
			}
		}
		num = ReadInt32(A_0, ref A_1);
		// Lengths outside 1..40 consume no bytes and leave progId empty.
		if (num > 0 && num <= 40)
		{
			byte[] bytes4 = ReadBytes(A_0, num, ref A_1);
			progId = encoding.GetString(bytes4);
		}
		unicodeMarker = ReadUInt32(A_0, ref A_1);
		// Any other value ends parsing, so the Unicode fields keep their empty defaults.
		if (unicodeMarker != UnicodeMarkerValue)
		{
			return;
		}
		num = ReadInt32(A_0, ref A_1);
		if (num > 0)
		{
			if (num > A_0.Length - A_1)
			{
				throw new InvalidDataException();
			}
			byte[] bytes5 = ReadBytes(A_0, num, ref A_1);
			unicodeUserType = unicodeEncoding.GetString(bytes5);
		}
		num2 = ReadUInt32(A_0, ref A_1);
		if (num2 > 0)
		{
			if (num2 == uint.MaxValue || num2 == 4294967294u)
			{
				byte[] bytes6 = ReadBytes(A_0, 4, ref A_1);
				unicodeClipboardFormat = unicodeEncoding.GetString(bytes6);
			}
			else if (num2 > 400)
			{
				throw new InvalidDataException(spr.ᜀ(-1045799174));
			}
		}
		num = ReadInt32(A_0, ref A_1);
		if (num > 0 && num <= 40)
		{
			byte[] bytes7 = ReadBytes(A_0, num, ref A_1);
			unicodeProgId = unicodeEncoding.GetString(bytes7);
		}
	}

	/// <summary>
	/// With all strings empty this writes 28 + 3 * 4 + 16 = 56 bytes. Read back, the first zero
	/// word lands in the marker slot and fails the check, so ReadFrom stops there.
	/// </summary>
	internal void Save(OutputStream A_0)
	{
		int num = 4;
		header.Save(A_0);
		WriteAnsiString(A_0, userType);
		WriteAnsiString(A_0, clipboardFormat);
		WriteAnsiString(A_0, progId);
		WritePadding(A_0, num);
		WritePadding(A_0, num);
		WritePadding(A_0, num);
		WritePadding(A_0, num);
	}

	private void WritePadding(OutputStream A_0, int A_1)
	{
		byte[] array = new byte[A_1];
		A_0.Write(array, 0, A_1);
	}

	/// <summary>
	/// ASCIIEncoding writes one byte per character, replacing non-ASCII ones with '?', so the
	/// 32-bit count equals the string length; an empty string writes only a zero length.
	/// </summary>
	private void WriteAnsiString(OutputStream A_0, string A_1)
	{
		byte[] array = new byte[4];
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		int offset = 0;
		byte[] bytes = aSCIIEncoding.GetBytes(A_1);
		WriteInt32(array, ref offset, bytes.Length);
		A_0.Write(array, 0, array.Length);
		if (bytes.Length > 0)
		{
			A_0.Write(bytes, 0, bytes.Length);
		}
	}
}
