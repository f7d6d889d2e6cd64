/*
 * Decodes a fixed binary record from a BinaryReader into private fields by reading 16-bit words,
 * 32-bit and 16-bit integers and three 4-byte arrays in one strict sequence. Packed words are
 * split into single-bit flags with ReadBit and into small unsigned fields with ReadBits. Both
 * count bit 0 as the least significant bit of a word that BinaryReader reads little-endian.
 * ReadContent consumes 84 bytes per call, so each read must keep its width and its place in the
 * sequence, or every field after it is read from the wrong offset.
 */
using System.IO;

internal class BitFieldRecord : SerializableBase
{
    private bool pnPBRft;
    private bool pnBidi;
    private bool pnpEmpty;
    private short pnChrship;
    private short pnChgp;
    private short pnLvl;
    private int iStartAt;
    private bool fNoRestart;
    private bool fLegal;
    private bool fNumStop;
    private bool fNumDisplay;
    private bool fTrailingSpace;
    private bool fNoNumInTableStyle;
    private bool fWord97;
    private bool fAnld;
    private bool fResolved;
    private bool iTypeFFN;
    private bool fWord6CustomMark;
    private bool fFormatChangeLVL;
    private bool fRemoved;
    private bool fUpe;
    private bool fAutoSpaceDE;
    private bool fRightSpace;
    private bool fRightNoSpace;
    private bool fCheckedCustomTabs;
    private bool fLStyleRef;
    private bool reserver11;
    private bool fReset;
    private bool fPapRsrvd;
    private bool fBold;
    private bool fItalic;
    private bool fUnderline;
    private bool fStrikethrough;
    private bool fFldVanish;
    private bool fSmallCaps;
    private bool fShadow;
    private bool fCaps;
    private bool fHasUni;
    private bool fHasChs;
    private bool fDiacUslr;
    private bool fIdctHint;
    private ushort reserved3;
    private ushort reserved4;
    private ushort reserved5;
    private byte[] dxaIndentSav;
    private byte[] dxaNumberTabSav;
    private byte[] dxaSaveCenter;
    private short lvlUpChpxIdShifted;
    private int RsidColumns;
    private int RsidNewPapUpe;
    private int RsidInUse;
    private short grLoc;
    private int fPropRMark;
    private short fieldB1;
    private int fieldB2;
    private short fTruck2PapRsrvd;
    private short fConditionCn;
    private short fFonts;
    private bool fCompStsTracking;
    private bool fCompTracking;
    private bool fAutoOverlap;
    private bool fCnty;
    private int fieldD;
    private int fieldE;
    private int fieldF;
    private short fieldK;
    private int fieldL;
    private int fieldM;
    private int fieldN;
    private short fieldP1;
    private short fieldP2;
    private short fieldP3;
    private bool fCkErrors;
    private bool fSmartConvert;

    /// <summary>
    /// Tests one bit through the mask 1 &lt;&lt; bit: for bit 3 the mask is 8, so a word of 0x000C
    /// gives true and 0x0004 gives false.
    /// </summary>
    internal static bool ReadBit(uint value, int bit)
    {
        return (value & (1 << bit)) != 0;
    }

    /// <summary>
    /// The third argument is the field width. The word is shifted down by shift and masked with
    /// 2^bit - 1. For example, 0x0018 with shift 3 and width 2 gives (0x18 &gt;&gt; 3) &amp; 3 = 3.
    /// The result fits in bit bits, so the narrowing casts in ReadContent lose nothing for the
    /// widths used there, up to 14.
    /// </summary>
    internal static long ReadBits
        (uint value, int shift, int bit)
    {
        return (value >> shift) & ((1 << bit) - 1);
    }

