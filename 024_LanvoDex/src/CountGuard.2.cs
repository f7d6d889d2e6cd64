/// <summary>
/// Answers count questions about the wrapped destination by comparing its amxc() value with zero,
/// two, or a given minimum.
/// </summary>
internal class CountGuard
{
	// Fields
	private DestinationRef2 destination;

	// Constructor
	public CountGuard(DestinationRef2 destination)
	{
		this.destination = destination;
	}

	// Methods
	public bool HasItems()
	{
		return (this.destination.amxc() > 0);
	}

	public bool HasMultiple()
	{
		return this.HasAtLeast(2);
	}

	public bool HasAtLeast(int count)
	{
		return (this.destination.amxc() >= count);
	}
}
