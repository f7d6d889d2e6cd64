/// <summary>
/// An on/off switch that starts enabled until it is set to false.
/// </summary>
internal class EnabledFlag
{
	#region Fields

	private bool enabled = true;

	#endregion

	#region Properties

	internal bool Enabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	#endregion
}
