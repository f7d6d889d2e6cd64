/*
 * Reads and writes one fixed-layout binary record: a header, then a short section, a long section
 * and a table of offset/length pairs, each section preceded by its own count value. Deserialize
 * pulls the fields in a set order and Serialize writes them back in exactly the same order, so a
 * record that is read and then written keeps its layout. The version field from the header decides
 * which extra offset blocks and trailing data come after the main table. IsExtended reads and
 * changes one bit of the shared flags field. AdvanceOffsets moves a chosen subset of the
 * main-table offsets that lie past a given position by a signed delta, so they can follow a change
 * in size at that position.
 */
using System.IO;
internal partial class RecordBlock : RecordBase {
    #region Miscellaneous code
    /// <summary>
    /// Exposes bit 9 (value 512) of flags as a boolean. The getter only reads the bit. The setter
    /// changes only that bit and leaves the other low 16 bits of flags as they were, so it is
    /// written out by the next Serialize along with the rest of the header.
    /// </summary>
    public bool IsExtended
    {
        get
        {
            // Masking with 512 keeps just this bit. For example, flags 515 (512 + 3) gives 512, so
            // the result is true, and flags 3 gives 0, so the result is false.
            return (flags & 512) == 512;
        }
        set
        {
            // Setting and clearing both change flags in place. Other flag bits stay as they are,
            // so toggling this property never disturbs unrelated header state.
            if (value)
            {
                // OR-ing in 512 is idempotent. If the bit is already set, flags does not change,
                // so setting true twice is harmless.
                flags |= 512;
            }
            else
            {
                // 65023 is 512's complement within 16 bits, so the AND clears only bit 9. For
                // example, flags 515 becomes 3, and flags 3 stays 3.
                flags &= 65023;
            }
        }
    }

    #endregion

    #region Private methods
    /// <summary>
    /// Reads the fixed header in the exact order WriteHeader emits it. Any change to the order, or
    /// to a field's width here, must be mirrored there, or a round-tripped record shifts every
    /// later field.
    /// </summary>
    private void ReadHeader(System.IO.BinaryReader reader)
    {
        // magic is stored as read and is not checked in this method. A record with an unexpected
        // value still loads.
        magic = BinaryHelpers.htp(reader);
        // version is read before any version-gated block. Deserialize and Serialize both test it
        // later to decide which extra offset blocks and trailing data are present.
        version = BinaryHelpers.htp(reader);
        unused = BinaryHelpers.htp(reader);
        language = BinaryHelpers.htp(reader);
        nextPage = BinaryHelpers.htp(reader);
        // flags is the field that IsExtended reads and changes.
        flags = BinaryHelpers.htp(reader);
        backVersion = BinaryHelpers.htp(reader);
        // key is read with BinaryReader.ReadInt32 directly, not through the helper. That means
        // four little-endian bytes, and EndOfStreamException if the stream ends early.
        key = reader.ReadInt32();
        // environment and environmentFlags are single raw bytes taken straight from the reader,
        // with no helper conversion.
        environment = reader.ReadByte();
        environmentFlags = reader.ReadByte();
        // These 12 bytes are kept opaque so they can be written back unchanged. ReadBytes returns
        // a shorter array at end of stream without throwing, and that shorter array would later be
        // written back as is.
        headerReserved = reader.ReadBytes(12);
    }

    /// <summary>
    /// Mirrors ReadHeader field for field. The helper calls pair htp on read with htn on write, and
    /// the raw reader calls pair with writer.Write.
    /// </summary>
    private void WriteHeader(System.IO.BinaryWriter writer)
    {
        // Each helper field is written in the same position it was read from. magic comes first,
        // so a reader of the output sees the same leading bytes.
        BinaryHelpers.htn(writer, magic);
        BinaryHelpers.htn(writer, version);
        BinaryHelpers.htn(writer, unused);
        BinaryHelpers.htn(writer, language);
        BinaryHelpers.htn(writer, nextPage);
        BinaryHelpers.htn(writer, flags);
        BinaryHelpers.htn(writer, backVersion);
        // The writer.Write overload is chosen by key's declared type, so its width on output
        // follows that type.
        writer.Write(key);
        writer.Write(environment);
        writer.Write(environmentFlags);
        // Writes the whole headerReserved array, whatever its length. It must still hold the 12
        // bytes read earlier to keep later fields at their offsets.
        writer.Write(headerReserved);
    }

    /// <summary>
    /// The short section is 26 opaque bytes followed by a single helper-read value. Deserialize
    /// reads shortCount just before calling this.
    /// </summary>
    private void ReadShortValues(System.IO.BinaryReader reader)
    {
        // The 26 bytes are not interpreted. They are kept only so that Serialize can reproduce
        // them byte for byte.
        shortReserved = reader.ReadBytes(26);
        shortLanguage = BinaryHelpers.htp(reader);
    }

    /// <summary>
    /// Mirrors ReadShortValues: the reserved bytes first, then shortLanguage through htn.
    /// </summary>
    private void WriteShortValues(System.IO.BinaryWriter writer)
    {
        // Writes shortReserved at its current length, which must stay 26 bytes for the long
        // section to land where a reader expects it.
        writer.Write(shortReserved);
        BinaryHelpers.htn(writer, shortLanguage);
    }

    /// <summary>
    /// The long section reads lastByte through hto, the same helper the offset tables use, then 8
    /// reserved bytes, then eight Int32 values, then 44 reserved bytes. The count read before it in
    /// Deserialize does not change how many values are read here.
    /// </summary>
    private void ReadLongValues(System.IO.BinaryReader reader)
    {
        lastByte = BinaryHelpers.hto(reader);
        longReserved1 = reader.ReadBytes(8);
        // Of the eight Int32 values, seven are named text lengths. The fourth value,
        // longReserved2, is read and kept between headerTextLength and commentTextLength.
        mainTextLength = reader.ReadInt32();
        footnoteTextLength = reader.ReadInt32();
        headerTextLength = reader.ReadInt32();
        // longReserved2 holds its slot so that commentTextLength and the values after it stay at
        // their positions. It is written back unchanged.
        longReserved2 = reader.ReadInt32();
        commentTextLength = reader.ReadInt32();
        endnoteTextLength = reader.ReadInt32();
        textBoxTextLength = reader.ReadInt32();
        headerTextBoxTextLength = reader.ReadInt32();
        // The trailing 44 reserved bytes end the long section. A short read at end of stream
        // yields fewer bytes here, in the same way as the other ReadBytes calls.
        longReserved3 = reader.ReadBytes(44);
    }

