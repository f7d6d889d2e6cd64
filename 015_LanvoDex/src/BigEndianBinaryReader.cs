/*
 * Extends BinaryReader so that, when the three-argument constructor is given true, each overridden
 * numeric read takes the value's bytes, reverses them and decodes them with BitConverter, turning
 * big-endian input into the little-endian order BitConverter uses on common hosts. With the flag
 * false, each override just calls the base method. Reads not overridden, such as bytes and
 * strings, ignore the flag.
 */
using System;
using System.Text;
using System.IO;

internal class BigEndianBinaryReader : BinaryReader
{
    /// <summary>
    /// False unless set by the three-argument constructor, and nothing else assigns it.
    /// </summary>
    private bool bigEndian;
    public BigEndianBinaryReader(Stream input) : base(input) { }
    public BigEndianBinaryReader(Stream input, Encoding encoding) : base(input, encoding) { }
    public BigEndianBinaryReader(Stream input, Encoding encoding, bool bigEndian) : base(input, encoding) { this.bigEndian = bigEndian; }
    public override decimal ReadDecimal()
    {
        if (this.bigEndian)
        {
            // If fewer bytes remain, ReadBytes returns a shorter array and BitConverter throws an
            // argument exception, not the EndOfStreamException the base reads raise; the same
            // holds for every override below.
            byte[] bytes = this.ReadBytes(16);
            Array.Reverse(bytes);
            // Reversing all 16 bytes also reverses the order of the four ints, so the stream must
            // hold flags, hi, mid, lo, each big-endian; after reversal offsets 0, 4, 8, 12 hold
            // lo, mid, hi, flags, the order decimal(int[]) takes.
            return new decimal(new int[] { BitConverter.ToInt32(bytes, 0), BitConverter.ToInt32(bytes, 4), BitConverter.ToInt32(bytes, 8), BitConverter.ToInt32(bytes, 12) });
        }
        return base.ReadDecimal();
    }
    public override double ReadDouble()
    {
        if (this.bigEndian)
        {
            byte[] bytes = this.ReadBytes(8);
            Array.Reverse(bytes);
            return BitConverter.ToDouble(bytes, 0);
        }
        return base.ReadDouble();
    }
    public override Int16 ReadInt16()
    {
        if (this.bigEndian)
        {
            // Example: stream bytes 0x01 0x02 become 0x02 0x01, which BitConverter on a
            // little-endian host reads as 0x0102, that is 258.
            byte[] bytes = this.ReadBytes(2);
            Array.Reverse(bytes);
            return BitConverter.ToInt16(bytes, 0);
        }
        return base.ReadInt16();
    }
    public override Int32 ReadInt32()
    {
        if (this.bigEndian)
        {
            byte[] bytes = this.ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }
        return base.ReadInt32();
    }
    public override Int64 ReadInt64()
    {
        if (this.bigEndian)
        {
            byte[] bytes = this.ReadBytes(8);
            Array.Reverse(bytes);
            return BitConverter.ToInt64(bytes, 0);
        }
        return base.ReadInt64();
    }
    public override Single ReadSingle()
    {
        if (this.bigEndian)
        {
            byte[] bytes = this.ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }
        return base.ReadSingle();
    }
    public override UInt16 ReadUInt16()
    {
        if (this.bigEndian)
        {
            byte[] bytes = this.ReadBytes(2);
            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }
        return base.ReadUInt16();
    }
    public override UInt32 ReadUInt32()
    {
        if (this.bigEndian)
        {
            byte[] bytes = this.ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }
        return base.ReadUInt32();
    }
    public override UInt64 ReadUInt64()
    {
        if (this.bigEndian)
        {
            byte[] bytes = this.ReadBytes(8);
            Array.Reverse(bytes);
            return BitConverter.ToUInt64(bytes, 0);
        }
        return base.ReadUInt64();
    }
}
