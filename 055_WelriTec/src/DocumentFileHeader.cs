/*
 * Reads and writes a fixed-order binary header. The header holds an identifier, a nested record
 * and block, a packed flags word, an options block, several 32-bit and 16-bit values, and reserved
 * areas. ReadFrom and WriteTo walk the same field sequence through BinaryStreamHelper, so the two
 * line up byte for byte, except that reserved areas are discarded on read and written as zeros. On
 * read, the flags word is split into a counter, a proof state and separate saved bits. WriteTo
 * rebuilds the word from those saved values, not from the live flags field.
 */
using System.IO;
using WelriTec;

internal class DocumentFileHeader
{
    private ushort identifier;
    private PackedRecord record;
    private FileHeaderBlock block;
    /// <summary>
    /// Packed word read through Counter and the FlagN properties; ReadFrom replaces it with the
    /// word from the stream.
    /// </summary>
    private ushort flags = 13426;
    private FileHeaderOptions options;
    private uint value1;
    private uint value2;
    private uint value3;
    /// <summary>
    /// Bits 0 and 1 hold ExtendedFlag0 and ExtendedFlag1, and bits 2 to 31 hold ExtendedValue.
    /// </summary>
    private uint extendedFlags;
    private uint value4;
    private ushort shortValue1;
    private ushort shortValue2;
    private uint value5;
    private uint value6;
    private ushort shortValue3;
    private ushort shortValue4 = 2;
    private ushort shortValue5;
    private ushort shortValue6;

    private RtfDocumentBuilder builder;
    /// <summary>
    /// Counter bits as last read. WriteTo shifts this back into bits 1 to 4, so setting Counter
    /// after ReadFrom does not change what is written.
    /// </summary>
    private int savedCounter;
    private ProofState proofState;

    /// <summary>
    /// Bits 7, 8, 9, 11, 12 and 13 as last read. WriteTo uses these, so changes made through Flag7
    /// or Flag9 to Flag13 after reading are not written. Bit 8 has no property and is carried only
    /// through savedFlag8.
    /// </summary>
    private bool savedFlag7;
    private bool savedFlag8;
    private bool savedFlag9;
    private bool savedFlag11;
    private bool savedFlag12;
    private bool savedFlag13;

    internal ushort Identifier
    {
        get { return identifier; }
        set { identifier = value; }
    }

    internal PackedRecord Record
    {
        // Created on first access, so ReadFrom and WriteTo can call into it without any prior
        // assignment; Block and Options follow the same pattern.
        get
        {
            if (record == null)
            {
                record = new PackedRecord();
            }
            return record;
        }
    }

    internal FileHeaderBlock Block
    {
        get
        {
            if (block == null)
            {
                block = new FileHeaderBlock();
            }
            return block;
        }
    }

    internal byte Counter
    {
        // Bits 1 to 4 of flags, a value from 0 to 15. Example: flags 0x0062 gives (0x0062 & 0x1E)
        // >> 1 = 1.
        get { return (byte)((flags & 0x1E) >> 1); }
        set { flags = (ushort)((flags & 0xFFE1) | (value << 1)); }
    }

    internal bool Flag5
    {
        get { return ((flags & 0x20) >> 5) != 0; }
        set { flags = (ushort)((flags & 0xFFDF) | ((value ? 1 : 0) << 5)); }
    }

    internal bool Flag6
    {
        get { return ((flags & 0x40) >> 6) != 0; }
        set { flags = (ushort)((flags & 0xFFBF) | ((value ? 1 : 0) << 6)); }
    }

    internal ProofState ProofState
    {
        // Set by ReadFrom from bits 5 and 6 and encoded by WriteTo; assigning it is what changes
        // those two bits in the written header.
        get { return proofState; }
        set { proofState = value; }
    }

    internal bool Flag7
    {
        get { return ((flags & 0x80) >> 7) != 0; }
        set { flags = (ushort)((flags & 0xFF7F) | ((value ? 1 : 0) << 7)); }
    }

    internal bool Flag9
    {
        get { return ((flags & 0x200) >> 9) != 0; }
        set { flags = (ushort)((flags & 0xFDFF) | ((value ? 1 : 0) << 9)); }
    }

