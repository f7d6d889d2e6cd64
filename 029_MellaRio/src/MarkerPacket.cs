/// <summary>
/// Record tagged 161 that sets no size or payload of its own.
/// </summary>
internal class MarkerPacket : PacketBase
{
    #region Init
    internal MarkerPacket()
    {
        Tag(161);
    }
    #endregion
}