    /// <summary>
    /// Mirrors ReadLongValues, with lastByte through htn and the Int32 fields through writer.Write
    /// in the same sequence.
    /// </summary>
    private void WriteLongValues(System.IO.BinaryWriter writer)
    {
        BinaryHelpers.htn(writer, lastByte);
        // longReserved1 must still be 8 bytes and longReserved3 must still be 44 bytes when
        // written, since writer.Write emits the arrays at whatever length they have.
        writer.Write(longReserved1);
        writer.Write(mainTextLength);
        writer.Write(footnoteTextLength);
        writer.Write(headerTextLength);
        writer.Write(longReserved2);
        writer.Write(commentTextLength);
        writer.Write(endnoteTextLength);
        writer.Write(textBoxTextLength);
        writer.Write(headerTextBoxTextLength);
        writer.Write(longReserved3);
    }

    /// <summary>
    /// Reads 93 offset/length pairs, numbered 00 through 92 and interleaved as offset then length,
    /// all through hto. The count is fixed in code. offsetCount, read just before in Deserialize,
    /// is kept but does not size this loop-free sequence.
    /// </summary>
    private void ReadOffsets(System.IO.BinaryReader reader)
    {
        // Pair 00 is the first entry of the main table. Entries are stored positionally, so index
        // N is always the Nth pair in the stream.
        offset00 = BinaryHelpers.hto(reader);
        length00 = BinaryHelpers.hto(reader);
        offset01 = BinaryHelpers.hto(reader);
        length01 = BinaryHelpers.hto(reader);
        offset02 = BinaryHelpers.hto(reader);
        length02 = BinaryHelpers.hto(reader);
        offset03 = BinaryHelpers.hto(reader);
        length03 = BinaryHelpers.hto(reader);
        offset04 = BinaryHelpers.hto(reader);
        length04 = BinaryHelpers.hto(reader);
        offset05 = BinaryHelpers.hto(reader);
        length05 = BinaryHelpers.hto(reader);
        offset06 = BinaryHelpers.hto(reader);
        length06 = BinaryHelpers.hto(reader);
        offset07 = BinaryHelpers.hto(reader);
        length07 = BinaryHelpers.hto(reader);
        offset08 = BinaryHelpers.hto(reader);
        length08 = BinaryHelpers.hto(reader);
        offset09 = BinaryHelpers.hto(reader);
        length09 = BinaryHelpers.hto(reader);
        offset10 = BinaryHelpers.hto(reader);
        length10 = BinaryHelpers.hto(reader);
        offset11 = BinaryHelpers.hto(reader);
        length11 = BinaryHelpers.hto(reader);
        offset12 = BinaryHelpers.hto(reader);
        length12 = BinaryHelpers.hto(reader);
        // offset13 is the lowest-numbered offset that AdvanceOffsets moves. offset14 and all
        // offsets below 13 are never adjusted by it.
        offset13 = BinaryHelpers.hto(reader);
        length13 = BinaryHelpers.hto(reader);
        offset14 = BinaryHelpers.hto(reader);
        length14 = BinaryHelpers.hto(reader);
        offset15 = BinaryHelpers.hto(reader);
        length15 = BinaryHelpers.hto(reader);
        offset16 = BinaryHelpers.hto(reader);
        length16 = BinaryHelpers.hto(reader);
        offset17 = BinaryHelpers.hto(reader);
        length17 = BinaryHelpers.hto(reader);
        offset18 = BinaryHelpers.hto(reader);
        length18 = BinaryHelpers.hto(reader);
        offset19 = BinaryHelpers.hto(reader);
        length19 = BinaryHelpers.hto(reader);
        offset20 = BinaryHelpers.hto(reader);
        length20 = BinaryHelpers.hto(reader);
        offset21 = BinaryHelpers.hto(reader);
        length21 = BinaryHelpers.hto(reader);
        offset22 = BinaryHelpers.hto(reader);
        length22 = BinaryHelpers.hto(reader);
        offset23 = BinaryHelpers.hto(reader);
        length23 = BinaryHelpers.hto(reader);
        offset24 = BinaryHelpers.hto(reader);
        length24 = BinaryHelpers.hto(reader);
        offset25 = BinaryHelpers.hto(reader);
        length25 = BinaryHelpers.hto(reader);
        offset26 = BinaryHelpers.hto(reader);
        length26 = BinaryHelpers.hto(reader);
        offset27 = BinaryHelpers.hto(reader);
        length27 = BinaryHelpers.hto(reader);
        offset28 = BinaryHelpers.hto(reader);
        length28 = BinaryHelpers.hto(reader);
        offset29 = BinaryHelpers.hto(reader);
        length29 = BinaryHelpers.hto(reader);
        offset30 = BinaryHelpers.hto(reader);
        length30 = BinaryHelpers.hto(reader);
        offset31 = BinaryHelpers.hto(reader);
        length31 = BinaryHelpers.hto(reader);
        offset32 = BinaryHelpers.hto(reader);
        length32 = BinaryHelpers.hto(reader);
        offset33 = BinaryHelpers.hto(reader);
        length33 = BinaryHelpers.hto(reader);
        offset34 = BinaryHelpers.hto(reader);
        length34 = BinaryHelpers.hto(reader);
        offset35 = BinaryHelpers.hto(reader);
        length35 = BinaryHelpers.hto(reader);
        offset36 = BinaryHelpers.hto(reader);
        length36 = BinaryHelpers.hto(reader);
        offset37 = BinaryHelpers.hto(reader);
        length37 = BinaryHelpers.hto(reader);
        offset38 = BinaryHelpers.hto(reader);
        length38 = BinaryHelpers.hto(reader);
        offset39 = BinaryHelpers.hto(reader);
        length39 = BinaryHelpers.hto(reader);
        offset40 = BinaryHelpers.hto(reader);
        length40 = BinaryHelpers.hto(reader);
        offset41 = BinaryHelpers.hto(reader);
        length41 = BinaryHelpers.hto(reader);
        // offset42 is one of the offsets AdvanceOffsets shifts, while length42 beside it is never
        // changed there.
        offset42 = BinaryHelpers.hto(reader);
        length42 = BinaryHelpers.hto(reader);
        offset43 = BinaryHelpers.hto(reader);
        length43 = BinaryHelpers.hto(reader);
        offset44 = BinaryHelpers.hto(reader);
        length44 = BinaryHelpers.hto(reader);
        offset45 = BinaryHelpers.hto(reader);
        length45 = BinaryHelpers.hto(reader);
        offset46 = BinaryHelpers.hto(reader);
        length46 = BinaryHelpers.hto(reader);
        offset47 = BinaryHelpers.hto(reader);
        length47 = BinaryHelpers.hto(reader);
        offset48 = BinaryHelpers.hto(reader);
        length48 = BinaryHelpers.hto(reader);
        offset49 = BinaryHelpers.hto(reader);
        length49 = BinaryHelpers.hto(reader);
        offset50 = BinaryHelpers.hto(reader);
        length50 = BinaryHelpers.hto(reader);
        offset51 = BinaryHelpers.hto(reader);
        length51 = BinaryHelpers.hto(reader);
        offset52 = BinaryHelpers.hto(reader);
        length52 = BinaryHelpers.hto(reader);
        offset53 = BinaryHelpers.hto(reader);
        length53 = BinaryHelpers.hto(reader);
        offset54 = BinaryHelpers.hto(reader);
        length54 = BinaryHelpers.hto(reader);
        offset55 = BinaryHelpers.hto(reader);
        length55 = BinaryHelpers.hto(reader);
        offset56 = BinaryHelpers.hto(reader);
        length56 = BinaryHelpers.hto(reader);
        offset57 = BinaryHelpers.hto(reader);
        length57 = BinaryHelpers.hto(reader);
        offset58 = BinaryHelpers.hto(reader);
        length58 = BinaryHelpers.hto(reader);
        offset59 = BinaryHelpers.hto(reader);
        length59 = BinaryHelpers.hto(reader);
        offset60 = BinaryHelpers.hto(reader);
        length60 = BinaryHelpers.hto(reader);
        offset61 = BinaryHelpers.hto(reader);
        length61 = BinaryHelpers.hto(reader);
        offset62 = BinaryHelpers.hto(reader);
        length62 = BinaryHelpers.hto(reader);
        offset63 = BinaryHelpers.hto(reader);
        length63 = BinaryHelpers.hto(reader);
        offset64 = BinaryHelpers.hto(reader);
        length64 = BinaryHelpers.hto(reader);
        offset65 = BinaryHelpers.hto(reader);
        length65 = BinaryHelpers.hto(reader);
        offset66 = BinaryHelpers.hto(reader);
        length66 = BinaryHelpers.hto(reader);
        offset67 = BinaryHelpers.hto(reader);
        length67 = BinaryHelpers.hto(reader);
        offset68 = BinaryHelpers.hto(reader);
        length68 = BinaryHelpers.hto(reader);
        offset69 = BinaryHelpers.hto(reader);
        length69 = BinaryHelpers.hto(reader);
        offset70 = BinaryHelpers.hto(reader);
        length70 = BinaryHelpers.hto(reader);
        offset71 = BinaryHelpers.hto(reader);
        length71 = BinaryHelpers.hto(reader);
        offset72 = BinaryHelpers.hto(reader);
        length72 = BinaryHelpers.hto(reader);
        offset73 = BinaryHelpers.hto(reader);
        length73 = BinaryHelpers.hto(reader);
        offset74 = BinaryHelpers.hto(reader);
        length74 = BinaryHelpers.hto(reader);
        offset75 = BinaryHelpers.hto(reader);
        length75 = BinaryHelpers.hto(reader);
        offset76 = BinaryHelpers.hto(reader);
        length76 = BinaryHelpers.hto(reader);
        offset77 = BinaryHelpers.hto(reader);
        length77 = BinaryHelpers.hto(reader);
        offset78 = BinaryHelpers.hto(reader);
        length78 = BinaryHelpers.hto(reader);
        offset79 = BinaryHelpers.hto(reader);
        length79 = BinaryHelpers.hto(reader);
        offset80 = BinaryHelpers.hto(reader);
        length80 = BinaryHelpers.hto(reader);
        offset81 = BinaryHelpers.hto(reader);
        length81 = BinaryHelpers.hto(reader);
        offset82 = BinaryHelpers.hto(reader);
        length82 = BinaryHelpers.hto(reader);
        offset83 = BinaryHelpers.hto(reader);
        length83 = BinaryHelpers.hto(reader);
        offset84 = BinaryHelpers.hto(reader);
        length84 = BinaryHelpers.hto(reader);
        offset85 = BinaryHelpers.hto(reader);
        length85 = BinaryHelpers.hto(reader);
        offset86 = BinaryHelpers.hto(reader);
        length86 = BinaryHelpers.hto(reader);
        offset87 = BinaryHelpers.hto(reader);
        length87 = BinaryHelpers.hto(reader);
        offset88 = BinaryHelpers.hto(reader);
        length88 = BinaryHelpers.hto(reader);
        offset89 = BinaryHelpers.hto(reader);
        length89 = BinaryHelpers.hto(reader);
        offset90 = BinaryHelpers.hto(reader);
        length90 = BinaryHelpers.hto(reader);
        offset91 = BinaryHelpers.hto(reader);
        length91 = BinaryHelpers.hto(reader);
        // Pair 92 closes the main table. If version is below 217, the record's fixed fields end
        // here.
        offset92 = BinaryHelpers.hto(reader);
        length92 = BinaryHelpers.hto(reader);
    }

