/*
 * Reads and writes an embedded-object stream made of a fixed 28-byte header followed by
 * length-prefixed names. One constructor reads a whole NamedStream and hands the bytes to Parse.
 * The other builds a default header and fills names according to the object type. Parse reads
 * ASCII names and then, only when a marker value matches, a second set of UTF-16 names. Save
 * writes the header, three ASCII length-prefixed strings and sixteen zero bytes, and never writes
 * the UTF-16 part.
 */
using System;
using System.IO;
using System.Text;

using Spire.CompoundFile.Doc;

using WelriTec.Documents;

internal class OleEmbeddedObject : ByteBlock
{
	private int length;

	private OleEmbeddedObject.OleHeader header;

	private string displayName;

	private string clipboardFormat;

	private string typeName;

	private uint unicodeMarker;

	private string unicodeDisplayName;

	private string unicodeClipboardFormat;

	private string unicodeTypeName;

	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetSize()
	{
		// Objects built from a type never run Parse, so length stays 0 until this call stores and
		// returns the fixed size 93.
		if (this.length == 0)
		{
			this.length = 93;
		}
		return this.length;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string DisplayName()
	{
		return this.displayName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string TypeName()
	{
		return this.typeName;
	}

	internal OleEmbeddedObject(NamedStream A_0)
	{
		this.displayName = string.Empty;
		this.clipboardFormat = string.Empty;
		this.typeName = string.Empty;
		// Uses the same value Parse compares against to decide whether UTF-16 names follow.
		this.unicodeMarker = 1907505652u;
		this.unicodeDisplayName = string.Empty;
		this.unicodeClipboardFormat = string.Empty;
		this.unicodeTypeName = string.Empty;
		// Reads the stream into one buffer sized to its length and parses it from offset 0.
		byte[] array = new byte[A_0.Length];
		A_0.Read(array, 0, array.Length);
		this.Parse(array, 0);
	}

	internal OleEmbeddedObject(OleObjectType A_0)
	{
		this.displayName = string.Empty;
		this.clipboardFormat = string.Empty;
		this.typeName = string.Empty;
		this.unicodeMarker = 1907505652u;
		this.unicodeDisplayName = string.Empty;
		this.unicodeClipboardFormat = string.Empty;
		this.unicodeTypeName = string.Empty;
		// Passed as the second argument to every Decrypt call in this constructor.
		int num = 5;
		this.header = new OleEmbeddedObject.OleHeader();
		OleObjectType oleObjectType = A_0;
		switch (oleObjectType)
		{
			// WaveSound and AdobeAcrobatDocument set both names from literals and return. The
			// listed types below set only the display name, from the program id plus a suffix,
			// leaving the type name empty. Any other type leaves both names empty.
			case OleObjectType.WaveSound:
				this.displayName = ClipboardData.Decrypt("", num);
				this.typeName = ClipboardData.Decrypt("", num);
				return;
			case OleObjectType.AdobeAcrobatDocument:
				this.displayName = ClipboardData.Decrypt("", num);
				this.typeName = ClipboardData.Decrypt("", num);
				return;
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
				this.displayName = OleObjectMapper.GetOleObjectProgId(A_0, true) + ClipboardData.Decrypt("", num);
				break;
			default:
				break;
		}
	}

	internal override void Parse(byte[] A_0, int A_1)
	{
		// Records the whole buffer size, even when parsing starts at a nonzero offset.
		this.length = A_0.Length;
		int num = 0;
		System.Text.ASCIIEncoding aSCIIEncoding = new System.Text.ASCIIEncoding();
		System.Text.UnicodeEncoding unicodeEncoding = new System.Text.UnicodeEncoding();
		this.header = new OleEmbeddedObject.OleHeader();
		this.header.Parse(A_0, A_1);
		// The header is always 28 bytes, so the names start 28 bytes after the starting offset.
		A_1 += this.header.GetSize();
		num = ByteBlock.ReadInt32(A_0, ref A_1);
		if (num > 0)
		{
			byte[] bytes = ByteBlock.ReadBytes(A_0, num, ref A_1);
			this.displayName = aSCIIEncoding.GetString(bytes);
		}
		// This value is always consumed but is only checked when the display name was non-empty.
		// 0xFFFFFFFF and 0xFFFFFFFE are followed by 4 more bytes that are read. Values above 400
		// throw. Anything else consumes nothing more.
		uint num2 = ByteBlock.ReadUInt32(A_0, ref A_1);
		if (num > 0)
		{
			if (num2 == 4294967295u || num2 == 4294967294u)
			{
				byte[] bytes2 = ByteBlock.ReadBytes(A_0, 4, ref A_1);
				this.displayName = aSCIIEncoding.GetString(bytes2);
			}
			else if (num2 > 400u)
			{
				throw new InvalidDataException(ClipboardData.Decrypt("", 16));
			}
		}
		num = ByteBlock.ReadInt32(A_0, ref A_1);
		// Lengths outside 1 to 40 read no bytes, so the marker is then read directly after this
		// length field.
		if (num > 0 && num <= 40)
		{
			byte[] bytes3 = ByteBlock.ReadBytes(A_0, num, ref A_1);
			this.typeName = aSCIIEncoding.GetString(bytes3);
		}
		this.unicodeMarker = ByteBlock.ReadUInt32(A_0, ref A_1);
		// With any other marker, parsing stops here and the UTF-16 names keep their empty
		// defaults.
		if (this.unicodeMarker != 1907505652u)
		{
			return;
		}
		num = ByteBlock.ReadInt32(A_0, ref A_1);
		if (num > 0)
		{
			// The length counts bytes, so 10 bytes decode to 5 UTF-16 characters.
			byte[] bytes4 = ByteBlock.ReadBytes(A_0, num, ref A_1);
			this.unicodeDisplayName = unicodeEncoding.GetString(bytes4);
		}
		uint num3 = ByteBlock.ReadUInt32(A_0, ref A_1);
		// Follows the same rule as the ASCII field, but the check depends on the value itself
		// rather than on the name length.
		if (num3 > 0u)
		{
			if (num3 == 4294967295u || num3 == 4294967294u)
			{
				byte[] bytes5 = ByteBlock.ReadBytes(A_0, 4, ref A_1);
				this.unicodeClipboardFormat = unicodeEncoding.GetString(bytes5);
			}
			else if (num3 > 400u)
			{
				throw new InvalidDataException(ClipboardData.Decrypt("", 16));
			}
		}
		num = ByteBlock.ReadInt32(A_0, ref A_1);
		if (num > 0 && num <= 40)
		{
			byte[] bytes6 = ByteBlock.ReadBytes(A_0, num, ref A_1);
			this.unicodeTypeName = unicodeEncoding.GetString(bytes6);
		}
	}

	internal void Save(CompoundFileStream A_0)
	{
		// Each padding write is 4 zero bytes, so the four calls below add 16 zero bytes.
		int num = 4;
		this.header.Save(A_0);
		// Each string is written as a 4-byte length and then its ASCII bytes. An empty clipboard
		// format writes a zero length, which Parse reads as the value after the display name and
		// then skips.
		this.WriteString(A_0, this.displayName);
		this.WriteString(A_0, this.clipboardFormat);
		this.WriteString(A_0, this.typeName);
		// Parse reads the first of these zero words as the marker. Because 0 does not match,
		// reading a saved stream stops there and the UTF-16 names stay empty.
		this.WritePadding(A_0, num);
		this.WritePadding(A_0, num);
		this.WritePadding(A_0, num);
		this.WritePadding(A_0, num);
	}

	private void WritePadding(CompoundFileStream A_0, int A_1)
	{
		byte[] buffer = new byte[A_1];
		A_0.Write(buffer, 0, A_1);
	}

	private void WriteString(CompoundFileStream A_0, string A_1)
	{
		// The length prefix counts encoded bytes. ASCIIEncoding replaces characters outside ASCII
		// with '?', so the prefix still equals the number of bytes written.
		byte[] array = new byte[4];
		System.Text.ASCIIEncoding aSCIIEncoding = new System.Text.ASCIIEncoding();
		int num = 0;
		byte[] bytes = aSCIIEncoding.GetBytes(A_1);
		ByteBlock.WriteInt32(array, ref num, bytes.Length);
		A_0.Write(array, 0, array.Length);
		if (bytes.Length > 0)
		{
			A_0.Write(bytes, 0, bytes.Length);
		}
	}

	/// <summary>
	/// Holds a fixed 28-byte header made of two 32-bit values and 20 reserved bytes.
	/// </summary>
	private class OleHeader : ByteBlock
	{
		private int signature;

		private int version;

		private byte[] reserved;

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetSize()
		{
			return 28;
		}

		internal OleHeader()
		{
			// These defaults equal the constants WriteTo always writes.
			this.signature = -131071;
			this.version = 2563;
			this.reserved = new byte[20];
		}

		internal override void Parse(byte[] A_0, int A_1)
		{
			this.signature = ByteBlock.ReadInt32(A_0, ref A_1);
			this.version = ByteBlock.ReadInt32(A_0, ref A_1);
			this.reserved = ByteBlock.ReadBytes(A_0, 20, ref A_1);
		}

		internal override int WriteTo(byte[] A_0, int A_1)
		{
			// Writes the constants whatever was parsed and replaces the reserved bytes with a
			// fixed table, so a later Save emits that table too. The return value is the offset
			// just past the 28 bytes.
			ByteBlock.WriteInt32(A_0, ref A_1, -131071);
			ByteBlock.WriteInt32(A_0, ref A_1, 2563);
			this.reserved = new byte[]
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
			ByteBlock.WriteBytes(A_0, ref A_1, this.reserved);
			return A_1;
		}

		internal void Save(CompoundFileStream A_0)
		{
			int num = 4;
			// BitConverter.GetBytes gives 4 bytes for an int in the platform's byte order.
			byte[] bytes = BitConverter.GetBytes(this.signature);
			A_0.Write(bytes, 0, num);
			bytes = BitConverter.GetBytes(this.version);
			A_0.Write(bytes, 0, num);
			// Writes 20 zero bytes when no reserved bytes exist, so the header still takes 28
			// bytes.
			if (this.reserved == null)
			{
				A_0.Write(new byte[20], 0, 20);
				return;
			}
			A_0.Write(this.reserved, 0, 20);
		}
	}
}