    internal bool Flag10
    {
        get { return ((flags & 0x400) >> 10) != 0; }
        set { flags = (ushort)((flags & 0xFBFF) | ((value ? 1 : 0) << 10)); }
    }

    internal bool Flag11
    {
        get { return ((flags & 0x800) >> 11) != 0; }
        set { flags = (ushort)((flags & 0xF7FF) | ((value ? 1 : 0) << 11)); }
    }

    internal bool Flag12
    {
        get { return ((flags & 0x1000) >> 12) != 0; }
        set { flags = (ushort)((flags & 0xEFFF) | ((value ? 1 : 0) << 12)); }
    }

    internal bool Flag13
    {
        get { return ((flags & 0x2000) >> 13) != 0; }
        set { flags = (ushort)((flags & 0xDFFF) | ((value ? 1 : 0) << 13)); }
    }

    internal FileHeaderOptions Options
    {
        get
        {
            if (options == null)
            {
                options = new FileHeaderOptions();
            }

            return options;
        }
    }

    internal uint Value1
    {
        get { return value1; }
        set { value1 = value; }
    }

    internal uint Value2
    {
        get { return value2; }
        set { value2 = value; }
    }

    internal uint Value3
    {
        get { return value3; }
        set { value3 = value; }
    }

    internal bool ExtendedFlag0
    {
        get { return (extendedFlags & 1U) != 0U; }
        set { extendedFlags = (extendedFlags & 0xFFFFFFFE) | (uint)(value ? 1 : 0); }
    }

    internal bool ExtendedFlag1
    {
        get { return ((extendedFlags & 0x2) >> 1) != 0U; }
        set { extendedFlags = (extendedFlags & 0xFFFFFFFD) | (uint)((value ? 1 : 0) << 1); }
    }

    internal uint ExtendedValue
    {
        // Upper 30 bits. The setter shifts value left by 2, so its top two bits are lost; setting
        // 5 stores 20 in extendedFlags alongside the two low flag bits.
        get { return (extendedFlags & 0xFFFFFFFC) >> 2; }
        set { extendedFlags = (extendedFlags & 0x3) | (value << 2); }
    }

    internal uint Value4
    {
        get { return value4; }
        set { value4 = value; }
    }

    internal ushort ShortValue1
    {
        get { return shortValue1; }
        set { shortValue1 = value; }
    }

    internal ushort ShortValue2
    {
        get { return shortValue2; }
        set { shortValue2 = value; }
    }

    internal uint Value5
    {
        get { return value5; }
        set { value5 = value; }
    }

    internal uint Value6
    {
        get { return value6; }
        set { value6 = value; }
    }

    internal ushort ShortValue3
    {
        get { return shortValue3; }
        set { shortValue3 = value; }
    }

    internal ushort ShortValue4
    {
        get { return shortValue4; }
        set { shortValue4 = value; }
    }

    internal ushort ShortValue5
    {
        get { return shortValue5; }
        set { shortValue5 = value; }
    }

    internal ushort ShortValue6
    {
        get { return shortValue6; }
        set { shortValue6 = value; }
    }

    internal DocumentFileHeader(RtfDocumentBuilder builder)
    {
        this.builder = builder;
    }