    /// <summary>
    /// Writes the 93 pairs in the same interleaved order ReadOffsets read them. Reordering any line
    /// here without the matching change in ReadOffsets swaps fields on the next load.
    /// </summary>
    private void WriteOffsets(System.IO.BinaryWriter writer)
    {
        // Values are written as currently held, including any shift applied by AdvanceOffsets
        // since the record was loaded.
        BinaryHelpers.htn(writer, offset00);
        BinaryHelpers.htn(writer, length00);
        BinaryHelpers.htn(writer, offset01);
        BinaryHelpers.htn(writer, length01);
        BinaryHelpers.htn(writer, offset02);
        BinaryHelpers.htn(writer, length02);
        BinaryHelpers.htn(writer, offset03);
        BinaryHelpers.htn(writer, length03);
        BinaryHelpers.htn(writer, offset04);
        BinaryHelpers.htn(writer, length04);
        BinaryHelpers.htn(writer, offset05);
        BinaryHelpers.htn(writer, length05);
        BinaryHelpers.htn(writer, offset06);
        BinaryHelpers.htn(writer, length06);
        BinaryHelpers.htn(writer, offset07);
        BinaryHelpers.htn(writer, length07);
        BinaryHelpers.htn(writer, offset08);
        BinaryHelpers.htn(writer, length08);
        BinaryHelpers.htn(writer, offset09);
        BinaryHelpers.htn(writer, length09);
        BinaryHelpers.htn(writer, offset10);
        BinaryHelpers.htn(writer, length10);
        BinaryHelpers.htn(writer, offset11);
        BinaryHelpers.htn(writer, length11);
        BinaryHelpers.htn(writer, offset12);
        BinaryHelpers.htn(writer, length12);
        BinaryHelpers.htn(writer, offset13);
        BinaryHelpers.htn(writer, length13);
        BinaryHelpers.htn(writer, offset14);
        BinaryHelpers.htn(writer, length14);
        BinaryHelpers.htn(writer, offset15);
        BinaryHelpers.htn(writer, length15);
        BinaryHelpers.htn(writer, offset16);
        BinaryHelpers.htn(writer, length16);
        BinaryHelpers.htn(writer, offset17);
        BinaryHelpers.htn(writer, length17);
        BinaryHelpers.htn(writer, offset18);
        BinaryHelpers.htn(writer, length18);
        BinaryHelpers.htn(writer, offset19);
        BinaryHelpers.htn(writer, length19);
        BinaryHelpers.htn(writer, offset20);
        BinaryHelpers.htn(writer, length20);
        BinaryHelpers.htn(writer, offset21);
        BinaryHelpers.htn(writer, length21);
        BinaryHelpers.htn(writer, offset22);
        BinaryHelpers.htn(writer, length22);
        BinaryHelpers.htn(writer, offset23);
        BinaryHelpers.htn(writer, length23);
        BinaryHelpers.htn(writer, offset24);
        BinaryHelpers.htn(writer, length24);
        BinaryHelpers.htn(writer, offset25);
        BinaryHelpers.htn(writer, length25);
        BinaryHelpers.htn(writer, offset26);
        BinaryHelpers.htn(writer, length26);
        BinaryHelpers.htn(writer, offset27);
        BinaryHelpers.htn(writer, length27);
        BinaryHelpers.htn(writer, offset28);
        BinaryHelpers.htn(writer, length28);
        BinaryHelpers.htn(writer, offset29);
        BinaryHelpers.htn(writer, length29);
        BinaryHelpers.htn(writer, offset30);
        BinaryHelpers.htn(writer, length30);
        BinaryHelpers.htn(writer, offset31);
        BinaryHelpers.htn(writer, length31);
        BinaryHelpers.htn(writer, offset32);
        BinaryHelpers.htn(writer, length32);
        BinaryHelpers.htn(writer, offset33);
        BinaryHelpers.htn(writer, length33);
        BinaryHelpers.htn(writer, offset34);
        BinaryHelpers.htn(writer, length34);
        BinaryHelpers.htn(writer, offset35);
        BinaryHelpers.htn(writer, length35);
        BinaryHelpers.htn(writer, offset36);
        BinaryHelpers.htn(writer, length36);
        BinaryHelpers.htn(writer, offset37);
        BinaryHelpers.htn(writer, length37);
        BinaryHelpers.htn(writer, offset38);
        BinaryHelpers.htn(writer, length38);
        BinaryHelpers.htn(writer, offset39);
        BinaryHelpers.htn(writer, length39);
        BinaryHelpers.htn(writer, offset40);
        BinaryHelpers.htn(writer, length40);
        BinaryHelpers.htn(writer, offset41);
        BinaryHelpers.htn(writer, length41);
        BinaryHelpers.htn(writer, offset42);
        BinaryHelpers.htn(writer, length42);
        BinaryHelpers.htn(writer, offset43);
        BinaryHelpers.htn(writer, length43);
        BinaryHelpers.htn(writer, offset44);
        BinaryHelpers.htn(writer, length44);
        BinaryHelpers.htn(writer, offset45);
        BinaryHelpers.htn(writer, length45);
        BinaryHelpers.htn(writer, offset46);
        BinaryHelpers.htn(writer, length46);
        BinaryHelpers.htn(writer, offset47);
        BinaryHelpers.htn(writer, length47);
        BinaryHelpers.htn(writer, offset48);
        BinaryHelpers.htn(writer, length48);
        BinaryHelpers.htn(writer, offset49);
        BinaryHelpers.htn(writer, length49);
        BinaryHelpers.htn(writer, offset50);
        BinaryHelpers.htn(writer, length50);
        BinaryHelpers.htn(writer, offset51);
        BinaryHelpers.htn(writer, length51);
        BinaryHelpers.htn(writer, offset52);
        BinaryHelpers.htn(writer, length52);
        BinaryHelpers.htn(writer, offset53);
        BinaryHelpers.htn(writer, length53);
        BinaryHelpers.htn(writer, offset54);
        BinaryHelpers.htn(writer, length54);
        BinaryHelpers.htn(writer, offset55);
        BinaryHelpers.htn(writer, length55);
        BinaryHelpers.htn(writer, offset56);
        BinaryHelpers.htn(writer, length56);
        BinaryHelpers.htn(writer, offset57);
        BinaryHelpers.htn(writer, length57);
        BinaryHelpers.htn(writer, offset58);
        BinaryHelpers.htn(writer, length58);
        BinaryHelpers.htn(writer, offset59);
        BinaryHelpers.htn(writer, length59);
        BinaryHelpers.htn(writer, offset60);
        BinaryHelpers.htn(writer, length60);
        BinaryHelpers.htn(writer, offset61);
        BinaryHelpers.htn(writer, length61);
        BinaryHelpers.htn(writer, offset62);
        BinaryHelpers.htn(writer, length62);
        BinaryHelpers.htn(writer, offset63);
        BinaryHelpers.htn(writer, length63);
        BinaryHelpers.htn(writer, offset64);
        BinaryHelpers.htn(writer, length64);
        BinaryHelpers.htn(writer, offset65);
        BinaryHelpers.htn(writer, length65);
        BinaryHelpers.htn(writer, offset66);
        BinaryHelpers.htn(writer, length66);
        BinaryHelpers.htn(writer, offset67);
        BinaryHelpers.htn(writer, length67);
        BinaryHelpers.htn(writer, offset68);
        BinaryHelpers.htn(writer, length68);
        BinaryHelpers.htn(writer, offset69);
        BinaryHelpers.htn(writer, length69);
        BinaryHelpers.htn(writer, offset70);
        BinaryHelpers.htn(writer, length70);
        BinaryHelpers.htn(writer, offset71);
        BinaryHelpers.htn(writer, length71);
        BinaryHelpers.htn(writer, offset72);
        BinaryHelpers.htn(writer, length72);
        BinaryHelpers.htn(writer, offset73);
        BinaryHelpers.htn(writer, length73);
        BinaryHelpers.htn(writer, offset74);
        BinaryHelpers.htn(writer, length74);
        BinaryHelpers.htn(writer, offset75);
        BinaryHelpers.htn(writer, length75);
        BinaryHelpers.htn(writer, offset76);
        BinaryHelpers.htn(writer, length76);
        BinaryHelpers.htn(writer, offset77);
        BinaryHelpers.htn(writer, length77);
        BinaryHelpers.htn(writer, offset78);
        BinaryHelpers.htn(writer, length78);
        BinaryHelpers.htn(writer, offset79);
        BinaryHelpers.htn(writer, length79);
        BinaryHelpers.htn(writer, offset80);
        BinaryHelpers.htn(writer, length80);
        BinaryHelpers.htn(writer, offset81);
        BinaryHelpers.htn(writer, length81);
        BinaryHelpers.htn(writer, offset82);
        BinaryHelpers.htn(writer, length82);
        BinaryHelpers.htn(writer, offset83);
        BinaryHelpers.htn(writer, length83);
        BinaryHelpers.htn(writer, offset84);
        BinaryHelpers.htn(writer, length84);
        BinaryHelpers.htn(writer, offset85);
        BinaryHelpers.htn(writer, length85);
        BinaryHelpers.htn(writer, offset86);
        BinaryHelpers.htn(writer, length86);
        BinaryHelpers.htn(writer, offset87);
        BinaryHelpers.htn(writer, length87);
        BinaryHelpers.htn(writer, offset88);
        BinaryHelpers.htn(writer, length88);
        BinaryHelpers.htn(writer, offset89);
        BinaryHelpers.htn(writer, length89);
        BinaryHelpers.htn(writer, offset90);
        BinaryHelpers.htn(writer, length90);
        BinaryHelpers.htn(writer, offset91);
        BinaryHelpers.htn(writer, length91);
        // offset92/length92 is the last main-table pair written. Version-gated blocks, if any,
        // follow immediately.
        BinaryHelpers.htn(writer, offset92);
        BinaryHelpers.htn(writer, length92);
    }

