/// <summary>
/// Two accessor pairs share the enabled field, so setting either changes both getters; enabled and
/// visible both default to true.
/// </summary>
internal class WriteOptions
{
	public bool GetEnabledState()
	{
		return enabled;
	}

	public void SetEnabledState(bool value)
	{
		enabled = value;
	}

	public bool GetEnabledFlag()
	{
		return enabled;
	}

	public void SetEnabledFlag(bool value)
	{
		enabled = value;
	}

	public bool GetVisibleState()
	{
		return visible;
	}

	public void SetVisibleState(bool value)
	{
		visible = value;
	}

	private bool enabled = true;

	private bool visible = true;
}
