/*
 * Holds three signed 16-bit values plus a flag byte and a boolean, stored as four consecutive
 * 16-bit values through spr᳘.ᜀ. The fourth value packs flags into bits 4–7 and isFlagged into bit
 * 3. The reader and writer split and rebuild that packing in the same order.
 */
using System;
using System.IO;

internal class FlaggedValueRecord : ct
{
    // Fields
    private Int16 third;

    private Boolean isFlagged;

    private Int16 second;

    private Int16 first;

    private Byte flags;

    internal FlaggedValueRecord()
    {
    }

    /// <summary>
    /// Leaves flags at zero; only the read path or SetFlags changes it.
    /// </summary>
    internal FlaggedValueRecord(Int16 firstValue, Int16 secondValue, Int16 thirdValue, bool flagged)
    {
        first = firstValue;
        third = thirdValue;
        second = secondValue;
        isFlagged = flagged;
    }

    internal Int16 GetThird()
    {
        return third;
    }

    internal void SetThird(Int16 value)
    {
        third = value;
    }

    internal Boolean GetIsFlagged()
    {
        return isFlagged;
    }

    internal void SetIsFlagged(Boolean value)
    {
        isFlagged = value;
    }

    internal Int16 GetSecond()
    {
        return second;
    }

    internal void SetSecond(Int16 value)
    {
        second = value;
    }

    internal Int16 GetFirst()
    {
        return first;
    }

    internal void SetFirst(Int16 value)
    {
        first = value;
    }

    // Properties
    public Byte GetFlags()
    {
        return flags;
    }

    public void SetFlags(Byte value)
    {
        flags = value;
    }

    // Methods
    protected override void ᜀ(BinaryReader reader)
    {
        SetFirst(spr᳘.ᜀ(reader));
        SetSecond(spr᳘.ᜀ(reader));
        SetThird(spr᳘.ᜀ(reader));
        Int16 num = spr᳘.ᜀ(reader);
        // Mask 240 keeps bits 4–7 only, so bits 0–2 and the high byte are lost on a
        // read-then-write. For example, 0x58 gives flags 0x50, and the next line sets isFlagged to
        // true.
        SetFlags(((Byte)(num & 240)));
        SetIsFlagged((num & 8) == 8);
    }

    protected override void ᜀ(BinaryWriter writer)
    {
        spr᳘.ᜀ(writer, GetFirst());
        spr᳘.ᜀ(writer, GetSecond());
        spr᳘.ᜀ(writer, GetThird());
        // Ors bit 3 into flags and narrows to Byte, so the written value's high byte is zero;
        // flags 0x50 with isFlagged true writes 0x58.
        spr᳘.ᜀ(writer, ((Int16)(((Byte)(GetFlags() | (GetIsFlagged() ? 8 : 0))))));
    }
}
