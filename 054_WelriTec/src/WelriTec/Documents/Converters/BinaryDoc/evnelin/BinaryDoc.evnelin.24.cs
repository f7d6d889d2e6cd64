/*
 * Reads and writes an OLE link descriptor: an OleLinkHeader followed by length-prefixed strings.
 * Parse walks the buffer with one offset that each BinaryCodec helper advances by reference. It
 * fills the ANSI fields ysr, yss and yst, and then fills the Unicode fields ysv, ysw and ysx only
 * when the uint after them equals 1907505652. One constructor passes a NamedStream's bytes to
 * ReadFrom, and the other picks names from an OleObjectType. Writing emits the header, three ASCII
 * strings with 4-byte lengths, and then 16 zero bytes.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Utilities;
using WelriTec.Collections;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	internal partial class OleObjectData
		: BinaryCodec
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal override int __n5feceb66ffc86f38d952786c()
		{
			// ysp is set only by Parse and here. While it is still 0, this getter stores and
			// returns 93, so later calls also see 93 unless Parse runs.
			if (ysp == 0)
			{
				ysp = 93;
			}
			return ysp;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal System.String DisplayName()
		{
			// A null or empty yst falls back to ysr, so with yst "" and ysr "X" the result is "X".
			if (System.String.IsNullOrEmpty(yst))
			{
				return ysr;
			}
			return yst;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal System.String ClassPath()
		{
			// Unlike DisplayName, this returns yst unchanged, even when it is empty.
			return yst;
		}
		internal OleObjectData(NamedStream stream)
		{
			// Every string starts empty and ysu starts at the value Parse checks, so fields that
			// Parse skips keep defined values.
			ysr = System.String.Empty;
			yss = System.String.Empty;
			yst = System.String.Empty;
			ysu = 1907505652u;
			ysv = System.String.Empty;
			ysw = System.String.Empty;
			ysx = System.String.Empty;
			// The buffer is sized from stream.Length, filled by one Read call, and decoded from
			// offset 0.
			byte[] buffer = new System.Byte[stream.Length];
			stream.Read(buffer, 0, buffer.Length);
			this.ReadFrom(buffer, 0);
		}
		internal OleObjectData(WelriTec.Documents.OleObjectType objectType)
		{
			ysr = System.String.Empty;
			yss = System.String.Empty;
			yst = System.String.Empty;
			ysu = 1907505652u;
			ysv = System.String.Empty;
			ysw = System.String.Empty;
			ysx = System.String.Empty;
			int stringKey = 3;
			// A new header carries the defaults -131071 and 2563 and a zeroed 20-byte block.
			ysq = new OleLinkHeader();
			// Types that are not listed, and the OpenDocument, OpenOffice, WordPad and
			// VisioDrawing cases, leave ysr and yst empty.
			switch (objectType)
			{
				case WelriTec.Documents.OleObjectType.WaveSound:
					// Both fields receive the same ColumnCollection.b result that the next group
					// appends.
					ysr = ColumnCollection.b("|guZq", stringKey);
					yst = ColumnCollection.b("|guZq", stringKey);
					break;
				case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
					ysr = ColumnCollection.b("|guZq", stringKey);
					yst = ColumnCollection.b("|guZq", stringKey);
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
				{
					// Only ysr is set here: the OleObjectMapper program identifier with the true
					// flag, followed by that same ColumnCollection.b result. yst stays empty.
					ysr = OleObjectMapper.GetOleObjectProgId(objectType, true) + ColumnCollection.b("|guZq", stringKey);
					break;
				}
				case WelriTec.Documents.OleObjectType.VisioDrawing:
				case WelriTec.Documents.OleObjectType.OpenDocumentPresentation:
				case WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet:
				case WelriTec.Documents.OleObjectType.OpenDocumentText:
				case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet1_1:
				case WelriTec.Documents.OleObjectType.OpenOfficeText_1_1:
				case WelriTec.Documents.OleObjectType.WordPadDocument:
				case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet:
				case WelriTec.Documents.OleObjectType.OpenOfficeText:
					break;
			}
		}
		internal override void Parse(byte[] data, System.Int32 offset)
		{
			System.Int32 exceptionKey = 13;
			// ysp takes the whole array's length, independent of offset.
			ysp = data.Length;
			System.Int32 length = 0;
			System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
			System.Text.UnicodeEncoding unicodeEncoding = new System.Text.UnicodeEncoding();
			// The ANSI fields use code page 1251, the 4-byte short forms use ASCII, and the
			// Unicode section uses UTF-16 little-endian.
			System.Text.Encoding ansiEncoding = System.Text.Encoding.GetEncoding(1251);
			ysq = new OleLinkHeader();
			// ReadFrom takes offset by value, so the offset is moved here by the header's reported
			// size of 28.
			ysq.ReadFrom(data, offset);
			offset += ysq.__n5feceb66ffc86f38d952786c();
			// A length of zero or less skips the read and leaves ysr unchanged.
			length = BinaryCodec.eyh(data, ref offset);
			if (length > 0)
			{
				byte[] nameBytes = BinaryCodec.__n5feceb66ffc86f38d952786c(data, length, ref offset);
				ysr = ansiEncoding.GetString(nameBytes);
			}
			// A value of 0 means no path. uint.MaxValue or 4294967294 reads a fixed 4 ASCII bytes
			// into ysr, replacing the name above. A value from 1 to 400 is a byte count for yss,
			// so 12 reads 12 bytes. Any larger value throws InvalidDataException.
			System.UInt32 marker = BinaryCodec.__n5feceb66ffc86f38d952786c(data, ref offset);
			if (marker > 0u)
			{
				if (marker == uint.MaxValue || marker == 4294967294u)
				{
					byte[] shortBytes = BinaryCodec.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
					ysr = asciiEncoding.GetString(shortBytes);
				}
				else if (marker <= 400u)
				{
					byte[] pathBytes = BinaryCodec.__n5feceb66ffc86f38d952786c(data, (System.Int32)marker, ref offset);
					yss = ansiEncoding.GetString(pathBytes);
				}
				else
				{
					throw new System.IO.InvalidDataException(ColumnCollection.b("|guZqku~cpo|trP{hrzt~|bt", exceptionKey));
				}
			}
			length = BinaryCodec.eyh(data, ref offset);
			// Lengths that are non-positive or over 40 bytes are not consumed, and yst keeps its
			// earlier value.
			if (length > 0 && length <= 40)
			{
				byte[] classBytes = BinaryCodec.__n5feceb66ffc86f38d952786c(data, length, ref offset);
				yst = ansiEncoding.GetString(classBytes);
			}
			// When this uint differs from 1907505652, Parse returns early and ysv, ysw and ysx
			// keep their earlier values.
			ysu = BinaryCodec.__n5feceb66ffc86f38d952786c(data, ref offset);
			if (ysu != 1907505652u)
			{
				return;
			}
			length = BinaryCodec.eyh(data, ref offset);
			if (length > 0)
			{
				byte[] unicodeNameBytes = BinaryCodec.__n5feceb66ffc86f38d952786c(data, length, ref offset);
				ysv = unicodeEncoding.GetString(unicodeNameBytes);
			}
			// The same sentinel values and 400 limit apply as for the ANSI marker, and the 4-byte
			// form yields two UTF-16 characters in ysw.
			marker = BinaryCodec.__n5feceb66ffc86f38d952786c(data, ref offset);
			if (marker > 0u)
			{
				if (marker == uint.MaxValue || marker == 4294967294u)
				{
					byte[] unicodeShortBytes = BinaryCodec.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
					ysw = unicodeEncoding.GetString(unicodeShortBytes);
				}
				else if (marker > 400u)
				{
					throw new System.IO.InvalidDataException(ColumnCollection.b("|guZqku~cpo|trP{hrzt~|bt", exceptionKey));
				}
			}
			length = BinaryCodec.eyh(data, ref offset);
			// The same 40-byte limit applies, which caps ysx at 20 UTF-16 characters.
			if (length > 0 && length <= 40)
			{
				byte[] unicodeClassBytes = BinaryCodec.__n5feceb66ffc86f38d952786c(data, length, ref offset);
				ysx = unicodeEncoding.GetString(unicodeClassBytes);
			}
		}
		internal void __n5feceb66ffc86f38d952786c(ByteSink sink)
		{
			// Only the header and the ANSI fields are written. For example, ysr "ab" with yss and
			// yst empty gives 28 + 6 + 4 + 4 + 16 = 58 bytes.
			System.Int32 reservedSize = 4;
			ysq.WriteTo(sink);
			WriteString(sink, ysr);
			WriteString(sink, yss);
			WriteString(sink, yst);
			WriteZeros(sink, reservedSize);
			WriteZeros(sink, reservedSize);
			WriteZeros(sink, reservedSize);
			WriteZeros(sink, reservedSize);
		}
		private void WriteZeros(ByteSink sink, System.Int32 count)
		{
			// A new byte array is zero-filled, so count zero bytes are emitted.
			byte[] buffer = new System.Byte[count];
			sink.Write(buffer, 0, count);
		}
		private void WriteString(ByteSink sink, System.String value)
		{
			byte[] lengthBytes = new System.Byte[4];
			System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
			System.Int32 position = 0;
			// ASCIIEncoding replaces non-ASCII characters with '?', so the prefixed byte count
			// equals the character count.
			byte[] valueBytes = asciiEncoding.GetBytes(value);
			BinaryCodec.__n5feceb66ffc86f38d952786c(lengthBytes, ref position, valueBytes.Length);
			sink.Write(lengthBytes, 0, lengthBytes.Length);
			// An empty string produces only the 4-byte length of 0.
			if (valueBytes.Length > 0)
			{
				sink.Write(valueBytes, 0, valueBytes.Length);
			}
		}
		private partial class OleLinkHeader
			: BinaryCodec
		{
			[System.Runtime.CompilerServices.SpecialName]
			internal override int __n5feceb66ffc86f38d952786c()
			{
				// 28 equals the two 4-byte values plus the 20-byte block that WriteTo emits.
				return 28;
			}
			internal OleLinkHeader()
			{
				ytc = -131071;
				ytd = 2563;
				yte = new byte[20];
			}
			internal override void ReadFrom(byte[] data, int offset)
			{
				// These reads advance a local copy of offset, which is why Parse adds the fixed
				// size itself.
				ytc = BinaryCodec.eyh(data, ref offset);
				ytd = BinaryCodec.eyh(data, ref offset);
				yte = BinaryCodec.__n5feceb66ffc86f38d952786c(data, 20, ref offset);
			}
			internal override System.Int32 __n5feceb66ffc86f38d952786c(byte[] data, System.Int32 offset)
			{
				// This overload writes the constants rather than ytc and ytd, and it replaces yte
				// with a fixed 20-byte table before writing it. The returned value is the advanced
				// offset.
				BinaryCodec.__n5feceb66ffc86f38d952786c(data, ref offset, -131071);
				BinaryCodec.__n5feceb66ffc86f38d952786c(data, ref offset, 2563);
				yte = new byte[]
				{
		(System.Byte)0xff, (System.Byte)0xff, (System.Byte)0xff, (System.Byte)0xff, (System.Byte)0x65, (System.Byte)0xca, (System.Byte)0x01, (System.Byte)0xb8, (System.Byte)0xfc, (System.Byte)0xa1, (System.Byte)0xd0, 
		(System.Byte)0x11, (System.Byte)0x85, (System.Byte)0xad, (System.Byte)0x44, (System.Byte)0x45, (System.Byte)0x53, (System.Byte)0x54, (System.Byte)0x00, (System.Byte)0x00};
				BinaryCodec.__n5feceb66ffc86f38d952786c(data, ref offset, yte);
				return offset;
			}
			internal void WriteTo(ByteSink sink)
			{
				System.Int32 count = 4;
				// BitConverter.GetBytes on an int gives 4 bytes in machine byte order, and all 4
				// are written.
				byte[] buffer = System.BitConverter.GetBytes(ytc);
				sink.Write(buffer, 0, count);
				buffer = System.BitConverter.GetBytes(ytd);
				sink.Write(buffer, 0, count);
				// A null yte is replaced with 20 zero bytes, which keeps the header at 28 bytes.
				if (yte == null)
				{
					sink.Write(new byte[20], 0, 20);
					return;
				}
				sink.Write(yte, 0, 20);
			}
		}
	}
}