    /// <summary>
    /// Reads 15 further offset/length pairs, numbered 00 through 14. Deserialize calls this only
    /// when version is at least 217. AdvanceOffsets never moves these offsets.
    /// </summary>
    private void ReadOffsets217(System.IO.BinaryReader reader)
    {
        // These pairs start right after length92 of the main table, with no count or marker in
        // between.
        offset217_00 = BinaryHelpers.hto(reader);
        length217_00 = BinaryHelpers.hto(reader);
        offset217_01 = BinaryHelpers.hto(reader);
        length217_01 = BinaryHelpers.hto(reader);
        offset217_02 = BinaryHelpers.hto(reader);
        length217_02 = BinaryHelpers.hto(reader);
        offset217_03 = BinaryHelpers.hto(reader);
        length217_03 = BinaryHelpers.hto(reader);
        offset217_04 = BinaryHelpers.hto(reader);
        length217_04 = BinaryHelpers.hto(reader);
        offset217_05 = BinaryHelpers.hto(reader);
        length217_05 = BinaryHelpers.hto(reader);
        offset217_06 = BinaryHelpers.hto(reader);
        length217_06 = BinaryHelpers.hto(reader);
        offset217_07 = BinaryHelpers.hto(reader);
        length217_07 = BinaryHelpers.hto(reader);
        offset217_08 = BinaryHelpers.hto(reader);
        length217_08 = BinaryHelpers.hto(reader);
        offset217_09 = BinaryHelpers.hto(reader);
        length217_09 = BinaryHelpers.hto(reader);
        offset217_10 = BinaryHelpers.hto(reader);
        length217_10 = BinaryHelpers.hto(reader);
        offset217_11 = BinaryHelpers.hto(reader);
        length217_11 = BinaryHelpers.hto(reader);
        offset217_12 = BinaryHelpers.hto(reader);
        length217_12 = BinaryHelpers.hto(reader);
        offset217_13 = BinaryHelpers.hto(reader);
        length217_13 = BinaryHelpers.hto(reader);
        offset217_14 = BinaryHelpers.hto(reader);
        length217_14 = BinaryHelpers.hto(reader);
    }

