/*
 * Reads and writes one record's fixed binary layout, and exposes one option bit and a routine that
 * shifts stored positions. Read takes, in a fixed order, a header block, three stored counts, a
 * 26-byte block, a point block and a 186-value parameter block. It then reads up to three more
 * parameter blocks and a 152-byte tail, depending on how large the value in m_backupYPosition is.
 * Write emits the same fields in the same order under the same tests, so the two methods must
 * always change together. All state lives in the class's fields: Read fills them, and Write,
 * IsEnabled and Advance then use them.
 */
using System.IO;

internal partial class SaveRecord : EntryBase
{
    #region Properties

    /// <summary>
    /// Reads and sets bit 0x0200 of m_options and leaves the other bits as they are; a change
    /// reaches the stream only when WriteData later writes m_options back.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            // Masking isolates the one bit before the comparison, so other set bits don't matter:
            // m_options 0x0201 masks to 0x0200 and gives true, while 0x0001 masks to 0 and gives
            // false.
            return (m_options & 0x0200) == 0x0200;
        }
        set
        {
            // Setting ORs the bit in, so 0x0001 becomes 0x0201; clearing ANDs with 0xfdff, the
            // 16-bit complement of 0x0200, so 0x0201 becomes 0x0001. Repeating either call leaves
            // the value unchanged.
            if(value)
                this.m_options |= 0x0200;
            else
                this.m_options &= 0xfdff;
        }
    }
    #endregion
    

    #region WriteData & ReadData
    /// <summary>
    /// ReadData.
    /// </summary>
    /// <param name="reader"></param>
    private void ReadData(System.IO.BinaryReader reader)
    {
        // The order of these reads is the stream layout itself, and WriteData must write the same
        // fields in the same order or every later field of the record shifts.
        m_backupXPosition = BinaryFieldIO.ReadShort(reader);
        // This is the one value in the file that changes how many bytes a record takes. Read tests
        // it against 217, 257, 268 and 274 to decide which optional blocks follow, so it must be
        // read here before any of them.
        m_backupYPosition = BinaryFieldIO.ReadShort(reader);
        m_backupWidth = BinaryFieldIO.ReadShort(reader);
        m_backupHeight = BinaryFieldIO.ReadShort(reader);
        m_position = BinaryFieldIO.ReadShort(reader);
        // m_options carries the bit that IsEnabled reads and changes.
        m_options = BinaryFieldIO.ReadShort(reader);
        m_waterMarkOption = BinaryFieldIO.ReadShort(reader);
        // BinaryReader.ReadInt32 takes four little-endian bytes directly from the reader, unlike
        // the seven values above, which go through BinaryFieldIO.
        m_windowTransparencyFlag = reader.ReadInt32();
        // ReadByte takes exactly one byte each for this field and the next.
        m_picTransparencyMethod = reader.ReadByte();
        m_backwardsPictureFlag = reader.ReadByte();
        // ReadBytes returns a shorter array instead of throwing if the stream ends early, and
        // WriteData writes back whatever length was stored, so the block length follows the input.
        m_reservedBytes = reader.ReadBytes(12);
    }
    /// <summary>
    /// WriteData.
    /// </summary>
    /// <param name="writer"></param>
    private void WriteData(System.IO.BinaryWriter writer )
    {
        // Mirrors ReadData field for field; reordering either side breaks the round trip for every
        // field after the change.
        BinaryFieldIO.Write(writer, m_backupXPosition);
        BinaryFieldIO.Write(writer, m_backupYPosition);
        BinaryFieldIO.Write(writer, m_backupWidth);
        BinaryFieldIO.Write(writer, m_backupHeight);
        BinaryFieldIO.Write(writer, m_position);
        // Writes m_options as it stands, including any change made through IsEnabled since the
        // read.
        BinaryFieldIO.Write(writer, m_options);
        BinaryFieldIO.Write(writer, m_waterMarkOption);
        // The Write overload is chosen by the field's declared type, so the field must stay a
        // four-byte type for this to match ReadInt32 in ReadData.
        writer.Write(m_windowTransparencyFlag);
        // As on the line above, the field's type picks the overload; it has to produce one byte to
        // match ReadByte in ReadData, and the same holds for the next line.
        writer.Write(m_picTransparencyMethod);
        writer.Write(m_backwardsPictureFlag);
        // BinaryWriter writes a byte array's full length with no length prefix, so the next read
        // of this record stays aligned only while the array holds exactly 12 bytes.
        writer.Write(m_reservedBytes);
    }
    /// <summary>
    /// Reads the block that Read places between m_shortCount and m_longCount: 26 raw bytes, then
    /// one value through BinaryFieldIO.ReadShort.
    /// </summary>
    private void ReadData1(System.IO.BinaryReader reader)
    {
        // Kept as raw bytes with no text decoding, so WriteData1 reproduces exactly the bytes
        // read.
        m_reservedString = reader.ReadBytes(26);
        m_rasterPercent = BinaryFieldIO.ReadShort(reader);
    }
    /// <summary>
    /// Inverse of ReadData1. The 26-byte array is written without a length prefix, so it must keep
    /// that length for the fields after it to line up.
    /// </summary>
    private void WriteData1(System.IO.BinaryWriter writer)
    {
        writer.Write(m_reservedString);
        BinaryFieldIO.Write(writer, m_rasterPercent);
    }
    #endregion

    #region WriteData & ReadData
    /// <summary>
    /// Reads the point block in this order: one value through BinaryFieldIO.ReadInt, 8 raw bytes,
    /// four X/Y pairs as Int32 (32 bytes) and 44 raw bytes.
    /// </summary>
    private void ReadSCPoints(System.IO.BinaryReader reader)
    {
        SCPTopLeft = BinaryFieldIO.ReadInt(reader);
        // Eight raw bytes, kept exactly as read.
        SCPColor = reader.ReadBytes(8);
        // Each pair is stored X first, then Y. Changing that order here without the same change in
        // WriteSCPoints would swap coordinates on the next write.
        SCPPoint0X = reader.ReadInt32();
        SCPPoint0Y = reader.ReadInt32();
        SCPPoint1X = reader.ReadInt32();
        SCPPoint1Y = reader.ReadInt32();
        SCPPoint2X = reader.ReadInt32();
        SCPPoint2Y = reader.ReadInt32();
        SCPPoint3X = reader.ReadInt32();
        SCPPoint3Y = reader.ReadInt32();
        // The trailing bytes are kept only so that WriteSCPoints can write them back unchanged.
        SCPReservedYTop = reader.ReadBytes(44);
    }
    /// <summary>
    /// Writes the point block in the same order ReadSCPoints reads it. The byte arrays carry no
    /// length prefix, and the coordinate fields must keep a four-byte type to match ReadInt32.
    /// </summary>
    private void WriteSCPoints(System.IO.BinaryWriter writer)
    {
        BinaryFieldIO.Write(writer, SCPTopLeft);
        writer.Write(SCPColor);
        // The eight coordinate writes below keep the X-then-Y order of ReadSCPoints.
        writer.Write(SCPPoint0X);
        writer.Write(SCPPoint0Y);
        writer.Write(SCPPoint1X);
        writer.Write(SCPPoint1Y);
        writer.Write(SCPPoint2X);
        writer.Write(SCPPoint2Y);
        writer.Write(SCPPoint3X);
        writer.Write(SCPPoint3Y);
        writer.Write(SCPReservedYTop);
    }
    /// <summary>
    /// Reads the parameter block that is always present: Param0 through Param185, 186 values, each
    /// through BinaryFieldIO.ReadInt. Read calls this for every record whatever m_backupYPosition
    /// holds, and every field that Advance adjusts lies in this block.
    /// </summary>
    private void ReadParameters(System.IO.BinaryReader reader)
    {
        // Param0 comes first in the stream, and the fields must stay in ascending order to match
        // WriteParameters.
        Param0 = BinaryFieldIO.ReadInt(reader);
        Param1 = BinaryFieldIO.ReadInt(reader);
        Param2 = BinaryFieldIO.ReadInt(reader);
        Param3 = BinaryFieldIO.ReadInt(reader);
        Param4 = BinaryFieldIO.ReadInt(reader);
        Param5 = BinaryFieldIO.ReadInt(reader);
        Param6 = BinaryFieldIO.ReadInt(reader);
        Param7 = BinaryFieldIO.ReadInt(reader);
        Param8 = BinaryFieldIO.ReadInt(reader);
        Param9 = BinaryFieldIO.ReadInt(reader);
        Param10 = BinaryFieldIO.ReadInt(reader);
        Param11 = BinaryFieldIO.ReadInt(reader);
        Param12 = BinaryFieldIO.ReadInt(reader);
        Param13 = BinaryFieldIO.ReadInt(reader);
        Param14 = BinaryFieldIO.ReadInt(reader);
        Param15 = BinaryFieldIO.ReadInt(reader);
        Param16 = BinaryFieldIO.ReadInt(reader);
        Param17 = BinaryFieldIO.ReadInt(reader);
        Param18 = BinaryFieldIO.ReadInt(reader);
        Param19 = BinaryFieldIO.ReadInt(reader);
        Param20 = BinaryFieldIO.ReadInt(reader);
        Param21 = BinaryFieldIO.ReadInt(reader);
        Param22 = BinaryFieldIO.ReadInt(reader);
        Param23 = BinaryFieldIO.ReadInt(reader);
        Param24 = BinaryFieldIO.ReadInt(reader);
        Param25 = BinaryFieldIO.ReadInt(reader);
        // Param26 is the first of the values that Advance shifts; the rest of that set lies
        // further on in this block, up to Param182.
        Param26 = BinaryFieldIO.ReadInt(reader);
        Param27 = BinaryFieldIO.ReadInt(reader);
        Param28 = BinaryFieldIO.ReadInt(reader);
        Param29 = BinaryFieldIO.ReadInt(reader);
        Param30 = BinaryFieldIO.ReadInt(reader);
        Param31 = BinaryFieldIO.ReadInt(reader);
        Param32 = BinaryFieldIO.ReadInt(reader);
        Param33 = BinaryFieldIO.ReadInt(reader);
        Param34 = BinaryFieldIO.ReadInt(reader);
        Param35 = BinaryFieldIO.ReadInt(reader);
        Param36 = BinaryFieldIO.ReadInt(reader);
        Param37 = BinaryFieldIO.ReadInt(reader);
        Param38 = BinaryFieldIO.ReadInt(reader);
        Param39 = BinaryFieldIO.ReadInt(reader);
        Param40 = BinaryFieldIO.ReadInt(reader);
        Param41 = BinaryFieldIO.ReadInt(reader);
        Param42 = BinaryFieldIO.ReadInt(reader);
        Param43 = BinaryFieldIO.ReadInt(reader);
        Param44 = BinaryFieldIO.ReadInt(reader);
        Param45 = BinaryFieldIO.ReadInt(reader);
        Param46 = BinaryFieldIO.ReadInt(reader);
        Param47 = BinaryFieldIO.ReadInt(reader);
        Param48 = BinaryFieldIO.ReadInt(reader);
        Param49 = BinaryFieldIO.ReadInt(reader);
        Param50 = BinaryFieldIO.ReadInt(reader);
        Param51 = BinaryFieldIO.ReadInt(reader);
        Param52 = BinaryFieldIO.ReadInt(reader);
        Param53 = BinaryFieldIO.ReadInt(reader);
        Param54 = BinaryFieldIO.ReadInt(reader);
        Param55 = BinaryFieldIO.ReadInt(reader);
        Param56 = BinaryFieldIO.ReadInt(reader);
        Param57 = BinaryFieldIO.ReadInt(reader);
        Param58 = BinaryFieldIO.ReadInt(reader);
        Param59 = BinaryFieldIO.ReadInt(reader);
        Param60 = BinaryFieldIO.ReadInt(reader);
        Param61 = BinaryFieldIO.ReadInt(reader);
        Param62 = BinaryFieldIO.ReadInt(reader);
        Param63 = BinaryFieldIO.ReadInt(reader);
        Param64 = BinaryFieldIO.ReadInt(reader);
        Param65 = BinaryFieldIO.ReadInt(reader);
        Param66 = BinaryFieldIO.ReadInt(reader);
        Param67 = BinaryFieldIO.ReadInt(reader);
        Param68 = BinaryFieldIO.ReadInt(reader);
        Param69 = BinaryFieldIO.ReadInt(reader);
        Param70 = BinaryFieldIO.ReadInt(reader);
        Param71 = BinaryFieldIO.ReadInt(reader);
        Param72 = BinaryFieldIO.ReadInt(reader);
        Param73 = BinaryFieldIO.ReadInt(reader);
        Param74 = BinaryFieldIO.ReadInt(reader);
        Param75 = BinaryFieldIO.ReadInt(reader);
        Param76 = BinaryFieldIO.ReadInt(reader);
        Param77 = BinaryFieldIO.ReadInt(reader);
        Param78 = BinaryFieldIO.ReadInt(reader);
        Param79 = BinaryFieldIO.ReadInt(reader);
        Param80 = BinaryFieldIO.ReadInt(reader);
        Param81 = BinaryFieldIO.ReadInt(reader);
        Param82 = BinaryFieldIO.ReadInt(reader);
        Param83 = BinaryFieldIO.ReadInt(reader);
        Param84 = BinaryFieldIO.ReadInt(reader);
        Param85 = BinaryFieldIO.ReadInt(reader);
        Param86 = BinaryFieldIO.ReadInt(reader);
        Param87 = BinaryFieldIO.ReadInt(reader);
        Param88 = BinaryFieldIO.ReadInt(reader);
        Param89 = BinaryFieldIO.ReadInt(reader);
        Param90 = BinaryFieldIO.ReadInt(reader);
        Param91 = BinaryFieldIO.ReadInt(reader);
        Param92 = BinaryFieldIO.ReadInt(reader);
        Param93 = BinaryFieldIO.ReadInt(reader);
        Param94 = BinaryFieldIO.ReadInt(reader);
        Param95 = BinaryFieldIO.ReadInt(reader);
        Param96 = BinaryFieldIO.ReadInt(reader);
        Param97 = BinaryFieldIO.ReadInt(reader);
        Param98 = BinaryFieldIO.ReadInt(reader);
        Param99 = BinaryFieldIO.ReadInt(reader);
        Param100 = BinaryFieldIO.ReadInt(reader);
        Param101 = BinaryFieldIO.ReadInt(reader);
        Param102 = BinaryFieldIO.ReadInt(reader);
        Param103 = BinaryFieldIO.ReadInt(reader);
        Param104 = BinaryFieldIO.ReadInt(reader);
        Param105 = BinaryFieldIO.ReadInt(reader);
        Param106 = BinaryFieldIO.ReadInt(reader);
        Param107 = BinaryFieldIO.ReadInt(reader);
        Param108 = BinaryFieldIO.ReadInt(reader);
        Param109 = BinaryFieldIO.ReadInt(reader);
        Param110 = BinaryFieldIO.ReadInt(reader);
        Param111 = BinaryFieldIO.ReadInt(reader);
        Param112 = BinaryFieldIO.ReadInt(reader);
        Param113 = BinaryFieldIO.ReadInt(reader);
        Param114 = BinaryFieldIO.ReadInt(reader);
        Param115 = BinaryFieldIO.ReadInt(reader);
        Param116 = BinaryFieldIO.ReadInt(reader);
        Param117 = BinaryFieldIO.ReadInt(reader);
        Param118 = BinaryFieldIO.ReadInt(reader);
        Param119 = BinaryFieldIO.ReadInt(reader);
        Param120 = BinaryFieldIO.ReadInt(reader);
        Param121 = BinaryFieldIO.ReadInt(reader);
        Param122 = BinaryFieldIO.ReadInt(reader);
        Param123 = BinaryFieldIO.ReadInt(reader);
        Param124 = BinaryFieldIO.ReadInt(reader);
        Param125 = BinaryFieldIO.ReadInt(reader);
        Param126 = BinaryFieldIO.ReadInt(reader);
        Param127 = BinaryFieldIO.ReadInt(reader);
        Param128 = BinaryFieldIO.ReadInt(reader);
        Param129 = BinaryFieldIO.ReadInt(reader);
        Param130 = BinaryFieldIO.ReadInt(reader);
        Param131 = BinaryFieldIO.ReadInt(reader);
        Param132 = BinaryFieldIO.ReadInt(reader);
        Param133 = BinaryFieldIO.ReadInt(reader);
        Param134 = BinaryFieldIO.ReadInt(reader);
        Param135 = BinaryFieldIO.ReadInt(reader);
        Param136 = BinaryFieldIO.ReadInt(reader);
        Param137 = BinaryFieldIO.ReadInt(reader);
        Param138 = BinaryFieldIO.ReadInt(reader);
        Param139 = BinaryFieldIO.ReadInt(reader);
        Param140 = BinaryFieldIO.ReadInt(reader);
        Param141 = BinaryFieldIO.ReadInt(reader);
        Param142 = BinaryFieldIO.ReadInt(reader);
        Param143 = BinaryFieldIO.ReadInt(reader);
        Param144 = BinaryFieldIO.ReadInt(reader);
        Param145 = BinaryFieldIO.ReadInt(reader);
        Param146 = BinaryFieldIO.ReadInt(reader);
        Param147 = BinaryFieldIO.ReadInt(reader);
        Param148 = BinaryFieldIO.ReadInt(reader);
        Param149 = BinaryFieldIO.ReadInt(reader);
        Param150 = BinaryFieldIO.ReadInt(reader);
        Param151 = BinaryFieldIO.ReadInt(reader);
        Param152 = BinaryFieldIO.ReadInt(reader);
        Param153 = BinaryFieldIO.ReadInt(reader);
        Param154 = BinaryFieldIO.ReadInt(reader);
        Param155 = BinaryFieldIO.ReadInt(reader);
        Param156 = BinaryFieldIO.ReadInt(reader);
        Param157 = BinaryFieldIO.ReadInt(reader);
        Param158 = BinaryFieldIO.ReadInt(reader);
        Param159 = BinaryFieldIO.ReadInt(reader);
        Param160 = BinaryFieldIO.ReadInt(reader);
        Param161 = BinaryFieldIO.ReadInt(reader);
        Param162 = BinaryFieldIO.ReadInt(reader);
        Param163 = BinaryFieldIO.ReadInt(reader);
        Param164 = BinaryFieldIO.ReadInt(reader);
        Param165 = BinaryFieldIO.ReadInt(reader);
        Param166 = BinaryFieldIO.ReadInt(reader);
        Param167 = BinaryFieldIO.ReadInt(reader);
        Param168 = BinaryFieldIO.ReadInt(reader);
        Param169 = BinaryFieldIO.ReadInt(reader);
        Param170 = BinaryFieldIO.ReadInt(reader);
        Param171 = BinaryFieldIO.ReadInt(reader);
        Param172 = BinaryFieldIO.ReadInt(reader);
        Param173 = BinaryFieldIO.ReadInt(reader);
        Param174 = BinaryFieldIO.ReadInt(reader);
        Param175 = BinaryFieldIO.ReadInt(reader);
        Param176 = BinaryFieldIO.ReadInt(reader);
        Param177 = BinaryFieldIO.ReadInt(reader);
        Param178 = BinaryFieldIO.ReadInt(reader);
        Param179 = BinaryFieldIO.ReadInt(reader);
        Param180 = BinaryFieldIO.ReadInt(reader);
        Param181 = BinaryFieldIO.ReadInt(reader);
        Param182 = BinaryFieldIO.ReadInt(reader);
        Param183 = BinaryFieldIO.ReadInt(reader);
        Param184 = BinaryFieldIO.ReadInt(reader);
        // Param185 ends the block. Param186 follows in the stream only when m_backupYPosition is
        // at least 217; otherwise Read stops after this line.
        Param185 = BinaryFieldIO.ReadInt(reader);

    }

    /// <summary>
    /// Writes Param0 through Param185 in the order ReadParameters reads them. Write calls it
    /// unconditionally, just as Read calls ReadParameters.
    /// </summary>
    private void WriteParameters(System.IO.BinaryWriter writer)
    {
        BinaryFieldIO.Write(writer, Param0);
        BinaryFieldIO.Write(writer, Param1);
        BinaryFieldIO.Write(writer, Param2);
        BinaryFieldIO.Write(writer, Param3);
        BinaryFieldIO.Write(writer, Param4);
        BinaryFieldIO.Write(writer, Param5);
        BinaryFieldIO.Write(writer, Param6);
        BinaryFieldIO.Write(writer, Param7);
        BinaryFieldIO.Write(writer, Param8);
        BinaryFieldIO.Write(writer, Param9);
        BinaryFieldIO.Write(writer, Param10);
        BinaryFieldIO.Write(writer, Param11);
        BinaryFieldIO.Write(writer, Param12);
        BinaryFieldIO.Write(writer, Param13);
        BinaryFieldIO.Write(writer, Param14);
        BinaryFieldIO.Write(writer, Param15);
        BinaryFieldIO.Write(writer, Param16);
        BinaryFieldIO.Write(writer, Param17);
        BinaryFieldIO.Write(writer, Param18);
        BinaryFieldIO.Write(writer, Param19);
        BinaryFieldIO.Write(writer, Param20);
        BinaryFieldIO.Write(writer, Param21);
        BinaryFieldIO.Write(writer, Param22);
        BinaryFieldIO.Write(writer, Param23);
        BinaryFieldIO.Write(writer, Param24);
        BinaryFieldIO.Write(writer, Param25);
        BinaryFieldIO.Write(writer, Param26);
        BinaryFieldIO.Write(writer, Param27);
        BinaryFieldIO.Write(writer, Param28);
        BinaryFieldIO.Write(writer, Param29);
        BinaryFieldIO.Write(writer, Param30);
        BinaryFieldIO.Write(writer, Param31);
        BinaryFieldIO.Write(writer, Param32);
        BinaryFieldIO.Write(writer, Param33);
        BinaryFieldIO.Write(writer, Param34);
        BinaryFieldIO.Write(writer, Param35);
        BinaryFieldIO.Write(writer, Param36);
        BinaryFieldIO.Write(writer, Param37);
        BinaryFieldIO.Write(writer, Param38);
        BinaryFieldIO.Write(writer, Param39);
        BinaryFieldIO.Write(writer, Param40);
        BinaryFieldIO.Write(writer, Param41);
        BinaryFieldIO.Write(writer, Param42);
        BinaryFieldIO.Write(writer, Param43);
        BinaryFieldIO.Write(writer, Param44);
        BinaryFieldIO.Write(writer, Param45);
        BinaryFieldIO.Write(writer, Param46);
        BinaryFieldIO.Write(writer, Param47);
        BinaryFieldIO.Write(writer, Param48);
        BinaryFieldIO.Write(writer, Param49);
        BinaryFieldIO.Write(writer, Param50);
        BinaryFieldIO.Write(writer, Param51);
        BinaryFieldIO.Write(writer, Param52);
        BinaryFieldIO.Write(writer, Param53);
        BinaryFieldIO.Write(writer, Param54);
        BinaryFieldIO.Write(writer, Param55);
        BinaryFieldIO.Write(writer, Param56);
        BinaryFieldIO.Write(writer, Param57);
        BinaryFieldIO.Write(writer, Param58);
        BinaryFieldIO.Write(writer, Param59);
        BinaryFieldIO.Write(writer, Param60);
        BinaryFieldIO.Write(writer, Param61);
        BinaryFieldIO.Write(writer, Param62);
        BinaryFieldIO.Write(writer, Param63);
        BinaryFieldIO.Write(writer, Param64);
        BinaryFieldIO.Write(writer, Param65);
        BinaryFieldIO.Write(writer, Param66);
        BinaryFieldIO.Write(writer, Param67);
        BinaryFieldIO.Write(writer, Param68);
        BinaryFieldIO.Write(writer, Param69);
        BinaryFieldIO.Write(writer, Param70);
        BinaryFieldIO.Write(writer, Param71);
        BinaryFieldIO.Write(writer, Param72);
        BinaryFieldIO.Write(writer, Param73);
        BinaryFieldIO.Write(writer, Param74);
        BinaryFieldIO.Write(writer, Param75);
        BinaryFieldIO.Write(writer, Param76);
        BinaryFieldIO.Write(writer, Param77);
        BinaryFieldIO.Write(writer, Param78);
        BinaryFieldIO.Write(writer, Param79);
        BinaryFieldIO.Write(writer, Param80);
        BinaryFieldIO.Write(writer, Param81);
        BinaryFieldIO.Write(writer, Param82);
        BinaryFieldIO.Write(writer, Param83);
        BinaryFieldIO.Write(writer, Param84);
        BinaryFieldIO.Write(writer, Param85);
        BinaryFieldIO.Write(writer, Param86);
        BinaryFieldIO.Write(writer, Param87);
        BinaryFieldIO.Write(writer, Param88);
        BinaryFieldIO.Write(writer, Param89);
        BinaryFieldIO.Write(writer, Param90);
        BinaryFieldIO.Write(writer, Param91);
        BinaryFieldIO.Write(writer, Param92);
        BinaryFieldIO.Write(writer, Param93);
        BinaryFieldIO.Write(writer, Param94);
        BinaryFieldIO.Write(writer, Param95);
        BinaryFieldIO.Write(writer, Param96);
        BinaryFieldIO.Write(writer, Param97);
        BinaryFieldIO.Write(writer, Param98);
        BinaryFieldIO.Write(writer, Param99);
        BinaryFieldIO.Write(writer, Param100);
        BinaryFieldIO.Write(writer, Param101);
        BinaryFieldIO.Write(writer, Param102);
        BinaryFieldIO.Write(writer, Param103);
        BinaryFieldIO.Write(writer, Param104);
        BinaryFieldIO.Write(writer, Param105);
        BinaryFieldIO.Write(writer, Param106);
        BinaryFieldIO.Write(writer, Param107);
        BinaryFieldIO.Write(writer, Param108);
        BinaryFieldIO.Write(writer, Param109);
        BinaryFieldIO.Write(writer, Param110);
        BinaryFieldIO.Write(writer, Param111);
        BinaryFieldIO.Write(writer, Param112);
        BinaryFieldIO.Write(writer, Param113);
        BinaryFieldIO.Write(writer, Param114);
        BinaryFieldIO.Write(writer, Param115);
        BinaryFieldIO.Write(writer, Param116);
        BinaryFieldIO.Write(writer, Param117);
        BinaryFieldIO.Write(writer, Param118);
        BinaryFieldIO.Write(writer, Param119);
        BinaryFieldIO.Write(writer, Param120);
        BinaryFieldIO.Write(writer, Param121);
        BinaryFieldIO.Write(writer, Param122);
        BinaryFieldIO.Write(writer, Param123);
        BinaryFieldIO.Write(writer, Param124);
        BinaryFieldIO.Write(writer, Param125);
        BinaryFieldIO.Write(writer, Param126);
        BinaryFieldIO.Write(writer, Param127);
        BinaryFieldIO.Write(writer, Param128);
        BinaryFieldIO.Write(writer, Param129);
        BinaryFieldIO.Write(writer, Param130);
        BinaryFieldIO.Write(writer, Param131);
        BinaryFieldIO.Write(writer, Param132);
        BinaryFieldIO.Write(writer, Param133);
        BinaryFieldIO.Write(writer, Param134);
        BinaryFieldIO.Write(writer, Param135);
        BinaryFieldIO.Write(writer, Param136);
        BinaryFieldIO.Write(writer, Param137);
        BinaryFieldIO.Write(writer, Param138);
        BinaryFieldIO.Write(writer, Param139);
        BinaryFieldIO.Write(writer, Param140);
        BinaryFieldIO.Write(writer, Param141);
        BinaryFieldIO.Write(writer, Param142);
        BinaryFieldIO.Write(writer, Param143);
        BinaryFieldIO.Write(writer, Param144);
        BinaryFieldIO.Write(writer, Param145);
        BinaryFieldIO.Write(writer, Param146);
        BinaryFieldIO.Write(writer, Param147);
        BinaryFieldIO.Write(writer, Param148);
        BinaryFieldIO.Write(writer, Param149);
        BinaryFieldIO.Write(writer, Param150);
        BinaryFieldIO.Write(writer, Param151);
        BinaryFieldIO.Write(writer, Param152);
        BinaryFieldIO.Write(writer, Param153);
        BinaryFieldIO.Write(writer, Param154);
        BinaryFieldIO.Write(writer, Param155);
        BinaryFieldIO.Write(writer, Param156);
        BinaryFieldIO.Write(writer, Param157);
        BinaryFieldIO.Write(writer, Param158);
        BinaryFieldIO.Write(writer, Param159);
        BinaryFieldIO.Write(writer, Param160);
        BinaryFieldIO.Write(writer, Param161);
        BinaryFieldIO.Write(writer, Param162);
        BinaryFieldIO.Write(writer, Param163);
        BinaryFieldIO.Write(writer, Param164);
        BinaryFieldIO.Write(writer, Param165);
        BinaryFieldIO.Write(writer, Param166);
        BinaryFieldIO.Write(writer, Param167);
        BinaryFieldIO.Write(writer, Param168);
        BinaryFieldIO.Write(writer, Param169);
        BinaryFieldIO.Write(writer, Param170);
        BinaryFieldIO.Write(writer, Param171);
        BinaryFieldIO.Write(writer, Param172);
        BinaryFieldIO.Write(writer, Param173);
        BinaryFieldIO.Write(writer, Param174);
        BinaryFieldIO.Write(writer, Param175);
        BinaryFieldIO.Write(writer, Param176);
        BinaryFieldIO.Write(writer, Param177);
        BinaryFieldIO.Write(writer, Param178);
        BinaryFieldIO.Write(writer, Param179);
        BinaryFieldIO.Write(writer, Param180);
        BinaryFieldIO.Write(writer, Param181);
        BinaryFieldIO.Write(writer, Param182);
        BinaryFieldIO.Write(writer, Param183);
        BinaryFieldIO.Write(writer, Param184);
        // The last value in the fixed block; anything written after it depends on the tests in
        // Write.
        BinaryFieldIO.Write(writer, Param185);

    }

    /// <summary>
    /// Reads Param186 through Param215, 30 values. Read calls this only when m_backupYPosition is
    /// at least 217; below that, Read leaves these fields untouched and they keep whatever values
    /// they held.
    /// </summary>
    private void ReadParameters2(System.IO.BinaryReader reader)
    {
        // Starts directly after Param185. No marker separates the blocks, so the test in Read
        // alone decides whether these bytes are taken as parameters.
        Param186 = BinaryFieldIO.ReadInt(reader);
        Param187 = BinaryFieldIO.ReadInt(reader);
        Param188 = BinaryFieldIO.ReadInt(reader);
        Param189 = BinaryFieldIO.ReadInt(reader);
        Param190 = BinaryFieldIO.ReadInt(reader);
        Param191 = BinaryFieldIO.ReadInt(reader);
        Param192 = BinaryFieldIO.ReadInt(reader);
        Param193 = BinaryFieldIO.ReadInt(reader);
        Param194 = BinaryFieldIO.ReadInt(reader);
        Param195 = BinaryFieldIO.ReadInt(reader);
        Param196 = BinaryFieldIO.ReadInt(reader);
        Param197 = BinaryFieldIO.ReadInt(reader);
        Param198 = BinaryFieldIO.ReadInt(reader);
        Param199 = BinaryFieldIO.ReadInt(reader);
        Param200 = BinaryFieldIO.ReadInt(reader);
        Param201 = BinaryFieldIO.ReadInt(reader);
        Param202 = BinaryFieldIO.ReadInt(reader);
        Param203 = BinaryFieldIO.ReadInt(reader);
        Param204 = BinaryFieldIO.ReadInt(reader);
        Param205 = BinaryFieldIO.ReadInt(reader);
        Param206 = BinaryFieldIO.ReadInt(reader);
        Param207 = BinaryFieldIO.ReadInt(reader);
        Param208 = BinaryFieldIO.ReadInt(reader);
        Param209 = BinaryFieldIO.ReadInt(reader);
        Param210 = BinaryFieldIO.ReadInt(reader);
        Param211 = BinaryFieldIO.ReadInt(reader);
        Param212 = BinaryFieldIO.ReadInt(reader);
        Param213 = BinaryFieldIO.ReadInt(reader);
        Param214 = BinaryFieldIO.ReadInt(reader);
        Param215 = BinaryFieldIO.ReadInt(reader);
    }

    /// <summary>
    /// Writes Param186 through Param215. Write uses the same test of at least 217, so a record read
    /// with a smaller value is written without this block.
    /// </summary>
    private void WriteParameters2(System.IO.BinaryWriter writer)
    {
        BinaryFieldIO.Write(writer, Param186);
        BinaryFieldIO.Write(writer, Param187);
        BinaryFieldIO.Write(writer, Param188);
        BinaryFieldIO.Write(writer, Param189);
        BinaryFieldIO.Write(writer, Param190);
        BinaryFieldIO.Write(writer, Param191);
        BinaryFieldIO.Write(writer, Param192);
        BinaryFieldIO.Write(writer, Param193);
        BinaryFieldIO.Write(writer, Param194);
        BinaryFieldIO.Write(writer, Param195);
        BinaryFieldIO.Write(writer, Param196);
        BinaryFieldIO.Write(writer, Param197);
        BinaryFieldIO.Write(writer, Param198);
        BinaryFieldIO.Write(writer, Param199);
        BinaryFieldIO.Write(writer, Param200);
        BinaryFieldIO.Write(writer, Param201);
        BinaryFieldIO.Write(writer, Param202);
        BinaryFieldIO.Write(writer, Param203);
        BinaryFieldIO.Write(writer, Param204);
        BinaryFieldIO.Write(writer, Param205);
        BinaryFieldIO.Write(writer, Param206);
        BinaryFieldIO.Write(writer, Param207);
        BinaryFieldIO.Write(writer, Param208);
        BinaryFieldIO.Write(writer, Param209);
        BinaryFieldIO.Write(writer, Param210);
        BinaryFieldIO.Write(writer, Param211);
        BinaryFieldIO.Write(writer, Param212);
        BinaryFieldIO.Write(writer, Param213);
        BinaryFieldIO.Write(writer, Param214);
        BinaryFieldIO.Write(writer, Param215);
    }

    /// <summary>
    /// Reads Param216 through Param271, 56 values, when m_backupYPosition is at least 257. The
    /// tests in Read nest, so this block is only ever read after ReadParameters2.
    /// </summary>
    private void ReadParameters3(System.IO.BinaryReader reader)
    {
        Param216 = BinaryFieldIO.ReadInt(reader);
        Param217 = BinaryFieldIO.ReadInt(reader);
        Param218 = BinaryFieldIO.ReadInt(reader);
        Param219 = BinaryFieldIO.ReadInt(reader);
        Param220 = BinaryFieldIO.ReadInt(reader);
        Param221 = BinaryFieldIO.ReadInt(reader);
        Param222 = BinaryFieldIO.ReadInt(reader);
        Param223 = BinaryFieldIO.ReadInt(reader);
        Param224 = BinaryFieldIO.ReadInt(reader);
        Param225 = BinaryFieldIO.ReadInt(reader);
        Param226 = BinaryFieldIO.ReadInt(reader);
        Param227 = BinaryFieldIO.ReadInt(reader);
        Param228 = BinaryFieldIO.ReadInt(reader);
        Param229 = BinaryFieldIO.ReadInt(reader);
        Param230 = BinaryFieldIO.ReadInt(reader);
        Param231 = BinaryFieldIO.ReadInt(reader);
        Param232 = BinaryFieldIO.ReadInt(reader);
        Param233 = BinaryFieldIO.ReadInt(reader);
        Param234 = BinaryFieldIO.ReadInt(reader);
        Param235 = BinaryFieldIO.ReadInt(reader);
        Param236 = BinaryFieldIO.ReadInt(reader);
        Param237 = BinaryFieldIO.ReadInt(reader);
        Param238 = BinaryFieldIO.ReadInt(reader);
        Param239 = BinaryFieldIO.ReadInt(reader);
        Param240 = BinaryFieldIO.ReadInt(reader);
        Param241 = BinaryFieldIO.ReadInt(reader);
        Param242 = BinaryFieldIO.ReadInt(reader);
        Param243 = BinaryFieldIO.ReadInt(reader);
        Param244 = BinaryFieldIO.ReadInt(reader);
        Param245 = BinaryFieldIO.ReadInt(reader);
        Param246 = BinaryFieldIO.ReadInt(reader);
        Param247 = BinaryFieldIO.ReadInt(reader);
        Param248 = BinaryFieldIO.ReadInt(reader);
        Param249 = BinaryFieldIO.ReadInt(reader);
        Param250 = BinaryFieldIO.ReadInt(reader);
        Param251 = BinaryFieldIO.ReadInt(reader);
        Param252 = BinaryFieldIO.ReadInt(reader);
        Param253 = BinaryFieldIO.ReadInt(reader);
        Param254 = BinaryFieldIO.ReadInt(reader);
        Param255 = BinaryFieldIO.ReadInt(reader);
        Param256 = BinaryFieldIO.ReadInt(reader);
        Param257 = BinaryFieldIO.ReadInt(reader);
        Param258 = BinaryFieldIO.ReadInt(reader);
        Param259 = BinaryFieldIO.ReadInt(reader);
        Param260 = BinaryFieldIO.ReadInt(reader);
        Param261 = BinaryFieldIO.ReadInt(reader);
        Param262 = BinaryFieldIO.ReadInt(reader);
        Param263 = BinaryFieldIO.ReadInt(reader);
        Param264 = BinaryFieldIO.ReadInt(reader);
        Param265 = BinaryFieldIO.ReadInt(reader);
        Param266 = BinaryFieldIO.ReadInt(reader);
        Param267 = BinaryFieldIO.ReadInt(reader);
        Param268 = BinaryFieldIO.ReadInt(reader);
        Param269 = BinaryFieldIO.ReadInt(reader);
        Param270 = BinaryFieldIO.ReadInt(reader);
        // Param271 ends the block; Param272 follows only when the gate value is at least 268.
        Param271 = BinaryFieldIO.ReadInt(reader);
    }

    /// <summary>
    /// Counterpart of ReadParameters3, which Write emits under the same test of at least 257.
    /// </summary>
    private void WriteParameters3(System.IO.BinaryWriter writer)
    {
        BinaryFieldIO.Write(writer, Param216);
        BinaryFieldIO.Write(writer, Param217);
        BinaryFieldIO.Write(writer, Param218);
        BinaryFieldIO.Write(writer, Param219);
        BinaryFieldIO.Write(writer, Param220);
        BinaryFieldIO.Write(writer, Param221);
        BinaryFieldIO.Write(writer, Param222);
        BinaryFieldIO.Write(writer, Param223);
        BinaryFieldIO.Write(writer, Param224);
        BinaryFieldIO.Write(writer, Param225);
        BinaryFieldIO.Write(writer, Param226);
        BinaryFieldIO.Write(writer, Param227);
        BinaryFieldIO.Write(writer, Param228);
        BinaryFieldIO.Write(writer, Param229);
        BinaryFieldIO.Write(writer, Param230);
        BinaryFieldIO.Write(writer, Param231);
        BinaryFieldIO.Write(writer, Param232);
        BinaryFieldIO.Write(writer, Param233);
        BinaryFieldIO.Write(writer, Param234);
        BinaryFieldIO.Write(writer, Param235);
        BinaryFieldIO.Write(writer, Param236);
        BinaryFieldIO.Write(writer, Param237);
        BinaryFieldIO.Write(writer, Param238);
        BinaryFieldIO.Write(writer, Param239);
        BinaryFieldIO.Write(writer, Param240);
        BinaryFieldIO.Write(writer, Param241);
        BinaryFieldIO.Write(writer, Param242);
        BinaryFieldIO.Write(writer, Param243);
        BinaryFieldIO.Write(writer, Param244);
        BinaryFieldIO.Write(writer, Param245);
        BinaryFieldIO.Write(writer, Param246);
        BinaryFieldIO.Write(writer, Param247);
        BinaryFieldIO.Write(writer, Param248);
        BinaryFieldIO.Write(writer, Param249);
        BinaryFieldIO.Write(writer, Param250);
        BinaryFieldIO.Write(writer, Param251);
        BinaryFieldIO.Write(writer, Param252);
        BinaryFieldIO.Write(writer, Param253);
        BinaryFieldIO.Write(writer, Param254);
        BinaryFieldIO.Write(writer, Param255);
        BinaryFieldIO.Write(writer, Param256);
        BinaryFieldIO.Write(writer, Param257);
        BinaryFieldIO.Write(writer, Param258);
        BinaryFieldIO.Write(writer, Param259);
        BinaryFieldIO.Write(writer, Param260);
        BinaryFieldIO.Write(writer, Param261);
        BinaryFieldIO.Write(writer, Param262);
        BinaryFieldIO.Write(writer, Param263);
        BinaryFieldIO.Write(writer, Param264);
        BinaryFieldIO.Write(writer, Param265);
        BinaryFieldIO.Write(writer, Param266);
        BinaryFieldIO.Write(writer, Param267);
        BinaryFieldIO.Write(writer, Param268);
        BinaryFieldIO.Write(writer, Param269);
        BinaryFieldIO.Write(writer, Param270);
        BinaryFieldIO.Write(writer, Param271);
    }

    /// <summary>
    /// Reads Param272 through Param327, 56 values, when m_backupYPosition is at least 268. For
    /// example, a value of 270 reads this block but not the 152 bytes after it.
    /// </summary>
    private void ReadParameters4(System.IO.BinaryReader reader)
    {
        Param272 = BinaryFieldIO.ReadInt(reader);
        Param273 = BinaryFieldIO.ReadInt(reader);
        Param274 = BinaryFieldIO.ReadInt(reader);
        Param275 = BinaryFieldIO.ReadInt(reader);
        Param276 = BinaryFieldIO.ReadInt(reader);
        Param277 = BinaryFieldIO.ReadInt(reader);
        Param278 = BinaryFieldIO.ReadInt(reader);
        Param279 = BinaryFieldIO.ReadInt(reader);
        Param280 = BinaryFieldIO.ReadInt(reader);
        Param281 = BinaryFieldIO.ReadInt(reader);
        Param282 = BinaryFieldIO.ReadInt(reader);
        Param283 = BinaryFieldIO.ReadInt(reader);
        Param284 = BinaryFieldIO.ReadInt(reader);
        Param285 = BinaryFieldIO.ReadInt(reader);
        Param286 = BinaryFieldIO.ReadInt(reader);
        Param287 = BinaryFieldIO.ReadInt(reader);
        Param288 = BinaryFieldIO.ReadInt(reader);
        Param289 = BinaryFieldIO.ReadInt(reader);
        Param290 = BinaryFieldIO.ReadInt(reader);
        Param291 = BinaryFieldIO.ReadInt(reader);
        Param292 = BinaryFieldIO.ReadInt(reader);
        Param293 = BinaryFieldIO.ReadInt(reader);
        Param294 = BinaryFieldIO.ReadInt(reader);
        Param295 = BinaryFieldIO.ReadInt(reader);
        Param296 = BinaryFieldIO.ReadInt(reader);
        Param297 = BinaryFieldIO.ReadInt(reader);
        Param298 = BinaryFieldIO.ReadInt(reader);
        Param299 = BinaryFieldIO.ReadInt(reader);
        Param300 = BinaryFieldIO.ReadInt(reader);
        Param301 = BinaryFieldIO.ReadInt(reader);
        Param302 = BinaryFieldIO.ReadInt(reader);
        Param303 = BinaryFieldIO.ReadInt(reader);
        Param304 = BinaryFieldIO.ReadInt(reader);
        Param305 = BinaryFieldIO.ReadInt(reader);
        Param306 = BinaryFieldIO.ReadInt(reader);
        Param307 = BinaryFieldIO.ReadInt(reader);
        Param308 = BinaryFieldIO.ReadInt(reader);
        Param309 = BinaryFieldIO.ReadInt(reader);
        Param310 = BinaryFieldIO.ReadInt(reader);
        Param311 = BinaryFieldIO.ReadInt(reader);
        Param312 = BinaryFieldIO.ReadInt(reader);
        Param313 = BinaryFieldIO.ReadInt(reader);
        Param314 = BinaryFieldIO.ReadInt(reader);
        Param315 = BinaryFieldIO.ReadInt(reader);
        Param316 = BinaryFieldIO.ReadInt(reader);
        Param317 = BinaryFieldIO.ReadInt(reader);
        Param318 = BinaryFieldIO.ReadInt(reader);
        Param319 = BinaryFieldIO.ReadInt(reader);
        Param320 = BinaryFieldIO.ReadInt(reader);
        Param321 = BinaryFieldIO.ReadInt(reader);
        Param322 = BinaryFieldIO.ReadInt(reader);
        Param323 = BinaryFieldIO.ReadInt(reader);
        Param324 = BinaryFieldIO.ReadInt(reader);
        Param325 = BinaryFieldIO.ReadInt(reader);
        Param326 = BinaryFieldIO.ReadInt(reader);
        Param327 = BinaryFieldIO.ReadInt(reader);
    }

    /// <summary>
    /// Counterpart of ReadParameters4, which Write emits under the same test of at least 268.
    /// </summary>
    private void WriteParameters4(System.IO.BinaryWriter writer)
    {
        BinaryFieldIO.Write(writer, Param272);
        BinaryFieldIO.Write(writer, Param273);
        BinaryFieldIO.Write(writer, Param274);
        BinaryFieldIO.Write(writer, Param275);
        BinaryFieldIO.Write(writer, Param276);
        BinaryFieldIO.Write(writer, Param277);
        BinaryFieldIO.Write(writer, Param278);
        BinaryFieldIO.Write(writer, Param279);
        BinaryFieldIO.Write(writer, Param280);
        BinaryFieldIO.Write(writer, Param281);
        BinaryFieldIO.Write(writer, Param282);
        BinaryFieldIO.Write(writer, Param283);
        BinaryFieldIO.Write(writer, Param284);
        BinaryFieldIO.Write(writer, Param285);
        BinaryFieldIO.Write(writer, Param286);
        BinaryFieldIO.Write(writer, Param287);
        BinaryFieldIO.Write(writer, Param288);
        BinaryFieldIO.Write(writer, Param289);
        BinaryFieldIO.Write(writer, Param290);
        BinaryFieldIO.Write(writer, Param291);
        BinaryFieldIO.Write(writer, Param292);
        BinaryFieldIO.Write(writer, Param293);
        BinaryFieldIO.Write(writer, Param294);
        BinaryFieldIO.Write(writer, Param295);
        BinaryFieldIO.Write(writer, Param296);
        BinaryFieldIO.Write(writer, Param297);
        BinaryFieldIO.Write(writer, Param298);
        BinaryFieldIO.Write(writer, Param299);
        BinaryFieldIO.Write(writer, Param300);
        BinaryFieldIO.Write(writer, Param301);
        BinaryFieldIO.Write(writer, Param302);
        BinaryFieldIO.Write(writer, Param303);
        BinaryFieldIO.Write(writer, Param304);
        BinaryFieldIO.Write(writer, Param305);
        BinaryFieldIO.Write(writer, Param306);
        BinaryFieldIO.Write(writer, Param307);
        BinaryFieldIO.Write(writer, Param308);
        BinaryFieldIO.Write(writer, Param309);
        BinaryFieldIO.Write(writer, Param310);
        BinaryFieldIO.Write(writer, Param311);
        BinaryFieldIO.Write(writer, Param312);
        BinaryFieldIO.Write(writer, Param313);
        BinaryFieldIO.Write(writer, Param314);
        BinaryFieldIO.Write(writer, Param315);
        BinaryFieldIO.Write(writer, Param316);
        BinaryFieldIO.Write(writer, Param317);
        BinaryFieldIO.Write(writer, Param318);
        BinaryFieldIO.Write(writer, Param319);
        BinaryFieldIO.Write(writer, Param320);
        BinaryFieldIO.Write(writer, Param321);
        BinaryFieldIO.Write(writer, Param322);
        BinaryFieldIO.Write(writer, Param323);
        BinaryFieldIO.Write(writer, Param324);
        BinaryFieldIO.Write(writer, Param325);
        BinaryFieldIO.Write(writer, Param326);
        BinaryFieldIO.Write(writer, Param327);
    }

    /// <summary>
    /// Reads the final 152-byte block into ParamBytes; Read reaches it only when m_backupYPosition
    /// is at least 274.
    /// </summary>
    private void ReadParameterBytes(System.IO.BinaryReader reader)
    {
        // At end of stream ReadBytes may return fewer than 152 bytes, and WriteParameterBytes
        // writes back whatever length is stored.
        ParamBytes = reader.ReadBytes(152);
    }

    /// <summary>
    /// Write calls this whenever m_backupYPosition is at least 274. ParamBytes must then hold an
    /// array, because BinaryWriter.Write throws ArgumentNullException for a null array.
    /// </summary>
    private void WriteParameterBytes(System.IO.BinaryWriter writer)
    {
        // No length prefix is written, so a reader sees exactly as many bytes as the array holds.
        writer.Write(ParamBytes);
    }
    #endregion

    #region override Reade & Writeable
    /// <summary>
    /// Reads the whole record in stream order, each step starting where the previous one stopped,
    /// so the sequence must match Write exactly. Worked example for the gate value v in
    /// m_backupYPosition: v = 200 reads only Param0 to Param185, v = 260 adds Param186 to Param271,
    /// and v = 280 reads every block including the 152 bytes.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        // ReadData has to come first because it fills m_backupYPosition, which the tests below
        // depend on.
        this.ReadData(reader);
        // This count and the two read below are stored and written back by Write in the same
        // places. None of them sets how many values the following reads take, since each block has
        // a fixed size.
        m_shortCount = BinaryFieldIO.ReadShort(reader);
        this.ReadData1(reader);
        // Read between the 26-byte block and the point block; its position in the stream is fixed
        // by this order.
        m_longCount = BinaryFieldIO.ReadShort(reader);
        this.ReadSCPoints(reader);
        // The last of the three counts, placed directly before the parameter values.
        m_parameterCount = BinaryFieldIO.ReadShort(reader);
        // Always read, whatever the gate value.
        this.ReadParameters(reader);
        // The thresholds rise from 217 to 274, so a value that passes a later test passes every
        // earlier one and the optional blocks always form a prefix. For example, 257 reads blocks
        // two and three, never block three alone.
        if (m_backupYPosition >= 217)
            this.ReadParameters2(reader);
        // A value from 257 to 267 stops after this block.
        if (m_backupYPosition >= 257)
            this.ReadParameters3(reader);
        // A value from 268 to 273 stops after this block.
        if (m_backupYPosition >= 268)
            this.ReadParameters4(reader);
        // At 274 or more, all four optional parts are present.
        if (m_backupYPosition >= 274)
            this.ReadParameterBytes(reader);
    }
    /// <summary>
    /// Writes the record in the same order and under the same tests as Read. The tests use the
    /// current m_backupYPosition, so changing that field after a read changes which blocks are
    /// written.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter writer)
    {
        // WriteData writes m_backupYPosition along with the header, so the stored gate value
        // always agrees with the blocks that follow it in the output.
        this.WriteData(writer);
        // Each count is written from its stored field as it stands.
        BinaryFieldIO.Write(writer, m_shortCount);
        this.WriteData1(writer);
        BinaryFieldIO.Write(writer, m_longCount);
        this.WriteSCPoints(writer);
        BinaryFieldIO.Write(writer, m_parameterCount);
        // Always written, matching the unconditional ReadParameters call in Read.
        this.WriteParameters(writer);
        // Same threshold as in Read. Changing the number on one side without the other misaligns
        // everything after the fixed parameter block.
        if (m_backupYPosition >= 217)
            this.WriteParameters2(writer);
        // Must match the 257 test in Read.
        if (m_backupYPosition >= 257)
            this.WriteParameters3(writer);
        // Must match the 268 test in Read.
        if (m_backupYPosition >= 268)
            this.WriteParameters4(writer);
        // Must match the 274 test in Read.
        if (m_backupYPosition >= 274)
            this.WriteParameterBytes(writer);
    }
    #endregion

    #region Positions
    /// <summary>
    /// Adds offset to each of 44 listed parameters, from Param26 to Param182, whose value is
    /// strictly greater than position. Values equal to or below position, the odd-numbered
    /// parameters and every field not listed stay as they are. Example: with position 100 and
    /// offset 16, a value of 100 stays 100 and a value of 101 becomes 117; a negative offset moves
    /// matching values down instead.
    /// </summary>
    public void Advance(long position, long offset)
    {
        // The test is strict, so a value exactly at position is not moved. Each field is compared
        // with the unchanged position on its own, so the order of these lines has no effect on the
        // result.
        if (Param26 > position) Param26 += offset;
        if (Param30 > position) Param30 += offset;
        if (Param32 > position) Param32 += offset;
        if (Param34 > position) Param34 += offset;
        if (Param36 > position) Param36 += offset;
        if (Param38 > position) Param38 += offset;
        if (Param40 > position) Param40 += offset;
        if (Param42 > position) Param42 += offset;
        if (Param44 > position) Param44 += offset;
        if (Param46 > position) Param46 += offset;
        if (Param48 > position) Param48 += offset;
        if (Param50 > position) Param50 += offset;
        if (Param52 > position) Param52 += offset;
        if (Param54 > position) Param54 += offset;
        if (Param56 > position) Param56 += offset;
        if (Param58 > position) Param58 += offset;
        if (Param60 > position) Param60 += offset;
        if (Param62 > position) Param62 += offset;
        if (Param64 > position) Param64 += offset;
        if (Param66 > position) Param66 += offset;
        // The list skips some even indices, for example Param68 through Param72; only the fields
        // named in these lines are shifted.
        if (Param74 > position) Param74 += offset;
        if (Param80 > position) Param80 += offset;
        if (Param82 > position) Param82 += offset;
        if (Param84 > position) Param84 += offset;
        if (Param86 > position) Param86 += offset;
        if (Param88 > position) Param88 += offset;
        // The list continues with Param96 and then the even indices from Param100 to Param110.
        if (Param96 > position) Param96 += offset;
        if (Param100 > position) Param100 += offset;
        if (Param102 > position) Param102 += offset;
        if (Param104 > position) Param104 += offset;
        if (Param106 > position) Param106 += offset;
        if (Param108 > position) Param108 += offset;
        if (Param110 > position) Param110 += offset;
        if (Param114 > position) Param114 += offset;
        if (Param118 > position) Param118 += offset;
        if (Param120 > position) Param120 += offset;
        if (Param124 > position) Param124 += offset;
        if (Param138 > position) Param138 += offset;
        if (Param140 > position) Param140 += offset;
        if (Param144 > position) Param144 += offset;
        if (Param148 > position) Param148 += offset;
        // Every shifted field comes from ReadParameters, so it is present in every record whatever
        // the gate value. No field from the later blocks or from ParamBytes is touched here.
        if (Param168 > position) Param168 += offset;
        if (Param170 > position) Param170 += offset;
        if (Param182 > position) Param182 += offset;
    }
    #endregion
}
