/*
 * Reads and writes one record's binary layout field by field, and can shift a chosen set of the
 * stored offsets. ReadContent walks the layout in order: a header, three sections each preceded by
 * a count value, and 93 offset/length pairs. After those come up to three more runs of pairs and a
 * 152-byte trailer, present only when the header's Version2 is at least 217, 257, 268 and 274
 * respectively. WriteContent emits the same fields in the same order under the same version tests,
 * so a record read and then written keeps its layout while Version2 is unchanged. Each Read helper
 * has a Write twin that must emit exactly what the helper consumes, in the same order, or every
 * later field shifts. ExtendedFlag exposes one bit of Flags, and AdvanceTimers moves 44 Offset
 * fields lying beyond a given position.
 */
using System.IO;

internal partial class SaveState : RecordBase
{
    /// <summary>
    /// Exposes the 512 bit of Flags as a boolean; reading tests only that bit, and writing sets or
    /// clears it while leaving every other bit of Flags as it was.
    /// </summary>
    public bool ExtendedFlag
    {
        get
        {
            // The masked comparison is true only when the 512 bit is present, whatever other bits
            // are set; for example Flags 513 gives true and Flags 1 gives false.
            return (Flags & 512) == 512;
        }
        set
        {
            if (value)
            {
                // OR-ing adds the bit without touching the others; setting true when the bit is
                // already set leaves Flags unchanged.
                Flags |= 512;
            }
            else
            {
                // 65023 is 65535 minus 512, that is every one of the low sixteen bits except the
                // 512 bit, so the AND clears just that bit; Flags 513 becomes 1. The mask has no
                // bits above the low sixteen, so any such bits would be cleared as well.
                Flags &= 65023;
            }
        }
    }
    /// <summary>
    /// Consumes the fixed header in stream order: seven values through BinaryHelper.ReadUInt16, a
    /// 4-byte Int32, two single bytes and a 12-byte block. Version2, read second, decides which
    /// optional blocks ReadContent reads later, so the header must be read before anything
    /// version-dependent.
    /// </summary>
    private void ReadHeader(BinaryReader reader)
    {
        Word0 = BinaryHelper.ReadUInt16(reader);
        // Every version test in ReadContent and WriteContent compares against this value.
        Version2 = BinaryHelper.ReadUInt16(reader);
        Word4 = BinaryHelper.ReadUInt16(reader);
        Word6 = BinaryHelper.ReadUInt16(reader);
        Word8 = BinaryHelper.ReadUInt16(reader);
        // This is the word whose 512 bit ExtendedFlag reads and writes.
        Flags = BinaryHelper.ReadUInt16(reader);
        Word12 = BinaryHelper.ReadUInt16(reader);
        // Read with the plain BinaryReader call rather than through BinaryHelper, and WriteHeader
        // uses writer.Write for it to match; the two styles must stay paired field by field.
        DataLength = reader.ReadInt32();
        // ByteOne and ByteTwo take one byte each.
        ByteOne = reader.ReadByte();
        ByteTwo = reader.ReadByte();
        // BinaryReader.ReadBytes returns a shorter array instead of throwing if the stream ends
        // early, and WriteHeader later writes back whatever length it received.
        Reserved12 = reader.ReadBytes(12);
    }
    /// <summary>
    /// Emits the header fields in exactly the order ReadHeader consumed them; swapping any two
    /// lines would move every later field in the output.
    /// </summary>
    private void WriteHeader(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Word0);
        BinaryHelper.Write(writer, Version2);
        BinaryHelper.Write(writer, Word4);
        BinaryHelper.Write(writer, Word6);
        BinaryHelper.Write(writer, Word8);
        BinaryHelper.Write(writer, Flags);
        BinaryHelper.Write(writer, Word12);
        // Written with writer.Write directly, matching the reader.ReadInt32 used to read it.
        writer.Write(DataLength);
        writer.Write(ByteOne);
        writer.Write(ByteTwo);
        // Writes the array at its stored length; a null array makes BinaryWriter.Write throw
        // ArgumentNullException.
        writer.Write(Reserved12);
    }
    /// <summary>
    /// Reads the section that follows ShortCount: a 26-byte block, then one value through
    /// BinaryHelper.ReadUInt16. The size is fixed and ShortCount is not consulted.
    /// </summary>
    private void ReadShorts(BinaryReader reader)
    {
        // The 26 bytes are kept as one array and not interpreted here.
        Padding26 = reader.ReadBytes(26);
        // LastShort sits right after the opaque block, so the 26-byte length above fixes its
        // position.
        LastShort = BinaryHelper.ReadUInt16(reader);
    }
    /// <summary>
    /// Mirror of ReadShorts: the block first, then LastShort, at whatever length Padding26
    /// currently holds.
    /// </summary>
    private void WriteShorts(BinaryWriter writer)
    {
        writer.Write(Padding26);
        BinaryHelper.Write(writer, LastShort);
    }
    /// <summary>
    /// Reads the section that follows IntCount, again with a fixed shape independent of IntCount:
    /// one value via BinaryHelper.ReadUInt32, 8 opaque bytes, eight Int32 values via the plain
    /// reader taking 32 bytes, then 44 opaque bytes.
    /// </summary>
    private void ReadInts(BinaryReader reader)
    {
        // FirstInt goes through BinaryHelper while Value1 to Value8 use reader.ReadInt32;
        // WriteInts keeps the same split.
        FirstInt = BinaryHelper.ReadUInt32(reader);
        // Bytes8 holds the 8 bytes between FirstInt and Value1 without interpretation.
        Bytes8 = reader.ReadBytes(8);
        // Value1 to Value8 are read in numeric order and must be written back in the same order.
        Value1 = reader.ReadInt32();
        Value2 = reader.ReadInt32();
        Value3 = reader.ReadInt32();
        Value4 = reader.ReadInt32();
        Value5 = reader.ReadInt32();
        Value6 = reader.ReadInt32();
        Value7 = reader.ReadInt32();
        Value8 = reader.ReadInt32();
        // The trailing 44 bytes are stored untouched so they can be written back unchanged.
        Reserved44 = reader.ReadBytes(44);
    }
    /// <summary>
    /// Mirror of ReadInts; Bytes8 and Reserved44 are written at whatever length they hold, so
    /// replacing them with arrays of another size changes the size of this section.
    /// </summary>
    private void WriteInts(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, FirstInt);
        writer.Write(Bytes8);
        writer.Write(Value1);
        writer.Write(Value2);
        writer.Write(Value3);
        writer.Write(Value4);
        writer.Write(Value5);
        writer.Write(Value6);
        writer.Write(Value7);
        writer.Write(Value8);
        // Written last, so the section keeps its read size as long as Reserved44 has not been
        // replaced.
        writer.Write(Reserved44);
    }
    /// <summary>
    /// Reads the pairs present at every version: 93 offset/length pairs numbered 0 to 92, each
    /// offset read before its length. Every offset that AdvanceTimers can shift comes from this
    /// range.
    /// </summary>
    private void ReadBasePairs(BinaryReader reader)
    {
        // Pair 0 starts right after PairCount; each pair takes two BinaryHelper.ReadUInt32 calls.
        Offset0 = BinaryHelper.ReadUInt32(reader);
        Length0 = BinaryHelper.ReadUInt32(reader);
        Offset1 = BinaryHelper.ReadUInt32(reader);
        Length1 = BinaryHelper.ReadUInt32(reader);
        Offset2 = BinaryHelper.ReadUInt32(reader);
        Length2 = BinaryHelper.ReadUInt32(reader);
        Offset3 = BinaryHelper.ReadUInt32(reader);
        Length3 = BinaryHelper.ReadUInt32(reader);
        Offset4 = BinaryHelper.ReadUInt32(reader);
        Length4 = BinaryHelper.ReadUInt32(reader);
        Offset5 = BinaryHelper.ReadUInt32(reader);
        Length5 = BinaryHelper.ReadUInt32(reader);
        Offset6 = BinaryHelper.ReadUInt32(reader);
        Length6 = BinaryHelper.ReadUInt32(reader);
        Offset7 = BinaryHelper.ReadUInt32(reader);
        Length7 = BinaryHelper.ReadUInt32(reader);
        Offset8 = BinaryHelper.ReadUInt32(reader);
        Length8 = BinaryHelper.ReadUInt32(reader);
        Offset9 = BinaryHelper.ReadUInt32(reader);
        Length9 = BinaryHelper.ReadUInt32(reader);
        Offset10 = BinaryHelper.ReadUInt32(reader);
        Length10 = BinaryHelper.ReadUInt32(reader);
        Offset11 = BinaryHelper.ReadUInt32(reader);
        Length11 = BinaryHelper.ReadUInt32(reader);
        Offset12 = BinaryHelper.ReadUInt32(reader);
        Length12 = BinaryHelper.ReadUInt32(reader);
        Offset13 = BinaryHelper.ReadUInt32(reader);
        Length13 = BinaryHelper.ReadUInt32(reader);
        Offset14 = BinaryHelper.ReadUInt32(reader);
        Length14 = BinaryHelper.ReadUInt32(reader);
        Offset15 = BinaryHelper.ReadUInt32(reader);
        Length15 = BinaryHelper.ReadUInt32(reader);
        Offset16 = BinaryHelper.ReadUInt32(reader);
        Length16 = BinaryHelper.ReadUInt32(reader);
        Offset17 = BinaryHelper.ReadUInt32(reader);
        Length17 = BinaryHelper.ReadUInt32(reader);
        Offset18 = BinaryHelper.ReadUInt32(reader);
        Length18 = BinaryHelper.ReadUInt32(reader);
        Offset19 = BinaryHelper.ReadUInt32(reader);
        Length19 = BinaryHelper.ReadUInt32(reader);
        Offset20 = BinaryHelper.ReadUInt32(reader);
        Length20 = BinaryHelper.ReadUInt32(reader);
        Offset21 = BinaryHelper.ReadUInt32(reader);
        Length21 = BinaryHelper.ReadUInt32(reader);
        Offset22 = BinaryHelper.ReadUInt32(reader);
        Length22 = BinaryHelper.ReadUInt32(reader);
        Offset23 = BinaryHelper.ReadUInt32(reader);
        Length23 = BinaryHelper.ReadUInt32(reader);
        Offset24 = BinaryHelper.ReadUInt32(reader);
        Length24 = BinaryHelper.ReadUInt32(reader);
        Offset25 = BinaryHelper.ReadUInt32(reader);
        Length25 = BinaryHelper.ReadUInt32(reader);
        Offset26 = BinaryHelper.ReadUInt32(reader);
        Length26 = BinaryHelper.ReadUInt32(reader);
        Offset27 = BinaryHelper.ReadUInt32(reader);
        Length27 = BinaryHelper.ReadUInt32(reader);
        Offset28 = BinaryHelper.ReadUInt32(reader);
        Length28 = BinaryHelper.ReadUInt32(reader);
        Offset29 = BinaryHelper.ReadUInt32(reader);
        Length29 = BinaryHelper.ReadUInt32(reader);
        Offset30 = BinaryHelper.ReadUInt32(reader);
        Length30 = BinaryHelper.ReadUInt32(reader);
        Offset31 = BinaryHelper.ReadUInt32(reader);
        Length31 = BinaryHelper.ReadUInt32(reader);
        Offset32 = BinaryHelper.ReadUInt32(reader);
        Length32 = BinaryHelper.ReadUInt32(reader);
        Offset33 = BinaryHelper.ReadUInt32(reader);
        Length33 = BinaryHelper.ReadUInt32(reader);
        Offset34 = BinaryHelper.ReadUInt32(reader);
        Length34 = BinaryHelper.ReadUInt32(reader);
        Offset35 = BinaryHelper.ReadUInt32(reader);
        Length35 = BinaryHelper.ReadUInt32(reader);
        Offset36 = BinaryHelper.ReadUInt32(reader);
        Length36 = BinaryHelper.ReadUInt32(reader);
        Offset37 = BinaryHelper.ReadUInt32(reader);
        Length37 = BinaryHelper.ReadUInt32(reader);
        Offset38 = BinaryHelper.ReadUInt32(reader);
        Length38 = BinaryHelper.ReadUInt32(reader);
        Offset39 = BinaryHelper.ReadUInt32(reader);
        Length39 = BinaryHelper.ReadUInt32(reader);
        Offset40 = BinaryHelper.ReadUInt32(reader);
        Length40 = BinaryHelper.ReadUInt32(reader);
        Offset41 = BinaryHelper.ReadUInt32(reader);
        Length41 = BinaryHelper.ReadUInt32(reader);
        Offset42 = BinaryHelper.ReadUInt32(reader);
        Length42 = BinaryHelper.ReadUInt32(reader);
        Offset43 = BinaryHelper.ReadUInt32(reader);
        Length43 = BinaryHelper.ReadUInt32(reader);
        Offset44 = BinaryHelper.ReadUInt32(reader);
        Length44 = BinaryHelper.ReadUInt32(reader);
        Offset45 = BinaryHelper.ReadUInt32(reader);
        Length45 = BinaryHelper.ReadUInt32(reader);
        Offset46 = BinaryHelper.ReadUInt32(reader);
        Length46 = BinaryHelper.ReadUInt32(reader);
        Offset47 = BinaryHelper.ReadUInt32(reader);
        Length47 = BinaryHelper.ReadUInt32(reader);
        Offset48 = BinaryHelper.ReadUInt32(reader);
        Length48 = BinaryHelper.ReadUInt32(reader);
        Offset49 = BinaryHelper.ReadUInt32(reader);
        Length49 = BinaryHelper.ReadUInt32(reader);
        Offset50 = BinaryHelper.ReadUInt32(reader);
        Length50 = BinaryHelper.ReadUInt32(reader);
        Offset51 = BinaryHelper.ReadUInt32(reader);
        Length51 = BinaryHelper.ReadUInt32(reader);
        Offset52 = BinaryHelper.ReadUInt32(reader);
        Length52 = BinaryHelper.ReadUInt32(reader);
        Offset53 = BinaryHelper.ReadUInt32(reader);
        Length53 = BinaryHelper.ReadUInt32(reader);
        Offset54 = BinaryHelper.ReadUInt32(reader);
        Length54 = BinaryHelper.ReadUInt32(reader);
        Offset55 = BinaryHelper.ReadUInt32(reader);
        Length55 = BinaryHelper.ReadUInt32(reader);
        Offset56 = BinaryHelper.ReadUInt32(reader);
        Length56 = BinaryHelper.ReadUInt32(reader);
        Offset57 = BinaryHelper.ReadUInt32(reader);
        Length57 = BinaryHelper.ReadUInt32(reader);
        Offset58 = BinaryHelper.ReadUInt32(reader);
        Length58 = BinaryHelper.ReadUInt32(reader);
        Offset59 = BinaryHelper.ReadUInt32(reader);
        Length59 = BinaryHelper.ReadUInt32(reader);
        Offset60 = BinaryHelper.ReadUInt32(reader);
        Length60 = BinaryHelper.ReadUInt32(reader);
        Offset61 = BinaryHelper.ReadUInt32(reader);
        Length61 = BinaryHelper.ReadUInt32(reader);
        Offset62 = BinaryHelper.ReadUInt32(reader);
        Length62 = BinaryHelper.ReadUInt32(reader);
        Offset63 = BinaryHelper.ReadUInt32(reader);
        Length63 = BinaryHelper.ReadUInt32(reader);
        Offset64 = BinaryHelper.ReadUInt32(reader);
        Length64 = BinaryHelper.ReadUInt32(reader);
        Offset65 = BinaryHelper.ReadUInt32(reader);
        Length65 = BinaryHelper.ReadUInt32(reader);
        Offset66 = BinaryHelper.ReadUInt32(reader);
        Length66 = BinaryHelper.ReadUInt32(reader);
        Offset67 = BinaryHelper.ReadUInt32(reader);
        Length67 = BinaryHelper.ReadUInt32(reader);
        Offset68 = BinaryHelper.ReadUInt32(reader);
        Length68 = BinaryHelper.ReadUInt32(reader);
        Offset69 = BinaryHelper.ReadUInt32(reader);
        Length69 = BinaryHelper.ReadUInt32(reader);
        Offset70 = BinaryHelper.ReadUInt32(reader);
        Length70 = BinaryHelper.ReadUInt32(reader);
        Offset71 = BinaryHelper.ReadUInt32(reader);
        Length71 = BinaryHelper.ReadUInt32(reader);
        Offset72 = BinaryHelper.ReadUInt32(reader);
        Length72 = BinaryHelper.ReadUInt32(reader);
        Offset73 = BinaryHelper.ReadUInt32(reader);
        Length73 = BinaryHelper.ReadUInt32(reader);
        Offset74 = BinaryHelper.ReadUInt32(reader);
        Length74 = BinaryHelper.ReadUInt32(reader);
        Offset75 = BinaryHelper.ReadUInt32(reader);
        Length75 = BinaryHelper.ReadUInt32(reader);
        Offset76 = BinaryHelper.ReadUInt32(reader);
        Length76 = BinaryHelper.ReadUInt32(reader);
        Offset77 = BinaryHelper.ReadUInt32(reader);
        Length77 = BinaryHelper.ReadUInt32(reader);
        Offset78 = BinaryHelper.ReadUInt32(reader);
        Length78 = BinaryHelper.ReadUInt32(reader);
        Offset79 = BinaryHelper.ReadUInt32(reader);
        Length79 = BinaryHelper.ReadUInt32(reader);
        Offset80 = BinaryHelper.ReadUInt32(reader);
        Length80 = BinaryHelper.ReadUInt32(reader);
        Offset81 = BinaryHelper.ReadUInt32(reader);
        Length81 = BinaryHelper.ReadUInt32(reader);
        Offset82 = BinaryHelper.ReadUInt32(reader);
        Length82 = BinaryHelper.ReadUInt32(reader);
        Offset83 = BinaryHelper.ReadUInt32(reader);
        Length83 = BinaryHelper.ReadUInt32(reader);
        Offset84 = BinaryHelper.ReadUInt32(reader);
        Length84 = BinaryHelper.ReadUInt32(reader);
        Offset85 = BinaryHelper.ReadUInt32(reader);
        Length85 = BinaryHelper.ReadUInt32(reader);
        Offset86 = BinaryHelper.ReadUInt32(reader);
        Length86 = BinaryHelper.ReadUInt32(reader);
        Offset87 = BinaryHelper.ReadUInt32(reader);
        Length87 = BinaryHelper.ReadUInt32(reader);
        Offset88 = BinaryHelper.ReadUInt32(reader);
        Length88 = BinaryHelper.ReadUInt32(reader);
        Offset89 = BinaryHelper.ReadUInt32(reader);
        Length89 = BinaryHelper.ReadUInt32(reader);
        Offset90 = BinaryHelper.ReadUInt32(reader);
        Length90 = BinaryHelper.ReadUInt32(reader);
        Offset91 = BinaryHelper.ReadUInt32(reader);
        Length91 = BinaryHelper.ReadUInt32(reader);
        Offset92 = BinaryHelper.ReadUInt32(reader);
        // Pair 92 ends the unconditional run; pair 93 onward is read only by the version-gated
        // helpers below.
        Length92 = BinaryHelper.ReadUInt32(reader);
    }
    /// <summary>
    /// Writes pairs 0 to 92 in the same offset-then-length order ReadBasePairs uses; it runs at
    /// every version.
    /// </summary>
    private void WriteBasePairs(BinaryWriter writer)
    {
        // Offsets changed by AdvanceTimers reach the output here, while their matching Length
        // fields are written as they were read.
        BinaryHelper.Write(writer, Offset0);
        BinaryHelper.Write(writer, Length0);
        BinaryHelper.Write(writer, Offset1);
        BinaryHelper.Write(writer, Length1);
        BinaryHelper.Write(writer, Offset2);
        BinaryHelper.Write(writer, Length2);
        BinaryHelper.Write(writer, Offset3);
        BinaryHelper.Write(writer, Length3);
        BinaryHelper.Write(writer, Offset4);
        BinaryHelper.Write(writer, Length4);
        BinaryHelper.Write(writer, Offset5);
        BinaryHelper.Write(writer, Length5);
        BinaryHelper.Write(writer, Offset6);
        BinaryHelper.Write(writer, Length6);
        BinaryHelper.Write(writer, Offset7);
        BinaryHelper.Write(writer, Length7);
        BinaryHelper.Write(writer, Offset8);
        BinaryHelper.Write(writer, Length8);
        BinaryHelper.Write(writer, Offset9);
        BinaryHelper.Write(writer, Length9);
        BinaryHelper.Write(writer, Offset10);
        BinaryHelper.Write(writer, Length10);
        BinaryHelper.Write(writer, Offset11);
        BinaryHelper.Write(writer, Length11);
        BinaryHelper.Write(writer, Offset12);
        BinaryHelper.Write(writer, Length12);
        BinaryHelper.Write(writer, Offset13);
        BinaryHelper.Write(writer, Length13);
        BinaryHelper.Write(writer, Offset14);
        BinaryHelper.Write(writer, Length14);
        BinaryHelper.Write(writer, Offset15);
        BinaryHelper.Write(writer, Length15);
        BinaryHelper.Write(writer, Offset16);
        BinaryHelper.Write(writer, Length16);
        BinaryHelper.Write(writer, Offset17);
        BinaryHelper.Write(writer, Length17);
        BinaryHelper.Write(writer, Offset18);
        BinaryHelper.Write(writer, Length18);
        BinaryHelper.Write(writer, Offset19);
        BinaryHelper.Write(writer, Length19);
        BinaryHelper.Write(writer, Offset20);
        BinaryHelper.Write(writer, Length20);
        BinaryHelper.Write(writer, Offset21);
        BinaryHelper.Write(writer, Length21);
        BinaryHelper.Write(writer, Offset22);
        BinaryHelper.Write(writer, Length22);
        BinaryHelper.Write(writer, Offset23);
        BinaryHelper.Write(writer, Length23);
        BinaryHelper.Write(writer, Offset24);
        BinaryHelper.Write(writer, Length24);
        BinaryHelper.Write(writer, Offset25);
        BinaryHelper.Write(writer, Length25);
        BinaryHelper.Write(writer, Offset26);
        BinaryHelper.Write(writer, Length26);
        BinaryHelper.Write(writer, Offset27);
        BinaryHelper.Write(writer, Length27);
        BinaryHelper.Write(writer, Offset28);
        BinaryHelper.Write(writer, Length28);
        BinaryHelper.Write(writer, Offset29);
        BinaryHelper.Write(writer, Length29);
        BinaryHelper.Write(writer, Offset30);
        BinaryHelper.Write(writer, Length30);
        BinaryHelper.Write(writer, Offset31);
        BinaryHelper.Write(writer, Length31);
        BinaryHelper.Write(writer, Offset32);
        BinaryHelper.Write(writer, Length32);
        BinaryHelper.Write(writer, Offset33);
        BinaryHelper.Write(writer, Length33);
        BinaryHelper.Write(writer, Offset34);
        BinaryHelper.Write(writer, Length34);
        BinaryHelper.Write(writer, Offset35);
        BinaryHelper.Write(writer, Length35);
        BinaryHelper.Write(writer, Offset36);
        BinaryHelper.Write(writer, Length36);
        BinaryHelper.Write(writer, Offset37);
        BinaryHelper.Write(writer, Length37);
        BinaryHelper.Write(writer, Offset38);
        BinaryHelper.Write(writer, Length38);
        BinaryHelper.Write(writer, Offset39);
        BinaryHelper.Write(writer, Length39);
        BinaryHelper.Write(writer, Offset40);
        BinaryHelper.Write(writer, Length40);
        BinaryHelper.Write(writer, Offset41);
        BinaryHelper.Write(writer, Length41);
        BinaryHelper.Write(writer, Offset42);
        BinaryHelper.Write(writer, Length42);
        BinaryHelper.Write(writer, Offset43);
        BinaryHelper.Write(writer, Length43);
        BinaryHelper.Write(writer, Offset44);
        BinaryHelper.Write(writer, Length44);
        BinaryHelper.Write(writer, Offset45);
        BinaryHelper.Write(writer, Length45);
        BinaryHelper.Write(writer, Offset46);
        BinaryHelper.Write(writer, Length46);
        BinaryHelper.Write(writer, Offset47);
        BinaryHelper.Write(writer, Length47);
        BinaryHelper.Write(writer, Offset48);
        BinaryHelper.Write(writer, Length48);
        BinaryHelper.Write(writer, Offset49);
        BinaryHelper.Write(writer, Length49);
        BinaryHelper.Write(writer, Offset50);
        BinaryHelper.Write(writer, Length50);
        BinaryHelper.Write(writer, Offset51);
        BinaryHelper.Write(writer, Length51);
        BinaryHelper.Write(writer, Offset52);
        BinaryHelper.Write(writer, Length52);
        BinaryHelper.Write(writer, Offset53);
        BinaryHelper.Write(writer, Length53);
        BinaryHelper.Write(writer, Offset54);
        BinaryHelper.Write(writer, Length54);
        BinaryHelper.Write(writer, Offset55);
        BinaryHelper.Write(writer, Length55);
        BinaryHelper.Write(writer, Offset56);
        BinaryHelper.Write(writer, Length56);
        BinaryHelper.Write(writer, Offset57);
        BinaryHelper.Write(writer, Length57);
        BinaryHelper.Write(writer, Offset58);
        BinaryHelper.Write(writer, Length58);
        BinaryHelper.Write(writer, Offset59);
        BinaryHelper.Write(writer, Length59);
        BinaryHelper.Write(writer, Offset60);
        BinaryHelper.Write(writer, Length60);
        BinaryHelper.Write(writer, Offset61);
        BinaryHelper.Write(writer, Length61);
        BinaryHelper.Write(writer, Offset62);
        BinaryHelper.Write(writer, Length62);
        BinaryHelper.Write(writer, Offset63);
        BinaryHelper.Write(writer, Length63);
        BinaryHelper.Write(writer, Offset64);
        BinaryHelper.Write(writer, Length64);
        BinaryHelper.Write(writer, Offset65);
        BinaryHelper.Write(writer, Length65);
        BinaryHelper.Write(writer, Offset66);
        BinaryHelper.Write(writer, Length66);
        BinaryHelper.Write(writer, Offset67);
        BinaryHelper.Write(writer, Length67);
        BinaryHelper.Write(writer, Offset68);
        BinaryHelper.Write(writer, Length68);
        BinaryHelper.Write(writer, Offset69);
        BinaryHelper.Write(writer, Length69);
        BinaryHelper.Write(writer, Offset70);
        BinaryHelper.Write(writer, Length70);
        BinaryHelper.Write(writer, Offset71);
        BinaryHelper.Write(writer, Length71);
        BinaryHelper.Write(writer, Offset72);
        BinaryHelper.Write(writer, Length72);
        BinaryHelper.Write(writer, Offset73);
        BinaryHelper.Write(writer, Length73);
        BinaryHelper.Write(writer, Offset74);
        BinaryHelper.Write(writer, Length74);
        BinaryHelper.Write(writer, Offset75);
        BinaryHelper.Write(writer, Length75);
        BinaryHelper.Write(writer, Offset76);
        BinaryHelper.Write(writer, Length76);
        BinaryHelper.Write(writer, Offset77);
        BinaryHelper.Write(writer, Length77);
        BinaryHelper.Write(writer, Offset78);
        BinaryHelper.Write(writer, Length78);
        BinaryHelper.Write(writer, Offset79);
        BinaryHelper.Write(writer, Length79);
        BinaryHelper.Write(writer, Offset80);
        BinaryHelper.Write(writer, Length80);
        BinaryHelper.Write(writer, Offset81);
        BinaryHelper.Write(writer, Length81);
        BinaryHelper.Write(writer, Offset82);
        BinaryHelper.Write(writer, Length82);
        BinaryHelper.Write(writer, Offset83);
        BinaryHelper.Write(writer, Length83);
        BinaryHelper.Write(writer, Offset84);
        BinaryHelper.Write(writer, Length84);
        BinaryHelper.Write(writer, Offset85);
        BinaryHelper.Write(writer, Length85);
        BinaryHelper.Write(writer, Offset86);
        BinaryHelper.Write(writer, Length86);
        BinaryHelper.Write(writer, Offset87);
        BinaryHelper.Write(writer, Length87);
        BinaryHelper.Write(writer, Offset88);
        BinaryHelper.Write(writer, Length88);
        BinaryHelper.Write(writer, Offset89);
        BinaryHelper.Write(writer, Length89);
        BinaryHelper.Write(writer, Offset90);
        BinaryHelper.Write(writer, Length90);
        BinaryHelper.Write(writer, Offset91);
        BinaryHelper.Write(writer, Length91);
        BinaryHelper.Write(writer, Offset92);
        BinaryHelper.Write(writer, Length92);
    }
    /// <summary>
    /// Reads 15 more pairs, numbered 93 to 107, which ReadContent consumes only when Version2 is at
    /// least 217; they follow pair 92 directly.
    /// </summary>
    private void ReadPairsV217(BinaryReader reader)
    {
        // AdvanceTimers never changes any pair from 93 upward.
        Offset93 = BinaryHelper.ReadUInt32(reader);
        Length93 = BinaryHelper.ReadUInt32(reader);
        Offset94 = BinaryHelper.ReadUInt32(reader);
        Length94 = BinaryHelper.ReadUInt32(reader);
        Offset95 = BinaryHelper.ReadUInt32(reader);
        Length95 = BinaryHelper.ReadUInt32(reader);
        Offset96 = BinaryHelper.ReadUInt32(reader);
        Length96 = BinaryHelper.ReadUInt32(reader);
        Offset97 = BinaryHelper.ReadUInt32(reader);
        Length97 = BinaryHelper.ReadUInt32(reader);
        Offset98 = BinaryHelper.ReadUInt32(reader);
        Length98 = BinaryHelper.ReadUInt32(reader);
        Offset99 = BinaryHelper.ReadUInt32(reader);
        Length99 = BinaryHelper.ReadUInt32(reader);
        Offset100 = BinaryHelper.ReadUInt32(reader);
        Length100 = BinaryHelper.ReadUInt32(reader);
        Offset101 = BinaryHelper.ReadUInt32(reader);
        Length101 = BinaryHelper.ReadUInt32(reader);
        Offset102 = BinaryHelper.ReadUInt32(reader);
        Length102 = BinaryHelper.ReadUInt32(reader);
        Offset103 = BinaryHelper.ReadUInt32(reader);
        Length103 = BinaryHelper.ReadUInt32(reader);
        Offset104 = BinaryHelper.ReadUInt32(reader);
        Length104 = BinaryHelper.ReadUInt32(reader);
        Offset105 = BinaryHelper.ReadUInt32(reader);
        Length105 = BinaryHelper.ReadUInt32(reader);
        Offset106 = BinaryHelper.ReadUInt32(reader);
        Length106 = BinaryHelper.ReadUInt32(reader);
        Offset107 = BinaryHelper.ReadUInt32(reader);
        Length107 = BinaryHelper.ReadUInt32(reader);
    }
    /// <summary>
    /// Counterpart of ReadPairsV217, called under the same Version2 &gt;= 217 test so reading and
    /// writing agree on whether these 15 pairs exist.
    /// </summary>
    private void WritePairsV217(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Offset93);
        BinaryHelper.Write(writer, Length93);
        BinaryHelper.Write(writer, Offset94);
        BinaryHelper.Write(writer, Length94);
        BinaryHelper.Write(writer, Offset95);
        BinaryHelper.Write(writer, Length95);
        BinaryHelper.Write(writer, Offset96);
        BinaryHelper.Write(writer, Length96);
        BinaryHelper.Write(writer, Offset97);
        BinaryHelper.Write(writer, Length97);
        BinaryHelper.Write(writer, Offset98);
        BinaryHelper.Write(writer, Length98);
        BinaryHelper.Write(writer, Offset99);
        BinaryHelper.Write(writer, Length99);
        BinaryHelper.Write(writer, Offset100);
        BinaryHelper.Write(writer, Length100);
        BinaryHelper.Write(writer, Offset101);
        BinaryHelper.Write(writer, Length101);
        BinaryHelper.Write(writer, Offset102);
        BinaryHelper.Write(writer, Length102);
        BinaryHelper.Write(writer, Offset103);
        BinaryHelper.Write(writer, Length103);
        BinaryHelper.Write(writer, Offset104);
        BinaryHelper.Write(writer, Length104);
        BinaryHelper.Write(writer, Offset105);
        BinaryHelper.Write(writer, Length105);
        BinaryHelper.Write(writer, Offset106);
        BinaryHelper.Write(writer, Length106);
        BinaryHelper.Write(writer, Offset107);
        BinaryHelper.Write(writer, Length107);
    }
    /// <summary>
    /// Reads 28 pairs, 108 to 135, present when Version2 is at least 257; because the version tests
    /// are cumulative, these always follow the V217 pairs in the stream.
    /// </summary>
    private void ReadPairsV257(BinaryReader reader)
    {
        Offset108 = BinaryHelper.ReadUInt32(reader);
        Length108 = BinaryHelper.ReadUInt32(reader);
        Offset109 = BinaryHelper.ReadUInt32(reader);
        Length109 = BinaryHelper.ReadUInt32(reader);
        Offset110 = BinaryHelper.ReadUInt32(reader);
        Length110 = BinaryHelper.ReadUInt32(reader);
        Offset111 = BinaryHelper.ReadUInt32(reader);
        Length111 = BinaryHelper.ReadUInt32(reader);
        Offset112 = BinaryHelper.ReadUInt32(reader);
        Length112 = BinaryHelper.ReadUInt32(reader);
        Offset113 = BinaryHelper.ReadUInt32(reader);
        Length113 = BinaryHelper.ReadUInt32(reader);
        Offset114 = BinaryHelper.ReadUInt32(reader);
        Length114 = BinaryHelper.ReadUInt32(reader);
        Offset115 = BinaryHelper.ReadUInt32(reader);
        Length115 = BinaryHelper.ReadUInt32(reader);
        Offset116 = BinaryHelper.ReadUInt32(reader);
        Length116 = BinaryHelper.ReadUInt32(reader);
        Offset117 = BinaryHelper.ReadUInt32(reader);
        Length117 = BinaryHelper.ReadUInt32(reader);
        Offset118 = BinaryHelper.ReadUInt32(reader);
        Length118 = BinaryHelper.ReadUInt32(reader);
        Offset119 = BinaryHelper.ReadUInt32(reader);
        Length119 = BinaryHelper.ReadUInt32(reader);
        Offset120 = BinaryHelper.ReadUInt32(reader);
        Length120 = BinaryHelper.ReadUInt32(reader);
        Offset121 = BinaryHelper.ReadUInt32(reader);
        Length121 = BinaryHelper.ReadUInt32(reader);
        Offset122 = BinaryHelper.ReadUInt32(reader);
        Length122 = BinaryHelper.ReadUInt32(reader);
        Offset123 = BinaryHelper.ReadUInt32(reader);
        Length123 = BinaryHelper.ReadUInt32(reader);
        Offset124 = BinaryHelper.ReadUInt32(reader);
        Length124 = BinaryHelper.ReadUInt32(reader);
        Offset125 = BinaryHelper.ReadUInt32(reader);
        Length125 = BinaryHelper.ReadUInt32(reader);
        Offset126 = BinaryHelper.ReadUInt32(reader);
        Length126 = BinaryHelper.ReadUInt32(reader);
        Offset127 = BinaryHelper.ReadUInt32(reader);
        Length127 = BinaryHelper.ReadUInt32(reader);
        Offset128 = BinaryHelper.ReadUInt32(reader);
        Length128 = BinaryHelper.ReadUInt32(reader);
        Offset129 = BinaryHelper.ReadUInt32(reader);
        Length129 = BinaryHelper.ReadUInt32(reader);
        Offset130 = BinaryHelper.ReadUInt32(reader);
        Length130 = BinaryHelper.ReadUInt32(reader);
        Offset131 = BinaryHelper.ReadUInt32(reader);
        Length131 = BinaryHelper.ReadUInt32(reader);
        Offset132 = BinaryHelper.ReadUInt32(reader);
        Length132 = BinaryHelper.ReadUInt32(reader);
        Offset133 = BinaryHelper.ReadUInt32(reader);
        Length133 = BinaryHelper.ReadUInt32(reader);
        Offset134 = BinaryHelper.ReadUInt32(reader);
        Length134 = BinaryHelper.ReadUInt32(reader);
        Offset135 = BinaryHelper.ReadUInt32(reader);
        Length135 = BinaryHelper.ReadUInt32(reader);
    }
    /// <summary>
    /// Counterpart of ReadPairsV257, called under the matching Version2 &gt;= 257 test.
    /// </summary>
    private void WritePairsV257(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Offset108);
        BinaryHelper.Write(writer, Length108);
        BinaryHelper.Write(writer, Offset109);
        BinaryHelper.Write(writer, Length109);
        BinaryHelper.Write(writer, Offset110);
        BinaryHelper.Write(writer, Length110);
        BinaryHelper.Write(writer, Offset111);
        BinaryHelper.Write(writer, Length111);
        BinaryHelper.Write(writer, Offset112);
        BinaryHelper.Write(writer, Length112);
        BinaryHelper.Write(writer, Offset113);
        BinaryHelper.Write(writer, Length113);
        BinaryHelper.Write(writer, Offset114);
        BinaryHelper.Write(writer, Length114);
        BinaryHelper.Write(writer, Offset115);
        BinaryHelper.Write(writer, Length115);
        BinaryHelper.Write(writer, Offset116);
        BinaryHelper.Write(writer, Length116);
        BinaryHelper.Write(writer, Offset117);
        BinaryHelper.Write(writer, Length117);
        BinaryHelper.Write(writer, Offset118);
        BinaryHelper.Write(writer, Length118);
        BinaryHelper.Write(writer, Offset119);
        BinaryHelper.Write(writer, Length119);
        BinaryHelper.Write(writer, Offset120);
        BinaryHelper.Write(writer, Length120);
        BinaryHelper.Write(writer, Offset121);
        BinaryHelper.Write(writer, Length121);
        BinaryHelper.Write(writer, Offset122);
        BinaryHelper.Write(writer, Length122);
        BinaryHelper.Write(writer, Offset123);
        BinaryHelper.Write(writer, Length123);
        BinaryHelper.Write(writer, Offset124);
        BinaryHelper.Write(writer, Length124);
        BinaryHelper.Write(writer, Offset125);
        BinaryHelper.Write(writer, Length125);
        BinaryHelper.Write(writer, Offset126);
        BinaryHelper.Write(writer, Length126);
        BinaryHelper.Write(writer, Offset127);
        BinaryHelper.Write(writer, Length127);
        BinaryHelper.Write(writer, Offset128);
        BinaryHelper.Write(writer, Length128);
        BinaryHelper.Write(writer, Offset129);
        BinaryHelper.Write(writer, Length129);
        BinaryHelper.Write(writer, Offset130);
        BinaryHelper.Write(writer, Length130);
        BinaryHelper.Write(writer, Offset131);
        BinaryHelper.Write(writer, Length131);
        BinaryHelper.Write(writer, Offset132);
        BinaryHelper.Write(writer, Length132);
        BinaryHelper.Write(writer, Offset133);
        BinaryHelper.Write(writer, Length133);
        BinaryHelper.Write(writer, Offset134);
        BinaryHelper.Write(writer, Length134);
        BinaryHelper.Write(writer, Offset135);
        BinaryHelper.Write(writer, Length135);
    }
    /// <summary>
    /// Reads 28 pairs, 136 to 163, present from Version2 268; with every block present the stream
    /// holds 93 + 15 + 28 + 28 = 164 pairs.
    /// </summary>
    private void ReadPairsV268(BinaryReader reader)
    {
        Offset136 = BinaryHelper.ReadUInt32(reader);
        Length136 = BinaryHelper.ReadUInt32(reader);
        Offset137 = BinaryHelper.ReadUInt32(reader);
        Length137 = BinaryHelper.ReadUInt32(reader);
        Offset138 = BinaryHelper.ReadUInt32(reader);
        Length138 = BinaryHelper.ReadUInt32(reader);
        Offset139 = BinaryHelper.ReadUInt32(reader);
        Length139 = BinaryHelper.ReadUInt32(reader);
        Offset140 = BinaryHelper.ReadUInt32(reader);
        Length140 = BinaryHelper.ReadUInt32(reader);
        Offset141 = BinaryHelper.ReadUInt32(reader);
        Length141 = BinaryHelper.ReadUInt32(reader);
        Offset142 = BinaryHelper.ReadUInt32(reader);
        Length142 = BinaryHelper.ReadUInt32(reader);
        Offset143 = BinaryHelper.ReadUInt32(reader);
        Length143 = BinaryHelper.ReadUInt32(reader);
        Offset144 = BinaryHelper.ReadUInt32(reader);
        Length144 = BinaryHelper.ReadUInt32(reader);
        Offset145 = BinaryHelper.ReadUInt32(reader);
        Length145 = BinaryHelper.ReadUInt32(reader);
        Offset146 = BinaryHelper.ReadUInt32(reader);
        Length146 = BinaryHelper.ReadUInt32(reader);
        Offset147 = BinaryHelper.ReadUInt32(reader);
        Length147 = BinaryHelper.ReadUInt32(reader);
        Offset148 = BinaryHelper.ReadUInt32(reader);
        Length148 = BinaryHelper.ReadUInt32(reader);
        Offset149 = BinaryHelper.ReadUInt32(reader);
        Length149 = BinaryHelper.ReadUInt32(reader);
        Offset150 = BinaryHelper.ReadUInt32(reader);
        Length150 = BinaryHelper.ReadUInt32(reader);
        Offset151 = BinaryHelper.ReadUInt32(reader);
        Length151 = BinaryHelper.ReadUInt32(reader);
        Offset152 = BinaryHelper.ReadUInt32(reader);
        Length152 = BinaryHelper.ReadUInt32(reader);
        Offset153 = BinaryHelper.ReadUInt32(reader);
        Length153 = BinaryHelper.ReadUInt32(reader);
        Offset154 = BinaryHelper.ReadUInt32(reader);
        Length154 = BinaryHelper.ReadUInt32(reader);
        Offset155 = BinaryHelper.ReadUInt32(reader);
        Length155 = BinaryHelper.ReadUInt32(reader);
        Offset156 = BinaryHelper.ReadUInt32(reader);
        Length156 = BinaryHelper.ReadUInt32(reader);
        Offset157 = BinaryHelper.ReadUInt32(reader);
        Length157 = BinaryHelper.ReadUInt32(reader);
        Offset158 = BinaryHelper.ReadUInt32(reader);
        Length158 = BinaryHelper.ReadUInt32(reader);
        Offset159 = BinaryHelper.ReadUInt32(reader);
        Length159 = BinaryHelper.ReadUInt32(reader);
        Offset160 = BinaryHelper.ReadUInt32(reader);
        Length160 = BinaryHelper.ReadUInt32(reader);
        Offset161 = BinaryHelper.ReadUInt32(reader);
        Length161 = BinaryHelper.ReadUInt32(reader);
        Offset162 = BinaryHelper.ReadUInt32(reader);
        Length162 = BinaryHelper.ReadUInt32(reader);
        Offset163 = BinaryHelper.ReadUInt32(reader);
        Length163 = BinaryHelper.ReadUInt32(reader);
    }
    /// <summary>
    /// Counterpart of ReadPairsV268, called under the matching Version2 &gt;= 268 test.
    /// </summary>
    private void WritePairsV268(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, Offset136);
        BinaryHelper.Write(writer, Length136);
        BinaryHelper.Write(writer, Offset137);
        BinaryHelper.Write(writer, Length137);
        BinaryHelper.Write(writer, Offset138);
        BinaryHelper.Write(writer, Length138);
        BinaryHelper.Write(writer, Offset139);
        BinaryHelper.Write(writer, Length139);
        BinaryHelper.Write(writer, Offset140);
        BinaryHelper.Write(writer, Length140);
        BinaryHelper.Write(writer, Offset141);
        BinaryHelper.Write(writer, Length141);
        BinaryHelper.Write(writer, Offset142);
        BinaryHelper.Write(writer, Length142);
        BinaryHelper.Write(writer, Offset143);
        BinaryHelper.Write(writer, Length143);
        BinaryHelper.Write(writer, Offset144);
        BinaryHelper.Write(writer, Length144);
        BinaryHelper.Write(writer, Offset145);
        BinaryHelper.Write(writer, Length145);
        BinaryHelper.Write(writer, Offset146);
        BinaryHelper.Write(writer, Length146);
        BinaryHelper.Write(writer, Offset147);
        BinaryHelper.Write(writer, Length147);
        BinaryHelper.Write(writer, Offset148);
        BinaryHelper.Write(writer, Length148);
        BinaryHelper.Write(writer, Offset149);
        BinaryHelper.Write(writer, Length149);
        BinaryHelper.Write(writer, Offset150);
        BinaryHelper.Write(writer, Length150);
        BinaryHelper.Write(writer, Offset151);
        BinaryHelper.Write(writer, Length151);
        BinaryHelper.Write(writer, Offset152);
        BinaryHelper.Write(writer, Length152);
        BinaryHelper.Write(writer, Offset153);
        BinaryHelper.Write(writer, Length153);
        BinaryHelper.Write(writer, Offset154);
        BinaryHelper.Write(writer, Length154);
        BinaryHelper.Write(writer, Offset155);
        BinaryHelper.Write(writer, Length155);
        BinaryHelper.Write(writer, Offset156);
        BinaryHelper.Write(writer, Length156);
        BinaryHelper.Write(writer, Offset157);
        BinaryHelper.Write(writer, Length157);
        BinaryHelper.Write(writer, Offset158);
        BinaryHelper.Write(writer, Length158);
        BinaryHelper.Write(writer, Offset159);
        BinaryHelper.Write(writer, Length159);
        BinaryHelper.Write(writer, Offset160);
        BinaryHelper.Write(writer, Length160);
        BinaryHelper.Write(writer, Offset161);
        BinaryHelper.Write(writer, Length161);
        BinaryHelper.Write(writer, Offset162);
        BinaryHelper.Write(writer, Length162);
        BinaryHelper.Write(writer, Offset163);
        BinaryHelper.Write(writer, Length163);
    }
    /// <summary>
    /// Reads the final 152-byte block as raw bytes, present only from Version2 274; like the other
    /// ReadBytes calls it can return fewer bytes when the stream ends early.
    /// </summary>
    private void ReadTrailer(BinaryReader reader)
    {
        Trailer152 = reader.ReadBytes(152);
    }
    /// <summary>
    /// When Version2 is 274 or more, Trailer152 must be non-null here, because BinaryWriter.Write
    /// throws ArgumentNullException for a null array.
    /// </summary>
    private void WriteTrailer(BinaryWriter writer)
    {
        writer.Write(Trailer152);
    }
    /// <summary>
    /// Parses the whole record in stream order. Each count value sits just before its section and
    /// is kept for writing back, but the sections themselves have fixed sizes. The version tests
    /// are separate ifs, not else-ifs, so a higher version reads every lower block too: Version2
    /// 216 reads only the base pairs, 260 reads the base, V217 and V257 pairs and stops, and 274
    /// reads all three extra pair blocks plus the trailer.
    /// </summary>
    protected override void ReadContent(BinaryReader reader)
    {
        // The header comes first because it supplies Version2, which the later tests depend on.
        ReadHeader(reader);
        // ShortCount is stored as read but not used to size ReadShorts.
        ShortCount = BinaryHelper.ReadUInt16(reader);
        ReadShorts(reader);
        // IntCount is stored as read; ReadInts takes its fixed layout regardless of this value.
        IntCount = BinaryHelper.ReadUInt16(reader);
        ReadInts(reader);
        // PairCount is stored as read; how many pairs are actually consumed depends only on
        // Version2.
        PairCount = BinaryHelper.ReadUInt16(reader);
        // Pairs 0 to 92 are read at every version.
        ReadBasePairs(reader);
        // Exactly 217 qualifies, since the test is greater-or-equal.
        if (Version2 >= 217)
        {
            ReadPairsV217(reader);
        }
        // From 257 the V217 block has already been read by the test above, so these pairs land
        // after pair 107.
        if (Version2 >= 257)
        {
            ReadPairsV257(reader);
        }
        // From 268 all earlier pair blocks have been read, so this block starts after pair 135.
        if (Version2 >= 268)
        {
            ReadPairsV268(reader);
        }
        // The trailer comes last and only from 274, so a record at 268 to 273 ends right after
        // pair 163.
        if (Version2 >= 274)
        {
            ReadTrailer(reader);
        }
    }
    /// <summary>
    /// Serializes the record in the same order and under the same version tests as ReadContent, so
    /// a record read at one version is written back in that version's layout. Changing Version2
    /// before writing changes which blocks appear: lowering it drops blocks, and raising it writes
    /// blocks from whatever the fields currently hold. The count values are written as stored, not
    /// recomputed.
    /// </summary>
    protected override void WriteContent(BinaryWriter writer)
    {
        // Header first, so the written Version2 matches the blocks that follow it.
        WriteHeader(writer);
        // Written back verbatim; nothing here recomputes it from the section that follows.
        BinaryHelper.Write(writer, ShortCount);
        WriteShorts(writer);
        BinaryHelper.Write(writer, IntCount);
        WriteInts(writer);
        BinaryHelper.Write(writer, PairCount);
        WriteBasePairs(writer);
        // Each test must stay identical to its twin in ReadContent; if they differ, a reader of
        // this output would consume a different number of fields than were written.
        if (Version2 >= 217)
        {
            WritePairsV217(writer);
        }
        if (Version2 >= 257)
        {
            WritePairsV257(writer);
        }
        if (Version2 >= 268)
        {
            WritePairsV268(writer);
        }
        // Trailer152 is written last, matching its position when read.
        if (Version2 >= 274)
        {
            WriteTrailer(writer);
        }
    }
    /// <summary>
    /// Adds delta to each of 44 chosen Offset fields whose value is strictly greater than position,
    /// and leaves every other Offset and every Length unchanged. Each test uses only its own
    /// field's current value, so the order of the checks does not affect the result. All chosen
    /// fields come from pairs 13 to 91, so the version-gated pairs are never shifted. Example:
    /// position 1000 and delta 16 turn an Offset13 of 1200 into 1216 but leave an Offset50 of 1000
    /// or 900 as it is; a negative delta moves the qualifying offsets down.
    /// </summary>
    public void AdvanceTimers(long position, long delta)
    {
        // The comparison is strict, so an offset equal to position stays put and only values
        // beyond it move.
        if (Offset13 > position)
        {
            // No bound is applied to the sum; the shifted value is what WriteBasePairs emits on
            // the next WriteContent.
            Offset13 += delta;
        }
        if (Offset50 > position)
        {
            Offset50 += delta;
        }
        if (Offset19 > position)
        {
            Offset19 += delta;
        }
        if (Offset48 > position)
        {
            Offset48 += delta;
        }
        if (Offset18 > position)
        {
            Offset18 += delta;
        }
        if (Offset17 > position)
        {
            Offset17 += delta;
        }
        if (Offset59 > position)
        {
            Offset59 += delta;
        }
        if (Offset20 > position)
        {
            Offset20 += delta;
        }
        if (Offset16 > position)
        {
            Offset16 += delta;
        }
        if (Offset57 > position)
        {
            Offset57 += delta;
        }
        // The fields are not checked in numeric order, and Offset85 sits here among lower-numbered
        // ones; adding an offset to this list or removing one changes which pairs move.
        if (Offset85 > position)
        {
            Offset85 += delta;
        }
        if (Offset42 > position)
        {
            Offset42 += delta;
        }
        if (Offset43 > position)
        {
            Offset43 += delta;
        }
        if (Offset22 > position)
        {
            Offset22 += delta;
        }
        if (Offset23 > position)
        {
            Offset23 += delta;
        }
        if (Offset55 > position)
        {
            Offset55 += delta;
        }
        if (Offset41 > position)
        {
            Offset41 += delta;
        }
        if (Offset40 > position)
        {
            Offset40 += delta;
        }
        if (Offset37 > position)
        {
            Offset37 += delta;
        }
        if (Offset21 > position)
        {
            Offset21 += delta;
        }
        if (Offset69 > position)
        {
            Offset69 += delta;
        }
        if (Offset62 > position)
        {
            Offset62 += delta;
        }
        if (Offset54 > position)
        {
            Offset54 += delta;
        }
        if (Offset74 > position)
        {
            Offset74 += delta;
        }
        if (Offset84 > position)
        {
            Offset84 += delta;
        }
        if (Offset53 > position)
        {
            Offset53 += delta;
        }
        if (Offset52 > position)
        {
            Offset52 += delta;
        }
        if (Offset72 > position)
        {
            Offset72 += delta;
        }
        if (Offset91 > position)
        {
            Offset91 += delta;
        }
        if (Offset24 > position)
        {
            Offset24 += delta;
        }
        if (Offset70 > position)
        {
            Offset70 += delta;
        }
        if (Offset60 > position)
        {
            Offset60 += delta;
        }
        if (Offset27 > position)
        {
            Offset27 += delta;
        }
        if (Offset29 > position)
        {
            Offset29 += delta;
        }
        if (Offset28 > position)
        {
            Offset28 += delta;
        }
        if (Offset26 > position)
        {
            Offset26 += delta;
        }
        if (Offset30 > position)
        {
            Offset30 += delta;
        }
        if (Offset33 > position)
        {
            Offset33 += delta;
        }
        if (Offset44 > position)
        {
            Offset44 += delta;
        }
        if (Offset51 > position)
        {
            Offset51 += delta;
        }
        if (Offset15 > position)
        {
            Offset15 += delta;
        }
        if (Offset31 > position)
        {
            Offset31 += delta;
        }
        if (Offset32 > position)
        {
            Offset32 += delta;
        }
        // Offset25 is the last field checked; offsets absent from this list, such as Offset0 to
        // Offset12 and Offset14, are never shifted.
        if (Offset25 > position)
        {
            Offset25 += delta;
        }
    }
}
