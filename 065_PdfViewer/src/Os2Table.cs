/*
 * Reads the OS/2 table from FontFile's current position, always reading the version 0 fields and
 * adding later fields only when Version allows. Fields belonging to a higher version than the
 * table declares keep their default of zero.
 */
using System;

internal class Os2Table : FontTable
{
    public const string Os2Tag = "OS/2";

    public ushort Version;

    public short XAvgCharWidth;

    public ushort WeightClass;

    public ushort WidthClass;

    public ushort FsType;

    public short YSubscriptXSize;

    public short YSubscriptYSize;

    public short YSubscriptXOffset;

    public short YSubscriptYOffset;

    public short YSuperscriptXSize;

    public short YSuperscriptYSize;

    public short YSuperscriptXOffset;

    public short YSuperscriptYOffset;

    public short YStrikeoutSize;

    public short YStrikeoutPosition;

    public short FamilyClass;

    public byte[] Panose;

    public uint UnicodeRange1;

    public uint UnicodeRange2;

    public uint UnicodeRange3;

    public uint UnicodeRange4;

    public string VendorId;

    public ushort FsSelection;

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

    public void Read()
    {
        try
        {
            // Version is read first because it decides how many trailing fields follow.
            this.Version = FontFile.ReadUInt16();
            this.XAvgCharWidth = FontFile.ReadInt16();
            WeightClass = FontFile.ReadUInt16();
            WidthClass = FontFile.ReadUInt16();
            FsType = FontFile.ReadUInt16();
            YSubscriptXSize = FontFile.ReadInt16();
            this.YSubscriptYSize = FontFile.ReadInt16();
            this.YSubscriptXOffset = FontFile.ReadInt16();
            this.YSubscriptYOffset = FontFile.ReadInt16();
            YSuperscriptXSize = FontFile.ReadInt16();
            this.YSuperscriptYSize = FontFile.ReadInt16();
            this.YSuperscriptXOffset = FontFile.ReadInt16();
            this.YSuperscriptYOffset = FontFile.ReadInt16();
            this.YStrikeoutSize = FontFile.ReadInt16();
            this.YStrikeoutPosition = FontFile.ReadInt16();
            FamilyClass = FontFile.ReadInt16();
            // Panose is a fixed 10-byte block and VendorId a 4-character string, and both are read
            // in place between the numeric fields.
            Panose = FontFile.ReadBytes(10);
            UnicodeRange1 = FontFile.ReadUInt32();
            UnicodeRange2 = FontFile.ReadUInt32();
            UnicodeRange3 = FontFile.ReadUInt32();
            UnicodeRange4 = FontFile.ReadUInt32();
            VendorId = FontFile.ReadString(4);
            FsSelection = FontFile.ReadUInt16();
            FirstCharIndex = FontFile.ReadUInt16();
            LastCharIndex = FontFile.ReadUInt16();
            TypoAscender = FontFile.ReadInt16();
            TypoDescender = FontFile.ReadInt16();
            TypoLineGap = FontFile.ReadInt16();
            WinAscent = FontFile.ReadUInt16();
            WinDescent = FontFile.ReadUInt16();
            // Version 0 stops after WinDescent, version 1 adds the two code page ranges, and
            // version 2 or higher adds XHeight through MaxContext. A version 1 table leaves
            // XHeight, CapHeight, DefaultChar, BreakChar and MaxContext at zero.
            if (this.Version >= 1)
            {
                this.CodePageRange1 = FontFile.ReadUInt32();
                CodePageRange2 = FontFile.ReadUInt32();
                // This check is nested inside the version 1 check because the version 2 fields
                // follow the code page ranges in the data.
                if (this.Version >= 2)
                {
                    XHeight = FontFile.ReadInt16();
                    CapHeight = FontFile.ReadInt16();
                    DefaultChar = FontFile.ReadUInt16();
                    this.BreakChar = FontFile.ReadUInt16();
                    // Nothing past MaxContext is read, even for versions above 2.
                    this.MaxContext = FontFile.ReadUInt16();
                }
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
