internal class SheetOptionsRecord : RecordBase
{
	internal SheetOptionsRecord()
	{
		eml(2135);
	}

	internal void WriteOptions(bool active, ParentRecord record)
	{
		emh(16);
		emd = new byte[16];
		emd[0] = 87;
		emd[1] = 8;
		emd[4] = (byte)record;
		emd[12] = 89;
		emd[13] = 64;
		if (active)
		{
			emd[14] = 3;
			return;
		}
		emd[14] = 1;
	}
}
