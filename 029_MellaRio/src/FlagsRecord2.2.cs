internal class FlagsRecord2 : PacketBase
{
	internal FlagsRecord2(ShapeFormat format)
	{
		ftx((short)4158);
		ftt(4);
		ftp = new byte[4];
		if (format.IsLocked())
		{
			ftp[0] = 1;
		}
		if (format.IsSelected())
		{
			ftp[0] |= 2;
		}
		ftp[2] = 18;
	}
}
