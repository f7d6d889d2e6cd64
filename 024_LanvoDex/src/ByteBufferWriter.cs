using System;
using System.Text;

/// <summary>
/// Writes big-endian binary data into a byte buffer.
/// </summary>
internal class ByteBufferWriter
{
    internal const int Int32Size = 4;
    internal const int Int16Size = 2;
    internal const int Int64Size = 8;
    private const float maxSize = 16384;

    /// <summary>
    /// The bytes written so far
    /// </summary>
    private byte[] buf;
    /// <summary>
    /// Zero-based byte index in the array to write the next element.
    /// </summary>
    private int index;

    /// <summary>
    /// Gets the current contents of the buffer.
    /// </summary>
    public byte[] GetBuffer() { return buf; }

    /// <summary>
    /// Indicates the current write position.
    /// </summary>
    public int GetPosition() { return index; }

    /// <summary>
    /// Used to encode strings with ANSI characters
    /// </summary>
    private readonly Encoding latinEncoder = Encoding.GetEncoding("latin1");

    /// <summary>
    /// Initializes a new instance of the ByteBufferWriter class.
    /// </summary>
    /// <param name="initialCapacity">
    /// The number of bytes the internal array can contain.
    /// </param>
    public ByteBufferWriter(int initialCapacity)
    {
        buf = new byte[initialCapacity];
    }

    /// <summary>
    /// Writes a 16-bit signed integer as two bytes, high byte first.
    /// </summary>
    /// <param name="val">The value to write.</param>
    public void WriteInt16(short val)
    {
        byte[] order = BitConverter.GetBytes(val);
        Array.Reverse(order);
        Append(order);
    }

    /// <summary>
    /// Writes a 16-bit unsigned integer as two bytes, high byte first.
    /// </summary>
    /// <param name="val">The value to write.</param>
    public void WriteUInt16(ushort val)
    {
        byte[] order = BitConverter.GetBytes(val);
        Array.Reverse(order);
        Append(order);
    }

    /// <summary>
    /// Writes a 32-bit signed integer as four bytes, high byte first.
    /// </summary>
    /// <param name="val">The value to write.</param>
    public void WriteInt32(int val)
    {
        byte[] order = BitConverter.GetBytes(val);
        Array.Reverse(order);
        Append(order);
    }

    /// <summary>
    /// Writes a 32-bit unsigned integer as four bytes, high byte first.
    /// </summary>
    /// <param name="val">The value to write.</param>
    public void WriteUInt32(uint val)
    {
        byte[] order = BitConverter.GetBytes(val);
        Array.Reverse(order);
        Append(order);
    }

    /// <summary>
    /// Writes the contents of a string.
    /// </summary>
    /// <param name="val">The string to write.</param>
    public void WriteString(string val)
    {
        byte[] bytes;

        if (val == null)
        {
            throw new ArgumentNullException("val");
        }
        bytes = latinEncoder.GetBytes(val);
        Append(bytes);
    }

    /// <summary>
    /// Writes the contents of an array of bytes.
    /// </summary>
    /// <param name="val">The array of bytes to write.</param>
    public void WriteBytes(byte[] val)
    {
        Append(val);
    }

    private void Append(byte[] val)
    {
        if (val == null)
        {
            throw new ArgumentNullException("val");
        }
        Array.Copy(val, 0, buf, index, val.Length);
        index += val.Length;
    }
}
