internal class FlagWord
{
    private ushort value;
    public FlagWord()
    {
    }

    internal FlagWord(ushort value)
    {
        this.value = value;
    }

    public bool IsBit3Set
    {
        get
        {
            return this.TestBit(3);
        }
    }

    public bool IsBit4Set
    {
        get
        {
            return this.TestBit(4);
        }
    }

    public bool IsBit1Set
    {
        get
        {
            return this.TestBit(1);
        }
    }

    public int RawValue
    {
        get
        {
            return this.value;
        }
    }

    public void Read(sprὌ reader)
    {
        ushort num = reader.ReadUInt16();
        this.value = num;
    }

    public int GetBits()
    {
        return this.GetBitRange(8, 15);
    }

    public bool TestBit(int index)
    {
        return BitTester.ᜀ(this.value, (ushort) (1 << 15 - index));
    }

    public int GetBitRange(int start, int end)
    {
        return ((this.value << start) & 65535) >> ((15 - (end - start)));
    }
}
