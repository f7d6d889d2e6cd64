/*
 * Holds an index, an enabled flag, an offset and a length, which Read and Write23 move to and from
 * an eight-byte form.
 */
using System.IO;

internal class PropertyRecord : SerializableBase
{
    private short index;
    private bool isEnabled;
    private uint offset;
    private short length;

    public short GetIndex()
    {
        return this.index;
    }

    public void SetIndex(short A_0)
    {
        this.index = A_0;
    }

    public bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    public void SetIsEnabled(bool A_0)
    {
        this.isEnabled = A_0;
    }

    public uint GetOffset()
    {
        return this.offset;
    }

    public void SetOffset(uint A_0)
    {
        this.offset = A_0;
    }

    public short GetLength()
    {
        return this.length;
    }

    public void SetLength(short A_0)
    {
        this.length = A_0;
    }

    // Methods
    protected override void Read(BinaryReader A_0)
    {
        // The first word packs the index in its low 12 bits and the flag in bit 12, so 0x1005
        // gives index 5 and enabled.
        ushort num1 = A_0.ReadUInt16();
        this.index = (short) (((int) num1) & 0x0fff);
        this.isEnabled = ((((int) num1) >> 12) & 1) == 0x01;
        this.offset = A_0.ReadUInt32();
        num1 = A_0.ReadUInt16();
        // The length sits in the upper 12 bits and the low four bits are dropped, so 0x0123 gives
        // 18.
        this.length = (short) (((int) num1) >> 4);
    }

    protected override void Write23(BinaryWriter A_0)
    {
        ushort num1 = (ushort) (this.index | (this.isEnabled ? 0x1000 : 0));
        A_0.Write(num1);
        A_0.Write(this.offset);
        // The length goes back into the upper bits with zeros in the low four, which Read then
        // discards.
        A_0.Write((ushort) (this.length << 4));
    }
}
