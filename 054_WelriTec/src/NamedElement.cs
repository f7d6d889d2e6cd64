/// <summary>
/// Abstract base for elements that hold a name, an optional title and a position. All three are
/// read back through explicit spr〫 members.
/// </summary>
internal abstract class NamedElement : spr〫
{
	private readonly string name;

	private readonly string title;

	private readonly int position;

	public NamedElement(string name, string title, int position)
	{
		this.name = name;
		this.title = title;
		this.position = position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	string spr〫.imethod_0()
	{
		return name;
	}

	/// <summary>
	/// Only a null title counts as missing. An empty string still reports true.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	bool spr〫.imethod_1()
	{
		return title != null;
	}

	public virtual string Title
	{
		get
		{
			return title;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	int spr〫.imethod_2()
	{
		return position;
	}

	/// <summary>
	/// Ignores the index and always returns spr〲.const_0.
	/// </summary>
	spr〲 spr〫.imethod_3(int index)
	{
		return spr〲.const_0;
	}

	/// <summary>
	/// Sealed, so every subclass prints as its runtime type name plus the name, for example
	/// PairElement(x).
	/// </summary>
	public sealed override string ToString()
	{
		return string.Concat(GetType().Name, "(", name, ")");
	}
}
