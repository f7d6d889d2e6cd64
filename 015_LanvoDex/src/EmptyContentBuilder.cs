internal class EmptyContentBuilder : ContentBuilder
{
	public string DescribeEmpty(SourcedNode node)
	{
		return string.Empty;
	}
}
