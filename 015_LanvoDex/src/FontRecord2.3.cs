/*
 * Holds one font record and converts it between a parsed subset font file, a binary stream, and
 * in-memory fields reached through get/set pairs. The font-file constructor builds flags and
 * family from the PANOSE bytes, weight from the weight class, range bytes from the code page and
 * Unicode range words, and the face name from UTF-16 data. ReadCore and WriteCore share one field
 * order: size byte, descriptor, weight, pitch-and-family, style marker, flags, range bytes, face
 * name, then an optional style name. A change to that layout must be made in ReadCore, WriteCore
 * and GetSize together. MarkUnicodeRanges sets range bits for text by looking up each UTF-16 code
 * unit in the static range table.
 */
using System.IO;
using System.Text;

internal class FontRecord2 : RecordBase2
{
	// Each row: first code, last code, byte index in the range bits, bit mask.
	private static readonly int[][] UnicodeRangeTable = new int[][]
	{
		new int[] { 0, 127, 0, 1 },
		new int[] { 128, 255, 0, 2 },
		new int[] { 256, 383, 0, 4 },
		new int[] { 384, 591, 0, 8 },
		new int[] { 592, 687, 0, 16 },
		new int[] { 7424, 7551, 0, 16 },
		new int[] { 7552, 7615, 0, 16 },
		new int[] { 688, 767, 0, 32 },
		new int[] { 42752, 42783, 0, 32 },
		new int[] { 768, 879, 0, 64 },
		new int[] { 7616, 7679, 0, 64 },
		new int[] { 880, 1023, 0, 128 },
		new int[] { 11392, 11519, 1, 1 },
		new int[] { 1024, 1279, 1, 2 },
		new int[] { 1280, 1327, 1, 2 },
		new int[] { 11744, 11775, 1, 2 },
		new int[] { 42560, 42655, 1, 2 },
		new int[] { 1328, 1423, 1, 4 },
		new int[] { 1424, 1535, 1, 8 },
		new int[] { 42240, 42559, 1, 16 },
		new int[] { 1536, 1791, 1, 32 },
		new int[] { 1872, 1919, 1, 32 },
		new int[] { 1984, 2047, 1, 64 },
		new int[] { 2304, 2431, 1, 128 },
		new int[] { 2432, 2559, 2, 1 },
		new int[] { 2560, 2687, 2, 2 },
		new int[] { 2688, 2815, 2, 4 },
		new int[] { 2816, 2943, 2, 8 },
		new int[] { 2944, 3071, 2, 16 },
		new int[] { 3072, 3199, 2, 32 },
		new int[] { 3200, 3327, 2, 64 },
		new int[] { 3328, 3455, 2, 128 },
		new int[] { 3584, 3711, 3, 1 },
		new int[] { 3712, 3839, 3, 2 },
		new int[] { 4256, 4351, 3, 4 },
		new int[] { 11520, 11567, 3, 4 },
		new int[] { 6912, 7039, 3, 8 },
		new int[] { 4352, 4607, 3, 16 },
		new int[] { 7680, 7935, 3, 32 },
		new int[] { 11360, 11391, 3, 32 },
		new int[] { 42784, 43007, 3, 32 },
		new int[] { 7936, 8191, 3, 64 },
		new int[] { 8192, 8303, 3, 128 },
		new int[] { 11776, 11903, 3, 128 },
		new int[] { 8304, 8351, 4, 1 },
		new int[] { 8352, 8399, 4, 2 },
		new int[] { 8400, 8447, 4, 4 },
		new int[] { 8448, 8527, 4, 8 },
		new int[] { 8528, 8591, 4, 16 },
		new int[] { 8592, 8703, 4, 32 },
		new int[] { 10224, 10239, 4, 32 },
		new int[] { 10496, 10623, 4, 32 },
		new int[] { 11008, 11263, 4, 32 },
		new int[] { 8704, 8959, 4, 64 },
		new int[] { 10176, 10223, 4, 64 },
		new int[] { 10624, 10751, 4, 64 },
		new int[] { 10752, 11007, 4, 64 },
		new int[] { 8960, 9215, 4, 128 },
		new int[] { 9216, 9279, 5, 1 },
		new int[] { 9280, 9311, 5, 2 },
		new int[] { 9312, 9471, 5, 4 },
		new int[] { 9472, 9599, 5, 8 },
		new int[] { 9600, 9631, 5, 16 },
		new int[] { 9632, 9727, 5, 32 },
		new int[] { 9728, 9983, 5, 64 },
		new int[] { 9984, 10175, 5, 128 },
		new int[] { 12288, 12351, 6, 1 },
		new int[] { 12352, 12447, 6, 2 },
		new int[] { 12448, 12543, 6, 4 },
		new int[] { 12784, 12799, 6, 4 },
		new int[] { 12544, 12591, 6, 8 },
		new int[] { 12704, 12735, 6, 8 },
		new int[] { 12592, 12687, 6, 16 },
		new int[] { 43072, 43135, 6, 32 },
		new int[] { 12800, 13055, 6, 64 },
		new int[] { 13056, 13311, 6, 128 },
		new int[] { 44032, 55215, 7, 1 },
		new int[] { 55296, 57343, 7, 2 },
		new int[] { 67840, 67871, 7, 4 },
		new int[] { 11904, 12031, 7, 8 },
		new int[] { 12032, 12255, 7, 8 },
		new int[] { 12272, 12287, 7, 8 },
		new int[] { 12688, 12703, 7, 8 },
		new int[] { 13312, 19903, 7, 8 },
		new int[] { 19968, 40959, 7, 8 },
		new int[] { 131072, 173791, 7, 8 },
		new int[] { 57344, 63743, 7, 16 },
		new int[] { 12736, 12783, 7, 32 },
		new int[] { 63744, 64255, 7, 32 },
		new int[] { 194560, 195103, 7, 32 },
		new int[] { 64256, 64335, 7, 64 },
		new int[] { 64336, 65023, 7, 128 },
		new int[] { 65056, 65071, 8, 1 },
		new int[] { 65040, 65055, 8, 2 },
		new int[] { 65072, 65103, 8, 2 },
		new int[] { 65104, 65135, 8, 4 },
		new int[] { 65136, 65279, 8, 8 },
		new int[] { 65280, 65519, 8, 16 },
		new int[] { 65520, 65535, 8, 32 },
		new int[] { 3840, 4095, 8, 64 },
		new int[] { 1792, 1871, 8, 128 },
		new int[] { 1920, 1983, 9, 1 },
		new int[] { 3456, 3583, 9, 2 },
		new int[] { 4096, 4255, 9, 4 },
		new int[] { 4608, 4991, 9, 8 },
		new int[] { 4992, 5023, 9, 8 },
		new int[] { 11648, 11743, 9, 8 },
		new int[] { 5024, 5119, 9, 16 },
		new int[] { 5120, 5759, 9, 32 },
		new int[] { 5760, 5791, 9, 64 },
		new int[] { 5792, 5887, 9, 128 },
		new int[] { 6016, 6143, 10, 1 },
		new int[] { 6624, 6655, 10, 1 },
		new int[] { 6144, 6319, 10, 2 },
		new int[] { 10240, 10495, 10, 4 },
		new int[] { 40960, 42127, 10, 8 },
		new int[] { 42128, 42191, 10, 8 },
		new int[] { 5888, 5919, 10, 16 },
		new int[] { 5920, 5951, 10, 16 },
		new int[] { 5952, 5983, 10, 16 },
		new int[] { 5984, 6015, 10, 16 },
		new int[] { 66304, 66351, 10, 32 },
		new int[] { 66352, 66383, 10, 64 },
		new int[] { 66560, 66639, 10, 128 },
		new int[] { 118784, 119039, 11, 1 },
		new int[] { 119040, 119295, 11, 1 },
		new int[] { 119296, 119375, 11, 1 },
		new int[] { 119808, 120831, 11, 2 },
		new int[] { 1044480, 1048573, 11, 4 },
		new int[] { 1048576, 1114109, 11, 4 },
		new int[] { 65024, 65039, 11, 8 },
		new int[] { 917760, 917999, 11, 8 },
		new int[] { 917504, 917631, 11, 16 },
		new int[] { 6400, 6479, 11, 32 },
		new int[] { 6480, 6527, 11, 64 },
		new int[] { 6528, 6623, 11, 128 },
		new int[] { 6656, 6687, 12, 1 },
		new int[] { 11264, 11359, 12, 2 },
		new int[] { 11568, 11647, 12, 4 },
		new int[] { 19904, 19967, 12, 8 },
		new int[] { 43008, 43055, 12, 16 },
		new int[] { 65536, 65663, 12, 32 },
		new int[] { 65664, 65791, 12, 32 },
		new int[] { 65792, 65855, 12, 32 },
		new int[] { 65856, 65935, 12, 64 },
		new int[] { 66432, 66463, 12, 128 },
		new int[] { 66464, 66527, 13, 1 },
		new int[] { 66640, 66687, 13, 2 },
		new int[] { 66688, 66735, 13, 4 },
		new int[] { 67584, 67647, 13, 8 },
		new int[] { 68096, 68191, 13, 16 },
		new int[] { 119552, 119647, 13, 32 },
		new int[] { 73728, 74751, 13, 64 },
		new int[] { 74752, 74879, 13, 64 },
		new int[] { 119648, 119679, 13, 128 },
		new int[] { 7040, 7103, 14, 1 },
		new int[] { 7168, 7247, 14, 2 },
		new int[] { 7248, 7295, 14, 4 },
		new int[] { 43136, 43231, 14, 8 },
		new int[] { 43264, 43311, 14, 16 },
		new int[] { 43312, 43359, 14, 32 },
		new int[] { 43520, 43615, 14, 64 },
		new int[] { 65936, 65999, 14, 128 },
		new int[] { 66000, 66047, 15, 1 },
		new int[] { 66176, 66207, 15, 2 },
		new int[] { 66208, 66271, 15, 2 },
		new int[] { 67872, 67903, 15, 2 },
		new int[] { 126976, 127023, 15, 4 },
		new int[] { 127024, 127135, 15, 4 },
	};

