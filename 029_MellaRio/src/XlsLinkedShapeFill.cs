/// <summary>
/// Declares no members of its own; the constructor only forwards context and owner to
/// StyleCollection.
/// </summary>
internal class XlsLinkedShapeFill : StyleCollection
{
    internal XlsLinkedShapeFill(ContextHandle context, object owner)
        : base(context, owner)
    {
    }
}
