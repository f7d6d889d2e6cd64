/*
 * Reads and writes one fixed-layout binary record field by field, and adds a hidden-flag accessor
 * and a routine that moves selected table values. Deserialize calls the private Read helpers in a
 * fixed sequence and slots in three standalone values between them. Serialize calls the matching
 * Write helpers in exactly the same sequence, so the byte layout is defined by these two method
 * bodies staying in lockstep. HeaderVersion, filled early by ReadHeader, decides whether the
 * Index, Extra, Summary and Tail sections follow the tables. Flags is shared by the header code
 * and the hidden-flag accessors, and ShiftOffsets changes table values in place so that
 * WriteTables emits the changed values.
 */
using System.IO;
using System;


internal partial class SaveRecord:RecordBase2
{

    #region methods

    /// <summary>
    /// Reports whether bit 0x200 of Flags is set. Other bits are masked away, so for example Flags
    /// 0x0201 gives true and 0x01FF gives false. Flags comes from ReadHeader or SetHidden, so
    /// before either has run the answer depends on whatever Flags starts with.
    /// </summary>
    public bool IsHidden()
    {
        // Comparing against the mask itself rather than against zero gives the same result for a
        // single-bit mask, because the AND can only yield 0 or 0x200.
        return  (Flags & 0x200) ==  0x200;
    }

    /// <summary>
    /// Sets or clears only bit 0x200 of Flags and changes nothing else in the record. The new value
    /// reaches the stream only when Serialize runs, because WriteHeader writes Flags in the sixth
    /// header slot.
    /// </summary>
    public void SetHidden( bool value )
    {
        // Setting the flag returns early, so the clearing mask below runs only for false. Calling
        // the method twice with the same value leaves Flags as it was after the first call.
        if (value)
        {
            Flags |= 0x200;
            return;
        }
        // 0xfdff is 0x200 inverted within 16 bits, so this clears bit 0x200 and keeps the other
        // low 16 bits. For example, 0x0203 becomes 0x0003, and 0x0003 stays 0x0003.
        Flags &= 0xfdff;
    }


    /// <summary>
    /// Fills the header fields in the exact order that WriteHeader emits them. Seven values come
    /// through BinaryHelper.hne, followed by one Int32, two single bytes and a 12-byte block.
    /// Changing the order or the count here without changing WriteHeader shifts every later field
    /// that Deserialize reads.
    /// </summary>
    private void ReadHeader( BinaryReader reader )
    {
        HeaderCodeA = BinaryHelper.hne( reader );
        // HeaderVersion is read second and is the value that Deserialize and Serialize test to
        // decide which trailing sections exist. ReadHeader must therefore run before any of those
        // version checks.
        HeaderVersion = BinaryHelper.hne( reader );
        HeaderCodeB = BinaryHelper.hne( reader );
        HeaderCodeC = BinaryHelper.hne( reader );
        HeaderCodeD = BinaryHelper.hne( reader );
        // Flags is read in the sixth header slot and carries the bit that IsHidden and SetHidden
        // work on.
        Flags = BinaryHelper.hne( reader );
        HeaderCodeE = BinaryHelper.hne( reader );

        // These are plain BinaryReader calls. ReadInt32 takes 4 little-endian bytes, ReadByte
        // takes 1, and ReadBytes takes the stated count.
        HeaderSize = reader.ReadInt32();
        HeaderFlagA = reader.ReadByte();
        HeaderFlagB = reader.ReadByte();
        // ReadBytes returns a shorter array instead of throwing if the stream ends early, so a
        // truncated record leaves HeaderReserved with fewer than 12 bytes. WriteHeader would then
        // write back only that shorter length.
        HeaderReserved = reader.ReadBytes( 12 );
    }

    /// <summary>
    /// Writes the header in the same order that ReadHeader reads it. Each hne-read value is written
    /// back through BinaryHelper.hnc, so the layout of the result depends on hnc producing what hne
    /// consumes.
    /// </summary>
    private void WriteHeader( BinaryWriter writer )
    {
        BinaryHelper.hnc( writer, HeaderCodeA );
        BinaryHelper.hnc( writer, HeaderVersion );
        BinaryHelper.hnc( writer, HeaderCodeB );
        BinaryHelper.hnc( writer, HeaderCodeC );
        BinaryHelper.hnc( writer, HeaderCodeD );
        BinaryHelper.hnc( writer, Flags );
        BinaryHelper.hnc( writer, HeaderCodeE );

        // The BinaryWriter.Write overload is chosen by the declared type of each field.
        // HeaderSize, HeaderFlagA and HeaderFlagB must keep types that match the ReadInt32 and
        // ReadByte calls, or the written header changes size.
        writer.Write( HeaderSize );
        writer.Write( HeaderFlagA );
        writer.Write( HeaderFlagB );
        // The raw array is written at whatever length it currently holds. Replacing HeaderReserved
        // with an array that is not 12 bytes long shifts everything written after it.
        writer.Write( HeaderReserved );
    }

    /// <summary>
    /// Reads a 26-byte raw block and then one value through BinaryHelper.hne. Despite its name,
    /// Deserialize reads this block second, right after the header and ExtraHeaderA, not at the
    /// end.
    /// </summary>
    private void ReadFooter( BinaryReader reader )
    {
        // The block is kept as raw bytes and written back unchanged by WriteFooter, so its
        // contents pass through a read-write cycle untouched unless other code replaces the array.
        FooterBytes = reader.ReadBytes( 26 );
        FooterValue = BinaryHelper.hne( reader );
    }

    /// <summary>
    /// Mirrors ReadFooter: the 26 raw bytes come first and the hnc-written value follows, matching
    /// the read order.
    /// </summary>
    private void WriteFooter( BinaryWriter writer )
    {
        writer.Write( FooterBytes );
        BinaryHelper.hnc( writer, FooterValue );
    }

    /// <summary>
    /// Reads the body section. It starts with one BinaryHelper.hnd value, followed by an 8-byte
    /// block, eight Int32 values and a 44-byte block. The fixed-width part after BodyKey totals 8 +
    /// 8×4 + 44 = 84 bytes.
    /// </summary>
    private void ReadBody( BinaryReader reader )
    {
        // BodyKey is read through hnd, while WriteBody writes it back through hnc. The same
        // pairing is used for every hnd-read value in this class.
        BodyKey = BinaryHelper.hnd( reader );
        BodyBytes = reader.ReadBytes( 8 );
        // The eight Int32 values are read one after another. WriteBody writes them in the same
        // order, 001 through 008.
        BodyInt001 = reader.ReadInt32();
        BodyInt002 = reader.ReadInt32();
        BodyInt003 = reader.ReadInt32();
        BodyInt004 = reader.ReadInt32();
        BodyInt005 = reader.ReadInt32();
        BodyInt006 = reader.ReadInt32();
        BodyInt007 = reader.ReadInt32();
        BodyInt008 = reader.ReadInt32();
        // The trailing 44 bytes are kept raw, so their contents are preserved as read and are not
        // interpreted here.
        BodyTrailer = reader.ReadBytes( 44 );
    }

