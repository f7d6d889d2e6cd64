/// <summary>
/// Holds a numeric limit and an on/off flag, both set at construction and exposed only through
/// getters.
/// </summary>
internal class Limiter
{
	private int limit;
	private bool enabled;

	internal Limiter(int limit, bool enabled)
	{
		this.limit = limit;
		this.enabled = enabled;
	}

	internal int GetLimit()
	{
		return this.limit;
	}

	internal bool IsEnabled()
	{
		return this.enabled;
	}
}
