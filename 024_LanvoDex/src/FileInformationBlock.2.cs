/*
 * Reads and writes a fixed-order binary header record field by field, and shifts a chosen set of
 * stored offsets when bytes are inserted. ReadRecord and WriteRecord are the overrides of Node.
 * Each calls its section helpers in the same sequence: base fields, a count, the words block, a
 * count, the longs block, a count, then the Fc/Lcb pair sections. Version decides how many of the
 * later pair sections are present, and the checks are cumulative. Every Read helper has a Write
 * twin that emits the same fields in the same order. Any change to one side must be made on the
 * other, or a written record will no longer read back.
 */
using System.IO;

internal partial class FileInformationBlock : Node
{
    /// <summary>
    /// Views a single bit of Flags2 as a boolean. The getter and setter touch only that bit, so the
    /// other fifteen bits of the 16-bit word keep their values.
    /// </summary>
    public bool HasExtendedFlag
    {
        get
        {
            // 512 is 0x200, which is bit 9. The mask isolates that bit, and comparing the result
            // with the mask itself gives true only when the bit is set.
            return (Flags2 & 512) == 512;
        }
        set
        {
            if (value)
            {
                // OR-ing in the mask sets bit 9 and leaves every other bit as it was. Setting an
                // already-set bit changes nothing.
                Flags2 |= 512;
            }
            else
            {
                // 65023 is 0xFFFF minus 512, which is 0xFDFF: all sixteen bits except bit 9.
                // AND-ing with it clears only that bit. For example, 0x0301 becomes 0x0101.
                Flags2 &= 65023;
            }
        }
    }

    /// <summary>
    /// Reads the leading fields of the record in their stored order, mixing BinaryHelper calls with
    /// direct BinaryReader calls on the same reader. Both advance one shared stream position, so
    /// their order must stay exactly as written. The order must also match WriteBase.
    /// </summary>
    private void ReadBase(BinaryReader reader)
    {
        // The seven fields from Identifier to BackVersion go through BinaryHelper.ReadUInt16.
        // Version is read here, before anything that depends on it, because ReadRecord later tests
        // it to decide which optional sections follow.
        Identifier = BinaryHelper.ReadUInt16(reader);
        Version = BinaryHelper.ReadUInt16(reader);
        Unused = BinaryHelper.ReadUInt16(reader);
        LanguageId = BinaryHelper.ReadUInt16(reader);
        NextPage = BinaryHelper.ReadUInt16(reader);
        Flags2 = BinaryHelper.ReadUInt16(reader);
        BackVersion = BinaryHelper.ReadUInt16(reader);
        // Key is read directly as a 4-byte little-endian signed integer, not through the helper.
        // At end of stream BinaryReader throws EndOfStreamException.
        Key = reader.ReadInt32();
        // CreatorEnvironment and ByteFlags are single raw bytes, one each.
        CreatorEnvironment = reader.ReadByte();
        ByteFlags = reader.ReadByte();
        // ReadBytes returns a shorter array if the stream ends before 12 bytes are available. The
        // matching write then emits fewer bytes, and everything written after it shifts.
        BaseReserved = reader.ReadBytes(12);
    }

