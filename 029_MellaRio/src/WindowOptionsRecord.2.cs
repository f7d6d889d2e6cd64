internal class WindowOptionsRecord : PacketBase
{
	internal WindowOptionsRecord()
	{
		ftx((short)2137);
		ftt(12);
		ftp = new byte[fts()];
		ftp[0] = 89;
		ftp[1] = 8;
		ftp[4] = 1;
	}

	internal void SetFlag(bool value)
	{
		if (!value)
		{
			ftp[4] = 0;
		}
	}
}
