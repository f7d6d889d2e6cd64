/// <summary>
/// Writes a fixed 12-byte payload whose first two bytes, 82 and 8, read little-endian as 2130, the
/// same value passed to Tag. Each writer allocates a fresh data array.
/// </summary>
internal class ModePacket2 : PacketBase
{
    internal ModePacket2()
    {
        Tag(2130);
    }

    internal void WriteModeFlagsA(int mode)
    {
        Size(12);
        data = new byte[Size()];
        data[0] = 82;
        data[1] = 8;
        switch (mode)
        {
            // Mode 1 gives the same bytes in both writers, and any other mode leaves everything
            // after the header zero.
            case 1:
                data[4] = 13;
                break;
            case 2:
                data[4] = 2;
                data[6] = 5;
                data[8] = 255;
                data[9] = 255;
                break;
        }
    }

    internal void WriteModeFlagsB(int mode)
    {
        Size(12);
        data = new byte[Size()];
        data[0] = 82;
        data[1] = 8;
        switch (mode)
        {
            case 1:
                data[4] = 13;
                break;
            // Unlike the mode-2 case in WriteModeFlagsA, this one leaves bytes 6 and 9 zero.
            case 2:
                data[4] = 4;
                data[8] = 1;
                break;
        }
    }
}
