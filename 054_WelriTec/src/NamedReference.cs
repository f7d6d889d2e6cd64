/// <summary>
/// Named element that also stores a context object, exposes it read-only, and implements spr〪.
/// </summary>
internal sealed class NamedReference : NamedElement, spr〪, spr〫
{
	private readonly ne context;

	public NamedReference(string name, string title, int position, ne context)
		: base(name, title, position)
	{
		this.context = context;
	}

	public ne Context
	{
		get
		{
			return context;
		}
	}
}
