/*
 * Pairs a 16-bit mask, which starts at 1, with text and a source entry, and counts the set bits in
 * the mask.
 */
using System;

internal class BitField
{
    internal UInt16 Bits;
    internal String Text;
    internal SheetEntry Source;

    internal BitField(SheetEntry source)
    {
        this.Source = source;
        this.Bits = 1;
    }

    internal void CopyFrom(BitField other)
    {
        this.Text = other.Text;
        // Source is not copied, so each field keeps its own entry.
        this.Bits = other.Bits;
    }

    internal Int16 BitCount
    {
        get
        {
            // Masks 1 and 0 return early; any other mask counts all 16 bits, for example 0x0005
            // gives 2.
            if (this.Bits == 1)
            {
                return 1;
            }
            if (this.Bits == 0)
            {
                return 0;
            }
            int count = 0;
            for (int bit = 0; bit < 0x10; bit++)
            {
                count += (this.Bits >> bit) & 1;
            }
            return ((Int16) count);
        }
    }
}
