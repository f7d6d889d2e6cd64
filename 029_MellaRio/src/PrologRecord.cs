/*
 * Builds a 6-byte record of type 4123 from a ChartFormat. For a shape type that IsLinkKind
 * accepts, it stores fixed values and stops. Otherwise it stores the zoom, a style code and a flag
 * byte.
 */
using System;

internal class PrologRecord : PacketBase
{
    internal PrologRecord(RecordContext A_0, ChartFormat A_1)
    {
        SetRecordType(4123);
        Context = A_0;
        SetLength(6);
        Data = new byte[6];
        if (SegmentCollection2.IsLinkKind(A_1.GetShapeType()))
        {
            Data[0] = 100;
            Data[2] = 1;
            return;
        }
        Array.Copy(BitConverter.GetBytes((ushort)A_1.GetZoom()), 0, Data, 0, 2);
        switch (A_1.GetStyleInfo())
        {
            case Anchor2.Minus32767:
                Data[2] = 2;
                break;
            case Anchor2.Successive:
                Data[2] = 1;
                break;
        }
        // Bit 0 of byte 4 is always set on this path. Tracking adds bit 1 and stability adds bit
        // 2, so both together give 7.
        Data[4] = 1;
        if (A_1.GetTracking())
        {
            Data[4] |= 2;
        }
        if (A_1.IsStable())
        {
            Data[4] |= 4;
        }
    }
}
