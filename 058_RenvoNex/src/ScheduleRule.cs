internal class ScheduleRule : ScheduleCache
{
	private int ordinal;

	internal ScheduleRule()
	{
	}

	public int GetOrdinal()
	{
		return this.ordinal;
	}

	internal void SetOrdinal(int value)
	{
		this.ordinal = value;
	}

	/// <summary>
	/// Prints the ordinal before the base rule text.
	/// </summary>
	public string ToString4()
	{
		return string.Format("{1} {0}", base.ToString(), this.GetOrdinal());
	}
}
