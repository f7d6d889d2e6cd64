/*
 * Wraps one 32-bit integer that is read from and written to a byte array as four bytes through
 * BitConverter, in the machine's byte order. ReadFrom returns the offset just past the value so
 * consecutive fields can be read in sequence, while WriteTo writes in place and returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Spire.CompoundFile.Doc;

#pragma warning disable
#pragma warning disable 1591

[StructLayoutAttribute(LayoutKind.Sequential)]
internal class Int32Record 
{
    public const int HeaderSize = 0x4;
    private int value;
    internal int GetValue()
    {
        return value;
    }
    internal void SetValue(int newValue)
    {
        value = newValue;
    }
    /// <summary>
    /// The offset may be anywhere in 0..data.Length; when fewer than four bytes remain,
    /// BitConverter.ToInt32 throws instead. For example, offset 8 reads bytes 8 to 11 and returns
    /// 12.
    /// </summary>
    internal int ReadFrom (byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(ClipboardData.GetString("", 12));
        }
        if ((offset < 0))
        {
            throw new System.ArgumentOutOfRangeException(ClipboardData.GetString("", 12), ClipboardData.GetString("", 12));
        }
        if ((offset > data.Length))
        {
            throw new System.ArgumentOutOfRangeException(ClipboardData.GetString("", 12), ClipboardData.GetString("", 12));
        }
        value = BitConverter.ToInt32(data, offset);

        return (offset + 4);
    }
    internal void WriteTo(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(ClipboardData.GetString("", 15));
        }
        if ((offset < 0))
        {
            throw new System.ArgumentOutOfRangeException(ClipboardData.GetString("", 15));
        }
        if ((offset > data.Length))
        {
            throw new System.ArgumentOutOfRangeException(ClipboardData.GetString("", 15));
        }
        // Unlike ReadFrom, this method checks the full four-byte span, so writing at offset 6 of
        // an 8-byte array throws.
        if (((offset + 4) > data.Length))
        {
            throw new System.ArgumentOutOfRangeException(ClipboardData.GetString("", 15));
        }
        byte[] bytes = BitConverter.GetBytes(value);
        bytes.CopyTo(data, offset);
    }
}
