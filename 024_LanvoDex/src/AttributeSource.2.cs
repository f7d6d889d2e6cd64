/// <summary>
/// Marks a text source as holding attributes, passing its string argument on to the SourceBase
/// constructor.
/// </summary>
internal class AttributeSource : SourceBase
{
	public AttributeSource(string A_0)
	 : base(A_0)
	{
	}

	public override ITextSource2.SourceType GetSourceType()
	{
		return ITextSource2.SourceType.Attributes;
	}
}