    /// <summary>
    /// Writes the body in the same order ReadBody reads it. The byte arrays are written at their
    /// current lengths and the integers with the overloads chosen by their field types.
    /// </summary>
    private void WriteBody( BinaryWriter writer )
    {
        BinaryHelper.hnc( writer, BodyKey );
        writer.Write( BodyBytes );
        writer.Write( BodyInt001 );
        writer.Write( BodyInt002 );
        writer.Write( BodyInt003 );
        writer.Write( BodyInt004 );
        writer.Write( BodyInt005 );
        writer.Write( BodyInt006 );
        writer.Write( BodyInt007 );
        writer.Write( BodyInt008 );
        writer.Write( BodyTrailer );
    }

    /// <summary>
    /// Reads 186 consecutive values, Table001 through Table186, each through BinaryHelper.hnd. This
    /// section is always present, whatever HeaderVersion holds. Some of these values are later
    /// moved by ShiftOffsets.
    /// </summary>
    private void ReadTables( BinaryReader reader )
    {
        // The order is strictly ascending by number and must match WriteTables one for one.
        // Inserting, removing or swapping a line misaligns every value that follows.
        Table001 = BinaryHelper.hnd( reader );
        Table002 = BinaryHelper.hnd( reader );
        Table003 = BinaryHelper.hnd( reader );
        Table004 = BinaryHelper.hnd( reader );
        Table005 = BinaryHelper.hnd( reader );
        Table006 = BinaryHelper.hnd( reader );
        Table007 = BinaryHelper.hnd( reader );
        Table008 = BinaryHelper.hnd( reader );
        Table009 = BinaryHelper.hnd( reader );
        Table010 = BinaryHelper.hnd( reader );
        Table011 = BinaryHelper.hnd( reader );
        Table012 = BinaryHelper.hnd( reader );
        Table013 = BinaryHelper.hnd( reader );
        Table014 = BinaryHelper.hnd( reader );
        Table015 = BinaryHelper.hnd( reader );
        Table016 = BinaryHelper.hnd( reader );
        Table017 = BinaryHelper.hnd( reader );
        Table018 = BinaryHelper.hnd( reader );
        Table019 = BinaryHelper.hnd( reader );
        Table020 = BinaryHelper.hnd( reader );
        Table021 = BinaryHelper.hnd( reader );
        Table022 = BinaryHelper.hnd( reader );
        Table023 = BinaryHelper.hnd( reader );
        Table024 = BinaryHelper.hnd( reader );
        Table025 = BinaryHelper.hnd( reader );
        Table026 = BinaryHelper.hnd( reader );
        Table027 = BinaryHelper.hnd( reader );
        Table028 = BinaryHelper.hnd( reader );
        Table029 = BinaryHelper.hnd( reader );
        Table030 = BinaryHelper.hnd( reader );
        Table031 = BinaryHelper.hnd( reader );
        Table032 = BinaryHelper.hnd( reader );
        Table033 = BinaryHelper.hnd( reader );
        Table034 = BinaryHelper.hnd( reader );
        Table035 = BinaryHelper.hnd( reader );
        Table036 = BinaryHelper.hnd( reader );
        Table037 = BinaryHelper.hnd( reader );
        Table038 = BinaryHelper.hnd( reader );
        Table039 = BinaryHelper.hnd( reader );
        Table040 = BinaryHelper.hnd( reader );

        Table041 = BinaryHelper.hnd( reader );
        Table042 = BinaryHelper.hnd( reader );
        Table043 = BinaryHelper.hnd( reader );
        Table044 = BinaryHelper.hnd( reader );
        Table045 = BinaryHelper.hnd( reader );
        Table046 = BinaryHelper.hnd( reader );
        Table047 = BinaryHelper.hnd( reader );
        Table048 = BinaryHelper.hnd( reader );
        Table049 = BinaryHelper.hnd( reader );
        Table050 = BinaryHelper.hnd( reader );
        Table051 = BinaryHelper.hnd( reader );
        Table052 = BinaryHelper.hnd( reader );
        Table053 = BinaryHelper.hnd( reader );
        Table054 = BinaryHelper.hnd( reader );
        Table055 = BinaryHelper.hnd( reader );
        Table056 = BinaryHelper.hnd( reader );
        Table057 = BinaryHelper.hnd( reader );
        Table058 = BinaryHelper.hnd( reader );
        Table059 = BinaryHelper.hnd( reader );
        Table060 = BinaryHelper.hnd( reader );
        Table061 = BinaryHelper.hnd( reader );
        Table062 = BinaryHelper.hnd( reader );
        Table063 = BinaryHelper.hnd( reader );
        Table064 = BinaryHelper.hnd( reader );
        Table065 = BinaryHelper.hnd( reader );
        Table066 = BinaryHelper.hnd( reader );
        Table067 = BinaryHelper.hnd( reader );
        Table068 = BinaryHelper.hnd( reader );
        Table069 = BinaryHelper.hnd( reader );
        Table070 = BinaryHelper.hnd( reader );
        Table071 = BinaryHelper.hnd( reader );
        Table072 = BinaryHelper.hnd( reader );
        Table073 = BinaryHelper.hnd( reader );
        Table074 = BinaryHelper.hnd( reader );
        Table075 = BinaryHelper.hnd( reader );
        Table076 = BinaryHelper.hnd( reader );
        Table077 = BinaryHelper.hnd( reader );
        Table078 = BinaryHelper.hnd( reader );
        Table079 = BinaryHelper.hnd( reader );
        Table080 = BinaryHelper.hnd( reader );
        Table081 = BinaryHelper.hnd( reader );
        Table082 = BinaryHelper.hnd( reader );
        Table083 = BinaryHelper.hnd( reader );
        Table084 = BinaryHelper.hnd( reader );
        Table085 = BinaryHelper.hnd( reader );
        Table086 = BinaryHelper.hnd( reader );
        Table087 = BinaryHelper.hnd( reader );
        Table088 = BinaryHelper.hnd( reader );
        Table089 = BinaryHelper.hnd( reader );
        Table090 = BinaryHelper.hnd( reader );
        Table091 = BinaryHelper.hnd( reader );
        Table092 = BinaryHelper.hnd( reader );
        Table093 = BinaryHelper.hnd( reader );
        Table094 = BinaryHelper.hnd( reader );
        Table095 = BinaryHelper.hnd( reader );
        Table096 = BinaryHelper.hnd( reader );
        Table097 = BinaryHelper.hnd( reader );
        Table098 = BinaryHelper.hnd( reader );
        Table099 = BinaryHelper.hnd( reader );
        Table100 = BinaryHelper.hnd( reader );
        Table101 = BinaryHelper.hnd( reader );
        Table102 = BinaryHelper.hnd( reader );
        Table103 = BinaryHelper.hnd( reader );
        Table104 = BinaryHelper.hnd( reader );
        Table105 = BinaryHelper.hnd( reader );
        Table106 = BinaryHelper.hnd( reader );
        Table107 = BinaryHelper.hnd( reader );
        Table108 = BinaryHelper.hnd( reader );
        Table109 = BinaryHelper.hnd( reader );
        Table110 = BinaryHelper.hnd( reader );
        Table111 = BinaryHelper.hnd( reader );
        Table112 = BinaryHelper.hnd( reader );
        Table113 = BinaryHelper.hnd( reader );
        Table114 = BinaryHelper.hnd( reader );
        Table115 = BinaryHelper.hnd( reader );
        Table116 = BinaryHelper.hnd( reader );
        Table117 = BinaryHelper.hnd( reader );
        Table118 = BinaryHelper.hnd( reader );
        Table119 = BinaryHelper.hnd( reader );
        Table120 = BinaryHelper.hnd( reader );
        Table121 = BinaryHelper.hnd( reader );
        Table122 = BinaryHelper.hnd( reader );
        Table123 = BinaryHelper.hnd( reader );
        Table124 = BinaryHelper.hnd( reader );
        Table125 = BinaryHelper.hnd( reader );
        Table126 = BinaryHelper.hnd( reader );
        Table127 = BinaryHelper.hnd( reader );
        Table128 = BinaryHelper.hnd( reader );
        Table129 = BinaryHelper.hnd( reader );
        Table130 = BinaryHelper.hnd( reader );
        Table131 = BinaryHelper.hnd( reader );
        Table132 = BinaryHelper.hnd( reader );
        Table133 = BinaryHelper.hnd( reader );
        Table134 = BinaryHelper.hnd( reader );
        Table135 = BinaryHelper.hnd( reader );
        Table136 = BinaryHelper.hnd( reader );
        Table137 = BinaryHelper.hnd( reader );
        Table138 = BinaryHelper.hnd( reader );
        Table139 = BinaryHelper.hnd( reader );
        Table140 = BinaryHelper.hnd( reader );
        Table141 = BinaryHelper.hnd( reader );
        Table142 = BinaryHelper.hnd( reader );
        Table143 = BinaryHelper.hnd( reader );
        Table144 = BinaryHelper.hnd( reader );
        Table145 = BinaryHelper.hnd( reader );
        Table146 = BinaryHelper.hnd( reader );
        Table147 = BinaryHelper.hnd( reader );
        Table148 = BinaryHelper.hnd( reader );
        Table149 = BinaryHelper.hnd( reader );
        Table150 = BinaryHelper.hnd( reader );
        Table151 = BinaryHelper.hnd( reader );
        Table152 = BinaryHelper.hnd( reader );
        Table153 = BinaryHelper.hnd( reader );
        Table154 = BinaryHelper.hnd( reader );
        Table155 = BinaryHelper.hnd( reader );
        Table156 = BinaryHelper.hnd( reader );
        Table157 = BinaryHelper.hnd( reader );
        Table158 = BinaryHelper.hnd( reader );
        Table159 = BinaryHelper.hnd( reader );
        Table160 = BinaryHelper.hnd( reader );
        Table161 = BinaryHelper.hnd( reader );
        Table162 = BinaryHelper.hnd( reader );
        Table163 = BinaryHelper.hnd( reader );
        Table164 = BinaryHelper.hnd( reader );
        Table165 = BinaryHelper.hnd( reader );
        Table166 = BinaryHelper.hnd( reader );
        Table167 = BinaryHelper.hnd( reader );
        Table168 = BinaryHelper.hnd( reader );
        Table169 = BinaryHelper.hnd( reader );
        Table170 = BinaryHelper.hnd( reader );
        Table171 = BinaryHelper.hnd( reader );
        Table172 = BinaryHelper.hnd( reader );
        Table173 = BinaryHelper.hnd( reader );
        Table174 = BinaryHelper.hnd( reader );
        Table175 = BinaryHelper.hnd( reader );
        Table176 = BinaryHelper.hnd( reader );
        Table177 = BinaryHelper.hnd( reader );
        Table178 = BinaryHelper.hnd( reader );
        Table179 = BinaryHelper.hnd( reader );
        Table180 = BinaryHelper.hnd( reader );
        Table181 = BinaryHelper.hnd( reader );
        Table182 = BinaryHelper.hnd( reader );
        Table183 = BinaryHelper.hnd( reader );
        Table184 = BinaryHelper.hnd( reader );
        Table185 = BinaryHelper.hnd( reader );
        Table186 = BinaryHelper.hnd( reader );
    }

