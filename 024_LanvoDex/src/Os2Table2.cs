/*
 * Reads a font metrics table, laid out like the OpenType OS/2 table, field by field from a
 * BinaryInput into public fields. The constructor does all the reading, so the object is complete
 * once it is built. The three flag helpers and ComputeFontStyle only look at fields the
 * constructor filled. How many trailing fields exist depends on Version, which is read first.
 */
using System;
using System.Drawing;

internal class Os2Table2
{
    /// <summary>
    /// UsesTypoMetrics tests this bit in SelectionFlags. The two masks below are tested the same
    /// way against CodePageRange1 and UnicodeRange2.
    /// </summary>
    const ushort UseTypoMetricsBit = 0x80;
    const uint CodePageHighBit = 0x80000000U;
    const uint UnicodeRange2Mask = 0x2df00000;

    internal byte[] VendorId;
    internal ushort SelectionFlags;
    internal ushort EmbeddingType;
    internal byte[] Panose;
    internal short CapHeight;
    internal short FamilyClass;
    internal short TypoAscender;
    internal short TypoDescender;
    internal short TypoLineGap;
    internal short XHeight;
    internal uint CodePageRange1;
    internal uint CodePageRange2;
    internal uint UnicodeRange1;
    internal uint UnicodeRange2;
    internal uint UnicodeRange3;
    internal uint UnicodeRange4;
    internal ushort BreakChar;
    internal ushort DefaultChar;
    internal ushort FirstCharIndex;
    internal ushort LastCharIndex;
    internal ushort MaxContext;
    internal ushort WeightClass;
    internal ushort WidthClass;
    internal ushort WinAscent;
    internal ushort WinDescent;
    internal ushort Version;
    internal short AverageCharWidth;
    internal short StrikeoutPosition;
    internal short StrikeoutSize;
    internal short SubscriptXOffset;
    internal short SubscriptXSize;
    internal short SubscriptYOffset;
    internal short SubscriptYSize;
    internal short SuperscriptXOffset;
    internal short SuperscriptXSize;
    internal short SuperscriptYOffset;
    internal short SuperscriptYSize;

    /// <summary>
    /// Fields must be read in exactly this order, since each read advances the input; moving one
    /// line shifts every later field. Fields beyond what Version allows are never read and keep
    /// their default of zero.
    /// </summary>
    internal Os2Table2(BinaryInput input)
    {
        Version = input.abrr();
        AverageCharWidth = input.abrq();
        WeightClass = input.abrr();
        WidthClass = input.abrr();
        EmbeddingType = input.abrr();
        SubscriptXSize = input.abrq();
        SubscriptYSize = input.abrq();
        SubscriptXOffset = input.abrq();
        SubscriptYOffset = input.abrq();
        SuperscriptXSize = input.abrq();
        SuperscriptYSize = input.abrq();
        SuperscriptXOffset = input.abrq();
        SuperscriptYOffset = input.abrq();
        StrikeoutSize = input.abrq();
        StrikeoutPosition = input.abrq();
        FamilyClass = input.abrq();
        // Panose and VendorId are raw byte arrays of 10 and 4 bytes, not numbers.
        Panose = input.abrq(10);
        UnicodeRange1 = input.abrp();
        UnicodeRange2 = input.abrp();
        UnicodeRange3 = input.abrp();
        UnicodeRange4 = input.abrp();
        VendorId = input.abrq(4);
        SelectionFlags = input.abrr();
        FirstCharIndex = input.abrr();
        LastCharIndex = input.abrr();
        TypoAscender = input.abrq();
        TypoDescender = input.abrq();
        TypoLineGap = input.abrq();
        WinAscent = input.abrr();
        WinDescent = input.abrr();

        // Version is unsigned, so this returns only for version 0, which ends after WinDescent.
        if (Version <= 0) return;

        CodePageRange1 = input.abrp();
        CodePageRange2 = input.abrp();
        // Version 1 stops after the two code page ranges. Version 2 or above, for example 4, also
        // reads the last five fields.
        if (Version <= 1) return;

        XHeight = input.abrq();
        CapHeight = input.abrq();
        DefaultChar = input.abrr();
        BreakChar = input.abrr();
        MaxContext = input.abrr();
    }

    internal bool HasUnicodeRange2Bits()
    {
        // Each of these helpers hands one field and one fixed mask to BitMath.abrf.
        return BitMath.abrf(UnicodeRange2, UnicodeRange2Mask);
    }

    internal bool UsesTypoMetrics()
    {
        return BitMath.abrf(SelectionFlags, UseTypoMetricsBit);
    }

    internal bool HasCodePageHighBit()
    {
        return BitMath.abrf(CodePageRange1, CodePageHighBit);
    }

    internal FontStyle ComputeFontStyle()
    {
        // Regular is zero, so it adds nothing. A SelectionFlags of 0x21 yields Italic | Bold, and
        // bits not tested here, such as 0x40 or 0x80, have no effect.
        FontStyle nesv = FontStyle.Regular;
        nesv |= (SelectionFlags & 0x1) != 0 ? FontStyle.Italic : 0;
        nesv |= (SelectionFlags & 0x2) != 0 ? FontStyle.Underline : 0;
        nesv |= (SelectionFlags & 0x10) != 0 ? FontStyle.Strikeout : 0;
        nesv |= (SelectionFlags & 0x020) != 0 ? FontStyle.Bold : 0;
        return nesv;
    }
}
