/// <summary>
/// Builds record 4146 with a 4-byte payload holding value in byte 2. UpdateFlags ORs 4 into byte 0
/// when the layer is visible.
/// </summary>
internal class FlagRecord2 : RecordBase
{
	internal FlagRecord2(byte value)
	{
		eml((short)4146);
		emh(4);
		emd = new byte[4];
		emd[2] = value;
	}

	internal void UpdateFlags(LayerState state)
	{
		if (state.IsVisible())
		{
			emd[0] |= 4;
		}
	}
}