    /// <summary>
    /// Writes the same fields as ReadBase in the same order and through the same kinds of calls. A
    /// record read and then written unchanged reproduces this part, provided BinaryHelper's write
    /// is the counterpart of its read.
    /// </summary>
    private void WriteBase(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Identifier);
        BinaryHelper.Write(writer, Version);
        BinaryHelper.Write(writer, Unused);
        BinaryHelper.Write(writer, LanguageId);
        BinaryHelper.Write(writer, NextPage);
        BinaryHelper.Write(writer, Flags2);
        BinaryHelper.Write(writer, BackVersion);
        // Key is written with BinaryWriter's own overload for its type. For the round trip to
        // hold, that overload must write the same four bytes that ReadInt32 consumed.
        writer.Write(Key);
        writer.Write(CreatorEnvironment);
        writer.Write(ByteFlags);
        // Writing a byte array emits its full current length. The 12-byte layout therefore holds
        // only if BaseReserved still has 12 elements. If it were null, BinaryWriter would throw
        // ArgumentNullException.
        writer.Write(BaseReserved);
    }

    /// <summary>
    /// Reads the block that follows WordCount. Its size is fixed here at 26 raw bytes plus one
    /// helper-read value, and WordCount does not change it.
    /// </summary>
    private void ReadWords(BinaryReader reader)
    {
        // The 26 bytes are kept as an opaque array and written back unchanged by WriteWords.
        ReservedWords = reader.ReadBytes(26);
        // FarEastLanguageId comes after the reserved bytes, so it is the final value of this
        // block.
        FarEastLanguageId = BinaryHelper.ReadUInt16(reader);
    }

    /// <summary>
    /// Mirror of ReadWords: the reserved bytes are written first, then FarEastLanguageId.
    /// </summary>
    private void WriteWords(BinaryWriter writer)
    {
        writer.Write(ReservedWords);
        BinaryHelper.Write(writer, FarEastLanguageId);
    }

    /// <summary>
    /// Reads the block that follows LongCount. In order it reads one helper value (LastByte), 8 raw
    /// bytes, eight 4-byte signed lengths (32 bytes) and 44 trailing raw bytes. The layout is fixed
    /// and does not consult LongCount.
    /// </summary>
    private void ReadLongs(BinaryReader reader)
    {
        // LastByte is the only value in this block that goes through BinaryHelper; everything
        // after it uses BinaryReader directly.
        LastByte = BinaryHelper.ReadUInt32(reader);
        ReservedLongs = reader.ReadBytes(8);
        // The eight lengths from TextLength to HeaderTextboxLength are consecutive Int32 reads, so
        // their order defines which stored slot each property maps to.
        TextLength = reader.ReadInt32();
        FootnoteLength = reader.ReadInt32();
        HeaderLength = reader.ReadInt32();
        ReservedLength = reader.ReadInt32();
        CommentLength = reader.ReadInt32();
        EndnoteLength = reader.ReadInt32();
        TextboxLength = reader.ReadInt32();
        HeaderTextboxLength = reader.ReadInt32();
        // The 44 trailing bytes are not interpreted. They are preserved so the block can be
        // written back at its original size.
        TrailingLongs = reader.ReadBytes(44);
    }

    /// <summary>
    /// Mirror of ReadLongs. The raw arrays are written at their current lengths, so resizing
    /// ReservedLongs or TrailingLongs moves every later field in the output.
    /// </summary>
    private void WriteLongs(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, LastByte);
        writer.Write(ReservedLongs);
        writer.Write(TextLength);
        writer.Write(FootnoteLength);
        writer.Write(HeaderLength);
        writer.Write(ReservedLength);
        writer.Write(CommentLength);
        writer.Write(EndnoteLength);
        writer.Write(TextboxLength);
        writer.Write(HeaderTextboxLength);
        // This ends the longs block; FcLcbCount follows it in WriteRecord.
        writer.Write(TrailingLongs);
    }

    /// <summary>
    /// Reads the first Fc/Lcb section: 93 pairs numbered 00 to 92, which is 186 helper reads in
    /// all. Each pair is one Fc value followed by its Lcb value. This section is read whatever the
    /// Version, and AdvanceCounters later adjusts a subset of its Fc values.
    /// </summary>
    private void ReadFcLcb97(BinaryReader reader)
    {
        // Pairs are read in ascending index order, Fc first within each pair. The numeric suffix
        // therefore equals the pair's position in the section.
        Fc97_00 = BinaryHelper.ReadUInt32(reader);
        Lcb97_00 = BinaryHelper.ReadUInt32(reader);
        Fc97_01 = BinaryHelper.ReadUInt32(reader);
        Lcb97_01 = BinaryHelper.ReadUInt32(reader);
        Fc97_02 = BinaryHelper.ReadUInt32(reader);
        Lcb97_02 = BinaryHelper.ReadUInt32(reader);
        Fc97_03 = BinaryHelper.ReadUInt32(reader);
        Lcb97_03 = BinaryHelper.ReadUInt32(reader);
        Fc97_04 = BinaryHelper.ReadUInt32(reader);
        Lcb97_04 = BinaryHelper.ReadUInt32(reader);
        Fc97_05 = BinaryHelper.ReadUInt32(reader);
        Lcb97_05 = BinaryHelper.ReadUInt32(reader);
        Fc97_06 = BinaryHelper.ReadUInt32(reader);
        Lcb97_06 = BinaryHelper.ReadUInt32(reader);
        Fc97_07 = BinaryHelper.ReadUInt32(reader);
        Lcb97_07 = BinaryHelper.ReadUInt32(reader);
        Fc97_08 = BinaryHelper.ReadUInt32(reader);
        Lcb97_08 = BinaryHelper.ReadUInt32(reader);
        Fc97_09 = BinaryHelper.ReadUInt32(reader);
        Lcb97_09 = BinaryHelper.ReadUInt32(reader);
        Fc97_10 = BinaryHelper.ReadUInt32(reader);
        Lcb97_10 = BinaryHelper.ReadUInt32(reader);
        Fc97_11 = BinaryHelper.ReadUInt32(reader);
        Lcb97_11 = BinaryHelper.ReadUInt32(reader);
        Fc97_12 = BinaryHelper.ReadUInt32(reader);
        Lcb97_12 = BinaryHelper.ReadUInt32(reader);
        // Fc97_13 is among the offsets that AdvanceCounters shifts.
        Fc97_13 = BinaryHelper.ReadUInt32(reader);
        Lcb97_13 = BinaryHelper.ReadUInt32(reader);
        // Fc97_14 is not shifted by AdvanceCounters, although its neighbours 13 and 15 are. Which
        // indices move is fixed by that method's list, not by any pattern in this section.
        Fc97_14 = BinaryHelper.ReadUInt32(reader);
        Lcb97_14 = BinaryHelper.ReadUInt32(reader);
        Fc97_15 = BinaryHelper.ReadUInt32(reader);
        Lcb97_15 = BinaryHelper.ReadUInt32(reader);
        Fc97_16 = BinaryHelper.ReadUInt32(reader);
        Lcb97_16 = BinaryHelper.ReadUInt32(reader);
        Fc97_17 = BinaryHelper.ReadUInt32(reader);
        Lcb97_17 = BinaryHelper.ReadUInt32(reader);
        Fc97_18 = BinaryHelper.ReadUInt32(reader);
        Lcb97_18 = BinaryHelper.ReadUInt32(reader);
        Fc97_19 = BinaryHelper.ReadUInt32(reader);
        Lcb97_19 = BinaryHelper.ReadUInt32(reader);
        Fc97_20 = BinaryHelper.ReadUInt32(reader);
        Lcb97_20 = BinaryHelper.ReadUInt32(reader);
        Fc97_21 = BinaryHelper.ReadUInt32(reader);
        Lcb97_21 = BinaryHelper.ReadUInt32(reader);
        Fc97_22 = BinaryHelper.ReadUInt32(reader);
        Lcb97_22 = BinaryHelper.ReadUInt32(reader);
        Fc97_23 = BinaryHelper.ReadUInt32(reader);
        Lcb97_23 = BinaryHelper.ReadUInt32(reader);
        Fc97_24 = BinaryHelper.ReadUInt32(reader);
        Lcb97_24 = BinaryHelper.ReadUInt32(reader);
        Fc97_25 = BinaryHelper.ReadUInt32(reader);
        Lcb97_25 = BinaryHelper.ReadUInt32(reader);
        Fc97_26 = BinaryHelper.ReadUInt32(reader);
        Lcb97_26 = BinaryHelper.ReadUInt32(reader);
        Fc97_27 = BinaryHelper.ReadUInt32(reader);
        Lcb97_27 = BinaryHelper.ReadUInt32(reader);
        Fc97_28 = BinaryHelper.ReadUInt32(reader);
        Lcb97_28 = BinaryHelper.ReadUInt32(reader);
        Fc97_29 = BinaryHelper.ReadUInt32(reader);
        Lcb97_29 = BinaryHelper.ReadUInt32(reader);
        Fc97_30 = BinaryHelper.ReadUInt32(reader);
        Lcb97_30 = BinaryHelper.ReadUInt32(reader);
        Fc97_31 = BinaryHelper.ReadUInt32(reader);
        Lcb97_31 = BinaryHelper.ReadUInt32(reader);
        // Pairs 32 and 33 are both in AdvanceCounters' list. The offsets it adjusts fall between
        // indices 13 and 91.
        Fc97_32 = BinaryHelper.ReadUInt32(reader);
        Lcb97_32 = BinaryHelper.ReadUInt32(reader);
        Fc97_33 = BinaryHelper.ReadUInt32(reader);
        Lcb97_33 = BinaryHelper.ReadUInt32(reader);
        Fc97_34 = BinaryHelper.ReadUInt32(reader);
        Lcb97_34 = BinaryHelper.ReadUInt32(reader);
        Fc97_35 = BinaryHelper.ReadUInt32(reader);
        Lcb97_35 = BinaryHelper.ReadUInt32(reader);
        Fc97_36 = BinaryHelper.ReadUInt32(reader);
        Lcb97_36 = BinaryHelper.ReadUInt32(reader);
        Fc97_37 = BinaryHelper.ReadUInt32(reader);
        Lcb97_37 = BinaryHelper.ReadUInt32(reader);
        Fc97_38 = BinaryHelper.ReadUInt32(reader);
        Lcb97_38 = BinaryHelper.ReadUInt32(reader);
        Fc97_39 = BinaryHelper.ReadUInt32(reader);
        Lcb97_39 = BinaryHelper.ReadUInt32(reader);
        Fc97_40 = BinaryHelper.ReadUInt32(reader);
        Lcb97_40 = BinaryHelper.ReadUInt32(reader);
        Fc97_41 = BinaryHelper.ReadUInt32(reader);
        Lcb97_41 = BinaryHelper.ReadUInt32(reader);
        Fc97_42 = BinaryHelper.ReadUInt32(reader);
        Lcb97_42 = BinaryHelper.ReadUInt32(reader);
        Fc97_43 = BinaryHelper.ReadUInt32(reader);
        Lcb97_43 = BinaryHelper.ReadUInt32(reader);
        Fc97_44 = BinaryHelper.ReadUInt32(reader);
        Lcb97_44 = BinaryHelper.ReadUInt32(reader);
        Fc97_45 = BinaryHelper.ReadUInt32(reader);
        Lcb97_45 = BinaryHelper.ReadUInt32(reader);
        Fc97_46 = BinaryHelper.ReadUInt32(reader);
        Lcb97_46 = BinaryHelper.ReadUInt32(reader);
        Fc97_47 = BinaryHelper.ReadUInt32(reader);
        Lcb97_47 = BinaryHelper.ReadUInt32(reader);
        Fc97_48 = BinaryHelper.ReadUInt32(reader);
        Lcb97_48 = BinaryHelper.ReadUInt32(reader);
        Fc97_49 = BinaryHelper.ReadUInt32(reader);
        Lcb97_49 = BinaryHelper.ReadUInt32(reader);
        Fc97_50 = BinaryHelper.ReadUInt32(reader);
        Lcb97_50 = BinaryHelper.ReadUInt32(reader);
        Fc97_51 = BinaryHelper.ReadUInt32(reader);
        Lcb97_51 = BinaryHelper.ReadUInt32(reader);
        Fc97_52 = BinaryHelper.ReadUInt32(reader);
        Lcb97_52 = BinaryHelper.ReadUInt32(reader);
        Fc97_53 = BinaryHelper.ReadUInt32(reader);
        Lcb97_53 = BinaryHelper.ReadUInt32(reader);
        Fc97_54 = BinaryHelper.ReadUInt32(reader);
        Lcb97_54 = BinaryHelper.ReadUInt32(reader);
        Fc97_55 = BinaryHelper.ReadUInt32(reader);
        Lcb97_55 = BinaryHelper.ReadUInt32(reader);
        Fc97_56 = BinaryHelper.ReadUInt32(reader);
        Lcb97_56 = BinaryHelper.ReadUInt32(reader);
        Fc97_57 = BinaryHelper.ReadUInt32(reader);
        Lcb97_57 = BinaryHelper.ReadUInt32(reader);
        Fc97_58 = BinaryHelper.ReadUInt32(reader);
        Lcb97_58 = BinaryHelper.ReadUInt32(reader);
        Fc97_59 = BinaryHelper.ReadUInt32(reader);
        Lcb97_59 = BinaryHelper.ReadUInt32(reader);
        Fc97_60 = BinaryHelper.ReadUInt32(reader);
        Lcb97_60 = BinaryHelper.ReadUInt32(reader);
        Fc97_61 = BinaryHelper.ReadUInt32(reader);
        Lcb97_61 = BinaryHelper.ReadUInt32(reader);
        Fc97_62 = BinaryHelper.ReadUInt32(reader);
        Lcb97_62 = BinaryHelper.ReadUInt32(reader);
        Fc97_63 = BinaryHelper.ReadUInt32(reader);
        Lcb97_63 = BinaryHelper.ReadUInt32(reader);
        Fc97_64 = BinaryHelper.ReadUInt32(reader);
        Lcb97_64 = BinaryHelper.ReadUInt32(reader);
        Fc97_65 = BinaryHelper.ReadUInt32(reader);
        Lcb97_65 = BinaryHelper.ReadUInt32(reader);
        Fc97_66 = BinaryHelper.ReadUInt32(reader);
        Lcb97_66 = BinaryHelper.ReadUInt32(reader);
        Fc97_67 = BinaryHelper.ReadUInt32(reader);
        Lcb97_67 = BinaryHelper.ReadUInt32(reader);
        Fc97_68 = BinaryHelper.ReadUInt32(reader);
        Lcb97_68 = BinaryHelper.ReadUInt32(reader);
        Fc97_69 = BinaryHelper.ReadUInt32(reader);
        Lcb97_69 = BinaryHelper.ReadUInt32(reader);
        Fc97_70 = BinaryHelper.ReadUInt32(reader);
        Lcb97_70 = BinaryHelper.ReadUInt32(reader);
        Fc97_71 = BinaryHelper.ReadUInt32(reader);
        Lcb97_71 = BinaryHelper.ReadUInt32(reader);
        Fc97_72 = BinaryHelper.ReadUInt32(reader);
        Lcb97_72 = BinaryHelper.ReadUInt32(reader);
        Fc97_73 = BinaryHelper.ReadUInt32(reader);
        Lcb97_73 = BinaryHelper.ReadUInt32(reader);
        Fc97_74 = BinaryHelper.ReadUInt32(reader);
        Lcb97_74 = BinaryHelper.ReadUInt32(reader);
        Fc97_75 = BinaryHelper.ReadUInt32(reader);
        Lcb97_75 = BinaryHelper.ReadUInt32(reader);
        Fc97_76 = BinaryHelper.ReadUInt32(reader);
        Lcb97_76 = BinaryHelper.ReadUInt32(reader);
        Fc97_77 = BinaryHelper.ReadUInt32(reader);
        Lcb97_77 = BinaryHelper.ReadUInt32(reader);
        Fc97_78 = BinaryHelper.ReadUInt32(reader);
        Lcb97_78 = BinaryHelper.ReadUInt32(reader);
        Fc97_79 = BinaryHelper.ReadUInt32(reader);
        Lcb97_79 = BinaryHelper.ReadUInt32(reader);
        Fc97_80 = BinaryHelper.ReadUInt32(reader);
        Lcb97_80 = BinaryHelper.ReadUInt32(reader);
        Fc97_81 = BinaryHelper.ReadUInt32(reader);
        Lcb97_81 = BinaryHelper.ReadUInt32(reader);
        Fc97_82 = BinaryHelper.ReadUInt32(reader);
        Lcb97_82 = BinaryHelper.ReadUInt32(reader);
        Fc97_83 = BinaryHelper.ReadUInt32(reader);
        Lcb97_83 = BinaryHelper.ReadUInt32(reader);
        Fc97_84 = BinaryHelper.ReadUInt32(reader);
        Lcb97_84 = BinaryHelper.ReadUInt32(reader);
        Fc97_85 = BinaryHelper.ReadUInt32(reader);
        Lcb97_85 = BinaryHelper.ReadUInt32(reader);
        Fc97_86 = BinaryHelper.ReadUInt32(reader);
        Lcb97_86 = BinaryHelper.ReadUInt32(reader);
        Fc97_87 = BinaryHelper.ReadUInt32(reader);
        Lcb97_87 = BinaryHelper.ReadUInt32(reader);
        Fc97_88 = BinaryHelper.ReadUInt32(reader);
        Lcb97_88 = BinaryHelper.ReadUInt32(reader);
        Fc97_89 = BinaryHelper.ReadUInt32(reader);
        Lcb97_89 = BinaryHelper.ReadUInt32(reader);
        Fc97_90 = BinaryHelper.ReadUInt32(reader);
        Lcb97_90 = BinaryHelper.ReadUInt32(reader);
        Fc97_91 = BinaryHelper.ReadUInt32(reader);
        Lcb97_91 = BinaryHelper.ReadUInt32(reader);
        Fc97_92 = BinaryHelper.ReadUInt32(reader);
        // Pair 92 is the last of this section. Whatever comes next is read only if the Version
        // checks in ReadRecord pass.
        Lcb97_92 = BinaryHelper.ReadUInt32(reader);
    }

    /// <summary>
    /// Writes the 93 pairs back in the order ReadFcLcb97 read them. Any pair added, removed or
    /// reordered on one side must change identically on the other.
    /// </summary>
    private void WriteFcLcb97(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Fc97_00);
        BinaryHelper.Write(writer, Lcb97_00);
        BinaryHelper.Write(writer, Fc97_01);
        BinaryHelper.Write(writer, Lcb97_01);
        BinaryHelper.Write(writer, Fc97_02);
        BinaryHelper.Write(writer, Lcb97_02);
        BinaryHelper.Write(writer, Fc97_03);
        BinaryHelper.Write(writer, Lcb97_03);
        BinaryHelper.Write(writer, Fc97_04);
        BinaryHelper.Write(writer, Lcb97_04);
        BinaryHelper.Write(writer, Fc97_05);
        BinaryHelper.Write(writer, Lcb97_05);
        BinaryHelper.Write(writer, Fc97_06);
        BinaryHelper.Write(writer, Lcb97_06);
        BinaryHelper.Write(writer, Fc97_07);
        BinaryHelper.Write(writer, Lcb97_07);
        BinaryHelper.Write(writer, Fc97_08);
        BinaryHelper.Write(writer, Lcb97_08);
        BinaryHelper.Write(writer, Fc97_09);
        BinaryHelper.Write(writer, Lcb97_09);
        BinaryHelper.Write(writer, Fc97_10);
        BinaryHelper.Write(writer, Lcb97_10);
        BinaryHelper.Write(writer, Fc97_11);
        BinaryHelper.Write(writer, Lcb97_11);
        BinaryHelper.Write(writer, Fc97_12);
        BinaryHelper.Write(writer, Lcb97_12);
        BinaryHelper.Write(writer, Fc97_13);
        BinaryHelper.Write(writer, Lcb97_13);
        BinaryHelper.Write(writer, Fc97_14);
        BinaryHelper.Write(writer, Lcb97_14);
        BinaryHelper.Write(writer, Fc97_15);
        BinaryHelper.Write(writer, Lcb97_15);
        BinaryHelper.Write(writer, Fc97_16);
        BinaryHelper.Write(writer, Lcb97_16);
        BinaryHelper.Write(writer, Fc97_17);
        BinaryHelper.Write(writer, Lcb97_17);
        BinaryHelper.Write(writer, Fc97_18);
        BinaryHelper.Write(writer, Lcb97_18);
        BinaryHelper.Write(writer, Fc97_19);
        BinaryHelper.Write(writer, Lcb97_19);
        BinaryHelper.Write(writer, Fc97_20);
        BinaryHelper.Write(writer, Lcb97_20);
        BinaryHelper.Write(writer, Fc97_21);
        BinaryHelper.Write(writer, Lcb97_21);
        BinaryHelper.Write(writer, Fc97_22);
        BinaryHelper.Write(writer, Lcb97_22);
        BinaryHelper.Write(writer, Fc97_23);
        BinaryHelper.Write(writer, Lcb97_23);
        BinaryHelper.Write(writer, Fc97_24);
        BinaryHelper.Write(writer, Lcb97_24);
        BinaryHelper.Write(writer, Fc97_25);
        BinaryHelper.Write(writer, Lcb97_25);
        BinaryHelper.Write(writer, Fc97_26);
        BinaryHelper.Write(writer, Lcb97_26);
        BinaryHelper.Write(writer, Fc97_27);
        BinaryHelper.Write(writer, Lcb97_27);
        BinaryHelper.Write(writer, Fc97_28);
        BinaryHelper.Write(writer, Lcb97_28);
        BinaryHelper.Write(writer, Fc97_29);
        BinaryHelper.Write(writer, Lcb97_29);
        BinaryHelper.Write(writer, Fc97_30);
        BinaryHelper.Write(writer, Lcb97_30);
        BinaryHelper.Write(writer, Fc97_31);
        BinaryHelper.Write(writer, Lcb97_31);
        BinaryHelper.Write(writer, Fc97_32);
        BinaryHelper.Write(writer, Lcb97_32);
        BinaryHelper.Write(writer, Fc97_33);
        BinaryHelper.Write(writer, Lcb97_33);
        BinaryHelper.Write(writer, Fc97_34);
        BinaryHelper.Write(writer, Lcb97_34);
        BinaryHelper.Write(writer, Fc97_35);
        BinaryHelper.Write(writer, Lcb97_35);
        BinaryHelper.Write(writer, Fc97_36);
        BinaryHelper.Write(writer, Lcb97_36);
        BinaryHelper.Write(writer, Fc97_37);
        BinaryHelper.Write(writer, Lcb97_37);
        BinaryHelper.Write(writer, Fc97_38);
        BinaryHelper.Write(writer, Lcb97_38);
        BinaryHelper.Write(writer, Fc97_39);
        BinaryHelper.Write(writer, Lcb97_39);
        BinaryHelper.Write(writer, Fc97_40);
        BinaryHelper.Write(writer, Lcb97_40);
        BinaryHelper.Write(writer, Fc97_41);
        BinaryHelper.Write(writer, Lcb97_41);
        BinaryHelper.Write(writer, Fc97_42);
        BinaryHelper.Write(writer, Lcb97_42);
        BinaryHelper.Write(writer, Fc97_43);
        BinaryHelper.Write(writer, Lcb97_43);
        BinaryHelper.Write(writer, Fc97_44);
        BinaryHelper.Write(writer, Lcb97_44);
        BinaryHelper.Write(writer, Fc97_45);
        BinaryHelper.Write(writer, Lcb97_45);
        BinaryHelper.Write(writer, Fc97_46);
        BinaryHelper.Write(writer, Lcb97_46);
        BinaryHelper.Write(writer, Fc97_47);
        BinaryHelper.Write(writer, Lcb97_47);
        BinaryHelper.Write(writer, Fc97_48);
        BinaryHelper.Write(writer, Lcb97_48);
        BinaryHelper.Write(writer, Fc97_49);
        BinaryHelper.Write(writer, Lcb97_49);
        BinaryHelper.Write(writer, Fc97_50);
        BinaryHelper.Write(writer, Lcb97_50);
        BinaryHelper.Write(writer, Fc97_51);
        BinaryHelper.Write(writer, Lcb97_51);
        BinaryHelper.Write(writer, Fc97_52);
        BinaryHelper.Write(writer, Lcb97_52);
        BinaryHelper.Write(writer, Fc97_53);
        BinaryHelper.Write(writer, Lcb97_53);
        BinaryHelper.Write(writer, Fc97_54);
        BinaryHelper.Write(writer, Lcb97_54);
        BinaryHelper.Write(writer, Fc97_55);
        BinaryHelper.Write(writer, Lcb97_55);
        BinaryHelper.Write(writer, Fc97_56);
        BinaryHelper.Write(writer, Lcb97_56);
        BinaryHelper.Write(writer, Fc97_57);
        BinaryHelper.Write(writer, Lcb97_57);
        BinaryHelper.Write(writer, Fc97_58);
        BinaryHelper.Write(writer, Lcb97_58);
        BinaryHelper.Write(writer, Fc97_59);
        BinaryHelper.Write(writer, Lcb97_59);
        BinaryHelper.Write(writer, Fc97_60);
        BinaryHelper.Write(writer, Lcb97_60);
        BinaryHelper.Write(writer, Fc97_61);
        BinaryHelper.Write(writer, Lcb97_61);
        BinaryHelper.Write(writer, Fc97_62);
        BinaryHelper.Write(writer, Lcb97_62);
        BinaryHelper.Write(writer, Fc97_63);
        BinaryHelper.Write(writer, Lcb97_63);
        BinaryHelper.Write(writer, Fc97_64);
        BinaryHelper.Write(writer, Lcb97_64);
        BinaryHelper.Write(writer, Fc97_65);
        BinaryHelper.Write(writer, Lcb97_65);
        BinaryHelper.Write(writer, Fc97_66);
        BinaryHelper.Write(writer, Lcb97_66);
        BinaryHelper.Write(writer, Fc97_67);
        BinaryHelper.Write(writer, Lcb97_67);
        BinaryHelper.Write(writer, Fc97_68);
        BinaryHelper.Write(writer, Lcb97_68);
        BinaryHelper.Write(writer, Fc97_69);
        BinaryHelper.Write(writer, Lcb97_69);
        BinaryHelper.Write(writer, Fc97_70);
        BinaryHelper.Write(writer, Lcb97_70);
        BinaryHelper.Write(writer, Fc97_71);
        BinaryHelper.Write(writer, Lcb97_71);
        BinaryHelper.Write(writer, Fc97_72);
        BinaryHelper.Write(writer, Lcb97_72);
        BinaryHelper.Write(writer, Fc97_73);
        BinaryHelper.Write(writer, Lcb97_73);
        BinaryHelper.Write(writer, Fc97_74);
        BinaryHelper.Write(writer, Lcb97_74);
        BinaryHelper.Write(writer, Fc97_75);
        BinaryHelper.Write(writer, Lcb97_75);
        BinaryHelper.Write(writer, Fc97_76);
        BinaryHelper.Write(writer, Lcb97_76);
        BinaryHelper.Write(writer, Fc97_77);
        BinaryHelper.Write(writer, Lcb97_77);
        BinaryHelper.Write(writer, Fc97_78);
        BinaryHelper.Write(writer, Lcb97_78);
        BinaryHelper.Write(writer, Fc97_79);
        BinaryHelper.Write(writer, Lcb97_79);
        BinaryHelper.Write(writer, Fc97_80);
        BinaryHelper.Write(writer, Lcb97_80);
        BinaryHelper.Write(writer, Fc97_81);
        BinaryHelper.Write(writer, Lcb97_81);
        BinaryHelper.Write(writer, Fc97_82);
        BinaryHelper.Write(writer, Lcb97_82);
        BinaryHelper.Write(writer, Fc97_83);
        BinaryHelper.Write(writer, Lcb97_83);
        BinaryHelper.Write(writer, Fc97_84);
        BinaryHelper.Write(writer, Lcb97_84);
        BinaryHelper.Write(writer, Fc97_85);
        BinaryHelper.Write(writer, Lcb97_85);
        BinaryHelper.Write(writer, Fc97_86);
        BinaryHelper.Write(writer, Lcb97_86);
        BinaryHelper.Write(writer, Fc97_87);
        BinaryHelper.Write(writer, Lcb97_87);
        BinaryHelper.Write(writer, Fc97_88);
        BinaryHelper.Write(writer, Lcb97_88);
        BinaryHelper.Write(writer, Fc97_89);
        BinaryHelper.Write(writer, Lcb97_89);
        BinaryHelper.Write(writer, Fc97_90);
        BinaryHelper.Write(writer, Lcb97_90);
        BinaryHelper.Write(writer, Fc97_91);
        BinaryHelper.Write(writer, Lcb97_91);
        BinaryHelper.Write(writer, Fc97_92);
        // End of the first section. The write needs no count, because the section length is fixed
        // at 93 pairs.
        BinaryHelper.Write(writer, Lcb97_92);
    }

    /// <summary>
    /// Reads the second section: 15 pairs numbered 00 to 14, that is 30 helper reads. ReadRecord
    /// calls it only when Version is at least 217. With a lower Version these fields are not
    /// assigned during the read.
    /// </summary>
    private void ReadFcLcb2000(BinaryReader reader)
    {
        Fc2000_00 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_00 = BinaryHelper.ReadUInt32(reader);
        Fc2000_01 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_01 = BinaryHelper.ReadUInt32(reader);
        Fc2000_02 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_02 = BinaryHelper.ReadUInt32(reader);
        Fc2000_03 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_03 = BinaryHelper.ReadUInt32(reader);
        Fc2000_04 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_04 = BinaryHelper.ReadUInt32(reader);
        Fc2000_05 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_05 = BinaryHelper.ReadUInt32(reader);
        Fc2000_06 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_06 = BinaryHelper.ReadUInt32(reader);
        Fc2000_07 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_07 = BinaryHelper.ReadUInt32(reader);
        Fc2000_08 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_08 = BinaryHelper.ReadUInt32(reader);
        Fc2000_09 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_09 = BinaryHelper.ReadUInt32(reader);
        Fc2000_10 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_10 = BinaryHelper.ReadUInt32(reader);
        Fc2000_11 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_11 = BinaryHelper.ReadUInt32(reader);
        Fc2000_12 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_12 = BinaryHelper.ReadUInt32(reader);
        Fc2000_13 = BinaryHelper.ReadUInt32(reader);
        Lcb2000_13 = BinaryHelper.ReadUInt32(reader);
        Fc2000_14 = BinaryHelper.ReadUInt32(reader);
        // Pair 14 closes this section. None of these Fc values is adjusted by AdvanceCounters.
        Lcb2000_14 = BinaryHelper.ReadUInt32(reader);
    }

    /// <summary>
    /// Mirror of ReadFcLcb2000. WriteRecord calls it under the same Version test, so the section's
    /// presence on output follows the Version held at write time.
    /// </summary>
    private void WriteFcLcb2000(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Fc2000_00);
        BinaryHelper.Write(writer, Lcb2000_00);
        BinaryHelper.Write(writer, Fc2000_01);
        BinaryHelper.Write(writer, Lcb2000_01);
        BinaryHelper.Write(writer, Fc2000_02);
        BinaryHelper.Write(writer, Lcb2000_02);
        BinaryHelper.Write(writer, Fc2000_03);
        BinaryHelper.Write(writer, Lcb2000_03);
        BinaryHelper.Write(writer, Fc2000_04);
        BinaryHelper.Write(writer, Lcb2000_04);
        BinaryHelper.Write(writer, Fc2000_05);
        BinaryHelper.Write(writer, Lcb2000_05);
        BinaryHelper.Write(writer, Fc2000_06);
        BinaryHelper.Write(writer, Lcb2000_06);
        BinaryHelper.Write(writer, Fc2000_07);
        BinaryHelper.Write(writer, Lcb2000_07);
        BinaryHelper.Write(writer, Fc2000_08);
        BinaryHelper.Write(writer, Lcb2000_08);
        BinaryHelper.Write(writer, Fc2000_09);
        BinaryHelper.Write(writer, Lcb2000_09);
        BinaryHelper.Write(writer, Fc2000_10);
        BinaryHelper.Write(writer, Lcb2000_10);
        BinaryHelper.Write(writer, Fc2000_11);
        BinaryHelper.Write(writer, Lcb2000_11);
        BinaryHelper.Write(writer, Fc2000_12);
        BinaryHelper.Write(writer, Lcb2000_12);
        BinaryHelper.Write(writer, Fc2000_13);
        BinaryHelper.Write(writer, Lcb2000_13);
        BinaryHelper.Write(writer, Fc2000_14);
        BinaryHelper.Write(writer, Lcb2000_14);
    }

    /// <summary>
    /// Reads the third section: 28 pairs numbered 00 to 27, that is 56 helper reads. It is called
    /// only when Version is at least 257, which also implies the 217 section was read before it.
    /// </summary>
    private void ReadFcLcb2002(BinaryReader reader)
    {
        Fc2002_00 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_00 = BinaryHelper.ReadUInt32(reader);
        Fc2002_01 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_01 = BinaryHelper.ReadUInt32(reader);
        Fc2002_02 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_02 = BinaryHelper.ReadUInt32(reader);
        Fc2002_03 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_03 = BinaryHelper.ReadUInt32(reader);
        Fc2002_04 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_04 = BinaryHelper.ReadUInt32(reader);
        Fc2002_05 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_05 = BinaryHelper.ReadUInt32(reader);
        Fc2002_06 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_06 = BinaryHelper.ReadUInt32(reader);
        Fc2002_07 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_07 = BinaryHelper.ReadUInt32(reader);
        Fc2002_08 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_08 = BinaryHelper.ReadUInt32(reader);
        Fc2002_09 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_09 = BinaryHelper.ReadUInt32(reader);
        Fc2002_10 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_10 = BinaryHelper.ReadUInt32(reader);
        Fc2002_11 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_11 = BinaryHelper.ReadUInt32(reader);
        Fc2002_12 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_12 = BinaryHelper.ReadUInt32(reader);
        Fc2002_13 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_13 = BinaryHelper.ReadUInt32(reader);
        Fc2002_14 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_14 = BinaryHelper.ReadUInt32(reader);
        Fc2002_15 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_15 = BinaryHelper.ReadUInt32(reader);
        Fc2002_16 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_16 = BinaryHelper.ReadUInt32(reader);
        Fc2002_17 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_17 = BinaryHelper.ReadUInt32(reader);
        Fc2002_18 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_18 = BinaryHelper.ReadUInt32(reader);
        Fc2002_19 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_19 = BinaryHelper.ReadUInt32(reader);
        Fc2002_20 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_20 = BinaryHelper.ReadUInt32(reader);
        Fc2002_21 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_21 = BinaryHelper.ReadUInt32(reader);
        Fc2002_22 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_22 = BinaryHelper.ReadUInt32(reader);
        Fc2002_23 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_23 = BinaryHelper.ReadUInt32(reader);
        Fc2002_24 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_24 = BinaryHelper.ReadUInt32(reader);
        Fc2002_25 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_25 = BinaryHelper.ReadUInt32(reader);
        Fc2002_26 = BinaryHelper.ReadUInt32(reader);
        Lcb2002_26 = BinaryHelper.ReadUInt32(reader);
        Fc2002_27 = BinaryHelper.ReadUInt32(reader);
        // Pair 27 is the last of this section.
        Lcb2002_27 = BinaryHelper.ReadUInt32(reader);
    }

    /// <summary>
    /// Mirror of ReadFcLcb2002, pair by pair in ascending order with Fc before Lcb.
    /// </summary>
    private void WriteFcLcb2002(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Fc2002_00);
        BinaryHelper.Write(writer, Lcb2002_00);
        BinaryHelper.Write(writer, Fc2002_01);
        BinaryHelper.Write(writer, Lcb2002_01);
        BinaryHelper.Write(writer, Fc2002_02);
        BinaryHelper.Write(writer, Lcb2002_02);
        BinaryHelper.Write(writer, Fc2002_03);
        BinaryHelper.Write(writer, Lcb2002_03);
        BinaryHelper.Write(writer, Fc2002_04);
        BinaryHelper.Write(writer, Lcb2002_04);
        BinaryHelper.Write(writer, Fc2002_05);
        BinaryHelper.Write(writer, Lcb2002_05);
        BinaryHelper.Write(writer, Fc2002_06);
        BinaryHelper.Write(writer, Lcb2002_06);
        BinaryHelper.Write(writer, Fc2002_07);
        BinaryHelper.Write(writer, Lcb2002_07);
        BinaryHelper.Write(writer, Fc2002_08);
        BinaryHelper.Write(writer, Lcb2002_08);
        BinaryHelper.Write(writer, Fc2002_09);
        BinaryHelper.Write(writer, Lcb2002_09);
        BinaryHelper.Write(writer, Fc2002_10);
        BinaryHelper.Write(writer, Lcb2002_10);
        BinaryHelper.Write(writer, Fc2002_11);
        BinaryHelper.Write(writer, Lcb2002_11);
        BinaryHelper.Write(writer, Fc2002_12);
        BinaryHelper.Write(writer, Lcb2002_12);
        BinaryHelper.Write(writer, Fc2002_13);
        BinaryHelper.Write(writer, Lcb2002_13);
        BinaryHelper.Write(writer, Fc2002_14);
        BinaryHelper.Write(writer, Lcb2002_14);
        BinaryHelper.Write(writer, Fc2002_15);
        BinaryHelper.Write(writer, Lcb2002_15);
        BinaryHelper.Write(writer, Fc2002_16);
        BinaryHelper.Write(writer, Lcb2002_16);
        BinaryHelper.Write(writer, Fc2002_17);
        BinaryHelper.Write(writer, Lcb2002_17);
        BinaryHelper.Write(writer, Fc2002_18);
        BinaryHelper.Write(writer, Lcb2002_18);
        BinaryHelper.Write(writer, Fc2002_19);
        BinaryHelper.Write(writer, Lcb2002_19);
        BinaryHelper.Write(writer, Fc2002_20);
        BinaryHelper.Write(writer, Lcb2002_20);
        BinaryHelper.Write(writer, Fc2002_21);
        BinaryHelper.Write(writer, Lcb2002_21);
        BinaryHelper.Write(writer, Fc2002_22);
        BinaryHelper.Write(writer, Lcb2002_22);
        BinaryHelper.Write(writer, Fc2002_23);
        BinaryHelper.Write(writer, Lcb2002_23);
        BinaryHelper.Write(writer, Fc2002_24);
        BinaryHelper.Write(writer, Lcb2002_24);
        BinaryHelper.Write(writer, Fc2002_25);
        BinaryHelper.Write(writer, Lcb2002_25);
        BinaryHelper.Write(writer, Fc2002_26);
        BinaryHelper.Write(writer, Lcb2002_26);
        BinaryHelper.Write(writer, Fc2002_27);
        BinaryHelper.Write(writer, Lcb2002_27);
    }

    /// <summary>
    /// Reads the fourth section, called only when Version is at least 268. It has the same shape as
    /// the third section (28 pairs, 00 to 27) but fills a separate set of fields.
    /// </summary>
    private void ReadFcLcb2003(BinaryReader reader)
    {
        Fc2003_00 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_00 = BinaryHelper.ReadUInt32(reader);
        Fc2003_01 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_01 = BinaryHelper.ReadUInt32(reader);
        Fc2003_02 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_02 = BinaryHelper.ReadUInt32(reader);
        Fc2003_03 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_03 = BinaryHelper.ReadUInt32(reader);
        Fc2003_04 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_04 = BinaryHelper.ReadUInt32(reader);
        Fc2003_05 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_05 = BinaryHelper.ReadUInt32(reader);
        Fc2003_06 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_06 = BinaryHelper.ReadUInt32(reader);
        Fc2003_07 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_07 = BinaryHelper.ReadUInt32(reader);
        Fc2003_08 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_08 = BinaryHelper.ReadUInt32(reader);
        Fc2003_09 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_09 = BinaryHelper.ReadUInt32(reader);
        Fc2003_10 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_10 = BinaryHelper.ReadUInt32(reader);
        Fc2003_11 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_11 = BinaryHelper.ReadUInt32(reader);
        Fc2003_12 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_12 = BinaryHelper.ReadUInt32(reader);
        Fc2003_13 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_13 = BinaryHelper.ReadUInt32(reader);
        Fc2003_14 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_14 = BinaryHelper.ReadUInt32(reader);
        Fc2003_15 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_15 = BinaryHelper.ReadUInt32(reader);
        Fc2003_16 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_16 = BinaryHelper.ReadUInt32(reader);
        Fc2003_17 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_17 = BinaryHelper.ReadUInt32(reader);
        Fc2003_18 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_18 = BinaryHelper.ReadUInt32(reader);
        Fc2003_19 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_19 = BinaryHelper.ReadUInt32(reader);
        Fc2003_20 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_20 = BinaryHelper.ReadUInt32(reader);
        Fc2003_21 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_21 = BinaryHelper.ReadUInt32(reader);
        Fc2003_22 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_22 = BinaryHelper.ReadUInt32(reader);
        Fc2003_23 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_23 = BinaryHelper.ReadUInt32(reader);
        Fc2003_24 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_24 = BinaryHelper.ReadUInt32(reader);
        Fc2003_25 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_25 = BinaryHelper.ReadUInt32(reader);
        Fc2003_26 = BinaryHelper.ReadUInt32(reader);
        Lcb2003_26 = BinaryHelper.ReadUInt32(reader);
        Fc2003_27 = BinaryHelper.ReadUInt32(reader);
        // Pair 27 ends this section. Its offsets are not adjusted by AdvanceCounters either.
        Lcb2003_27 = BinaryHelper.ReadUInt32(reader);
    }

    /// <summary>
    /// Mirror of ReadFcLcb2003.
    /// </summary>
    private void WriteFcLcb2003(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Fc2003_00);
        BinaryHelper.Write(writer, Lcb2003_00);
        BinaryHelper.Write(writer, Fc2003_01);
        BinaryHelper.Write(writer, Lcb2003_01);
        BinaryHelper.Write(writer, Fc2003_02);
        BinaryHelper.Write(writer, Lcb2003_02);
        BinaryHelper.Write(writer, Fc2003_03);
        BinaryHelper.Write(writer, Lcb2003_03);
        BinaryHelper.Write(writer, Fc2003_04);
        BinaryHelper.Write(writer, Lcb2003_04);
        BinaryHelper.Write(writer, Fc2003_05);
        BinaryHelper.Write(writer, Lcb2003_05);
        BinaryHelper.Write(writer, Fc2003_06);
        BinaryHelper.Write(writer, Lcb2003_06);
        BinaryHelper.Write(writer, Fc2003_07);
        BinaryHelper.Write(writer, Lcb2003_07);
        BinaryHelper.Write(writer, Fc2003_08);
        BinaryHelper.Write(writer, Lcb2003_08);
        BinaryHelper.Write(writer, Fc2003_09);
        BinaryHelper.Write(writer, Lcb2003_09);
        BinaryHelper.Write(writer, Fc2003_10);
        BinaryHelper.Write(writer, Lcb2003_10);
        BinaryHelper.Write(writer, Fc2003_11);
        BinaryHelper.Write(writer, Lcb2003_11);
        BinaryHelper.Write(writer, Fc2003_12);
        BinaryHelper.Write(writer, Lcb2003_12);
        BinaryHelper.Write(writer, Fc2003_13);
        BinaryHelper.Write(writer, Lcb2003_13);
        BinaryHelper.Write(writer, Fc2003_14);
        BinaryHelper.Write(writer, Lcb2003_14);
        BinaryHelper.Write(writer, Fc2003_15);
        BinaryHelper.Write(writer, Lcb2003_15);
        BinaryHelper.Write(writer, Fc2003_16);
        BinaryHelper.Write(writer, Lcb2003_16);
        BinaryHelper.Write(writer, Fc2003_17);
        BinaryHelper.Write(writer, Lcb2003_17);
        BinaryHelper.Write(writer, Fc2003_18);
        BinaryHelper.Write(writer, Lcb2003_18);
        BinaryHelper.Write(writer, Fc2003_19);
        BinaryHelper.Write(writer, Lcb2003_19);
        BinaryHelper.Write(writer, Fc2003_20);
        BinaryHelper.Write(writer, Lcb2003_20);
        BinaryHelper.Write(writer, Fc2003_21);
        BinaryHelper.Write(writer, Lcb2003_21);
        BinaryHelper.Write(writer, Fc2003_22);
        BinaryHelper.Write(writer, Lcb2003_22);
        BinaryHelper.Write(writer, Fc2003_23);
        BinaryHelper.Write(writer, Lcb2003_23);
        BinaryHelper.Write(writer, Fc2003_24);
        BinaryHelper.Write(writer, Lcb2003_24);
        BinaryHelper.Write(writer, Fc2003_25);
        BinaryHelper.Write(writer, Lcb2003_25);
        BinaryHelper.Write(writer, Fc2003_26);
        BinaryHelper.Write(writer, Lcb2003_26);
        BinaryHelper.Write(writer, Fc2003_27);
        BinaryHelper.Write(writer, Lcb2003_27);
    }

    /// <summary>
    /// Reads the fifth section, for Version 274 and above, as 152 raw bytes without splitting them
    /// into pairs. Any offsets stored inside are preserved but never adjusted. A short read at end
    /// of stream leaves a smaller array.
    /// </summary>
    private void ReadFcLcb2007(BinaryReader reader)
    {
        FcLcb2007Bytes = reader.ReadBytes(152);
    }

    /// <summary>
    /// Writes the stored array at its current length. If FcLcb2007Bytes is null, BinaryWriter
    /// throws ArgumentNullException. That can matter when Version was raised to 274 or more on a
    /// record whose array was never read.
    /// </summary>
    private void WriteFcLcb2007(BinaryWriter writer)
    {
        writer.Write(FcLcb2007Bytes);
    }

    /// <summary>
    /// Fills this record from the reader in stored order. It reads the base fields, then each count
    /// followed by its block, then the first pair section, then the optional sections. Each count
    /// is read and kept but does not size its block; the block lengths come from the fixed reads
    /// above.
    /// </summary>
    protected override void ReadRecord(BinaryReader reader)
    {
        ReadBase(reader);
        // WordCount sits between the base fields and the words block, so it must be read exactly
        // at this point.
        WordCount = BinaryHelper.ReadUInt16(reader);
        ReadWords(reader);
        LongCount = BinaryHelper.ReadUInt16(reader);
        ReadLongs(reader);
        // FcLcbCount is read but does not decide how many pairs follow. The 93-pair section is
        // read unconditionally, and only Version picks the optional sections.
        FcLcbCount = BinaryHelper.ReadUInt16(reader);
        ReadFcLcb97(reader);
        // The Version checks are separate ifs with rising thresholds, so they accumulate. For
        // example, Version 260 passes 217 and 257 but fails 268 and 274, so it reads the 2000 and
        // 2002 sections and stops. Version 216 reads none of them.
        if (Version >= 217)
        {
            ReadFcLcb2000(reader);
        }
        if (Version >= 257)
        {
            ReadFcLcb2002(reader);
        }
        if (Version >= 268)
        {
            ReadFcLcb2003(reader);
        }
        // Only Version 274 or higher reaches the raw 152-byte section. That is also the only case
        // in which all four optional sections are read.
        if (Version >= 274)
        {
            ReadFcLcb2007(reader);
        }
    }

    /// <summary>
    /// Writes the record in the same order ReadRecord used. The optional sections are chosen by the
    /// Version value at write time, not at read time. If Version is changed in between, sections
    /// appear or disappear, and newly included ones carry whatever values their fields currently
    /// hold.
    /// </summary>
    protected override void WriteRecord(BinaryWriter writer)
    {
        WriteBase(writer);
        // The counts are written back as stored, so changing a block's size without updating its
        // count is not caught here.
        BinaryHelper.Write(writer, WordCount);
        WriteWords(writer);
        BinaryHelper.Write(writer, LongCount);
        WriteLongs(writer);
        BinaryHelper.Write(writer, FcLcbCount);
        WriteFcLcb97(writer);
        // These checks mirror the read thresholds exactly. Any threshold edited on one side must
        // be edited on the other, or a written record will not parse the same way.
        if (Version >= 217)
        {
            WriteFcLcb2000(writer);
        }
        if (Version >= 257)
        {
            WriteFcLcb2002(writer);
        }
        if (Version >= 268)
        {
            WriteFcLcb2003(writer);
        }
        if (Version >= 274)
        {
            WriteFcLcb2007(writer);
        }
    }

    /// <summary>
    /// Shifts stored offsets after numBytes bytes are inserted at position idx. It adds numBytes to
    /// each of 44 listed Fc97 offsets that lies strictly beyond idx. The Lcb lengths are left
    /// alone, as are the other 49 Fc97 offsets and every offset in the later sections. Each check
    /// is independent, so the order of the list has no effect on the result.
    /// </summary>
    public void AdvanceCounters(long idx, long numBytes)
    {
        // The comparison is strict. With idx = 1000 and numBytes = 16, an offset of 1200 becomes
        // 1216, while an offset of exactly 1000 stays put. Data starting at the insertion point is
        // treated as not moving.
        if (Fc97_13 > idx)
        {
            // A negative numBytes moves the offsets backwards by the same rule, still selecting
            // only those greater than idx.
            Fc97_13 += numBytes;
        }
        if (Fc97_50 > idx)
        {
            Fc97_50 += numBytes;
        }
        if (Fc97_19 > idx)
        {
            Fc97_19 += numBytes;
        }
        if (Fc97_48 > idx)
        {
            Fc97_48 += numBytes;
        }
        if (Fc97_18 > idx)
        {
            Fc97_18 += numBytes;
        }
        if (Fc97_17 > idx)
        {
            Fc97_17 += numBytes;
        }
        if (Fc97_59 > idx)
        {
            Fc97_59 += numBytes;
        }
        if (Fc97_20 > idx)
        {
            Fc97_20 += numBytes;
        }
        if (Fc97_16 > idx)
        {
            Fc97_16 += numBytes;
        }
        if (Fc97_57 > idx)
        {
            Fc97_57 += numBytes;
        }
        // Fc97_85 appears among the lower indices. The list order is not numeric, but it does not
        // matter because no check reads a value that another check writes.
        if (Fc97_85 > idx)
        {
            Fc97_85 += numBytes;
        }
        if (Fc97_42 > idx)
        {
            Fc97_42 += numBytes;
        }
        if (Fc97_43 > idx)
        {
            Fc97_43 += numBytes;
        }
        if (Fc97_22 > idx)
        {
            Fc97_22 += numBytes;
        }
        if (Fc97_23 > idx)
        {
            Fc97_23 += numBytes;
        }
        if (Fc97_55 > idx)
        {
            Fc97_55 += numBytes;
        }
        if (Fc97_41 > idx)
        {
            Fc97_41 += numBytes;
        }
        if (Fc97_40 > idx)
        {
            Fc97_40 += numBytes;
        }
        if (Fc97_37 > idx)
        {
            Fc97_37 += numBytes;
        }
        if (Fc97_21 > idx)
        {
            Fc97_21 += numBytes;
        }
        if (Fc97_69 > idx)
        {
            Fc97_69 += numBytes;
        }
        if (Fc97_62 > idx)
        {
            Fc97_62 += numBytes;
        }
        if (Fc97_54 > idx)
        {
            Fc97_54 += numBytes;
        }
        if (Fc97_74 > idx)
        {
            Fc97_74 += numBytes;
        }
        if (Fc97_84 > idx)
        {
            Fc97_84 += numBytes;
        }
        if (Fc97_53 > idx)
        {
            Fc97_53 += numBytes;
        }
        if (Fc97_52 > idx)
        {
            Fc97_52 += numBytes;
        }
        if (Fc97_72 > idx)
        {
            Fc97_72 += numBytes;
        }
        // Fc97_91 is the highest index in the list; pair 92 is never shifted.
        if (Fc97_91 > idx)
        {
            Fc97_91 += numBytes;
        }
        if (Fc97_24 > idx)
        {
            Fc97_24 += numBytes;
        }
        if (Fc97_70 > idx)
        {
            Fc97_70 += numBytes;
        }
        if (Fc97_60 > idx)
        {
            Fc97_60 += numBytes;
        }
        if (Fc97_27 > idx)
        {
            Fc97_27 += numBytes;
        }
        if (Fc97_29 > idx)
        {
            Fc97_29 += numBytes;
        }
        if (Fc97_28 > idx)
        {
            Fc97_28 += numBytes;
        }
        if (Fc97_26 > idx)
        {
            Fc97_26 += numBytes;
        }
        if (Fc97_30 > idx)
        {
            Fc97_30 += numBytes;
        }
        if (Fc97_33 > idx)
        {
            Fc97_33 += numBytes;
        }
        if (Fc97_44 > idx)
        {
            Fc97_44 += numBytes;
        }
        if (Fc97_51 > idx)
        {
            Fc97_51 += numBytes;
        }
        // Fc97_15 is the lowest index after 13 in the list, and Fc97_14 is skipped.
        if (Fc97_15 > idx)
        {
            Fc97_15 += numBytes;
        }
        if (Fc97_31 > idx)
        {
            Fc97_31 += numBytes;
        }
        if (Fc97_32 > idx)
        {
            Fc97_32 += numBytes;
        }
        // Fc97_25 is the last check. After it returns, the updated offsets reach the output
        // through WriteFcLcb97 on the next WriteRecord.
        if (Fc97_25 > idx)
        {
            Fc97_25 += numBytes;
        }
    }
}
