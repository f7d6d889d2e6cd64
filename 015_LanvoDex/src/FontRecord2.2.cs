/*
 * Holds one font description record and moves it to and from a binary stream: pitch/family, size,
 * version, an alternate-name field, panose data, a payload block and zero-terminated UTF-16 names.
 * A record comes from Create, with defaults, or from font data, which fills panose, size, payload
 * and family name and derives the family class from the panose bytes. MarkUnicodeRanges sets
 * payload bits for each character of a text by looking it up in the range table.
 */
using System.IO;
using System.Text;

internal class FontRecord2 : RecordBase {
	private FontPitchFamily pitchFamily;
	private int size;
	private byte version;
	private PanoseData panose;
	private byte[] payload;
	private string familyName;
	private string alternateName;

	// Each row: first code, last code, payload byte index, bit mask.
	private static readonly int[,] UnicodeRanges=new int[,] {
		{0, 127, 0, 1},
		{128, 255, 0, 2},
		{256, 383, 0, 4},
		{384, 591, 0, 8},
		{592, 687, 0, 16},
		{7424, 7551, 0, 16},
		{7552, 7615, 0, 16},
		{688, 767, 0, 32},
		{42752, 42783, 0, 32},
		{768, 879, 0, 64},
		{7616, 7679, 0, 64},
		{880, 1023, 0, 128},
		{11392, 11519, 1, 1},
		{1024, 1279, 1, 2},
		{1280, 1327, 1, 2},
		{11744, 11775, 1, 2},
		{42560, 42655, 1, 2},
		{1328, 1423, 1, 4},
		{1424, 1535, 1, 8},
		{42240, 42559, 1, 16},
		{1536, 1791, 1, 32},
		{1872, 1919, 1, 32},
		{1984, 2047, 1, 64},
		{2304, 2431, 1, 128},
		{2432, 2559, 2, 1},
		{2560, 2687, 2, 2},
		{2688, 2815, 2, 4},
		{2816, 2943, 2, 8},
		{2944, 3071, 2, 16},
		{3072, 3199, 2, 32},
		{3200, 3327, 2, 64},
		{3328, 3455, 2, 128},
		{3584, 3711, 3, 1},
		{3712, 3839, 3, 2},
		{4256, 4351, 3, 4},
		{11520, 11567, 3, 4},
		{6912, 7039, 3, 8},
		{4352, 4607, 3, 16},
		{7680, 7935, 3, 32},
		{11360, 11391, 3, 32},
		{42784, 43007, 3, 32},
		{7936, 8191, 3, 64},
		{8192, 8303, 3, 128},
		{11776, 11903, 3, 128},
		{8304, 8351, 4, 1},
		{8352, 8399, 4, 2},
		{8400, 8447, 4, 4},
		{8448, 8527, 4, 8},
		{8528, 8591, 4, 16},
		{8592, 8703, 4, 32},
		{10224, 10239, 4, 32},
		{10496, 10623, 4, 32},
		{11008, 11263, 4, 32},
		{8704, 8959, 4, 64},
		{10176, 10223, 4, 64},
		{10624, 10751, 4, 64},
		{10752, 11007, 4, 64},
		{8960, 9215, 4, 128},
		{9216, 9279, 5, 1},
		{9280, 9311, 5, 2},
		{9312, 9471, 5, 4},
		{9472, 9599, 5, 8},
		{9600, 9631, 5, 16},
		{9632, 9727, 5, 32},
		{9728, 9983, 5, 64},
		{9984, 10175, 5, 128},
		{12288, 12351, 6, 1},
		{12352, 12447, 6, 2},
		{12448, 12543, 6, 4},
		{12784, 12799, 6, 4},
		{12544, 12591, 6, 8},
		{12704, 12735, 6, 8},
		{12592, 12687, 6, 16},
		{43072, 43135, 6, 32},
		{12800, 13055, 6, 64},
		{13056, 13311, 6, 128},
		{44032, 55215, 7, 1},
		{55296, 57343, 7, 2},
		{67840, 67871, 7, 4},
		{11904, 12031, 7, 8},
		{12032, 12255, 7, 8},
		{12272, 12287, 7, 8},
		{12688, 12703, 7, 8},
		{13312, 19903, 7, 8},
		{19968, 40959, 7, 8},
		{131072, 173791, 7, 8},
		{57344, 63743, 7, 16},
		{12736, 12783, 7, 32},
		{63744, 64255, 7, 32},
		{194560, 195103, 7, 32},
		{64256, 64335, 7, 64},
		{64336, 65023, 7, 128},
		{65056, 65071, 8, 1},
		{65040, 65055, 8, 2},
		{65072, 65103, 8, 2},
		{65104, 65135, 8, 4},
		{65136, 65279, 8, 8},
		{65280, 65519, 8, 16},
		{65520, 65535, 8, 32},
		{3840, 4095, 8, 64},
		{1792, 1871, 8, 128},
		{1920, 1983, 9, 1},
		{3456, 3583, 9, 2},
		{4096, 4255, 9, 4},
		{4608, 4991, 9, 8},
		{4992, 5023, 9, 8},
		{11648, 11743, 9, 8},
		{5024, 5119, 9, 16},
		{5120, 5759, 9, 32},
		{5760, 5791, 9, 64},
		{5792, 5887, 9, 128},
		{6016, 6143, 10, 1},
		{6624, 6655, 10, 1},
		{6144, 6319, 10, 2},
		{10240, 10495, 10, 4},
		{40960, 42127, 10, 8},
		{42128, 42191, 10, 8},
		{5888, 5919, 10, 16},
		{5920, 5951, 10, 16},
		{5952, 5983, 10, 16},
		{5984, 6015, 10, 16},
		{66304, 66351, 10, 32},
		{66352, 66383, 10, 64},
		{66560, 66639, 10, 128},
		{118784, 119039, 11, 1},
		{119040, 119295, 11, 1},
		{119296, 119375, 11, 1},
		{119808, 120831, 11, 2},
		{1044480, 1048573, 11, 4},
		{1048576, 1114109, 11, 4},
		{65024, 65039, 11, 8},
		{917760, 917999, 11, 8},
		{917504, 917631, 11, 16},
		{6400, 6479, 11, 32},
		{6480, 6527, 11, 64},
		{6528, 6623, 11, 128},
		{6656, 6687, 12, 1},
		{11264, 11359, 12, 2},
		{11568, 11647, 12, 4},
		{19904, 19967, 12, 8},
		{43008, 43055, 12, 16},
		{65536, 65663, 12, 32},
		{65664, 65791, 12, 32},
		{65792, 65855, 12, 32},
		{65856, 65935, 12, 64},
		{66432, 66463, 12, 128},
		{66464, 66527, 13, 1},
		{66640, 66687, 13, 2},
		{66688, 66735, 13, 4},
		{67584, 67647, 13, 8},
		{68096, 68191, 13, 16},
		{119552, 119647, 13, 32},
		{73728, 74751, 13, 64},
		{74752, 74879, 13, 64},
		{119648, 119679, 13, 128},
		{7040, 7103, 14, 1},
		{7168, 7247, 14, 2},
		{7248, 7295, 14, 4},
		{43136, 43231, 14, 8},
		{43264, 43311, 14, 16},
		{43312, 43359, 14, 32},
		{43520, 43615, 14, 64},
		{65936, 65999, 14, 128},
		{66000, 66047, 15, 1},
		{66176, 66207, 15, 2},
		{66208, 66271, 15, 2},
		{67872, 67903, 15, 2},
		{126976, 127023, 15, 4},
		{127024, 127135, 15, 4}
	};

