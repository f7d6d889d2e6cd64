/// <summary>
/// Holds one font description and converts it to and from a binary record. The record is laid out
/// as a leading length byte, the style classifier, a 16-bit size, a charset byte, a byte flagging a
/// second name, the classification block, a 24-byte payload, and one or two null-terminated UTF-16
/// names. Instances come from the parameterless constructor, from CreateDefault, from a
/// ResourceTable whose fields fill the classification, size, payload and face name, or from
/// ReadFrom on a stream. WriteTo emits fields in the same order ReadFrom consumes them, so the two
/// must change together. EncodeName ORs bits into the payload from the Unicode range table, once
/// per UTF-16 code unit of the given text.
/// </summary>
internal class FontRecord2 : SerializableBase
{
	/// <summary>
	/// Each row is {first code point, last code point, payload byte index, bit mask}. Several rows
	/// can share one byte and mask, so EncodeName sets that bit when any of them matches. Byte
	/// indexes run 0 to 15, leaving the rest of the 24-byte payload untouched.
	/// </summary>
	private static readonly int[,] UnicodeRangeBits = new int[,]
	{
		{ 0, 127, 0, 1 },
		{ 128, 255, 0, 2 },
		{ 256, 383, 0, 4 },
		{ 384, 591, 0, 8 },
		{ 592, 687, 0, 16 },
		{ 7424, 7551, 0, 16 },
		{ 7552, 7615, 0, 16 },
		{ 688, 767, 0, 32 },
		{ 42752, 42783, 0, 32 },
		{ 768, 879, 0, 64 },
		{ 7616, 7679, 0, 64 },
		{ 880, 1023, 0, 128 },
		{ 11392, 11519, 1, 1 },
		{ 1024, 1279, 1, 2 },
		{ 1280, 1327, 1, 2 },
		{ 11744, 11775, 1, 2 },
		{ 42560, 42655, 1, 2 },
		{ 1328, 1423, 1, 4 },
		{ 1424, 1535, 1, 8 },
		{ 42240, 42559, 1, 16 },
		{ 1536, 1791, 1, 32 },
		{ 1872, 1919, 1, 32 },
		{ 1984, 2047, 1, 64 },
		{ 2304, 2431, 1, 128 },
		{ 2432, 2559, 2, 1 },
		{ 2560, 2687, 2, 2 },
		{ 2688, 2815, 2, 4 },
		{ 2816, 2943, 2, 8 },
		{ 2944, 3071, 2, 16 },
		{ 3072, 3199, 2, 32 },
		{ 3200, 3327, 2, 64 },
		{ 3328, 3455, 2, 128 },
		{ 3584, 3711, 3, 1 },
		{ 3712, 3839, 3, 2 },
		{ 4256, 4351, 3, 4 },
		{ 11520, 11567, 3, 4 },
		{ 6912, 7039, 3, 8 },
		{ 4352, 4607, 3, 16 },
		{ 7680, 7935, 3, 32 },
		{ 11360, 11391, 3, 32 },
		{ 42784, 43007, 3, 32 },
		{ 7936, 8191, 3, 64 },
		{ 8192, 8303, 3, 128 },
		{ 11776, 11903, 3, 128 },
		{ 8304, 8351, 4, 1 },
		{ 8352, 8399, 4, 2 },
		{ 8400, 8447, 4, 4 },
		{ 8448, 8527, 4, 8 },
		{ 8528, 8591, 4, 16 },
		{ 8592, 8703, 4, 32 },
		{ 10224, 10239, 4, 32 },
		{ 10496, 10623, 4, 32 },
		{ 11008, 11263, 4, 32 },
		{ 8704, 8959, 4, 64 },
		{ 10176, 10223, 4, 64 },
		{ 10624, 10751, 4, 64 },
		{ 10752, 11007, 4, 64 },
		{ 8960, 9215, 4, 128 },
		{ 9216, 9279, 5, 1 },
		{ 9280, 9311, 5, 2 },
		{ 9312, 9471, 5, 4 },
		{ 9472, 9599, 5, 8 },
		{ 9600, 9631, 5, 16 },
		{ 9632, 9727, 5, 32 },
		{ 9728, 9983, 5, 64 },
		{ 9984, 10175, 5, 128 },
		{ 12288, 12351, 6, 1 },
		{ 12352, 12447, 6, 2 },
		{ 12448, 12543, 6, 4 },
		{ 12784, 12799, 6, 4 },
		{ 12544, 12591, 6, 8 },
		{ 12704, 12735, 6, 8 },
		{ 12592, 12687, 6, 16 },
		{ 43072, 43135, 6, 32 },
		{ 12800, 13055, 6, 64 },
		{ 13056, 13311, 6, 128 },
		{ 44032, 55215, 7, 1 },
		{ 55296, 57343, 7, 2 },
		{ 67840, 67871, 7, 4 },
		{ 11904, 12031, 7, 8 },
		{ 12032, 12255, 7, 8 },
		{ 12272, 12287, 7, 8 },
		{ 12688, 12703, 7, 8 },
		{ 13312, 19903, 7, 8 },
		{ 19968, 40959, 7, 8 },
		{ 131072, 173791, 7, 8 },
		{ 57344, 63743, 7, 16 },
		{ 12736, 12783, 7, 32 },
		{ 63744, 64255, 7, 32 },
		{ 194560, 195103, 7, 32 },
		{ 64256, 64335, 7, 64 },
		{ 64336, 65023, 7, 128 },
		{ 65056, 65071, 8, 1 },
		{ 65040, 65055, 8, 2 },
		{ 65072, 65103, 8, 2 },
		{ 65104, 65135, 8, 4 },
		{ 65136, 65279, 8, 8 },
		{ 65280, 65519, 8, 16 },
		{ 65520, 65535, 8, 32 },
		{ 3840, 4095, 8, 64 },
		{ 1792, 1871, 8, 128 },
		{ 1920, 1983, 9, 1 },
		{ 3456, 3583, 9, 2 },
		{ 4096, 4255, 9, 4 },
		{ 4608, 4991, 9, 8 },
		{ 4992, 5023, 9, 8 },
		{ 11648, 11743, 9, 8 },
		{ 5024, 5119, 9, 16 },
		{ 5120, 5759, 9, 32 },
		{ 5760, 5791, 9, 64 },
		{ 5792, 5887, 9, 128 },
		{ 6016, 6143, 10, 1 },
		{ 6624, 6655, 10, 1 },
		{ 6144, 6319, 10, 2 },
		{ 10240, 10495, 10, 4 },
		{ 40960, 42127, 10, 8 },
		{ 42128, 42191, 10, 8 },
		{ 5888, 5919, 10, 16 },
		{ 5920, 5951, 10, 16 },
		{ 5952, 5983, 10, 16 },
		{ 5984, 6015, 10, 16 },
		{ 66304, 66351, 10, 32 },
		{ 66352, 66383, 10, 64 },
		{ 66560, 66639, 10, 128 },
		{ 118784, 119039, 11, 1 },
		{ 119040, 119295, 11, 1 },
		{ 119296, 119375, 11, 1 },
		{ 119808, 120831, 11, 2 },
		{ 1044480, 1048573, 11, 4 },
		{ 1048576, 1114109, 11, 4 },
		{ 65024, 65039, 11, 8 },
		{ 917760, 917999, 11, 8 },
		{ 917504, 917631, 11, 16 },
		{ 6400, 6479, 11, 32 },
		{ 6480, 6527, 11, 64 },
		{ 6528, 6623, 11, 128 },
		{ 6656, 6687, 12, 1 },
		{ 11264, 11359, 12, 2 },
		{ 11568, 11647, 12, 4 },
		{ 19904, 19967, 12, 8 },
		{ 43008, 43055, 12, 16 },
		{ 65536, 65663, 12, 32 },
		{ 65664, 65791, 12, 32 },
		{ 65792, 65855, 12, 32 },
		{ 65856, 65935, 12, 64 },
		{ 66432, 66463, 12, 128 },
		{ 66464, 66527, 13, 1 },
		{ 66640, 66687, 13, 2 },
		{ 66688, 66735, 13, 4 },
		{ 67584, 67647, 13, 8 },
		{ 68096, 68191, 13, 16 },
		{ 119552, 119647, 13, 32 },
		{ 73728, 74751, 13, 64 },
		{ 74752, 74879, 13, 64 },
		{ 119648, 119679, 13, 128 },
		{ 7040, 7103, 14, 1 },
		{ 7168, 7247, 14, 2 },
		{ 7248, 7295, 14, 4 },
		{ 43136, 43231, 14, 8 },
		{ 43264, 43311, 14, 16 },
		{ 43312, 43359, 14, 32 },
		{ 43520, 43615, 14, 64 },
		{ 65936, 65999, 14, 128 },
		{ 66000, 66047, 15, 1 },
		{ 66176, 66207, 15, 2 },
		{ 66208, 66271, 15, 2 },
		{ 67872, 67903, 15, 2 },
		{ 126976, 127023, 15, 4 },
		{ 127024, 127135, 15, 4 }
	};