    internal void ReadFrom(Stream stream)
    {
        // Field order here must mirror WriteTo exactly, since each nested object consumes its own
        // bytes before the next field is read.
        identifier = BinaryStreamHelper.ReadUInt16(stream);
        Record.ReadFrom(stream);
        Block.ReadFrom(stream);

        flags = BinaryStreamHelper.ReadUInt16(stream);

        // The raw word stays in flags, and the pieces WriteTo needs are copied out below.
        savedCounter = (flags & 0x1E) >> 1;

        // With bit 5 clear the state is None whatever bit 6 holds; with bit 5 set, bit 6 chooses
        // Clean over Spelled.
        if ((flags & 0x20) == 0)
        {
            proofState = ProofState.None;
        }
        else
        {
            if ((flags & 0x40) != 0)
            {
                proofState = ProofState.Clean;
            }
            else
            {
                proofState = ProofState.Spelled;
            }
        }

        this.savedFlag7 = (flags & 0x80) != 0;
        this.savedFlag8 = (flags & 0x100) != 0;
        this.savedFlag9 = (flags & 0x200) != 0;
        this.savedFlag11 = (flags & 0x800) != 0;
        this.savedFlag12 = (flags & 0x1000) != 0;
        this.savedFlag13 = (flags & 0x2000) != 0;
        // A 16-bit word after the flags is read and dropped; WriteTo emits 0 in its place.
        BinaryStreamHelper.ReadUInt16(stream);
        Options.ReadFrom(stream);
        value1 = BinaryStreamHelper.ReadUInt32(stream);
        value2 = BinaryStreamHelper.ReadUInt32(stream);
        value3 = BinaryStreamHelper.ReadUInt32(stream);
        extendedFlags = BinaryStreamHelper.ReadUInt32(stream);
        // Thirty reserved bytes are read into a scratch buffer and discarded; WriteTo writes
        // thirty zeros here.
        byte[] array = new byte[30];
        stream.Read(array, 0, array.Length);
        value4 = BinaryStreamHelper.ReadUInt32(stream);
        shortValue1 = BinaryStreamHelper.ReadUInt16(stream);
        shortValue2 = BinaryStreamHelper.ReadUInt16(stream);
        value5 = BinaryStreamHelper.ReadUInt32(stream);
        value6 = BinaryStreamHelper.ReadUInt32(stream);
        // Another reserved 32-bit value, discarded here and written as 0.
        BinaryStreamHelper.ReadUInt32(stream);
        shortValue3 = BinaryStreamHelper.ReadUInt16(stream);
        shortValue4 = BinaryStreamHelper.ReadUInt16(stream);
        shortValue5 = BinaryStreamHelper.ReadUInt16(stream);
        shortValue6 = BinaryStreamHelper.ReadUInt16(stream);
    }

    internal void WriteTo(Stream stream)
    {
        BinaryStreamHelper.Write(stream, identifier);
        Record.WriteTo(stream);
        Block.WriteTo(stream);

        // Rebuilds the flags word from the saved fields. Example: a read word of 0x0062 gives
        // savedCounter 1 and Clean, so num = 2 | 32 | 64 | 1024 = 0x0462. Bit 10 is set on every
        // write, and bits 0, 14 and 15 are always written as zero.
        int num = 0;

        num |= this.savedCounter << 1;

        // None writes neither bit, Clean writes bits 5 and 6, and any other state writes only bit
        // 5, matching the mapping in ReadFrom.
        num |= (proofState != ProofState.None ? 32 : 0);
        num |= (proofState == ProofState.Clean ? 64 : 0);

        num |= (this.savedFlag7 ? 128 : 0);
        num |= (this.savedFlag8 ? 256 : 0);
        num |= (this.savedFlag9 ? 512 : 0);
        num |= 1024;
        num |= (this.savedFlag11 ? 2048 : 0);
        num |= (this.savedFlag12 ? 4096 : 0);
        num |= (this.savedFlag13 ? 8192 : 0);

        BinaryStreamHelper.Write(stream, (ushort)num);
        BinaryStreamHelper.Write(stream, (ushort)0);
        Options.WriteTo(stream);
        BinaryStreamHelper.Write(stream, value1);
        BinaryStreamHelper.Write(stream, value2);
        BinaryStreamHelper.Write(stream, value3);
        BinaryStreamHelper.Write(stream, extendedFlags);
        byte[] buffer = new byte[30];
        stream.Write(buffer, 0, buffer.Length);
        BinaryStreamHelper.Write(stream, value4);
        BinaryStreamHelper.Write(stream, shortValue1);
        BinaryStreamHelper.Write(stream, shortValue2);
        BinaryStreamHelper.Write(stream, value5);
        BinaryStreamHelper.Write(stream, value6);
        BinaryStreamHelper.Write(stream, 0U);
        BinaryStreamHelper.Write(stream, shortValue3);
        BinaryStreamHelper.Write(stream, shortValue4);
        BinaryStreamHelper.Write(stream, shortValue5);
        BinaryStreamHelper.Write(stream, shortValue6);
    }
}
