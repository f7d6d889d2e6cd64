/// <summary>
/// DescribeEmpty ignores its node and always returns string.Empty.
/// </summary>
internal class EmptyContentBuilder
{
	public string DescribeEmpty(SourcedNode node)
	{
		return string.Empty;
	}
}