    /// <summary>
    /// Writes Table001 through Table186 through BinaryHelper.hnc in the same ascending order
    /// ReadTables uses. Any values changed by ShiftOffsets are written here as they now stand.
    /// </summary>
    private void WriteTables( BinaryWriter writer )
    {
        BinaryHelper.hnc( writer, Table001 );
        BinaryHelper.hnc( writer, Table002 );
        BinaryHelper.hnc( writer, Table003 );
        BinaryHelper.hnc( writer, Table004 );
        BinaryHelper.hnc( writer, Table005 );
        BinaryHelper.hnc( writer, Table006 );
        BinaryHelper.hnc( writer, Table007 );
        BinaryHelper.hnc( writer, Table008 );
        BinaryHelper.hnc( writer, Table009 );
        BinaryHelper.hnc( writer, Table010 );
        BinaryHelper.hnc( writer, Table011 );
        BinaryHelper.hnc( writer, Table012 );
        BinaryHelper.hnc( writer, Table013 );
        BinaryHelper.hnc( writer, Table014 );
        BinaryHelper.hnc( writer, Table015 );
        BinaryHelper.hnc( writer, Table016 );
        BinaryHelper.hnc( writer, Table017 );
        BinaryHelper.hnc( writer, Table018 );
        BinaryHelper.hnc( writer, Table019 );
        BinaryHelper.hnc( writer, Table020 );
        BinaryHelper.hnc( writer, Table021 );
        BinaryHelper.hnc( writer, Table022 );
        BinaryHelper.hnc( writer, Table023 );
        BinaryHelper.hnc( writer, Table024 );
        BinaryHelper.hnc( writer, Table025 );
        BinaryHelper.hnc( writer, Table026 );
        BinaryHelper.hnc( writer, Table027 );
        BinaryHelper.hnc( writer, Table028 );
        BinaryHelper.hnc( writer, Table029 );
        BinaryHelper.hnc( writer, Table030 );
        BinaryHelper.hnc( writer, Table031 );
        BinaryHelper.hnc( writer, Table032 );
        BinaryHelper.hnc( writer, Table033 );
        BinaryHelper.hnc( writer, Table034 );
        BinaryHelper.hnc( writer, Table035 );
        BinaryHelper.hnc( writer, Table036 );
        BinaryHelper.hnc( writer, Table037 );
        BinaryHelper.hnc( writer, Table038 );
        BinaryHelper.hnc( writer, Table039 );
        BinaryHelper.hnc( writer, Table040 );
        BinaryHelper.hnc( writer, Table041 );
        BinaryHelper.hnc( writer, Table042 );
        BinaryHelper.hnc( writer, Table043 );
        BinaryHelper.hnc( writer, Table044 );
        BinaryHelper.hnc( writer, Table045 );
        BinaryHelper.hnc( writer, Table046 );
        BinaryHelper.hnc( writer, Table047 );
        BinaryHelper.hnc( writer, Table048 );
        BinaryHelper.hnc( writer, Table049 );
        BinaryHelper.hnc( writer, Table050 );
        BinaryHelper.hnc( writer, Table051 );
        BinaryHelper.hnc( writer, Table052 );
        BinaryHelper.hnc( writer, Table053 );
        BinaryHelper.hnc( writer, Table054 );
        BinaryHelper.hnc( writer, Table055 );
        BinaryHelper.hnc( writer, Table056 );
        BinaryHelper.hnc( writer, Table057 );
        BinaryHelper.hnc( writer, Table058 );
        BinaryHelper.hnc( writer, Table059 );
        BinaryHelper.hnc( writer, Table060 );
        BinaryHelper.hnc( writer, Table061 );
        BinaryHelper.hnc( writer, Table062 );
        BinaryHelper.hnc( writer, Table063 );
        BinaryHelper.hnc( writer, Table064 );
        BinaryHelper.hnc( writer, Table065 );
        BinaryHelper.hnc( writer, Table066 );
        BinaryHelper.hnc( writer, Table067 );
        BinaryHelper.hnc( writer, Table068 );
        BinaryHelper.hnc( writer, Table069 );
        BinaryHelper.hnc( writer, Table070 );
        BinaryHelper.hnc( writer, Table071 );
        BinaryHelper.hnc( writer, Table072 );
        BinaryHelper.hnc( writer, Table073 );
        BinaryHelper.hnc( writer, Table074 );
        BinaryHelper.hnc( writer, Table075 );
        BinaryHelper.hnc( writer, Table076 );
        BinaryHelper.hnc( writer, Table077 );
        BinaryHelper.hnc( writer, Table078 );
        BinaryHelper.hnc( writer, Table079 );
        BinaryHelper.hnc( writer, Table080 );
        BinaryHelper.hnc( writer, Table081 );
        BinaryHelper.hnc( writer, Table082 );
        BinaryHelper.hnc( writer, Table083 );
        BinaryHelper.hnc( writer, Table084 );
        BinaryHelper.hnc( writer, Table085 );
        BinaryHelper.hnc( writer, Table086 );
        BinaryHelper.hnc( writer, Table087 );
        BinaryHelper.hnc( writer, Table088 );
        BinaryHelper.hnc( writer, Table089 );
        BinaryHelper.hnc( writer, Table090 );
        BinaryHelper.hnc( writer, Table091 );
        BinaryHelper.hnc( writer, Table092 );
        BinaryHelper.hnc( writer, Table093 );
        BinaryHelper.hnc( writer, Table094 );
        BinaryHelper.hnc( writer, Table095 );
        BinaryHelper.hnc( writer, Table096 );
        BinaryHelper.hnc( writer, Table097 );
        BinaryHelper.hnc( writer, Table098 );
        BinaryHelper.hnc( writer, Table099 );
        BinaryHelper.hnc( writer, Table100 );
        BinaryHelper.hnc( writer, Table101 );
        BinaryHelper.hnc( writer, Table102 );
        BinaryHelper.hnc( writer, Table103 );
        BinaryHelper.hnc( writer, Table104 );
        BinaryHelper.hnc( writer, Table105 );
        BinaryHelper.hnc( writer, Table106 );
        BinaryHelper.hnc( writer, Table107 );
        BinaryHelper.hnc( writer, Table108 );
        BinaryHelper.hnc( writer, Table109 );
        BinaryHelper.hnc( writer, Table110 );
        BinaryHelper.hnc( writer, Table111 );
        BinaryHelper.hnc( writer, Table112 );
        BinaryHelper.hnc( writer, Table113 );
        BinaryHelper.hnc( writer, Table114 );
        BinaryHelper.hnc( writer, Table115 );
        BinaryHelper.hnc( writer, Table116 );
        BinaryHelper.hnc( writer, Table117 );
        BinaryHelper.hnc( writer, Table118 );
        BinaryHelper.hnc( writer, Table119 );
        BinaryHelper.hnc( writer, Table120 );
        BinaryHelper.hnc( writer, Table121 );
        BinaryHelper.hnc( writer, Table122 );
        BinaryHelper.hnc( writer, Table123 );
        BinaryHelper.hnc( writer, Table124 );
        BinaryHelper.hnc( writer, Table125 );
        BinaryHelper.hnc( writer, Table126 );
        BinaryHelper.hnc( writer, Table127 );
        BinaryHelper.hnc( writer, Table128 );
        BinaryHelper.hnc( writer, Table129 );
        BinaryHelper.hnc( writer, Table130 );
        BinaryHelper.hnc( writer, Table131 );
        BinaryHelper.hnc( writer, Table132 );
        BinaryHelper.hnc( writer, Table133 );
        BinaryHelper.hnc( writer, Table134 );
        BinaryHelper.hnc( writer, Table135 );
        BinaryHelper.hnc( writer, Table136 );
        BinaryHelper.hnc( writer, Table137 );
        BinaryHelper.hnc( writer, Table138 );
        BinaryHelper.hnc( writer, Table139 );
        BinaryHelper.hnc( writer, Table140 );
        BinaryHelper.hnc( writer, Table141 );
        BinaryHelper.hnc( writer, Table142 );
        BinaryHelper.hnc( writer, Table143 );
        BinaryHelper.hnc( writer, Table144 );
        BinaryHelper.hnc( writer, Table145 );
        BinaryHelper.hnc( writer, Table146 );
        BinaryHelper.hnc( writer, Table147 );
        BinaryHelper.hnc( writer, Table148 );
        BinaryHelper.hnc( writer, Table149 );
        BinaryHelper.hnc( writer, Table150 );
        BinaryHelper.hnc( writer, Table151 );
        BinaryHelper.hnc( writer, Table152 );
        BinaryHelper.hnc( writer, Table153 );
        BinaryHelper.hnc( writer, Table154 );
        BinaryHelper.hnc( writer, Table155 );
        BinaryHelper.hnc( writer, Table156 );
        BinaryHelper.hnc( writer, Table157 );
        BinaryHelper.hnc( writer, Table158 );
        BinaryHelper.hnc( writer, Table159 );
        BinaryHelper.hnc( writer, Table160 );
        BinaryHelper.hnc( writer, Table161 );
        BinaryHelper.hnc( writer, Table162 );
        BinaryHelper.hnc( writer, Table163 );
        BinaryHelper.hnc( writer, Table164 );
        BinaryHelper.hnc( writer, Table165 );
        BinaryHelper.hnc( writer, Table166 );
        BinaryHelper.hnc( writer, Table167 );
        BinaryHelper.hnc( writer, Table168 );
        BinaryHelper.hnc( writer, Table169 );
        BinaryHelper.hnc( writer, Table170 );
        BinaryHelper.hnc( writer, Table171 );
        BinaryHelper.hnc( writer, Table172 );
        BinaryHelper.hnc( writer, Table173 );
        BinaryHelper.hnc( writer, Table174 );
        BinaryHelper.hnc( writer, Table175 );
        BinaryHelper.hnc( writer, Table176 );
        BinaryHelper.hnc( writer, Table177 );
        BinaryHelper.hnc( writer, Table178 );
        BinaryHelper.hnc( writer, Table179 );
        BinaryHelper.hnc( writer, Table180 );
        BinaryHelper.hnc( writer, Table181 );
        BinaryHelper.hnc( writer, Table182 );
        BinaryHelper.hnc( writer, Table183 );
        BinaryHelper.hnc( writer, Table184 );
        BinaryHelper.hnc( writer, Table185 );
        BinaryHelper.hnc( writer, Table186 );
    }

