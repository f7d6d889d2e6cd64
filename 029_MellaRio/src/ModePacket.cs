/// <summary>
/// Two-byte payload tagged 51 whose first byte encodes the block mode: FullPage 1, Fit 2, Custom 3.
/// Any other mode leaves it zero, and the second byte stays zero.
/// </summary>
internal class ModePacket : PacketBase
{
    #region Init
    internal ModePacket(BlockMode A_0)
    {
        Tag((short)51);
        Size(2);
        data = new byte[2];
        switch (A_0)
        {
            case BlockMode.Fit:
            {
                data[0] = 2;
                break;
            }
            case BlockMode.Custom:
            {
                data[0] = 3;
                break;
            }
            case BlockMode.FullPage:
            {
                data[0] = 1;
                break;
            }
        }
    }
    #endregion
}
