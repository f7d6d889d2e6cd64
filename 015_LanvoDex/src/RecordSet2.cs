/*
 * Reads and writes one binary record with a fixed field order, whose total length depends on a
 * version number taken from its own header. ReadCore walks the sections in sequence: header, a
 * count and short block, a count and long block, a count and a base table of offset/size pairs,
 * then up to four extra sections chosen by comparing Version2 with ascending thresholds. WriteCore
 * emits the same sections in the same order under the same version tests, so the two sides stay in
 * lockstep only while every Read and Write helper pair lists identical fields. All values live in
 * fields of this partial class. IsExtended exposes one bit of Flags2, and ShiftOffsets moves a
 * chosen subset of the stored offsets after data at a given position grows or shrinks.
 */
using System.IO;

internal partial class RecordSet2 : RecordBase2
{
	/// <summary>
	/// Exposes bit 0x200 of Flags2 as a boolean; reading and writing it leaves every other flag bit
	/// as it was, so the rest of the flags survive a toggle and are written back unchanged by
	/// WriteHeader.
	/// </summary>
	public bool IsExtended
	{
		get
		{
			// Masks out everything but bit 0x200 and compares with 512, which is the same value in
			// decimal; for example Flags2 = 0x0201 gives 0x0200 == 512, so true, while 0x0001
			// gives 0, so false.
			return ((Flags2 & 0x200) == 512) ? true : false;
		}
		set
		{
			if (value)
			{
				// OR-ing sets the bit and is idempotent: setting true twice, or on a value that
				// already has the bit, leaves Flags2 unchanged.
				Flags2 |= 0x200;
			}
			else
			{
				// 0xFDFF is every bit of a 16-bit value except 0x200, so only that flag is
				// cleared; for example 0x0203 becomes 0x0003, and a value without the bit stays as
				// it is.
				Flags2 &= 0xFDFF;
			}
		}
	}

