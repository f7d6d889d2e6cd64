using System;

internal class CoordinatePacket : BiffRecord
{
    internal CoordinatePacket(Hyperlink3 A_0, CellRecord3 A_1)
    {
        recordId = 586;
        data = new byte[7];
        // For kind 0, the short index goes at offset 2; for any other kind, byte 6 is set to 1
        // instead.
        if (A_0.Kind() == 0)
        {
            Array.Copy(BitConverter.GetBytes(A_1.Flags()), 0, data, 0, 2);
            Array.Copy(BitConverter.GetBytes(A_1.ShortIndex()), 0, data, 2, 2);
            return;
        }
        Array.Copy(BitConverter.GetBytes(A_1.Flags()), 0, data, 0, 2);
        data[6] = 1;
    }
}
