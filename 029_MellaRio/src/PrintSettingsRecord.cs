/// <summary>
/// Starts with flag byte 15 and clears bits 0, 1 and 2 when enabled, selectable or checkable is
/// false; a non-editable state masks the byte with 7.
/// </summary>
internal class PrintSettingsRecord : PacketBase
{
	#region Constructors
	internal PrintSettingsRecord()
	{
		base.Tag(4195);
		base.Size(2);
		this.data = new byte[2];
		this.data[0] = 15;
	}
	#endregion

	#region Methods
	internal void WriteProtection(NodeState state)
	{
		if (!state.IsEnabled)
		{
			this.data[0] &= 254;
		}
		if (!state.IsSelectable)
		{
			this.data[0] &= 253;
		}
		if (!state.IsCheckable)
		{
			this.data[0] &= 251;
		}
		if (!state.IsEditable)
		{
			this.data[0] &= 7;
		}
	}
	#endregion
}
