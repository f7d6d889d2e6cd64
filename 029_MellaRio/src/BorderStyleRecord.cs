internal class BorderStyleRecord : PacketBase
{
	internal BorderStyleRecord()
	{
		Tag((short)4122);
		Size(2);
		data = new byte[2];
	}

	internal void WriteBorderStyleFlag(FunctionId type)
	{
		switch (type)
		{
		case FunctionId.AreaStacked:
		case FunctionId.Area3DStacked:
			data[0] = 1;
			break;
		case FunctionId.AreaStacked100:
		case FunctionId.Area3DStacked100:
			data[0] = 3;
			break;
		}
	}
}
