/// <summary>
/// Immutable holder for two Element references, read through First and Second.
/// </summary>
internal sealed class ElementPair
{
	private Element first;

	private Element second;

	public ElementPair(Element first, Element second)
	{
		this.first = first;
		this.second = second;
	}

	public Element First
	{
		get
		{
			return first;
		}
	}

	public Element Second
	{
		get
		{
			return second;
		}
	}
}
