/// <summary>
/// Writes a fixed-content record (code 2128) whose payload depends on a version byte. Bytes 0-1
/// repeat the record code, bytes 4-5 hold a version value and byte 6 a group count, and 4-byte
/// groups of two 16-bit values follow from byte 8. Version 9 yields one group, 12 and 14 yield
/// four, and every other version yields three, with 10 written as its version.
/// </summary>
internal class DeflateFixedTable : PacketBase
{
    internal DeflateFixedTable()
    {
        SetRecordCode(2128);
    }

    internal void WriteDeflateTable(byte version)
    {
        switch (version)
        {
            // Bytes 0-1 (80, 8) read low byte first as 2128, the record code. Byte 6 counts the
            // 4-byte groups that start at byte 8.
            case 9:
                SetLength(12);
                Data = new byte[GetLength()];
                Data[0] = 80;
                Data[1] = 8;
                Data[4] = 9;
                Data[5] = 9;
                Data[6] = 1;
                Data[8] = 80;
                Data[9] = 8;
                Data[10] = 90;
                Data[11] = 8;
                return;
            case 12:
            // Writes the passed version into bytes 4-5, so the payloads for 12 and 14 differ only
            // there.
            case 14:
                SetLength(24);
                Data = new byte[GetLength()];
                Data[0] = 80;
                Data[1] = 8;
                Data[4] = version;
                Data[5] = version;
                Data[6] = 4;
                Data[8] = 80;
                Data[9] = 8;
                Data[10] = 90;
                Data[11] = 8;
                Data[12] = 97;
                Data[13] = 8;
                Data[14] = 97;
                Data[15] = 8;
                Data[16] = 106;
                Data[17] = 8;
                Data[18] = 107;
                Data[19] = 8;
                Data[20] = 157;
                Data[21] = 8;
                Data[22] = 166;
                Data[23] = 8;
                return;
            default:
                // Any other version, including 10 or 0, is written as 10 with three groups and a
                // 20-byte length.
                SetLength(20);
                Data = new byte[GetLength()];
                Data[0] = 80;
                Data[1] = 8;
                Data[4] = 10;
                Data[5] = 10;
                Data[6] = 3;
                Data[8] = 80;
                Data[9] = 8;
                Data[10] = 90;
                Data[11] = 8;
                Data[12] = 97;
                Data[13] = 8;
                Data[14] = 97;
                Data[15] = 8;
                Data[16] = 106;
                Data[17] = 8;
                Data[18] = 107;
                Data[19] = 8;
                return;
        }
    }

    /// <summary>
    /// Produces the same 12 bytes as the version 9 branch without taking a version.
    /// </summary>
    internal void WriteShortDeflateTable()
    {
        SetLength(12);
        Data = new byte[GetLength()];
        Data[0] = 80;
        Data[1] = 8;
        Data[4] = 9;
        Data[5] = 9;
        Data[6] = 1;
        Data[8] = 80;
        Data[9] = 8;
        Data[10] = 90;
        Data[11] = 8;
    }
}
