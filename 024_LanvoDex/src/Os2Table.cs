/*
 * Parses a block of font metrics and flags from a FontDataReader2 into fields. It reads a fixed
 * 78-byte prefix, then optional tails whose presence depends on the first 16-bit value read.
 * Callers then query the parsed flags through the bit-test helpers and through Style, which maps
 * SelectionFlags to a System.Drawing.FontStyle. Only the constructor assigns fields, so any field
 * in a tail that was not read keeps its default of zero.
 */
using System;

internal class Os2Table {
    private const ushort UseTypoMetricsFlag = 128;
    private const uint HighUnicodeBitMask = 2147483648u;
    private const uint ReservedFlagsMask = 770703360u;
    internal byte[] VendorId;
    internal ushort SelectionFlags;
    internal ushort Version;
    internal byte[] Panose;
    internal short AvgCharWidth;
    internal short WeightClass;
    internal short WidthClass;
    internal short FsType;
    internal short SubscriptXSize;
    internal short SubscriptYSize;
    internal uint UnicodeRange1;
    internal uint UnicodeRange2;
    internal uint UnicodeRange3;
    internal uint UnicodeRange4;
    internal uint CodePageRange1;
    internal uint CodePageRange2;
    internal ushort FirstCharIndex;
    internal ushort LastCharIndex;
    internal ushort TypoAscender;
    internal ushort TypoDescender;
    internal ushort TypoLineGap;
    internal ushort WinAscent;
    internal ushort WinDescent;
    internal ushort SubscriptXOffset;
    internal ushort SubscriptYOffset;
    internal ushort TableVersion;
    internal short SuperscriptXSize;
    internal short SuperscriptYSize;
    internal short SuperscriptXOffset;
    internal short SuperscriptYOffset;
    internal short StrikeoutSize;
    internal short StrikeoutPosition;
    internal short FamilyClass;
    internal short Reserved1;
    internal short Reserved2;
    internal short Reserved3;
    internal short Reserved4;

    /// <summary>
    /// Values are consumed strictly in the order written, so reordering any read shifts every later
    /// field, and the reader must be positioned at the start of the block. For example,
    /// TableVersion 0 reads 78 bytes, 1 reads 86, and 2 or higher reads 96.
    /// </summary>
    internal Os2Table(FontDataReader2 reader)
    {
        TableVersion = reader.ReadUInt16();
        SuperscriptXSize = reader.ReadInt16();
        WinAscent = reader.ReadUInt16();
        WinDescent = reader.ReadUInt16();
        Version = reader.ReadUInt16();
        StrikeoutSize = reader.ReadInt16();
        FamilyClass = reader.ReadInt16();
        SuperscriptYOffset = reader.ReadInt16();
        StrikeoutPosition = reader.ReadInt16();
        Reserved2 = reader.ReadInt16();
        Reserved4 = reader.ReadInt16();
        Reserved1 = reader.ReadInt16();
        Reserved3 = reader.ReadInt16();
        SuperscriptXOffset = reader.ReadInt16();
        SuperscriptYSize = reader.ReadInt16();
        WeightClass = reader.ReadInt16();
        Panose = reader.ReadBytes(10);
        UnicodeRange3 = reader.ReadUInt32();
        UnicodeRange4 = reader.ReadUInt32();
        CodePageRange1 = reader.ReadUInt32();
        CodePageRange2 = reader.ReadUInt32();
        VendorId = reader.ReadBytes(4);
        SelectionFlags = reader.ReadUInt16();
        TypoAscender = reader.ReadUInt16();
        TypoDescender = reader.ReadUInt16();
        WidthClass = reader.ReadInt16();
        FsType = reader.ReadInt16();
        SubscriptXSize = reader.ReadInt16();
        SubscriptXOffset = reader.ReadUInt16();
        SubscriptYOffset = reader.ReadUInt16();
        // TableVersion is unsigned, so this test stops only on zero, which leaves UnicodeRange1
        // and UnicodeRange2 at zero.
        if (TableVersion <= 0)
        {
            return;
        }
        UnicodeRange1 = reader.ReadUInt32();
        UnicodeRange2 = reader.ReadUInt32();
        // Version 1 stops here, so the five 16-bit fields below stay zero for versions 0 and 1.
        if (TableVersion <= 1)
        {
            return;
        }
        SubscriptYSize = reader.ReadInt16();
        AvgCharWidth = reader.ReadInt16();
        LastCharIndex = reader.ReadUInt16();
        FirstCharIndex = reader.ReadUInt16();
        TypoLineGap = reader.ReadUInt16();
    }

    /// <summary>
    /// UnicodeRange4 is read for every TableVersion, so this check never depends on the version
    /// gates in the constructor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasReservedFlags()
    {
        return (Bits.Contains(UnicodeRange4, 770703360u));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasTypoMetrics()
    {
        return (Bits.Contains(SelectionFlags, 128));
    }

    /// <summary>
    /// UnicodeRange1 is read only when TableVersion is at least 1, so for version 0 this tests a
    /// zero value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasHighUnicodeBit()
    {
        return (Bits.Contains(UnicodeRange1, 2147483648u));
    }

    /// <summary>
    /// Starts from Regular and ORs in one style per tested bit: 0x01 italic, 0x02 underline, 0x10
    /// strikeout and 0x20 bold, with all other bits ignored. For example, SelectionFlags 0x21 gives
    /// Italic | Bold.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.FontStyle Style()
    {
        System.Drawing.FontStyle font = System.Drawing.FontStyle.Regular;
        font |= ((SelectionFlags & 1) != 0) ? System.Drawing.FontStyle.Italic : 0;
        font |= ((SelectionFlags & 2) != 0) ? System.Drawing.FontStyle.Underline : 0;
        font |= ((SelectionFlags & 0x10) != 0) ? System.Drawing.FontStyle.Strikeout : 0;
        return font | (((SelectionFlags & 0x20) != 0) ? System.Drawing.FontStyle.Bold : 0);
    }
}
