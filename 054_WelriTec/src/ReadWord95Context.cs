/// <summary>
/// Holds one switch, Enabled, which starts out true.
/// </summary>
internal class ReadWord95Context
{
	internal bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	private bool enabled = true;
}
