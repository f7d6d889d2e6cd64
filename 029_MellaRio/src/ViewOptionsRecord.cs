/// <summary>
/// Two-byte record whose first byte becomes 1 for the stacked line types and 3 for their ...100
/// variants; any other chart type leaves it zero.
/// </summary>
internal class ViewOptionsRecord : PacketBase
{
	#region Constructors
	internal ViewOptionsRecord()
	{
		base.Tag(4120);
		base.Size(2);
		this.data = new byte[2];
	}
	#endregion

	#region Methods
	internal void WriteFlags(FunctionId chartType)
	{
		switch (chartType)
		{
		case FunctionId.LineStacked:
		case FunctionId.LineMarkersStacked:
			this.data[0] = 1;
			return;
		case FunctionId.LineStacked100:
		case FunctionId.LineMarkersStacked100:
			this.data[0] = 3;
			return;
		}
	}
	#endregion
}
