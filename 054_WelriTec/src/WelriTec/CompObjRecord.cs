/*
 * Parses a binary record for an embedded object. The record is a 28-byte header, then
 * length-prefixed user type, clipboard format and prog ID strings, then Unicode copies of those
 * three only when a fixed marker follows. A record is built either by Load over a byte array or
 * from an object type, which gives a default header and a user type. WriteTo emits the header, the
 * three strings as ASCII and 16 zero bytes, and ObjectHeader handles the first 28 bytes in both
 * directions.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Documents;
namespace WelriTec
{
	internal class CompObjRecord : BinaryRecord

	{
		private const int DefaultSize = 93;

		private const int MaxAnsiLength = 400;

		private const int MaxProgIdLength = 40;

		private const uint UnicodeMarker = 1907505652u;

		private int size;

		private ObjectHeader header;



	
		/// <summary>
		/// Returns the byte length of the last loaded array, or 93 when no load has set a size.
		/// </summary>
		internal override int Size()
		{
			if (this.size == 0)
			{
				this.size = DefaultSize;
			}
			return this.size;
		}



	
		/// <summary>
		/// Prefers the prog ID and falls back to the user type: prog ID "X" with user type "Y"
		/// yields "X", and an empty prog ID yields "Y".
		/// </summary>
		internal string DisplayName()
		{
			return (((!string.IsNullOrEmpty(this.progId)))? this.progId : this.userType);
		}



	
		internal string FilePath()
		{
			return this.progId;
		}

		private string userType = string.Empty;

		private string clipboardFormat = string.Empty;

		private string progId = string.Empty;

		private uint unicodeMarker = 1907505652u;

		private string unicodeUserType = string.Empty;

		private string unicodeClipboardFormat = string.Empty;

		private string unicodeProgId = string.Empty;

		internal CompObjRecord(BaseStream2 A_0)
		{
			// Reads the stream's full length into one buffer and parses it from offset zero.
			byte[] array = new byte[A_0.Length];
			A_0.Read(array, 0, array.Length);
			this.Load(array, 0);
		}

		internal CompObjRecord(OleObjectType A_0)
		{
			int @int = 8;
			this.header = new ObjectHeader();
			// Object types outside both groups leave every string empty and keep only the default
			// header.
			switch (A_0)
			{
			case OleObjectType.WaveSound:
			case OleObjectType.AdobeAcrobatDocument:
				this.userType = BookmarkStart.b("", @int);
				this.progId = BookmarkStart.b("", @int);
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
				// Appends a suffix to the prog ID looked up for this object type.
				this.userType = OleClassIds.GetProgId(A_0, true) + BookmarkStart.b("", @int);
				break;
			}
		}

		internal override void Load(byte[] A_0, int A_1)
		{
			// Records the whole array length as the size, whatever offset A_1 is.
			size = A_0.Length;
			int num = 0;
			ASCIIEncoding ascii = new ASCIIEncoding();
			UnicodeEncoding unicode = new UnicodeEncoding();
			// All three ANSI strings are decoded with code page 1251.
			Encoding gb2312 = Encoding.GetEncoding(1251);
			this.header = new ObjectHeader();
			this.header.Load(A_0, A_1);
			// Skips the fixed 28-byte header so the string fields start right after it.
			A_1 += this.header.Size();
			num = BinaryRecord.ReadInt32(A_0, ref A_1);
			if (num > 0)
			{
				// Rejects a declared length that does not fit in the bytes left after A_1.
				CompObjRecord.CheckRemaining(A_0, A_1, num);
				byte[] array = BinaryRecord.ReadBytes(A_0, num, ref A_1);
				this.userType = gb2312.GetString(array);
			}
			uint num2 = BinaryRecord.ReadUInt32(A_0, ref A_1);
			// The values 0xFFFFFFFF and 0xFFFFFFFE are not used as a length; the code reads a
			// 4-byte value after them as ASCII instead.
			if (num2 == uint.MaxValue || num2 == 4294967294u)
			{
				byte[] array = BinaryRecord.ReadBytes(A_0, 4, ref A_1);
				this.userType = ascii.GetString(array);
			}
			else if (num2 > 0u)
			{
				// A clipboard format length above 400 bytes is rejected as invalid data.
				if (num2 > MaxAnsiLength)
				{
					throw new InvalidDataException(BookmarkStart.b("\u0010\u0001\u0014\u0002\u001a\u0003СԧԬԱԶԭԧ\u073A৯\u0835\u05ED\u05FC\u0609د\u060E܉܎", 15));
				}
				byte[] array = BinaryRecord.ReadBytes(A_0, (int)num2, ref A_1);
				this.clipboardFormat = gb2312.GetString(array);
			}
			num = BinaryRecord.ReadInt32(A_0, ref A_1);
			// A prog ID is read only when its length is between 1 and 40 bytes.
			if (num > 0 && num <= MaxProgIdLength)
			{
				byte[] array = BinaryRecord.ReadBytes(A_0, num, ref A_1);
				this.progId = gb2312.GetString(array);
			}
			this.unicodeMarker = BinaryRecord.ReadUInt32(A_0, ref A_1);
			// Without the fixed marker, the Unicode section counts as absent, and its fields stay
			// empty.
			if (this.unicodeMarker != UnicodeMarker)
			{
				return;
			}
			num = BinaryRecord.ReadInt32(A_0, ref A_1);
			if (num > 0)
			{
				CompObjRecord.CheckRemaining(A_0, A_1, num);
				byte[] array3 = BinaryRecord.ReadBytes(A_0, num, ref A_1);
				this.unicodeUserType = unicode.GetString(array3);
			}
			num2 = BinaryRecord.ReadUInt32(A_0, ref A_1);
			// Uses the same two flag values as the ANSI clipboard format, but decodes the 4 bytes
			// as UTF-16.
			if (num2 == uint.MaxValue || num2 == 4294967294u)
			{
				byte[] array4 = BinaryRecord.ReadBytes(A_0, 4, ref A_1);
				this.unicodeClipboardFormat = unicode.GetString(array4);
			}
			else if (num2 > MaxAnsiLength)
			{
				throw new InvalidDataException(BookmarkStart.b("\u0010\u0001\u0014\u0002\u001a\u0003СԧԬԱԶԭԧ\u073A৯\u0835\u05ED\u05FC\u0609د\u060E܉܎", 15));
			}
			num = BinaryRecord.ReadInt32(A_0, ref A_1);
			if (num > 0 && num <= MaxProgIdLength)
			{
				byte[] array5 = BinaryRecord.ReadBytes(A_0, num, ref A_1);
				this.unicodeProgId = unicode.GetString(array5);
			}
		}

		internal override int Encode(byte[] A_0, int A_1)
		{
			throw new NotImplementedException(BookmarkStart.b("7\u0003:\u0002", 16));
		}

		private static void CheckRemaining(byte[] data, int offset, int length)
		{
			// Compares length with data.Length - offset instead of adding offset + length, so
			// large values cannot overflow. For example, with 100 bytes, offset 90 and length 20,
			// 20 > 10 throws.
			if (length < 0 || offset < 0 || offset > data.Length || length > data.Length - offset)
			{
				throw new InvalidDataException();
			}
		}

		internal void WriteTo(CompoundFileStream A_0)
		{
			// Each string goes out as a 4-byte count followed by its bytes, and four 4-byte zero
			// blocks, 16 bytes in all, close the record.
			int num = 4;
			this.header.WriteTo(A_0);
			this.WriteString(A_0, this.userType);
			this.WriteString(A_0, this.clipboardFormat);
			this.WriteString(A_0, this.progId);
			this.WritePadding(A_0, num);
			this.WritePadding(A_0, num);
			this.WritePadding(A_0, num);
			this.WritePadding(A_0, num);
		}

		private void WritePadding(CompoundFileStream A_0, int A_1)
		{
			byte[] array = new byte[A_1];
			A_0.Write(array, 0, A_1);
		}

		private void WriteString(CompoundFileStream A_0, string A_1)
		{
			byte[] array = new byte[4];
			ASCIIEncoding asciiencoding = new ASCIIEncoding();
			int num = 0;
			// The encoder replaces non-ASCII characters, so the prefix counts encoded bytes: "Abc"
			// writes 3, then 41 62 63.
			byte[] bytes = asciiencoding.GetBytes(A_1);
			BinaryRecord.WriteInt32(array, ref num, bytes.Length);
			A_0.Write(array, 0, array.Length);
			if (bytes.Length > 0)
			{
				A_0.Write(bytes, 0, bytes.Length);
			}
		}

		/// <summary>
		/// The header is 4 bytes of signature, 4 bytes of version and 20 bytes of payload, always
		/// 28 bytes.
		/// </summary>
		private class ObjectHeader : BinaryRecord

		{
			internal const int HeaderLength = 28;

			internal const int DataLength = 20;

			internal int signature;

			internal int version;

			internal byte[] payload;

			internal override int Size()
			{
				return 28;
			}

			internal ObjectHeader()
			{
				// These are the defaults used when a record is built from an object type instead
				// of being loaded.
				this.signature = -131_071;
				this.version = 2_563;
				this.payload = new byte[20];
			}

			internal override void Load(byte[] A_0, int A_1)
			{
				this.signature = BinaryRecord.ReadInt32(A_0, ref A_1);
				this.version = BinaryRecord.ReadInt32(A_0, ref A_1);
				this.payload = BinaryRecord.ReadBytes(A_0, 20, ref A_1);
			}

			internal override int Encode(byte[] A_0, int A_1)
			{
				// Ignores the loaded fields and always writes the constant signature, version and
				// a fixed payload, returning the offset 28 bytes past A_1.
				BinaryRecord.WriteInt32(A_0, ref A_1, -131_071);
				BinaryRecord.WriteInt32(A_0, ref A_1, 2_563);
				this.payload = new byte[]
				{
					255,
					255,
					255,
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
				BinaryRecord.WriteBytes(A_0, ref A_1, this.payload);
				return A_1;
			}

			internal void WriteTo(CompoundFileStream A_0)
			{
				int num = 4;
				// BitConverter uses the machine's byte order. A null payload is written as 20 zero
				// bytes, so the header stays 28 bytes long.
				byte[] bytes = BitConverter.GetBytes(this.signature);
				A_0.Write(bytes, 0, num);
				bytes = BitConverter.GetBytes(this.version);
				A_0.Write(bytes, 0, num);
				if (this.payload != null)
				{
					A_0.Write(this.payload, 0, 20);
					return;
				}
				A_0.Write(new byte[20], 0, 20);
			}
		}
	}
}
