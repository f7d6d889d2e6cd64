/*
 * Packs axis scale settings into a 42-byte record (code 4127). Five 8-byte doubles at offsets 0,
 * 8, 16, 24 and 32 hold minimum, maximum, major unit, minor unit and crossing value, and a flag
 * byte follows at 40. The constructor sets the five low flag bits, and WriteDoubleValues clears
 * one for each value supplied explicitly, so an untouched setting keeps its bit. On logarithmic
 * axes values are stored as base-10 logarithms, and RoundDown and RoundUp widen the minimum and
 * maximum to whole exponents.
 */
using System;

internal class DoubleRecordWriter : PacketBase
{
    internal DoubleRecordWriter()
    {
        SetRecordCode(4127);
        SetLength(42);
        Data = new byte[GetLength()];

        // 31 sets bits 0-4, one per automatic value. Byte 41 is fixed at 1.
        Data[40] = 31;
        Data[41] = 1;
    }

    internal void WriteDoubleValues(CellProperties value)
    {
        try
        {
            if (!value.IsAutoMin())
            {
                double minimum;
                // ReadValue supplies the minimum as a double or as a DateTime, which is turned
                // into an OLE Automation date number. Any other type fails the cast and ends in
                // the catch below.
                if (value.ReadValue() is double)
                {
                    minimum = (double)value.ReadValue();
                }
                else
                {
                    DateTime dateTime = (DateTime)value.ReadValue();
                    minimum = dateTime.ToOADate();
                }
                if (value.IsLogarithmic())
                {
                    // For example, a minimum of 0.05 gives log10 -1.30, which is rounded down to
                    // -2.
                    minimum = Math.Log10(minimum);
                    minimum = RoundDown(minimum);
                }
                // This overload copies 8 bytes to offset 0, the minimum slot.
                Array.Copy(BitConverter.GetBytes(minimum), Data, 8);
                Data[40] &= 254;
            }
            if (!value.IsAutoMax())
            {
                double maximum;
                if (value.MaxValue() is double)
                {
                    maximum = (double)value.MaxValue();
                }
                else
                {
                    DateTime dateTime = (DateTime)value.MaxValue();
                    maximum = dateTime.ToOADate();
                }
                if (value.IsLogarithmic())
                {
                    // For example, a maximum of 500 gives log10 2.70, which is rounded up to 3.
                    maximum = Math.Log10(maximum);
                    maximum = RoundUp(maximum);
                }
                Array.Copy(BitConverter.GetBytes(maximum), 0, Data, 8, 8);
                Data[40] &= 253;
            }
            if (!value.IsAutoMajor())
            {
                double majorUnit = value.MajorUnit();
                if (value.IsLogarithmic())
                {
                    majorUnit = Math.Log10(majorUnit);
                }
                Array.Copy(BitConverter.GetBytes(majorUnit), 0, Data, 16, 8);
                Data[40] &= 251;
            }
            if (!value.IsAutoMinor())
            {
                double minorUnit = value.MinorUnit();
                if (value.IsLogarithmic())
                {
                    minorUnit = Math.Log10(minorUnit);
                }
                Array.Copy(BitConverter.GetBytes(minorUnit), 0, Data, 24, 8);
                Data[40] &= 247;
            }
            // A custom crossing writes its value at offset 32 and clears bit 4. Crossing at the
            // maximum sets bit 7 instead and leaves bit 4 set.
            if (value.CrossKind() == ValueKind5.Custom)
            {
                double crossValue = value.Scale();
                if (value.IsLogarithmic())
                {
                    crossValue = Math.Log10(crossValue);
                }
                Array.Copy(BitConverter.GetBytes(crossValue), 0, Data, 32, 8);
                Data[40] &= 239;
            }
            else if (value.CrossKind() == ValueKind5.Maximum)
            {
                Data[40] |= 128;
            }
            // Bit 5 marks a logarithmic scale and bit 6 a hidden axis.
            if (value.IsLogarithmic())
            {
                Data[40] |= 32;
            }
            if (value.IsHidden())
            {
                Data[40] |= 64;
            }
        }
        catch (Exception ex)
        {
            // Any failure is rethrown wrapped, keeping the original as the inner exception.
            throw new Exception("", ex);
        }
    }

    /// <summary>
    /// Rounds toward negative infinity by way of the absolute value: 2.7 gives 2, -2.3 gives -3 and
    /// -2.0 stays -2. The floor passes through an int cast.
    /// </summary>
    private static double RoundDown(double value)
    {
        bool positive = true;
        if (value < 0.0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (positive)
        {
            double truncated = (int)Math.Floor(value);
            return truncated;
        }
        double result = (int)Math.Floor(value);
        if (result != value)
        {
            result += 1.0;
        }
        return -result;
    }

    /// <summary>
    /// Rounds toward positive infinity, mirroring RoundDown: 2.3 gives 3, 2.0 stays 2 and -2.7
    /// gives -2.
    /// </summary>
    private double RoundUp(double value)
    {
        bool positive = true;
        if (value < 0.0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (positive)
        {
            double result = (int)Math.Floor(value);
            if (result != value)
            {
                result += 1.0;
            }
            return result;
        }
        double truncated = (int)Math.Floor(value);
        return -truncated;
    }
}
