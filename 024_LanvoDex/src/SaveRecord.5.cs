/*
 * Reads and writes one record as a fixed sequence of binary sections. The sections are a header, a
 * tag block, a slot block and a 186-value payload, with single values read through BinaryHelper
 * between them, followed by up to four more sections whose presence depends on the Version2 value
 * taken from the header. The read override fills the fields in stream order through paired private
 * Read and Write helpers, and the write override emits them in the same order, so a record read
 * and then written unchanged keeps the same layout. Version2 is the shared state that decides how
 * much is read and how much is written. AdjustOffsets shifts a fixed subset of payload values
 * lying past a given position, and UseTable1Stream exposes one bit of Flags.
 */
using System.IO;

/// <summary>
/// Every Read helper has a Write twin that handles the same fields in the same order and at the
/// same widths. A field added to one side must be added to the other at the same place, or every
/// later field shifts for the other side.
/// </summary>
class SaveRecord : RecordBase
{
	/// <summary>
	/// Maps to bit 9 (value 512, hex 0x200) of Flags, which ReadHeader loads and WriteHeader
	/// stores.
	/// </summary>
	public bool UseTable1Stream
	{
		get
		{
			// Masking and then comparing with 512 is true only when that one bit is set, whatever
			// the other bits hold; for example Flags 0x0201 gives true and 0x01FF gives false.
			return (Flags & 512) == 512;
		}
		set
		{
			if (value)
			{
				// OR-ing sets the bit and leaves the others as they are, so setting true again
				// changes nothing.
				Flags |= 512;
				// Returning here keeps the clearing step below from undoing the bit just set.
				return;
			}
			// 65023 is 0xFDFF, which has every bit of the low 16 set except 512, so AND-ing clears
			// only that bit there; for example 0x0203 becomes 0x0003. If Flags is wider than 16
			// bits, bits above the low 16 are cleared as well.
			Flags &= 65023;
		}
	}

