/// <summary>
/// An empty abstract base with only a protected constructor, so only derived classes can create it.
/// </summary>
internal abstract class ElementBase3
{
	protected ElementBase3()
	{
	}
}
