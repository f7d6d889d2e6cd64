/*
 * Holds four header fields and converts them to and from an 8-byte layout: a 16-bit word with a
 * 12-bit value and a flag bit, a 32-bit offset, and a 16-bit word holding the kind in its upper 12
 * bits.
 */
using System.IO;

internal class HeaderRecord2 : RecordBase
{
    private short _value;
    private bool _flag;
    private uint _offset;
    private short _kind;

    public short GetValue()
    {
        return _value;
    }

    public void SetValue(short value)
    {
        _value = value;
    }

    public bool GetFlag()
    {
        return _flag;
    }

    public void SetFlag(bool value)
    {
        _flag = value;
    }

    public uint GetOffset()
    {
        return _offset;
    }

    public void SetOffset(uint value)
    {
        _offset = value;
    }

    public short GetKind()
    {
        return _kind;
    }

    public void SetKind(short value)
    {
        _kind = value;
    }

    protected override void ReadData(BinaryReader reader)
    {
        ushort num = reader.ReadUInt16();
        // The low 12 bits are the value and bit 12 is the flag, so 0x1ABC gives value 0xABC and
        // flag true.
        _value = (short)(num & 0x0fff);
        _flag = ((num >> 12) & 1) == 1;
        _offset = reader.ReadUInt32();
        num = reader.ReadUInt16();
        _kind = (short)(num >> 4);
    }

    protected override void WriteData(BinaryWriter writer)
    {
        // The flag goes back into bit 12, and the kind is shifted up, leaving the low four bits
        // zero.
        ushort num = (ushort)(_value | (_flag ? 0x1000 : 0));
        writer.Write(num);
        writer.Write(_offset);
        writer.Write((ushort)(_kind << 4));
    }

    public HeaderRecord2()
    {
    }
}
