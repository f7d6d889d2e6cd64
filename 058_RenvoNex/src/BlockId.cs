/*
 * Wraps a block identifier whose usable width depends on the file format version: the Unicode
 * format keeps all 64 bits, and the other format keeps only the low 32 bits. The constructor
 * stores the raw value, a copy with the lowest bit cleared, and bit 1 as a boolean. The getters
 * return these three values unchanged.
 */
using System;

internal class BlockId
{
    private readonly bool flag;
    private readonly ulong maskedId;
    private readonly ulong rawValue;

    public BlockId()
    {
        this.rawValue = 0L;
        this.maskedId = 0L;
        this.flag = false;
    }

    public BlockId(ulong value, RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion version)
    {
        this.rawValue = value;
        if (version == RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion.Unicode)
        {
            this.maskedId = value & 0xfffffffffffffffeL;
            this.flag = Convert.ToBoolean((int) ((value & 2L) >> 1));
        }
        else
        {
            // Example for the non-Unicode format: raw value 0x1007 gives a masked id of 0x1006,
            // and the flag is true because bit 1 is set; any bits above 32 are discarded.
            uint num = (uint) value;
            this.maskedId = num & 0xfffffffeU;
            this.flag = Convert.ToBoolean(((num & 2) >> 1));
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public ulong GetMaskedId()
    {
        return this.maskedId;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public ulong GetRawValue()
    {
        return this.rawValue;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public bool GetFlag()
    {
        return this.flag;
    }
}