    /// <summary>
    /// Reads 30 values, Index001 through Index030, through hnd. Deserialize calls this only when
    /// HeaderVersion is at least 0xD9 (217).
    /// </summary>
    private void ReadIndex( BinaryReader reader )
    {
         Index001 = BinaryHelper.hnd( reader );
         Index002 = BinaryHelper.hnd( reader );
         Index003 = BinaryHelper.hnd( reader );
         Index004 = BinaryHelper.hnd( reader );
         Index005 = BinaryHelper.hnd( reader );
         Index006 = BinaryHelper.hnd( reader );
         Index007 = BinaryHelper.hnd( reader );
         Index008 = BinaryHelper.hnd( reader );
         Index009 = BinaryHelper.hnd( reader );
         Index010 = BinaryHelper.hnd( reader );
         Index011 = BinaryHelper.hnd( reader );
         Index012 = BinaryHelper.hnd( reader );
         Index013 = BinaryHelper.hnd( reader );
         Index014 = BinaryHelper.hnd( reader );
         Index015 = BinaryHelper.hnd( reader );
         Index016 = BinaryHelper.hnd( reader );
         Index017 = BinaryHelper.hnd( reader );
         Index018 = BinaryHelper.hnd( reader );
         Index019 = BinaryHelper.hnd( reader );
         Index020 = BinaryHelper.hnd( reader );
         Index021 = BinaryHelper.hnd( reader );
         Index022 = BinaryHelper.hnd( reader );
         Index023 = BinaryHelper.hnd( reader );
         Index024 = BinaryHelper.hnd( reader );
         Index025 = BinaryHelper.hnd( reader );
         Index026 = BinaryHelper.hnd( reader );
         Index027 = BinaryHelper.hnd( reader );
         Index028 = BinaryHelper.hnd( reader );
         Index029 = BinaryHelper.hnd( reader );
         Index030 = BinaryHelper.hnd( reader );
    }

