/// <summary>
/// Named element that links a source to a target. Its pl value is always spr〲.const_0, unlike
/// DefaultExpression, which returns its stored value type.
/// </summary>
internal sealed class PairElement : NamedElement, spr〫, pl
{
	private readonly ne source;

	private readonly ne target;

	public PairElement(string name, string title, int position, ne source, ne target)
		: base(name, title, position)
	{
		this.source = source;
		this.target = target;
	}

	public ne Source
	{
		get
		{
			return source;
		}
	}

	public ne Target
	{
		get
		{
			return target;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	spr〲 pl.imethod_4()
	{
		return spr〲.const_0;
	}
}