	/// <summary>
	/// Fills the header fields in one fixed order. ReadCore calls it first because the Version2
	/// value it loads decides which later sections exist, so nothing that depends on the version
	/// can be read before this runs.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		// The 16-bit header values go through ByteUtils, so their byte order is whatever ByteUtils
		// uses, not necessarily BinaryReader's little-endian order.
		HeaderValue0 = ByteUtils.ReadUInt16(reader);
		// Version2 is the second 16-bit value of the header; ReadCore and WriteCore compare it
		// with 217, 257, 268 and 274 to pick the optional sections.
		Version2 = ByteUtils.ReadUInt16(reader);
		HeaderValue2 = ByteUtils.ReadUInt16(reader);
		HeaderValue3 = ByteUtils.ReadUInt16(reader);
		HeaderValue4 = ByteUtils.ReadUInt16(reader);
		// Flags2 loaded here is the value IsExtended reads and changes.
		Flags2 = ByteUtils.ReadUInt16(reader);
		HeaderValue6 = ByteUtils.ReadUInt16(reader);
		// Length2 is read straight from BinaryReader as a signed little-endian 32-bit integer,
		// unlike the ByteUtils values around it; WriteHeader writes it back through BinaryWriter
		// directly so both sides agree.
		Length2 = reader.ReadInt32();
		// Two single bytes, read and written with no conversion.
		HeaderByte0 = reader.ReadByte();
		HeaderByte1 = reader.ReadByte();
		// Twelve raw bytes are kept as they are so they round-trip untouched; if the stream ends
		// early, ReadBytes returns a shorter array rather than throwing.
		Reserved = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirrors ReadHeader field for field; any change to the order, width or set of fields here
	/// needs the same change in ReadHeader, or every later section lands at the wrong place when
	/// the record is read back.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		ByteUtils.WriteUInt16(writer, HeaderValue0);
		ByteUtils.WriteUInt16(writer, Version2);
		ByteUtils.WriteUInt16(writer, HeaderValue2);
		ByteUtils.WriteUInt16(writer, HeaderValue3);
		ByteUtils.WriteUInt16(writer, HeaderValue4);
		ByteUtils.WriteUInt16(writer, Flags2);
		ByteUtils.WriteUInt16(writer, HeaderValue6);
		// Written through BinaryWriter directly, matching the ReadInt32 on the read side rather
		// than the ByteUtils calls around it.
		writer.Write(Length2);
		writer.Write(HeaderByte0);
		writer.Write(HeaderByte1);
		// Write emits the whole array with no padding, so Reserved must hold exactly 12 bytes; a
		// shorter or longer array moves every field that follows.
		writer.Write(Reserved);
	}

	/// <summary>
	/// Reads 26 opaque bytes followed by a 16-bit value stored in Checksum; nothing here computes
	/// or checks that value, it is only kept.
	/// </summary>
	private void ReadShortBlock(BinaryReader reader)
	{
		ShortBlock = reader.ReadBytes(26);
		Checksum = ByteUtils.ReadUInt16(reader);
	}

	/// <summary>
	/// Writes ShortBlock and Checksum back exactly as held; editing ShortBlock does not update
	/// Checksum here, and ShortBlock must be 26 bytes long to keep the layout that ReadShortBlock
	/// expects.
	/// </summary>
	private void WriteShortBlock(BinaryWriter writer)
	{
		writer.Write(ShortBlock);
		ByteUtils.WriteUInt16(writer, Checksum);
	}

	/// <summary>
	/// Reads a 32-bit value through ByteUtils, 8 raw bytes, eight signed 32-bit integers through
	/// BinaryReader and 44 trailing raw bytes, in that order.
	/// </summary>
	private void ReadLongBlock(BinaryReader reader)
	{
		// Timestamp uses ByteUtils, so its byte order follows ByteUtils, while LongValue0 to
		// LongValue7 below use BinaryReader's little-endian order.
		Timestamp = ByteUtils.ReadUInt32(reader);
		// Eight raw bytes kept unchanged between Timestamp and the integer run.
		LongReserved = reader.ReadBytes(8);
		// Eight consecutive signed integers, LongValue0 through LongValue7, read in ascending
		// order.
		LongValue0 = reader.ReadInt32();
		LongValue1 = reader.ReadInt32();
		LongValue2 = reader.ReadInt32();
		LongValue3 = reader.ReadInt32();
		LongValue4 = reader.ReadInt32();
		LongValue5 = reader.ReadInt32();
		LongValue6 = reader.ReadInt32();
		LongValue7 = reader.ReadInt32();
		// The remaining 44 bytes of the block are kept raw.
		LongBlock = reader.ReadBytes(44);
	}

	/// <summary>
	/// Mirrors ReadLongBlock in the same order and with the same widths; LongReserved must be 8
	/// bytes and LongBlock 44 bytes, because Write emits whatever length the arrays have.
	/// </summary>
	private void WriteLongBlock(BinaryWriter writer)
	{
		ByteUtils.WriteUInt32(writer, Timestamp);
		writer.Write(LongReserved);
		writer.Write(LongValue0);
		writer.Write(LongValue1);
		writer.Write(LongValue2);
		writer.Write(LongValue3);
		writer.Write(LongValue4);
		writer.Write(LongValue5);
		writer.Write(LongValue6);
		writer.Write(LongValue7);
		writer.Write(LongBlock);
	}

	/// <summary>
	/// Reads the base table of 93 offset/size pairs, each as offset then size through ByteUtils;
	/// this table is present whatever the version, and the version-gated tables continue the
	/// numbering from 93.
	/// </summary>
	private void ReadOffsets(BinaryReader reader)
	{
		// The first pair is named Offset and Size0 rather than Offset0; Offset is not one of the
		// values ShiftOffsets moves.
		Offset = ByteUtils.ReadUInt32(reader);
		Size0 = ByteUtils.ReadUInt32(reader);
		Offset1 = ByteUtils.ReadUInt32(reader);
		Size1 = ByteUtils.ReadUInt32(reader);
		Offset2 = ByteUtils.ReadUInt32(reader);
		Size2 = ByteUtils.ReadUInt32(reader);
		Offset3 = ByteUtils.ReadUInt32(reader);
		Size3 = ByteUtils.ReadUInt32(reader);
		Offset4 = ByteUtils.ReadUInt32(reader);
		Size4 = ByteUtils.ReadUInt32(reader);
		Offset5 = ByteUtils.ReadUInt32(reader);
		Size5 = ByteUtils.ReadUInt32(reader);
		Offset6 = ByteUtils.ReadUInt32(reader);
		Size6 = ByteUtils.ReadUInt32(reader);
		Offset7 = ByteUtils.ReadUInt32(reader);
		Size7 = ByteUtils.ReadUInt32(reader);
		Offset8 = ByteUtils.ReadUInt32(reader);
		Size8 = ByteUtils.ReadUInt32(reader);
		Offset9 = ByteUtils.ReadUInt32(reader);
		Size9 = ByteUtils.ReadUInt32(reader);
		Offset10 = ByteUtils.ReadUInt32(reader);
		Size10 = ByteUtils.ReadUInt32(reader);
		Offset11 = ByteUtils.ReadUInt32(reader);
		Size11 = ByteUtils.ReadUInt32(reader);
		Offset12 = ByteUtils.ReadUInt32(reader);
		Size12 = ByteUtils.ReadUInt32(reader);
		// Offset13 is the first offset ShiftOffsets adjusts; Offset1 to Offset12 and Offset14 are
		// left alone there.
		Offset13 = ByteUtils.ReadUInt32(reader);
		Size13 = ByteUtils.ReadUInt32(reader);
		Offset14 = ByteUtils.ReadUInt32(reader);
		Size14 = ByteUtils.ReadUInt32(reader);
		Offset15 = ByteUtils.ReadUInt32(reader);
		Size15 = ByteUtils.ReadUInt32(reader);
		Offset16 = ByteUtils.ReadUInt32(reader);
		Size16 = ByteUtils.ReadUInt32(reader);
		Offset17 = ByteUtils.ReadUInt32(reader);
		Size17 = ByteUtils.ReadUInt32(reader);
		Offset18 = ByteUtils.ReadUInt32(reader);
		Size18 = ByteUtils.ReadUInt32(reader);
		Offset19 = ByteUtils.ReadUInt32(reader);
		Size19 = ByteUtils.ReadUInt32(reader);
		Offset20 = ByteUtils.ReadUInt32(reader);
		Size20 = ByteUtils.ReadUInt32(reader);
		Offset21 = ByteUtils.ReadUInt32(reader);
		Size21 = ByteUtils.ReadUInt32(reader);
		Offset22 = ByteUtils.ReadUInt32(reader);
		Size22 = ByteUtils.ReadUInt32(reader);
		Offset23 = ByteUtils.ReadUInt32(reader);
		Size23 = ByteUtils.ReadUInt32(reader);
		Offset24 = ByteUtils.ReadUInt32(reader);
		Size24 = ByteUtils.ReadUInt32(reader);
		Offset25 = ByteUtils.ReadUInt32(reader);
		Size25 = ByteUtils.ReadUInt32(reader);
		Offset26 = ByteUtils.ReadUInt32(reader);
		Size26 = ByteUtils.ReadUInt32(reader);
		Offset27 = ByteUtils.ReadUInt32(reader);
		Size27 = ByteUtils.ReadUInt32(reader);
		Offset28 = ByteUtils.ReadUInt32(reader);
		Size28 = ByteUtils.ReadUInt32(reader);
		Offset29 = ByteUtils.ReadUInt32(reader);
		Size29 = ByteUtils.ReadUInt32(reader);
		Offset30 = ByteUtils.ReadUInt32(reader);
		Size30 = ByteUtils.ReadUInt32(reader);
		Offset31 = ByteUtils.ReadUInt32(reader);
		Size31 = ByteUtils.ReadUInt32(reader);
		Offset32 = ByteUtils.ReadUInt32(reader);
		Size32 = ByteUtils.ReadUInt32(reader);
		Offset33 = ByteUtils.ReadUInt32(reader);
		Size33 = ByteUtils.ReadUInt32(reader);
		Offset34 = ByteUtils.ReadUInt32(reader);
		Size34 = ByteUtils.ReadUInt32(reader);
		Offset35 = ByteUtils.ReadUInt32(reader);
		Size35 = ByteUtils.ReadUInt32(reader);
		Offset36 = ByteUtils.ReadUInt32(reader);
		Size36 = ByteUtils.ReadUInt32(reader);
		Offset37 = ByteUtils.ReadUInt32(reader);
		Size37 = ByteUtils.ReadUInt32(reader);
		Offset38 = ByteUtils.ReadUInt32(reader);
		Size38 = ByteUtils.ReadUInt32(reader);
		Offset39 = ByteUtils.ReadUInt32(reader);
		Size39 = ByteUtils.ReadUInt32(reader);
		Offset40 = ByteUtils.ReadUInt32(reader);
		Size40 = ByteUtils.ReadUInt32(reader);
		Offset41 = ByteUtils.ReadUInt32(reader);
		Size41 = ByteUtils.ReadUInt32(reader);
		Offset42 = ByteUtils.ReadUInt32(reader);
		Size42 = ByteUtils.ReadUInt32(reader);
		Offset43 = ByteUtils.ReadUInt32(reader);
		Size43 = ByteUtils.ReadUInt32(reader);
		Offset44 = ByteUtils.ReadUInt32(reader);
		Size44 = ByteUtils.ReadUInt32(reader);
		Offset45 = ByteUtils.ReadUInt32(reader);
		Size45 = ByteUtils.ReadUInt32(reader);
		Offset46 = ByteUtils.ReadUInt32(reader);
		Size46 = ByteUtils.ReadUInt32(reader);
		Offset47 = ByteUtils.ReadUInt32(reader);
		Size47 = ByteUtils.ReadUInt32(reader);
		Offset48 = ByteUtils.ReadUInt32(reader);
		Size48 = ByteUtils.ReadUInt32(reader);
		Offset49 = ByteUtils.ReadUInt32(reader);
		Size49 = ByteUtils.ReadUInt32(reader);
		Offset50 = ByteUtils.ReadUInt32(reader);
		Size50 = ByteUtils.ReadUInt32(reader);
		Offset51 = ByteUtils.ReadUInt32(reader);
		Size51 = ByteUtils.ReadUInt32(reader);
		Offset52 = ByteUtils.ReadUInt32(reader);
		Size52 = ByteUtils.ReadUInt32(reader);
		Offset53 = ByteUtils.ReadUInt32(reader);
		Size53 = ByteUtils.ReadUInt32(reader);
		Offset54 = ByteUtils.ReadUInt32(reader);
		Size54 = ByteUtils.ReadUInt32(reader);
		Offset55 = ByteUtils.ReadUInt32(reader);
		Size55 = ByteUtils.ReadUInt32(reader);
		Offset56 = ByteUtils.ReadUInt32(reader);
		Size56 = ByteUtils.ReadUInt32(reader);
		Offset57 = ByteUtils.ReadUInt32(reader);
		Size57 = ByteUtils.ReadUInt32(reader);
		Offset58 = ByteUtils.ReadUInt32(reader);
		Size58 = ByteUtils.ReadUInt32(reader);
		Offset59 = ByteUtils.ReadUInt32(reader);
		Size59 = ByteUtils.ReadUInt32(reader);
		Offset60 = ByteUtils.ReadUInt32(reader);
		Size60 = ByteUtils.ReadUInt32(reader);
		Offset61 = ByteUtils.ReadUInt32(reader);
		Size61 = ByteUtils.ReadUInt32(reader);
		Offset62 = ByteUtils.ReadUInt32(reader);
		Size62 = ByteUtils.ReadUInt32(reader);
		Offset63 = ByteUtils.ReadUInt32(reader);
		Size63 = ByteUtils.ReadUInt32(reader);
		Offset64 = ByteUtils.ReadUInt32(reader);
		Size64 = ByteUtils.ReadUInt32(reader);
		Offset65 = ByteUtils.ReadUInt32(reader);
		Size65 = ByteUtils.ReadUInt32(reader);
		Offset66 = ByteUtils.ReadUInt32(reader);
		Size66 = ByteUtils.ReadUInt32(reader);
		Offset67 = ByteUtils.ReadUInt32(reader);
		Size67 = ByteUtils.ReadUInt32(reader);
		Offset68 = ByteUtils.ReadUInt32(reader);
		Size68 = ByteUtils.ReadUInt32(reader);
		Offset69 = ByteUtils.ReadUInt32(reader);
		Size69 = ByteUtils.ReadUInt32(reader);
		Offset70 = ByteUtils.ReadUInt32(reader);
		Size70 = ByteUtils.ReadUInt32(reader);
		Offset71 = ByteUtils.ReadUInt32(reader);
		Size71 = ByteUtils.ReadUInt32(reader);
		Offset72 = ByteUtils.ReadUInt32(reader);
		Size72 = ByteUtils.ReadUInt32(reader);
		Offset73 = ByteUtils.ReadUInt32(reader);
		Size73 = ByteUtils.ReadUInt32(reader);
		Offset74 = ByteUtils.ReadUInt32(reader);
		Size74 = ByteUtils.ReadUInt32(reader);
		Offset75 = ByteUtils.ReadUInt32(reader);
		Size75 = ByteUtils.ReadUInt32(reader);
		Offset76 = ByteUtils.ReadUInt32(reader);
		Size76 = ByteUtils.ReadUInt32(reader);
		Offset77 = ByteUtils.ReadUInt32(reader);
		Size77 = ByteUtils.ReadUInt32(reader);
		Offset78 = ByteUtils.ReadUInt32(reader);
		Size78 = ByteUtils.ReadUInt32(reader);
		Offset79 = ByteUtils.ReadUInt32(reader);
		Size79 = ByteUtils.ReadUInt32(reader);
		Offset80 = ByteUtils.ReadUInt32(reader);
		Size80 = ByteUtils.ReadUInt32(reader);
		Offset81 = ByteUtils.ReadUInt32(reader);
		Size81 = ByteUtils.ReadUInt32(reader);
		Offset82 = ByteUtils.ReadUInt32(reader);
		Size82 = ByteUtils.ReadUInt32(reader);
		Offset83 = ByteUtils.ReadUInt32(reader);
		Size83 = ByteUtils.ReadUInt32(reader);
		Offset84 = ByteUtils.ReadUInt32(reader);
		Size84 = ByteUtils.ReadUInt32(reader);
		Offset85 = ByteUtils.ReadUInt32(reader);
		Size85 = ByteUtils.ReadUInt32(reader);
		Offset86 = ByteUtils.ReadUInt32(reader);
		Size86 = ByteUtils.ReadUInt32(reader);
		Offset87 = ByteUtils.ReadUInt32(reader);
		Size87 = ByteUtils.ReadUInt32(reader);
		Offset88 = ByteUtils.ReadUInt32(reader);
		Size88 = ByteUtils.ReadUInt32(reader);
		Offset89 = ByteUtils.ReadUInt32(reader);
		Size89 = ByteUtils.ReadUInt32(reader);
		Offset90 = ByteUtils.ReadUInt32(reader);
		Size90 = ByteUtils.ReadUInt32(reader);
		Offset91 = ByteUtils.ReadUInt32(reader);
		Size91 = ByteUtils.ReadUInt32(reader);
		Offset92 = ByteUtils.ReadUInt32(reader);
		// Size92 closes the base table at 93 pairs; pair 93 onward is read only by the
		// version-gated methods.
		Size92 = ByteUtils.ReadUInt32(reader);
	}

	/// <summary>
	/// Mirrors ReadOffsets pair for pair; adding, removing or reordering a pair has to be done on
	/// both sides to keep the table aligned.
	/// </summary>
	private void WriteOffsets(BinaryWriter writer)
	{
		ByteUtils.WriteUInt32(writer, Offset);
		ByteUtils.WriteUInt32(writer, Size0);
		ByteUtils.WriteUInt32(writer, Offset1);
		ByteUtils.WriteUInt32(writer, Size1);
		ByteUtils.WriteUInt32(writer, Offset2);
		ByteUtils.WriteUInt32(writer, Size2);
		ByteUtils.WriteUInt32(writer, Offset3);
		ByteUtils.WriteUInt32(writer, Size3);
		ByteUtils.WriteUInt32(writer, Offset4);
		ByteUtils.WriteUInt32(writer, Size4);
		ByteUtils.WriteUInt32(writer, Offset5);
		ByteUtils.WriteUInt32(writer, Size5);
		ByteUtils.WriteUInt32(writer, Offset6);
		ByteUtils.WriteUInt32(writer, Size6);
		ByteUtils.WriteUInt32(writer, Offset7);
		ByteUtils.WriteUInt32(writer, Size7);
		ByteUtils.WriteUInt32(writer, Offset8);
		ByteUtils.WriteUInt32(writer, Size8);
		ByteUtils.WriteUInt32(writer, Offset9);
		ByteUtils.WriteUInt32(writer, Size9);
		ByteUtils.WriteUInt32(writer, Offset10);
		ByteUtils.WriteUInt32(writer, Size10);
		ByteUtils.WriteUInt32(writer, Offset11);
		ByteUtils.WriteUInt32(writer, Size11);
		ByteUtils.WriteUInt32(writer, Offset12);
		ByteUtils.WriteUInt32(writer, Size12);
		ByteUtils.WriteUInt32(writer, Offset13);
		ByteUtils.WriteUInt32(writer, Size13);
		ByteUtils.WriteUInt32(writer, Offset14);
		ByteUtils.WriteUInt32(writer, Size14);
		ByteUtils.WriteUInt32(writer, Offset15);
		ByteUtils.WriteUInt32(writer, Size15);
		ByteUtils.WriteUInt32(writer, Offset16);
		ByteUtils.WriteUInt32(writer, Size16);
		ByteUtils.WriteUInt32(writer, Offset17);
		ByteUtils.WriteUInt32(writer, Size17);
		ByteUtils.WriteUInt32(writer, Offset18);
		ByteUtils.WriteUInt32(writer, Size18);
		ByteUtils.WriteUInt32(writer, Offset19);
		ByteUtils.WriteUInt32(writer, Size19);
		ByteUtils.WriteUInt32(writer, Offset20);
		ByteUtils.WriteUInt32(writer, Size20);
		ByteUtils.WriteUInt32(writer, Offset21);
		ByteUtils.WriteUInt32(writer, Size21);
		ByteUtils.WriteUInt32(writer, Offset22);
		ByteUtils.WriteUInt32(writer, Size22);
		ByteUtils.WriteUInt32(writer, Offset23);
		ByteUtils.WriteUInt32(writer, Size23);
		ByteUtils.WriteUInt32(writer, Offset24);
		ByteUtils.WriteUInt32(writer, Size24);
		ByteUtils.WriteUInt32(writer, Offset25);
		ByteUtils.WriteUInt32(writer, Size25);
		ByteUtils.WriteUInt32(writer, Offset26);
		ByteUtils.WriteUInt32(writer, Size26);
		ByteUtils.WriteUInt32(writer, Offset27);
		ByteUtils.WriteUInt32(writer, Size27);
		ByteUtils.WriteUInt32(writer, Offset28);
		ByteUtils.WriteUInt32(writer, Size28);
		ByteUtils.WriteUInt32(writer, Offset29);
		ByteUtils.WriteUInt32(writer, Size29);
		ByteUtils.WriteUInt32(writer, Offset30);
		ByteUtils.WriteUInt32(writer, Size30);
		ByteUtils.WriteUInt32(writer, Offset31);
		ByteUtils.WriteUInt32(writer, Size31);
		ByteUtils.WriteUInt32(writer, Offset32);
		ByteUtils.WriteUInt32(writer, Size32);
		ByteUtils.WriteUInt32(writer, Offset33);
		ByteUtils.WriteUInt32(writer, Size33);
		ByteUtils.WriteUInt32(writer, Offset34);
		ByteUtils.WriteUInt32(writer, Size34);
		ByteUtils.WriteUInt32(writer, Offset35);
		ByteUtils.WriteUInt32(writer, Size35);
		ByteUtils.WriteUInt32(writer, Offset36);
		ByteUtils.WriteUInt32(writer, Size36);
		ByteUtils.WriteUInt32(writer, Offset37);
		ByteUtils.WriteUInt32(writer, Size37);
		ByteUtils.WriteUInt32(writer, Offset38);
		ByteUtils.WriteUInt32(writer, Size38);
		ByteUtils.WriteUInt32(writer, Offset39);
		ByteUtils.WriteUInt32(writer, Size39);
		ByteUtils.WriteUInt32(writer, Offset40);
		ByteUtils.WriteUInt32(writer, Size40);
		ByteUtils.WriteUInt32(writer, Offset41);
		ByteUtils.WriteUInt32(writer, Size41);
		ByteUtils.WriteUInt32(writer, Offset42);
		ByteUtils.WriteUInt32(writer, Size42);
		ByteUtils.WriteUInt32(writer, Offset43);
		ByteUtils.WriteUInt32(writer, Size43);
		ByteUtils.WriteUInt32(writer, Offset44);
		ByteUtils.WriteUInt32(writer, Size44);
		ByteUtils.WriteUInt32(writer, Offset45);
		ByteUtils.WriteUInt32(writer, Size45);
		ByteUtils.WriteUInt32(writer, Offset46);
		ByteUtils.WriteUInt32(writer, Size46);
		ByteUtils.WriteUInt32(writer, Offset47);
		ByteUtils.WriteUInt32(writer, Size47);
		ByteUtils.WriteUInt32(writer, Offset48);
		ByteUtils.WriteUInt32(writer, Size48);
		ByteUtils.WriteUInt32(writer, Offset49);
		ByteUtils.WriteUInt32(writer, Size49);
		ByteUtils.WriteUInt32(writer, Offset50);
		ByteUtils.WriteUInt32(writer, Size50);
		ByteUtils.WriteUInt32(writer, Offset51);
		ByteUtils.WriteUInt32(writer, Size51);
		ByteUtils.WriteUInt32(writer, Offset52);
		ByteUtils.WriteUInt32(writer, Size52);
		ByteUtils.WriteUInt32(writer, Offset53);
		ByteUtils.WriteUInt32(writer, Size53);
		ByteUtils.WriteUInt32(writer, Offset54);
		ByteUtils.WriteUInt32(writer, Size54);
		ByteUtils.WriteUInt32(writer, Offset55);
		ByteUtils.WriteUInt32(writer, Size55);
		ByteUtils.WriteUInt32(writer, Offset56);
		ByteUtils.WriteUInt32(writer, Size56);
		ByteUtils.WriteUInt32(writer, Offset57);
		ByteUtils.WriteUInt32(writer, Size57);
		ByteUtils.WriteUInt32(writer, Offset58);
		ByteUtils.WriteUInt32(writer, Size58);
		ByteUtils.WriteUInt32(writer, Offset59);
		ByteUtils.WriteUInt32(writer, Size59);
		ByteUtils.WriteUInt32(writer, Offset60);
		ByteUtils.WriteUInt32(writer, Size60);
		ByteUtils.WriteUInt32(writer, Offset61);
		ByteUtils.WriteUInt32(writer, Size61);
		ByteUtils.WriteUInt32(writer, Offset62);
		ByteUtils.WriteUInt32(writer, Size62);
		ByteUtils.WriteUInt32(writer, Offset63);
		ByteUtils.WriteUInt32(writer, Size63);
		ByteUtils.WriteUInt32(writer, Offset64);
		ByteUtils.WriteUInt32(writer, Size64);
		ByteUtils.WriteUInt32(writer, Offset65);
		ByteUtils.WriteUInt32(writer, Size65);
		ByteUtils.WriteUInt32(writer, Offset66);
		ByteUtils.WriteUInt32(writer, Size66);
		ByteUtils.WriteUInt32(writer, Offset67);
		ByteUtils.WriteUInt32(writer, Size67);
		ByteUtils.WriteUInt32(writer, Offset68);
		ByteUtils.WriteUInt32(writer, Size68);
		ByteUtils.WriteUInt32(writer, Offset69);
		ByteUtils.WriteUInt32(writer, Size69);
		ByteUtils.WriteUInt32(writer, Offset70);
		ByteUtils.WriteUInt32(writer, Size70);
		ByteUtils.WriteUInt32(writer, Offset71);
		ByteUtils.WriteUInt32(writer, Size71);
		ByteUtils.WriteUInt32(writer, Offset72);
		ByteUtils.WriteUInt32(writer, Size72);
		ByteUtils.WriteUInt32(writer, Offset73);
		ByteUtils.WriteUInt32(writer, Size73);
		ByteUtils.WriteUInt32(writer, Offset74);
		ByteUtils.WriteUInt32(writer, Size74);
		ByteUtils.WriteUInt32(writer, Offset75);
		ByteUtils.WriteUInt32(writer, Size75);
		ByteUtils.WriteUInt32(writer, Offset76);
		ByteUtils.WriteUInt32(writer, Size76);
		ByteUtils.WriteUInt32(writer, Offset77);
		ByteUtils.WriteUInt32(writer, Size77);
		ByteUtils.WriteUInt32(writer, Offset78);
		ByteUtils.WriteUInt32(writer, Size78);
		ByteUtils.WriteUInt32(writer, Offset79);
		ByteUtils.WriteUInt32(writer, Size79);
		ByteUtils.WriteUInt32(writer, Offset80);
		ByteUtils.WriteUInt32(writer, Size80);
		ByteUtils.WriteUInt32(writer, Offset81);
		ByteUtils.WriteUInt32(writer, Size81);
		ByteUtils.WriteUInt32(writer, Offset82);
		ByteUtils.WriteUInt32(writer, Size82);
		ByteUtils.WriteUInt32(writer, Offset83);
		ByteUtils.WriteUInt32(writer, Size83);
		ByteUtils.WriteUInt32(writer, Offset84);
		ByteUtils.WriteUInt32(writer, Size84);
		ByteUtils.WriteUInt32(writer, Offset85);
		ByteUtils.WriteUInt32(writer, Size85);
		ByteUtils.WriteUInt32(writer, Offset86);
		ByteUtils.WriteUInt32(writer, Size86);
		ByteUtils.WriteUInt32(writer, Offset87);
		ByteUtils.WriteUInt32(writer, Size87);
		ByteUtils.WriteUInt32(writer, Offset88);
		ByteUtils.WriteUInt32(writer, Size88);
		ByteUtils.WriteUInt32(writer, Offset89);
		ByteUtils.WriteUInt32(writer, Size89);
		ByteUtils.WriteUInt32(writer, Offset90);
		ByteUtils.WriteUInt32(writer, Size90);
		ByteUtils.WriteUInt32(writer, Offset91);
		ByteUtils.WriteUInt32(writer, Size91);
		ByteUtils.WriteUInt32(writer, Offset92);
		ByteUtils.WriteUInt32(writer, Size92);
	}

	/// <summary>
	/// Reads 15 more pairs, 93 through 107, and is called only when Version2 is at least 217.
	/// </summary>
	private void ReadOffsets217(BinaryReader reader)
	{
		Offset93 = ByteUtils.ReadUInt32(reader);
		Size93 = ByteUtils.ReadUInt32(reader);
		Offset94 = ByteUtils.ReadUInt32(reader);
		Size94 = ByteUtils.ReadUInt32(reader);
		Offset95 = ByteUtils.ReadUInt32(reader);
		Size95 = ByteUtils.ReadUInt32(reader);
		Offset96 = ByteUtils.ReadUInt32(reader);
		Size96 = ByteUtils.ReadUInt32(reader);
		Offset97 = ByteUtils.ReadUInt32(reader);
		Size97 = ByteUtils.ReadUInt32(reader);
		Offset98 = ByteUtils.ReadUInt32(reader);
		Size98 = ByteUtils.ReadUInt32(reader);
		Offset99 = ByteUtils.ReadUInt32(reader);
		Size99 = ByteUtils.ReadUInt32(reader);
		Offset100 = ByteUtils.ReadUInt32(reader);
		Size100 = ByteUtils.ReadUInt32(reader);
		Offset101 = ByteUtils.ReadUInt32(reader);
		Size101 = ByteUtils.ReadUInt32(reader);
		Offset102 = ByteUtils.ReadUInt32(reader);
		Size102 = ByteUtils.ReadUInt32(reader);
		Offset103 = ByteUtils.ReadUInt32(reader);
		Size103 = ByteUtils.ReadUInt32(reader);
		Offset104 = ByteUtils.ReadUInt32(reader);
		Size104 = ByteUtils.ReadUInt32(reader);
		Offset105 = ByteUtils.ReadUInt32(reader);
		Size105 = ByteUtils.ReadUInt32(reader);
		Offset106 = ByteUtils.ReadUInt32(reader);
		Size106 = ByteUtils.ReadUInt32(reader);
		Offset107 = ByteUtils.ReadUInt32(reader);
		Size107 = ByteUtils.ReadUInt32(reader);
	}

	/// <summary>
	/// Called under the same Version2 &gt;= 217 test as the reader; for lower versions these fields
	/// keep whatever they hold in memory but are never written.
	/// </summary>
	private void WriteOffsets217(BinaryWriter writer)
	{
		ByteUtils.WriteUInt32(writer, Offset93);
		ByteUtils.WriteUInt32(writer, Size93);
		ByteUtils.WriteUInt32(writer, Offset94);
		ByteUtils.WriteUInt32(writer, Size94);
		ByteUtils.WriteUInt32(writer, Offset95);
		ByteUtils.WriteUInt32(writer, Size95);
		ByteUtils.WriteUInt32(writer, Offset96);
		ByteUtils.WriteUInt32(writer, Size96);
		ByteUtils.WriteUInt32(writer, Offset97);
		ByteUtils.WriteUInt32(writer, Size97);
		ByteUtils.WriteUInt32(writer, Offset98);
		ByteUtils.WriteUInt32(writer, Size98);
		ByteUtils.WriteUInt32(writer, Offset99);
		ByteUtils.WriteUInt32(writer, Size99);
		ByteUtils.WriteUInt32(writer, Offset100);
		ByteUtils.WriteUInt32(writer, Size100);
		ByteUtils.WriteUInt32(writer, Offset101);
		ByteUtils.WriteUInt32(writer, Size101);
		ByteUtils.WriteUInt32(writer, Offset102);
		ByteUtils.WriteUInt32(writer, Size102);
		ByteUtils.WriteUInt32(writer, Offset103);
		ByteUtils.WriteUInt32(writer, Size103);
		ByteUtils.WriteUInt32(writer, Offset104);
		ByteUtils.WriteUInt32(writer, Size104);
		ByteUtils.WriteUInt32(writer, Offset105);
		ByteUtils.WriteUInt32(writer, Size105);
		ByteUtils.WriteUInt32(writer, Offset106);
		ByteUtils.WriteUInt32(writer, Size106);
		ByteUtils.WriteUInt32(writer, Offset107);
		ByteUtils.WriteUInt32(writer, Size107);
	}

	/// <summary>
	/// Reads 28 pairs, 108 through 135, and is called only when Version2 is at least 257, after the
	/// 217 table.
	/// </summary>
	private void ReadOffsets257(BinaryReader reader)
	{
		Offset108 = ByteUtils.ReadUInt32(reader);
		Size108 = ByteUtils.ReadUInt32(reader);
		Offset109 = ByteUtils.ReadUInt32(reader);
		Size109 = ByteUtils.ReadUInt32(reader);
		Offset110 = ByteUtils.ReadUInt32(reader);
		Size110 = ByteUtils.ReadUInt32(reader);
		Offset111 = ByteUtils.ReadUInt32(reader);
		Size111 = ByteUtils.ReadUInt32(reader);
		Offset112 = ByteUtils.ReadUInt32(reader);
		Size112 = ByteUtils.ReadUInt32(reader);
		Offset113 = ByteUtils.ReadUInt32(reader);
		Size113 = ByteUtils.ReadUInt32(reader);
		Offset114 = ByteUtils.ReadUInt32(reader);
		Size114 = ByteUtils.ReadUInt32(reader);
		Offset115 = ByteUtils.ReadUInt32(reader);
		Size115 = ByteUtils.ReadUInt32(reader);
		Offset116 = ByteUtils.ReadUInt32(reader);
		Size116 = ByteUtils.ReadUInt32(reader);
		Offset117 = ByteUtils.ReadUInt32(reader);
		Size117 = ByteUtils.ReadUInt32(reader);
		Offset118 = ByteUtils.ReadUInt32(reader);
		Size118 = ByteUtils.ReadUInt32(reader);
		Offset119 = ByteUtils.ReadUInt32(reader);
		Size119 = ByteUtils.ReadUInt32(reader);
		Offset120 = ByteUtils.ReadUInt32(reader);
		Size120 = ByteUtils.ReadUInt32(reader);
		Offset121 = ByteUtils.ReadUInt32(reader);
		Size121 = ByteUtils.ReadUInt32(reader);
		Offset122 = ByteUtils.ReadUInt32(reader);
		Size122 = ByteUtils.ReadUInt32(reader);
		Offset123 = ByteUtils.ReadUInt32(reader);
		Size123 = ByteUtils.ReadUInt32(reader);
		Offset124 = ByteUtils.ReadUInt32(reader);
		Size124 = ByteUtils.ReadUInt32(reader);
		Offset125 = ByteUtils.ReadUInt32(reader);
		Size125 = ByteUtils.ReadUInt32(reader);
		Offset126 = ByteUtils.ReadUInt32(reader);
		Size126 = ByteUtils.ReadUInt32(reader);
		Offset127 = ByteUtils.ReadUInt32(reader);
		Size127 = ByteUtils.ReadUInt32(reader);
		Offset128 = ByteUtils.ReadUInt32(reader);
		Size128 = ByteUtils.ReadUInt32(reader);
		Offset129 = ByteUtils.ReadUInt32(reader);
		Size129 = ByteUtils.ReadUInt32(reader);
		Offset130 = ByteUtils.ReadUInt32(reader);
		Size130 = ByteUtils.ReadUInt32(reader);
		Offset131 = ByteUtils.ReadUInt32(reader);
		Size131 = ByteUtils.ReadUInt32(reader);
		Offset132 = ByteUtils.ReadUInt32(reader);
		Size132 = ByteUtils.ReadUInt32(reader);
		Offset133 = ByteUtils.ReadUInt32(reader);
		Size133 = ByteUtils.ReadUInt32(reader);
		Offset134 = ByteUtils.ReadUInt32(reader);
		Size134 = ByteUtils.ReadUInt32(reader);
		Offset135 = ByteUtils.ReadUInt32(reader);
		Size135 = ByteUtils.ReadUInt32(reader);
	}

	/// <summary>
	/// Writes pairs 108 through 135 in the order ReadOffsets257 expects, only when Version2 is at
	/// least 257.
	/// </summary>
	private void WriteOffsets257(BinaryWriter writer)
	{
		ByteUtils.WriteUInt32(writer, Offset108);
		ByteUtils.WriteUInt32(writer, Size108);
		ByteUtils.WriteUInt32(writer, Offset109);
		ByteUtils.WriteUInt32(writer, Size109);
		ByteUtils.WriteUInt32(writer, Offset110);
		ByteUtils.WriteUInt32(writer, Size110);
		ByteUtils.WriteUInt32(writer, Offset111);
		ByteUtils.WriteUInt32(writer, Size111);
		ByteUtils.WriteUInt32(writer, Offset112);
		ByteUtils.WriteUInt32(writer, Size112);
		ByteUtils.WriteUInt32(writer, Offset113);
		ByteUtils.WriteUInt32(writer, Size113);
		ByteUtils.WriteUInt32(writer, Offset114);
		ByteUtils.WriteUInt32(writer, Size114);
		ByteUtils.WriteUInt32(writer, Offset115);
		ByteUtils.WriteUInt32(writer, Size115);
		ByteUtils.WriteUInt32(writer, Offset116);
		ByteUtils.WriteUInt32(writer, Size116);
		ByteUtils.WriteUInt32(writer, Offset117);
		ByteUtils.WriteUInt32(writer, Size117);
		ByteUtils.WriteUInt32(writer, Offset118);
		ByteUtils.WriteUInt32(writer, Size118);
		ByteUtils.WriteUInt32(writer, Offset119);
		ByteUtils.WriteUInt32(writer, Size119);
		ByteUtils.WriteUInt32(writer, Offset120);
		ByteUtils.WriteUInt32(writer, Size120);
		ByteUtils.WriteUInt32(writer, Offset121);
		ByteUtils.WriteUInt32(writer, Size121);
		ByteUtils.WriteUInt32(writer, Offset122);
		ByteUtils.WriteUInt32(writer, Size122);
		ByteUtils.WriteUInt32(writer, Offset123);
		ByteUtils.WriteUInt32(writer, Size123);
		ByteUtils.WriteUInt32(writer, Offset124);
		ByteUtils.WriteUInt32(writer, Size124);
		ByteUtils.WriteUInt32(writer, Offset125);
		ByteUtils.WriteUInt32(writer, Size125);
		ByteUtils.WriteUInt32(writer, Offset126);
		ByteUtils.WriteUInt32(writer, Size126);
		ByteUtils.WriteUInt32(writer, Offset127);
		ByteUtils.WriteUInt32(writer, Size127);
		ByteUtils.WriteUInt32(writer, Offset128);
		ByteUtils.WriteUInt32(writer, Size128);
		ByteUtils.WriteUInt32(writer, Offset129);
		ByteUtils.WriteUInt32(writer, Size129);
		ByteUtils.WriteUInt32(writer, Offset130);
		ByteUtils.WriteUInt32(writer, Size130);
		ByteUtils.WriteUInt32(writer, Offset131);
		ByteUtils.WriteUInt32(writer, Size131);
		ByteUtils.WriteUInt32(writer, Offset132);
		ByteUtils.WriteUInt32(writer, Size132);
		ByteUtils.WriteUInt32(writer, Offset133);
		ByteUtils.WriteUInt32(writer, Size133);
		ByteUtils.WriteUInt32(writer, Offset134);
		ByteUtils.WriteUInt32(writer, Size134);
		ByteUtils.WriteUInt32(writer, Offset135);
		ByteUtils.WriteUInt32(writer, Size135);
	}

	/// <summary>
	/// Reads 28 pairs, 136 through 163, and is called only when Version2 is at least 268, after the
	/// 217 and 257 tables.
	/// </summary>
	private void ReadOffsets268(BinaryReader reader)
	{
		Offset136 = ByteUtils.ReadUInt32(reader);
		Size136 = ByteUtils.ReadUInt32(reader);
		Offset137 = ByteUtils.ReadUInt32(reader);
		Size137 = ByteUtils.ReadUInt32(reader);
		Offset138 = ByteUtils.ReadUInt32(reader);
		Size138 = ByteUtils.ReadUInt32(reader);
		Offset139 = ByteUtils.ReadUInt32(reader);
		Size139 = ByteUtils.ReadUInt32(reader);
		Offset140 = ByteUtils.ReadUInt32(reader);
		Size140 = ByteUtils.ReadUInt32(reader);
		Offset141 = ByteUtils.ReadUInt32(reader);
		Size141 = ByteUtils.ReadUInt32(reader);
		Offset142 = ByteUtils.ReadUInt32(reader);
		Size142 = ByteUtils.ReadUInt32(reader);
		Offset143 = ByteUtils.ReadUInt32(reader);
		Size143 = ByteUtils.ReadUInt32(reader);
		Offset144 = ByteUtils.ReadUInt32(reader);
		Size144 = ByteUtils.ReadUInt32(reader);
		Offset145 = ByteUtils.ReadUInt32(reader);
		Size145 = ByteUtils.ReadUInt32(reader);
		Offset146 = ByteUtils.ReadUInt32(reader);
		Size146 = ByteUtils.ReadUInt32(reader);
		Offset147 = ByteUtils.ReadUInt32(reader);
		Size147 = ByteUtils.ReadUInt32(reader);
		Offset148 = ByteUtils.ReadUInt32(reader);
		Size148 = ByteUtils.ReadUInt32(reader);
		Offset149 = ByteUtils.ReadUInt32(reader);
		Size149 = ByteUtils.ReadUInt32(reader);
		Offset150 = ByteUtils.ReadUInt32(reader);
		Size150 = ByteUtils.ReadUInt32(reader);
		Offset151 = ByteUtils.ReadUInt32(reader);
		Size151 = ByteUtils.ReadUInt32(reader);
		Offset152 = ByteUtils.ReadUInt32(reader);
		Size152 = ByteUtils.ReadUInt32(reader);
		Offset153 = ByteUtils.ReadUInt32(reader);
		Size153 = ByteUtils.ReadUInt32(reader);
		Offset154 = ByteUtils.ReadUInt32(reader);
		Size154 = ByteUtils.ReadUInt32(reader);
		Offset155 = ByteUtils.ReadUInt32(reader);
		Size155 = ByteUtils.ReadUInt32(reader);
		Offset156 = ByteUtils.ReadUInt32(reader);
		Size156 = ByteUtils.ReadUInt32(reader);
		Offset157 = ByteUtils.ReadUInt32(reader);
		Size157 = ByteUtils.ReadUInt32(reader);
		Offset158 = ByteUtils.ReadUInt32(reader);
		Size158 = ByteUtils.ReadUInt32(reader);
		Offset159 = ByteUtils.ReadUInt32(reader);
		Size159 = ByteUtils.ReadUInt32(reader);
		Offset160 = ByteUtils.ReadUInt32(reader);
		Size160 = ByteUtils.ReadUInt32(reader);
		Offset161 = ByteUtils.ReadUInt32(reader);
		Size161 = ByteUtils.ReadUInt32(reader);
		Offset162 = ByteUtils.ReadUInt32(reader);
		Size162 = ByteUtils.ReadUInt32(reader);
		Offset163 = ByteUtils.ReadUInt32(reader);
		Size163 = ByteUtils.ReadUInt32(reader);
	}

	/// <summary>
	/// Writes pairs 136 through 163 in the order ReadOffsets268 expects, only when Version2 is at
	/// least 268.
	/// </summary>
	private void WriteOffsets268(BinaryWriter writer)
	{
		ByteUtils.WriteUInt32(writer, Offset136);
		ByteUtils.WriteUInt32(writer, Size136);
		ByteUtils.WriteUInt32(writer, Offset137);
		ByteUtils.WriteUInt32(writer, Size137);
		ByteUtils.WriteUInt32(writer, Offset138);
		ByteUtils.WriteUInt32(writer, Size138);
		ByteUtils.WriteUInt32(writer, Offset139);
		ByteUtils.WriteUInt32(writer, Size139);
		ByteUtils.WriteUInt32(writer, Offset140);
		ByteUtils.WriteUInt32(writer, Size140);
		ByteUtils.WriteUInt32(writer, Offset141);
		ByteUtils.WriteUInt32(writer, Size141);
		ByteUtils.WriteUInt32(writer, Offset142);
		ByteUtils.WriteUInt32(writer, Size142);
		ByteUtils.WriteUInt32(writer, Offset143);
		ByteUtils.WriteUInt32(writer, Size143);
		ByteUtils.WriteUInt32(writer, Offset144);
		ByteUtils.WriteUInt32(writer, Size144);
		ByteUtils.WriteUInt32(writer, Offset145);
		ByteUtils.WriteUInt32(writer, Size145);
		ByteUtils.WriteUInt32(writer, Offset146);
		ByteUtils.WriteUInt32(writer, Size146);
		ByteUtils.WriteUInt32(writer, Offset147);
		ByteUtils.WriteUInt32(writer, Size147);
		ByteUtils.WriteUInt32(writer, Offset148);
		ByteUtils.WriteUInt32(writer, Size148);
		ByteUtils.WriteUInt32(writer, Offset149);
		ByteUtils.WriteUInt32(writer, Size149);
		ByteUtils.WriteUInt32(writer, Offset150);
		ByteUtils.WriteUInt32(writer, Size150);
		ByteUtils.WriteUInt32(writer, Offset151);
		ByteUtils.WriteUInt32(writer, Size151);
		ByteUtils.WriteUInt32(writer, Offset152);
		ByteUtils.WriteUInt32(writer, Size152);
		ByteUtils.WriteUInt32(writer, Offset153);
		ByteUtils.WriteUInt32(writer, Size153);
		ByteUtils.WriteUInt32(writer, Offset154);
		ByteUtils.WriteUInt32(writer, Size154);
		ByteUtils.WriteUInt32(writer, Offset155);
		ByteUtils.WriteUInt32(writer, Size155);
		ByteUtils.WriteUInt32(writer, Offset156);
		ByteUtils.WriteUInt32(writer, Size156);
		ByteUtils.WriteUInt32(writer, Offset157);
		ByteUtils.WriteUInt32(writer, Size157);
		ByteUtils.WriteUInt32(writer, Offset158);
		ByteUtils.WriteUInt32(writer, Size158);
		ByteUtils.WriteUInt32(writer, Offset159);
		ByteUtils.WriteUInt32(writer, Size159);
		ByteUtils.WriteUInt32(writer, Offset160);
		ByteUtils.WriteUInt32(writer, Size160);
		ByteUtils.WriteUInt32(writer, Offset161);
		ByteUtils.WriteUInt32(writer, Size161);
		ByteUtils.WriteUInt32(writer, Offset162);
		ByteUtils.WriteUInt32(writer, Size162);
		ByteUtils.WriteUInt32(writer, Offset163);
		ByteUtils.WriteUInt32(writer, Size163);
	}

	/// <summary>
	/// Reads a final 152-byte raw block, present only when Version2 is at least 274.
	/// </summary>
	private void ReadTrailingBlock(BinaryReader reader)
	{
		TrailingBlock = reader.ReadBytes(152);
	}

	/// <summary>
	/// TrailingBlock must hold exactly 152 bytes when Version2 is at least 274; if it is null,
	/// BinaryWriter.Write throws ArgumentNullException.
	/// </summary>
	private void WriteTrailingBlock(BinaryWriter writer)
	{
		writer.Write(TrailingBlock);
	}

	/// <summary>
	/// Reads the whole record in stream order. Each 16-bit count comes directly before the block it
	/// precedes, and the optional sections follow the base table in ascending version order.
	/// </summary>
	protected override void ReadCore(BinaryReader reader)
	{
		ReadHeader(reader);
		// ShortCount is stored as a plain value; the short block that follows always reads 26
		// bytes plus the checksum, whatever the count holds.
		ShortCount = ByteUtils.ReadUInt16(reader);
		ReadShortBlock(reader);
		// LongCount is likewise kept only as a value; ReadLongBlock reads the same fixed layout
		// for any count.
		LongCount = ByteUtils.ReadUInt16(reader);
		ReadLongBlock(reader);
		// PairCount is read before the table but does not decide how many pairs are read; that
		// comes from Version2 alone.
		PairCount = ByteUtils.ReadUInt16(reader);
		ReadOffsets(reader);
		// The tests are separate ifs in ascending order, so sections build up: 216 reads 93 pairs,
		// 217 reads 108, 260 reads 136, 270 reads 164 with no trailing block, and 274 or above
		// reads 164 pairs plus the 152-byte block.
		if (Version2 >= 217)
		{
			ReadOffsets217(reader);
		}
		if (Version2 >= 257)
		{
			ReadOffsets257(reader);
		}
		if (Version2 >= 268)
		{
			ReadOffsets268(reader);
		}
		// The trailing block is the last section and needs the highest threshold, so it is read
		// only after all three extra offset tables.
		if (Version2 >= 274)
		{
			ReadTrailingBlock(reader);
		}
	}

	/// <summary>
	/// Writes the record in the same order as ReadCore. The current Version2 decides which optional
	/// sections are emitted, so changing Version2 before writing adds or drops those sections, and
	/// a record saved that way reads back with the new layout.
	/// </summary>
	protected override void WriteCore(BinaryWriter writer)
	{
		WriteHeader(writer);
		// Counts are written back as held, each immediately before its block, matching where
		// ReadCore expects them.
		ByteUtils.WriteUInt16(writer, ShortCount);
		WriteShortBlock(writer);
		ByteUtils.WriteUInt16(writer, LongCount);
		WriteLongBlock(writer);
		ByteUtils.WriteUInt16(writer, PairCount);
		WriteOffsets(writer);
		// These thresholds must match ReadCore exactly; if one side used a different value, a
		// record written here would be read back with sections missing or misplaced.
		if (Version2 >= 217)
		{
			WriteOffsets217(writer);
		}
		if (Version2 >= 257)
		{
			WriteOffsets257(writer);
		}
		if (Version2 >= 268)
		{
			WriteOffsets268(writer);
		}
		if (Version2 >= 274)
		{
			WriteTrailingBlock(writer);
		}
	}

	/// <summary>
	/// Adds delta to 44 selected offset fields whose value is strictly greater than position, as
	/// when bytes are inserted (positive delta) or removed (negative delta) at that point. Size
	/// fields are never changed, and neither are Offset, Offset1 to Offset12 or any offset in the
	/// version-gated tables from 93 upward.
	/// </summary>
	public void ShiftOffsets(long position, long delta)
	{
		// The test is strict: with position 1000 and delta 16, an offset of 1200 becomes 1216
		// while one of exactly 1000 stays at 1000.
		if (Offset13 > position)
		{
			Offset13 += delta;
		}
		if (Offset15 > position)
		{
			Offset15 += delta;
		}
		if (Offset16 > position)
		{
			Offset16 += delta;
		}
		if (Offset17 > position)
		{
			Offset17 += delta;
		}
		if (Offset18 > position)
		{
			Offset18 += delta;
		}
		if (Offset19 > position)
		{
			Offset19 += delta;
		}
		if (Offset20 > position)
		{
			Offset20 += delta;
		}
		if (Offset21 > position)
		{
			Offset21 += delta;
		}
		if (Offset22 > position)
		{
			Offset22 += delta;
		}
		if (Offset23 > position)
		{
			Offset23 += delta;
		}
		if (Offset24 > position)
		{
			Offset24 += delta;
		}
		if (Offset25 > position)
		{
			Offset25 += delta;
		}
		if (Offset26 > position)
		{
			Offset26 += delta;
		}
		if (Offset27 > position)
		{
			Offset27 += delta;
		}
		if (Offset28 > position)
		{
			Offset28 += delta;
		}
		if (Offset29 > position)
		{
			Offset29 += delta;
		}
		if (Offset30 > position)
		{
			Offset30 += delta;
		}
		if (Offset31 > position)
		{
			Offset31 += delta;
		}
		if (Offset32 > position)
		{
			Offset32 += delta;
		}
		if (Offset33 > position)
		{
			Offset33 += delta;
		}
		// Offset34 to Offset36, Offset38 and Offset39 are skipped; only the offsets named in this
		// method move.
		if (Offset37 > position)
		{
			Offset37 += delta;
		}
		if (Offset40 > position)
		{
			Offset40 += delta;
		}
		if (Offset41 > position)
		{
			Offset41 += delta;
		}
		if (Offset42 > position)
		{
			Offset42 += delta;
		}
		if (Offset43 > position)
		{
			Offset43 += delta;
		}
		if (Offset44 > position)
		{
			Offset44 += delta;
		}
		// Offset45 to Offset47 and Offset49 are not shifted.
		if (Offset48 > position)
		{
			Offset48 += delta;
		}
		if (Offset50 > position)
		{
			Offset50 += delta;
		}
		if (Offset51 > position)
		{
			Offset51 += delta;
		}
		if (Offset52 > position)
		{
			Offset52 += delta;
		}
		if (Offset53 > position)
		{
			Offset53 += delta;
		}
		if (Offset54 > position)
		{
			Offset54 += delta;
		}
		if (Offset55 > position)
		{
			Offset55 += delta;
		}
		if (Offset57 > position)
		{
			Offset57 += delta;
		}
		if (Offset59 > position)
		{
			Offset59 += delta;
		}
		if (Offset60 > position)
		{
			Offset60 += delta;
		}
		if (Offset62 > position)
		{
			Offset62 += delta;
		}
		if (Offset69 > position)
		{
			Offset69 += delta;
		}
		if (Offset70 > position)
		{
			Offset70 += delta;
		}
		if (Offset72 > position)
		{
			Offset72 += delta;
		}
		if (Offset74 > position)
		{
			Offset74 += delta;
		}
		// Offset75 to Offset83 are not shifted.
		if (Offset84 > position)
		{
			Offset84 += delta;
		}
		if (Offset85 > position)
		{
			Offset85 += delta;
		}
		// Offset91 is the last one adjusted; Offset92 and every offset read by the version-gated
		// methods keep their values.
		if (Offset91 > position)
		{
			Offset91 += delta;
		}
	}
}
