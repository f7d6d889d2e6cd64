/*
 * Holds four header values and converts them to and from an 8-byte array. Byte 0 is a fixed
 * marker, bytes 1, 2 and 3 hold type code, sub-type and counter, and bytes 4 to 7 hold the
 * sequence in BitConverter's machine byte order.
 */
using System;
using System.Xml.Serialization;

internal class ChunkHeader
{
    public ChunkHeader(uint sequence, byte counter, byte subType, byte typeCode)
    {
        this.sequence = sequence;
        this.counter = counter;
        this.subType = subType;
        this.typeCode = typeCode;
    }

    /// <summary>
    /// Reads back the layout that ToBytes writes; byte 0 is not checked.
    /// </summary>
    public ChunkHeader(byte[] data) : this(BitConverter.ToUInt32(data, 4), data[3], data[2], data[1])
    {
    }

    public PropertyTag Sequence()
    {
        return new PropertyTag(this.sequence);
    }

    public byte Counter()
    {
        return this.counter;
    }

    public byte SubType()
    {
        return this.subType;
    }

    public byte TypeCode()
    {
        return this.typeCode;
    }

    public void SetSequence(PropertyTag tag)
    {
        this.sequence = tag.RawValue();
    }

    /// <summary>
    /// In the default unchecked context, 255 wraps to 0.
    /// </summary>
    public void IncrementCounter()
    {
        this.counter += 1;
    }

    public byte[] ToBytes()
    {
        byte[] bytes = new byte[8];
        bytes[0] = 0xb5;
        bytes[1] = this.typeCode;
        bytes[2] = this.subType;
        bytes[3] = this.counter;
        Buffer.BlockCopy(BitConverter.GetBytes(this.sequence), 0, bytes, 4, 4);
        return bytes;
    }

    private readonly byte typeCode;
    private readonly byte subType;
    private byte counter;
    private uint sequence;
}
