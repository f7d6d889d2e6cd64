/*
 * Builds 12-byte payloads tagged 2130 that start with 0x52 and 8. Each Write method allocates a
 * fresh buffer, so only the most recent call before writing takes effect.
 */
using System;

internal class ConfigPacket : PacketBase
{
    internal ConfigPacket()
    {
        Tag(2130);
    }

    internal void WriteQuad(int A_0, int A_1, int A_2, int A_3)
    {
        Size(12);
        data = new byte[Size()];
        data[0] = 0x52;
        data[1] = 8;
        // Each argument is cut to its low 16 bits and laid out in BitConverter's byte order,
        // filling offsets 4 to 11. Bytes 2 and 3 stay zero.
        Array.Copy(BitConverter.GetBytes((ushort) A_0), 0, data, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort) A_1), 0, data, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort) A_2), 0, data, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort) A_3), 0, data, 10, 2);
    }

    internal void WriteCommand(int A_0)
    {
        Size(12);
        data = new byte[Size()];
        data[0] = 0x52;
        data[1] = 8;
        // Any code other than 1 or 2 leaves just the two header bytes followed by zeros.
        switch (A_0)
        {
            case 1:
            {
                data[4] = 13;
                return;
            }
            case 2:
            {
                data[4] = 2;
                data[6] = 5;
                data[8] = 0xff;
                data[9] = 0xff;
                return;
            }
        }
    }

    internal void WriteMode(int A_0)
    {
        Size(12);
        data = new byte[Size()];
        data[0] = 0x52;
        data[1] = 8;
        switch (A_0)
        {
            case 1:
            {
                data[4] = 13;
                return;
            }
            case 2:
            {
                data[4] = 4;
                data[8] = 1;
                return;
            }
        }
    }
}
