/*
 * Packs up to sixteen tri-state slots into one uint, two bits per slot. For slot n, the bit at
 * (n-1)*2 holds the value and the bit above it must be set for GetState to return anything but
 * Undefined. The merge methods overlay one instance on another through a constant mask.
 */
using System.Runtime.CompilerServices;

internal struct SlotFlags
{
    internal uint bits;

    internal static readonly SlotFlags Zero;

    internal static readonly SlotFlags Pattern;

    internal SlotFlags(uint bits)
    {
        this.bits = bits;
    }

    [SpecialName]
    internal int ToInt()
    {
        return (int)this.bits;
    }

    [SpecialName]
    internal void SetRaw(int value)
    {
        this.bits = (uint)value;
    }

    /// <summary>
    /// Indexes 1 to 16 use bit pairs 0-1 through 30-31, which exactly fill the 32 bits.
    /// </summary>
    internal static bool IsValidIndex(ushort index)
    {
        return index >= 1 && index <= 16;
    }

    /// <summary>
    /// Example: index 3 gives shift 4. True ORs in 3&lt;&lt;4 (48), while false clears bit 16 and
    /// sets bit 32, so either way GetState then reads a defined value.
    /// </summary>
    internal void SetState(ushort index, bool value)
    {
        int num = ((index - 1) * 2);
        if (value)
        {
            this.bits |= 3u << num;
            return;
        }
        this.bits &= ~(1u << num);
        this.bits |= 2u << num;
    }

    internal void ClearState(ushort index)
    {
        this.bits &= ~(3u << ((index - 1) * 2));
    }

    internal void Reset()
    {
        this.bits = 0u;
    }

    internal bool IsBitTwoSet(ushort index)
    {
        return 0L != ((long)this.bits & (2 << (int)((index - 1) * 2)));
    }

    internal bool HasAnyState()
    {
        return this.bits != 0u;
    }

    internal bool IsBitOneSet(ushort index)
    {
        return 0L != ((long)this.bits & (1 << (int)((index - 1) * 2)));
    }

    internal Operand GetState(ushort index)
    {
        int num = ((index - 1) * 2);
        if ((this.bits & (2 << num)) == 0L)
        {
            return Operand.Undefined;
        }
        return new Operand(0L != (this.bits & (1 << num)));
    }

    /// <summary>
    /// An Undefined input is ignored, so this cannot return a slot to the unset state; ClearState
    /// does that.
    /// </summary>
    internal void SetStateValue(ushort index, Operand value)
    {
        if (!value.IsDefined())
        {
            return;
        }
        this.SetState(index, value.ToBoolean());
    }

    internal bool IsSubsetOf(SlotFlags other)
    {
        return 0u == (this.bits & 2863311530u & ~(other.bits & 2863311530u));
    }

    internal void MergeFrom(SlotFlags other)
    {
        // The masked bits of other are shifted right by one, which clears the neighbouring lower
        // bit in this before other is ORed in, so other wins wherever it has a masked bit.
        // MergeWith does the same with the roles swapped.
        this.bits = (this.bits & ~(uint)((long)(other.bits & 18446744072277895850u) >> 1)) | other.bits;
    }

    internal void MergeWith(SlotFlags other)
    {
        this.bits = (other.bits & ~(uint)((long)(this.bits & 18446744072277895850u) >> 1)) | this.bits;
    }

    internal static SlotFlags Merge(SlotFlags first, SlotFlags second)
    {
        return new SlotFlags((first.bits & ~(uint)((long)(second.bits & 18446744072277895850u) >> 1)) | second.bits);
    }

    static SlotFlags()
    {
        SlotFlags.Zero = new SlotFlags(0u);
        SlotFlags.Pattern = new SlotFlags(1431655765u);
    }
}
