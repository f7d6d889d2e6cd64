/*
 * Packs a font's pitch, TrueType flag and family into one short, using its bit fields. Read splits
 * the short that spr᳘.ᜀ returns into the three properties, and Write rebuilds it from them.
 */
using System.IO;

internal class FontInfo : BinaryRecord
{
    #region Fields
    internal Pitch2 PitchKind
    {
        get { return pitchKind; }
        set { pitchKind = value; }
    }
    Pitch2 pitchKind;

    internal bool IsTrueType
    {
        get { return isTrueType; }
        set { isTrueType = value; }
    }
    private bool isTrueType;

    internal FontFamily Family
    {
        get { return family; }
        set { family = value; }
    }
    FontFamily family;
    #endregion

    protected override void Read(BinaryReader reader)
    {
        // Bits 0–1 hold the pitch, bit 2 the TrueType flag, bits 4–6 the family, and bit 3 is not
        // read.
        short value = spr᳘.ᜀ(reader);
        PitchKind = ((Pitch2)(value & 0x03));
        IsTrueType = (((value & 0x04) >> 2) == 1);
        Family = ((FontFamily)((value & 0x70) >> 4));
    }

    protected override void Write(BinaryWriter writer)
    {
        // Bit 3 (0x08) is always set on write. For example, Variable, TrueType and Swiss give 0x02
        // | 0x04 | 0x20 | 0x08 = 0x2E.
        short value = (short)((short)PitchKind | (IsTrueType ? 0x00000004 : 0x00000000) | (short)((int)Family << 4) | 0x0008);
        spr᳘.ᜀ(writer, value);
    }

    internal enum Pitch2
    {
        Default = 0x00,
        Fixed,
        Variable = 0x02
    }

    internal enum FontFamily
    {
        Unspecified = 0x00,
        Roman,
        Swiss,
        Modern,
        Script,
        Decorative
    }
}
