/// <summary>
/// Abstract base that only forwards its three constructor forms to ElementBase.
/// </summary>
internal abstract class SerializableNode : ElementBase
{
	protected SerializableNode()
	{
	}

	protected SerializableNode(string tagName) : base(tagName)
	{
	}

	protected SerializableNode(string tagName, string namespaceUri) : base(tagName, namespaceUri)
	{
	}
}
