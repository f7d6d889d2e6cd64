/// <summary>
/// Reads and writes a fixed 28-byte record made of a 32-bit lcid, a level byte, a packed flag byte,
/// nine raw bytes, a mode byte, two 32-bit values and four trailing bytes. Read and Write walk the
/// fields in the same order, so a record that is read and then written keeps its layout. Only lcid,
/// level, kind, mode, style and weight have accessors. The flag bits, raw bytes, extra and trailers
/// are filled only by Read.
/// </summary>
internal class FormatFlagsRecord : RecordBase {
    private int lcid;
    private byte level;
    private byte kind;
    private bool flag4;
    private bool flag8;
    private bool flag16;
    private bool flag32;
    private bool flag64;
    private byte[] reserved;
    private byte mode;
    private int extra;
    private byte style;
    private byte weight;
    private byte trailer1;
    private byte trailer2;

    #region 方法

    #region 属性set和get访问器

    [System.Runtime.CompilerServices.SpecialName]
    public int Lcid()
    {
        return lcid;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Lcid(int A_0)
    {
        lcid = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Level()
    {
        return level;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Level(byte A_0)
    {
        level = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte Kind()
    {
        return kind;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Kind(byte A_0)
    {
        kind = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte Mode()
    {
        return mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Mode(byte A_0)
    {
        mode = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Style()
    {
        return style;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Style(byte A_0)
    {
        style = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Weight()
    {
        return weight;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Weight(byte A_0)
    {
        weight = A_0;
    }
    #endregion

    protected override void Read(System.IO.BinaryReader A_0)
    {
        lcid = A_0.ReadInt32();
        level = A_0.ReadByte();
        // The low two bits become kind (0 to 3), and the bits with values 4 to 64 become separate
        // booleans. Bit 128 is not kept, so Write emits it as 0. Example: 0x4D gives kind 1 with
        // flag4, flag8 and flag64 set, and Write rebuilds 0x4D; 0xC5 comes back out as 0x45.
        int flags = A_0.ReadByte();
        kind = (byte)(flags & 3);
        flag4 = (flags & 4) == 4;
        flag8 = (flags & 8) == 8;
        flag16 = (flags & 16) == 16;
        flag32 = (flags & 32) == 32;
        flag64 = (flags & 64) == 64;
        // The raw block is created only here, and a new record leaves it null. Write loops over
        // it, so Write needs Read to have run first.
        reserved = new byte[9];
        for (int index = 0; index < reserved.Length; index++)
        {
            reserved[index] = A_0.ReadByte();
        }

        mode = A_0.ReadByte();
        extra = A_0.ReadInt32();
        // This 32-bit value is read and thrown away. Write puts an int zero in its place, which
        // keeps the record at the same length.
        A_0.ReadInt32();
        style = A_0.ReadByte();
        weight = A_0.ReadByte();
        trailer1 = A_0.ReadByte();
        trailer2 = A_0.ReadByte();
    }

    protected override void Write(System.IO.BinaryWriter A_0)
    {
        A_0.Write(lcid);
        A_0.Write(level);
        // kind is ORed in without a mask, so it has to stay within 0 to 3, as Read leaves it.
        // Otherwise its bits land on the flag positions.
        A_0.Write((byte)(kind | (flag4 ? 4 : 0) | (flag8 ? 8 : 0) | (flag16 ? 16 : 0) | (flag32 ? 32 : 0) | (flag64 ? 64 : 0)));
        byte[] bytes = reserved;
        for (int index = 0; index < bytes.Length; index++)
        {
            byte value = bytes[index];
            A_0.Write(value);
        }

        A_0.Write(mode);
        A_0.Write(extra);
        A_0.Write(0);
        A_0.Write(style);
        A_0.Write(weight);
        A_0.Write(trailer1);
        A_0.Write(trailer2);
    }
    #endregion
}
