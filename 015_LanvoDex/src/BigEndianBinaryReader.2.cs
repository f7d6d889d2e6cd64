/*
 * Reads binary data like BinaryReader, but when the three-argument constructor is given true, each
 * multi-byte integer and floating-point read flips its bytes from big-endian order before
 * conversion. Each override reads the exact width with ReadBytes, reverses the array and hands it
 * to BitConverter; with the flag off, each defers to the base reader. Byte, char, boolean and
 * string reads are not overridden.
 */
#region

using System;
using System.IO;
using System.Text;

#endregion

internal class BigEndianBinaryReader : BinaryReader
{
    /// <summary>
    /// Stays false unless the three-argument constructor sets it, so the first two constructors
    /// give the base reader's little-endian reads.
    /// </summary>
    private bool isBigEndian;

    public BigEndianBinaryReader(Stream stream)
        : base(stream)
    {
    }

    public BigEndianBinaryReader(Stream stream, Encoding encoding)
        : base(stream, encoding)
    {
    }

    public BigEndianBinaryReader(Stream stream, Encoding encoding, bool bigEndian)
        : base(stream, encoding)
    {
        isBigEndian = bigEndian;
    }

    public override decimal ReadDecimal()
    {
        if (isBigEndian)
        {
            // All 16 bytes are reversed as one block, so the stream must hold the four ints last
            // to first (flags, hi, mid, lo, each big-endian), which decimal(int[]) then receives
            // as lo, mid, hi, flags.
            var val2 = ReadBytes(16);
            Array.Reverse(val2);
            return new decimal(new[]
            {
                BitConverter.ToInt32(val2, 0), BitConverter.ToInt32(val2, 4), BitConverter.ToInt32(val2, 8),
                BitConverter.ToInt32(val2, 12)
            });
        }
        return base.ReadDecimal();
    }


    public override double ReadDouble()
    {
        if (isBigEndian)
        {
            var val = ReadBytes(8);
            Array.Reverse(val);
            return BitConverter.ToDouble(val, 0);
        }
        return base.ReadDouble();
    }


    public override short ReadInt16()
    {
        if (isBigEndian)
        {
            var val = ReadBytes(2);
            Array.Reverse(val);
            return BitConverter.ToInt16(val, 0);
        }
        return base.ReadInt16();
    }

    public override int ReadInt32()
    {
        if (isBigEndian)
        {
            // Reversal puts big-endian bytes into the order BitConverter reads on a little-endian
            // machine: 00 00 01 02 becomes 02 01 00 00 and yields 258. Near the stream's end
            // ReadBytes can return fewer bytes, and BitConverter then throws ArgumentException.
            var val = ReadBytes(4);
            Array.Reverse(val);
            return BitConverter.ToInt32(val, 0);
        }
        return base.ReadInt32();
    }

    public override long ReadInt64()
    {
        if (isBigEndian)
        {
            var val = ReadBytes(8);
            Array.Reverse(val);
            return BitConverter.ToInt64(val, 0);
        }
        return base.ReadInt64();
    }

    public override float ReadSingle()
    {
        if (isBigEndian)
        {
            var val = ReadBytes(4);
            Array.Reverse(val);
            return BitConverter.ToSingle(val, 0);
        }
        return base.ReadSingle();
    }


    public override ushort ReadUInt16()
    {
        if (isBigEndian)
        {
            var val = ReadBytes(2);
            Array.Reverse(val);
            return BitConverter.ToUInt16(val, 0);
        }
        return base.ReadUInt16();
    }


    public override uint ReadUInt32()
    {
        if (isBigEndian)
        {
            var val = ReadBytes(4);
            Array.Reverse(val);
            return BitConverter.ToUInt32(val, 0);
        }
        return base.ReadUInt32();
    }

    public override ulong ReadUInt64()
    {
        if (isBigEndian)
        {
            var val = ReadBytes(8);
            Array.Reverse(val);
            return BitConverter.ToUInt64(val, 0);
        }
        return base.ReadUInt64();
    }
}
