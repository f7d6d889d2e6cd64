/// <summary>
/// Two-byte flags payload tagged 4159 whose byte 0 starts at 1. WriteFlags clears it for the two
/// no-color surface kinds, then ORs in 2 when the options are reversed, giving 0, 1, 2 or 3.
/// </summary>
internal class StatusPacket4 : PacketBase
{
    #region Init
    internal StatusPacket4()
    {
        Tag(4159);
        Size(2);
        data = new byte[2];
        data[0] = 1;
    }
    #endregion

    internal void WriteFlags(FunctionId A_0, ChartOptions A_1)
    {
        switch (A_0)
        {
            case FunctionId.Surface3DNoColor:
            case FunctionId.SurfaceContourNoColor:
            {
                data[0] = 0;
                break;
            }
        }
        if (A_1.Reversed())
        {
            data[0] = (byte) (data[0] | 2);
        }
    }
}