	/// <summary>
	/// Must run first in the read path, because the Version2 it loads is what the read override
	/// later tests to pick the optional sections.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		// The seven header values go through BinaryHelper.hth, so their width and byte order are
		// whatever that helper reads and must match BinaryHelper.htf on the write side.
		HeaderSignature = BinaryHelper.hth(reader);
		// Version2 drives the gates at the end of both overrides; everything read after the
		// payload depends on this one value.
		Version2 = BinaryHelper.hth(reader);
		HeaderWidth = BinaryHelper.hth(reader);
		HeaderHeight = BinaryHelper.hth(reader);
		HeaderDepth = BinaryHelper.hth(reader);
		// Flags read here is the value that UseTable1Stream tests and changes.
		Flags = BinaryHelper.hth(reader);
		HeaderChecksum = BinaryHelper.hth(reader);
		// DataSize is read directly by BinaryReader as a 4-byte little-endian Int32, not through
		// the helper like its neighbours.
		DataSize = reader.ReadInt32();
		// KindCode and SubKind take exactly one byte each.
		KindCode = reader.ReadByte();
		SubKind = reader.ReadByte();
		// Always asks for 12 bytes (0xc). At end of stream ReadBytes returns a shorter array
		// instead of throwing, and WriteHeader later writes that shorter array back.
		HeaderPadding = reader.ReadBytes(0xc);
	}

	/// <summary>
	/// Mirrors ReadHeader field for field; moving any line here without the same change in
	/// ReadHeader shifts every later field in the output.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.htf(writer, HeaderSignature);
		BinaryHelper.htf(writer, Version2);
		BinaryHelper.htf(writer, HeaderWidth);
		BinaryHelper.htf(writer, HeaderHeight);
		BinaryHelper.htf(writer, HeaderDepth);
		BinaryHelper.htf(writer, Flags);
		BinaryHelper.htf(writer, HeaderChecksum);
		// BinaryWriter picks its Write overload from the declared type of each field. These three
		// writes match the 4, 1 and 1 bytes ReadHeader consumed only while DataSize, KindCode and
		// SubKind are declared int, byte and byte.
		writer.Write(DataSize);
		writer.Write(KindCode);
		writer.Write(SubKind);
		// Write with a byte array writes the whole array at its current length and throws
		// ArgumentNullException if HeaderPadding is null.
		writer.Write(HeaderPadding);
	}

	/// <summary>
	/// Reads a raw 26-byte block (0x1a) and then one helper value; the read override calls it right
	/// after Offset.
	/// </summary>
	private void ReadTagBlock(BinaryReader reader)
	{
		Tag = reader.ReadBytes(0x1a);
		Sequence = BinaryHelper.hth(reader);
	}

	/// <summary>
	/// Tag is written at its current length, while ReadTagBlock always takes 26 bytes. An array of
	/// any other length therefore moves every later field when the output is read back.
	/// </summary>
	private void WriteTagBlock(BinaryWriter writer)
	{
		writer.Write(Tag);
		// Sequence goes through htf, the write twin of the hth call in ReadTagBlock.
		BinaryHelper.htf(writer, Sequence);
	}

	/// <summary>
	/// Reads one htg value, an 8-byte raw block, eight little-endian Int32 values and a 44-byte
	/// reserve (0x2c), in that order.
	/// </summary>
	private void ReadSlots(BinaryReader reader)
	{
		// Anchor uses htg, the same helper as the payload values, not the hth helper used for the
		// header.
		Anchor = BinaryHelper.htg(reader);
		// Guid holds just the 8 raw bytes read here, as a byte array.
		Guid = reader.ReadBytes(8);
		// Slot1 to Slot8 are read and written in numeric order; nothing in this class interprets
		// them.
		Slot1 = reader.ReadInt32();
		Slot2 = reader.ReadInt32();
		Slot3 = reader.ReadInt32();
		Slot4 = reader.ReadInt32();
		Slot5 = reader.ReadInt32();
		Slot6 = reader.ReadInt32();
		Slot7 = reader.ReadInt32();
		Slot8 = reader.ReadInt32();
		// Like the other ReadBytes calls, this yields fewer than 44 bytes if the stream ends
		// early.
		Reserve = reader.ReadBytes(0x2c);
	}

	/// <summary>
	/// Mirrors ReadSlots. Guid and Reserve are written at their current lengths, and the Slot
	/// writes take 4 bytes each only while those fields are declared int.
	/// </summary>
	private void WriteSlots(BinaryWriter writer)
	{
		BinaryHelper.htf(writer, Anchor);
		writer.Write(Guid);
		writer.Write(Slot1);
		writer.Write(Slot2);
		writer.Write(Slot3);
		writer.Write(Slot4);
		writer.Write(Slot5);
		writer.Write(Slot6);
		writer.Write(Slot7);
		writer.Write(Slot8);
		writer.Write(Reserve);
	}

	/// <summary>
	/// Reads 186 consecutive htg values into Payload01 to Payload186 in numeric order. No count or
	/// separator is read, so the stream position of each value depends only on its index.
	/// </summary>
	private void ReadPayload(BinaryReader reader)
	{
		// Payload values whose numbers appear in AdjustOffsets can later be shifted after this
		// read, so their in-memory values may differ from the stream.
		Payload01 = BinaryHelper.htg(reader);
		Payload02 = BinaryHelper.htg(reader);
		Payload03 = BinaryHelper.htg(reader);
		Payload04 = BinaryHelper.htg(reader);
		Payload05 = BinaryHelper.htg(reader);
		Payload06 = BinaryHelper.htg(reader);
		Payload07 = BinaryHelper.htg(reader);
		Payload08 = BinaryHelper.htg(reader);
		Payload09 = BinaryHelper.htg(reader);
		Payload10 = BinaryHelper.htg(reader);
		Payload11 = BinaryHelper.htg(reader);
		Payload12 = BinaryHelper.htg(reader);
		Payload13 = BinaryHelper.htg(reader);
		Payload14 = BinaryHelper.htg(reader);
		Payload15 = BinaryHelper.htg(reader);
		Payload16 = BinaryHelper.htg(reader);
		Payload17 = BinaryHelper.htg(reader);
		Payload18 = BinaryHelper.htg(reader);
		Payload19 = BinaryHelper.htg(reader);
		Payload20 = BinaryHelper.htg(reader);
		Payload21 = BinaryHelper.htg(reader);
		Payload22 = BinaryHelper.htg(reader);
		Payload23 = BinaryHelper.htg(reader);
		Payload24 = BinaryHelper.htg(reader);
		Payload25 = BinaryHelper.htg(reader);
		Payload26 = BinaryHelper.htg(reader);
		Payload27 = BinaryHelper.htg(reader);
		Payload28 = BinaryHelper.htg(reader);
		Payload29 = BinaryHelper.htg(reader);
		Payload30 = BinaryHelper.htg(reader);
		Payload31 = BinaryHelper.htg(reader);
		Payload32 = BinaryHelper.htg(reader);
		Payload33 = BinaryHelper.htg(reader);
		Payload34 = BinaryHelper.htg(reader);
		Payload35 = BinaryHelper.htg(reader);
		Payload36 = BinaryHelper.htg(reader);
		Payload37 = BinaryHelper.htg(reader);
		Payload38 = BinaryHelper.htg(reader);
		Payload39 = BinaryHelper.htg(reader);
		Payload40 = BinaryHelper.htg(reader);
		Payload41 = BinaryHelper.htg(reader);
		Payload42 = BinaryHelper.htg(reader);
		Payload43 = BinaryHelper.htg(reader);
		Payload44 = BinaryHelper.htg(reader);
		Payload45 = BinaryHelper.htg(reader);
		Payload46 = BinaryHelper.htg(reader);
		Payload47 = BinaryHelper.htg(reader);
		Payload48 = BinaryHelper.htg(reader);
		Payload49 = BinaryHelper.htg(reader);
		Payload50 = BinaryHelper.htg(reader);
		Payload51 = BinaryHelper.htg(reader);
		Payload52 = BinaryHelper.htg(reader);
		Payload53 = BinaryHelper.htg(reader);
		Payload54 = BinaryHelper.htg(reader);
		Payload55 = BinaryHelper.htg(reader);
		Payload56 = BinaryHelper.htg(reader);
		Payload57 = BinaryHelper.htg(reader);
		Payload58 = BinaryHelper.htg(reader);
		Payload59 = BinaryHelper.htg(reader);
		Payload60 = BinaryHelper.htg(reader);
		Payload61 = BinaryHelper.htg(reader);
		Payload62 = BinaryHelper.htg(reader);
		Payload63 = BinaryHelper.htg(reader);
		Payload64 = BinaryHelper.htg(reader);
		Payload65 = BinaryHelper.htg(reader);
		Payload66 = BinaryHelper.htg(reader);
		Payload67 = BinaryHelper.htg(reader);
		Payload68 = BinaryHelper.htg(reader);
		Payload69 = BinaryHelper.htg(reader);
		Payload70 = BinaryHelper.htg(reader);
		Payload71 = BinaryHelper.htg(reader);
		Payload72 = BinaryHelper.htg(reader);
		Payload73 = BinaryHelper.htg(reader);
		Payload74 = BinaryHelper.htg(reader);
		Payload75 = BinaryHelper.htg(reader);
		Payload76 = BinaryHelper.htg(reader);
		Payload77 = BinaryHelper.htg(reader);
		Payload78 = BinaryHelper.htg(reader);
		Payload79 = BinaryHelper.htg(reader);
		Payload80 = BinaryHelper.htg(reader);
		Payload81 = BinaryHelper.htg(reader);
		Payload82 = BinaryHelper.htg(reader);
		Payload83 = BinaryHelper.htg(reader);
		Payload84 = BinaryHelper.htg(reader);
		Payload85 = BinaryHelper.htg(reader);
		Payload86 = BinaryHelper.htg(reader);
		Payload87 = BinaryHelper.htg(reader);
		Payload88 = BinaryHelper.htg(reader);
		Payload89 = BinaryHelper.htg(reader);
		Payload90 = BinaryHelper.htg(reader);
		Payload91 = BinaryHelper.htg(reader);
		Payload92 = BinaryHelper.htg(reader);
		Payload93 = BinaryHelper.htg(reader);
		Payload94 = BinaryHelper.htg(reader);
		Payload95 = BinaryHelper.htg(reader);
		Payload96 = BinaryHelper.htg(reader);
		Payload97 = BinaryHelper.htg(reader);
		Payload98 = BinaryHelper.htg(reader);
		Payload99 = BinaryHelper.htg(reader);
		Payload100 = BinaryHelper.htg(reader);
		Payload101 = BinaryHelper.htg(reader);
		Payload102 = BinaryHelper.htg(reader);
		Payload103 = BinaryHelper.htg(reader);
		Payload104 = BinaryHelper.htg(reader);
		Payload105 = BinaryHelper.htg(reader);
		Payload106 = BinaryHelper.htg(reader);
		Payload107 = BinaryHelper.htg(reader);
		Payload108 = BinaryHelper.htg(reader);
		Payload109 = BinaryHelper.htg(reader);
		Payload110 = BinaryHelper.htg(reader);
		Payload111 = BinaryHelper.htg(reader);
		Payload112 = BinaryHelper.htg(reader);
		Payload113 = BinaryHelper.htg(reader);
		Payload114 = BinaryHelper.htg(reader);
		Payload115 = BinaryHelper.htg(reader);
		Payload116 = BinaryHelper.htg(reader);
		Payload117 = BinaryHelper.htg(reader);
		Payload118 = BinaryHelper.htg(reader);
		Payload119 = BinaryHelper.htg(reader);
		Payload120 = BinaryHelper.htg(reader);
		Payload121 = BinaryHelper.htg(reader);
		Payload122 = BinaryHelper.htg(reader);
		Payload123 = BinaryHelper.htg(reader);
		Payload124 = BinaryHelper.htg(reader);
		Payload125 = BinaryHelper.htg(reader);
		Payload126 = BinaryHelper.htg(reader);
		Payload127 = BinaryHelper.htg(reader);
		Payload128 = BinaryHelper.htg(reader);
		Payload129 = BinaryHelper.htg(reader);
		Payload130 = BinaryHelper.htg(reader);
		Payload131 = BinaryHelper.htg(reader);
		Payload132 = BinaryHelper.htg(reader);
		Payload133 = BinaryHelper.htg(reader);
		Payload134 = BinaryHelper.htg(reader);
		Payload135 = BinaryHelper.htg(reader);
		Payload136 = BinaryHelper.htg(reader);
		Payload137 = BinaryHelper.htg(reader);
		Payload138 = BinaryHelper.htg(reader);
		Payload139 = BinaryHelper.htg(reader);
		Payload140 = BinaryHelper.htg(reader);
		Payload141 = BinaryHelper.htg(reader);
		Payload142 = BinaryHelper.htg(reader);
		Payload143 = BinaryHelper.htg(reader);
		Payload144 = BinaryHelper.htg(reader);
		Payload145 = BinaryHelper.htg(reader);
		Payload146 = BinaryHelper.htg(reader);
		Payload147 = BinaryHelper.htg(reader);
		Payload148 = BinaryHelper.htg(reader);
		Payload149 = BinaryHelper.htg(reader);
		Payload150 = BinaryHelper.htg(reader);
		Payload151 = BinaryHelper.htg(reader);
		Payload152 = BinaryHelper.htg(reader);
		Payload153 = BinaryHelper.htg(reader);
		Payload154 = BinaryHelper.htg(reader);
		Payload155 = BinaryHelper.htg(reader);
		Payload156 = BinaryHelper.htg(reader);
		Payload157 = BinaryHelper.htg(reader);
		Payload158 = BinaryHelper.htg(reader);
		Payload159 = BinaryHelper.htg(reader);
		Payload160 = BinaryHelper.htg(reader);
		Payload161 = BinaryHelper.htg(reader);
		Payload162 = BinaryHelper.htg(reader);
		Payload163 = BinaryHelper.htg(reader);
		Payload164 = BinaryHelper.htg(reader);
		Payload165 = BinaryHelper.htg(reader);
		Payload166 = BinaryHelper.htg(reader);
		Payload167 = BinaryHelper.htg(reader);
		Payload168 = BinaryHelper.htg(reader);
		Payload169 = BinaryHelper.htg(reader);
		Payload170 = BinaryHelper.htg(reader);
		Payload171 = BinaryHelper.htg(reader);
		Payload172 = BinaryHelper.htg(reader);
		Payload173 = BinaryHelper.htg(reader);
		Payload174 = BinaryHelper.htg(reader);
		Payload175 = BinaryHelper.htg(reader);
		Payload176 = BinaryHelper.htg(reader);
		Payload177 = BinaryHelper.htg(reader);
		Payload178 = BinaryHelper.htg(reader);
		Payload179 = BinaryHelper.htg(reader);
		Payload180 = BinaryHelper.htg(reader);
		Payload181 = BinaryHelper.htg(reader);
		Payload182 = BinaryHelper.htg(reader);
		Payload183 = BinaryHelper.htg(reader);
		Payload184 = BinaryHelper.htg(reader);
		Payload185 = BinaryHelper.htg(reader);
		// Payload186 is the last value read unconditionally; everything the read override reads
		// after this point depends on Version2.
		Payload186 = BinaryHelper.htg(reader);
	}

	/// <summary>
	/// Writes the same 186 values in the same numeric order with htf. A skipped or swapped line
	/// here misplaces every later value for a reader that uses ReadPayload.
	/// </summary>
	private void WritePayload(BinaryWriter writer)
	{
		// Values written here reflect any shift made by AdjustOffsets since the read.
		BinaryHelper.htf(writer, Payload01);
		BinaryHelper.htf(writer, Payload02);
		BinaryHelper.htf(writer, Payload03);
		BinaryHelper.htf(writer, Payload04);
		BinaryHelper.htf(writer, Payload05);
		BinaryHelper.htf(writer, Payload06);
		BinaryHelper.htf(writer, Payload07);
		BinaryHelper.htf(writer, Payload08);
		BinaryHelper.htf(writer, Payload09);
		BinaryHelper.htf(writer, Payload10);
		BinaryHelper.htf(writer, Payload11);
		BinaryHelper.htf(writer, Payload12);
		BinaryHelper.htf(writer, Payload13);
		BinaryHelper.htf(writer, Payload14);
		BinaryHelper.htf(writer, Payload15);
		BinaryHelper.htf(writer, Payload16);
		BinaryHelper.htf(writer, Payload17);
		BinaryHelper.htf(writer, Payload18);
		BinaryHelper.htf(writer, Payload19);
		BinaryHelper.htf(writer, Payload20);
		BinaryHelper.htf(writer, Payload21);
		BinaryHelper.htf(writer, Payload22);
		BinaryHelper.htf(writer, Payload23);
		BinaryHelper.htf(writer, Payload24);
		BinaryHelper.htf(writer, Payload25);
		BinaryHelper.htf(writer, Payload26);
		BinaryHelper.htf(writer, Payload27);
		BinaryHelper.htf(writer, Payload28);
		BinaryHelper.htf(writer, Payload29);
		BinaryHelper.htf(writer, Payload30);
		BinaryHelper.htf(writer, Payload31);
		BinaryHelper.htf(writer, Payload32);
		BinaryHelper.htf(writer, Payload33);
		BinaryHelper.htf(writer, Payload34);
		BinaryHelper.htf(writer, Payload35);
		BinaryHelper.htf(writer, Payload36);
		BinaryHelper.htf(writer, Payload37);
		BinaryHelper.htf(writer, Payload38);
		BinaryHelper.htf(writer, Payload39);
		BinaryHelper.htf(writer, Payload40);
		BinaryHelper.htf(writer, Payload41);
		BinaryHelper.htf(writer, Payload42);
		BinaryHelper.htf(writer, Payload43);
		BinaryHelper.htf(writer, Payload44);
		BinaryHelper.htf(writer, Payload45);
		BinaryHelper.htf(writer, Payload46);
		BinaryHelper.htf(writer, Payload47);
		BinaryHelper.htf(writer, Payload48);
		BinaryHelper.htf(writer, Payload49);
		BinaryHelper.htf(writer, Payload50);
		BinaryHelper.htf(writer, Payload51);
		BinaryHelper.htf(writer, Payload52);
		BinaryHelper.htf(writer, Payload53);
		BinaryHelper.htf(writer, Payload54);
		BinaryHelper.htf(writer, Payload55);
		BinaryHelper.htf(writer, Payload56);
		BinaryHelper.htf(writer, Payload57);
		BinaryHelper.htf(writer, Payload58);
		BinaryHelper.htf(writer, Payload59);
		BinaryHelper.htf(writer, Payload60);
		BinaryHelper.htf(writer, Payload61);
		BinaryHelper.htf(writer, Payload62);
		BinaryHelper.htf(writer, Payload63);
		BinaryHelper.htf(writer, Payload64);
		BinaryHelper.htf(writer, Payload65);
		BinaryHelper.htf(writer, Payload66);
		BinaryHelper.htf(writer, Payload67);
		BinaryHelper.htf(writer, Payload68);
		BinaryHelper.htf(writer, Payload69);
		BinaryHelper.htf(writer, Payload70);
		BinaryHelper.htf(writer, Payload71);
		BinaryHelper.htf(writer, Payload72);
		BinaryHelper.htf(writer, Payload73);
		BinaryHelper.htf(writer, Payload74);
		BinaryHelper.htf(writer, Payload75);
		BinaryHelper.htf(writer, Payload76);
		BinaryHelper.htf(writer, Payload77);
		BinaryHelper.htf(writer, Payload78);
		BinaryHelper.htf(writer, Payload79);
		BinaryHelper.htf(writer, Payload80);
		BinaryHelper.htf(writer, Payload81);
		BinaryHelper.htf(writer, Payload82);
		BinaryHelper.htf(writer, Payload83);
		BinaryHelper.htf(writer, Payload84);
		BinaryHelper.htf(writer, Payload85);
		BinaryHelper.htf(writer, Payload86);
		BinaryHelper.htf(writer, Payload87);
		BinaryHelper.htf(writer, Payload88);
		BinaryHelper.htf(writer, Payload89);
		BinaryHelper.htf(writer, Payload90);
		BinaryHelper.htf(writer, Payload91);
		BinaryHelper.htf(writer, Payload92);
		BinaryHelper.htf(writer, Payload93);
		BinaryHelper.htf(writer, Payload94);
		BinaryHelper.htf(writer, Payload95);
		BinaryHelper.htf(writer, Payload96);
		BinaryHelper.htf(writer, Payload97);
		BinaryHelper.htf(writer, Payload98);
		BinaryHelper.htf(writer, Payload99);
		BinaryHelper.htf(writer, Payload100);
		BinaryHelper.htf(writer, Payload101);
		BinaryHelper.htf(writer, Payload102);
		BinaryHelper.htf(writer, Payload103);
		BinaryHelper.htf(writer, Payload104);
		BinaryHelper.htf(writer, Payload105);
		BinaryHelper.htf(writer, Payload106);
		BinaryHelper.htf(writer, Payload107);
		BinaryHelper.htf(writer, Payload108);
		BinaryHelper.htf(writer, Payload109);
		BinaryHelper.htf(writer, Payload110);
		BinaryHelper.htf(writer, Payload111);
		BinaryHelper.htf(writer, Payload112);
		BinaryHelper.htf(writer, Payload113);
		BinaryHelper.htf(writer, Payload114);
		BinaryHelper.htf(writer, Payload115);
		BinaryHelper.htf(writer, Payload116);
		BinaryHelper.htf(writer, Payload117);
		BinaryHelper.htf(writer, Payload118);
		BinaryHelper.htf(writer, Payload119);
		BinaryHelper.htf(writer, Payload120);
		BinaryHelper.htf(writer, Payload121);
		BinaryHelper.htf(writer, Payload122);
		BinaryHelper.htf(writer, Payload123);
		BinaryHelper.htf(writer, Payload124);
		BinaryHelper.htf(writer, Payload125);
		BinaryHelper.htf(writer, Payload126);
		BinaryHelper.htf(writer, Payload127);
		BinaryHelper.htf(writer, Payload128);
		BinaryHelper.htf(writer, Payload129);
		BinaryHelper.htf(writer, Payload130);
		BinaryHelper.htf(writer, Payload131);
		BinaryHelper.htf(writer, Payload132);
		BinaryHelper.htf(writer, Payload133);
		BinaryHelper.htf(writer, Payload134);
		BinaryHelper.htf(writer, Payload135);
		BinaryHelper.htf(writer, Payload136);
		BinaryHelper.htf(writer, Payload137);
		BinaryHelper.htf(writer, Payload138);
		BinaryHelper.htf(writer, Payload139);
		BinaryHelper.htf(writer, Payload140);
		BinaryHelper.htf(writer, Payload141);
		BinaryHelper.htf(writer, Payload142);
		BinaryHelper.htf(writer, Payload143);
		BinaryHelper.htf(writer, Payload144);
		BinaryHelper.htf(writer, Payload145);
		BinaryHelper.htf(writer, Payload146);
		BinaryHelper.htf(writer, Payload147);
		BinaryHelper.htf(writer, Payload148);
		BinaryHelper.htf(writer, Payload149);
		BinaryHelper.htf(writer, Payload150);
		BinaryHelper.htf(writer, Payload151);
		BinaryHelper.htf(writer, Payload152);
		BinaryHelper.htf(writer, Payload153);
		BinaryHelper.htf(writer, Payload154);
		BinaryHelper.htf(writer, Payload155);
		BinaryHelper.htf(writer, Payload156);
		BinaryHelper.htf(writer, Payload157);
		BinaryHelper.htf(writer, Payload158);
		BinaryHelper.htf(writer, Payload159);
		BinaryHelper.htf(writer, Payload160);
		BinaryHelper.htf(writer, Payload161);
		BinaryHelper.htf(writer, Payload162);
		BinaryHelper.htf(writer, Payload163);
		BinaryHelper.htf(writer, Payload164);
		BinaryHelper.htf(writer, Payload165);
		BinaryHelper.htf(writer, Payload166);
		BinaryHelper.htf(writer, Payload167);
		BinaryHelper.htf(writer, Payload168);
		BinaryHelper.htf(writer, Payload169);
		BinaryHelper.htf(writer, Payload170);
		BinaryHelper.htf(writer, Payload171);
		BinaryHelper.htf(writer, Payload172);
		BinaryHelper.htf(writer, Payload173);
		BinaryHelper.htf(writer, Payload174);
		BinaryHelper.htf(writer, Payload175);
		BinaryHelper.htf(writer, Payload176);
		BinaryHelper.htf(writer, Payload177);
		BinaryHelper.htf(writer, Payload178);
		BinaryHelper.htf(writer, Payload179);
		BinaryHelper.htf(writer, Payload180);
		BinaryHelper.htf(writer, Payload181);
		BinaryHelper.htf(writer, Payload182);
		BinaryHelper.htf(writer, Payload183);
		BinaryHelper.htf(writer, Payload184);
		BinaryHelper.htf(writer, Payload185);
		BinaryHelper.htf(writer, Payload186);
	}

	/// <summary>
	/// Reads 30 htg values. The read override calls it only when Version2 is at least 217, so on
	/// lower versions the Trailer fields keep whatever they held before the read.
	/// </summary>
	private void ReadTrailer(BinaryReader reader)
	{
		Trailer01 = BinaryHelper.htg(reader);
		Trailer02 = BinaryHelper.htg(reader);
		Trailer03 = BinaryHelper.htg(reader);
		Trailer04 = BinaryHelper.htg(reader);
		Trailer05 = BinaryHelper.htg(reader);
		Trailer06 = BinaryHelper.htg(reader);
		Trailer07 = BinaryHelper.htg(reader);
		Trailer08 = BinaryHelper.htg(reader);
		Trailer09 = BinaryHelper.htg(reader);
		Trailer10 = BinaryHelper.htg(reader);
		Trailer11 = BinaryHelper.htg(reader);
		Trailer12 = BinaryHelper.htg(reader);
		Trailer13 = BinaryHelper.htg(reader);
		Trailer14 = BinaryHelper.htg(reader);
		Trailer15 = BinaryHelper.htg(reader);
		Trailer16 = BinaryHelper.htg(reader);
		Trailer17 = BinaryHelper.htg(reader);
		Trailer18 = BinaryHelper.htg(reader);
		Trailer19 = BinaryHelper.htg(reader);
		Trailer20 = BinaryHelper.htg(reader);
		Trailer21 = BinaryHelper.htg(reader);
		Trailer22 = BinaryHelper.htg(reader);
		Trailer23 = BinaryHelper.htg(reader);
		Trailer24 = BinaryHelper.htg(reader);
		Trailer25 = BinaryHelper.htg(reader);
		Trailer26 = BinaryHelper.htg(reader);
		Trailer27 = BinaryHelper.htg(reader);
		Trailer28 = BinaryHelper.htg(reader);
		Trailer29 = BinaryHelper.htg(reader);
		Trailer30 = BinaryHelper.htg(reader);
	}

	/// <summary>
	/// Called under the same Version2 test as ReadTrailer, so for an unchanged Version2 the written
	/// length equals what was read.
	/// </summary>
	private void WriteTrailer(BinaryWriter writer)
	{
		BinaryHelper.htf(writer, Trailer01);
		BinaryHelper.htf(writer, Trailer02);
		BinaryHelper.htf(writer, Trailer03);
		BinaryHelper.htf(writer, Trailer04);
		BinaryHelper.htf(writer, Trailer05);
		BinaryHelper.htf(writer, Trailer06);
		BinaryHelper.htf(writer, Trailer07);
		BinaryHelper.htf(writer, Trailer08);
		BinaryHelper.htf(writer, Trailer09);
		BinaryHelper.htf(writer, Trailer10);
		BinaryHelper.htf(writer, Trailer11);
		BinaryHelper.htf(writer, Trailer12);
		BinaryHelper.htf(writer, Trailer13);
		BinaryHelper.htf(writer, Trailer14);
		BinaryHelper.htf(writer, Trailer15);
		BinaryHelper.htf(writer, Trailer16);
		BinaryHelper.htf(writer, Trailer17);
		BinaryHelper.htf(writer, Trailer18);
		BinaryHelper.htf(writer, Trailer19);
		BinaryHelper.htf(writer, Trailer20);
		BinaryHelper.htf(writer, Trailer21);
		BinaryHelper.htf(writer, Trailer22);
		BinaryHelper.htf(writer, Trailer23);
		BinaryHelper.htf(writer, Trailer24);
		BinaryHelper.htf(writer, Trailer25);
		BinaryHelper.htf(writer, Trailer26);
		BinaryHelper.htf(writer, Trailer27);
		BinaryHelper.htf(writer, Trailer28);
		BinaryHelper.htf(writer, Trailer29);
		BinaryHelper.htf(writer, Trailer30);
	}

	/// <summary>
	/// Reads 56 htg values, present only when Version2 is 257 or more; the trailer gate is then
	/// also met, so this section always follows the trailer.
	/// </summary>
	private void ReadSidecar(BinaryReader reader)
	{
		Sidecar01 = BinaryHelper.htg(reader);
		Sidecar02 = BinaryHelper.htg(reader);
		Sidecar03 = BinaryHelper.htg(reader);
		Sidecar04 = BinaryHelper.htg(reader);
		Sidecar05 = BinaryHelper.htg(reader);
		Sidecar06 = BinaryHelper.htg(reader);
		Sidecar07 = BinaryHelper.htg(reader);
		Sidecar08 = BinaryHelper.htg(reader);
		Sidecar09 = BinaryHelper.htg(reader);
		Sidecar10 = BinaryHelper.htg(reader);
		Sidecar11 = BinaryHelper.htg(reader);
		Sidecar12 = BinaryHelper.htg(reader);
		Sidecar13 = BinaryHelper.htg(reader);
		Sidecar14 = BinaryHelper.htg(reader);
		Sidecar15 = BinaryHelper.htg(reader);
		Sidecar16 = BinaryHelper.htg(reader);
		Sidecar17 = BinaryHelper.htg(reader);
		Sidecar18 = BinaryHelper.htg(reader);
		Sidecar19 = BinaryHelper.htg(reader);
		Sidecar20 = BinaryHelper.htg(reader);
		Sidecar21 = BinaryHelper.htg(reader);
		Sidecar22 = BinaryHelper.htg(reader);
		Sidecar23 = BinaryHelper.htg(reader);
		Sidecar24 = BinaryHelper.htg(reader);
		Sidecar25 = BinaryHelper.htg(reader);
		Sidecar26 = BinaryHelper.htg(reader);
		Sidecar27 = BinaryHelper.htg(reader);
		Sidecar28 = BinaryHelper.htg(reader);
		Sidecar29 = BinaryHelper.htg(reader);
		Sidecar30 = BinaryHelper.htg(reader);
		Sidecar31 = BinaryHelper.htg(reader);
		Sidecar32 = BinaryHelper.htg(reader);
		Sidecar33 = BinaryHelper.htg(reader);
		Sidecar34 = BinaryHelper.htg(reader);
		Sidecar35 = BinaryHelper.htg(reader);
		Sidecar36 = BinaryHelper.htg(reader);
		Sidecar37 = BinaryHelper.htg(reader);
		Sidecar38 = BinaryHelper.htg(reader);
		Sidecar39 = BinaryHelper.htg(reader);
		Sidecar40 = BinaryHelper.htg(reader);
		Sidecar41 = BinaryHelper.htg(reader);
		Sidecar42 = BinaryHelper.htg(reader);
		Sidecar43 = BinaryHelper.htg(reader);
		Sidecar44 = BinaryHelper.htg(reader);
		Sidecar45 = BinaryHelper.htg(reader);
		Sidecar46 = BinaryHelper.htg(reader);
		Sidecar47 = BinaryHelper.htg(reader);
		Sidecar48 = BinaryHelper.htg(reader);
		Sidecar49 = BinaryHelper.htg(reader);
		Sidecar50 = BinaryHelper.htg(reader);
		Sidecar51 = BinaryHelper.htg(reader);
		Sidecar52 = BinaryHelper.htg(reader);
		Sidecar53 = BinaryHelper.htg(reader);
		Sidecar54 = BinaryHelper.htg(reader);
		Sidecar55 = BinaryHelper.htg(reader);
		Sidecar56 = BinaryHelper.htg(reader);
	}

	/// <summary>
	/// Writes the 56 Sidecar values under the same 257 gate as ReadSidecar, in the same order.
	/// </summary>
	private void WriteSidecar(BinaryWriter writer)
	{
		BinaryHelper.htf(writer, Sidecar01);
		BinaryHelper.htf(writer, Sidecar02);
		BinaryHelper.htf(writer, Sidecar03);
		BinaryHelper.htf(writer, Sidecar04);
		BinaryHelper.htf(writer, Sidecar05);
		BinaryHelper.htf(writer, Sidecar06);
		BinaryHelper.htf(writer, Sidecar07);
		BinaryHelper.htf(writer, Sidecar08);
		BinaryHelper.htf(writer, Sidecar09);
		BinaryHelper.htf(writer, Sidecar10);
		BinaryHelper.htf(writer, Sidecar11);
		BinaryHelper.htf(writer, Sidecar12);
		BinaryHelper.htf(writer, Sidecar13);
		BinaryHelper.htf(writer, Sidecar14);
		BinaryHelper.htf(writer, Sidecar15);
		BinaryHelper.htf(writer, Sidecar16);
		BinaryHelper.htf(writer, Sidecar17);
		BinaryHelper.htf(writer, Sidecar18);
		BinaryHelper.htf(writer, Sidecar19);
		BinaryHelper.htf(writer, Sidecar20);
		BinaryHelper.htf(writer, Sidecar21);
		BinaryHelper.htf(writer, Sidecar22);
		BinaryHelper.htf(writer, Sidecar23);
		BinaryHelper.htf(writer, Sidecar24);
		BinaryHelper.htf(writer, Sidecar25);
		BinaryHelper.htf(writer, Sidecar26);
		BinaryHelper.htf(writer, Sidecar27);
		BinaryHelper.htf(writer, Sidecar28);
		BinaryHelper.htf(writer, Sidecar29);
		BinaryHelper.htf(writer, Sidecar30);
		BinaryHelper.htf(writer, Sidecar31);
		BinaryHelper.htf(writer, Sidecar32);
		BinaryHelper.htf(writer, Sidecar33);
		BinaryHelper.htf(writer, Sidecar34);
		BinaryHelper.htf(writer, Sidecar35);
		BinaryHelper.htf(writer, Sidecar36);
		BinaryHelper.htf(writer, Sidecar37);
		BinaryHelper.htf(writer, Sidecar38);
		BinaryHelper.htf(writer, Sidecar39);
		BinaryHelper.htf(writer, Sidecar40);
		BinaryHelper.htf(writer, Sidecar41);
		BinaryHelper.htf(writer, Sidecar42);
		BinaryHelper.htf(writer, Sidecar43);
		BinaryHelper.htf(writer, Sidecar44);
		BinaryHelper.htf(writer, Sidecar45);
		BinaryHelper.htf(writer, Sidecar46);
		BinaryHelper.htf(writer, Sidecar47);
		BinaryHelper.htf(writer, Sidecar48);
		BinaryHelper.htf(writer, Sidecar49);
		BinaryHelper.htf(writer, Sidecar50);
		BinaryHelper.htf(writer, Sidecar51);
		BinaryHelper.htf(writer, Sidecar52);
		BinaryHelper.htf(writer, Sidecar53);
		BinaryHelper.htf(writer, Sidecar54);
		BinaryHelper.htf(writer, Sidecar55);
		BinaryHelper.htf(writer, Sidecar56);
	}

	/// <summary>
	/// Reads 56 htg values, present only when Version2 is 268 or more, after the trailer and
	/// sidecar.
	/// </summary>
	private void ReadTail(BinaryReader reader)
	{
		Tail01 = BinaryHelper.htg(reader);
		Tail02 = BinaryHelper.htg(reader);
		Tail03 = BinaryHelper.htg(reader);
		Tail04 = BinaryHelper.htg(reader);
		Tail05 = BinaryHelper.htg(reader);
		Tail06 = BinaryHelper.htg(reader);
		Tail07 = BinaryHelper.htg(reader);
		Tail08 = BinaryHelper.htg(reader);
		Tail09 = BinaryHelper.htg(reader);
		Tail10 = BinaryHelper.htg(reader);
		Tail11 = BinaryHelper.htg(reader);
		Tail12 = BinaryHelper.htg(reader);
		Tail13 = BinaryHelper.htg(reader);
		Tail14 = BinaryHelper.htg(reader);
		Tail15 = BinaryHelper.htg(reader);
		Tail16 = BinaryHelper.htg(reader);
		Tail17 = BinaryHelper.htg(reader);
		Tail18 = BinaryHelper.htg(reader);
		Tail19 = BinaryHelper.htg(reader);
		Tail20 = BinaryHelper.htg(reader);
		Tail21 = BinaryHelper.htg(reader);
		Tail22 = BinaryHelper.htg(reader);
		Tail23 = BinaryHelper.htg(reader);
		Tail24 = BinaryHelper.htg(reader);
		Tail25 = BinaryHelper.htg(reader);
		Tail26 = BinaryHelper.htg(reader);
		Tail27 = BinaryHelper.htg(reader);
		Tail28 = BinaryHelper.htg(reader);
		Tail29 = BinaryHelper.htg(reader);
		Tail30 = BinaryHelper.htg(reader);
		Tail31 = BinaryHelper.htg(reader);
		Tail32 = BinaryHelper.htg(reader);
		Tail33 = BinaryHelper.htg(reader);
		Tail34 = BinaryHelper.htg(reader);
		Tail35 = BinaryHelper.htg(reader);
		Tail36 = BinaryHelper.htg(reader);
		Tail37 = BinaryHelper.htg(reader);
		Tail38 = BinaryHelper.htg(reader);
		Tail39 = BinaryHelper.htg(reader);
		Tail40 = BinaryHelper.htg(reader);
		Tail41 = BinaryHelper.htg(reader);
		Tail42 = BinaryHelper.htg(reader);
		Tail43 = BinaryHelper.htg(reader);
		Tail44 = BinaryHelper.htg(reader);
		Tail45 = BinaryHelper.htg(reader);
		Tail46 = BinaryHelper.htg(reader);
		Tail47 = BinaryHelper.htg(reader);
		Tail48 = BinaryHelper.htg(reader);
		Tail49 = BinaryHelper.htg(reader);
		Tail50 = BinaryHelper.htg(reader);
		Tail51 = BinaryHelper.htg(reader);
		Tail52 = BinaryHelper.htg(reader);
		Tail53 = BinaryHelper.htg(reader);
		Tail54 = BinaryHelper.htg(reader);
		Tail55 = BinaryHelper.htg(reader);
		Tail56 = BinaryHelper.htg(reader);
	}

	/// <summary>
	/// Mirrors ReadTail under the same 268 gate.
	/// </summary>
	private void WriteTail(BinaryWriter writer)
	{
		BinaryHelper.htf(writer, Tail01);
		BinaryHelper.htf(writer, Tail02);
		BinaryHelper.htf(writer, Tail03);
		BinaryHelper.htf(writer, Tail04);
		BinaryHelper.htf(writer, Tail05);
		BinaryHelper.htf(writer, Tail06);
		BinaryHelper.htf(writer, Tail07);
		BinaryHelper.htf(writer, Tail08);
		BinaryHelper.htf(writer, Tail09);
		BinaryHelper.htf(writer, Tail10);
		BinaryHelper.htf(writer, Tail11);
		BinaryHelper.htf(writer, Tail12);
		BinaryHelper.htf(writer, Tail13);
		BinaryHelper.htf(writer, Tail14);
		BinaryHelper.htf(writer, Tail15);
		BinaryHelper.htf(writer, Tail16);
		BinaryHelper.htf(writer, Tail17);
		BinaryHelper.htf(writer, Tail18);
		BinaryHelper.htf(writer, Tail19);
		BinaryHelper.htf(writer, Tail20);
		BinaryHelper.htf(writer, Tail21);
		BinaryHelper.htf(writer, Tail22);
		BinaryHelper.htf(writer, Tail23);
		BinaryHelper.htf(writer, Tail24);
		BinaryHelper.htf(writer, Tail25);
		BinaryHelper.htf(writer, Tail26);
		BinaryHelper.htf(writer, Tail27);
		BinaryHelper.htf(writer, Tail28);
		BinaryHelper.htf(writer, Tail29);
		BinaryHelper.htf(writer, Tail30);
		BinaryHelper.htf(writer, Tail31);
		BinaryHelper.htf(writer, Tail32);
		BinaryHelper.htf(writer, Tail33);
		BinaryHelper.htf(writer, Tail34);
		BinaryHelper.htf(writer, Tail35);
		BinaryHelper.htf(writer, Tail36);
		BinaryHelper.htf(writer, Tail37);
		BinaryHelper.htf(writer, Tail38);
		BinaryHelper.htf(writer, Tail39);
		BinaryHelper.htf(writer, Tail40);
		BinaryHelper.htf(writer, Tail41);
		BinaryHelper.htf(writer, Tail42);
		BinaryHelper.htf(writer, Tail43);
		BinaryHelper.htf(writer, Tail44);
		BinaryHelper.htf(writer, Tail45);
		BinaryHelper.htf(writer, Tail46);
		BinaryHelper.htf(writer, Tail47);
		BinaryHelper.htf(writer, Tail48);
		BinaryHelper.htf(writer, Tail49);
		BinaryHelper.htf(writer, Tail50);
		BinaryHelper.htf(writer, Tail51);
		BinaryHelper.htf(writer, Tail52);
		BinaryHelper.htf(writer, Tail53);
		BinaryHelper.htf(writer, Tail54);
		BinaryHelper.htf(writer, Tail55);
		BinaryHelper.htf(writer, Tail56);
	}

	/// <summary>
	/// Reads a raw 152-byte block, present only when Version2 is 274 or more. A stream that ends
	/// early yields a shorter array rather than an exception.
	/// </summary>
	private void ReadExtraBlock(BinaryReader reader)
	{
		ExtraBlock = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes ExtraBlock at its current length. This throws if ExtraBlock is null, as it is on a
	/// record read at a version below 274 and then raised to 274 or more, unless ExtraBlock is
	/// assigned first.
	/// </summary>
	private void WriteExtraBlock(BinaryWriter writer)
	{
		writer.Write(ExtraBlock);
	}

	/// <summary>
	/// Fills the record in stream order: header, Offset, tag block, Mode, slot block, Tally and
	/// payload, then the gated sections. The gates are cumulative thresholds, not ranges: Version2
	/// 260 reads the trailer and sidecar but not the tail or extra block, 216 stops after the
	/// payload, and 274 or more reads all four.
	/// </summary>
	protected override void aalk(BinaryReader reader)
	{
		ReadHeader(reader);
		// Offset, Mode and Tally sit between blocks and use the same hth helper as the header
		// values.
		Offset = BinaryHelper.hth(reader);
		ReadTagBlock(reader);
		Mode = BinaryHelper.hth(reader);
		ReadSlots(reader);
		Tally = BinaryHelper.hth(reader);
		// The payload is always read, whatever Version2 holds.
		ReadPayload(reader);
		// Version2 here is the value ReadHeader just loaded; 217 is the first value that adds the
		// 30 trailer values.
		if (Version2 >= 217)
		{
			ReadTrailer(reader);
		}
		// Each later gate has a higher threshold, so a record with the sidecar always has the
		// trailer before it.
		if (Version2 >= 257)
		{
			ReadSidecar(reader);
		}
		if (Version2 >= 268)
		{
			ReadTail(reader);
		}
		// The 152-byte block comes last; nothing is read after it, whatever remains in the stream.
		if (Version2 >= 274)
		{
			ReadExtraBlock(reader);
		}
	}

	/// <summary>
	/// Emits exactly the sequence the read override consumes, with the same Version2 gates. The
	/// output length is set by the current Version2 and the current lengths of the byte-array
	/// fields, not by what was originally read.
	/// </summary>
	protected override void aalk(BinaryWriter writer)
	{
		WriteHeader(writer);
		// Offset, Mode and Tally are written at the same points they were read, between the
		// blocks.
		BinaryHelper.htf(writer, Offset);
		WriteTagBlock(writer);
		BinaryHelper.htf(writer, Mode);
		WriteSlots(writer);
		BinaryHelper.htf(writer, Tally);
		WritePayload(writer);
		// If Version2 changed after reading, sections are added or dropped here to match the new
		// value. Added sections are written from whatever their fields hold at that moment.
		if (Version2 >= 217)
		{
			WriteTrailer(writer);
		}
		if (Version2 >= 257)
		{
			WriteSidecar(writer);
		}
		if (Version2 >= 268)
		{
			WriteTail(writer);
		}
		if (Version2 >= 274)
		{
			// Writing stops after this block, matching the end of the read path.
			WriteExtraBlock(writer);
		}
	}

	/// <summary>
	/// Adds delta to each of 44 listed payload values that is strictly greater than position and
	/// leaves every other field untouched. For position 1000 and delta 16, a value of 1200 becomes
	/// 1216 while 1000 and 800 stay as they are, and a negative delta moves values back the same
	/// way. Every listed field is odd-numbered, and no trailer, sidecar, tail or slot value is
	/// changed. A zero value is never moved when position is zero or more.
	/// </summary>
	public void AdjustOffsets(long position, long delta)
	{
		// Each line reads and changes a different field, so the order of these lines does not
		// change the result.
		if (Payload27 > position) Payload27 += delta;
		if (Payload101 > position) Payload101 += delta;
		if (Payload39 > position) Payload39 += delta;
		if (Payload97 > position) Payload97 += delta;
		if (Payload37 > position) Payload37 += delta;
		if (Payload35 > position) Payload35 += delta;
		if (Payload119 > position) Payload119 += delta;
		if (Payload41 > position) Payload41 += delta;
		if (Payload33 > position) Payload33 += delta;
		if (Payload115 > position) Payload115 += delta;
		if (Payload171 > position) Payload171 += delta;
		if (Payload85 > position) Payload85 += delta;
		if (Payload87 > position) Payload87 += delta;
		if (Payload45 > position) Payload45 += delta;
		if (Payload47 > position) Payload47 += delta;
		if (Payload111 > position) Payload111 += delta;
		if (Payload83 > position) Payload83 += delta;
		if (Payload81 > position) Payload81 += delta;
		if (Payload75 > position) Payload75 += delta;
		if (Payload43 > position) Payload43 += delta;
		if (Payload139 > position) Payload139 += delta;
		if (Payload125 > position) Payload125 += delta;
		if (Payload109 > position) Payload109 += delta;
		if (Payload149 > position) Payload149 += delta;
		if (Payload169 > position) Payload169 += delta;
		if (Payload107 > position) Payload107 += delta;
		if (Payload105 > position) Payload105 += delta;
		if (Payload145 > position) Payload145 += delta;
		if (Payload183 > position) Payload183 += delta;
		if (Payload49 > position) Payload49 += delta;
		if (Payload141 > position) Payload141 += delta;
		if (Payload121 > position) Payload121 += delta;
		if (Payload55 > position) Payload55 += delta;
		if (Payload59 > position) Payload59 += delta;
		if (Payload57 > position) Payload57 += delta;
		if (Payload53 > position) Payload53 += delta;
		if (Payload61 > position) Payload61 += delta;
		if (Payload67 > position) Payload67 += delta;
		if (Payload89 > position) Payload89 += delta;
		if (Payload103 > position) Payload103 += delta;
		if (Payload31 > position) Payload31 += delta;
		if (Payload63 > position) Payload63 += delta;
		if (Payload65 > position) Payload65 += delta;
		// There is no loop over the payload; any further field that has to move with a shift needs
		// its own line.
		if (Payload51 > position) Payload51 += delta;
	}
}
