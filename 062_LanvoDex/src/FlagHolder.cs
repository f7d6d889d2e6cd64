/// <summary>
/// Mutable boolean holder; the parameterless constructor leaves Enabled false.
/// </summary>
internal class FlagHolder
{
	private bool enabled;

	public FlagHolder()
	{
	}

	public FlagHolder(bool enabled)
	{
		this.enabled = enabled;
	}

	public bool Enabled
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
}
