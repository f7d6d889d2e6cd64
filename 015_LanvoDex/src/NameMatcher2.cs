/// <summary>
/// Accepts a node, returning 1, when one of its read-only attributes has a value ordinally equal to
/// the stored name; otherwise it returns 2.
/// </summary>
internal class NameMatcher2 : ElementState
{
	private string name;

	public NameMatcher2(string name)
	{
		this.name = name;
	}

	public short AcceptNode(DomNode2 node)
	{
		foreach (DomAttribute attribute in node.GetAttributes())
		{
			if (attribute.IsReadOnly() && attribute.Value().Equals(name))
			{
				return 1;
			}
		}
		return 2;
	}
}
