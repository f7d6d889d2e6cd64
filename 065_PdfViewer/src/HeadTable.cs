/*
 * Reads the head table's fields in their fixed order from FontFile's current position, with no
 * bounds check of its own. LocaTable reads IndexToLocFormat, so this table must be read before it.
 */
using System;

internal class HeadTable : FontTable
{
    public const string HeadTag = "head";

    public int Version;

    public int FontRevision;

    public uint ChecksumAdjustment;

    public uint MagicNumber;

    public ushort Flags;

    public ushort UnitsPerEm;

    public long Created;

    public long Modified;

    public short XMin;

    public short YMin;

    public short XMax;

    public short YMax;

    public ushort MacStyle;

    public ushort LowestRecPpem;

    public short FontDirectionHint;

    public short IndexToLocFormat;

    public short GlyphDataFormat;

    public void Read()
    {
        try
        {
            // Version and FontRevision keep whatever ReadFixed returns and are not divided into
            // fractions, unlike the italic angle in PostTable.
            this.Version = FontFile.ReadFixed();
            this.FontRevision = FontFile.ReadFixed();
            this.ChecksumAdjustment = FontFile.ReadUInt32();
            MagicNumber = FontFile.ReadUInt32();
            Flags = FontFile.ReadUInt16();
            UnitsPerEm = FontFile.ReadUInt16();
            this.Created = FontFile.ReadInt64();
            this.Modified = FontFile.ReadInt64();
            // The four bounds come in the order XMin, YMin, XMax, YMax, and reordering any read
            // here would shift every later field.
            this.XMin = FontFile.ReadInt16();
            YMin = FontFile.ReadInt16();
            this.XMax = FontFile.ReadInt16();
            this.YMax = FontFile.ReadInt16();
            this.MacStyle = FontFile.ReadUInt16();
            this.LowestRecPpem = FontFile.ReadUInt16();
            this.FontDirectionHint = FontFile.ReadInt16();
            // Zero here makes LocaTable treat offsets as halved 16-bit values, and any other value
            // selects 32-bit offsets.
            IndexToLocFormat = FontFile.ReadInt16();
            GlyphDataFormat = FontFile.ReadInt16();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
