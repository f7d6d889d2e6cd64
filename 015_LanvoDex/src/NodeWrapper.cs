/// <summary>
/// An Asn1Object that holds another Asn1Object given at construction and returns it.
/// </summary>
internal sealed class NodeWrapper : Asn1Object
{
	private readonly Asn1Object innerNode;

	public Asn1Object GetInnerNode()
	{
		return innerNode;
	}

	public NodeWrapper(Asn1Object node)
	{
		innerNode = node;
	}
}
