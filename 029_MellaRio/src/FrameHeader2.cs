/*
 * Builds a six-byte payload tagged 4119 for a session, with two 16-bit values from the constructor
 * and a flags byte at index 4 that ApplyMode fills; byte 5 stays zero.
 */
using System;

internal class FrameHeader2 : PacketBase
{
    internal FrameHeader2(Session session, int first, int second)
    {
        Tag(4119);
        kind = session;
        Size(6);
        data = new byte[6];
        // The first value is negated before the short cast, so 5 is stored as -5, and values
        // outside the short range wrap in the cast.
        Array.Copy(BitConverter.GetBytes((short)(-first)), 0, data, 0, 2);
        Array.Copy(BitConverter.GetBytes((short)second), 0, data, 2, 2);
    }

    internal void ApplyMode(FunctionId mode, bool flag)
    {
        // Modes outside these groups leave byte 4 unchanged (zero on a new header), but the flag
        // bit is still applied.
        switch ((int)mode)
        {
            case 6:
            case 9:
            case 24:
            case 31:
            case 53:
                data[4] = 1;
                break;
            case 7:
            case 10:
            case 25:
            case 32:
            case 54:
                data[4] = 3;
                break;
            case 8:
            case 11:
            case 26:
            case 33:
            case 55:
                data[4] = 7;
                break;
            case 15:
            case 19:
            case 22:
            case 29:
            case 51:
                data[4] = 2;
                break;
            case 16:
            case 20:
            case 23:
            case 30:
            case 52:
                data[4] = 6;
                break;
        }
        if (flag)
        {
            // Bit 8 is ORed onto the mode value, so mode 7 with the flag gives 3 | 8 = 11.
            data[4] |= 8;
        }
    }
}
