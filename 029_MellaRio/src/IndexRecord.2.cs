internal class IndexRecord : PacketBase
{
	internal IndexRecord(int index)
	{
		ftx((short)4134);
		ftt(2);
		ftp = new byte[2];
		System.Array.Copy(System.BitConverter.GetBytes((ushort)index), ftp, 2);
	}
}
