/*
 * Encodes an ErrorValue2 as a record of type 170 with a 17-byte payload: a flag byte, then the
 * value and the optional value as 8-byte doubles.
 */
using System;

internal partial class RecordEncoder : RecordBase2
{
    internal RecordEncoder()
    {
        RecordType = 170;
    }

    internal void WriteRecord(ErrorValue2 value)
    {
        Data = new byte[17];
        // Bit 1 marks the first setting, bit 2 the second, and bit 4 a present optional value.
        byte flags = 0;
        if (value.IsFirstSet())
        {
            flags |= 1;
        }
        if (value.IsSecondSet())
        {
            flags |= 2;
        }
        if (value.GetOptionalValue() != null)
        {
            flags |= 4;
        }
        Data[0] = flags;
        Array.Copy(BitConverter.GetBytes((double)value.GetValue()), 0, Data, 1, 8);
        if (value.GetOptionalValue() != null)
        {
            // When there is no optional value, bytes 9 to 16 stay zero.
            Array.Copy(BitConverter.GetBytes((double)value.GetOptionalValue()), 0, Data, 9, 8);
        }
    }
}
