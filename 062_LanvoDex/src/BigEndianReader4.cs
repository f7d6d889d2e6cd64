/*
 * Reads binary data like BinaryReader, but when the three-argument constructor is given true, each
 * overridden numeric read takes the value's raw bytes with ReadBytes, reverses them and converts
 * them with BitConverter, so big-endian input ends up in the byte order BitConverter expects on a
 * little-endian host. With the flag false, or through the other two constructors, each override
 * just calls the base method. Methods not overridden here, such as ReadChar or ReadString, ignore
 * the flag.
 */
using System;
using System.IO;
using System.Text;

internal class BigEndianReader4 : BinaryReader
{
    /// <summary>
    /// Defaults to false, so the one- and two-argument constructors give the plain base-class
    /// reads.
    /// </summary>
    private bool bigEndian;
    public BigEndianReader4(Stream stream)
        : base(stream)
    {
    }

    public BigEndianReader4(Stream stream, Encoding encoding)
        : base(stream, encoding)
    {
    }

    public BigEndianReader4(Stream stream, Encoding encoding, bool bigEndian)
        : base(stream, encoding)
    {
        this.bigEndian = bigEndian;
    }

    public override decimal ReadDecimal()
    {
        if (this.bigEndian)
        {
            // All 16 bytes are reversed as one block, so the four ints come from the reversed
            // buffer in its new order rather than being swapped one at a time.
            byte[] array = this.ReadBytes(16);
            Array.Reverse(array);
            return new decimal(new int[]
			{
				BitConverter.ToInt32(array, 0),
				BitConverter.ToInt32(array, 4),
				BitConverter.ToInt32(array, 8),
				BitConverter.ToInt32(array, 12)
			});
        }
        return base.ReadDecimal();
    }

    public override double ReadDouble()
    {
        if (this.bigEndian)
        {
            // Near the end of the stream ReadBytes can return fewer than 8 bytes, and BitConverter
            // then throws an argument error instead of the EndOfStreamException the base method
            // gives.
            byte[] array = this.ReadBytes(8);
            Array.Reverse(array);
            return BitConverter.ToDouble(array, 0);
        }
        return base.ReadDouble();
    }

    public override short ReadInt16()
    {
        if (this.bigEndian)
        {
            byte[] array = this.ReadBytes(2);
            Array.Reverse(array);
            return BitConverter.ToInt16(array, 0);
        }
        return base.ReadInt16();
    }

    public override int ReadInt32()
    {
        if (this.bigEndian)
        {
            byte[] array = this.ReadBytes(4);
            Array.Reverse(array);
            return BitConverter.ToInt32(array, 0);
        }
        return base.ReadInt32();
    }

    public override long ReadInt64()
    {
        if (this.bigEndian)
        {
            byte[] array = this.ReadBytes(8);
            Array.Reverse(array);
            return BitConverter.ToInt64(array, 0);
        }
        return base.ReadInt64();
    }

    public override float ReadSingle()
    {
        if (this.bigEndian)
        {
            byte[] array = this.ReadBytes(4);
            Array.Reverse(array);
            return BitConverter.ToSingle(array, 0);
        }
        return base.ReadSingle();
    }

    public override ushort ReadUInt16()
    {
        if (this.bigEndian)
        {
            byte[] array = this.ReadBytes(2);
            Array.Reverse(array);
            return BitConverter.ToUInt16(array, 0);
        }
        return base.ReadUInt16();
    }

    public override uint ReadUInt32()
    {
        if (this.bigEndian)
        {
            byte[] array = this.ReadBytes(4);
            Array.Reverse(array);
            return BitConverter.ToUInt32(array, 0);
        }
        return base.ReadUInt32();
    }

    public override ulong ReadUInt64()
    {
        if (this.bigEndian)
        {
            byte[] array = this.ReadBytes(8);
            Array.Reverse(array);
            return BitConverter.ToUInt64(array, 0);
        }
        return base.ReadUInt64();
    }
}
