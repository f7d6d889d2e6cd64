/*
 * Packs and unpacks a one-byte font family descriptor: bits 0 to 1 hold the pitch, bit 2 holds the
 * TrueType flag and bits 4 to 6 hold the family, which the Prq and FontFamily enums name.
 */
using System.IO;

internal class FontFamilyId : BinaryRecord
{
    private FontFamilyId.Prq pitch;
    private bool trueType;
    private FontFamilyId.FontFamily family;

    [System.Runtime.CompilerServices.SpecialName]
    internal FontFamilyId.Prq Pitch()
    {
        return this.pitch;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Pitch(FontFamilyId.Prq value)
    {
        this.pitch = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsTrueType()
    {
        return this.trueType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsTrueType(bool value)
    {
        this.trueType = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FontFamilyId.FontFamily Family()
    {
        return this.family;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Family(FontFamilyId.FontFamily value)
    {
        this.family = value;
    }

    protected override void ReadContent(BinaryReader reader)
    {
        short value = StreamUtils.ReadByte(reader);
        // Bits 3 and 7 are ignored on read. A pitch of 3 has no Prq member but is kept as a raw
        // enum value.
        this.Pitch((FontFamilyId.Prq)(value & 3));
        this.IsTrueType((value >> 2 & 1) == 1);
        this.Family((FontFamilyId.FontFamily)(value >> 4 & 7));
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        FontFamilyId.Prq currentPitch = this.Pitch();
        int trueTypeFlag = this.IsTrueType() ? 4 : 0;
        // Bit 3 is always set on write. Variable pitch (2), TrueType and Swiss (2) give 2 | 4 | 32
        // | 8 = 46, and reading 46 returns the same three values.
        short value = (short)((int)currentPitch | trueTypeFlag | (int)this.Family() << 4 | 8);
        StreamUtils.WriteByte(writer, value);
    }

    internal enum FontFamily
    {
        Unspecified = 0,
        Roman = 1,
        Swiss = 2,
        Modern = 3,
        Script = 4,
        Decorative = 5,
    }

    internal enum Prq
    {
        Default = 0,
        Fixed = 1,
        Variable = 2,
    }
}
