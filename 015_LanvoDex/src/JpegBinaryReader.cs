using System;
using System.IO;
using System.Text;
internal class JpegBinaryReader : BinaryReader
{
    private bool _isBigEndian;

    /// <summary>
    /// Initializes a new instance of <see cref="T:System.IO.BinaryReader"/> with an unencoded ASCII string <see cref="T:System.Text.Encoding"/> and a little-endian output.
    /// </summary>
    /// <param name="input">
    /// The <see cref="T:System.IO.Stream"/> input.
    /// </param>
    public JpegBinaryReader(Stream input)
        : base(input)
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="T:System.IO.BinaryReader"/> with a specified <see cref="T:System.Text.Encoding"/> and a little-endian output.
    /// </summary>
    /// <param name="input">
    /// The <see cref="T:System.IO.Stream"/> input.
    /// </param>
    /// <param name="encoding">
    /// The <see cref="T:System.Text.Encoding"/> encoding.
    /// </param>
    public JpegBinaryReader(Stream input, Encoding encoding)
        : base(input, encoding)
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="T:System.IO.BinaryReader"/> with a specified <see cref="T:System.Text.Encoding"/> and endianess.
    /// </summary>
    /// <param name="input">
    /// The <see cref="T:System.IO.Stream"/> input.
    /// </param>
    /// <param name="encoding">
    /// The <see cref="T:System.Text.Encoding"/> encoding.
    /// </param>
    /// <param name="isBigEndian">
    /// if set to <c>true</c> is big-endian.
    /// </param>
    public JpegBinaryReader(Stream input, Encoding encoding, bool isBigEndian)
        : base(input, encoding)
    {
        this._isBigEndian = isBigEndian;
    }

    /// <summary>
    /// Reads a decimal from the current stream and advances the current position of the stream by sixteen bytes.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <returns>A decimal read from the current stream.</returns>
    public override decimal ReadDecimal()
    {
        if (this._isBigEndian)
        {
            byte[] buffer = this.ReadBytes(16);
            Array.Reverse(buffer);

            int[] bits ={ BitConverter.ToInt32(buffer, 0), BitConverter.ToInt32(buffer, 4), BitConverter.ToInt32(buffer, 8), BitConverter.ToInt32(buffer, 12) };
            return new decimal(bits);
        }
        else
        {
            return base.ReadDecimal();
        }
    }

    /// <summary>
    /// Reads a double from the current stream and advances the current position of the stream by eight bytes.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <returns>A double read from the current stream.</returns>
    public override double ReadDouble()
    {
        if (this._isBigEndian)
        {
            byte[] buffer = this.ReadBytes(8);
            Array.Reverse(buffer);

            return BitConverter.ToDouble(buffer, 0);
        }
        else
        {
            return base.ReadDouble();
        }
    }

    /// <summary>
    /// Reads a 16-bit integer from the current stream and advances the current position of the stream by two bytes.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <returns>A 16-bit integer read from the current stream.</returns>
    public override short ReadInt16()
    {
        if (this._isBigEndian)
        {
            byte[] buffer = this.ReadBytes(2);
            Array.Reverse(buffer);

            return BitConverter.ToInt16(buffer, 0);
        }

        return base.ReadInt16();
    }

    /// <summary>
    /// Reads a 32-bit integer from the current stream and advances the current position of the stream by four bytes.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <returns>A 32-bit integer read from the current stream.</returns>
    public override int ReadInt32()
    {
        if (this._isBigEndian)
        {
            byte[] buffer = this.ReadBytes(4);
            Array.Reverse(buffer);

            return BitConverter.ToInt32(buffer, 0);
        }
        else
        {
            return base.ReadInt32();
        }
    }

    /// <summary>
    /// Reads a 64-bit integer from the current stream and advances the current position of the stream by eight bytes.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <returns>A 64-bit integer read from the current stream.</returns>
    public override long ReadInt64()
    {
        if (this._isBigEndian)
        {
            byte[] buffer = this.ReadBytes(8);
            Array.Reverse(buffer);

            return BitConverter.ToInt64(buffer, 0);
        }
        else
        {
            return base.ReadInt64();
        }
    }

    /// <summary>
    /// Reads a float from the current stream and advances the current position of the stream by four bytes.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <returns>A float read from the current stream.</returns>
    public override float ReadSingle()
    {
        if (this._isBigEndian)
        {
            byte[] buffer = this.ReadBytes(4);
            Array.Reverse(buffer);

            return BitConverter.ToSingle(buffer, 0);
        }
        else
        {
            return base.ReadSingle();
        }
    }

    /// <summary>
    /// Reads a 16-bit unsigned integer from the current stream and advances the current position of the stream by two bytes.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <returns>A 16-bit unsigned integer read from the current stream.</returns>
    public override ushort ReadUInt16()
    {
        if (this._isBigEndian)
        {
            byte[] buffer = this.ReadBytes(2);
            Array.Reverse(buffer);

            return BitConverter.ToUInt16(buffer, 0);
        }
        else
        {
            return base.ReadUInt16();
        }
    }

    /// <summary>
    /// Reads a 32-bit unsigned integer from the current stream and advances the current position of the stream by four bytes.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <returns>A 32-bit unsigned integer read from the current stream.</returns>
    public override uint ReadUInt32()
    {
        if (this._isBigEndian)
        {
            byte[] buffer = this.ReadBytes(4);
            Array.Reverse(buffer);

            return BitConverter.ToUInt32(buffer, 0);
        }
        else
        {
            return base.ReadUInt32();
        }
    }

    /// <summary>
    /// Reads a 64-bit unsigned integer from the current stream and advances the current position of the stream by eight bytes.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <returns>A 64-bit unsigned integer read from the current stream.</returns>
    public override ulong ReadUInt64()
    {
        if (this._isBigEndian)
        {
            byte[] buffer = this.ReadBytes(8);
            Array.Reverse(buffer);

            return BitConverter.ToUInt64(buffer, 0);
        }

        return base.ReadUInt64();
    }
}
