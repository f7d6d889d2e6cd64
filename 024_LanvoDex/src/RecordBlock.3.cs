/*
 * Reads and writes one fixed-layout binary record block field by field, keeps one flag bit behind
 * a boolean, and moves a set of stored offsets. Read and Write visit the same sections in the same
 * order: a base header, a short section, a long section, 93 offset/length pairs, then up to three
 * extension tables and a padding block. Version2 links the two halves. ReadBase sets it before any
 * version gate is tested, and Write tests whatever value it holds at write time. ShiftOffsets
 * works only on the in-memory offsets. Its changes reach the stream only when Write runs
 * afterwards.
 */
using System;
using System.IO;

internal partial class RecordBlock : RecordBase
{
    #region Public Properties

    /// <summary>
    /// Exposes bit 512 (0x200) of Flags as a boolean. The getter and the setter touch only that bit
    /// and leave the other bits of Flags as they were.
    /// </summary>
    public bool UseTable1
    {
        get
        {
            // Compares the masked value with 512 itself, so the result is true only when that
            // exact bit is set. For example, Flags = 515 (0x203) gives 515 & 512 = 512, so the
            // getter returns true. Flags = 3 gives 0, so it returns false.
            return (Flags & 512) == 512;
        }
        set
        {
            // Setting true ORs the bit in, and setting false masks it out. Both are idempotent, so
            // assigning the same value twice leaves Flags unchanged.
            if (value)
            {
                // For example, Flags = 3 becomes 3 | 512 = 515. If the bit is already set, the
                // value does not change.
                Flags |= 512;
            }
            else
            {
                // 65023 is 0xFDFF, which is every bit of a 16-bit value except 0x200. For example,
                // Flags = 515 becomes 515 & 65023 = 3, and the low bits 0x003 survive. Any bits
                // above the lowest sixteen are also cleared by this mask.
                Flags &= 65023;
            }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Adds delta to each listed base offset that lies strictly after position, and leaves the rest
    /// alone. It covers 44 of the 93 base offsets. The lengths, the other base offsets and all
    /// Ext1, Ext2 and Ext3 offsets are not changed here. Delta may be negative to move offsets
    /// back. For example, with position 1000 and delta 200, an offset of 1500 becomes 1700 and an
    /// offset of 800 stays 800. Nothing here checks that a shifted value stays positive or fits the
    /// width that htp and hto use in the stream.
    /// </summary>
    public void ShiftOffsets(long position, long delta)
    {
        // The comparison is strict, so an offset equal to position is not moved. With position
        // 1000 and delta 200, an offset of exactly 1000 stays 1000 and only 1001 and above become
        // 1201 and so on. Each line tests its own field against the original position, so the
        // order of these lines does not change the result.
        if (BaseOffset13 > position) BaseOffset13 += delta;
        if (BaseOffset50 > position) BaseOffset50 += delta;
        if (BaseOffset19 > position) BaseOffset19 += delta;
        if (BaseOffset48 > position) BaseOffset48 += delta;
        if (BaseOffset18 > position) BaseOffset18 += delta;
        if (BaseOffset17 > position) BaseOffset17 += delta;
        if (BaseOffset59 > position) BaseOffset59 += delta;
        if (BaseOffset20 > position) BaseOffset20 += delta;
        if (BaseOffset16 > position) BaseOffset16 += delta;
        if (BaseOffset57 > position) BaseOffset57 += delta;
        if (BaseOffset85 > position) BaseOffset85 += delta;
        if (BaseOffset42 > position) BaseOffset42 += delta;
        if (BaseOffset43 > position) BaseOffset43 += delta;
        if (BaseOffset22 > position) BaseOffset22 += delta;
        if (BaseOffset23 > position) BaseOffset23 += delta;
        if (BaseOffset55 > position) BaseOffset55 += delta;
        if (BaseOffset41 > position) BaseOffset41 += delta;
        if (BaseOffset40 > position) BaseOffset40 += delta;
        if (BaseOffset37 > position) BaseOffset37 += delta;
        if (BaseOffset21 > position) BaseOffset21 += delta;
        if (BaseOffset69 > position) BaseOffset69 += delta;
        if (BaseOffset62 > position) BaseOffset62 += delta;
        if (BaseOffset54 > position) BaseOffset54 += delta;
        if (BaseOffset74 > position) BaseOffset74 += delta;
        if (BaseOffset84 > position) BaseOffset84 += delta;
        if (BaseOffset53 > position) BaseOffset53 += delta;
        if (BaseOffset52 > position) BaseOffset52 += delta;
        if (BaseOffset72 > position) BaseOffset72 += delta;
        if (BaseOffset91 > position) BaseOffset91 += delta;
        if (BaseOffset24 > position) BaseOffset24 += delta;
        if (BaseOffset70 > position) BaseOffset70 += delta;
        if (BaseOffset60 > position) BaseOffset60 += delta;
        if (BaseOffset27 > position) BaseOffset27 += delta;
        if (BaseOffset29 > position) BaseOffset29 += delta;
        if (BaseOffset28 > position) BaseOffset28 += delta;
        if (BaseOffset26 > position) BaseOffset26 += delta;
        if (BaseOffset30 > position) BaseOffset30 += delta;
        if (BaseOffset33 > position) BaseOffset33 += delta;
        if (BaseOffset44 > position) BaseOffset44 += delta;
        if (BaseOffset51 > position) BaseOffset51 += delta;
        if (BaseOffset15 > position) BaseOffset15 += delta;
        if (BaseOffset31 > position) BaseOffset31 += delta;
        if (BaseOffset32 > position) BaseOffset32 += delta;
        // This is the last shifted field. Offsets absent from this list keep their values even if
        // they lie after position, so extending coverage means adding a line here.
        if (BaseOffset25 > position) BaseOffset25 += delta;
    }

    /// <summary>
    /// Sets nothing itself. Every field keeps its declared initial value until Read fills it or a
    /// caller assigns it. Version2 and the byte-array fields must be set before Write produces a
    /// complete block.
    /// </summary>
    public RecordBlock()
    {
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Fills the block from the reader's current position in the exact order that Write emits.
    /// Reading and then writing an unchanged block therefore produces the same section layout.
    /// Sections are read strictly one after another with no seeking, so each field's place in the
    /// stream follows from the sizes of all the fields before it.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        // Must come first. It sets Version2, and the four gates below depend on that value. Moving
        // any gate ahead of this call would test an unset value.
        ReadBase(reader);
        // The three single codes read through htq sit between the sections, one before the shorts,
        // one before the longs and one before the offset table. Dropping or moving one would shift
        // every later field.
        HeaderCode = BinaryHelper.htq(reader);
        ReadShorts(reader);
        PrefixCode = BinaryHelper.htq(reader);
        ReadLongs(reader);
        TableCode = BinaryHelper.htq(reader);
        // Reads the 93 offset/length pairs that every version has. The optional tables that follow
        // are appended after them in stream order.
        ReadBaseOffsets(reader);
        // The gates are cumulative and not exclusive. A higher Version2 passes every lower
        // threshold too. For example, Version2 = 260 reads Extension1 and Extension2 but neither
        // Extension3 nor the padding, and Version2 = 274 or above reads all four. Below 217 the
        // block ends after the base offsets, and the extension fields keep whatever values they
        // had.
        if (Version2 >= 217)
        {
            ReadExtension1(reader);
        }
        // The threshold 257 is tested on its own, with no check that Extension1 was read. Because
        // 257 > 217, any value passing here has already passed the previous gate, which keeps the
        // sections in order.
        if (Version2 >= 257)
        {
            ReadExtension2(reader);
        }
        // This gate is reached for Version2 from 268 upward. Those versions also carry both
        // earlier tables, so Extension3 always follows Extension2 in the stream.
        if (Version2 >= 268)
        {
            ReadExtension3(reader);
        }
        // This is the final section and needs Version2 of 274 or above. The padding bytes are kept
        // as read so that Write can reproduce them.
        if (Version2 >= 274)
        {
            ReadPadding(reader);
        }
    }
    /// <summary>
    /// Emits the block in the same field order that Read consumes, so the two methods must be
    /// changed together. The sections written depend on the current Version2, not on the version
    /// originally read. Raising Version2 therefore adds sections filled from the extension fields'
    /// current values, and lowering it drops them.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter writer)
    {
        // Writes Version2 into the header before the gates below test it. Reader and writer
        // therefore agree on which optional sections follow.
        WriteBase(writer);
        BinaryHelper.hto(writer, HeaderCode);
        WriteShorts(writer);
        BinaryHelper.hto(writer, PrefixCode);
        WriteLongs(writer);
        BinaryHelper.hto(writer, TableCode);
        // The 93 pairs are always written, whatever Version2 holds. Only the extension tables and
        // the padding are conditional.
        WriteBaseOffsets(writer);
        // The thresholds mirror those in Read: 217, 257, 268 and 274. Changing one side without
        // the other would make a written block unreadable at the boundary versions.
        if (Version2 >= 217)
        {
            WriteExtension1(writer);
        }
        if (Version2 >= 257)
        {
            WriteExtension2(writer);
        }
        if (Version2 >= 268)
        {
            WriteExtension3(writer);
        }
        // For Version2 of 274 or above, Padding must hold an array here. BinaryWriter.Write throws
        // ArgumentNullException for a null byte array.
        if (Version2 >= 274)
        {
            // Writes Padding with whatever length it currently has. The trailing size of the block
            // therefore matches the 152 bytes Read expects only if the array keeps that length.
            WritePadding(writer);
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Reads the common header. It has seven values through htq, one Int32, two single bytes and a
    /// 12-byte reserved block, in that order. Version2 is the second value, so it is known before
    /// the rest of the block is parsed.
    /// </summary>
    private void ReadBase(System.IO.BinaryReader reader)
    {
        Identifier = BinaryHelper.htq(reader);
        // Version2 selects the optional sections in Read and Write. Its value here decides how
        // many bytes the rest of Read will consume.
        Version2 = BinaryHelper.htq(reader);
        Unused = BinaryHelper.htq(reader);
        Language = BinaryHelper.htq(reader);
        NextPage = BinaryHelper.htq(reader);
        Flags = BinaryHelper.htq(reader);
        BackVersion = BinaryHelper.htq(reader);
        // Size2 is read as a raw Int32 through BinaryReader, which reads little-endian. Unlike the
        // neighbouring fields it does not pass through BinaryHelper, and WriteBase mirrors that
        // with writer.Write.
        Size2 = reader.ReadInt32();
        // Kind and Subkind are one byte each. WriteBase writes them back as single bytes only
        // while their fields stay byte-typed, since writer.Write picks its overload from the
        // argument type.
        Kind = reader.ReadByte();
        Subkind = reader.ReadByte();
        // ReadBytes returns fewer than 12 bytes if the stream ends early and does not throw. A
        // truncated stream therefore leaves a short Reserved array, and writing it back yields a
        // shorter header.
        Reserved = reader.ReadBytes(12);
    }
    /// <summary>
    /// Writes the header fields in the same order ReadBase reads them. Reserved is written with its
    /// actual length, so it must be non-null and should stay 12 bytes to keep the later fields in
    /// place.
    /// </summary>
    private void WriteBase(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hto(writer, Identifier);
        BinaryHelper.hto(writer, Version2);
        BinaryHelper.hto(writer, Unused);
        BinaryHelper.hto(writer, Language);
        BinaryHelper.hto(writer, NextPage);
        BinaryHelper.hto(writer, Flags);
        BinaryHelper.hto(writer, BackVersion);
        // Written with BinaryWriter's Int32 overload, which matches the ReadInt32 in ReadBase as
        // long as Size2 stays an int.
        writer.Write(Size2);
        writer.Write(Kind);
        writer.Write(Subkind);
        writer.Write(Reserved);
    }
    /// <summary>
    /// Reads the short section. It is 26 raw bytes kept as an opaque array, followed by one value
    /// through htq. Neither part is interpreted here.
    /// </summary>
    private void ReadShorts(System.IO.BinaryReader reader)
    {
        // The 26 bytes are stored unparsed. WriteShorts writes the array back unchanged, so edits
        // to individual values inside it must be made on the array.
        ShortValues = reader.ReadBytes(26);
        ExtraLanguage = BinaryHelper.htq(reader);
    }
    /// <summary>
    /// Mirrors ReadShorts. ShortValues must be non-null, and it should stay 26 bytes so that
    /// ExtraLanguage and the sections after it keep their positions.
    /// </summary>
    private void WriteShorts(System.IO.BinaryWriter writer)
    {
        writer.Write(ShortValues);
        BinaryHelper.hto(writer, ExtraLanguage);
    }
    /// <summary>
    /// Reads the long section. It has one value through htp, 8 reserved bytes, eight consecutive
    /// Int32 values and 44 reserved bytes. The Int32 order here defines the layout, and WriteLongs
    /// must keep the same sequence.
    /// </summary>
    private void ReadLongs(System.IO.BinaryReader reader)
    {
        // DocumentEnd is read with htp, the same helper used for every offset and length in the
        // tables below, and not with ReadInt32 like its neighbours.
        DocumentEnd = BinaryHelper.htp(reader);
        LongReserved1 = reader.ReadBytes(8);
        // These eight Int32 values are contiguous in the stream. Each ReadInt32 throws
        // EndOfStreamException on a truncated stream, unlike the ReadBytes calls around them.
        MainTextLength = reader.ReadInt32();
        FootnoteLength = reader.ReadInt32();
        HeaderLength = reader.ReadInt32();
        // LongReserved2 sits between HeaderLength and CommentLength. It must stay in this position
        // even though nothing here reads its meaning.
        LongReserved2 = reader.ReadInt32();
        CommentLength = reader.ReadInt32();
        EndnoteLength = reader.ReadInt32();
        TextBoxLength = reader.ReadInt32();
        HeaderTextBoxLength = reader.ReadInt32();
        // The 44 reserved bytes are kept as an array so that Write can reproduce them exactly. As
        // in ReadBase, a stream ending early yields a shorter array instead of an exception.
        LongReserved3 = reader.ReadBytes(44);
    }
    /// <summary>
    /// Mirrors ReadLongs field for field. LongReserved1 and LongReserved3 must be non-null, and
    /// they should keep 8 and 44 bytes so that the offset table after them starts where Read
    /// expects.
    /// </summary>
    private void WriteLongs(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hto(writer, DocumentEnd);
        writer.Write(LongReserved1);
        writer.Write(MainTextLength);
        writer.Write(FootnoteLength);
        writer.Write(HeaderLength);
        writer.Write(LongReserved2);
        writer.Write(CommentLength);
        writer.Write(EndnoteLength);
        writer.Write(TextBoxLength);
        writer.Write(HeaderTextBoxLength);
        writer.Write(LongReserved3);
    }
    /// <summary>
    /// Reads 93 pairs, numbered 00 to 92, each as an offset followed by its length, all through
    /// htp. Pair k's offset is value 2k in the sequence and its length is value 2k+1. For example,
    /// BaseOffset13 is value 26, the 27th read, and BaseLength13 is value 27, the 28th.
    /// </summary>
    private void ReadBaseOffsets(System.IO.BinaryReader reader)
    {
        // The interleaving matters. Reading all offsets first and then all lengths would assign
        // every value to the wrong field.
        BaseOffset00 = BinaryHelper.htp(reader);
        BaseLength00 = BinaryHelper.htp(reader);
        BaseOffset01 = BinaryHelper.htp(reader);
        BaseLength01 = BinaryHelper.htp(reader);
        BaseOffset02 = BinaryHelper.htp(reader);
        BaseLength02 = BinaryHelper.htp(reader);
        BaseOffset03 = BinaryHelper.htp(reader);
        BaseLength03 = BinaryHelper.htp(reader);
        BaseOffset04 = BinaryHelper.htp(reader);
        BaseLength04 = BinaryHelper.htp(reader);
        BaseOffset05 = BinaryHelper.htp(reader);
        BaseLength05 = BinaryHelper.htp(reader);
        BaseOffset06 = BinaryHelper.htp(reader);
        BaseLength06 = BinaryHelper.htp(reader);
        BaseOffset07 = BinaryHelper.htp(reader);
        BaseLength07 = BinaryHelper.htp(reader);
        BaseOffset08 = BinaryHelper.htp(reader);
        BaseLength08 = BinaryHelper.htp(reader);
        BaseOffset09 = BinaryHelper.htp(reader);
        BaseLength09 = BinaryHelper.htp(reader);
        BaseOffset10 = BinaryHelper.htp(reader);
        BaseLength10 = BinaryHelper.htp(reader);
        BaseOffset11 = BinaryHelper.htp(reader);
        BaseLength11 = BinaryHelper.htp(reader);
        BaseOffset12 = BinaryHelper.htp(reader);
        BaseLength12 = BinaryHelper.htp(reader);
        // BaseOffset13 is the first field that ShiftOffsets adjusts. ShiftOffsets lists the
        // offsets in its own order, not in this stream order.
        BaseOffset13 = BinaryHelper.htp(reader);
        BaseLength13 = BinaryHelper.htp(reader);
        BaseOffset14 = BinaryHelper.htp(reader);
        BaseLength14 = BinaryHelper.htp(reader);
        BaseOffset15 = BinaryHelper.htp(reader);
        BaseLength15 = BinaryHelper.htp(reader);
        BaseOffset16 = BinaryHelper.htp(reader);
        BaseLength16 = BinaryHelper.htp(reader);
        BaseOffset17 = BinaryHelper.htp(reader);
        BaseLength17 = BinaryHelper.htp(reader);
        BaseOffset18 = BinaryHelper.htp(reader);
        BaseLength18 = BinaryHelper.htp(reader);
        BaseOffset19 = BinaryHelper.htp(reader);
        BaseLength19 = BinaryHelper.htp(reader);
        BaseOffset20 = BinaryHelper.htp(reader);
        BaseLength20 = BinaryHelper.htp(reader);
        BaseOffset21 = BinaryHelper.htp(reader);
        BaseLength21 = BinaryHelper.htp(reader);
        BaseOffset22 = BinaryHelper.htp(reader);
        BaseLength22 = BinaryHelper.htp(reader);
        BaseOffset23 = BinaryHelper.htp(reader);
        BaseLength23 = BinaryHelper.htp(reader);
        BaseOffset24 = BinaryHelper.htp(reader);
        BaseLength24 = BinaryHelper.htp(reader);
        BaseOffset25 = BinaryHelper.htp(reader);
        BaseLength25 = BinaryHelper.htp(reader);
        BaseOffset26 = BinaryHelper.htp(reader);
        BaseLength26 = BinaryHelper.htp(reader);
        BaseOffset27 = BinaryHelper.htp(reader);
        BaseLength27 = BinaryHelper.htp(reader);
        BaseOffset28 = BinaryHelper.htp(reader);
        BaseLength28 = BinaryHelper.htp(reader);
        BaseOffset29 = BinaryHelper.htp(reader);
        BaseLength29 = BinaryHelper.htp(reader);
        BaseOffset30 = BinaryHelper.htp(reader);
        BaseLength30 = BinaryHelper.htp(reader);
        BaseOffset31 = BinaryHelper.htp(reader);
        BaseLength31 = BinaryHelper.htp(reader);
        BaseOffset32 = BinaryHelper.htp(reader);
        BaseLength32 = BinaryHelper.htp(reader);
        BaseOffset33 = BinaryHelper.htp(reader);
        BaseLength33 = BinaryHelper.htp(reader);
        BaseOffset34 = BinaryHelper.htp(reader);
        BaseLength34 = BinaryHelper.htp(reader);
        BaseOffset35 = BinaryHelper.htp(reader);
        BaseLength35 = BinaryHelper.htp(reader);
        BaseOffset36 = BinaryHelper.htp(reader);
        BaseLength36 = BinaryHelper.htp(reader);
        BaseOffset37 = BinaryHelper.htp(reader);
        BaseLength37 = BinaryHelper.htp(reader);
        BaseOffset38 = BinaryHelper.htp(reader);
        BaseLength38 = BinaryHelper.htp(reader);
        BaseOffset39 = BinaryHelper.htp(reader);
        BaseLength39 = BinaryHelper.htp(reader);
        BaseOffset40 = BinaryHelper.htp(reader);
        BaseLength40 = BinaryHelper.htp(reader);
        BaseOffset41 = BinaryHelper.htp(reader);
        BaseLength41 = BinaryHelper.htp(reader);
        BaseOffset42 = BinaryHelper.htp(reader);
        BaseLength42 = BinaryHelper.htp(reader);
        BaseOffset43 = BinaryHelper.htp(reader);
        BaseLength43 = BinaryHelper.htp(reader);
        BaseOffset44 = BinaryHelper.htp(reader);
        BaseLength44 = BinaryHelper.htp(reader);
        BaseOffset45 = BinaryHelper.htp(reader);
        BaseLength45 = BinaryHelper.htp(reader);
        BaseOffset46 = BinaryHelper.htp(reader);
        BaseLength46 = BinaryHelper.htp(reader);
        BaseOffset47 = BinaryHelper.htp(reader);
        BaseLength47 = BinaryHelper.htp(reader);
        BaseOffset48 = BinaryHelper.htp(reader);
        BaseLength48 = BinaryHelper.htp(reader);
        BaseOffset49 = BinaryHelper.htp(reader);
        BaseLength49 = BinaryHelper.htp(reader);
        BaseOffset50 = BinaryHelper.htp(reader);
        BaseLength50 = BinaryHelper.htp(reader);
        BaseOffset51 = BinaryHelper.htp(reader);
        BaseLength51 = BinaryHelper.htp(reader);
        BaseOffset52 = BinaryHelper.htp(reader);
        BaseLength52 = BinaryHelper.htp(reader);
        BaseOffset53 = BinaryHelper.htp(reader);
        BaseLength53 = BinaryHelper.htp(reader);
        BaseOffset54 = BinaryHelper.htp(reader);
        BaseLength54 = BinaryHelper.htp(reader);
        BaseOffset55 = BinaryHelper.htp(reader);
        BaseLength55 = BinaryHelper.htp(reader);
        BaseOffset56 = BinaryHelper.htp(reader);
        BaseLength56 = BinaryHelper.htp(reader);
        BaseOffset57 = BinaryHelper.htp(reader);
        BaseLength57 = BinaryHelper.htp(reader);
        BaseOffset58 = BinaryHelper.htp(reader);
        BaseLength58 = BinaryHelper.htp(reader);
        BaseOffset59 = BinaryHelper.htp(reader);
        BaseLength59 = BinaryHelper.htp(reader);
        BaseOffset60 = BinaryHelper.htp(reader);
        BaseLength60 = BinaryHelper.htp(reader);
        BaseOffset61 = BinaryHelper.htp(reader);
        BaseLength61 = BinaryHelper.htp(reader);
        BaseOffset62 = BinaryHelper.htp(reader);
        BaseLength62 = BinaryHelper.htp(reader);
        BaseOffset63 = BinaryHelper.htp(reader);
        BaseLength63 = BinaryHelper.htp(reader);
        BaseOffset64 = BinaryHelper.htp(reader);
        BaseLength64 = BinaryHelper.htp(reader);
        BaseOffset65 = BinaryHelper.htp(reader);
        BaseLength65 = BinaryHelper.htp(reader);
        BaseOffset66 = BinaryHelper.htp(reader);
        BaseLength66 = BinaryHelper.htp(reader);
        BaseOffset67 = BinaryHelper.htp(reader);
        BaseLength67 = BinaryHelper.htp(reader);
        BaseOffset68 = BinaryHelper.htp(reader);
        BaseLength68 = BinaryHelper.htp(reader);
        BaseOffset69 = BinaryHelper.htp(reader);
        BaseLength69 = BinaryHelper.htp(reader);
        BaseOffset70 = BinaryHelper.htp(reader);
        BaseLength70 = BinaryHelper.htp(reader);
        BaseOffset71 = BinaryHelper.htp(reader);
        BaseLength71 = BinaryHelper.htp(reader);
        BaseOffset72 = BinaryHelper.htp(reader);
        BaseLength72 = BinaryHelper.htp(reader);
        BaseOffset73 = BinaryHelper.htp(reader);
        BaseLength73 = BinaryHelper.htp(reader);
        BaseOffset74 = BinaryHelper.htp(reader);
        BaseLength74 = BinaryHelper.htp(reader);
        BaseOffset75 = BinaryHelper.htp(reader);
        BaseLength75 = BinaryHelper.htp(reader);
        BaseOffset76 = BinaryHelper.htp(reader);
        BaseLength76 = BinaryHelper.htp(reader);
        BaseOffset77 = BinaryHelper.htp(reader);
        BaseLength77 = BinaryHelper.htp(reader);
        BaseOffset78 = BinaryHelper.htp(reader);
        BaseLength78 = BinaryHelper.htp(reader);
        BaseOffset79 = BinaryHelper.htp(reader);
        BaseLength79 = BinaryHelper.htp(reader);
        BaseOffset80 = BinaryHelper.htp(reader);
        BaseLength80 = BinaryHelper.htp(reader);
        BaseOffset81 = BinaryHelper.htp(reader);
        BaseLength81 = BinaryHelper.htp(reader);
        BaseOffset82 = BinaryHelper.htp(reader);
        BaseLength82 = BinaryHelper.htp(reader);
        BaseOffset83 = BinaryHelper.htp(reader);
        BaseLength83 = BinaryHelper.htp(reader);
        BaseOffset84 = BinaryHelper.htp(reader);
        BaseLength84 = BinaryHelper.htp(reader);
        BaseOffset85 = BinaryHelper.htp(reader);
        BaseLength85 = BinaryHelper.htp(reader);
        BaseOffset86 = BinaryHelper.htp(reader);
        BaseLength86 = BinaryHelper.htp(reader);
        BaseOffset87 = BinaryHelper.htp(reader);
        BaseLength87 = BinaryHelper.htp(reader);
        BaseOffset88 = BinaryHelper.htp(reader);
        BaseLength88 = BinaryHelper.htp(reader);
        BaseOffset89 = BinaryHelper.htp(reader);
        BaseLength89 = BinaryHelper.htp(reader);
        BaseOffset90 = BinaryHelper.htp(reader);
        BaseLength90 = BinaryHelper.htp(reader);
        BaseOffset91 = BinaryHelper.htp(reader);
        BaseLength91 = BinaryHelper.htp(reader);
        // The last pair of the base table. Any extension table for the current version starts
        // right after BaseLength92.
        BaseOffset92 = BinaryHelper.htp(reader);
        BaseLength92 = BinaryHelper.htp(reader);
    }
    /// <summary>
    /// Mirrors ReadBaseOffsets, writing each offset and then its length for pairs 00 to 92. Any
    /// change to the count or order of pairs must be made in both methods.
    /// </summary>
    private void WriteBaseOffsets(System.IO.BinaryWriter writer)
    {
        // Offsets are written with their current values, so any ShiftOffsets call made before
        // Write is reflected here.
        BinaryHelper.hto(writer, BaseOffset00);
        BinaryHelper.hto(writer, BaseLength00);
        BinaryHelper.hto(writer, BaseOffset01);
        BinaryHelper.hto(writer, BaseLength01);
        BinaryHelper.hto(writer, BaseOffset02);
        BinaryHelper.hto(writer, BaseLength02);
        BinaryHelper.hto(writer, BaseOffset03);
        BinaryHelper.hto(writer, BaseLength03);
        BinaryHelper.hto(writer, BaseOffset04);
        BinaryHelper.hto(writer, BaseLength04);
        BinaryHelper.hto(writer, BaseOffset05);
        BinaryHelper.hto(writer, BaseLength05);
        BinaryHelper.hto(writer, BaseOffset06);
        BinaryHelper.hto(writer, BaseLength06);
        BinaryHelper.hto(writer, BaseOffset07);
        BinaryHelper.hto(writer, BaseLength07);
        BinaryHelper.hto(writer, BaseOffset08);
        BinaryHelper.hto(writer, BaseLength08);
        BinaryHelper.hto(writer, BaseOffset09);
        BinaryHelper.hto(writer, BaseLength09);
        BinaryHelper.hto(writer, BaseOffset10);
        BinaryHelper.hto(writer, BaseLength10);
        BinaryHelper.hto(writer, BaseOffset11);
        BinaryHelper.hto(writer, BaseLength11);
        BinaryHelper.hto(writer, BaseOffset12);
        BinaryHelper.hto(writer, BaseLength12);
        BinaryHelper.hto(writer, BaseOffset13);
        BinaryHelper.hto(writer, BaseLength13);
        BinaryHelper.hto(writer, BaseOffset14);
        BinaryHelper.hto(writer, BaseLength14);
        BinaryHelper.hto(writer, BaseOffset15);
        BinaryHelper.hto(writer, BaseLength15);
        BinaryHelper.hto(writer, BaseOffset16);
        BinaryHelper.hto(writer, BaseLength16);
        BinaryHelper.hto(writer, BaseOffset17);
        BinaryHelper.hto(writer, BaseLength17);
        BinaryHelper.hto(writer, BaseOffset18);
        BinaryHelper.hto(writer, BaseLength18);
        BinaryHelper.hto(writer, BaseOffset19);
        BinaryHelper.hto(writer, BaseLength19);
        BinaryHelper.hto(writer, BaseOffset20);
        BinaryHelper.hto(writer, BaseLength20);
        BinaryHelper.hto(writer, BaseOffset21);
        BinaryHelper.hto(writer, BaseLength21);
        BinaryHelper.hto(writer, BaseOffset22);
        BinaryHelper.hto(writer, BaseLength22);
        BinaryHelper.hto(writer, BaseOffset23);
        BinaryHelper.hto(writer, BaseLength23);
        BinaryHelper.hto(writer, BaseOffset24);
        BinaryHelper.hto(writer, BaseLength24);
        BinaryHelper.hto(writer, BaseOffset25);
        BinaryHelper.hto(writer, BaseLength25);
        BinaryHelper.hto(writer, BaseOffset26);
        BinaryHelper.hto(writer, BaseLength26);
        BinaryHelper.hto(writer, BaseOffset27);
        BinaryHelper.hto(writer, BaseLength27);
        BinaryHelper.hto(writer, BaseOffset28);
        BinaryHelper.hto(writer, BaseLength28);
        BinaryHelper.hto(writer, BaseOffset29);
        BinaryHelper.hto(writer, BaseLength29);
        BinaryHelper.hto(writer, BaseOffset30);
        BinaryHelper.hto(writer, BaseLength30);
        BinaryHelper.hto(writer, BaseOffset31);
        BinaryHelper.hto(writer, BaseLength31);
        BinaryHelper.hto(writer, BaseOffset32);
        BinaryHelper.hto(writer, BaseLength32);
        BinaryHelper.hto(writer, BaseOffset33);
        BinaryHelper.hto(writer, BaseLength33);
        BinaryHelper.hto(writer, BaseOffset34);
        BinaryHelper.hto(writer, BaseLength34);
        BinaryHelper.hto(writer, BaseOffset35);
        BinaryHelper.hto(writer, BaseLength35);
        BinaryHelper.hto(writer, BaseOffset36);
        BinaryHelper.hto(writer, BaseLength36);
        BinaryHelper.hto(writer, BaseOffset37);
        BinaryHelper.hto(writer, BaseLength37);
        BinaryHelper.hto(writer, BaseOffset38);
        BinaryHelper.hto(writer, BaseLength38);
        BinaryHelper.hto(writer, BaseOffset39);
        BinaryHelper.hto(writer, BaseLength39);
        BinaryHelper.hto(writer, BaseOffset40);
        BinaryHelper.hto(writer, BaseLength40);
        BinaryHelper.hto(writer, BaseOffset41);
        BinaryHelper.hto(writer, BaseLength41);
        BinaryHelper.hto(writer, BaseOffset42);
        BinaryHelper.hto(writer, BaseLength42);
        BinaryHelper.hto(writer, BaseOffset43);
        BinaryHelper.hto(writer, BaseLength43);
        BinaryHelper.hto(writer, BaseOffset44);
        BinaryHelper.hto(writer, BaseLength44);
        BinaryHelper.hto(writer, BaseOffset45);
        BinaryHelper.hto(writer, BaseLength45);
        BinaryHelper.hto(writer, BaseOffset46);
        BinaryHelper.hto(writer, BaseLength46);
        BinaryHelper.hto(writer, BaseOffset47);
        BinaryHelper.hto(writer, BaseLength47);
        BinaryHelper.hto(writer, BaseOffset48);
        BinaryHelper.hto(writer, BaseLength48);
        BinaryHelper.hto(writer, BaseOffset49);
        BinaryHelper.hto(writer, BaseLength49);
        BinaryHelper.hto(writer, BaseOffset50);
        BinaryHelper.hto(writer, BaseLength50);
        BinaryHelper.hto(writer, BaseOffset51);
        BinaryHelper.hto(writer, BaseLength51);
        BinaryHelper.hto(writer, BaseOffset52);
        BinaryHelper.hto(writer, BaseLength52);
        BinaryHelper.hto(writer, BaseOffset53);
        BinaryHelper.hto(writer, BaseLength53);
        BinaryHelper.hto(writer, BaseOffset54);
        BinaryHelper.hto(writer, BaseLength54);
        BinaryHelper.hto(writer, BaseOffset55);
        BinaryHelper.hto(writer, BaseLength55);
        BinaryHelper.hto(writer, BaseOffset56);
        BinaryHelper.hto(writer, BaseLength56);
        BinaryHelper.hto(writer, BaseOffset57);
        BinaryHelper.hto(writer, BaseLength57);
        BinaryHelper.hto(writer, BaseOffset58);
        BinaryHelper.hto(writer, BaseLength58);
        BinaryHelper.hto(writer, BaseOffset59);
        BinaryHelper.hto(writer, BaseLength59);
        BinaryHelper.hto(writer, BaseOffset60);
        BinaryHelper.hto(writer, BaseLength60);
        BinaryHelper.hto(writer, BaseOffset61);
        BinaryHelper.hto(writer, BaseLength61);
        BinaryHelper.hto(writer, BaseOffset62);
        BinaryHelper.hto(writer, BaseLength62);
        BinaryHelper.hto(writer, BaseOffset63);
        BinaryHelper.hto(writer, BaseLength63);
        BinaryHelper.hto(writer, BaseOffset64);
        BinaryHelper.hto(writer, BaseLength64);
        BinaryHelper.hto(writer, BaseOffset65);
        BinaryHelper.hto(writer, BaseLength65);
        BinaryHelper.hto(writer, BaseOffset66);
        BinaryHelper.hto(writer, BaseLength66);
        BinaryHelper.hto(writer, BaseOffset67);
        BinaryHelper.hto(writer, BaseLength67);
        BinaryHelper.hto(writer, BaseOffset68);
        BinaryHelper.hto(writer, BaseLength68);
        BinaryHelper.hto(writer, BaseOffset69);
        BinaryHelper.hto(writer, BaseLength69);
        BinaryHelper.hto(writer, BaseOffset70);
        BinaryHelper.hto(writer, BaseLength70);
        BinaryHelper.hto(writer, BaseOffset71);
        BinaryHelper.hto(writer, BaseLength71);
        BinaryHelper.hto(writer, BaseOffset72);
        BinaryHelper.hto(writer, BaseLength72);
        BinaryHelper.hto(writer, BaseOffset73);
        BinaryHelper.hto(writer, BaseLength73);
        BinaryHelper.hto(writer, BaseOffset74);
        BinaryHelper.hto(writer, BaseLength74);
        BinaryHelper.hto(writer, BaseOffset75);
        BinaryHelper.hto(writer, BaseLength75);
        BinaryHelper.hto(writer, BaseOffset76);
        BinaryHelper.hto(writer, BaseLength76);
        BinaryHelper.hto(writer, BaseOffset77);
        BinaryHelper.hto(writer, BaseLength77);
        BinaryHelper.hto(writer, BaseOffset78);
        BinaryHelper.hto(writer, BaseLength78);
        BinaryHelper.hto(writer, BaseOffset79);
        BinaryHelper.hto(writer, BaseLength79);
        BinaryHelper.hto(writer, BaseOffset80);
        BinaryHelper.hto(writer, BaseLength80);
        BinaryHelper.hto(writer, BaseOffset81);
        BinaryHelper.hto(writer, BaseLength81);
        BinaryHelper.hto(writer, BaseOffset82);
        BinaryHelper.hto(writer, BaseLength82);
        BinaryHelper.hto(writer, BaseOffset83);
        BinaryHelper.hto(writer, BaseLength83);
        BinaryHelper.hto(writer, BaseOffset84);
        BinaryHelper.hto(writer, BaseLength84);
        BinaryHelper.hto(writer, BaseOffset85);
        BinaryHelper.hto(writer, BaseLength85);
        BinaryHelper.hto(writer, BaseOffset86);
        BinaryHelper.hto(writer, BaseLength86);
        BinaryHelper.hto(writer, BaseOffset87);
        BinaryHelper.hto(writer, BaseLength87);
        BinaryHelper.hto(writer, BaseOffset88);
        BinaryHelper.hto(writer, BaseLength88);
        BinaryHelper.hto(writer, BaseOffset89);
        BinaryHelper.hto(writer, BaseLength89);
        BinaryHelper.hto(writer, BaseOffset90);
        BinaryHelper.hto(writer, BaseLength90);
        BinaryHelper.hto(writer, BaseOffset91);
        BinaryHelper.hto(writer, BaseLength91);
        BinaryHelper.hto(writer, BaseOffset92);
        BinaryHelper.hto(writer, BaseLength92);
    }
    /// <summary>
    /// Reads the first optional table, which Read calls only when Version2 is 217 or above. It has
    /// 15 offset/length pairs, numbered 00 to 14, interleaved the same way as the base table.
    /// </summary>
    private void ReadExtension1(System.IO.BinaryReader reader)
    {
        Ext1Offset00 = BinaryHelper.htp(reader);
        Ext1Length00 = BinaryHelper.htp(reader);
        Ext1Offset01 = BinaryHelper.htp(reader);
        Ext1Length01 = BinaryHelper.htp(reader);
        Ext1Offset02 = BinaryHelper.htp(reader);
        Ext1Length02 = BinaryHelper.htp(reader);
        Ext1Offset03 = BinaryHelper.htp(reader);
        Ext1Length03 = BinaryHelper.htp(reader);
        Ext1Offset04 = BinaryHelper.htp(reader);
        Ext1Length04 = BinaryHelper.htp(reader);
        Ext1Offset05 = BinaryHelper.htp(reader);
        Ext1Length05 = BinaryHelper.htp(reader);
        Ext1Offset06 = BinaryHelper.htp(reader);
        Ext1Length06 = BinaryHelper.htp(reader);
        Ext1Offset07 = BinaryHelper.htp(reader);
        Ext1Length07 = BinaryHelper.htp(reader);
        Ext1Offset08 = BinaryHelper.htp(reader);
        Ext1Length08 = BinaryHelper.htp(reader);
        Ext1Offset09 = BinaryHelper.htp(reader);
        Ext1Length09 = BinaryHelper.htp(reader);
        Ext1Offset10 = BinaryHelper.htp(reader);
        Ext1Length10 = BinaryHelper.htp(reader);
        Ext1Offset11 = BinaryHelper.htp(reader);
        Ext1Length11 = BinaryHelper.htp(reader);
        Ext1Offset12 = BinaryHelper.htp(reader);
        Ext1Length12 = BinaryHelper.htp(reader);
        Ext1Offset13 = BinaryHelper.htp(reader);
        Ext1Length13 = BinaryHelper.htp(reader);
        Ext1Offset14 = BinaryHelper.htp(reader);
        Ext1Length14 = BinaryHelper.htp(reader);
    }
    /// <summary>
    /// Mirrors ReadExtension1. Write calls it only when Version2 is 217 or above, so values held in
    /// these fields are not written for lower versions.
    /// </summary>
    private void WriteExtension1(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hto(writer, Ext1Offset00);
        BinaryHelper.hto(writer, Ext1Length00);
        BinaryHelper.hto(writer, Ext1Offset01);
        BinaryHelper.hto(writer, Ext1Length01);
        BinaryHelper.hto(writer, Ext1Offset02);
        BinaryHelper.hto(writer, Ext1Length02);
        BinaryHelper.hto(writer, Ext1Offset03);
        BinaryHelper.hto(writer, Ext1Length03);
        BinaryHelper.hto(writer, Ext1Offset04);
        BinaryHelper.hto(writer, Ext1Length04);
        BinaryHelper.hto(writer, Ext1Offset05);
        BinaryHelper.hto(writer, Ext1Length05);
        BinaryHelper.hto(writer, Ext1Offset06);
        BinaryHelper.hto(writer, Ext1Length06);
        BinaryHelper.hto(writer, Ext1Offset07);
        BinaryHelper.hto(writer, Ext1Length07);
        BinaryHelper.hto(writer, Ext1Offset08);
        BinaryHelper.hto(writer, Ext1Length08);
        BinaryHelper.hto(writer, Ext1Offset09);
        BinaryHelper.hto(writer, Ext1Length09);
        BinaryHelper.hto(writer, Ext1Offset10);
        BinaryHelper.hto(writer, Ext1Length10);
        BinaryHelper.hto(writer, Ext1Offset11);
        BinaryHelper.hto(writer, Ext1Length11);
        BinaryHelper.hto(writer, Ext1Offset12);
        BinaryHelper.hto(writer, Ext1Length12);
        BinaryHelper.hto(writer, Ext1Offset13);
        BinaryHelper.hto(writer, Ext1Length13);
        BinaryHelper.hto(writer, Ext1Offset14);
        BinaryHelper.hto(writer, Ext1Length14);
    }
    /// <summary>
    /// Reads the second optional table, which Read calls when Version2 is 257 or above. It has 28
    /// interleaved offset/length pairs, numbered 00 to 27, and follows Extension1 in the stream.
    /// </summary>
    private void ReadExtension2(System.IO.BinaryReader reader)
    {
        Ext2Offset00 = BinaryHelper.htp(reader);
        Ext2Length00 = BinaryHelper.htp(reader);
        Ext2Offset01 = BinaryHelper.htp(reader);
        Ext2Length01 = BinaryHelper.htp(reader);
        Ext2Offset02 = BinaryHelper.htp(reader);
        Ext2Length02 = BinaryHelper.htp(reader);
        Ext2Offset03 = BinaryHelper.htp(reader);
        Ext2Length03 = BinaryHelper.htp(reader);
        Ext2Offset04 = BinaryHelper.htp(reader);
        Ext2Length04 = BinaryHelper.htp(reader);
        Ext2Offset05 = BinaryHelper.htp(reader);
        Ext2Length05 = BinaryHelper.htp(reader);
        Ext2Offset06 = BinaryHelper.htp(reader);
        Ext2Length06 = BinaryHelper.htp(reader);
        Ext2Offset07 = BinaryHelper.htp(reader);
        Ext2Length07 = BinaryHelper.htp(reader);
        Ext2Offset08 = BinaryHelper.htp(reader);
        Ext2Length08 = BinaryHelper.htp(reader);
        Ext2Offset09 = BinaryHelper.htp(reader);
        Ext2Length09 = BinaryHelper.htp(reader);
        Ext2Offset10 = BinaryHelper.htp(reader);
        Ext2Length10 = BinaryHelper.htp(reader);
        Ext2Offset11 = BinaryHelper.htp(reader);
        Ext2Length11 = BinaryHelper.htp(reader);
        Ext2Offset12 = BinaryHelper.htp(reader);
        Ext2Length12 = BinaryHelper.htp(reader);
        Ext2Offset13 = BinaryHelper.htp(reader);
        Ext2Length13 = BinaryHelper.htp(reader);
        Ext2Offset14 = BinaryHelper.htp(reader);
        Ext2Length14 = BinaryHelper.htp(reader);
        Ext2Offset15 = BinaryHelper.htp(reader);
        Ext2Length15 = BinaryHelper.htp(reader);
        Ext2Offset16 = BinaryHelper.htp(reader);
        Ext2Length16 = BinaryHelper.htp(reader);
        Ext2Offset17 = BinaryHelper.htp(reader);
        Ext2Length17 = BinaryHelper.htp(reader);
        Ext2Offset18 = BinaryHelper.htp(reader);
        Ext2Length18 = BinaryHelper.htp(reader);
        Ext2Offset19 = BinaryHelper.htp(reader);
        Ext2Length19 = BinaryHelper.htp(reader);
        Ext2Offset20 = BinaryHelper.htp(reader);
        Ext2Length20 = BinaryHelper.htp(reader);
        Ext2Offset21 = BinaryHelper.htp(reader);
        Ext2Length21 = BinaryHelper.htp(reader);
        Ext2Offset22 = BinaryHelper.htp(reader);
        Ext2Length22 = BinaryHelper.htp(reader);
        Ext2Offset23 = BinaryHelper.htp(reader);
        Ext2Length23 = BinaryHelper.htp(reader);
        Ext2Offset24 = BinaryHelper.htp(reader);
        Ext2Length24 = BinaryHelper.htp(reader);
        Ext2Offset25 = BinaryHelper.htp(reader);
        Ext2Length25 = BinaryHelper.htp(reader);
        Ext2Offset26 = BinaryHelper.htp(reader);
        Ext2Length26 = BinaryHelper.htp(reader);
        Ext2Offset27 = BinaryHelper.htp(reader);
        Ext2Length27 = BinaryHelper.htp(reader);
    }
    /// <summary>
    /// Mirrors ReadExtension2 pair for pair. ShiftOffsets does not adjust these offsets, so they
    /// are written exactly as last read or assigned.
    /// </summary>
    private void WriteExtension2(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hto(writer, Ext2Offset00);
        BinaryHelper.hto(writer, Ext2Length00);
        BinaryHelper.hto(writer, Ext2Offset01);
        BinaryHelper.hto(writer, Ext2Length01);
        BinaryHelper.hto(writer, Ext2Offset02);
        BinaryHelper.hto(writer, Ext2Length02);
        BinaryHelper.hto(writer, Ext2Offset03);
        BinaryHelper.hto(writer, Ext2Length03);
        BinaryHelper.hto(writer, Ext2Offset04);
        BinaryHelper.hto(writer, Ext2Length04);
        BinaryHelper.hto(writer, Ext2Offset05);
        BinaryHelper.hto(writer, Ext2Length05);
        BinaryHelper.hto(writer, Ext2Offset06);
        BinaryHelper.hto(writer, Ext2Length06);
        BinaryHelper.hto(writer, Ext2Offset07);
        BinaryHelper.hto(writer, Ext2Length07);
        BinaryHelper.hto(writer, Ext2Offset08);
        BinaryHelper.hto(writer, Ext2Length08);
        BinaryHelper.hto(writer, Ext2Offset09);
        BinaryHelper.hto(writer, Ext2Length09);
        BinaryHelper.hto(writer, Ext2Offset10);
        BinaryHelper.hto(writer, Ext2Length10);
        BinaryHelper.hto(writer, Ext2Offset11);
        BinaryHelper.hto(writer, Ext2Length11);
        BinaryHelper.hto(writer, Ext2Offset12);
        BinaryHelper.hto(writer, Ext2Length12);
        BinaryHelper.hto(writer, Ext2Offset13);
        BinaryHelper.hto(writer, Ext2Length13);
        BinaryHelper.hto(writer, Ext2Offset14);
        BinaryHelper.hto(writer, Ext2Length14);
        BinaryHelper.hto(writer, Ext2Offset15);
        BinaryHelper.hto(writer, Ext2Length15);
        BinaryHelper.hto(writer, Ext2Offset16);
        BinaryHelper.hto(writer, Ext2Length16);
        BinaryHelper.hto(writer, Ext2Offset17);
        BinaryHelper.hto(writer, Ext2Length17);
        BinaryHelper.hto(writer, Ext2Offset18);
        BinaryHelper.hto(writer, Ext2Length18);
        BinaryHelper.hto(writer, Ext2Offset19);
        BinaryHelper.hto(writer, Ext2Length19);
        BinaryHelper.hto(writer, Ext2Offset20);
        BinaryHelper.hto(writer, Ext2Length20);
        BinaryHelper.hto(writer, Ext2Offset21);
        BinaryHelper.hto(writer, Ext2Length21);
        BinaryHelper.hto(writer, Ext2Offset22);
        BinaryHelper.hto(writer, Ext2Length22);
        BinaryHelper.hto(writer, Ext2Offset23);
        BinaryHelper.hto(writer, Ext2Length23);
        BinaryHelper.hto(writer, Ext2Offset24);
        BinaryHelper.hto(writer, Ext2Length24);
        BinaryHelper.hto(writer, Ext2Offset25);
        BinaryHelper.hto(writer, Ext2Length25);
        BinaryHelper.hto(writer, Ext2Offset26);
        BinaryHelper.hto(writer, Ext2Length26);
        BinaryHelper.hto(writer, Ext2Offset27);
        BinaryHelper.hto(writer, Ext2Length27);
    }
    /// <summary>
    /// Reads the third optional table, which Read calls when Version2 is 268 or above. It has 28
    /// interleaved offset/length pairs, numbered 00 to 27, the same count and order as Extension2,
    /// and it follows that table in the stream.
    /// </summary>
    private void ReadExtension3(System.IO.BinaryReader reader)
    {
        Ext3Offset00 = BinaryHelper.htp(reader);
        Ext3Length00 = BinaryHelper.htp(reader);
        Ext3Offset01 = BinaryHelper.htp(reader);
        Ext3Length01 = BinaryHelper.htp(reader);
        Ext3Offset02 = BinaryHelper.htp(reader);
        Ext3Length02 = BinaryHelper.htp(reader);
        Ext3Offset03 = BinaryHelper.htp(reader);
        Ext3Length03 = BinaryHelper.htp(reader);
        Ext3Offset04 = BinaryHelper.htp(reader);
        Ext3Length04 = BinaryHelper.htp(reader);
        Ext3Offset05 = BinaryHelper.htp(reader);
        Ext3Length05 = BinaryHelper.htp(reader);
        Ext3Offset06 = BinaryHelper.htp(reader);
        Ext3Length06 = BinaryHelper.htp(reader);
        Ext3Offset07 = BinaryHelper.htp(reader);
        Ext3Length07 = BinaryHelper.htp(reader);
        Ext3Offset08 = BinaryHelper.htp(reader);
        Ext3Length08 = BinaryHelper.htp(reader);
        Ext3Offset09 = BinaryHelper.htp(reader);
        Ext3Length09 = BinaryHelper.htp(reader);
        Ext3Offset10 = BinaryHelper.htp(reader);
        Ext3Length10 = BinaryHelper.htp(reader);
        Ext3Offset11 = BinaryHelper.htp(reader);
        Ext3Length11 = BinaryHelper.htp(reader);
        Ext3Offset12 = BinaryHelper.htp(reader);
        Ext3Length12 = BinaryHelper.htp(reader);
        Ext3Offset13 = BinaryHelper.htp(reader);
        Ext3Length13 = BinaryHelper.htp(reader);
        Ext3Offset14 = BinaryHelper.htp(reader);
        Ext3Length14 = BinaryHelper.htp(reader);
        Ext3Offset15 = BinaryHelper.htp(reader);
        Ext3Length15 = BinaryHelper.htp(reader);
        Ext3Offset16 = BinaryHelper.htp(reader);
        Ext3Length16 = BinaryHelper.htp(reader);
        Ext3Offset17 = BinaryHelper.htp(reader);
        Ext3Length17 = BinaryHelper.htp(reader);
        Ext3Offset18 = BinaryHelper.htp(reader);
        Ext3Length18 = BinaryHelper.htp(reader);
        Ext3Offset19 = BinaryHelper.htp(reader);
        Ext3Length19 = BinaryHelper.htp(reader);
        Ext3Offset20 = BinaryHelper.htp(reader);
        Ext3Length20 = BinaryHelper.htp(reader);
        Ext3Offset21 = BinaryHelper.htp(reader);
        Ext3Length21 = BinaryHelper.htp(reader);
        Ext3Offset22 = BinaryHelper.htp(reader);
        Ext3Length22 = BinaryHelper.htp(reader);
        Ext3Offset23 = BinaryHelper.htp(reader);
        Ext3Length23 = BinaryHelper.htp(reader);
        Ext3Offset24 = BinaryHelper.htp(reader);
        Ext3Length24 = BinaryHelper.htp(reader);
        Ext3Offset25 = BinaryHelper.htp(reader);
        Ext3Length25 = BinaryHelper.htp(reader);
        Ext3Offset26 = BinaryHelper.htp(reader);
        Ext3Length26 = BinaryHelper.htp(reader);
        Ext3Offset27 = BinaryHelper.htp(reader);
        Ext3Length27 = BinaryHelper.htp(reader);
    }
    /// <summary>
    /// Mirrors ReadExtension3 with the same 28 pairs in the same order. It runs only when Write
    /// sees Version2 at 268 or above.
    /// </summary>
    private void WriteExtension3(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hto(writer, Ext3Offset00);
        BinaryHelper.hto(writer, Ext3Length00);
        BinaryHelper.hto(writer, Ext3Offset01);
        BinaryHelper.hto(writer, Ext3Length01);
        BinaryHelper.hto(writer, Ext3Offset02);
        BinaryHelper.hto(writer, Ext3Length02);
        BinaryHelper.hto(writer, Ext3Offset03);
        BinaryHelper.hto(writer, Ext3Length03);
        BinaryHelper.hto(writer, Ext3Offset04);
        BinaryHelper.hto(writer, Ext3Length04);
        BinaryHelper.hto(writer, Ext3Offset05);
        BinaryHelper.hto(writer, Ext3Length05);
        BinaryHelper.hto(writer, Ext3Offset06);
        BinaryHelper.hto(writer, Ext3Length06);
        BinaryHelper.hto(writer, Ext3Offset07);
        BinaryHelper.hto(writer, Ext3Length07);
        BinaryHelper.hto(writer, Ext3Offset08);
        BinaryHelper.hto(writer, Ext3Length08);
        BinaryHelper.hto(writer, Ext3Offset09);
        BinaryHelper.hto(writer, Ext3Length09);
        BinaryHelper.hto(writer, Ext3Offset10);
        BinaryHelper.hto(writer, Ext3Length10);
        BinaryHelper.hto(writer, Ext3Offset11);
        BinaryHelper.hto(writer, Ext3Length11);
        BinaryHelper.hto(writer, Ext3Offset12);
        BinaryHelper.hto(writer, Ext3Length12);
        BinaryHelper.hto(writer, Ext3Offset13);
        BinaryHelper.hto(writer, Ext3Length13);
        BinaryHelper.hto(writer, Ext3Offset14);
        BinaryHelper.hto(writer, Ext3Length14);
        BinaryHelper.hto(writer, Ext3Offset15);
        BinaryHelper.hto(writer, Ext3Length15);
        BinaryHelper.hto(writer, Ext3Offset16);
        BinaryHelper.hto(writer, Ext3Length16);
        BinaryHelper.hto(writer, Ext3Offset17);
        BinaryHelper.hto(writer, Ext3Length17);
        BinaryHelper.hto(writer, Ext3Offset18);
        BinaryHelper.hto(writer, Ext3Length18);
        BinaryHelper.hto(writer, Ext3Offset19);
        BinaryHelper.hto(writer, Ext3Length19);
        BinaryHelper.hto(writer, Ext3Offset20);
        BinaryHelper.hto(writer, Ext3Length20);
        BinaryHelper.hto(writer, Ext3Offset21);
        BinaryHelper.hto(writer, Ext3Length21);
        BinaryHelper.hto(writer, Ext3Offset22);
        BinaryHelper.hto(writer, Ext3Length22);
        BinaryHelper.hto(writer, Ext3Offset23);
        BinaryHelper.hto(writer, Ext3Length23);
        BinaryHelper.hto(writer, Ext3Offset24);
        BinaryHelper.hto(writer, Ext3Length24);
        BinaryHelper.hto(writer, Ext3Offset25);
        BinaryHelper.hto(writer, Ext3Length25);
        BinaryHelper.hto(writer, Ext3Offset26);
        BinaryHelper.hto(writer, Ext3Length26);
        BinaryHelper.hto(writer, Ext3Offset27);
        BinaryHelper.hto(writer, Ext3Length27);
    }
    /// <summary>
    /// Reads the trailing 152 bytes as an opaque array, only when Version2 is 274 or above. If the
    /// stream holds fewer bytes, ReadBytes returns what remains without throwing.
    /// </summary>
    private void ReadPadding(System.IO.BinaryReader reader)
    {
        Padding = reader.ReadBytes(152);
    }
    /// <summary>
    /// Writes Padding back as stored, so its length directly sets where the written block ends.
    /// Padding must not be null when this runs.
    /// </summary>
    private void WritePadding(System.IO.BinaryWriter writer)
    {
        writer.Write(Padding);
    }

    #endregion
}
