/// <summary>
/// Holds two Endpoint values set once by the constructor, with no setters, and read back through
/// GetFirst and GetSecond.
/// </summary>
internal sealed class EndpointPair
{
	private Endpoint first;

	private Endpoint second;

	public EndpointPair(Endpoint firstEndpoint, Endpoint secondEndpoint)
	{
		first = firstEndpoint;
		second = secondEndpoint;
	}

	public Endpoint GetFirst()
	{
		return first;
	}

	public Endpoint GetSecond()
	{
		return second;
	}
}