	/// <summary>
	/// Sets version 1 and empty names but leaves size 0 and the payload null, so a record built
	/// only here has no payload until one is set or MarkUnicodeRanges allocates it.
	/// </summary>
	internal FontRecord2() {
		pitchFamily=new FontPitchFamily();
		version=1;
		panose=PanoseData.abbs();
		familyName="";
		alternateName="";
	}

	/// <summary>
	/// A panose byte 3 of 9 gives Modern before any other test. Otherwise byte 0 picks the family,
	/// and byte 1 splits the value 2 into Roman (2 to 10) or Swiss (11 to 13). For example, bytes
	/// 2, 11, 6, 4 give Swiss, while 2, 11, 6, 9 give Modern. Index 3 is read first, so the array
	/// needs at least four bytes.
	/// </summary>
	private FontPitchFamily.FontFamily GetFontFamily(byte[] panoseBytes) {
		if((panoseBytes[3]==9)) {
			return FontPitchFamily.FontFamily.Modern;
		}

		switch(panoseBytes[0]) {
			case 2: {
				switch (panoseBytes[1]) {
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:
						return FontPitchFamily.FontFamily.Roman;
					case 11:
					case 12:
					case 13:
						return FontPitchFamily.FontFamily.Swiss;
				}
				return FontPitchFamily.FontFamily.Unspecified;
			}
			case 3:
				return FontPitchFamily.FontFamily.Script;
			case 4:
				return FontPitchFamily.FontFamily.Decorative;
		}

		return FontPitchFamily.FontFamily.Unspecified;
	}