    /// <summary>
    /// Writes the 15 pairs of the 217 block in read order. Serialize calls it under the same
    /// version test, so read and write agree on its presence.
    /// </summary>
    private void WriteOffsets217(System.IO.BinaryWriter writer)
    {
        BinaryHelpers.htn(writer, offset217_00);
        BinaryHelpers.htn(writer, length217_00);
        BinaryHelpers.htn(writer, offset217_01);
        BinaryHelpers.htn(writer, length217_01);
        BinaryHelpers.htn(writer, offset217_02);
        BinaryHelpers.htn(writer, length217_02);
        BinaryHelpers.htn(writer, offset217_03);
        BinaryHelpers.htn(writer, length217_03);
        BinaryHelpers.htn(writer, offset217_04);
        BinaryHelpers.htn(writer, length217_04);
        BinaryHelpers.htn(writer, offset217_05);
        BinaryHelpers.htn(writer, length217_05);
        BinaryHelpers.htn(writer, offset217_06);
        BinaryHelpers.htn(writer, length217_06);
        BinaryHelpers.htn(writer, offset217_07);
        BinaryHelpers.htn(writer, length217_07);
        BinaryHelpers.htn(writer, offset217_08);
        BinaryHelpers.htn(writer, length217_08);
        BinaryHelpers.htn(writer, offset217_09);
        BinaryHelpers.htn(writer, length217_09);
        BinaryHelpers.htn(writer, offset217_10);
        BinaryHelpers.htn(writer, length217_10);
        BinaryHelpers.htn(writer, offset217_11);
        BinaryHelpers.htn(writer, length217_11);
        BinaryHelpers.htn(writer, offset217_12);
        BinaryHelpers.htn(writer, length217_12);
        BinaryHelpers.htn(writer, offset217_13);
        BinaryHelpers.htn(writer, length217_13);
        BinaryHelpers.htn(writer, offset217_14);
        BinaryHelpers.htn(writer, length217_14);
    }

