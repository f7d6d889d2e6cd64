/// <summary>
/// Adds no members; both constructors pass their arguments straight to AlgorithmIdentifier.
/// </summary>
internal class AlgorithmIdentifierWrapper : AlgorithmIdentifier
{
    public AlgorithmIdentifierWrapper(string oid, Asn1Node parameterNode) : base(oid, parameterNode)
    {
    }

    public AlgorithmIdentifierWrapper(Asn1Node node) : base(node)
    {
    }
}