	/// <summary>
	/// The parameterless constructor runs first, so the names and version start at their defaults
	/// before the font data overwrites panose, size, payload and family name.
	/// </summary>
	internal FontRecord2(FontSubsetBuilder.FontData fontData): this() {
		using(BinaryReader reader=new BinaryReader(new MemoryStream(fontData.Panose))){
			panose.__n5feceb66ffc86f38d952786c(reader);
		}

		size=(int)(fontData.Ascent);
		// Each value becomes four little-endian bytes, with the long values first and the extra
		// values after. Six values in all give a 24-byte payload.
		using(MemoryStream stream=new MemoryStream()) {
			using(BinaryWriter writer=new BinaryWriter(stream)) {
				uint [] longValues=fontData.LongValues;
				for(int i=0,loopTo=longValues.Length;i<loopTo;i++) {
					uint value=longValues[i];
					writer.Write(value);
				}

				uint [] extraValues=fontData.ExtraValues;
				for(int j=0,loopTo1=extraValues.Length;j<loopTo1;j++) {
					uint value=extraValues[j];
					writer.Write(value);
				}

				payload=stream.ToArray();
			}
		}

		familyName=Encoding.Unicode.GetString(fontData.QuaternaryData);
		// The pitch/family object gets three calls: true, then the family derived from the panose
		// bytes, then variable pitch.
		pitchFamily.zrc(true);
		pitchFamily.zrc(GetFontFamily(fontData.Panose));
		pitchFamily.zrc(FontPitchFamily.PitchKind.Variable);
	}

	internal FontPitchFamily PitchFamily {
		get {
			return pitchFamily;
		}
	}

	internal int Size {
		get {
			return size;
		}
		set {
			size=value;
		}
	}

	internal byte Version {
		get {
			return version;
		}
		set {
			version=value;
		}
	}

	internal PanoseData Panose {
		get {
			return panose;
		}
	}

	internal byte[] Payload {
		get {
			return payload;
		}
		set {
			payload=value;
		}
	}

	internal string FamilyName {
		get {
			return familyName;
		}
		set {
			familyName=value;
		}
	}

	internal string AlternateName {
		get {
			return alternateName;
		}
		set {
			alternateName=value;
		}
	}

	/// <summary>
	/// The count is a fixed 39 bytes, plus two bytes per family name character and a two-byte
	/// terminator, plus the same for the alternate name only when it is non-empty. A 5-character
	/// family name alone gives 39 + 10 + 2 = 51.
	/// </summary>
	public short RecordLength {
		get {
			int num=(39+(FamilyName.Length*2))+2;
			int num2;
			if((AlternateName.Length==0)) {
				num2=0;
			}
			else {
				num2=(AlternateName.Length*2)+2;
			}

			return((short)((num+num2)));
		}
	}

