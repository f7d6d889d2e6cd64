using System;
using System.IO;
using System.Text;
internal class JpegBinaryWriter : BinaryWriter
{
    private bool _isBigEndian;

    /// <summary>
    /// Initializes a new instance of <see cref="T:System.IO.BinaryWriter"/> with an unencoded ASCII string <see cref="T:System.Text.Encoding"/> and a little-endian output.
    /// </summary>
    /// <param name="output">
    /// The <see cref="T:System.IO.Stream"/> output.
    /// </param>
    public JpegBinaryWriter(Stream output)
        : base(output)
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="T:System.IO.BinaryWriter"/> with a specified <see cref="T:System.Text.Encoding"/> and a little-endian output.
    /// </summary>
    /// <param name="output">
    /// The <see cref="T:System.IO.Stream"/> output.
    /// </param>
    /// <param name="encoding">
    /// The <see cref="T:System.Text.Encoding"/> encoding.
    /// </param>
    public JpegBinaryWriter(Stream output, Encoding encoding)
        : base(output, encoding)
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="T:System.IO.BinaryWriter"/> with a specified <see cref="T:System.Text.Encoding"/> and endianess.
    /// </summary>
    /// <param name="output">
    /// The <see cref="T:System.IO.Stream"/> output.
    /// </param>
    /// <param name="encoding">
    /// The <see cref="T:System.Text.Encoding"/> encoding.
    /// </param> 
    /// <param name="isBigEndian">
    /// if set to <c>true</c> is big-endian.
    /// </param>
    public JpegBinaryWriter(Stream output, Encoding encoding, bool isBigEndian)
        : base(output, encoding)
    {
        this._isBigEndian = isBigEndian;
    }

    /// <summary>
    /// Writes the specified data to the current stream.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <param name="value">A decimal representing the data to write.</param>
    /// <exception cref="NotImplementedException">Writes decimals in big-endian are not yet implemented.</exception>
    public override void Write(decimal value)
    {
        if (this._isBigEndian)
        {
            throw new NotImplementedException();
        }

        base.Write(value);
    }

    /// <summary>
    /// Writes the specified data to the current stream.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <param name="value">A double representing the data to write.</param>
    public override void Write(double value)
    {
        if (this._isBigEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);

            base.Write(buffer);
        }
        else
        {
            base.Write(value);
        }
    }

    /// <summary>
    /// Writes the specified data to the current stream.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <param name="value">A float representing the data to write.</param>
    public override void Write(float value)
    {
        if (this._isBigEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);

            base.Write(buffer);
        }
        else
        {
            base.Write(value);
        }
    }

    /// <summary>
    /// Writes the specified data to the current stream.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <param name="value">An integer representing the data to write.</param>
    public override void Write(int value)
    {
        if (this._isBigEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);

            base.Write(buffer);
        }
        else
        {
            base.Write(value);
        }
    }

    /// <summary>
    /// Writes the specified data to the current stream.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <param name="value">A long representing the data to write.</param>
    public override void Write(long value)
    {
        if (this._isBigEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);

            base.Write(buffer);
        }
        else
        {
            base.Write(value);
        }
    }

    /// <summary>
    /// Writes the specified data to the current stream.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <param name="value">A short representing the data to write.</param>
    public override void Write(short value)
    {
        if (this._isBigEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);

            base.Write(buffer);
        }
        else
        {
            base.Write(value);
        }
    }

    /// <summary>
    /// Writes the specified data to the current stream.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <param name="value">An uint representing the data to write.</param>
    public override void Write(uint value)
    {
        if (this._isBigEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);

            base.Write(buffer);
        }
        else
        {
            base.Write(value);
        }
    }

    /// <summary>
    /// Writes the specified data to the current stream.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <param name="value">An ulong representing the data to write.</param>
    public override void Write(ulong value)
    {
        if (this._isBigEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);

            base.Write(buffer);
        }
        else
        {
            base.Write(value);
        }
    }

    /// <summary>
    /// Writes the specified data to the current stream.
    /// Overridden for the big-endian support.
    /// </summary>
    /// <param name="value">An ushort representing the data to write.</param>
    public override void Write(ushort value)
    {
        if (this._isBigEndian)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);

            base.Write(buffer);
        }
        else
        {
            base.Write(value);
        }
    }
}
