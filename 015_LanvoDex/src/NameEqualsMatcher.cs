/// <summary>
/// Returns 1 if any specified attribute of the node has exactly the stored name, otherwise 2.
/// </summary>
class NameEqualsMatcher : INodeFilter
{
	private string name;

	public NameEqualsMatcher(string name)
	{
		this.name = name;
	}

	public short Matches(DomNode node)
	{
		foreach (AttributeBuilder attribute in node.Attributes)
		{
			if (attribute.IsSpecified && attribute.Name.Equals(name))
			{
				return 1;
			}
		}
		return 2;
	}
}
