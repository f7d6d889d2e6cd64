/// <summary>
/// Content entry bound to a ChartDataTable. Setting the context also copies run properties from it
/// into a lazily created RunProperties object.
/// </summary>
internal class ResourceEntry2 : IContentNode
{
	private ChartDataTable context;

	private RunProperties textRunProperties;

	public virtual void Context(ChartDataTable value)
	{
		context = value;
		TextRunProperties().CopyFrom(value.rpx().akyl());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ChartDataTable Context()
	{
		return context;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public RunProperties TextRunProperties()
	{
		if (textRunProperties == null)
		{
			textRunProperties = new RunProperties();
		}
		return textRunProperties;
	}
}