    protected override void ReadContent(BinaryReader reader)
    {
        // First word: flags in bits 0-2, then two 2-bit fields in bits 3-4 and 5-6; bits 7-15 are
        // read but not kept.
        uint buffer = reader.ReadUInt16();
        pnPBRft = ReadBit(buffer, 0);
        pnBidi = ReadBit(buffer, 1);
        pnpEmpty = ReadBit(buffer, 2);
        pnChrship = (short)ReadBits(buffer, 3, 2);
        pnChgp = (short)ReadBits(buffer, 5, 2);

        // Second word: a 2-bit value in bits 0-1 and a 14-bit value in bits 2-15, so iStartAt
        // ranges from 0 to 16383.
        buffer = reader.ReadUInt16();
        pnLvl = (short)ReadBits(buffer, 0, 2);
        iStartAt = (int)ReadBits(buffer, 2, 14);

        // Third word: bit 0 and bits 8-15 are flags; bits 1-7 are passed over.
        buffer = reader.ReadUInt16();
        fNoRestart = ReadBit(buffer, 0);
        fLegal = ReadBit(buffer, 8);
        fNumStop = ReadBit(buffer, 9);
        fNumDisplay = ReadBit(buffer, 10);
        fTrailingSpace = ReadBit(buffer, 11);
        fNoNumInTableStyle = ReadBit(buffer, 12);
        fWord97 = ReadBit(buffer, 13);
        fAnld = ReadBit(buffer, 14);
        fResolved = ReadBit(buffer, 15);

        // Fourth word: bits 6, 12 and 13 are not read, so the flag positions jump from 5 to 7 and
        // from 11 to 14.
        buffer = reader.ReadUInt16();
        iTypeFFN = ReadBit(buffer, 0);
        fWord6CustomMark = ReadBit(buffer, 1);
        fFormatChangeLVL = ReadBit(buffer, 2);
        fRemoved = ReadBit(buffer, 3);
        fUpe = ReadBit(buffer, 4);
        fAutoSpaceDE = ReadBit(buffer, 5);
        fRightSpace = ReadBit(buffer, 7);
        fRightNoSpace = ReadBit(buffer, 8);
        fCheckedCustomTabs = ReadBit(buffer, 9);
        fLStyleRef = ReadBit(buffer, 10);
        reserver11 = ReadBit(buffer, 11);
        fReset = ReadBit(buffer, 14);
        fPapRsrvd = ReadBit(buffer, 15);

        // Fifth word: twelve flags in bits 0-11; bits 12-15 are dropped.
        buffer = reader.ReadUInt16();
        fBold = ReadBit(buffer, 0);
        fItalic = ReadBit(buffer, 1);
        fUnderline = ReadBit(buffer, 2);
        fStrikethrough = ReadBit(buffer, 3);
        fFldVanish = ReadBit(buffer, 4);
        fSmallCaps = ReadBit(buffer, 5);
        fShadow = ReadBit(buffer, 6);
        fCaps = ReadBit(buffer, 7);
        fHasUni = ReadBit(buffer, 8);
        fHasChs = ReadBit(buffer, 9);
        fDiacUslr = ReadBit(buffer, 10);
        fIdctHint = ReadBit(buffer, 11);

        // Two of these five 16-bit reads throw their value away, but they must still run, because
        // each advances the stream by 2 bytes that the later fields depend on.
        reserved3 = reader.ReadUInt16();
        reader.ReadUInt16();
        reserved4 = reader.ReadUInt16();
        reserved5 = reader.ReadUInt16();
        reader.ReadUInt16();
        // Each array takes 4 raw bytes with no interpretation. Near the end of the stream
        // ReadBytes can return fewer bytes, while the typed reads throw EndOfStreamException.
        dxaIndentSav = reader.ReadBytes(4);
        dxaNumberTabSav = reader.ReadBytes(4);
        dxaSaveCenter = reader.ReadBytes(4);
        lvlUpChpxIdShifted = reader.ReadInt16();
        RsidColumns = reader.ReadInt32();
        RsidNewPapUpe = reader.ReadInt32();
        RsidInUse = reader.ReadInt32();
        grLoc = reader.ReadInt16();
        fPropRMark = reader.ReadInt32();

        // Same split as the second word: 2 low bits, then 14 high bits.
        buffer = reader.ReadUInt16();
        fieldB1 = (short)ReadBits(buffer, 0, 2);
        fieldB2 = (int)ReadBits(buffer, 2, 14);

        // Small fields in bits 0-1, 2-5 and 6-9, then flags at bits 10, 11, 12 and 15; bits 13 and
        // 14 are ignored.
        buffer = reader.ReadUInt16();
        fTruck2PapRsrvd = (short)ReadBits(buffer, 0, 2);
        fConditionCn = (short)ReadBits(buffer, 2, 4);
        fFonts = (short)ReadBits(buffer, 6, 4);
        fCompStsTracking = ReadBit(buffer, 10);
        fCompTracking = ReadBit(buffer, 11);
        fAutoOverlap = ReadBit(buffer, 12);
        fCnty = ReadBit(buffer, 15);

        fieldD = reader.ReadInt32();
        fieldE = reader.ReadInt32();
        fieldF = reader.ReadInt32();
        fieldK = reader.ReadInt16();
        fieldL = reader.ReadInt32();
        fieldM = reader.ReadInt32();
        fieldN = reader.ReadInt32();

        // Final word: widths 3, 9 and 2 fill bits 0-13, and bits 14 and 15 are flags; this read
        // completes the 84 bytes.
        buffer = reader.ReadUInt16();
        fieldP1 = (short)ReadBits(buffer, 0, 3);
        fieldP2 = (short)ReadBits(buffer, 3, 9);
        fieldP3 = (short)ReadBits(buffer, 12, 2);
        fCkErrors = ReadBit(buffer, 14);
        fSmartConvert = ReadBit(buffer, 15);
    }
}
