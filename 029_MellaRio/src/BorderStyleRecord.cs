/// <summary>
/// Builds a two-byte record with tag 4122 whose first byte encodes the stacked-area variant; any
/// other function type leaves it zero.
/// </summary>
internal class BorderStyleRecord : PacketBase
{
	internal BorderStyleRecord()
	{
		Tag(4122);
		Size(2);
		data = new byte[2];
	}

	internal void WriteBorderStyleFlag(FunctionId type)
	{
		switch (type)
		{
		case FunctionId.AreaStacked:
		case FunctionId.AreaStacked3D:
			data[0] = 1;
			break;
		case FunctionId.AreaStacked100:
		case FunctionId.AreaStacked100_3D:
			data[0] = 3;
			break;
		}
	}
}
