/*
 * Stores two fixed ushort values and copies them into a caller's byte buffer, first then second,
 * advancing the shared offset.
 */
using System;
using System.Text;
using Spire.DataExport.Common;

internal class UShortPair
{
    private ushort firstValue;

    private ushort secondValue;

    public UShortPair(ushort first, ushort second)
    {
        this.firstValue = first;
        this.secondValue = second;
    }

    public virtual void Serialize(byte[] buffer, ref int offset)
    {
        // Null buffer: nothing is written and offset stays unchanged.
        if (buffer == null)
        {
            return;
        }

        // Each ushort from BitConverter is two bytes in machine byte order, so an offset of 10
        // ends at 14.
        byte[] array = BitConverter.GetBytes(this.firstValue);

        Array.Copy(array, 0, buffer, offset, array.Length);

        offset += array.Length;

        array = BitConverter.GetBytes(this.secondValue);

        Array.Copy(array, 0, buffer, offset, array.Length);

        offset += array.Length;

    }

    public ushort FirstValue
    {
        get { return this.firstValue; }
    }

    public ushort SecondValue
    {
        get { return this.secondValue; }
    }

}