    /// <summary>
    /// Reads 28 offset/length pairs, numbered 00 through 27, present when version is at least 257.
    /// They follow the 217 block, since any version of at least 257 also passes the 217 test.
    /// </summary>
    private void ReadOffsets257(System.IO.BinaryReader reader)
    {
        // The first pair here sits immediately after length217_14.
        offset257_00 = BinaryHelpers.hto(reader);
        length257_00 = BinaryHelpers.hto(reader);
        offset257_01 = BinaryHelpers.hto(reader);
        length257_01 = BinaryHelpers.hto(reader);
        offset257_02 = BinaryHelpers.hto(reader);
        length257_02 = BinaryHelpers.hto(reader);
        offset257_03 = BinaryHelpers.hto(reader);
        length257_03 = BinaryHelpers.hto(reader);
        offset257_04 = BinaryHelpers.hto(reader);
        length257_04 = BinaryHelpers.hto(reader);
        offset257_05 = BinaryHelpers.hto(reader);
        length257_05 = BinaryHelpers.hto(reader);
        offset257_06 = BinaryHelpers.hto(reader);
        length257_06 = BinaryHelpers.hto(reader);
        offset257_07 = BinaryHelpers.hto(reader);
        length257_07 = BinaryHelpers.hto(reader);
        offset257_08 = BinaryHelpers.hto(reader);
        length257_08 = BinaryHelpers.hto(reader);
        offset257_09 = BinaryHelpers.hto(reader);
        length257_09 = BinaryHelpers.hto(reader);
        offset257_10 = BinaryHelpers.hto(reader);
        length257_10 = BinaryHelpers.hto(reader);
        offset257_11 = BinaryHelpers.hto(reader);
        length257_11 = BinaryHelpers.hto(reader);
        offset257_12 = BinaryHelpers.hto(reader);
        length257_12 = BinaryHelpers.hto(reader);
        offset257_13 = BinaryHelpers.hto(reader);
        length257_13 = BinaryHelpers.hto(reader);
        offset257_14 = BinaryHelpers.hto(reader);
        length257_14 = BinaryHelpers.hto(reader);
        offset257_15 = BinaryHelpers.hto(reader);
        length257_15 = BinaryHelpers.hto(reader);
        offset257_16 = BinaryHelpers.hto(reader);
        length257_16 = BinaryHelpers.hto(reader);
        offset257_17 = BinaryHelpers.hto(reader);
        length257_17 = BinaryHelpers.hto(reader);
        offset257_18 = BinaryHelpers.hto(reader);
        length257_18 = BinaryHelpers.hto(reader);
        offset257_19 = BinaryHelpers.hto(reader);
        length257_19 = BinaryHelpers.hto(reader);
        offset257_20 = BinaryHelpers.hto(reader);
        length257_20 = BinaryHelpers.hto(reader);
        offset257_21 = BinaryHelpers.hto(reader);
        length257_21 = BinaryHelpers.hto(reader);
        offset257_22 = BinaryHelpers.hto(reader);
        length257_22 = BinaryHelpers.hto(reader);
        offset257_23 = BinaryHelpers.hto(reader);
        length257_23 = BinaryHelpers.hto(reader);
        offset257_24 = BinaryHelpers.hto(reader);
        length257_24 = BinaryHelpers.hto(reader);
        offset257_25 = BinaryHelpers.hto(reader);
        length257_25 = BinaryHelpers.hto(reader);
        offset257_26 = BinaryHelpers.hto(reader);
        length257_26 = BinaryHelpers.hto(reader);
        offset257_27 = BinaryHelpers.hto(reader);
        length257_27 = BinaryHelpers.hto(reader);
    }

    /// <summary>
    /// Writes the 28 pairs of the 257 block in read order. AdvanceOffsets does not adjust them, so
    /// they are written back exactly as loaded unless changed elsewhere.
    /// </summary>
    private void WriteOffsets257(System.IO.BinaryWriter writer)
    {
        BinaryHelpers.htn(writer, offset257_00);
        BinaryHelpers.htn(writer, length257_00);
        BinaryHelpers.htn(writer, offset257_01);
        BinaryHelpers.htn(writer, length257_01);
        BinaryHelpers.htn(writer, offset257_02);
        BinaryHelpers.htn(writer, length257_02);
        BinaryHelpers.htn(writer, offset257_03);
        BinaryHelpers.htn(writer, length257_03);
        BinaryHelpers.htn(writer, offset257_04);
        BinaryHelpers.htn(writer, length257_04);
        BinaryHelpers.htn(writer, offset257_05);
        BinaryHelpers.htn(writer, length257_05);
        BinaryHelpers.htn(writer, offset257_06);
        BinaryHelpers.htn(writer, length257_06);
        BinaryHelpers.htn(writer, offset257_07);
        BinaryHelpers.htn(writer, length257_07);
        BinaryHelpers.htn(writer, offset257_08);
        BinaryHelpers.htn(writer, length257_08);
        BinaryHelpers.htn(writer, offset257_09);
        BinaryHelpers.htn(writer, length257_09);
        BinaryHelpers.htn(writer, offset257_10);
        BinaryHelpers.htn(writer, length257_10);
        BinaryHelpers.htn(writer, offset257_11);
        BinaryHelpers.htn(writer, length257_11);
        BinaryHelpers.htn(writer, offset257_12);
        BinaryHelpers.htn(writer, length257_12);
        BinaryHelpers.htn(writer, offset257_13);
        BinaryHelpers.htn(writer, length257_13);
        BinaryHelpers.htn(writer, offset257_14);
        BinaryHelpers.htn(writer, length257_14);
        BinaryHelpers.htn(writer, offset257_15);
        BinaryHelpers.htn(writer, length257_15);
        BinaryHelpers.htn(writer, offset257_16);
        BinaryHelpers.htn(writer, length257_16);
        BinaryHelpers.htn(writer, offset257_17);
        BinaryHelpers.htn(writer, length257_17);
        BinaryHelpers.htn(writer, offset257_18);
        BinaryHelpers.htn(writer, length257_18);
        BinaryHelpers.htn(writer, offset257_19);
        BinaryHelpers.htn(writer, length257_19);
        BinaryHelpers.htn(writer, offset257_20);
        BinaryHelpers.htn(writer, length257_20);
        BinaryHelpers.htn(writer, offset257_21);
        BinaryHelpers.htn(writer, length257_21);
        BinaryHelpers.htn(writer, offset257_22);
        BinaryHelpers.htn(writer, length257_22);
        BinaryHelpers.htn(writer, offset257_23);
        BinaryHelpers.htn(writer, length257_23);
        BinaryHelpers.htn(writer, offset257_24);
        BinaryHelpers.htn(writer, length257_24);
        BinaryHelpers.htn(writer, offset257_25);
        BinaryHelpers.htn(writer, length257_25);
        BinaryHelpers.htn(writer, offset257_26);
        BinaryHelpers.htn(writer, length257_26);
        BinaryHelpers.htn(writer, offset257_27);
        BinaryHelpers.htn(writer, length257_27);
    }

