internal partial class PageFile:RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public Page2[] GetPages()
    {
        // Returns the array Read allocated, not a copy; it is sized by the enabled flag and Read
        // does not fill its slots.
        return this.abvi;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetVersion()
    {
        return this.abvb;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetVersion(int A_0)
    {
        this.abvb = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint GetChecksum()
    {
        return this.abvc;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChecksum(uint A_0)
    {
        this.abvc = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short[] GetValues()
    {
        return this.abvd;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetValues(short[] A_0)
    {
        // Read always consumes exactly nine values, so the written record reads back correctly
        // only when this array holds nine.
        this.abvd = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsEnabled()
    {
        return this.abve;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsEnabled(bool A_0)
    {
        this.abve = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsHidden()
    {
        return this.abvg;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsHidden(bool A_0)
    {
        this.abvg = A_0;
    }

    protected override void Read(System.IO.BinaryReader A_0)
    {
        this.abvb = A_0.ReadInt32();
        this.abvc = A_0.ReadUInt32();
        this.abvd = new short[9];
        for (int i = 0; i < this.abvd.Length; i++)
        {
            this.abvd[i] = A_0.ReadInt16();
        }

        // One flag byte packs three booleans: bit 0 becomes abve, bit 2 (value 4) abvf, and bit 4
        // (value 16) abvg.
        byte b = A_0.ReadByte();
        this.abve = (b & 1) == 1;

        // The page array is sized from the enabled bit at read time; calling SetIsEnabled later
        // does not resize it.
        if (this.abve)
        {
            this.abvi = new Page2[1];
        }
        else
        {
            this.abvi = new Page2[9];
        }

        this.abvf = (b & 4) == 4;
        this.abvg = (b & 16) == 16;
        // A trailing byte, kept unchanged and written back last.
        this.abvh = A_0.ReadByte();
    }

    protected override void Write(System.IO.BinaryWriter A_0)
    {
        A_0.Write(this.abvb);
        A_0.Write(this.abvc);
        // Fields are written in the same order Read consumes them.
        short[] array = this.abvd;
        for (int i = 0; i < array.Length; i++)
        {
            short value = array[i];
            A_0.Write(value);
        }

        // Rebuilds the flag byte from the three booleans; for example, a read byte of 21 (1+4+16)
        // is written back as 21, while any other bits are dropped.
        A_0.Write((byte)((this.abve ? 1 : 0) | (this.abvf ? 4 : 0) | (this.abvg ? 16 : 0)));
        A_0.Write(this.abvh);
    }
}
