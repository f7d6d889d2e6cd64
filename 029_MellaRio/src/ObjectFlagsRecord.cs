internal class ObjectFlagsRecord : PacketBase
{
	internal ObjectFlagsRecord()
	{
		ftx((short)4128);
		ftt(8);
		ftp = new byte[8];
		ftp[0] = 1;
		ftp[2] = 1;
		ftp[4] = 1;
		ftp[6] = 1;
	}

	internal void SetValue(SheetContext sheet, int value)
	{
		ftp[6] = 0;
	}

	internal void SetFormat(CellFormat15 cellFormat)
	{
		if (cellFormat.xiq() == FillKind3.Pattern)
		{
			ftp[6] |= 2;
		}
		else if (cellFormat.xiq() == FillKind3.Solid && cellFormat.xjf() != AlignmentMode2.Automatic)
		{
			System.Array.Copy(System.BitConverter.GetBytes((ushort)cellFormat.xip()), ftp, 2);
		}
		System.Array.Copy(System.BitConverter.GetBytes((ushort)cellFormat.xiy()), 0, ftp, 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes((ushort)cellFormat.xja()), 0, ftp, 4, 2);
		if (cellFormat.xiv())
		{
			ftp[6] |= 4;
		}
		if (!cellFormat.xiw())
		{
			ftp[6] &= 254;
		}
	}
}
