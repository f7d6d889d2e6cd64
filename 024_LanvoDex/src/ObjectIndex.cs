/*
 * Reads and writes one fixed-layout binary record field by field, in a fixed order. Deserialize
 * reads a header, then section two, section three and section four, with three single UInt16
 * values read between them. It then reads sections five to eight only when Version reaches 217,
 * 257, 268 and 274. Serialize writes the same fields in the same order under the same Version
 * tests, so a record read and written back unchanged yields the same field sequence. Private
 * fields and reserved byte arrays are not exposed and are only carried through that round trip.
 * Accumulate moves 44 of the section-four values by a delta, and HasFlag512 edits one bit of the
 * flags word.
 */
using System.IO;

/// <summary>
/// Field declarations roughly follow the stream order, but only the Read and Write method pairs
/// define the layout. Moving a declaration changes nothing on the stream. Reordering calls inside
/// one method without changing its partner makes every later field land in the wrong slot.
/// </summary>
internal class ObjectIndex : BinaryRecord
{
	/// <summary>
	/// Read and written through ByteConverter's UInt16 methods and held in an int, which is wide
	/// enough for any unsigned 16-bit value.
	/// </summary>
	public int Int01;
	/// <summary>
	/// Second UInt16 of the header. Deserialize and Serialize use it to decide which trailing
	/// sections exist: 217 or more adds section five, 257 section six, 268 section seven and 274
	/// section eight. It is public, so changing it between a read and a write changes what is
	/// written. For example, raising it from 260 to 270 makes Serialize emit section seven from
	/// counters that were never read and still hold their default 0.
	/// </summary>
	public int Version;
	/// <summary>
	/// Private header word, kept only so that WriteHeader can emit the value ReadHeader found.
	/// </summary>
	private int int03;
	public int Int04;
	public int Int05;
	/// <summary>
	/// Raw 16-bit flags word. Bit 512 is reachable through HasFlag512, and every other bit is
	/// written back exactly as it was read.
	/// </summary>
	private int flags;
	public int Int07;
	public int Int08;
	/// <summary>
	/// Two single bytes that follow Int08 in the header; they are private and only round-tripped.
	/// </summary>
	private byte byte01;
	private byte byte02;
	/// <summary>
	/// Twelve bytes that close the header. BinaryReader.ReadBytes returns a shorter array if the
	/// stream ends early, and WriteHeader writes whatever length is stored, so the write mirrors
	/// what was actually read.
	/// </summary>
	private byte[] reserved01;
	/// <summary>
	/// Public UInt16 that sits on the stream between the header and section two; see Deserialize
	/// for where it is read.
	/// </summary>
	public int Int09;
	/// <summary>
	/// The 26 bytes that open section two, ahead of int10.
	/// </summary>
	private byte[] reserved02;
	/// <summary>
	/// Private UInt16 that ends section two; it is written back unchanged.
	/// </summary>
	private int int10;
	/// <summary>
	/// Public UInt16 read inline between sections two and three.
	/// </summary>
	public int Int11;
	/// <summary>
	/// Although it is declared among the int fields, this is the first value of section three. It
	/// is read as a UInt32 into a long, so the full unsigned 32-bit range fits.
	/// </summary>
	public long Counter001;
	/// <summary>
	/// Eight bytes in section three between Counter001 and the run of Int32 values.
	/// </summary>
	private byte[] reserved03;
	/// <summary>
	/// First of eight signed fields, Int12 to Int19. Section three reads them with
	/// BinaryReader.ReadInt32 and writes them with BinaryWriter.Write(int), not through
	/// ByteConverter.
	/// </summary>
	public int Int12;
	public int Int13;
	public int Int14;
	public int Int15;
	public int Int16;
	public int Int17;
	public int Int18;
	public int Int19;
	/// <summary>
	/// The 44 trailing bytes of section three.
	/// </summary>
	private byte[] reserved04;
	/// <summary>
	/// Public UInt16 read inline between sections three and four.
	/// </summary>
	public int Int20;
	/// <summary>
	/// Opens section four, whose 186 UInt32 values run from counter002 to Counter187, each held in
	/// a long. Lower-case counters in this run are private and keep their slots only so the layout
	/// stays intact. Capitalised ones are public.
	/// </summary>
	private long counter002;
	private long counter003;
	public long Counter004;
	public long Counter005;
	public long Counter006;
	public long Counter007;
	public long Counter008;
	public long Counter009;
	public long Counter010;
	public long Counter011;
	public long Counter012;
	public long Counter013;
	public long Counter014;
	public long Counter015;
	/// <summary>
	/// Private slot between Counter015 and Counter018. Like every private counter, it must keep its
	/// place in both ReadSection4 and WriteSection4, or each later value shifts by one slot.
	/// </summary>
	private long counter016;
	private long counter017;
	public long Counter018;
	public long Counter019;
	public long Counter020;
	public long Counter021;
	public long Counter022;
	public long Counter023;
	public long Counter024;
	public long Counter025;
	public long Counter026;
	public long Counter027;
	public long Counter028;
	public long Counter029;
	private long counter030;
	private long counter031;
	public long Counter032;
	public long Counter033;
	public long Counter034;
	public long Counter035;
	public long Counter036;
	public long Counter037;
	public long Counter038;
	public long Counter039;
	public long Counter040;
	public long Counter041;
	/// <summary>
	/// Private, but it is listed in Accumulate, as are counter052, counter054 and counter140. So
	/// these hidden values can change when Accumulate runs, while the other private counters only
	/// ever hold what was read.
	/// </summary>
	private long counter042;
	private long counter043;
	public long Counter044;
	public long Counter045;
	public long Counter046;
	public long Counter047;
	public long Counter048;
	public long Counter049;
	public long Counter050;
	public long Counter051;
	private long counter052;
	private long counter053;
	private long counter054;
	private long counter055;
	public long Counter056;
	public long Counter057;
	public long Counter058;
	public long Counter059;
	public long Counter060;
	public long Counter061;
	public long Counter062;
	public long Counter063;
	public long Counter064;
	public long Counter065;
	public long Counter066;
	public long Counter067;
	public long Counter068;
	public long Counter069;
	private long counter070;
	private long counter071;
	private long counter072;
	private long counter073;
	public long Counter074;
	public long Counter075;
	public long Counter076;
	public long Counter077;
	private long counter078;
	private long counter079;
	private long counter080;
	private long counter081;
	public long Counter082;
	public long Counter083;
	public long Counter084;
	public long Counter085;
	public long Counter086;
	public long Counter087;
	public long Counter088;
	public long Counter089;
	public long Counter090;
	public long Counter091;
	private long counter092;
	private long counter093;
	public long Counter094;
	public long Counter095;
	public long Counter096;
	public long Counter097;
	public long Counter098;
	public long Counter099;
	private long counter100;
	private long counter101;
	public long Counter102;
	public long Counter103;
	public long Counter104;
	public long Counter105;
	public long Counter106;
	public long Counter107;
	public long Counter108;
	public long Counter109;
	public long Counter110;
	public long Counter111;
	public long Counter112;
	public long Counter113;
	public long Counter114;
	public long Counter115;
	public long Counter116;
	public long Counter117;
	public long Counter118;
	public long Counter119;
	public long Counter120;
	public long Counter121;
	public long Counter122;
	public long Counter123;
	public long Counter124;
	public long Counter125;
	public long Counter126;
	public long Counter127;
	public long Counter128;
	public long Counter129;
	public long Counter130;
	public long Counter131;
	public long Counter132;
	public long Counter133;
	public long Counter134;
	public long Counter135;
	public long Counter136;
	public long Counter137;
	public long Counter138;
	public long Counter139;
	private long counter140;
	private long counter141;
	public long Counter142;
	public long Counter143;
	public long Counter144;
	public long Counter145;
	public long Counter146;
	public long Counter147;
	public long Counter148;
	public long Counter149;
	public long Counter150;
	public long Counter151;
	public long Counter152;
	public long Counter153;
	public long Counter154;
	public long Counter155;
	public long Counter156;
	public long Counter157;
	public long Counter158;
	public long Counter159;
	public long Counter160;
	public long Counter161;
	public long Counter162;
	public long Counter163;
	public long Counter164;
	public long Counter165;
	public long Counter166;
	public long Counter167;
	public long Counter168;
	public long Counter169;
	public long Counter170;
	public long Counter171;
	public long Counter172;
	public long Counter173;
	public long Counter174;
	public long Counter175;
	public long Counter176;
	public long Counter177;
	public long Counter178;
	public long Counter179;
	public long Counter180;
	public long Counter181;
	public long Counter182;
	public long Counter183;
	public long Counter184;
	public long Counter185;
	public long Counter186;
	/// <summary>
	/// Counter188 to Counter217, 30 values, form section five. They are read or written only when
	/// Version is at least 217; below that they keep whatever they held before, 0 unless assigned.
	/// </summary>
	public long Counter187;
	public long Counter188;
	public long Counter189;
	public long Counter190;
	public long Counter191;
	public long Counter192;
	public long Counter193;
	public long Counter194;
	public long Counter195;
	public long Counter196;
	public long Counter197;
	public long Counter198;
	public long Counter199;
	public long Counter200;
	public long Counter201;
	public long Counter202;
	public long Counter203;
	public long Counter204;
	public long Counter205;
	public long Counter206;
	public long Counter207;
	public long Counter208;
	public long Counter209;
	public long Counter210;
	public long Counter211;
	public long Counter212;
	public long Counter213;
	public long Counter214;
	public long Counter215;
	public long Counter216;
	public long Counter217;
	/// <summary>
	/// counter218 starts section six, 56 values through Counter273, read or written only from
	/// Version 257.
	/// </summary>
	private long counter218;
	private long counter219;
	public long Counter220;
	public long Counter221;
	public long Counter222;
	public long Counter223;
	public long Counter224;
	public long Counter225;
	public long Counter226;
	public long Counter227;
	public long Counter228;
	public long Counter229;
	public long Counter230;
	public long Counter231;
	public long Counter232;
	public long Counter233;
	public long Counter234;
	public long Counter235;
	public long Counter236;
	public long Counter237;
	public long Counter238;
	public long Counter239;
	public long Counter240;
	public long Counter241;
	public long Counter242;
	public long Counter243;
	public long Counter244;
	public long Counter245;
	public long Counter246;
	public long Counter247;
	public long Counter248;
	public long Counter249;
	public long Counter250;
	public long Counter251;
	public long Counter252;
	public long Counter253;
	public long Counter254;
	public long Counter255;
	/// <summary>
	/// Counter274 starts section seven, 56 values through Counter329, read or written only from
	/// Version 268.
	/// </summary>
	public long Counter256;
	public long Counter257;
	public long Counter258;
	public long Counter259;
	public long Counter260;
	public long Counter261;
	public long Counter262;
	public long Counter263;
	private long counter264;
	private long counter265;
	public long Counter266;
	public long Counter267;
	public long Counter268;
	public long Counter269;
	public long Counter270;
	public long Counter271;
	public long Counter272;
	public long Counter273;
	public long Counter274;
	public long Counter275;
	public long Counter276;
	public long Counter277;
	public long Counter278;
	public long Counter279;
	public long Counter280;
	public long Counter281;
	public long Counter282;
	public long Counter283;
	public long Counter284;
	public long Counter285;
	public long Counter286;
	public long Counter287;
	public long Counter288;
	public long Counter289;
	public long Counter290;
	public long Counter291;
	private long counter292;
	private long counter293;
	public long Counter294;
	public long Counter295;
	public long Counter296;
	public long Counter297;
	public long Counter298;
	public long Counter299;
	public long Counter300;
	public long Counter301;
	public long Counter302;
	public long Counter303;
	public long Counter304;
	public long Counter305;
	public long Counter306;
	public long Counter307;
	public long Counter308;
	public long Counter309;
	public long Counter310;
	public long Counter311;
	public long Counter312;
	public long Counter313;
	public long Counter314;
	public long Counter315;
	public long Counter316;
	public long Counter317;
	public long Counter318;
	public long Counter319;
	public long Counter320;
	public long Counter321;
	public long Counter322;
	public long Counter323;
	public long Counter324;
	public long Counter325;
	public long Counter326;
	public long Counter327;
	public long Counter328;
	public long Counter329;
	/// <summary>
	/// The 152 bytes that make up all of section eight. ReadSection8 is the only method that
	/// assigns it, and only when Version is at least 274, so it stays null after reading a lower
	/// Version.
	/// </summary>
	private byte[] reserved05;
	public int Int21;
	public int Int22;
	public int Int23;
	public int Int24;
	public int Int25;
	public int Int26;

