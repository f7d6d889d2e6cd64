/*
 * Reads and writes one fixed-layout binary record as a run of named fields, and provides a bit
 * accessor and a bulk shift over part of the fields. ReadBody and WriteBody drive the layout. Each
 * one calls private section readers or writers in one fixed order: header, a word, trailer, a
 * word, extra block, a word, main entries, and then up to four optional blocks. The Revision value
 * from the header decides which optional blocks are present. The read and write paths mirror each
 * other field for field, so both must change together or a read-then-write round trip will shift
 * every later byte. AdvanceTimers works only on fields already loaded into memory and does no I/O.
 */
using System;
using System.IO;

internal partial class BinaryRecord : RecordBase2
{
	/// <summary>
	/// Exposes bit 512 of Flags as a bool. Because Flags is written back in the header, toggling
	/// this changes the serialized record.
	/// </summary>
	public bool IsActive
	{
		get
		{
			// Masks out every other bit before comparing, so other flags never affect the result.
			// Example: Flags 515 gives 515 & 512 = 512, which is true; Flags 3 gives 0, which is
			// false.
			return (Flags & 512) == 512;
		}
		set
		{
			if (value)
			{
				// A bitwise OR sets bit 512 and leaves all other bits alone. For example, 3
				// becomes 515, and calling it again on 515 keeps 515.
				Flags |= 512;
				return;
			}
			// 65023 is the 16-bit mask with every bit set except 512, so the AND clears only that
			// bit within the low 16 bits. For example, 515 & 65023 = 3.
			Flags &= 65023;
		}
	}

