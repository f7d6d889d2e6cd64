using System;

internal class RecordPacket : BiffRecord
{
    internal RecordPacket()
    {
        recordId = 370;
    }

    internal void WriteRecord(DynamicValue A_0)
    {
        data = new byte[5];
        // A 4-byte type tag followed by a one-byte error code.
        Array.Copy(BitConverter.GetBytes(A_0.typeTag), 0, data, 0, 4);
        byte b = GetCode((ErrorValue2)A_0.rawValue);
        data[4] = b;
    }

    /// <summary>
    /// Maps an error value to its stored code; values 1, 4 and 7, and anything unknown, give 0.
    /// </summary>
    internal static byte GetCode(ErrorValue2 A_0)
    {
        switch (A_0)
        {
            case 0:
                return 7;
            case (ErrorValue2)1:
                return 0;
            case (ErrorValue2)2:
                return 42;
            case (ErrorValue2)3:
                return 29;
            case (ErrorValue2)4:
                return 0;
            case (ErrorValue2)5:
                return 36;
            case (ErrorValue2)6:
                return 23;
            case (ErrorValue2)7:
                return 0;
            case (ErrorValue2)8:
                return 15;
            default:
                return 0;
        }
    }
}