    /// <summary>
    /// Writes Index001 through Index030 in read order. Serialize calls this under the same 0xD9
    /// version test that Deserialize uses.
    /// </summary>
    private void WriteIndex( BinaryWriter writer )
    {
        BinaryHelper.hnc( writer, Index001 );
        BinaryHelper.hnc( writer, Index002 );
        BinaryHelper.hnc( writer, Index003 );
        BinaryHelper.hnc( writer, Index004 );
        BinaryHelper.hnc( writer, Index005 );
        BinaryHelper.hnc( writer, Index006 );
        BinaryHelper.hnc( writer, Index007 );
        BinaryHelper.hnc( writer, Index008 );
        BinaryHelper.hnc( writer, Index009 );
        BinaryHelper.hnc( writer, Index010 );
        BinaryHelper.hnc( writer, Index011 );
        BinaryHelper.hnc( writer, Index012 );
        BinaryHelper.hnc( writer, Index013 );
        BinaryHelper.hnc( writer, Index014 );
        BinaryHelper.hnc( writer, Index015 );
        BinaryHelper.hnc( writer, Index016 );
        BinaryHelper.hnc( writer, Index017 );
        BinaryHelper.hnc( writer, Index018 );
        BinaryHelper.hnc( writer, Index019 );
        BinaryHelper.hnc( writer, Index020 );
        BinaryHelper.hnc( writer, Index021 );
        BinaryHelper.hnc( writer, Index022 );
        BinaryHelper.hnc( writer, Index023 );
        BinaryHelper.hnc( writer, Index024 );
        BinaryHelper.hnc( writer, Index025 );
        BinaryHelper.hnc( writer, Index026 );
        BinaryHelper.hnc( writer, Index027 );
        BinaryHelper.hnc( writer, Index028 );
        BinaryHelper.hnc( writer, Index029 );
        BinaryHelper.hnc( writer, Index030 );
    }

