/// <summary>
/// Eight-byte record whose four 16-bit slots start at 1. SetValue clears byte 6 whatever its
/// arguments. SetFormat writes xiy into bytes 2–3 and xja into bytes 4–5. It writes xip into bytes
/// 0–1 only for a solid fill whose xjf is not Automatic. In byte 6 it ORs in 2 for a pattern fill
/// and 4 when xiv holds, and it clears the 1 bit when xiw is false.
/// </summary>
internal class ObjectFlagsRecord : PacketBase
{
	internal ObjectFlagsRecord()
	{
		Tag((short)4128);
		Size(8);
		data = new byte[8];
		data[0] = 1;
		data[2] = 1;
		data[4] = 1;
		data[6] = 1;
	}

	internal void SetValue(SheetContext sheet, int value)
	{
		data[6] = 0;
	}

	internal void SetFormat(CellFormat15 cellFormat)
	{
		if (cellFormat.xiq() == FillKind3.Pattern)
		{
			data[6] |= 2;
		}
		else if (cellFormat.xiq() == FillKind3.Solid && cellFormat.xjf() != AlignmentMode2.Automatic)
		{
			System.Array.Copy(System.BitConverter.GetBytes((ushort)cellFormat.xip()), data, 2);
		}
		System.Array.Copy(System.BitConverter.GetBytes((ushort)cellFormat.xiy()), 0, data, 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes((ushort)cellFormat.xja()), 0, data, 4, 2);
		if (cellFormat.xiv())
		{
			data[6] |= 4;
		}
		if (!cellFormat.xiw())
		{
			data[6] &= 254;
		}
	}
}
