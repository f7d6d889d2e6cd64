/// <summary>
/// Holds three strings, a name, a value and an extra, set once in the constructor; Clone makes a
/// shallow memberwise copy that shares the same string instances.
/// </summary>
internal class NamedItem
{
	internal NamedItem(string name, string value, string extra)
	{
		this.name = name;
		this.value = value;
		this.extra = extra;
	}

	public NamedItem Clone()
	{
		return (NamedItem)base.MemberwiseClone();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetName()
	{
		return this.name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetValue()
	{
		return this.value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetExtra()
	{
		return this.extra;
	}

	private readonly string name;

	private readonly string value;

	private readonly string extra;
}