    /// <summary>
    /// Reads 56 values, Extra001 through Extra056, through hnd. This section is present only from
    /// HeaderVersion 0x101 (257) upward.
    /// </summary>
    private void ReadExtra( BinaryReader reader )
    {
         Extra001 = BinaryHelper.hnd( reader );
         Extra002 = BinaryHelper.hnd( reader );
         Extra003 = BinaryHelper.hnd( reader );
         Extra004 = BinaryHelper.hnd( reader );
         Extra005 = BinaryHelper.hnd( reader );
         Extra006 = BinaryHelper.hnd( reader );
         Extra007 = BinaryHelper.hnd( reader );
         Extra008 = BinaryHelper.hnd( reader );
         Extra009 = BinaryHelper.hnd( reader );
         Extra010 = BinaryHelper.hnd( reader );
         Extra011 = BinaryHelper.hnd( reader );
         Extra012 = BinaryHelper.hnd( reader );
         Extra013 = BinaryHelper.hnd( reader );
         Extra014 = BinaryHelper.hnd( reader );
         Extra015 = BinaryHelper.hnd( reader );
         Extra016 = BinaryHelper.hnd( reader );
         Extra017 = BinaryHelper.hnd( reader );
         Extra018 = BinaryHelper.hnd( reader );
         Extra019 = BinaryHelper.hnd( reader );
         Extra020 = BinaryHelper.hnd( reader );
         Extra021 = BinaryHelper.hnd( reader );
         Extra022 = BinaryHelper.hnd( reader );
         Extra023 = BinaryHelper.hnd( reader );
         Extra024 = BinaryHelper.hnd( reader );
         Extra025 = BinaryHelper.hnd( reader );
         Extra026 = BinaryHelper.hnd( reader );
         Extra027 = BinaryHelper.hnd( reader );
         Extra028 = BinaryHelper.hnd( reader );
         Extra029 = BinaryHelper.hnd( reader );
         Extra030 = BinaryHelper.hnd( reader );
         Extra031 = BinaryHelper.hnd( reader );
         Extra032 = BinaryHelper.hnd( reader );

         Extra033 = BinaryHelper.hnd( reader );
         Extra034 = BinaryHelper.hnd( reader );
         Extra035 = BinaryHelper.hnd( reader );
         Extra036 = BinaryHelper.hnd( reader );
         Extra037 = BinaryHelper.hnd( reader );
         Extra038 = BinaryHelper.hnd( reader );
         Extra039 = BinaryHelper.hnd( reader );
         Extra040 = BinaryHelper.hnd( reader );
         Extra041 = BinaryHelper.hnd( reader );
         Extra042 = BinaryHelper.hnd( reader );
         Extra043 = BinaryHelper.hnd( reader );
         Extra044 = BinaryHelper.hnd( reader );
         Extra045 = BinaryHelper.hnd( reader );
         Extra046 = BinaryHelper.hnd( reader );
         Extra047 = BinaryHelper.hnd( reader );
         Extra048 = BinaryHelper.hnd( reader );
         Extra049 = BinaryHelper.hnd( reader );
         Extra050 = BinaryHelper.hnd( reader );
         Extra051 = BinaryHelper.hnd( reader );
         Extra052 = BinaryHelper.hnd( reader );
         Extra053 = BinaryHelper.hnd( reader );
         Extra054 = BinaryHelper.hnd( reader );
         Extra055 = BinaryHelper.hnd( reader );
         Extra056 = BinaryHelper.hnd( reader );
    }

    /// <summary>
    /// Writes Extra001 through Extra056 in the same order they are read, matching the 0x101 version
    /// gate in Serialize.
    /// </summary>
    private void WriteExtra( BinaryWriter writer )
    {
        BinaryHelper.hnc( writer, Extra001 );
        BinaryHelper.hnc( writer, Extra002 );
        BinaryHelper.hnc( writer, Extra003 );
        BinaryHelper.hnc( writer, Extra004 );
        BinaryHelper.hnc( writer, Extra005 );
        BinaryHelper.hnc( writer, Extra006 );
        BinaryHelper.hnc( writer, Extra007 );
        BinaryHelper.hnc( writer, Extra008 );
        BinaryHelper.hnc( writer, Extra009 );
        BinaryHelper.hnc( writer, Extra010 );
        BinaryHelper.hnc( writer, Extra011 );
        BinaryHelper.hnc( writer, Extra012 );
        BinaryHelper.hnc( writer, Extra013 );
        BinaryHelper.hnc( writer, Extra014 );
        BinaryHelper.hnc( writer, Extra015 );
        BinaryHelper.hnc( writer, Extra016 );
        BinaryHelper.hnc( writer, Extra017 );
        BinaryHelper.hnc( writer, Extra018 );
        BinaryHelper.hnc( writer, Extra019 );
        BinaryHelper.hnc( writer, Extra020 );
        BinaryHelper.hnc( writer, Extra021 );
        BinaryHelper.hnc( writer, Extra022 );
        BinaryHelper.hnc( writer, Extra023 );
        BinaryHelper.hnc( writer, Extra024 );
        BinaryHelper.hnc( writer, Extra025 );
        BinaryHelper.hnc( writer, Extra026 );
        BinaryHelper.hnc( writer, Extra027 );
        BinaryHelper.hnc( writer, Extra028 );
        BinaryHelper.hnc( writer, Extra029 );
        BinaryHelper.hnc( writer, Extra030 );
        BinaryHelper.hnc( writer, Extra031 );
        BinaryHelper.hnc( writer, Extra032 );

        BinaryHelper.hnc( writer, Extra033 );
        BinaryHelper.hnc( writer, Extra034 );
        BinaryHelper.hnc( writer, Extra035 );
        BinaryHelper.hnc( writer, Extra036 );
        BinaryHelper.hnc( writer, Extra037 );
        BinaryHelper.hnc( writer, Extra038 );
        BinaryHelper.hnc( writer, Extra039 );
        BinaryHelper.hnc( writer, Extra040 );
        BinaryHelper.hnc( writer, Extra041 );
        BinaryHelper.hnc( writer, Extra042 );
        BinaryHelper.hnc( writer, Extra043 );
        BinaryHelper.hnc( writer, Extra044 );
        BinaryHelper.hnc( writer, Extra045 );
        BinaryHelper.hnc( writer, Extra046 );
        BinaryHelper.hnc( writer, Extra047 );
        BinaryHelper.hnc( writer, Extra048 );
        BinaryHelper.hnc( writer, Extra049 );
        BinaryHelper.hnc( writer, Extra050 );
        BinaryHelper.hnc( writer, Extra051 );
        BinaryHelper.hnc( writer, Extra052 );
        BinaryHelper.hnc( writer, Extra053 );
        BinaryHelper.hnc( writer, Extra054 );
        BinaryHelper.hnc( writer, Extra055 );
        BinaryHelper.hnc( writer, Extra056 );
    }