	/// <summary>
	/// Size is 400 and the 24-byte payload is all zero, so no range bits are set until
	/// MarkUnicodeRanges runs.
	/// </summary>
	public static FontRecord2 Create() {
		FontRecord2 record=new FontRecord2();
		record.Size=400;
		record.Payload=new byte[24];
		return record;
	}

	/// <summary>
	/// The leading byte is discarded. The alternate name is read only when the stored field is
	/// non-zero.
	/// </summary>
	protected override void Read(BinaryReader reader) {
		reader.ReadByte();
		PitchFamily.__n5feceb66ffc86f38d952786c(reader);
		Size=(int)(BinaryHelper.hmg(reader));
		Version=((byte)(reader.ReadByte()));
		short alternateNameLength=(short)((BinaryHelper.hme(reader)));
		Panose.__n5feceb66ffc86f38d952786c(reader);
		Payload=reader.ReadBytes(24);
		FamilyName=ReadString(reader);
		if((alternateNameLength!=0)) {
			AlternateName=ReadString(reader);
		}
	}

	/// <summary>
	/// Reads values through the helper one at a time and casts each to a char. The first zero value
	/// is consumed and ends the string, so an immediate zero yields an empty string.
	/// </summary>
	private string ReadString(BinaryReader reader) {
		string text="";
		while(true) {
			char character=(char)((BinaryHelper.hmg(reader)));
			if((character==0)) {
				return text;
			}

			text=(text+(""+(character)));
		}
	}

	protected override void Write(BinaryWriter writer) {
		// RecordLength is computed from the current names, so both names must be set before
		// writing.
		BinaryHelper.hme(writer, RecordLength);
		PitchFamily.__nf747870ae666c39b589f5778(writer);
		BinaryHelper.hme(writer, (int)(Size));
		writer.Write(Version);
		int num3=0;

		// A non-empty alternate name is signalled by the family name length plus one; otherwise
		// the field is 0.
		if(!string.IsNullOrEmpty(AlternateName)) {
			num3=(FamilyName.Length+1);
		}

		BinaryHelper.hme(writer, (short)(num3));
		Panose.__nf747870ae666c39b589f5778(writer);
		// The payload is written as set from font data or by MarkUnicodeRanges.
		writer.Write(Payload);
		// Each name goes out as UTF-16 little-endian with a two-byte zero terminator, which is
		// what ReadString stops on.
		writer.Write(Encoding.Unicode.GetBytes((FamilyName+'\0')));
		if(!string.IsNullOrEmpty(AlternateName)) {
			writer.Write(Encoding.Unicode.GetBytes((AlternateName+'\0')));
		}
	}

	/// <summary>
	/// A null payload is first replaced with 24 zero bytes. Every UTF-16 code unit is tested
	/// against every table row, and each matching row ORs its mask into the byte it names. Bits are
	/// only set, never cleared, so repeated calls add up.
	/// </summary>
	internal void MarkUnicodeRanges(string text) {
		if((Payload==null)) {
			Payload=new byte[24];
		}

		byte[] bytes=Encoding.Unicode.GetBytes(text);
		for(int i=0;i<bytes.Length;i+=2) {
			// The two little-endian bytes form one code unit from 0 to 65535. For "A", code 65
			// falls in the row 0 to 127 and sets bit 1 of byte 0, while code 233 sets bit 2 of
			// byte 0. A character outside the basic plane arrives as two surrogate units, and each
			// matches the row 55296 to 57343.
			int code=(bytes[i+1]<<8)|bytes[i];
			for(int j=0;j<UnicodeRanges.GetLength(0);j++) {
				if((code>=UnicodeRanges[j,0]) && (code<=UnicodeRanges[j,1])) {
					Payload[UnicodeRanges[j,2]]|=(byte)(UnicodeRanges[j,3]);
				}
			}
		}
	}
}
