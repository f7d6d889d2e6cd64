/*
 * Packs alignment, underline and font family into one byte. Bits 0–1 hold alignment, bit 2
 * underline and bits 4–6 family. For example, 0x35 reads as alignment 1, underlined, family 3.
 * Writing that record back yields 0x3D, because WriteFields always sets bit 3, which ReadFields
 * ignores.
 */
using System.IO;

internal partial class FontStyleRecord : SerializableBase
{
    internal TextAlignment2 Alignment
    {
        get
        {
            return this.zwi;
        }
        set
        {
            this.zwi = value;
        }
    }

    internal bool IsUnderlined
    {
        get
        {
            return this.zwj;
        }
        set
        {
            this.zwj = value;
        }
    }

    internal FontFamily Family
    {
        get
        {
            return this.zwk;
        }
        set
        {
            this.zwk = value;
        }
    }

    protected override void ReadFields(BinaryReader A_0)
    {
        short i = BinaryHelper.ReadByteAsShort(A_0);
        this.Alignment = (TextAlignment2)(i & 3);
        this.IsUnderlined = (1 == ((i >> 2) & 1));
        this.Family = (FontFamily)((i >> 4) & 7);
    }

    protected override void WriteFields(BinaryWriter A_0)
    {
        short j = (short)((short)(this.Alignment) | (this.IsUnderlined ? (short)4 : (short)0) |
            ((short)(this.Family) << 4) | 8);
        BinaryHelper.WriteByteFromShort(A_0, j);
    }

    public FontStyleRecord()
    {

    }
}
