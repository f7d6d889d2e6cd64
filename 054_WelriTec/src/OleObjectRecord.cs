/*
 * Reads and writes an embedded-object record: a fixed 28-byte header, then length-prefixed class
 * name, clipboard format and name strings, and, when a marker value follows, a second set of the
 * same three fields in UTF-16. A record is built either from a whole stream, whose bytes go to
 * Read, or from an object type that fills in default names. Read stores the byte count so Length
 * reports the parsed size, while records built from a type report 93. WriteTo emits the header,
 * the three single-byte fields as ASCII and sixteen zero bytes, and never writes the UTF-16
 * fields.
 */
using System;
using System.IO;
using System.Text;

#region OleObjectRecord

internal class OleObjectRecord : RecordBase
{

	#region 成员


	/// <summary>
	/// Reported by Length when no bytes have been parsed, that is, for records built from an object
	/// type.
	/// </summary>
	private const int DefaultLength = 93;

	private const int MaxStringLength = 400;//限制值，解决 bug11250 加载极大值的OLE对象显示 问题

	/// <summary>
	/// A name length above this many bytes, or of zero or less, leaves the name empty.
	/// </summary>
	private const int MaxNameLength = 40;

	/// <summary>
	/// Read parses the UTF-16 fields only when the four bytes after the name equal this value.
	/// </summary>
	private const UInt32 UnicodeMarker = 0x71B239F4;

	private int length;

	private ObjectHeader header;

	private string className = string.Empty;

	private string clipboardFormat = string.Empty;

	private string name = string.Empty;

	private UInt32 marker = UnicodeMarker;

	private string unicodeClassName = string.Empty;

	private string unicodeClipboardFormat = string.Empty;

	private string unicodeName = string.Empty;

	#endregion


	#region 构造

	/// <summary>
	/// Buffers the entire stream and parses it from offset 0, so the buffer length becomes the
	/// record length.
	/// </summary>
	internal OleObjectRecord(StreamSource A_0)
	{
		Byte[] b = new Byte[A_0.Length]; A_0.Read(b, 0, b.Length);
		Read(b, 0);
	}

	/// <summary>
	/// Types not listed in the switch keep an empty class name and name. For the grouped types only
	/// the class name is set, to the resolved ProgId with "Package" appended, so Label falls back
	/// to it.
	/// </summary>
	internal OleObjectRecord(WelriTec.Documents.OleObjectType A_0)
	{
		header = new ObjectHeader();
		switch(A_0)
		{
			case WelriTec.Documents.OleObjectType.WaveSound:
				className = "SoundRec" ;
				name = "Sound" ;
				break;
			case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
				className = "Acrobat Document";
				name = "AcroExch.Document.7";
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
				className = OleNameResolver.GetProgId(A_0, true) + "Package";
				break;
		}
	}

	#endregion


	#region 重载属性

	internal override int Length()
	{
		// Zero means Read has not run on this instance.
		if(length == 0)
			length = DefaultLength;
		return length;
	}

	#endregion


	#region 属性

	internal string Label()
	{
		// An empty name makes the class name serve as the label: SoundRec records show "Sound",
		// but Package records show their class name.
		return string.IsNullOrEmpty(name) ? className : name;
	}

	internal string Name()
	{
		return name;
	}

	#endregion


	#region 方法重载

	/// <summary>
	/// 由byte[]转换为对象
	/// </summary>
	/// <param name="data"></param>
	/// <param name="offset"></param>
	internal override void Read(Byte[] data,Int32 offset)
	{
		length = data.Length;
		int size = 0;
		ASCIIEncoding ascii = new ASCIIEncoding();
		UnicodeEncoding unicode = new UnicodeEncoding();
		// Code page 1251 decodes the single-byte strings. ASCII is used only for the four-byte
		// format tag, and UTF-16 for the section after the marker.
		Encoding ansi = Encoding.GetEncoding(1251);

		header = new ObjectHeader();
		header.Read(data, offset);

		// The header takes 28 bytes: flags, version and a 20-byte class id.
		offset += header.Length();
		size = RecordBase.ReadInt32(data, ref offset);
		if(size > 0)
		{
			byte[] classBytes = RecordBase.ReadBytes(data, size, ref offset);
			className = ansi.GetString(classBytes);
		}

		UInt32 format = RecordBase.ReadUInt32(data, ref offset);
		// Either value means a four-byte format tag follows instead of a string. Its bytes are
		// decoded as ASCII and replace the class name read just above.
		if(format == 0xFFFFFFFF || format == 0xFFFFFFFE)
		{
			byte[] formatBytes = RecordBase.ReadBytes(data, 4, ref offset);
			className = ascii.GetString(formatBytes);
		}
		else if(format > 0)
		{
			// Lengths from 1 to 400 are read as a format string. Anything larger stops parsing
			// with InvalidDataException, and zero reads nothing.
			if(format > MaxStringLength)
				throw new InvalidDataException("The object record holds an invalid clipboard format.");
			byte[] formatBytes = RecordBase.ReadBytes(data, (int)format, ref offset);
			clipboardFormat = ansi.GetString(formatBytes);
		}

		size = RecordBase.ReadInt32(data, ref offset);
		// A length outside 1..40 leaves the name empty and does not move the offset past any name
		// bytes.
		if(size > 0 && size <= MaxNameLength)
		{
			byte[] nameBytes = RecordBase.ReadBytes(data, size, ref offset);
			name = ansi.GetString(nameBytes);
		}

		marker = RecordBase.ReadUInt32(data, ref offset);
		// Without the marker, the three UTF-16 fields stay empty and parsing ends here.
		if(marker != UnicodeMarker)
			return;

		size = RecordBase.ReadInt32(data, ref offset);
		if(size > 0)
		{
			byte[] classBytes = RecordBase.ReadBytes(data, size, ref offset);
			unicodeClassName = unicode.GetString(classBytes);
		}

		format = RecordBase.ReadUInt32(data, ref offset);
		// This is the same tag test as above, but the four bytes are decoded as UTF-16 into the
		// separate Unicode format field, which yields two characters.
		if(format == 0xFFFFFFFF || format == 0xFFFFFFFE)
		{
			byte[] formatBytes = RecordBase.ReadBytes(data, 4, ref offset);
			unicodeClipboardFormat = unicode.GetString(formatBytes);
		}
		else if(format > MaxStringLength)
			throw new InvalidDataException("The object record holds an invalid clipboard format.");

		size = RecordBase.ReadInt32(data, ref offset);
		if(size > 0 && size <= MaxNameLength)
		{
			byte[] nameBytes = RecordBase.ReadBytes(data, size, ref offset);
			unicodeName = unicode.GetString(nameBytes);
		}
	}

