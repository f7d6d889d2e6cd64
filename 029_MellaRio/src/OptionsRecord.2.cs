internal class OptionsRecord : PacketBase
{
    /// <summary>
    /// Builds a two-byte payload, and only the low bits of the first byte are used. The first flag
    /// sets bit 1, the third sets bit 2 and the second sets bit 4, so all three set gives 7.
    /// </summary>
    internal OptionsRecord(bool A_0, bool A_1, bool A_2)
    {
        this.ftx((short)4189);
        this.ftt(2);
        this.ftp = new byte[2];
        if (A_0)
        {
            this.ftp[0] = (byte)(this.ftp[0] | 1);
        }
        if (A_2)
        {
            this.ftp[0] = (byte)(this.ftp[0] | 2);
        }
        if (A_1)
        {
            this.ftp[0] = (byte)(this.ftp[0] | 4);
        }
    }
}
