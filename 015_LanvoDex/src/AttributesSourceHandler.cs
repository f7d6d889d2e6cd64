/// <summary>
/// Source handler that, when applied, wraps its data in an AttributesSourceRule and passes it to
/// the inherited ᜀ.
/// </summary>
internal class AttributesSourceHandler : SourceHandler
{
	#region Ctor

	public AttributesSourceHandler(string data)
		: base(data)
	{ 
	}

	#endregion

	#region Overrides of SourceHandler

	protected override void Apply(string data)
	{
		ᜀ(new AttributesSourceRule(data));
	}

	#endregion
}
