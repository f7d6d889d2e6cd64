// The TrueType 'OS/2' table as 062 TrueTypeFont2 reads it (fields in the table's order).
// Its name in the reader clashed with other classes.
internal struct TtfOs2Table
{
    public ushort Version;
    public short AverageCharWidth;
    public ushort WeightClass;
    public ushort WidthClass;
    public short TypeFlags;
    public short SubscriptXSize;
    public short SubscriptYSize;
    public short SubscriptXOffset;
    public short SubscriptYOffset;
    public short SuperscriptXSize;
    public short SuperscriptYSize;
    public short SuperscriptXOffset;
    public short SuperscriptYOffset;
    public short StrikeoutSize;
    public short StrikeoutPosition;
    public short FamilyClass;
    public byte[] Panose;
    public uint UnicodeRange1;
    public uint UnicodeRange2;
    public uint UnicodeRange3;
    public uint UnicodeRange4;
    public byte[] VendorId;
    public ushort Selection;
    public ushort FirstCharIndex;
    public ushort LastCharIndex;
    public short TypoAscender;
    public short TypoDescender;
    public short TypoLineGap;
    public ushort WinAscent;
    public ushort WinDescent;
    public uint CodePageRange1;
    public uint CodePageRange2;
    public short XHeight;
    public short CapHeight;
    public ushort DefaultChar;
    public ushort BreakChar;
    public ushort MaxContext;
}
