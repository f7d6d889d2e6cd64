/// <summary>
/// Builds a two-byte record with tag 4189 whose first byte ORs in 1 for the first flag, 2 for the
/// third and 4 for the second.
/// </summary>
internal class OptionsRecord : PacketBase
{
    internal OptionsRecord(bool A_0, bool A_1, bool A_2)
    {
        this.Tag(4189);
        this.Size(2);
        this.data = new byte[2];
        if (A_0)
        {
            this.data[0] = (byte)(this.data[0] | 1);
        }
        if (A_2)
        {
            this.data[0] = (byte)(this.data[0] | 2);
        }
        if (A_1)
        {
            this.data[0] = (byte)(this.data[0] | 4);
        }
    }
}