    /// <summary>
    /// Reads another 28 offset/length pairs, numbered 00 through 27, present when version is at
    /// least 268. They come after both the 217 and 257 blocks.
    /// </summary>
    private void ReadOffsets268(System.IO.BinaryReader reader)
    {
        // The first pair here follows length257_27 directly.
        offset268_00 = BinaryHelpers.hto(reader);
        length268_00 = BinaryHelpers.hto(reader);
        offset268_01 = BinaryHelpers.hto(reader);
        length268_01 = BinaryHelpers.hto(reader);
        offset268_02 = BinaryHelpers.hto(reader);
        length268_02 = BinaryHelpers.hto(reader);
        offset268_03 = BinaryHelpers.hto(reader);
        length268_03 = BinaryHelpers.hto(reader);
        offset268_04 = BinaryHelpers.hto(reader);
        length268_04 = BinaryHelpers.hto(reader);
        offset268_05 = BinaryHelpers.hto(reader);
        length268_05 = BinaryHelpers.hto(reader);
        offset268_06 = BinaryHelpers.hto(reader);
        length268_06 = BinaryHelpers.hto(reader);
        offset268_07 = BinaryHelpers.hto(reader);
        length268_07 = BinaryHelpers.hto(reader);
        offset268_08 = BinaryHelpers.hto(reader);
        length268_08 = BinaryHelpers.hto(reader);
        offset268_09 = BinaryHelpers.hto(reader);
        length268_09 = BinaryHelpers.hto(reader);
        offset268_10 = BinaryHelpers.hto(reader);
        length268_10 = BinaryHelpers.hto(reader);
        offset268_11 = BinaryHelpers.hto(reader);
        length268_11 = BinaryHelpers.hto(reader);
        offset268_12 = BinaryHelpers.hto(reader);
        length268_12 = BinaryHelpers.hto(reader);
        offset268_13 = BinaryHelpers.hto(reader);
        length268_13 = BinaryHelpers.hto(reader);
        offset268_14 = BinaryHelpers.hto(reader);
        length268_14 = BinaryHelpers.hto(reader);
        offset268_15 = BinaryHelpers.hto(reader);
        length268_15 = BinaryHelpers.hto(reader);
        offset268_16 = BinaryHelpers.hto(reader);
        length268_16 = BinaryHelpers.hto(reader);
        offset268_17 = BinaryHelpers.hto(reader);
        length268_17 = BinaryHelpers.hto(reader);
        offset268_18 = BinaryHelpers.hto(reader);
        length268_18 = BinaryHelpers.hto(reader);
        offset268_19 = BinaryHelpers.hto(reader);
        length268_19 = BinaryHelpers.hto(reader);
        offset268_20 = BinaryHelpers.hto(reader);
        length268_20 = BinaryHelpers.hto(reader);
        offset268_21 = BinaryHelpers.hto(reader);
        length268_21 = BinaryHelpers.hto(reader);
        offset268_22 = BinaryHelpers.hto(reader);
        length268_22 = BinaryHelpers.hto(reader);
        offset268_23 = BinaryHelpers.hto(reader);
        length268_23 = BinaryHelpers.hto(reader);
        offset268_24 = BinaryHelpers.hto(reader);
        length268_24 = BinaryHelpers.hto(reader);
        offset268_25 = BinaryHelpers.hto(reader);
        length268_25 = BinaryHelpers.hto(reader);
        offset268_26 = BinaryHelpers.hto(reader);
        length268_26 = BinaryHelpers.hto(reader);
        offset268_27 = BinaryHelpers.hto(reader);
        length268_27 = BinaryHelpers.hto(reader);
    }

    /// <summary>
    /// Writes the 268 block in the same order it was read, under the same version test in
    /// Serialize.
    /// </summary>
    private void WriteOffsets268(System.IO.BinaryWriter writer)
    {
        BinaryHelpers.htn(writer, offset268_00);
        BinaryHelpers.htn(writer, length268_00);
        BinaryHelpers.htn(writer, offset268_01);
        BinaryHelpers.htn(writer, length268_01);
        BinaryHelpers.htn(writer, offset268_02);
        BinaryHelpers.htn(writer, length268_02);
        BinaryHelpers.htn(writer, offset268_03);
        BinaryHelpers.htn(writer, length268_03);
        BinaryHelpers.htn(writer, offset268_04);
        BinaryHelpers.htn(writer, length268_04);
        BinaryHelpers.htn(writer, offset268_05);
        BinaryHelpers.htn(writer, length268_05);
        BinaryHelpers.htn(writer, offset268_06);
        BinaryHelpers.htn(writer, length268_06);
        BinaryHelpers.htn(writer, offset268_07);
        BinaryHelpers.htn(writer, length268_07);
        BinaryHelpers.htn(writer, offset268_08);
        BinaryHelpers.htn(writer, length268_08);
        BinaryHelpers.htn(writer, offset268_09);
        BinaryHelpers.htn(writer, length268_09);
        BinaryHelpers.htn(writer, offset268_10);
        BinaryHelpers.htn(writer, length268_10);
        BinaryHelpers.htn(writer, offset268_11);
        BinaryHelpers.htn(writer, length268_11);
        BinaryHelpers.htn(writer, offset268_12);
        BinaryHelpers.htn(writer, length268_12);
        BinaryHelpers.htn(writer, offset268_13);
        BinaryHelpers.htn(writer, length268_13);
        BinaryHelpers.htn(writer, offset268_14);
        BinaryHelpers.htn(writer, length268_14);
        BinaryHelpers.htn(writer, offset268_15);
        BinaryHelpers.htn(writer, length268_15);
        BinaryHelpers.htn(writer, offset268_16);
        BinaryHelpers.htn(writer, length268_16);
        BinaryHelpers.htn(writer, offset268_17);
        BinaryHelpers.htn(writer, length268_17);
        BinaryHelpers.htn(writer, offset268_18);
        BinaryHelpers.htn(writer, length268_18);
        BinaryHelpers.htn(writer, offset268_19);
        BinaryHelpers.htn(writer, length268_19);
        BinaryHelpers.htn(writer, offset268_20);
        BinaryHelpers.htn(writer, length268_20);
        BinaryHelpers.htn(writer, offset268_21);
        BinaryHelpers.htn(writer, length268_21);
        BinaryHelpers.htn(writer, offset268_22);
        BinaryHelpers.htn(writer, length268_22);
        BinaryHelpers.htn(writer, offset268_23);
        BinaryHelpers.htn(writer, length268_23);
        BinaryHelpers.htn(writer, offset268_24);
        BinaryHelpers.htn(writer, length268_24);
        BinaryHelpers.htn(writer, offset268_25);
        BinaryHelpers.htn(writer, length268_25);
        BinaryHelpers.htn(writer, offset268_26);
        BinaryHelpers.htn(writer, length268_26);
        BinaryHelpers.htn(writer, offset268_27);
        BinaryHelpers.htn(writer, length268_27);
    }

    /// <summary>
    /// For version 274 and above, reads a final 152-byte opaque tail after all offset blocks. It is
    /// kept only for writing back.
    /// </summary>
    private void ReadData274(System.IO.BinaryReader reader)
    {
        // ReadBytes may return fewer than 152 bytes if the stream ends first. Whatever it returns
        // is stored and later written as is.
        data274 = reader.ReadBytes( 152 );
    }