	/// <summary>
	/// Reads the fixed header: seven values through BinaryHelper.ReadWord, a 32-bit integer, two
	/// single bytes and a 12-byte block. It must run before anything that checks Revision, because
	/// the optional blocks in ReadBody are gated on the value read here.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		// The header starts with the two values that matter elsewhere. Revision, read second,
		// later chooses which optional sections ReadBody and WriteBody process.
		FormatVersion = BinaryHelper.ReadWord(reader);
		Revision = BinaryHelper.ReadWord(reader);
		HeaderField3 = BinaryHelper.ReadWord(reader);
		HeaderField4 = BinaryHelper.ReadWord(reader);
		HeaderField5 = BinaryHelper.ReadWord(reader);
		// Flags comes from the sixth header slot. IsActive reads and writes bit 512 of this value,
		// and WriteHeader puts it back in the same slot.
		Flags = BinaryHelper.ReadWord(reader);
		HeaderField7 = BinaryHelper.ReadWord(reader);
		// BinaryReader.ReadInt32 consumes four bytes in little-endian order and throws
		// EndOfStreamException if fewer remain.
		DataSize = reader.ReadInt32();
		// Kind and Subtype each take exactly one byte from the stream, with no helper in between.
		Kind = reader.ReadByte();
		Subtype = reader.ReadByte();
		// ReadBytes returns a shorter array if the stream ends early. WriteHeader then writes only
		// that many bytes back, because Write(byte[]) emits exactly the array's length.
		Padding = reader.ReadBytes(12);
	}

	/// <summary>
	/// Writes the header in the same slot order ReadHeader consumed it, so that a record read and
	/// then written keeps every later section at its original offset.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		// BinaryHelper.Write is used for the seven values that ReadHeader read through
		// BinaryHelper.ReadWord, so their encoding stays matched to the helper's read side.
		BinaryHelper.Write(writer, FormatVersion);
		BinaryHelper.Write(writer, Revision);
		BinaryHelper.Write(writer, HeaderField3);
		BinaryHelper.Write(writer, HeaderField4);
		BinaryHelper.Write(writer, HeaderField5);
		BinaryHelper.Write(writer, Flags);
		BinaryHelper.Write(writer, HeaderField7);
		// Written directly on the BinaryWriter, just as it was read with ReadInt32. Its width
		// therefore follows DataSize's declared type, not the helper's.
		writer.Write(DataSize);
		writer.Write(Kind);
		writer.Write(Subtype);
		// BinaryWriter.Write(byte[]) throws ArgumentNullException on null, so Padding must hold an
		// array before WriteBody runs. Its length decides how many bytes are emitted here.
		writer.Write(Padding);
	}

	/// <summary>
	/// Reads a raw 26-byte block and then one value through BinaryHelper.ReadWord. ReadBody calls
	/// it after the SectionOne word.
	/// </summary>
	private void ReadTrailer(BinaryReader reader)
	{
		// The 26 bytes are kept uninterpreted. Write(byte[]) sends them back unchanged, so their
		// content survives a round trip as read.
		TrailerBytes = reader.ReadBytes(26);
		// Read after the byte block, and WriteTrailer emits it in the same position.
		TrailerValue = BinaryHelper.ReadWord(reader);
	}

	/// <summary>
	/// Mirrors ReadTrailer: the block first, then the value. TrailerBytes must be non-null, since
	/// Write(byte[]) rejects null.
	/// </summary>
	private void WriteTrailer(BinaryWriter writer)
	{
		writer.Write(TrailerBytes);
		BinaryHelper.Write(writer, TrailerValue);
	}

	/// <summary>
	/// Reads the extra block: one value through BinaryHelper.ReadDoubleWord, 8 raw bytes, eight
	/// 32-bit little-endian integers (32 bytes) and a 44-byte tail. ReadBody calls it after the
	/// SectionTwo word.
	/// </summary>
	private void ReadExtra(BinaryReader reader)
	{
		// This leading value goes through the helper, unlike the integers below that use
		// BinaryReader directly. WriteExtra keeps the same split so each value is encoded the way
		// it was decoded.
		ExtraHeader = BinaryHelper.ReadDoubleWord(reader);
		ExtraBytes = reader.ReadBytes(8);
		// ExtraInt1 to ExtraInt8 are read one after another. ReadInt32 throws EndOfStreamException
		// on a truncated stream, so a short extra block fails here instead of being padded.
		ExtraInt1 = reader.ReadInt32();
		ExtraInt2 = reader.ReadInt32();
		ExtraInt3 = reader.ReadInt32();
		ExtraInt4 = reader.ReadInt32();
		ExtraInt5 = reader.ReadInt32();
		ExtraInt6 = reader.ReadInt32();
		ExtraInt7 = reader.ReadInt32();
		ExtraInt8 = reader.ReadInt32();
		// The tail is a plain byte array. A stream ending inside it yields a shorter array rather
		// than an exception.
		ExtraTail = reader.ReadBytes(44);
	}

	/// <summary>
	/// Writes the extra block in ReadExtra's order. ExtraBytes and ExtraTail must both be non-null
	/// when this runs.
	/// </summary>
	private void WriteExtra(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, ExtraHeader);
		writer.Write(ExtraBytes);
		writer.Write(ExtraInt1);
		writer.Write(ExtraInt2);
		writer.Write(ExtraInt3);
		writer.Write(ExtraInt4);
		writer.Write(ExtraInt5);
		writer.Write(ExtraInt6);
		writer.Write(ExtraInt7);
		writer.Write(ExtraInt8);
		// The tail goes last, so the next value written, SectionThree in WriteBody, lands right
		// after however many bytes ExtraTail holds.
		writer.Write(ExtraTail);
	}

	/// <summary>
	/// Reads MainEntry1 to MainEntry186 in ascending order, each through
	/// BinaryHelper.ReadDoubleWord. This block is always present, whatever the Revision.
	/// AdvanceTimers later adjusts part of these fields in memory.
	/// </summary>
	private void ReadMainEntries(BinaryReader reader)
	{
		// Entries are taken strictly by position: the Nth value in this block always lands in
		// MainEntryN. Inserting or removing a line here shifts every later entry, and
		// WriteMainEntries has to change the same way.
		MainEntry1 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry2 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry3 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry4 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry5 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry6 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry7 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry8 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry9 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry10 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry11 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry12 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry13 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry14 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry15 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry16 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry17 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry18 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry19 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry20 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry21 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry22 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry23 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry24 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry25 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry26 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry27 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry28 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry29 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry30 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry31 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry32 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry33 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry34 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry35 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry36 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry37 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry38 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry39 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry40 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry41 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry42 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry43 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry44 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry45 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry46 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry47 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry48 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry49 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry50 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry51 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry52 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry53 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry54 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry55 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry56 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry57 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry58 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry59 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry60 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry61 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry62 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry63 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry64 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry65 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry66 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry67 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry68 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry69 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry70 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry71 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry72 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry73 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry74 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry75 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry76 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry77 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry78 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry79 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry80 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry81 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry82 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry83 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry84 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry85 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry86 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry87 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry88 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry89 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry90 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry91 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry92 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry93 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry94 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry95 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry96 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry97 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry98 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry99 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry100 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry101 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry102 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry103 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry104 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry105 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry106 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry107 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry108 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry109 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry110 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry111 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry112 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry113 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry114 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry115 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry116 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry117 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry118 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry119 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry120 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry121 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry122 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry123 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry124 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry125 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry126 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry127 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry128 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry129 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry130 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry131 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry132 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry133 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry134 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry135 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry136 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry137 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry138 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry139 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry140 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry141 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry142 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry143 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry144 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry145 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry146 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry147 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry148 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry149 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry150 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry151 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry152 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry153 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry154 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry155 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry156 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry157 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry158 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry159 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry160 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry161 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry162 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry163 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry164 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry165 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry166 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry167 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry168 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry169 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry170 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry171 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry172 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry173 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry174 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry175 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry176 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry177 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry178 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry179 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry180 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry181 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry182 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry183 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry184 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry185 = BinaryHelper.ReadDoubleWord(reader);
		MainEntry186 = BinaryHelper.ReadDoubleWord(reader);
	}

	/// <summary>
	/// Writes MainEntry1 to MainEntry186 in the same ascending order ReadMainEntries used. Any
	/// shift that AdvanceTimers applied is written out here.
	/// </summary>
	private void WriteMainEntries(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, MainEntry1);
		BinaryHelper.Write(writer, MainEntry2);
		BinaryHelper.Write(writer, MainEntry3);
		BinaryHelper.Write(writer, MainEntry4);
		BinaryHelper.Write(writer, MainEntry5);
		BinaryHelper.Write(writer, MainEntry6);
		BinaryHelper.Write(writer, MainEntry7);
		BinaryHelper.Write(writer, MainEntry8);
		BinaryHelper.Write(writer, MainEntry9);
		BinaryHelper.Write(writer, MainEntry10);
		BinaryHelper.Write(writer, MainEntry11);
		BinaryHelper.Write(writer, MainEntry12);
		BinaryHelper.Write(writer, MainEntry13);
		BinaryHelper.Write(writer, MainEntry14);
		BinaryHelper.Write(writer, MainEntry15);
		BinaryHelper.Write(writer, MainEntry16);
		BinaryHelper.Write(writer, MainEntry17);
		BinaryHelper.Write(writer, MainEntry18);
		BinaryHelper.Write(writer, MainEntry19);
		BinaryHelper.Write(writer, MainEntry20);
		BinaryHelper.Write(writer, MainEntry21);
		BinaryHelper.Write(writer, MainEntry22);
		BinaryHelper.Write(writer, MainEntry23);
		BinaryHelper.Write(writer, MainEntry24);
		BinaryHelper.Write(writer, MainEntry25);
		BinaryHelper.Write(writer, MainEntry26);
		BinaryHelper.Write(writer, MainEntry27);
		BinaryHelper.Write(writer, MainEntry28);
		BinaryHelper.Write(writer, MainEntry29);
		BinaryHelper.Write(writer, MainEntry30);
		BinaryHelper.Write(writer, MainEntry31);
		BinaryHelper.Write(writer, MainEntry32);
		BinaryHelper.Write(writer, MainEntry33);
		BinaryHelper.Write(writer, MainEntry34);
		BinaryHelper.Write(writer, MainEntry35);
		BinaryHelper.Write(writer, MainEntry36);
		BinaryHelper.Write(writer, MainEntry37);
		BinaryHelper.Write(writer, MainEntry38);
		BinaryHelper.Write(writer, MainEntry39);
		BinaryHelper.Write(writer, MainEntry40);
		BinaryHelper.Write(writer, MainEntry41);
		BinaryHelper.Write(writer, MainEntry42);
		BinaryHelper.Write(writer, MainEntry43);
		BinaryHelper.Write(writer, MainEntry44);
		BinaryHelper.Write(writer, MainEntry45);
		BinaryHelper.Write(writer, MainEntry46);
		BinaryHelper.Write(writer, MainEntry47);
		BinaryHelper.Write(writer, MainEntry48);
		BinaryHelper.Write(writer, MainEntry49);
		BinaryHelper.Write(writer, MainEntry50);
		BinaryHelper.Write(writer, MainEntry51);
		BinaryHelper.Write(writer, MainEntry52);
		BinaryHelper.Write(writer, MainEntry53);
		BinaryHelper.Write(writer, MainEntry54);
		BinaryHelper.Write(writer, MainEntry55);
		BinaryHelper.Write(writer, MainEntry56);
		BinaryHelper.Write(writer, MainEntry57);
		BinaryHelper.Write(writer, MainEntry58);
		BinaryHelper.Write(writer, MainEntry59);
		BinaryHelper.Write(writer, MainEntry60);
		BinaryHelper.Write(writer, MainEntry61);
		BinaryHelper.Write(writer, MainEntry62);
		BinaryHelper.Write(writer, MainEntry63);
		BinaryHelper.Write(writer, MainEntry64);
		BinaryHelper.Write(writer, MainEntry65);
		BinaryHelper.Write(writer, MainEntry66);
		BinaryHelper.Write(writer, MainEntry67);
		BinaryHelper.Write(writer, MainEntry68);
		BinaryHelper.Write(writer, MainEntry69);
		BinaryHelper.Write(writer, MainEntry70);
		BinaryHelper.Write(writer, MainEntry71);
		BinaryHelper.Write(writer, MainEntry72);
		BinaryHelper.Write(writer, MainEntry73);
		BinaryHelper.Write(writer, MainEntry74);
		BinaryHelper.Write(writer, MainEntry75);
		BinaryHelper.Write(writer, MainEntry76);
		BinaryHelper.Write(writer, MainEntry77);
		BinaryHelper.Write(writer, MainEntry78);
		BinaryHelper.Write(writer, MainEntry79);
		BinaryHelper.Write(writer, MainEntry80);
		BinaryHelper.Write(writer, MainEntry81);
		BinaryHelper.Write(writer, MainEntry82);
		BinaryHelper.Write(writer, MainEntry83);
		BinaryHelper.Write(writer, MainEntry84);
		BinaryHelper.Write(writer, MainEntry85);
		BinaryHelper.Write(writer, MainEntry86);
		BinaryHelper.Write(writer, MainEntry87);
		BinaryHelper.Write(writer, MainEntry88);
		BinaryHelper.Write(writer, MainEntry89);
		BinaryHelper.Write(writer, MainEntry90);
		BinaryHelper.Write(writer, MainEntry91);
		BinaryHelper.Write(writer, MainEntry92);
		BinaryHelper.Write(writer, MainEntry93);
		BinaryHelper.Write(writer, MainEntry94);
		BinaryHelper.Write(writer, MainEntry95);
		BinaryHelper.Write(writer, MainEntry96);
		BinaryHelper.Write(writer, MainEntry97);
		BinaryHelper.Write(writer, MainEntry98);
		BinaryHelper.Write(writer, MainEntry99);
		BinaryHelper.Write(writer, MainEntry100);
		BinaryHelper.Write(writer, MainEntry101);
		BinaryHelper.Write(writer, MainEntry102);
		BinaryHelper.Write(writer, MainEntry103);
		BinaryHelper.Write(writer, MainEntry104);
		BinaryHelper.Write(writer, MainEntry105);
		BinaryHelper.Write(writer, MainEntry106);
		BinaryHelper.Write(writer, MainEntry107);
		BinaryHelper.Write(writer, MainEntry108);
		BinaryHelper.Write(writer, MainEntry109);
		BinaryHelper.Write(writer, MainEntry110);
		BinaryHelper.Write(writer, MainEntry111);
		BinaryHelper.Write(writer, MainEntry112);
		BinaryHelper.Write(writer, MainEntry113);
		BinaryHelper.Write(writer, MainEntry114);
		BinaryHelper.Write(writer, MainEntry115);
		BinaryHelper.Write(writer, MainEntry116);
		BinaryHelper.Write(writer, MainEntry117);
		BinaryHelper.Write(writer, MainEntry118);
		BinaryHelper.Write(writer, MainEntry119);
		BinaryHelper.Write(writer, MainEntry120);
		BinaryHelper.Write(writer, MainEntry121);
		BinaryHelper.Write(writer, MainEntry122);
		BinaryHelper.Write(writer, MainEntry123);
		BinaryHelper.Write(writer, MainEntry124);
		BinaryHelper.Write(writer, MainEntry125);
		BinaryHelper.Write(writer, MainEntry126);
		BinaryHelper.Write(writer, MainEntry127);
		BinaryHelper.Write(writer, MainEntry128);
		BinaryHelper.Write(writer, MainEntry129);
		BinaryHelper.Write(writer, MainEntry130);
		BinaryHelper.Write(writer, MainEntry131);
		BinaryHelper.Write(writer, MainEntry132);
		BinaryHelper.Write(writer, MainEntry133);
		BinaryHelper.Write(writer, MainEntry134);
		BinaryHelper.Write(writer, MainEntry135);
		BinaryHelper.Write(writer, MainEntry136);
		BinaryHelper.Write(writer, MainEntry137);
		BinaryHelper.Write(writer, MainEntry138);
		BinaryHelper.Write(writer, MainEntry139);
		BinaryHelper.Write(writer, MainEntry140);
		BinaryHelper.Write(writer, MainEntry141);
		BinaryHelper.Write(writer, MainEntry142);
		BinaryHelper.Write(writer, MainEntry143);
		BinaryHelper.Write(writer, MainEntry144);
		BinaryHelper.Write(writer, MainEntry145);
		BinaryHelper.Write(writer, MainEntry146);
		BinaryHelper.Write(writer, MainEntry147);
		BinaryHelper.Write(writer, MainEntry148);
		BinaryHelper.Write(writer, MainEntry149);
		BinaryHelper.Write(writer, MainEntry150);
		BinaryHelper.Write(writer, MainEntry151);
		BinaryHelper.Write(writer, MainEntry152);
		BinaryHelper.Write(writer, MainEntry153);
		BinaryHelper.Write(writer, MainEntry154);
		BinaryHelper.Write(writer, MainEntry155);
		BinaryHelper.Write(writer, MainEntry156);
		BinaryHelper.Write(writer, MainEntry157);
		BinaryHelper.Write(writer, MainEntry158);
		BinaryHelper.Write(writer, MainEntry159);
		BinaryHelper.Write(writer, MainEntry160);
		BinaryHelper.Write(writer, MainEntry161);
		BinaryHelper.Write(writer, MainEntry162);
		BinaryHelper.Write(writer, MainEntry163);
		BinaryHelper.Write(writer, MainEntry164);
		BinaryHelper.Write(writer, MainEntry165);
		BinaryHelper.Write(writer, MainEntry166);
		BinaryHelper.Write(writer, MainEntry167);
		BinaryHelper.Write(writer, MainEntry168);
		BinaryHelper.Write(writer, MainEntry169);
		BinaryHelper.Write(writer, MainEntry170);
		BinaryHelper.Write(writer, MainEntry171);
		BinaryHelper.Write(writer, MainEntry172);
		BinaryHelper.Write(writer, MainEntry173);
		BinaryHelper.Write(writer, MainEntry174);
		BinaryHelper.Write(writer, MainEntry175);
		BinaryHelper.Write(writer, MainEntry176);
		BinaryHelper.Write(writer, MainEntry177);
		BinaryHelper.Write(writer, MainEntry178);
		BinaryHelper.Write(writer, MainEntry179);
		BinaryHelper.Write(writer, MainEntry180);
		BinaryHelper.Write(writer, MainEntry181);
		BinaryHelper.Write(writer, MainEntry182);
		BinaryHelper.Write(writer, MainEntry183);
		BinaryHelper.Write(writer, MainEntry184);
		BinaryHelper.Write(writer, MainEntry185);
		BinaryHelper.Write(writer, MainEntry186);
	}

	/// <summary>
	/// Reads FirstExtEntry1 to FirstExtEntry30 through BinaryHelper.ReadDoubleWord. ReadBody calls
	/// it only when Revision is at least 217.
	/// </summary>
	private void ReadFirstExtension(BinaryReader reader)
	{
		FirstExtEntry1 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry2 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry3 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry4 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry5 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry6 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry7 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry8 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry9 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry10 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry11 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry12 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry13 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry14 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry15 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry16 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry17 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry18 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry19 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry20 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry21 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry22 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry23 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry24 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry25 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry26 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry27 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry28 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry29 = BinaryHelper.ReadDoubleWord(reader);
		FirstExtEntry30 = BinaryHelper.ReadDoubleWord(reader);
	}

	/// <summary>
	/// Writes the 30 FirstExtEntry values in read order. WriteBody calls it under the same Revision
	/// &gt;= 217 gate as the read.
	/// </summary>
	private void WriteFirstExtension(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, FirstExtEntry1);
		BinaryHelper.Write(writer, FirstExtEntry2);
		BinaryHelper.Write(writer, FirstExtEntry3);
		BinaryHelper.Write(writer, FirstExtEntry4);
		BinaryHelper.Write(writer, FirstExtEntry5);
		BinaryHelper.Write(writer, FirstExtEntry6);
		BinaryHelper.Write(writer, FirstExtEntry7);
		BinaryHelper.Write(writer, FirstExtEntry8);
		BinaryHelper.Write(writer, FirstExtEntry9);
		BinaryHelper.Write(writer, FirstExtEntry10);
		BinaryHelper.Write(writer, FirstExtEntry11);
		BinaryHelper.Write(writer, FirstExtEntry12);
		BinaryHelper.Write(writer, FirstExtEntry13);
		BinaryHelper.Write(writer, FirstExtEntry14);
		BinaryHelper.Write(writer, FirstExtEntry15);
		BinaryHelper.Write(writer, FirstExtEntry16);
		BinaryHelper.Write(writer, FirstExtEntry17);
		BinaryHelper.Write(writer, FirstExtEntry18);
		BinaryHelper.Write(writer, FirstExtEntry19);
		BinaryHelper.Write(writer, FirstExtEntry20);
		BinaryHelper.Write(writer, FirstExtEntry21);
		BinaryHelper.Write(writer, FirstExtEntry22);
		BinaryHelper.Write(writer, FirstExtEntry23);
		BinaryHelper.Write(writer, FirstExtEntry24);
		BinaryHelper.Write(writer, FirstExtEntry25);
		BinaryHelper.Write(writer, FirstExtEntry26);
		BinaryHelper.Write(writer, FirstExtEntry27);
		BinaryHelper.Write(writer, FirstExtEntry28);
		BinaryHelper.Write(writer, FirstExtEntry29);
		BinaryHelper.Write(writer, FirstExtEntry30);
	}

	/// <summary>
	/// Reads SecondExtEntry1 to SecondExtEntry56 through BinaryHelper.ReadDoubleWord. ReadBody
	/// calls it only when Revision is at least 257, which also implies the first extension was
	/// read.
	/// </summary>
	private void ReadSecondExtension(BinaryReader reader)
	{
		SecondExtEntry1 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry2 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry3 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry4 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry5 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry6 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry7 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry8 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry9 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry10 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry11 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry12 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry13 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry14 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry15 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry16 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry17 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry18 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry19 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry20 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry21 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry22 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry23 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry24 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry25 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry26 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry27 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry28 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry29 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry30 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry31 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry32 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry33 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry34 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry35 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry36 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry37 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry38 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry39 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry40 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry41 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry42 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry43 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry44 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry45 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry46 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry47 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry48 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry49 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry50 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry51 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry52 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry53 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry54 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry55 = BinaryHelper.ReadDoubleWord(reader);
		SecondExtEntry56 = BinaryHelper.ReadDoubleWord(reader);
	}

	/// <summary>
	/// Writes the 56 SecondExtEntry values in read order, under WriteBody's Revision &gt;= 257
	/// gate.
	/// </summary>
	private void WriteSecondExtension(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, SecondExtEntry1);
		BinaryHelper.Write(writer, SecondExtEntry2);
		BinaryHelper.Write(writer, SecondExtEntry3);
		BinaryHelper.Write(writer, SecondExtEntry4);
		BinaryHelper.Write(writer, SecondExtEntry5);
		BinaryHelper.Write(writer, SecondExtEntry6);
		BinaryHelper.Write(writer, SecondExtEntry7);
		BinaryHelper.Write(writer, SecondExtEntry8);
		BinaryHelper.Write(writer, SecondExtEntry9);
		BinaryHelper.Write(writer, SecondExtEntry10);
		BinaryHelper.Write(writer, SecondExtEntry11);
		BinaryHelper.Write(writer, SecondExtEntry12);
		BinaryHelper.Write(writer, SecondExtEntry13);
		BinaryHelper.Write(writer, SecondExtEntry14);
		BinaryHelper.Write(writer, SecondExtEntry15);
		BinaryHelper.Write(writer, SecondExtEntry16);
		BinaryHelper.Write(writer, SecondExtEntry17);
		BinaryHelper.Write(writer, SecondExtEntry18);
		BinaryHelper.Write(writer, SecondExtEntry19);
		BinaryHelper.Write(writer, SecondExtEntry20);
		BinaryHelper.Write(writer, SecondExtEntry21);
		BinaryHelper.Write(writer, SecondExtEntry22);
		BinaryHelper.Write(writer, SecondExtEntry23);
		BinaryHelper.Write(writer, SecondExtEntry24);
		BinaryHelper.Write(writer, SecondExtEntry25);
		BinaryHelper.Write(writer, SecondExtEntry26);
		BinaryHelper.Write(writer, SecondExtEntry27);
		BinaryHelper.Write(writer, SecondExtEntry28);
		BinaryHelper.Write(writer, SecondExtEntry29);
		BinaryHelper.Write(writer, SecondExtEntry30);
		BinaryHelper.Write(writer, SecondExtEntry31);
		BinaryHelper.Write(writer, SecondExtEntry32);
		BinaryHelper.Write(writer, SecondExtEntry33);
		BinaryHelper.Write(writer, SecondExtEntry34);
		BinaryHelper.Write(writer, SecondExtEntry35);
		BinaryHelper.Write(writer, SecondExtEntry36);
		BinaryHelper.Write(writer, SecondExtEntry37);
		BinaryHelper.Write(writer, SecondExtEntry38);
		BinaryHelper.Write(writer, SecondExtEntry39);
		BinaryHelper.Write(writer, SecondExtEntry40);
		BinaryHelper.Write(writer, SecondExtEntry41);
		BinaryHelper.Write(writer, SecondExtEntry42);
		BinaryHelper.Write(writer, SecondExtEntry43);
		BinaryHelper.Write(writer, SecondExtEntry44);
		BinaryHelper.Write(writer, SecondExtEntry45);
		BinaryHelper.Write(writer, SecondExtEntry46);
		BinaryHelper.Write(writer, SecondExtEntry47);
		BinaryHelper.Write(writer, SecondExtEntry48);
		BinaryHelper.Write(writer, SecondExtEntry49);
		BinaryHelper.Write(writer, SecondExtEntry50);
		BinaryHelper.Write(writer, SecondExtEntry51);
		BinaryHelper.Write(writer, SecondExtEntry52);
		BinaryHelper.Write(writer, SecondExtEntry53);
		BinaryHelper.Write(writer, SecondExtEntry54);
		BinaryHelper.Write(writer, SecondExtEntry55);
		BinaryHelper.Write(writer, SecondExtEntry56);
	}

	/// <summary>
	/// Reads ThirdExtEntry1 to ThirdExtEntry56 through BinaryHelper.ReadDoubleWord. ReadBody calls
	/// it only when Revision is at least 268, after both earlier extensions.
	/// </summary>
	private void ReadThirdExtension(BinaryReader reader)
	{
		ThirdExtEntry1 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry2 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry3 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry4 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry5 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry6 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry7 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry8 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry9 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry10 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry11 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry12 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry13 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry14 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry15 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry16 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry17 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry18 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry19 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry20 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry21 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry22 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry23 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry24 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry25 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry26 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry27 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry28 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry29 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry30 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry31 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry32 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry33 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry34 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry35 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry36 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry37 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry38 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry39 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry40 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry41 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry42 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry43 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry44 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry45 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry46 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry47 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry48 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry49 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry50 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry51 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry52 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry53 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry54 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry55 = BinaryHelper.ReadDoubleWord(reader);
		ThirdExtEntry56 = BinaryHelper.ReadDoubleWord(reader);
	}

	/// <summary>
	/// Writes the 56 ThirdExtEntry values in read order, under WriteBody's Revision &gt;= 268 gate.
	/// </summary>
	private void WriteThirdExtension(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, ThirdExtEntry1);
		BinaryHelper.Write(writer, ThirdExtEntry2);
		BinaryHelper.Write(writer, ThirdExtEntry3);
		BinaryHelper.Write(writer, ThirdExtEntry4);
		BinaryHelper.Write(writer, ThirdExtEntry5);
		BinaryHelper.Write(writer, ThirdExtEntry6);
		BinaryHelper.Write(writer, ThirdExtEntry7);
		BinaryHelper.Write(writer, ThirdExtEntry8);
		BinaryHelper.Write(writer, ThirdExtEntry9);
		BinaryHelper.Write(writer, ThirdExtEntry10);
		BinaryHelper.Write(writer, ThirdExtEntry11);
		BinaryHelper.Write(writer, ThirdExtEntry12);
		BinaryHelper.Write(writer, ThirdExtEntry13);
		BinaryHelper.Write(writer, ThirdExtEntry14);
		BinaryHelper.Write(writer, ThirdExtEntry15);
		BinaryHelper.Write(writer, ThirdExtEntry16);
		BinaryHelper.Write(writer, ThirdExtEntry17);
		BinaryHelper.Write(writer, ThirdExtEntry18);
		BinaryHelper.Write(writer, ThirdExtEntry19);
		BinaryHelper.Write(writer, ThirdExtEntry20);
		BinaryHelper.Write(writer, ThirdExtEntry21);
		BinaryHelper.Write(writer, ThirdExtEntry22);
		BinaryHelper.Write(writer, ThirdExtEntry23);
		BinaryHelper.Write(writer, ThirdExtEntry24);
		BinaryHelper.Write(writer, ThirdExtEntry25);
		BinaryHelper.Write(writer, ThirdExtEntry26);
		BinaryHelper.Write(writer, ThirdExtEntry27);
		BinaryHelper.Write(writer, ThirdExtEntry28);
		BinaryHelper.Write(writer, ThirdExtEntry29);
		BinaryHelper.Write(writer, ThirdExtEntry30);
		BinaryHelper.Write(writer, ThirdExtEntry31);
		BinaryHelper.Write(writer, ThirdExtEntry32);
		BinaryHelper.Write(writer, ThirdExtEntry33);
		BinaryHelper.Write(writer, ThirdExtEntry34);
		BinaryHelper.Write(writer, ThirdExtEntry35);
		BinaryHelper.Write(writer, ThirdExtEntry36);
		BinaryHelper.Write(writer, ThirdExtEntry37);
		BinaryHelper.Write(writer, ThirdExtEntry38);
		BinaryHelper.Write(writer, ThirdExtEntry39);
		BinaryHelper.Write(writer, ThirdExtEntry40);
		BinaryHelper.Write(writer, ThirdExtEntry41);
		BinaryHelper.Write(writer, ThirdExtEntry42);
		BinaryHelper.Write(writer, ThirdExtEntry43);
		BinaryHelper.Write(writer, ThirdExtEntry44);
		BinaryHelper.Write(writer, ThirdExtEntry45);
		BinaryHelper.Write(writer, ThirdExtEntry46);
		BinaryHelper.Write(writer, ThirdExtEntry47);
		BinaryHelper.Write(writer, ThirdExtEntry48);
		BinaryHelper.Write(writer, ThirdExtEntry49);
		BinaryHelper.Write(writer, ThirdExtEntry50);
		BinaryHelper.Write(writer, ThirdExtEntry51);
		BinaryHelper.Write(writer, ThirdExtEntry52);
		BinaryHelper.Write(writer, ThirdExtEntry53);
		BinaryHelper.Write(writer, ThirdExtEntry54);
		BinaryHelper.Write(writer, ThirdExtEntry55);
		BinaryHelper.Write(writer, ThirdExtEntry56);
	}

	/// <summary>
	/// Reads the last optional block, 152 raw bytes. ReadBody calls it only when Revision is at
	/// least 274.
	/// </summary>
	private void ReadPayload(BinaryReader reader)
	{
		// If the stream ends early, ReadBytes returns fewer than 152 bytes, and WritePayload then
		// writes only those bytes.
		PayloadBytes = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes PayloadBytes as stored, with no length check. Any array length assigned here changes
	/// the size of the written record.
	/// </summary>
	private void WritePayload(BinaryWriter writer)
	{
		writer.Write(PayloadBytes);
	}

	/// <summary>
	/// Reads the whole record in one forward pass. Each section is read directly after the previous
	/// one, with a separate word between the first three sections. Revision must already be set by
	/// ReadHeader before the gates below check it.
	/// </summary>
	protected override void ReadBody(BinaryReader reader)
	{
		ReadHeader(reader);
		// SectionOne sits between the header and the trailer. It is read on its own, not as part
		// of either section method.
		SectionOne = BinaryHelper.ReadWord(reader);
		ReadTrailer(reader);
		// SectionTwo separates the trailer from the extra block.
		SectionTwo = BinaryHelper.ReadWord(reader);
		ReadExtra(reader);
		// SectionThree sits right before the main entries.
		SectionThree = BinaryHelper.ReadWord(reader);
		ReadMainEntries(reader);
		// The thresholds rise in order (217, 257, 268, 274), so a block is read only if every
		// earlier block was. For example, Revision 260 reads the first and second extensions but
		// not the third extension or the payload. Revision 216 reads none of them.
		if (Revision >= 217)
		{
			ReadFirstExtension(reader);
		}
		// This is a separate if, not an else-if, so a revision above 257 reads both the first and
		// the second extension.
		if (Revision >= 257)
		{
			ReadSecondExtension(reader);
		}
		if (Revision >= 268)
		{
			ReadThirdExtension(reader);
		}
		// Only revisions of 274 or more carry the 152-byte payload. Below that, PayloadBytes is
		// not assigned by this method.
		if (Revision >= 274)
		{
			ReadPayload(reader);
		}
	}

	/// <summary>
	/// Writes the record in exactly ReadBody's order and with the same Revision gates. Revision is
	/// checked at write time, so changing it after a read changes which optional blocks are
	/// emitted. A block switched on this way is written from whatever its fields currently hold.
	/// </summary>
	protected override void WriteBody(BinaryWriter writer)
	{
		// The header goes first, so the Revision written here agrees with the gates used below.
		WriteHeader(writer);
		BinaryHelper.Write(writer, SectionOne);
		WriteTrailer(writer);
		BinaryHelper.Write(writer, SectionTwo);
		WriteExtra(writer);
		BinaryHelper.Write(writer, SectionThree);
		// The main entries are written unconditionally, just as ReadBody reads them.
		WriteMainEntries(writer);
		// This is the same threshold as the read path. If the two drift apart, the bytes written
		// will not parse back into the same fields.
		if (Revision >= 217)
		{
			WriteFirstExtension(writer);
		}
		if (Revision >= 257)
		{
			WriteSecondExtension(writer);
		}
		if (Revision >= 268)
		{
			WriteThirdExtension(writer);
		}
		// Both paths use the same 274 threshold. Raising Revision to 274 or more on a record read
		// at a lower revision makes this call write PayloadBytes, which then needs a non-null
		// array.
		if (Revision >= 274)
		{
			WritePayload(writer);
		}
	}

	/// <summary>
	/// For 44 odd-numbered main entries, adds delta to each entry whose value is strictly greater
	/// than position. All other fields, the even-numbered entries and the extension entries stay as
	/// they are. Each field is checked and updated on its own, so the order of the checks does not
	/// change the result. Example with position 1000 and delta 50: 1200 becomes 1250, while 1000
	/// and 900 stay the same.
	/// </summary>
	public void AdvanceTimers(long position, long delta)
	{
		// The comparison is strict, so an entry exactly equal to position is not shifted. A
		// negative delta moves the qualifying entries back by that amount instead.
		if (MainEntry27 > position)
		{
			MainEntry27 += delta;
		}
		if (MainEntry101 > position)
		{
			MainEntry101 += delta;
		}
		if (MainEntry39 > position)
		{
			MainEntry39 += delta;
		}
		if (MainEntry97 > position)
		{
			MainEntry97 += delta;
		}
		if (MainEntry37 > position)
		{
			MainEntry37 += delta;
		}
		if (MainEntry35 > position)
		{
			MainEntry35 += delta;
		}
		if (MainEntry119 > position)
		{
			MainEntry119 += delta;
		}
		if (MainEntry41 > position)
		{
			MainEntry41 += delta;
		}
		if (MainEntry33 > position)
		{
			MainEntry33 += delta;
		}
		if (MainEntry115 > position)
		{
			MainEntry115 += delta;
		}
		// Each test compares the field's current value against position. A field shifted earlier
		// in this method does not change how any other field is tested.
		if (MainEntry171 > position)
		{
			MainEntry171 += delta;
		}
		if (MainEntry85 > position)
		{
			MainEntry85 += delta;
		}
		if (MainEntry87 > position)
		{
			MainEntry87 += delta;
		}
		if (MainEntry45 > position)
		{
			MainEntry45 += delta;
		}
		if (MainEntry47 > position)
		{
			MainEntry47 += delta;
		}
		if (MainEntry111 > position)
		{
			MainEntry111 += delta;
		}
		if (MainEntry83 > position)
		{
			MainEntry83 += delta;
		}
		if (MainEntry81 > position)
		{
			MainEntry81 += delta;
		}
		if (MainEntry75 > position)
		{
			MainEntry75 += delta;
		}
		if (MainEntry43 > position)
		{
			MainEntry43 += delta;
		}
		if (MainEntry139 > position)
		{
			MainEntry139 += delta;
		}
		if (MainEntry125 > position)
		{
			MainEntry125 += delta;
		}
		if (MainEntry109 > position)
		{
			MainEntry109 += delta;
		}
		if (MainEntry149 > position)
		{
			MainEntry149 += delta;
		}
		if (MainEntry169 > position)
		{
			MainEntry169 += delta;
		}
		if (MainEntry107 > position)
		{
			MainEntry107 += delta;
		}
		if (MainEntry105 > position)
		{
			MainEntry105 += delta;
		}
		if (MainEntry145 > position)
		{
			MainEntry145 += delta;
		}
		if (MainEntry183 > position)
		{
			MainEntry183 += delta;
		}
		if (MainEntry49 > position)
		{
			MainEntry49 += delta;
		}
		if (MainEntry141 > position)
		{
			MainEntry141 += delta;
		}
		if (MainEntry121 > position)
		{
			MainEntry121 += delta;
		}
		if (MainEntry55 > position)
		{
			MainEntry55 += delta;
		}
		if (MainEntry59 > position)
		{
			MainEntry59 += delta;
		}
		if (MainEntry57 > position)
		{
			MainEntry57 += delta;
		}
		if (MainEntry53 > position)
		{
			MainEntry53 += delta;
		}
		if (MainEntry61 > position)
		{
			MainEntry61 += delta;
		}
		if (MainEntry67 > position)
		{
			MainEntry67 += delta;
		}
		if (MainEntry89 > position)
		{
			MainEntry89 += delta;
		}
		if (MainEntry103 > position)
		{
			MainEntry103 += delta;
		}
		if (MainEntry31 > position)
		{
			MainEntry31 += delta;
		}
		if (MainEntry63 > position)
		{
			MainEntry63 += delta;
		}
		if (MainEntry65 > position)
		{
			MainEntry65 += delta;
		}
		if (MainEntry51 > position)
		{
			// MainEntry51 is the last of the 44 adjusted fields. The changed values reach the
			// stream only when WriteBody runs afterwards.
			MainEntry51 += delta;
		}
	}

	/// <summary>
	/// The constructor sets no fields. The record's contents come from ReadBody or from direct
	/// assignment before WriteBody runs.
	/// </summary>
	public BinaryRecord()
	{
	}
}
