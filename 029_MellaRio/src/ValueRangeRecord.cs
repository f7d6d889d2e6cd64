/*
 * Translates a CellSource's orientation, direction, kind, cap and amount into a fixed 14-byte
 * record (code 4187). Bytes 12-13 end up either as 1 for non-custom kinds or, for the custom kind,
 * as the count of the plus or minus value list that matches the direction.
 */
using System;

internal class ValueRangeRecord : PacketBase
{
    public ValueRangeRecord()
    {
        SetRecordCode(4187);
        SetLength(14);
        Data = new byte[GetLength()];
    }

    internal void WriteValidationData(CellSource source)
    {
        // Byte 0 combines orientation and direction: 1 or 2 when not vertical, 3 or 4 when
        // vertical, with the lower number for Plus.
        if (source.IsVertical())
        {
            if (source.Direction() == ValueKind11.Plus)
            {
                Data[0] = 3;
            }
            else
            {
                Data[0] = 4;
            }
        }
        else
        {
            if (source.Direction() == ValueKind11.Plus)
            {
                Data[0] = 1;
            }
            else
            {
                Data[0] = 2;
            }
        }
        // Kinds not listed here leave byte 1 at 0.
        switch (source.Kind())
        {
            case CellKind2.Custom:
                Data[1] = 4;
                break;
            case CellKind2.Fixed:
                Data[1] = 2;
                break;
            case CellKind2.Percentage:
                Data[1] = 1;
                break;
            case CellKind2.StandardDeviation:
                Data[1] = 3;
                break;
            case CellKind2.StandardError:
                Data[1] = 5;
                break;
        }
        if (source.HasCap())
        {
            Data[2] = 1;
        }
        Data[3] = 1;
        // Bytes 4-11 take the 8 bytes of Amount().
        Array.Copy(BitConverter.GetBytes(source.Amount()), 0, Data, 4, 8);
        if (source.Kind() != CellKind2.Custom)
        {
            Data[12] = 1;
            return;
        }
        IRecordProperties values = null;
        if (source.Direction() == ValueKind11.Plus)
        {
            values = source.PlusValues();
        }
        else
        {
            values = source.MinusValues();
        }
        // With no value list, bytes 12-13 stay 0. A count above 65535 is truncated by the ushort
        // cast.
        if (values != null)
        {
            ushort count = (ushort)values.Length();
            Array.Copy(BitConverter.GetBytes(count), 0, Data, 12, 2);
        }
    }
}