	/// <summary>
	/// Exposes one bit of flags as a boolean. Every other bit is left unchanged by both the getter
	/// and the setter.
	/// </summary>
	public bool HasFlag512
	{
		// Masking with 512 and comparing with 512 lets only that bit decide the result. For
		// example, flags 0x0A05 gives true because 0x0200 is set, and 0x0805 gives false.
		get { return (flags & 512) == 512; }
		set
		{
			if (value)
			{
				// OR sets the bit and leaves all others as they were; setting a bit that is
				// already set changes nothing.
				flags |= 512;
				// The return keeps the clearing line below from undoing the bit that was just set.
				return;
			}
			// 0xFDFF is every bit of a 16-bit word except 0x0200. So 0x0A05 becomes 0x0805, and a
			// true set afterwards restores 0x0A05.
			flags &= 0xFDFF;
		}
	}

	/// <summary>
	/// Reads the opening fields in stream order: seven UInt16 values through ByteConverter, one
	/// Int32, two single bytes and twelve reserved bytes. It must run first in Deserialize, because
	/// Version, the second value here, steers which later sections are read.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		Int01 = ByteConverter.ReadUInt16(reader);
		Version = ByteConverter.ReadUInt16(reader);
		int03 = ByteConverter.ReadUInt16(reader);
		Int04 = ByteConverter.ReadUInt16(reader);
		Int05 = ByteConverter.ReadUInt16(reader);
		flags = ByteConverter.ReadUInt16(reader);
		Int07 = ByteConverter.ReadUInt16(reader);
		// The only header field read with BinaryReader.ReadInt32, a signed little-endian 4-byte
		// value. WriteHeader writes it back with BinaryWriter.Write(int) to match.
		Int08 = reader.ReadInt32();
		byte01 = reader.ReadByte();
		byte02 = reader.ReadByte();
		reserved01 = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirrors ReadHeader field for field. ByteConverter values go back through ByteConverter, and
	/// Int08 and the single bytes go through BinaryWriter. reserved01 must be non-null, which holds
	/// after a Deserialize; BinaryWriter.Write throws ArgumentNullException for a null array, so
	/// Serialize relies on a prior read.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		ByteConverter.WriteUInt16(writer, Int01);
		ByteConverter.WriteUInt16(writer, Version);
		ByteConverter.WriteUInt16(writer, int03);
		ByteConverter.WriteUInt16(writer, Int04);
		ByteConverter.WriteUInt16(writer, Int05);
		ByteConverter.WriteUInt16(writer, flags);
		ByteConverter.WriteUInt16(writer, Int07);
		writer.Write(Int08);
		writer.Write(byte01);
		writer.Write(byte02);
		writer.Write(reserved01);
	}

	/// <summary>
	/// Section two is 26 reserved bytes followed by the private UInt16 int10. Neither is exposed,
	/// so the whole section is only carried through.
	/// </summary>
	private void ReadSection2(BinaryReader reader)
	{
		reserved02 = reader.ReadBytes(26);
		int10 = ByteConverter.ReadUInt16(reader);
	}

	/// <summary>
	/// Writes section two in the order ReadSection2 read it; reserved02 comes from the prior read,
	/// like the other reserved arrays.
	/// </summary>
	private void WriteSection2(BinaryWriter writer)
	{
		writer.Write(reserved02);
		ByteConverter.WriteUInt16(writer, int10);
	}

	/// <summary>
	/// Section three holds, in order: Counter001 as UInt32, 8 reserved bytes, the eight Int32
	/// values Int12 to Int19, then 44 reserved bytes.
	/// </summary>
	private void ReadSection3(BinaryReader reader)
	{
		Counter001 = ByteConverter.ReadUInt32(reader);
		reserved03 = reader.ReadBytes(8);
		Int12 = reader.ReadInt32();
		Int13 = reader.ReadInt32();
		Int14 = reader.ReadInt32();
		Int15 = reader.ReadInt32();
		Int16 = reader.ReadInt32();
		Int17 = reader.ReadInt32();
		Int18 = reader.ReadInt32();
		Int19 = reader.ReadInt32();
		reserved04 = reader.ReadBytes(44);
	}

	/// <summary>
	/// Mirrors ReadSection3. The Int32 fields use BinaryWriter.Write(int) because the read side
	/// used BinaryReader.ReadInt32, and Counter001 goes back through ByteConverter.WriteUInt32.
	/// </summary>
	private void WriteSection3(BinaryWriter writer)
	{
		ByteConverter.WriteUInt32(writer, Counter001);
		writer.Write(reserved03);
		writer.Write(Int12);
		writer.Write(Int13);
		writer.Write(Int14);
		writer.Write(Int15);
		writer.Write(Int16);
		writer.Write(Int17);
		writer.Write(Int18);
		writer.Write(Int19);
		writer.Write(reserved04);
	}

	/// <summary>
	/// Section four is always present: 186 consecutive UInt32 values read in the numeric order of
	/// their names, from counter002 to Counter187. Private entries such as counter002, counter003,
	/// counter016 and counter017 sit at fixed slots between public ones. Dropping or reordering any
	/// line here or in WriteSection4 moves every later value to the wrong field.
	/// </summary>
	private void ReadSection4(BinaryReader reader)
	{
		counter002 = ByteConverter.ReadUInt32(reader);
		counter003 = ByteConverter.ReadUInt32(reader);
		Counter004 = ByteConverter.ReadUInt32(reader);
		Counter005 = ByteConverter.ReadUInt32(reader);
		Counter006 = ByteConverter.ReadUInt32(reader);
		Counter007 = ByteConverter.ReadUInt32(reader);
		Counter008 = ByteConverter.ReadUInt32(reader);
		Counter009 = ByteConverter.ReadUInt32(reader);
		Counter010 = ByteConverter.ReadUInt32(reader);
		Counter011 = ByteConverter.ReadUInt32(reader);
		Counter012 = ByteConverter.ReadUInt32(reader);
		Counter013 = ByteConverter.ReadUInt32(reader);
		Counter014 = ByteConverter.ReadUInt32(reader);
		Counter015 = ByteConverter.ReadUInt32(reader);
		counter016 = ByteConverter.ReadUInt32(reader);
		counter017 = ByteConverter.ReadUInt32(reader);
		Counter018 = ByteConverter.ReadUInt32(reader);
		Counter019 = ByteConverter.ReadUInt32(reader);
		Counter020 = ByteConverter.ReadUInt32(reader);
		Counter021 = ByteConverter.ReadUInt32(reader);
		Counter022 = ByteConverter.ReadUInt32(reader);
		Counter023 = ByteConverter.ReadUInt32(reader);
		Counter024 = ByteConverter.ReadUInt32(reader);
		Counter025 = ByteConverter.ReadUInt32(reader);
		Counter026 = ByteConverter.ReadUInt32(reader);
		Counter027 = ByteConverter.ReadUInt32(reader);
		Counter028 = ByteConverter.ReadUInt32(reader);
		Counter029 = ByteConverter.ReadUInt32(reader);
		counter030 = ByteConverter.ReadUInt32(reader);
		counter031 = ByteConverter.ReadUInt32(reader);
		Counter032 = ByteConverter.ReadUInt32(reader);
		Counter033 = ByteConverter.ReadUInt32(reader);
		Counter034 = ByteConverter.ReadUInt32(reader);
		Counter035 = ByteConverter.ReadUInt32(reader);
		Counter036 = ByteConverter.ReadUInt32(reader);
		Counter037 = ByteConverter.ReadUInt32(reader);
		Counter038 = ByteConverter.ReadUInt32(reader);
		Counter039 = ByteConverter.ReadUInt32(reader);
		Counter040 = ByteConverter.ReadUInt32(reader);
		Counter041 = ByteConverter.ReadUInt32(reader);
		counter042 = ByteConverter.ReadUInt32(reader);
		counter043 = ByteConverter.ReadUInt32(reader);
		Counter044 = ByteConverter.ReadUInt32(reader);
		Counter045 = ByteConverter.ReadUInt32(reader);
		Counter046 = ByteConverter.ReadUInt32(reader);
		Counter047 = ByteConverter.ReadUInt32(reader);
		Counter048 = ByteConverter.ReadUInt32(reader);
		Counter049 = ByteConverter.ReadUInt32(reader);
		Counter050 = ByteConverter.ReadUInt32(reader);
		Counter051 = ByteConverter.ReadUInt32(reader);
		counter052 = ByteConverter.ReadUInt32(reader);
		counter053 = ByteConverter.ReadUInt32(reader);
		counter054 = ByteConverter.ReadUInt32(reader);
		counter055 = ByteConverter.ReadUInt32(reader);
		Counter056 = ByteConverter.ReadUInt32(reader);
		Counter057 = ByteConverter.ReadUInt32(reader);
		Counter058 = ByteConverter.ReadUInt32(reader);
		Counter059 = ByteConverter.ReadUInt32(reader);
		Counter060 = ByteConverter.ReadUInt32(reader);
		Counter061 = ByteConverter.ReadUInt32(reader);
		Counter062 = ByteConverter.ReadUInt32(reader);
		Counter063 = ByteConverter.ReadUInt32(reader);
		Counter064 = ByteConverter.ReadUInt32(reader);
		Counter065 = ByteConverter.ReadUInt32(reader);
		Counter066 = ByteConverter.ReadUInt32(reader);
		Counter067 = ByteConverter.ReadUInt32(reader);
		Counter068 = ByteConverter.ReadUInt32(reader);
		Counter069 = ByteConverter.ReadUInt32(reader);
		counter070 = ByteConverter.ReadUInt32(reader);
		counter071 = ByteConverter.ReadUInt32(reader);
		counter072 = ByteConverter.ReadUInt32(reader);
		counter073 = ByteConverter.ReadUInt32(reader);
		Counter074 = ByteConverter.ReadUInt32(reader);
		Counter075 = ByteConverter.ReadUInt32(reader);
		Counter076 = ByteConverter.ReadUInt32(reader);
		Counter077 = ByteConverter.ReadUInt32(reader);
		counter078 = ByteConverter.ReadUInt32(reader);
		counter079 = ByteConverter.ReadUInt32(reader);
		counter080 = ByteConverter.ReadUInt32(reader);
		counter081 = ByteConverter.ReadUInt32(reader);
		Counter082 = ByteConverter.ReadUInt32(reader);
		Counter083 = ByteConverter.ReadUInt32(reader);
		Counter084 = ByteConverter.ReadUInt32(reader);
		Counter085 = ByteConverter.ReadUInt32(reader);
		Counter086 = ByteConverter.ReadUInt32(reader);
		Counter087 = ByteConverter.ReadUInt32(reader);
		Counter088 = ByteConverter.ReadUInt32(reader);
		Counter089 = ByteConverter.ReadUInt32(reader);
		Counter090 = ByteConverter.ReadUInt32(reader);
		Counter091 = ByteConverter.ReadUInt32(reader);
		counter092 = ByteConverter.ReadUInt32(reader);
		counter093 = ByteConverter.ReadUInt32(reader);
		Counter094 = ByteConverter.ReadUInt32(reader);
		Counter095 = ByteConverter.ReadUInt32(reader);
		Counter096 = ByteConverter.ReadUInt32(reader);
		Counter097 = ByteConverter.ReadUInt32(reader);
		Counter098 = ByteConverter.ReadUInt32(reader);
		Counter099 = ByteConverter.ReadUInt32(reader);
		counter100 = ByteConverter.ReadUInt32(reader);
		counter101 = ByteConverter.ReadUInt32(reader);
		Counter102 = ByteConverter.ReadUInt32(reader);
		Counter103 = ByteConverter.ReadUInt32(reader);
		Counter104 = ByteConverter.ReadUInt32(reader);
		Counter105 = ByteConverter.ReadUInt32(reader);
		Counter106 = ByteConverter.ReadUInt32(reader);
		Counter107 = ByteConverter.ReadUInt32(reader);
		Counter108 = ByteConverter.ReadUInt32(reader);
		Counter109 = ByteConverter.ReadUInt32(reader);
		Counter110 = ByteConverter.ReadUInt32(reader);
		Counter111 = ByteConverter.ReadUInt32(reader);
		Counter112 = ByteConverter.ReadUInt32(reader);
		Counter113 = ByteConverter.ReadUInt32(reader);
		Counter114 = ByteConverter.ReadUInt32(reader);
		Counter115 = ByteConverter.ReadUInt32(reader);
		Counter116 = ByteConverter.ReadUInt32(reader);
		Counter117 = ByteConverter.ReadUInt32(reader);
		Counter118 = ByteConverter.ReadUInt32(reader);
		Counter119 = ByteConverter.ReadUInt32(reader);
		Counter120 = ByteConverter.ReadUInt32(reader);
		Counter121 = ByteConverter.ReadUInt32(reader);
		Counter122 = ByteConverter.ReadUInt32(reader);
		Counter123 = ByteConverter.ReadUInt32(reader);
		Counter124 = ByteConverter.ReadUInt32(reader);
		Counter125 = ByteConverter.ReadUInt32(reader);
		Counter126 = ByteConverter.ReadUInt32(reader);
		Counter127 = ByteConverter.ReadUInt32(reader);
		Counter128 = ByteConverter.ReadUInt32(reader);
		Counter129 = ByteConverter.ReadUInt32(reader);
		Counter130 = ByteConverter.ReadUInt32(reader);
		Counter131 = ByteConverter.ReadUInt32(reader);
		Counter132 = ByteConverter.ReadUInt32(reader);
		Counter133 = ByteConverter.ReadUInt32(reader);
		Counter134 = ByteConverter.ReadUInt32(reader);
		Counter135 = ByteConverter.ReadUInt32(reader);
		Counter136 = ByteConverter.ReadUInt32(reader);
		Counter137 = ByteConverter.ReadUInt32(reader);
		Counter138 = ByteConverter.ReadUInt32(reader);
		Counter139 = ByteConverter.ReadUInt32(reader);
		counter140 = ByteConverter.ReadUInt32(reader);
		counter141 = ByteConverter.ReadUInt32(reader);
		Counter142 = ByteConverter.ReadUInt32(reader);
		Counter143 = ByteConverter.ReadUInt32(reader);
		Counter144 = ByteConverter.ReadUInt32(reader);
		Counter145 = ByteConverter.ReadUInt32(reader);
		Counter146 = ByteConverter.ReadUInt32(reader);
		Counter147 = ByteConverter.ReadUInt32(reader);
		Counter148 = ByteConverter.ReadUInt32(reader);
		Counter149 = ByteConverter.ReadUInt32(reader);
		Counter150 = ByteConverter.ReadUInt32(reader);
		Counter151 = ByteConverter.ReadUInt32(reader);
		Counter152 = ByteConverter.ReadUInt32(reader);
		Counter153 = ByteConverter.ReadUInt32(reader);
		Counter154 = ByteConverter.ReadUInt32(reader);
		Counter155 = ByteConverter.ReadUInt32(reader);
		Counter156 = ByteConverter.ReadUInt32(reader);
		Counter157 = ByteConverter.ReadUInt32(reader);
		Counter158 = ByteConverter.ReadUInt32(reader);
		Counter159 = ByteConverter.ReadUInt32(reader);
		Counter160 = ByteConverter.ReadUInt32(reader);
		Counter161 = ByteConverter.ReadUInt32(reader);
		Counter162 = ByteConverter.ReadUInt32(reader);
		Counter163 = ByteConverter.ReadUInt32(reader);
		Counter164 = ByteConverter.ReadUInt32(reader);
		Counter165 = ByteConverter.ReadUInt32(reader);
		Counter166 = ByteConverter.ReadUInt32(reader);
		Counter167 = ByteConverter.ReadUInt32(reader);
		Counter168 = ByteConverter.ReadUInt32(reader);
		Counter169 = ByteConverter.ReadUInt32(reader);
		Counter170 = ByteConverter.ReadUInt32(reader);
		Counter171 = ByteConverter.ReadUInt32(reader);
		Counter172 = ByteConverter.ReadUInt32(reader);
		Counter173 = ByteConverter.ReadUInt32(reader);
		Counter174 = ByteConverter.ReadUInt32(reader);
		Counter175 = ByteConverter.ReadUInt32(reader);
		Counter176 = ByteConverter.ReadUInt32(reader);
		Counter177 = ByteConverter.ReadUInt32(reader);
		Counter178 = ByteConverter.ReadUInt32(reader);
		Counter179 = ByteConverter.ReadUInt32(reader);
		Counter180 = ByteConverter.ReadUInt32(reader);
		Counter181 = ByteConverter.ReadUInt32(reader);
		Counter182 = ByteConverter.ReadUInt32(reader);
		Counter183 = ByteConverter.ReadUInt32(reader);
		Counter184 = ByteConverter.ReadUInt32(reader);
		Counter185 = ByteConverter.ReadUInt32(reader);
		Counter186 = ByteConverter.ReadUInt32(reader);
		Counter187 = ByteConverter.ReadUInt32(reader);
	}

	/// <summary>
	/// Writes the 186 values in exactly the order ReadSection4 read them. Fields changed by
	/// Accumulate are written as they now stand, not as they were read.
	/// </summary>
	private void WriteSection4(BinaryWriter writer)
	{
		ByteConverter.WriteUInt32(writer, counter002);
		ByteConverter.WriteUInt32(writer, counter003);
		ByteConverter.WriteUInt32(writer, Counter004);
		ByteConverter.WriteUInt32(writer, Counter005);
		ByteConverter.WriteUInt32(writer, Counter006);
		ByteConverter.WriteUInt32(writer, Counter007);
		ByteConverter.WriteUInt32(writer, Counter008);
		ByteConverter.WriteUInt32(writer, Counter009);
		ByteConverter.WriteUInt32(writer, Counter010);
		ByteConverter.WriteUInt32(writer, Counter011);
		ByteConverter.WriteUInt32(writer, Counter012);
		ByteConverter.WriteUInt32(writer, Counter013);
		ByteConverter.WriteUInt32(writer, Counter014);
		ByteConverter.WriteUInt32(writer, Counter015);
		ByteConverter.WriteUInt32(writer, counter016);
		ByteConverter.WriteUInt32(writer, counter017);
		ByteConverter.WriteUInt32(writer, Counter018);
		ByteConverter.WriteUInt32(writer, Counter019);
		ByteConverter.WriteUInt32(writer, Counter020);
		ByteConverter.WriteUInt32(writer, Counter021);
		ByteConverter.WriteUInt32(writer, Counter022);
		ByteConverter.WriteUInt32(writer, Counter023);
		ByteConverter.WriteUInt32(writer, Counter024);
		ByteConverter.WriteUInt32(writer, Counter025);
		ByteConverter.WriteUInt32(writer, Counter026);
		ByteConverter.WriteUInt32(writer, Counter027);
		ByteConverter.WriteUInt32(writer, Counter028);
		ByteConverter.WriteUInt32(writer, Counter029);
		ByteConverter.WriteUInt32(writer, counter030);
		ByteConverter.WriteUInt32(writer, counter031);
		ByteConverter.WriteUInt32(writer, Counter032);
		ByteConverter.WriteUInt32(writer, Counter033);
		ByteConverter.WriteUInt32(writer, Counter034);
		ByteConverter.WriteUInt32(writer, Counter035);
		ByteConverter.WriteUInt32(writer, Counter036);
		ByteConverter.WriteUInt32(writer, Counter037);
		ByteConverter.WriteUInt32(writer, Counter038);
		ByteConverter.WriteUInt32(writer, Counter039);
		ByteConverter.WriteUInt32(writer, Counter040);
		ByteConverter.WriteUInt32(writer, Counter041);
		ByteConverter.WriteUInt32(writer, counter042);
		ByteConverter.WriteUInt32(writer, counter043);
		ByteConverter.WriteUInt32(writer, Counter044);
		ByteConverter.WriteUInt32(writer, Counter045);
		ByteConverter.WriteUInt32(writer, Counter046);
		ByteConverter.WriteUInt32(writer, Counter047);
		ByteConverter.WriteUInt32(writer, Counter048);
		ByteConverter.WriteUInt32(writer, Counter049);
		ByteConverter.WriteUInt32(writer, Counter050);
		ByteConverter.WriteUInt32(writer, Counter051);
		ByteConverter.WriteUInt32(writer, counter052);
		ByteConverter.WriteUInt32(writer, counter053);
		ByteConverter.WriteUInt32(writer, counter054);
		ByteConverter.WriteUInt32(writer, counter055);
		ByteConverter.WriteUInt32(writer, Counter056);
		ByteConverter.WriteUInt32(writer, Counter057);
		ByteConverter.WriteUInt32(writer, Counter058);
		ByteConverter.WriteUInt32(writer, Counter059);
		ByteConverter.WriteUInt32(writer, Counter060);
		ByteConverter.WriteUInt32(writer, Counter061);
		ByteConverter.WriteUInt32(writer, Counter062);
		ByteConverter.WriteUInt32(writer, Counter063);
		ByteConverter.WriteUInt32(writer, Counter064);
		ByteConverter.WriteUInt32(writer, Counter065);
		ByteConverter.WriteUInt32(writer, Counter066);
		ByteConverter.WriteUInt32(writer, Counter067);
		ByteConverter.WriteUInt32(writer, Counter068);
		ByteConverter.WriteUInt32(writer, Counter069);
		ByteConverter.WriteUInt32(writer, counter070);
		ByteConverter.WriteUInt32(writer, counter071);
		ByteConverter.WriteUInt32(writer, counter072);
		ByteConverter.WriteUInt32(writer, counter073);
		ByteConverter.WriteUInt32(writer, Counter074);
		ByteConverter.WriteUInt32(writer, Counter075);
		ByteConverter.WriteUInt32(writer, Counter076);
		ByteConverter.WriteUInt32(writer, Counter077);
		ByteConverter.WriteUInt32(writer, counter078);
		ByteConverter.WriteUInt32(writer, counter079);
		ByteConverter.WriteUInt32(writer, counter080);
		ByteConverter.WriteUInt32(writer, counter081);
		ByteConverter.WriteUInt32(writer, Counter082);
		ByteConverter.WriteUInt32(writer, Counter083);
		ByteConverter.WriteUInt32(writer, Counter084);
		ByteConverter.WriteUInt32(writer, Counter085);
		ByteConverter.WriteUInt32(writer, Counter086);
		ByteConverter.WriteUInt32(writer, Counter087);
		ByteConverter.WriteUInt32(writer, Counter088);
		ByteConverter.WriteUInt32(writer, Counter089);
		ByteConverter.WriteUInt32(writer, Counter090);
		ByteConverter.WriteUInt32(writer, Counter091);
		ByteConverter.WriteUInt32(writer, counter092);
		ByteConverter.WriteUInt32(writer, counter093);
		ByteConverter.WriteUInt32(writer, Counter094);
		ByteConverter.WriteUInt32(writer, Counter095);
		ByteConverter.WriteUInt32(writer, Counter096);
		ByteConverter.WriteUInt32(writer, Counter097);
		ByteConverter.WriteUInt32(writer, Counter098);
		ByteConverter.WriteUInt32(writer, Counter099);
		ByteConverter.WriteUInt32(writer, counter100);
		ByteConverter.WriteUInt32(writer, counter101);
		ByteConverter.WriteUInt32(writer, Counter102);
		ByteConverter.WriteUInt32(writer, Counter103);
		ByteConverter.WriteUInt32(writer, Counter104);
		ByteConverter.WriteUInt32(writer, Counter105);
		ByteConverter.WriteUInt32(writer, Counter106);
		ByteConverter.WriteUInt32(writer, Counter107);
		ByteConverter.WriteUInt32(writer, Counter108);
		ByteConverter.WriteUInt32(writer, Counter109);
		ByteConverter.WriteUInt32(writer, Counter110);
		ByteConverter.WriteUInt32(writer, Counter111);
		ByteConverter.WriteUInt32(writer, Counter112);
		ByteConverter.WriteUInt32(writer, Counter113);
		ByteConverter.WriteUInt32(writer, Counter114);
		ByteConverter.WriteUInt32(writer, Counter115);
		ByteConverter.WriteUInt32(writer, Counter116);
		ByteConverter.WriteUInt32(writer, Counter117);
		ByteConverter.WriteUInt32(writer, Counter118);
		ByteConverter.WriteUInt32(writer, Counter119);
		ByteConverter.WriteUInt32(writer, Counter120);
		ByteConverter.WriteUInt32(writer, Counter121);
		ByteConverter.WriteUInt32(writer, Counter122);
		ByteConverter.WriteUInt32(writer, Counter123);
		ByteConverter.WriteUInt32(writer, Counter124);
		ByteConverter.WriteUInt32(writer, Counter125);
		ByteConverter.WriteUInt32(writer, Counter126);
		ByteConverter.WriteUInt32(writer, Counter127);
		ByteConverter.WriteUInt32(writer, Counter128);
		ByteConverter.WriteUInt32(writer, Counter129);
		ByteConverter.WriteUInt32(writer, Counter130);
		ByteConverter.WriteUInt32(writer, Counter131);
		ByteConverter.WriteUInt32(writer, Counter132);
		ByteConverter.WriteUInt32(writer, Counter133);
		ByteConverter.WriteUInt32(writer, Counter134);
		ByteConverter.WriteUInt32(writer, Counter135);
		ByteConverter.WriteUInt32(writer, Counter136);
		ByteConverter.WriteUInt32(writer, Counter137);
		ByteConverter.WriteUInt32(writer, Counter138);
		ByteConverter.WriteUInt32(writer, Counter139);
		ByteConverter.WriteUInt32(writer, counter140);
		ByteConverter.WriteUInt32(writer, counter141);
		ByteConverter.WriteUInt32(writer, Counter142);
		ByteConverter.WriteUInt32(writer, Counter143);
		ByteConverter.WriteUInt32(writer, Counter144);
		ByteConverter.WriteUInt32(writer, Counter145);
		ByteConverter.WriteUInt32(writer, Counter146);
		ByteConverter.WriteUInt32(writer, Counter147);
		ByteConverter.WriteUInt32(writer, Counter148);
		ByteConverter.WriteUInt32(writer, Counter149);
		ByteConverter.WriteUInt32(writer, Counter150);
		ByteConverter.WriteUInt32(writer, Counter151);
		ByteConverter.WriteUInt32(writer, Counter152);
		ByteConverter.WriteUInt32(writer, Counter153);
		ByteConverter.WriteUInt32(writer, Counter154);
		ByteConverter.WriteUInt32(writer, Counter155);
		ByteConverter.WriteUInt32(writer, Counter156);
		ByteConverter.WriteUInt32(writer, Counter157);
		ByteConverter.WriteUInt32(writer, Counter158);
		ByteConverter.WriteUInt32(writer, Counter159);
		ByteConverter.WriteUInt32(writer, Counter160);
		ByteConverter.WriteUInt32(writer, Counter161);
		ByteConverter.WriteUInt32(writer, Counter162);
		ByteConverter.WriteUInt32(writer, Counter163);
		ByteConverter.WriteUInt32(writer, Counter164);
		ByteConverter.WriteUInt32(writer, Counter165);
		ByteConverter.WriteUInt32(writer, Counter166);
		ByteConverter.WriteUInt32(writer, Counter167);
		ByteConverter.WriteUInt32(writer, Counter168);
		ByteConverter.WriteUInt32(writer, Counter169);
		ByteConverter.WriteUInt32(writer, Counter170);
		ByteConverter.WriteUInt32(writer, Counter171);
		ByteConverter.WriteUInt32(writer, Counter172);
		ByteConverter.WriteUInt32(writer, Counter173);
		ByteConverter.WriteUInt32(writer, Counter174);
		ByteConverter.WriteUInt32(writer, Counter175);
		ByteConverter.WriteUInt32(writer, Counter176);
		ByteConverter.WriteUInt32(writer, Counter177);
		ByteConverter.WriteUInt32(writer, Counter178);
		ByteConverter.WriteUInt32(writer, Counter179);
		ByteConverter.WriteUInt32(writer, Counter180);
		ByteConverter.WriteUInt32(writer, Counter181);
		ByteConverter.WriteUInt32(writer, Counter182);
		ByteConverter.WriteUInt32(writer, Counter183);
		ByteConverter.WriteUInt32(writer, Counter184);
		ByteConverter.WriteUInt32(writer, Counter185);
		ByteConverter.WriteUInt32(writer, Counter186);
		ByteConverter.WriteUInt32(writer, Counter187);
	}

	/// <summary>
	/// Section five holds 30 values, Counter188 to Counter217, all public. It is called only when
	/// Version is at least 217.
	/// </summary>
	private void ReadSection5(BinaryReader reader)
	{
		Counter188 = ByteConverter.ReadUInt32(reader);
		Counter189 = ByteConverter.ReadUInt32(reader);
		Counter190 = ByteConverter.ReadUInt32(reader);
		Counter191 = ByteConverter.ReadUInt32(reader);
		Counter192 = ByteConverter.ReadUInt32(reader);
		Counter193 = ByteConverter.ReadUInt32(reader);
		Counter194 = ByteConverter.ReadUInt32(reader);
		Counter195 = ByteConverter.ReadUInt32(reader);
		Counter196 = ByteConverter.ReadUInt32(reader);
		Counter197 = ByteConverter.ReadUInt32(reader);
		Counter198 = ByteConverter.ReadUInt32(reader);
		Counter199 = ByteConverter.ReadUInt32(reader);
		Counter200 = ByteConverter.ReadUInt32(reader);
		Counter201 = ByteConverter.ReadUInt32(reader);
		Counter202 = ByteConverter.ReadUInt32(reader);
		Counter203 = ByteConverter.ReadUInt32(reader);
		Counter204 = ByteConverter.ReadUInt32(reader);
		Counter205 = ByteConverter.ReadUInt32(reader);
		Counter206 = ByteConverter.ReadUInt32(reader);
		Counter207 = ByteConverter.ReadUInt32(reader);
		Counter208 = ByteConverter.ReadUInt32(reader);
		Counter209 = ByteConverter.ReadUInt32(reader);
		Counter210 = ByteConverter.ReadUInt32(reader);
		Counter211 = ByteConverter.ReadUInt32(reader);
		Counter212 = ByteConverter.ReadUInt32(reader);
		Counter213 = ByteConverter.ReadUInt32(reader);
		Counter214 = ByteConverter.ReadUInt32(reader);
		Counter215 = ByteConverter.ReadUInt32(reader);
		Counter216 = ByteConverter.ReadUInt32(reader);
		Counter217 = ByteConverter.ReadUInt32(reader);
	}

	/// <summary>
	/// Mirrors ReadSection5, under the same Version test in Serialize.
	/// </summary>
	private void WriteSection5(BinaryWriter writer)
	{
		ByteConverter.WriteUInt32(writer, Counter188);
		ByteConverter.WriteUInt32(writer, Counter189);
		ByteConverter.WriteUInt32(writer, Counter190);
		ByteConverter.WriteUInt32(writer, Counter191);
		ByteConverter.WriteUInt32(writer, Counter192);
		ByteConverter.WriteUInt32(writer, Counter193);
		ByteConverter.WriteUInt32(writer, Counter194);
		ByteConverter.WriteUInt32(writer, Counter195);
		ByteConverter.WriteUInt32(writer, Counter196);
		ByteConverter.WriteUInt32(writer, Counter197);
		ByteConverter.WriteUInt32(writer, Counter198);
		ByteConverter.WriteUInt32(writer, Counter199);
		ByteConverter.WriteUInt32(writer, Counter200);
		ByteConverter.WriteUInt32(writer, Counter201);
		ByteConverter.WriteUInt32(writer, Counter202);
		ByteConverter.WriteUInt32(writer, Counter203);
		ByteConverter.WriteUInt32(writer, Counter204);
		ByteConverter.WriteUInt32(writer, Counter205);
		ByteConverter.WriteUInt32(writer, Counter206);
		ByteConverter.WriteUInt32(writer, Counter207);
		ByteConverter.WriteUInt32(writer, Counter208);
		ByteConverter.WriteUInt32(writer, Counter209);
		ByteConverter.WriteUInt32(writer, Counter210);
		ByteConverter.WriteUInt32(writer, Counter211);
		ByteConverter.WriteUInt32(writer, Counter212);
		ByteConverter.WriteUInt32(writer, Counter213);
		ByteConverter.WriteUInt32(writer, Counter214);
		ByteConverter.WriteUInt32(writer, Counter215);
		ByteConverter.WriteUInt32(writer, Counter216);
		ByteConverter.WriteUInt32(writer, Counter217);
	}

	/// <summary>
	/// Section six holds 56 values, counter218 to Counter273, present from Version 257. counter218,
	/// counter219, counter264 and counter265 are private and only round-tripped.
	/// </summary>
	private void ReadSection6(BinaryReader reader)
	{
		counter218 = ByteConverter.ReadUInt32(reader);
		counter219 = ByteConverter.ReadUInt32(reader);
		Counter220 = ByteConverter.ReadUInt32(reader);
		Counter221 = ByteConverter.ReadUInt32(reader);
		Counter222 = ByteConverter.ReadUInt32(reader);
		Counter223 = ByteConverter.ReadUInt32(reader);
		Counter224 = ByteConverter.ReadUInt32(reader);
		Counter225 = ByteConverter.ReadUInt32(reader);
		Counter226 = ByteConverter.ReadUInt32(reader);
		Counter227 = ByteConverter.ReadUInt32(reader);
		Counter228 = ByteConverter.ReadUInt32(reader);
		Counter229 = ByteConverter.ReadUInt32(reader);
		Counter230 = ByteConverter.ReadUInt32(reader);
		Counter231 = ByteConverter.ReadUInt32(reader);
		Counter232 = ByteConverter.ReadUInt32(reader);
		Counter233 = ByteConverter.ReadUInt32(reader);
		Counter234 = ByteConverter.ReadUInt32(reader);
		Counter235 = ByteConverter.ReadUInt32(reader);
		Counter236 = ByteConverter.ReadUInt32(reader);
		Counter237 = ByteConverter.ReadUInt32(reader);
		Counter238 = ByteConverter.ReadUInt32(reader);
		Counter239 = ByteConverter.ReadUInt32(reader);
		Counter240 = ByteConverter.ReadUInt32(reader);
		Counter241 = ByteConverter.ReadUInt32(reader);
		Counter242 = ByteConverter.ReadUInt32(reader);
		Counter243 = ByteConverter.ReadUInt32(reader);
		Counter244 = ByteConverter.ReadUInt32(reader);
		Counter245 = ByteConverter.ReadUInt32(reader);
		Counter246 = ByteConverter.ReadUInt32(reader);
		Counter247 = ByteConverter.ReadUInt32(reader);
		Counter248 = ByteConverter.ReadUInt32(reader);
		Counter249 = ByteConverter.ReadUInt32(reader);
		Counter250 = ByteConverter.ReadUInt32(reader);
		Counter251 = ByteConverter.ReadUInt32(reader);
		Counter252 = ByteConverter.ReadUInt32(reader);
		Counter253 = ByteConverter.ReadUInt32(reader);
		Counter254 = ByteConverter.ReadUInt32(reader);
		Counter255 = ByteConverter.ReadUInt32(reader);
		Counter256 = ByteConverter.ReadUInt32(reader);
		Counter257 = ByteConverter.ReadUInt32(reader);
		Counter258 = ByteConverter.ReadUInt32(reader);
		Counter259 = ByteConverter.ReadUInt32(reader);
		Counter260 = ByteConverter.ReadUInt32(reader);
		Counter261 = ByteConverter.ReadUInt32(reader);
		Counter262 = ByteConverter.ReadUInt32(reader);
		Counter263 = ByteConverter.ReadUInt32(reader);
		counter264 = ByteConverter.ReadUInt32(reader);
		counter265 = ByteConverter.ReadUInt32(reader);
		Counter266 = ByteConverter.ReadUInt32(reader);
		Counter267 = ByteConverter.ReadUInt32(reader);
		Counter268 = ByteConverter.ReadUInt32(reader);
		Counter269 = ByteConverter.ReadUInt32(reader);
		Counter270 = ByteConverter.ReadUInt32(reader);
		Counter271 = ByteConverter.ReadUInt32(reader);
		Counter272 = ByteConverter.ReadUInt32(reader);
		Counter273 = ByteConverter.ReadUInt32(reader);
	}

	/// <summary>
	/// Mirrors ReadSection6 slot for slot, including the four private counters, under the same
	/// Version 257 test.
	/// </summary>
	private void WriteSection6(BinaryWriter writer)
	{
		ByteConverter.WriteUInt32(writer, counter218);
		ByteConverter.WriteUInt32(writer, counter219);
		ByteConverter.WriteUInt32(writer, Counter220);
		ByteConverter.WriteUInt32(writer, Counter221);
		ByteConverter.WriteUInt32(writer, Counter222);
		ByteConverter.WriteUInt32(writer, Counter223);
		ByteConverter.WriteUInt32(writer, Counter224);
		ByteConverter.WriteUInt32(writer, Counter225);
		ByteConverter.WriteUInt32(writer, Counter226);
		ByteConverter.WriteUInt32(writer, Counter227);
		ByteConverter.WriteUInt32(writer, Counter228);
		ByteConverter.WriteUInt32(writer, Counter229);
		ByteConverter.WriteUInt32(writer, Counter230);
		ByteConverter.WriteUInt32(writer, Counter231);
		ByteConverter.WriteUInt32(writer, Counter232);
		ByteConverter.WriteUInt32(writer, Counter233);
		ByteConverter.WriteUInt32(writer, Counter234);
		ByteConverter.WriteUInt32(writer, Counter235);
		ByteConverter.WriteUInt32(writer, Counter236);
		ByteConverter.WriteUInt32(writer, Counter237);
		ByteConverter.WriteUInt32(writer, Counter238);
		ByteConverter.WriteUInt32(writer, Counter239);
		ByteConverter.WriteUInt32(writer, Counter240);
		ByteConverter.WriteUInt32(writer, Counter241);
		ByteConverter.WriteUInt32(writer, Counter242);
		ByteConverter.WriteUInt32(writer, Counter243);
		ByteConverter.WriteUInt32(writer, Counter244);
		ByteConverter.WriteUInt32(writer, Counter245);
		ByteConverter.WriteUInt32(writer, Counter246);
		ByteConverter.WriteUInt32(writer, Counter247);
		ByteConverter.WriteUInt32(writer, Counter248);
		ByteConverter.WriteUInt32(writer, Counter249);
		ByteConverter.WriteUInt32(writer, Counter250);
		ByteConverter.WriteUInt32(writer, Counter251);
		ByteConverter.WriteUInt32(writer, Counter252);
		ByteConverter.WriteUInt32(writer, Counter253);
		ByteConverter.WriteUInt32(writer, Counter254);
		ByteConverter.WriteUInt32(writer, Counter255);
		ByteConverter.WriteUInt32(writer, Counter256);
		ByteConverter.WriteUInt32(writer, Counter257);
		ByteConverter.WriteUInt32(writer, Counter258);
		ByteConverter.WriteUInt32(writer, Counter259);
		ByteConverter.WriteUInt32(writer, Counter260);
		ByteConverter.WriteUInt32(writer, Counter261);
		ByteConverter.WriteUInt32(writer, Counter262);
		ByteConverter.WriteUInt32(writer, Counter263);
		ByteConverter.WriteUInt32(writer, counter264);
		ByteConverter.WriteUInt32(writer, counter265);
		ByteConverter.WriteUInt32(writer, Counter266);
		ByteConverter.WriteUInt32(writer, Counter267);
		ByteConverter.WriteUInt32(writer, Counter268);
		ByteConverter.WriteUInt32(writer, Counter269);
		ByteConverter.WriteUInt32(writer, Counter270);
		ByteConverter.WriteUInt32(writer, Counter271);
		ByteConverter.WriteUInt32(writer, Counter272);
		ByteConverter.WriteUInt32(writer, Counter273);
	}

	/// <summary>
	/// Section seven holds 56 values, Counter274 to Counter329, present from Version 268.
	/// counter292 and counter293 are private and only round-tripped.
	/// </summary>
	private void ReadSection7(BinaryReader reader)
	{
		Counter274 = ByteConverter.ReadUInt32(reader);
		Counter275 = ByteConverter.ReadUInt32(reader);
		Counter276 = ByteConverter.ReadUInt32(reader);
		Counter277 = ByteConverter.ReadUInt32(reader);
		Counter278 = ByteConverter.ReadUInt32(reader);
		Counter279 = ByteConverter.ReadUInt32(reader);
		Counter280 = ByteConverter.ReadUInt32(reader);
		Counter281 = ByteConverter.ReadUInt32(reader);
		Counter282 = ByteConverter.ReadUInt32(reader);
		Counter283 = ByteConverter.ReadUInt32(reader);
		Counter284 = ByteConverter.ReadUInt32(reader);
		Counter285 = ByteConverter.ReadUInt32(reader);
		Counter286 = ByteConverter.ReadUInt32(reader);
		Counter287 = ByteConverter.ReadUInt32(reader);
		Counter288 = ByteConverter.ReadUInt32(reader);
		Counter289 = ByteConverter.ReadUInt32(reader);
		Counter290 = ByteConverter.ReadUInt32(reader);
		Counter291 = ByteConverter.ReadUInt32(reader);
		counter292 = ByteConverter.ReadUInt32(reader);
		counter293 = ByteConverter.ReadUInt32(reader);
		Counter294 = ByteConverter.ReadUInt32(reader);
		Counter295 = ByteConverter.ReadUInt32(reader);
		Counter296 = ByteConverter.ReadUInt32(reader);
		Counter297 = ByteConverter.ReadUInt32(reader);
		Counter298 = ByteConverter.ReadUInt32(reader);
		Counter299 = ByteConverter.ReadUInt32(reader);
		Counter300 = ByteConverter.ReadUInt32(reader);
		Counter301 = ByteConverter.ReadUInt32(reader);
		Counter302 = ByteConverter.ReadUInt32(reader);
		Counter303 = ByteConverter.ReadUInt32(reader);
		Counter304 = ByteConverter.ReadUInt32(reader);
		Counter305 = ByteConverter.ReadUInt32(reader);
		Counter306 = ByteConverter.ReadUInt32(reader);
		Counter307 = ByteConverter.ReadUInt32(reader);
		Counter308 = ByteConverter.ReadUInt32(reader);
		Counter309 = ByteConverter.ReadUInt32(reader);
		Counter310 = ByteConverter.ReadUInt32(reader);
		Counter311 = ByteConverter.ReadUInt32(reader);
		Counter312 = ByteConverter.ReadUInt32(reader);
		Counter313 = ByteConverter.ReadUInt32(reader);
		Counter314 = ByteConverter.ReadUInt32(reader);
		Counter315 = ByteConverter.ReadUInt32(reader);
		Counter316 = ByteConverter.ReadUInt32(reader);
		Counter317 = ByteConverter.ReadUInt32(reader);
		Counter318 = ByteConverter.ReadUInt32(reader);
		Counter319 = ByteConverter.ReadUInt32(reader);
		Counter320 = ByteConverter.ReadUInt32(reader);
		Counter321 = ByteConverter.ReadUInt32(reader);
		Counter322 = ByteConverter.ReadUInt32(reader);
		Counter323 = ByteConverter.ReadUInt32(reader);
		Counter324 = ByteConverter.ReadUInt32(reader);
		Counter325 = ByteConverter.ReadUInt32(reader);
		Counter326 = ByteConverter.ReadUInt32(reader);
		Counter327 = ByteConverter.ReadUInt32(reader);
		Counter328 = ByteConverter.ReadUInt32(reader);
		Counter329 = ByteConverter.ReadUInt32(reader);
	}

	/// <summary>
	/// Mirrors ReadSection7 slot for slot, under the same Version 268 test.
	/// </summary>
	private void WriteSection7(BinaryWriter writer)
	{
		ByteConverter.WriteUInt32(writer, Counter274);
		ByteConverter.WriteUInt32(writer, Counter275);
		ByteConverter.WriteUInt32(writer, Counter276);
		ByteConverter.WriteUInt32(writer, Counter277);
		ByteConverter.WriteUInt32(writer, Counter278);
		ByteConverter.WriteUInt32(writer, Counter279);
		ByteConverter.WriteUInt32(writer, Counter280);
		ByteConverter.WriteUInt32(writer, Counter281);
		ByteConverter.WriteUInt32(writer, Counter282);
		ByteConverter.WriteUInt32(writer, Counter283);
		ByteConverter.WriteUInt32(writer, Counter284);
		ByteConverter.WriteUInt32(writer, Counter285);
		ByteConverter.WriteUInt32(writer, Counter286);
		ByteConverter.WriteUInt32(writer, Counter287);
		ByteConverter.WriteUInt32(writer, Counter288);
		ByteConverter.WriteUInt32(writer, Counter289);
		ByteConverter.WriteUInt32(writer, Counter290);
		ByteConverter.WriteUInt32(writer, Counter291);
		ByteConverter.WriteUInt32(writer, counter292);
		ByteConverter.WriteUInt32(writer, counter293);
		ByteConverter.WriteUInt32(writer, Counter294);
		ByteConverter.WriteUInt32(writer, Counter295);
		ByteConverter.WriteUInt32(writer, Counter296);
		ByteConverter.WriteUInt32(writer, Counter297);
		ByteConverter.WriteUInt32(writer, Counter298);
		ByteConverter.WriteUInt32(writer, Counter299);
		ByteConverter.WriteUInt32(writer, Counter300);
		ByteConverter.WriteUInt32(writer, Counter301);
		ByteConverter.WriteUInt32(writer, Counter302);
		ByteConverter.WriteUInt32(writer, Counter303);
		ByteConverter.WriteUInt32(writer, Counter304);
		ByteConverter.WriteUInt32(writer, Counter305);
		ByteConverter.WriteUInt32(writer, Counter306);
		ByteConverter.WriteUInt32(writer, Counter307);
		ByteConverter.WriteUInt32(writer, Counter308);
		ByteConverter.WriteUInt32(writer, Counter309);
		ByteConverter.WriteUInt32(writer, Counter310);
		ByteConverter.WriteUInt32(writer, Counter311);
		ByteConverter.WriteUInt32(writer, Counter312);
		ByteConverter.WriteUInt32(writer, Counter313);
		ByteConverter.WriteUInt32(writer, Counter314);
		ByteConverter.WriteUInt32(writer, Counter315);
		ByteConverter.WriteUInt32(writer, Counter316);
		ByteConverter.WriteUInt32(writer, Counter317);
		ByteConverter.WriteUInt32(writer, Counter318);
		ByteConverter.WriteUInt32(writer, Counter319);
		ByteConverter.WriteUInt32(writer, Counter320);
		ByteConverter.WriteUInt32(writer, Counter321);
		ByteConverter.WriteUInt32(writer, Counter322);
		ByteConverter.WriteUInt32(writer, Counter323);
		ByteConverter.WriteUInt32(writer, Counter324);
		ByteConverter.WriteUInt32(writer, Counter325);
		ByteConverter.WriteUInt32(writer, Counter326);
		ByteConverter.WriteUInt32(writer, Counter327);
		ByteConverter.WriteUInt32(writer, Counter328);
		ByteConverter.WriteUInt32(writer, Counter329);
	}

	/// <summary>
	/// Section eight is 152 opaque bytes kept in reserved05. If the stream ends first, ReadBytes
	/// returns a shorter array, and WriteSection8 later writes only those bytes.
	/// </summary>
	private void ReadSection8(BinaryReader reader)
	{
		reserved05 = reader.ReadBytes(152);
	}

	/// <summary>
	/// Reached only under the same Version 274 test as ReadSection8, so after a Deserialize
	/// reserved05 is set whenever this runs, unless Version was raised in between.
	/// </summary>
	private void WriteSection8(BinaryWriter writer)
	{
		writer.Write(reserved05);
	}

	/// <summary>
	/// Reads the whole record in stream order. Sections five to eight are each tested on their own,
	/// but their thresholds rise, so the sections read always form a prefix. Version 200 reads none
	/// of them, 260 reads five and six, and 274 or more reads all four.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		ReadHeader(reader);
		// Int09, like Int11 and Int20 below, is read here directly rather than inside a section
		// method. Serialize writes it at the same point.
		Int09 = ByteConverter.ReadUInt16(reader);
		ReadSection2(reader);
		Int11 = ByteConverter.ReadUInt16(reader);
		ReadSection3(reader);
		Int20 = ByteConverter.ReadUInt16(reader);
		// Section four has no Version test and is read for every record.
		ReadSection4(reader);
		// Version was set by ReadHeader above, so these tests see the value from this stream
		// rather than one left from an earlier use of the object.
		if (Version >= 217)
		{
			ReadSection5(reader);
		}
		if (Version >= 257)
		{
			ReadSection6(reader);
		}
		if (Version >= 268)
		{
			ReadSection7(reader);
		}
		if (Version >= 274)
		{
			ReadSection8(reader);
		}
	}

	/// <summary>
	/// Writes the record in the same order as Deserialize and under the same Version thresholds, so
	/// reading and writing without edits yields the same sequence of fields. Any change to an order
	/// or threshold here needs the same change in Deserialize.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		WriteHeader(writer);
		// Int09, Int11 and Int20 are written inline at the same points where Deserialize reads
		// them, between the section writers.
		ByteConverter.WriteUInt16(writer, Int09);
		WriteSection2(writer);
		ByteConverter.WriteUInt16(writer, Int11);
		WriteSection3(writer);
		ByteConverter.WriteUInt16(writer, Int20);
		// Section four is written unconditionally, matching its read.
		WriteSection4(writer);
		// Uses the current Version, which callers may have changed since reading. A higher value
		// writes sections whose fields were never read, and a lower one leaves sections out.
		if (Version >= 217)
		{
			WriteSection5(writer);
		}
		if (Version >= 257)
		{
			WriteSection6(writer);
		}
		if (Version >= 268)
		{
			WriteSection7(writer);
		}
		if (Version >= 274)
		{
			WriteSection8(writer);
		}
	}

	/// <summary>
	/// Runs ShiftIfAfter on 44 long fields, all from section four, both public and private. Each
	/// one strictly greater than position moves by delta. Fields not listed, including all of
	/// sections five to seven, are left alone. The calls touch separate fields, so their order does
	/// not matter. With position 1000 and delta 16, a field at 1200 becomes 1216, one at exactly
	/// 1000 stays, and one at 800 stays. A negative delta moves qualifying fields down by the same
	/// rule.
	/// </summary>
	public void Accumulate(long position, long delta)
	{
		ShiftIfAfter(ref Counter028, position, delta);
		ShiftIfAfter(ref Counter102, position, delta);
		ShiftIfAfter(ref Counter040, position, delta);
		ShiftIfAfter(ref Counter098, position, delta);
		ShiftIfAfter(ref Counter038, position, delta);
		ShiftIfAfter(ref Counter036, position, delta);
		ShiftIfAfter(ref Counter120, position, delta);
		ShiftIfAfter(ref counter042, position, delta);
		ShiftIfAfter(ref Counter034, position, delta);
		ShiftIfAfter(ref Counter116, position, delta);
		ShiftIfAfter(ref Counter172, position, delta);
		ShiftIfAfter(ref Counter086, position, delta);
		ShiftIfAfter(ref Counter088, position, delta);
		ShiftIfAfter(ref Counter046, position, delta);
		ShiftIfAfter(ref Counter048, position, delta);
		ShiftIfAfter(ref Counter112, position, delta);
		ShiftIfAfter(ref Counter084, position, delta);
		ShiftIfAfter(ref Counter082, position, delta);
		ShiftIfAfter(ref Counter076, position, delta);
		ShiftIfAfter(ref Counter044, position, delta);
		ShiftIfAfter(ref counter140, position, delta);
		ShiftIfAfter(ref Counter126, position, delta);
		ShiftIfAfter(ref Counter110, position, delta);
		ShiftIfAfter(ref Counter150, position, delta);
		ShiftIfAfter(ref Counter170, position, delta);
		ShiftIfAfter(ref Counter108, position, delta);
		ShiftIfAfter(ref Counter106, position, delta);
		ShiftIfAfter(ref Counter146, position, delta);
		ShiftIfAfter(ref Counter184, position, delta);
		ShiftIfAfter(ref Counter050, position, delta);
		ShiftIfAfter(ref Counter142, position, delta);
		ShiftIfAfter(ref Counter122, position, delta);
		ShiftIfAfter(ref Counter056, position, delta);
		ShiftIfAfter(ref Counter060, position, delta);
		ShiftIfAfter(ref Counter058, position, delta);
		ShiftIfAfter(ref counter054, position, delta);
		ShiftIfAfter(ref Counter062, position, delta);
		ShiftIfAfter(ref Counter068, position, delta);
		ShiftIfAfter(ref Counter090, position, delta);
		ShiftIfAfter(ref Counter104, position, delta);
		ShiftIfAfter(ref Counter032, position, delta);
		ShiftIfAfter(ref Counter064, position, delta);
		ShiftIfAfter(ref Counter066, position, delta);
		ShiftIfAfter(ref counter052, position, delta);
	}

	/// <summary>
	/// Adds delta to the caller's field in place only when that field is strictly greater than
	/// position. A value equal to position is not moved. Serialize later writes the shifted value
	/// through the section writers.
	/// </summary>
	private static void ShiftIfAfter(ref long value, long position, long delta)
	{
		if (value > position)
		{
			// value is passed by ref, so this addition changes the field named in Accumulate
			// itself, not a copy.
			value += delta;
		}
	}
}