    /// <summary>
    /// Writes data274 at whatever length it has. It must still be 152 bytes for the record size to
    /// match what a reader of this version expects.
    /// </summary>
    private void WriteData274(System.IO.BinaryWriter writer)
    {
        writer.Write(data274);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Drives the whole read: header, then shortCount and the short section, then longCount and the
    /// long section, then offsetCount and the main table, then the version-gated blocks in
    /// ascending threshold order. For example, version 260 reads the 217 and 257 blocks and skips
    /// the 268 block and the 274 tail.
    /// </summary>
    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        ReadHeader(reader);
        // shortCount is stored for round-tripping. The number of short values read next is fixed
        // regardless of its value.
        shortCount = BinaryHelpers.htp(reader);
        ReadShortValues(reader);
        // longCount, like shortCount, is kept as read and does not change how ReadLongValues
        // proceeds.
        longCount = BinaryHelpers.htp(reader);
        ReadLongValues(reader);
        // offsetCount is kept as read. ReadOffsets always reads 93 pairs whatever this value is.
        offsetCount = BinaryHelpers.htp(reader);
        ReadOffsets(reader);
        // The thresholds are cumulative. A record of a higher version contains every lower block
        // as well, in this same order.
        if( version >= 217 )
        {
            ReadOffsets217(reader);
        }
        if( version >= 257 )
        {
            ReadOffsets257(reader);
        }
        if( version >= 268 )
        {
            ReadOffsets268(reader);
        }
        // Only records with version 274 or above carry the 152-byte tail. For a version of exactly
        // 268 the read stops after the 268 block.
        if( version >= 274 )
        {
            ReadData274(reader);
        }
    }

    /// <summary>
    /// Mirrors Deserialize step for step, so a record read and written without changes keeps its
    /// field order. The version tests use the current in-memory version, so changing version before
    /// calling this changes which blocks are written.
    /// </summary>
    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        WriteHeader(writer);
        // The stored counts are written back as held. Nothing here recomputes them from the data
        // actually written.
        BinaryHelpers.htn(writer, shortCount);
        WriteShortValues(writer);
        BinaryHelpers.htn(writer, longCount);
        WriteLongValues(writer);
        BinaryHelpers.htn(writer, offsetCount);
        WriteOffsets(writer);
        // The same thresholds as in Deserialize decide which blocks to emit, in the same ascending
        // order. A version of 300, for example, writes all three extra offset blocks and then the
        // tail.
        if( version >= 217 )
        {
            WriteOffsets217(writer);
        }
        if( version >= 257 )
        {
            WriteOffsets257(writer);
        }
        if( version >= 268 )
        {
            WriteOffsets268(writer);
        }
        // data274 is written only when version is at least 274, matching the condition under which
        // it was read.
        if( version >= 274 )
        {
            WriteData274(writer);
        }
    }

    /// <summary>
    /// For each of 44 listed main-table offsets, adds delta when that offset lies strictly after
    /// position. For example, with position 1000 and delta 64, an offset of 1200 becomes 1264,
    /// while offsets of 1000 and 900 stay as they are. A negative delta moves them back the same
    /// way. Lengths, unlisted main-table offsets and all offsets in the 217, 257 and 268 blocks are
    /// never changed here.
    /// </summary>
    public void AdvanceOffsets(long position, long delta)
    {
        // The comparison is strictly greater than, so an offset exactly equal to position is left
        // alone. It keeps pointing at the same place even though the space after it moves.
        if( offset13 > position )
        {
            offset13 += delta;
        }
        // offset14 is skipped. The run from offset15 to offset33 is then adjusted in sequence.
        if( offset15 > position )
        {
            offset15 += delta;
        }
        if( offset16 > position )
        {
            offset16 += delta;
        }
        if( offset17 > position )
        {
            offset17 += delta;
        }
        if( offset18 > position )
        {
            offset18 += delta;
        }
        if( offset19 > position )
        {
            offset19 += delta;
        }
        if( offset20 > position )
        {
            offset20 += delta;
        }
        if( offset21 > position )
        {
            offset21 += delta;
        }
        if( offset22 > position )
        {
            offset22 += delta;
        }
        if( offset23 > position )
        {
            offset23 += delta;
        }
        if( offset24 > position )
        {
            offset24 += delta;
        }
        if( offset25 > position )
        {
            offset25 += delta;
        }
        if( offset26 > position )
        {
            offset26 += delta;
        }
        if( offset27 > position )
        {
            offset27 += delta;
        }
        if( offset28 > position )
        {
            offset28 += delta;
        }
        if( offset29 > position )
        {
            offset29 += delta;
        }
        if( offset30 > position )
        {
            offset30 += delta;
        }
        if( offset31 > position )
        {
            offset31 += delta;
        }
        if( offset32 > position )
        {
            offset32 += delta;
        }
        if( offset33 > position )
        {
            offset33 += delta;
        }
        // Offsets 34, 35 and 36 are not in the adjusted set, so the checks resume at offset37.
        if( offset37 > position )
        {
            offset37 += delta;
        }
        // After offset37, the checks move on to offsets 40 through 44. Offsets 38 and 39 keep
        // their values.
        if( offset40 > position )
        {
            offset40 += delta;
        }
        if( offset41 > position )
        {
            offset41 += delta;
        }
        if( offset42 > position )
        {
            offset42 += delta;
        }
        if( offset43 > position )
        {
            offset43 += delta;
        }
        if( offset44 > position )
        {
            offset44 += delta;
        }
        // Offset48 is followed by the run from offset50 to offset55. Offsets 45 to 47 and offset49
        // are not moved.
        if( offset48 > position )
        {
            offset48 += delta;
        }
        if( offset50 > position )
        {
            offset50 += delta;
        }
        if( offset51 > position )
        {
            offset51 += delta;
        }
        if( offset52 > position )
        {
            offset52 += delta;
        }
        if( offset53 > position )
        {
            offset53 += delta;
        }
        if( offset54 > position )
        {
            offset54 += delta;
        }
        if( offset55 > position )
        {
            offset55 += delta;
        }
        // Offsets 57, 59, 60 and 62 are adjusted here. Offsets 56, 58 and 61 are left out of the
        // shift.
        if( offset57 > position )
        {
            offset57 += delta;
        }
        if( offset59 > position )
        {
            offset59 += delta;
        }
        if( offset60 > position )
        {
            offset60 += delta;
        }
        if( offset62 > position )
        {
            offset62 += delta;
        }
        // Offsets 69, 70, 72 and 74 are adjusted. Offsets 63 through 68, 71 and 73 are not.
        if( offset69 > position )
        {
            offset69 += delta;
        }
        if( offset70 > position )
        {
            offset70 += delta;
        }
        if( offset72 > position )
        {
            offset72 += delta;
        }
        if( offset74 > position )
        {
            offset74 += delta;
        }
        // Offsets 84 and 85 are moved, while offsets 75 through 83 are not.
        if( offset84 > position )
        {
            offset84 += delta;
        }
        if( offset85 > position )
        {
            offset85 += delta;
        }
        // offset91 is the last adjusted entry. offset92 and offsets 86 through 90 are not changed
        // by this method.
        if( offset91 > position )
        {
            offset91 += delta;
        }
    }

    #endregion
}