    /// <summary>
    /// Reads 56 values, Summary001 through Summary056, through hnd. This section is present only
    /// from HeaderVersion 0x10C (268) upward.
    /// </summary>
    private void ReadSummary( BinaryReader reader )
    {
        Summary001 = BinaryHelper.hnd( reader );
        Summary002 = BinaryHelper.hnd( reader );
        Summary003 = BinaryHelper.hnd( reader );
        Summary004 = BinaryHelper.hnd( reader );
        Summary005 = BinaryHelper.hnd( reader );
        Summary006 = BinaryHelper.hnd( reader );
        Summary007 = BinaryHelper.hnd( reader );
        Summary008 = BinaryHelper.hnd( reader );
        Summary009 = BinaryHelper.hnd( reader );
        Summary010 = BinaryHelper.hnd( reader );
        Summary011 = BinaryHelper.hnd( reader );
        Summary012 = BinaryHelper.hnd( reader );
        Summary013 = BinaryHelper.hnd( reader );
        Summary014 = BinaryHelper.hnd( reader );
        Summary015 = BinaryHelper.hnd( reader );
        Summary016 = BinaryHelper.hnd( reader );
        Summary017 = BinaryHelper.hnd( reader );
        Summary018 = BinaryHelper.hnd( reader );
        Summary019 = BinaryHelper.hnd( reader );
        Summary020 = BinaryHelper.hnd( reader );
        Summary021 = BinaryHelper.hnd( reader );
        Summary022 = BinaryHelper.hnd( reader );
        Summary023 = BinaryHelper.hnd( reader );
        Summary024 = BinaryHelper.hnd( reader );
        Summary025 = BinaryHelper.hnd( reader );
        Summary026 = BinaryHelper.hnd( reader );
        Summary027 = BinaryHelper.hnd( reader );
        Summary028 = BinaryHelper.hnd( reader );

        Summary029 = BinaryHelper.hnd( reader );
        Summary030 = BinaryHelper.hnd( reader );
        Summary031 = BinaryHelper.hnd( reader );
        Summary032 = BinaryHelper.hnd( reader );
        Summary033 = BinaryHelper.hnd( reader );
        Summary034 = BinaryHelper.hnd( reader );
        Summary035 = BinaryHelper.hnd( reader );
        Summary036 = BinaryHelper.hnd( reader );
        Summary037 = BinaryHelper.hnd( reader );
        Summary038 = BinaryHelper.hnd( reader );
        Summary039 = BinaryHelper.hnd( reader );
        Summary040 = BinaryHelper.hnd( reader );
        Summary041 = BinaryHelper.hnd( reader );
        Summary042 = BinaryHelper.hnd( reader );
        Summary043 = BinaryHelper.hnd( reader );
        Summary044 = BinaryHelper.hnd( reader );
        Summary045 = BinaryHelper.hnd( reader );
        Summary046 = BinaryHelper.hnd( reader );
        Summary047 = BinaryHelper.hnd( reader );
        Summary048 = BinaryHelper.hnd( reader );
        Summary049 = BinaryHelper.hnd( reader );
        Summary050 = BinaryHelper.hnd( reader );
        Summary051 = BinaryHelper.hnd( reader );
        Summary052 = BinaryHelper.hnd( reader );
        Summary053 = BinaryHelper.hnd( reader );
        Summary054 = BinaryHelper.hnd( reader );
        Summary055 = BinaryHelper.hnd( reader );
        Summary056 = BinaryHelper.hnd( reader );
    }

    /// <summary>
    /// Writes Summary001 through Summary056 in read order. The blank line before the last two calls
    /// has no effect on the layout.
    /// </summary>
    private void WriteSummary( BinaryWriter writer )
    {
        BinaryHelper.hnc( writer, Summary001 );
        BinaryHelper.hnc( writer, Summary002 );
        BinaryHelper.hnc( writer, Summary003 );
        BinaryHelper.hnc( writer, Summary004 );
        BinaryHelper.hnc( writer, Summary005 );
        BinaryHelper.hnc( writer, Summary006 );
        BinaryHelper.hnc( writer, Summary007 );
        BinaryHelper.hnc( writer, Summary008 );
        BinaryHelper.hnc( writer, Summary009 );
        BinaryHelper.hnc( writer, Summary010 );
        BinaryHelper.hnc( writer, Summary011 );
        BinaryHelper.hnc( writer, Summary012 );
        BinaryHelper.hnc( writer, Summary013 );
        BinaryHelper.hnc( writer, Summary014 );
        BinaryHelper.hnc( writer, Summary015 );
        BinaryHelper.hnc( writer, Summary016 );
        BinaryHelper.hnc( writer, Summary017 );
        BinaryHelper.hnc( writer, Summary018 );
        BinaryHelper.hnc( writer, Summary019 );
        BinaryHelper.hnc( writer, Summary020 );
        BinaryHelper.hnc( writer, Summary021 );
        BinaryHelper.hnc( writer, Summary022 );
        BinaryHelper.hnc( writer, Summary023 );
        BinaryHelper.hnc( writer, Summary024 );
        BinaryHelper.hnc( writer, Summary025 );
        BinaryHelper.hnc( writer, Summary026 );
        BinaryHelper.hnc( writer, Summary027 );
        BinaryHelper.hnc( writer, Summary028 );
        BinaryHelper.hnc( writer, Summary029 );
        BinaryHelper.hnc( writer, Summary030 );
        BinaryHelper.hnc( writer, Summary031 );
        BinaryHelper.hnc( writer, Summary032 );
        BinaryHelper.hnc( writer, Summary033 );
        BinaryHelper.hnc( writer, Summary034 );
        BinaryHelper.hnc( writer, Summary035 );
        BinaryHelper.hnc( writer, Summary036 );
        BinaryHelper.hnc( writer, Summary037 );
        BinaryHelper.hnc( writer, Summary038 );
        BinaryHelper.hnc( writer, Summary039 );
        BinaryHelper.hnc( writer, Summary040 );
        BinaryHelper.hnc( writer, Summary041 );
        BinaryHelper.hnc( writer, Summary042 );
        BinaryHelper.hnc( writer, Summary043 );
        BinaryHelper.hnc( writer, Summary044 );
        BinaryHelper.hnc( writer, Summary045 );
        BinaryHelper.hnc( writer, Summary046 );
        BinaryHelper.hnc( writer, Summary047 );
        BinaryHelper.hnc( writer, Summary048 );
        BinaryHelper.hnc( writer, Summary049 );
        BinaryHelper.hnc( writer, Summary050 );
        BinaryHelper.hnc( writer, Summary051 );
        BinaryHelper.hnc( writer, Summary052 );
        BinaryHelper.hnc( writer, Summary053 );
        BinaryHelper.hnc( writer, Summary054 );

        BinaryHelper.hnc( writer, Summary055 );
        BinaryHelper.hnc( writer, Summary056 );
    }

