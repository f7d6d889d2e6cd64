/// <summary>
/// Holds an enabled state.
/// </summary>
internal class EnabledFlag
{
	private bool enabled;

	public EnabledFlag()
	{
	}

	public EnabledFlag(bool enabled)
	{
		this.enabled = enabled;
	}

	public bool Enabled
	{
		get { return enabled; }
		set { enabled = value; }
	}
}
