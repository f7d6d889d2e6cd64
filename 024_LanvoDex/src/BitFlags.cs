/// <summary>
/// Holds a 16-bit value, set by the constructor or by ReadFrom, and reads single bits or bit ranges
/// from it. Bits are numbered from the most significant end, so bit 0 is mask 0x8000 and bit 15 is
/// mask 0x0001.
/// </summary>
internal class BitFlags
{
    private ushort bits;

    public BitFlags()
    {
    }

    internal BitFlags(ushort value)
    {
        bits = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBit3Set()
    {
        return TestBit(3);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBit4Set()
    {
        return TestBit(4);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBit1Set()
    {
        return TestBit(1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Value()
    {
        return bits;
    }

    public void ReadFrom(BinaryReader2 reader)
    {
        bits = reader.ReadUInt16();
    }

    public int GetBits8To15()
    {
        return ExtractBits(8, 15);
    }

    public bool TestBit(int bit)
    {
        return FlagHelper.abrn(bits, (ushort)(1 << (15 - bit)));
    }

    public int ExtractBits(int start, int end)
    {
        // Shifting left drops the bits above start, and the shift right then keeps end-start+1
        // bits. For (8, 15) the result is the low byte: 0x12AB gives 0xAB00 after masking, then
        // 0xAB.
        return ((bits << start) & 0xFFFF) >> (15 - (end - start));
    }
}
