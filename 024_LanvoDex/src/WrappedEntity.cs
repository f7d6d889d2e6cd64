/// <summary>
/// Holds one Asn1Element, fixed at construction, and exposes it read-only through Inner.
/// </summary>
internal sealed class WrappedEntity : Asn1Element
{
    private readonly Asn1Element inner;

    public Asn1Element Inner
    {
        get
        {
            return inner;
        }
    }

    public WrappedEntity(Asn1Element inner)
    {
        this.inner = inner;
    }
}
