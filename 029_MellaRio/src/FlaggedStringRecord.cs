internal class FlaggedStringRecord : BiffRecord
{
	internal FlaggedStringRecord(CellContext context)
	{
		recordId = 513;
		int num = 6;
		if (context.oub() != null)
		{
			num += context.oub().Length * 2;
		}
		payload = new byte[num];
		byte b = 0;
		if (context.ovr())
		{
			b |= 1;
		}
		if (context.ovs())
		{
			b |= 2;
		}
		if (context.ovt())
		{
			b |= 4;
		}
		if (context.ouy())
		{
			b |= 8;
		}
		payload[0] = b;
		if (context.oub() != null)
		{
			int startIndex = 2;
			BinarySerializer.WriteString(payload, ref startIndex, context.oub());
		}
	}
}