	internal override int Parse(Byte[] data,Int32 offset)
	{
		// Records are serialized only through WriteTo, so this override always throws.
		throw new NotSupportedException("The object record cannot be written to a byte array.");
	}

	internal void WriteTo(OutputStream A_0)
	{
		// Writes the header and the three single-byte strings in the order Read expects them.
		header.WriteTo(A_0);
		WriteString(A_0, className);
		WriteString(A_0, clipboardFormat);
		WriteString(A_0, name);

		// Four zero Int32 values follow. When Read parses this output, the first of them is a
		// marker of zero, so parsing stops before any UTF-16 data.
		int size = 4;
		WriteZeros(A_0, size);
		WriteZeros(A_0, size);
		WriteZeros(A_0, size);
		WriteZeros(A_0, size);
	}

	private void WriteZeros(OutputStream A_0,Int32 size)
	{
		Byte[] zeros = new Byte[size];
		A_0.Write(zeros,0,zeros.Length);
	}

	/// <summary>
	/// Writes a four-byte length followed by the ASCII bytes, and ASCIIEncoding turns non-ASCII
	/// characters into question marks. An empty string produces only a zero length, which Read
	/// treats as an absent field.
	/// </summary>
	private void WriteString(OutputStream A_0,String A_1)
	{
		ASCIIEncoding ascii = new ASCIIEncoding();
		Int32 offset = 0;
		byte[] lengthBytes = new byte[4];
		byte[] textBytes = ascii.GetBytes(A_1);
		RecordBase.WriteInt32(lengthBytes,ref offset,(Int32)textBytes.Length);
		A_0.Write(lengthBytes,0,lengthBytes.Length);
		if(textBytes.Length > 0)
		{
			A_0.Write(textBytes,0,textBytes.Length);
		}
	}

	#endregion


	#region "ObjectHeader"
	/// <summary>
	/// The fixed-size prefix of the record is two Int32 values and a 20-byte class id, 28 bytes in
	/// total.
	/// </summary>
	private class ObjectHeader : RecordBase
	{

		#region 构造

		internal ObjectHeader()
		{
			// These defaults equal the flags and version that Parse writes.
			Flags = -131071;
			Version = 2563;
			ClassId = new Byte[ClassIdLength];
		}

		#endregion


		#region 属性重载

		internal override int Length()
		{
			return SerializedLength;
		}

		#endregion


		#region Field

		internal Int32 Flags;

		internal Int32 Version;

		internal Byte[] ClassId;
		#region Const

		internal const int SerializedLength = 28;

		internal const int ClassIdLength = 20;
		#endregion

		#endregion


		#region 方法重载

		/// <summary>
		/// 由byte[]转换为对象
		/// </summary>
		/// <param name="data"></param>
		/// <param name="offset"></param>
		internal override void Read(Byte[] data,Int32 offset)
		{
			Flags = RecordBase.ReadInt32(data,ref offset);
			Version = RecordBase.ReadInt32(data,ref offset);
			ClassId = RecordBase.ReadBytes(data,ClassIdLength,ref offset);
		}

		/// <summary>
		/// Writes fixed flags, a fixed version and a fixed class id into data at offset, replacing
		/// this header's ClassId, and returns the offset just past the 28 bytes.
		/// </summary>
		internal override Int32 Parse(Byte[] data,Int32 offset)
		{
			RecordBase.WriteInt32(data, ref offset, -131071);
			RecordBase.WriteInt32(data,ref offset,2563);
			ClassId = new Byte[] { 0xff,0xff,0xff,0xff,0x65,0xca,0x01,0xb8,0xfc,0xa1,0xd0,0x11, 
			0x85,0xad,0x44,0x45,0x53,0x54,0x00,0x00};

			RecordBase.WriteBytes(data,ref offset,ClassId);
			return offset;
		}

		internal void WriteTo(OutputStream A_0)
		{
			int size = 4;
			Byte[] bytes = BitConverter.GetBytes(Flags);
			A_0.Write(bytes,0,size);

			bytes = BitConverter.GetBytes(Version);
			A_0.Write(bytes,0,size);

			// A null class id is written as 20 zero bytes, so the header always takes 28 bytes.
			if(ClassId == null)
			{
				A_0.Write(new Byte[ClassIdLength],0,ClassIdLength);
			}
			else
				A_0.Write(ClassId,0,ClassIdLength);
		}

		#endregion
	}
	#endregion

}

#endregion