	private FontStyleRecord classifier;

	private int size;

	private byte charset;

	private PanoseClassification metrics;

	/// <summary>
	/// 24 bytes when filled by ReadFrom or CreateDefault; from a ResourceTable its length is 4
	/// bytes per entry of Values plus Indices.
	/// </summary>
	private byte[] payload;

	private string faceName;

	private string styleName;

	/// <summary>
	/// Leaves Size at 0 and Payload null; CreateDefault and EncodeName fill these in.
	/// </summary>
	internal FontRecord2()
	{
		classifier = new FontStyleRecord();
		charset = 1;
		metrics = PanoseClassification.CreateDefault();
		faceName = "";
		styleName = "";
	}

	private FontStyleRecord.FontFamily DetectFamily(byte[] A_0)
	{
		// Byte 3 equal to 9 is checked first and overrides byte 0, so {2, 11, 0, 9} gives Modern
		// rather than Swiss.
		if (A_0[3] == 9)
		{
			return FontStyleRecord.FontFamily.Modern;
		}
		switch (A_0[0])
		{
		case 2:
			// With byte 0 equal to 2, byte 1 picks the family: 2–10 gives Roman, 11–13 gives
			// Swiss, and anything else gives Unspecified.
			switch (A_0[1])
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
				return FontStyleRecord.FontFamily.Roman;
			case 11:
			case 12:
			case 13:
				return FontStyleRecord.FontFamily.Swiss;
			default:
				return FontStyleRecord.FontFamily.Unspecified;
			}
		case 3:
			return FontStyleRecord.FontFamily.Script;
		case 4:
			return FontStyleRecord.FontFamily.Decorative;
		default:
			return FontStyleRecord.FontFamily.Unspecified;
		}
	}

	internal FontRecord2(ResourceTable A_0)
	{
		classifier = new FontStyleRecord();
		charset = 1;
		metrics = PanoseClassification.CreateDefault();
		faceName = "";
		styleName = "";
		// The classification is read from the start of Tag, the same bytes DetectFamily inspects
		// afterward.
		using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(new System.IO.MemoryStream(A_0.Tag)))
		{
			metrics.Read(binaryReader);
		}
		size = (int)A_0.Seed;
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
		{
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			// Values are written before Indices, each uint as 4 little-endian bytes, so six uints
			// in total yield the 24 bytes WriteTo writes and ReadFrom reads back.
			uint[] values = A_0.Values;
			foreach (uint value in values)
			{
				binaryWriter.Write(value);
			}
			values = A_0.Indices;
			foreach (uint value2 in values)
			{
				binaryWriter.Write(value2);
			}
			payload = memoryStream.ToArray();
		}
		faceName = System.Text.Encoding.Unicode.GetString(A_0.Data3);
		classifier.IsUnderlined = true;
		classifier.FontFamily = DetectFamily(A_0.Tag);
		classifier.Alignment = FontStyleRecord.TextAlignment2.Variable;
	}

	internal FontStyleRecord Classifier
	{
		get
		{
			return classifier;
		}
	}

	internal int Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	internal byte Charset
	{
		get
		{
			return charset;
		}
		set
		{
			charset = value;
		}
	}

	internal PanoseClassification Metrics
	{
		get
		{
			return metrics;
		}
	}

	internal byte[] Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	internal string FaceName
	{
		get
		{
			return faceName;
		}
		set
		{
			faceName = value;
		}
	}

	internal string StyleName
	{
		get
		{
			return styleName;
		}
		set
		{
			styleName = value;
		}
	}

	public short CalculateLength
	{
		get
		{
			// Sums 39 fixed bytes, the face name in UTF-16 plus its 2-byte terminator, and the
			// style name the same way only when it is nonempty. "Arial" with no style name gives
			// 39 + 10 + 2 = 51.
			return (short)(39 + FaceName.Length * 2 + 2 + ((StyleName.Length == 0) ? 0 : (StyleName.Length * 2 + 2)));
		}
	}

	public static FontRecord2 CreateDefault()
	{
		FontRecord2 fontRecord = new FontRecord2();
		fontRecord.Size = 400;
		fontRecord.Payload = new byte[24];
		return fontRecord;
	}

	protected override void ReadFrom(System.IO.BinaryReader A_0)
	{
		// Discards the length byte that WriteTo puts first; the names' extent comes from their
		// terminators instead.
		A_0.ReadByte();
		Classifier.Read(A_0);
		Size = BinaryHelper.ReadUInt16Value(A_0);
		Charset = A_0.ReadByte();
		// Only tested against zero: a nonzero value means a second null-terminated name follows
		// the face name.
		short secondStringLength = BinaryHelper.ReadByteAsShort(A_0);
		Metrics.Read(A_0);
		Payload = A_0.ReadBytes(24);
		FaceName = ReadNullTerminatedString(A_0);
		if (secondStringLength != 0)
		{
			StyleName = ReadNullTerminatedString(A_0);
		}
	}

	/// <summary>
	/// Reads 16-bit units one at a time, building the string until a zero unit, which is consumed
	/// but not kept.
	/// </summary>
	private string ReadNullTerminatedString(System.IO.BinaryReader A_0)
	{
		string text = "";
		while (true)
		{
			char c = (char)BinaryHelper.ReadUInt16Value(A_0);
			if (c == '\0')
			{
				break;
			}
			text = text + c;
		}
		return text;
	}

	protected override void WriteTo(System.IO.BinaryWriter A_0)
	{
		BinaryHelper.WriteByteFromShort(A_0, CalculateLength);
		Classifier.Write(A_0);
		BinaryHelper.WriteInt16FromInt(A_0, Size);
		A_0.Write(Charset);
		System.IO.BinaryWriter binaryWriter = A_0;
		// When a style name exists, this byte holds FaceName.Length + 1, for example 6 for
		// "Arial"; ReadFrom only checks it for zero.
		int value = 0;
		if (StyleName != null && StyleName != "")
		{
			value = FaceName.Length + 1;
		}
		BinaryHelper.WriteByteFromShort(binaryWriter, (short)value);
		Metrics.Write(A_0);
		// The payload is written as set from font data or by EncodeName.
		A_0.Write(Payload);
		// Appending '\0' before encoding writes the 2-byte terminator that
		// ReadNullTerminatedString stops on.
		A_0.Write(System.Text.Encoding.Unicode.GetBytes(FaceName + '\0'));
		if (StyleName != null && StyleName != "")
		{
			A_0.Write(System.Text.Encoding.Unicode.GetBytes(StyleName + '\0'));
		}
	}

	internal void EncodeName(string A_0)
	{
		// Allocates a zeroed 24-byte payload only when none exists; an existing payload keeps its
		// bits and gains new ones by OR.
		if (Payload == null)
		{
			Payload = new byte[24];
		}
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(A_0);
		for (int i = 0; i < bytes.Length; i += 2)
		{
			// Rebuilds each little-endian UTF-16 code unit, so c is at most 65535, and a character
			// above that arrives as two surrogate units in the 55296–57343 row. For example, 'A'
			// gives bytes {65, 0}, so c = 65 matches row {0, 127, 0, 1} and Payload[0] |= 1; 'é'
			// gives c = 233 and sets Payload[0] |= 2.
			int c = bytes[i + 1] << 8 | bytes[i];
			// Every row is scanned rather than stopping at the first match, so all rows covering c
			// contribute their bits.
			for (int row = 0; row < UnicodeRangeBits.GetLength(0); row++)
			{
				if (c >= UnicodeRangeBits[row, 0] && c <= UnicodeRangeBits[row, 1])
				{
					Payload[UnicodeRangeBits[row, 2]] |= (byte)UnicodeRangeBits[row, 3];
				}
			}
		}
	}
}