    /// <summary>
    /// Reads the last section as one raw 152-byte block. It exists only from HeaderVersion 0x112
    /// (274) upward.
    /// </summary>
    private void ReadTail( BinaryReader reader )
    {
        TailBytes = reader.ReadBytes( 152 );
    }

    /// <summary>
    /// Writes the tail block back at its current length, so a short array from a truncated read
    /// stays short when written.
    /// </summary>
    private void WriteTail( BinaryWriter writer )
    {
        writer.Write( TailBytes );
    }

    /// <inheritdoc/>
    protected override void Deserialize(BinaryReader reader)
    {
        // The header must come first because it sets HeaderVersion, and the checks at the end of
        // this method depend on it. ExtraHeaderA follows directly after the header.
        ReadHeader( reader );
        ExtraHeaderA = BinaryHelper.hne( reader );

        // The fixed sequence is: header, ExtraHeaderA, footer block, ExtraHeaderB, body,
        // ExtraHeaderC, tables. Serialize repeats exactly this order, so moving any step here
        // requires the same move there.
        ReadFooter( reader );

        // ExtraHeaderB and ExtraHeaderC are read directly through hne between sections rather than
        // inside a helper. They are still part of the fixed order.
        ExtraHeaderB = BinaryHelper.hne( reader );

        ReadBody( reader );


        ExtraHeaderC = BinaryHelper.hne( reader );

        // The 186 table values are read for every version, so the smallest record this method
        // accepts ends after Table186.
        ReadTables( reader );

        // The four checks are independent ifs with rising thresholds, so the sections are
        // cumulative. For example, HeaderVersion 0x105 (261) reads Index and Extra but not Summary
        // or Tail, while 0xD8 stops after the tables.
        if( HeaderVersion >= 0xD9 )
        {
            ReadIndex( reader );
        }
        if( HeaderVersion >= 0x101 )
        {
            ReadExtra( reader );
        }
        // 0x10C is 268. A record at this version or above also passed the two earlier checks, so
        // Summary always follows Extra here.
        if( HeaderVersion >= 0x10C )
        {
            ReadSummary( reader );
        }
        // 0x112 is 274 and is the highest threshold, so only records at that version or above end
        // with the 152-byte tail.
        if( HeaderVersion >= 0x112 )
        {
            ReadTail( reader );
        }
    }

    /// <inheritdoc/>
    protected override void Serialize(BinaryWriter writer)
    {
        // Writes the sections in the same order Deserialize reads them, with the three standalone
        // values in the same places between the sections.
        WriteHeader( writer );

        BinaryHelper.hnc( writer, ExtraHeaderA );

        WriteFooter( writer );
        BinaryHelper.hnc( writer, ExtraHeaderB );

        WriteBody( writer );
        BinaryHelper.hnc( writer, ExtraHeaderC );

        // Tables are written for every version. This mirrors the read, where they are also
        // unconditional.
        WriteTables( writer );

        // The version checks use HeaderVersion as it stands when Serialize runs. If it has changed
        // since the read, sections are added or dropped, and any added section is written from
        // whatever its fields hold.
        if( HeaderVersion >= 0xD9 )
        {
            WriteIndex( writer );
        }
        if( HeaderVersion >= 0x101 )
        {
            WriteExtra( writer );
        }
        if( HeaderVersion >= 0x10C )
        {
            WriteSummary( writer );
        }
        // The tail is written only at 0x112 and above, matching ReadTail's gate. Below that, the
        // output ends after the last lower section that qualified.
        if( HeaderVersion >= 0x112 )
        {
            WriteTail( writer );
        }
    }

    /// <summary>
    /// Adds delta to 44 of the 186 table values, all of them odd-numbered. A value moves only if it
    /// is strictly greater than offset. Index, Extra and Summary values and the even-numbered
    /// tables are left unchanged. For example, with offset 1000 and delta 16, Table027 = 1200
    /// becomes 1216, while 1000 or 900 stays as it is. A negative delta moves the qualifying values
    /// down by the same amount.
    /// </summary>
    public void ShiftOffsets(long offset, long delta)
    {
        // Each line tests and updates one field on its own, so the order of the lines does not
        // change the result. A field listed twice would be shifted twice.
        if( Table027 > offset ) Table027 += delta;
        if( Table101 > offset ) Table101 += delta;
        if( Table039 > offset ) Table039 += delta;
        if( Table097 > offset ) Table097 += delta;
        if( Table037 > offset ) Table037 += delta;
        if( Table035 > offset ) Table035 += delta;
        if( Table119 > offset ) Table119 += delta;
        if( Table041 > offset ) Table041 += delta;
        if( Table033 > offset ) Table033 += delta;
        if( Table115 > offset ) Table115 += delta;
        if( Table171 > offset ) Table171 += delta;
        if( Table085 > offset ) Table085 += delta;
        if( Table087 > offset ) Table087 += delta;
        if( Table045 > offset ) Table045 += delta;
        if( Table047 > offset ) Table047 += delta;
        if( Table111 > offset ) Table111 += delta;
        if( Table083 > offset ) Table083 += delta;
        if( Table081 > offset ) Table081 += delta;
        if( Table075 > offset ) Table075 += delta;
        if( Table043 > offset ) Table043 += delta;
        if( Table139 > offset ) Table139 += delta;
        if( Table125 > offset ) Table125 += delta;
        if( Table109 > offset ) Table109 += delta;
        if( Table149 > offset ) Table149 += delta;
        if( Table169 > offset ) Table169 += delta;
        if( Table107 > offset ) Table107 += delta;
        if( Table105 > offset ) Table105 += delta;
        if( Table145 > offset ) Table145 += delta;
        if( Table183 > offset ) Table183 += delta;
        if( Table049 > offset ) Table049 += delta;
        if( Table141 > offset ) Table141 += delta;
        if( Table121 > offset ) Table121 += delta;
        if( Table055 > offset ) Table055 += delta;
        if( Table059 > offset ) Table059 += delta;
        if( Table057 > offset ) Table057 += delta;
        if( Table053 > offset ) Table053 += delta;
        if( Table061 > offset ) Table061 += delta;
        if( Table067 > offset ) Table067 += delta;
        if( Table089 > offset ) Table089 += delta;
        if( Table103 > offset ) Table103 += delta;
        if( Table031 > offset ) Table031 += delta;
        if( Table063 > offset ) Table063 += delta;
        if( Table065 > offset ) Table065 += delta;
        if( Table051 > offset ) Table051 += delta;
    }

    #endregion
}
