/// <summary>
/// Holds a 16-bit flag word read by ReadFrom and tests bits or ranges numbered from the most
/// significant end, so bit 0 is the top bit.
/// </summary>
internal class BitField
{
    private ushort flags;

    public BitField()
    {
    }

    internal BitField(ushort value)
    {
        this.flags = value;
    }

    public bool IsBitThreeSet()
    {
        return this.IsBitSet(3);
    }

    public bool IsBitFourSet()
    {
        return this.IsBitSet(4);
    }

    public bool IsBitOneSet()
    {
        return this.IsBitSet(1);
    }

    public int Flags()
    {
        return this.flags;
    }

    public void ReadFrom(MetafileReader reader)
    {
        this.flags = reader.ReadUInt16();
    }

    public int GetHighBits()
    {
        return this.ExtractBits(8, 15);
    }

    public bool IsBitSet(int bit)
    {
        return BitMath.HasFlag(this.flags, (ushort)(1 << 15 - bit));
    }

    public int ExtractBits(int first, int last)
    {
        // The left shift drops bits before first, the mask keeps 16 bits, and the right shift
        // leaves bits first..last; 0x1234 with (8, 15) gives 0x34, the low byte.
        return (this.flags << first & 65535) >> 15 - (last - first);
    }
}
