/// <summary>
/// Keeps the name passed to its constructor and, when asked for nodes, returns a one-element array
/// holding a new StreamSource2 built from that name.
/// </summary>
internal class NamedSource : ElementSource
{
	private readonly string name;

	public NamedSource(string name)
	{
		this.name = name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Name()
	{
		return this.name;
	}

	internal override ContentElement[] CreateNodes()
	{
		return new ContentElement[]
		{
			new StreamSource2(this.name)
		};
	}
}