	/// <summary>
	/// Read and written in place through GetFontSpec; the font-file constructor sets its flag,
	/// family and pitch.
	/// </summary>
	private FontDescriptor fontSpec;
	private int weight;
	private byte pitchAndFamily;
	private FontFlags flags;
	/// <summary>
	/// Range bits indexed by the table's byte column. CreateDefault and ReadCore leave 24 bytes
	/// here. The font-file constructor instead stores four bytes per code page and Unicode range
	/// word, and WriteCore writes whatever length is held.
	/// </summary>
	private byte[] unicodeRanges;
	private string faceName;
	/// <summary>
	/// Empty means no style name: GetSize counts nothing for it, and WriteCore writes a zero marker
	/// and no string.
	/// </summary>
	private string styleName;

	/// <summary>
	/// Leaves weight at 0 and unicodeRanges null; CreateDefault fills both, and MarkUnicodeRanges
	/// allocates the array if it is still null.
	/// </summary>
	internal FontRecord2()
	{
		fontSpec = new FontDescriptor();
		pitchAndFamily = 1;
		flags = FontFlags.CreateDefault();
		faceName = "";
		styleName = "";
	}

	internal FontRecord2(FontFileParser.SubsetFontFile font)
	{
		fontSpec = new FontDescriptor();
		pitchAndFamily = 1;
		flags = FontFlags.CreateDefault();
		faceName = "";
		styleName = "";

		// FontFlags.Read takes its bytes from the start of the PANOSE array.
		using (BinaryReader reader = new BinaryReader(new MemoryStream(font.Panose)))
		{
			flags.Read(reader);
		}

		weight = (int)font.WeightClass;

		// Each range word is written as four little-endian bytes, with the code page words first
		// and the Unicode words after them.
		using (MemoryStream stream = new MemoryStream())
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				foreach (uint range in font.CodePageRanges)
				{
					writer.Write(range);
				}
				foreach (uint range in font.UnicodeRanges)
				{
					writer.Write(range);
				}
				unicodeRanges = stream.ToArray();
			}
		}

		// Decoded as UTF-16LE, the same encoding WriteCore uses to write the face name back.
		faceName = Encoding.Unicode.GetString(font.QuaternaryData);
		fontSpec.Set(true);
		fontSpec.Set(GetFamilyFromPanose(font.Panose));
		fontSpec.Set(FontDescriptor.FontPitch.Variable);
	}

	/// <summary>
	/// Requires at least four PANOSE bytes. Byte 0 is the family kind and byte 1 the serif style:
	/// family 2 with serif 2-10 gives Roman, 11-13 gives Swiss, others Unspecified.
	/// </summary>
	private FontDescriptor.FontFamily GetFamilyFromPanose(byte[] panose)
	{
		// A byte 3 value of 9 is checked before the family byte, so such a font is Modern whatever
		// byte 0 holds.
		if (panose[3] == 9)
		{
			return FontDescriptor.FontFamily.Modern;
		}

		switch (panose[0])
		{
			case 2:
				switch (panose[1])
				{
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:
						return FontDescriptor.FontFamily.Roman;
					case 11:
					case 12:
					case 13:
						return FontDescriptor.FontFamily.Swiss;
					default:
						return FontDescriptor.FontFamily.Unspecified;
				}
			case 3:
				return FontDescriptor.FontFamily.Script;
			case 4:
				return FontDescriptor.FontFamily.Decorative;
			default:
				return FontDescriptor.FontFamily.Unspecified;
		}
	}

	internal FontDescriptor GetFontSpec()
	{
		return fontSpec;
	}

	internal int GetWeight()
	{
		return weight;
	}

	internal void SetWeight(int value)
	{
		weight = value;
	}

	internal byte GetPitchAndFamily()
	{
		return pitchAndFamily;
	}

	internal void SetPitchAndFamily(byte value)
	{
		pitchAndFamily = value;
	}

	internal FontFlags GetFlags()
	{
		return flags;
	}

	internal byte[] GetUnicodeRanges()
	{
		return unicodeRanges;
	}

	internal void SetUnicodeRanges(byte[] value)
	{
		unicodeRanges = value;
	}

	internal string GetFaceName()
	{
		return faceName;
	}

	internal void SetFaceName(string value)
	{
		faceName = value;
	}

	internal string GetStyleName()
	{
		return styleName;
	}

	internal void SetStyleName(string value)
	{
		styleName = value;
	}

	public short GetSize()
	{
		// A fixed 39 bytes, plus the face name at two bytes per UTF-16 unit and a two-byte
		// terminator. For face "Arial" with style "Bold" this gives 39 + 10 + 2 + 8 + 2 = 61.
		int size = 39 + GetFaceName().Length * 2 + 2;
		int styleSize;
		if (GetStyleName().Length != 0)
		{
			styleSize = GetStyleName().Length * 2 + 2;
		}
		else
		{
			styleSize = 0;
		}
		// WriteCore passes this value to ByteUtils.WriteByte as the leading size field.
		return (short)(size + styleSize);
	}

	public static FontRecord2 CreateDefault()
	{
		FontRecord2 record = new FontRecord2();
		record.SetWeight(400);
		// 24 zero bytes, so no range bit is set until MarkUnicodeRanges or SetUnicodeRanges
		// changes them.
		record.SetUnicodeRanges(new byte[24]);
		return record;
	}

	protected override void ReadCore(BinaryReader reader)
	{
		// Skips the size byte that WriteCore writes first; GetSize recomputes the size from the
		// strings instead of storing it.
		reader.ReadByte();
		GetFontSpec().Read(reader);
		SetWeight(ByteUtils.ReadUInt16(reader));
		SetPitchAndFamily(reader.ReadByte());
		// Only zero versus non-zero matters here. WriteCore stores the face name length plus one,
		// but this reader uses the value just to decide whether a style name follows.
		short hasStyleName = ByteUtils.ReadByte(reader);
		GetFlags().Read(reader);
		// Reads a fixed 24 range bytes.
		SetUnicodeRanges(reader.ReadBytes(24));
		SetFaceName(ReadNullTerminatedString(reader));
		if (hasStyleName != 0)
		{
			SetStyleName(ReadNullTerminatedString(reader));
		}
	}

	private string ReadNullTerminatedString(BinaryReader reader)
	{
		string text = "";
		while (true)
		{
			// Each character is one 16-bit unit read through ByteUtils. The terminating zero unit
			// is consumed too, so the reader is left at the next field.
			char ch = (char)ByteUtils.ReadUInt16(reader);
			if (ch == 0)
			{
				break;
			}
			text = string.Concat(text, ch);
		}
		return text;
	}

	protected override void WriteCore(BinaryWriter writer)
	{
		// The field order here must match ReadCore exactly, or records read back shifted.
		ByteUtils.WriteByte(writer, GetSize());
		GetFontSpec().Write(writer);
		ByteUtils.WriteUInt16(writer, GetWeight());
		writer.Write(GetPitchAndFamily());

		int styleMarker;
		if (GetStyleName() == null || GetStyleName() == "")
		{
			styleMarker = 0;
		}
		else
		{
			// For face "Arial" the marker is 6; any non-zero value tells ReadCore that a style
			// name follows.
			styleMarker = GetFaceName().Length + 1;
		}
		ByteUtils.WriteByte(writer, (short)styleMarker);
		GetFlags().Write(writer);

		// The ranges are written as set from font data or by MarkUnicodeRanges.

		writer.Write(GetUnicodeRanges());
		// The face name always gets a UTF-16 zero terminator, even when it is empty, so
		// ReadNullTerminatedString has a unit to stop at.
		writer.Write(Encoding.Unicode.GetBytes(string.Concat(GetFaceName(), '\0')));
		if (GetStyleName() != null && GetStyleName() != "")
		{
			writer.Write(Encoding.Unicode.GetBytes(string.Concat(GetStyleName(), '\0')));
		}
	}

	internal void MarkUnicodeRanges(string text)
	{
		// Creates the 24-byte array on first use, so text can be marked on a record built with the
		// parameterless constructor.
		if (GetUnicodeRanges() == null)
		{
			byte[] ranges = new byte[24];
			SetUnicodeRanges(ranges);
		}

		// UTF-16LE encoding makes each byte pair one code unit. Characters above 65535 arrive as
		// two surrogate units, which match the 55296-57343 row rather than any row starting above
		// 65535.
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		for (int i = 0; i < bytes.Length; i += 2)
		{
			// Low byte first: for 'é' the bytes 233 and 0 combine to code 233.
			int code = bytes[i + 1] << 8 | bytes[i];
			// Every matching row is applied, not just the first. Bits are only ORed in, so marking
			// more text adds bits and never clears any. For code 233, the 128-255 row sets mask 2
			// in byte 0.
			foreach (int[] range in UnicodeRangeTable)
			{
				if (code >= range[0] && code <= range[1])
				{
					GetUnicodeRanges()[range[2]] |= (byte)range[3];
				}
			}
		}
	}
}
