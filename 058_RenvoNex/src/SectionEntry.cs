/// <summary>
/// Read-only pair built from a raw identifier and a reference. The identifier is wrapped in a
/// NodeId, and the reference together with its visibility is wrapped in an AddressPair.
/// </summary>
internal class SectionEntry
{
    private readonly NodeId _identifier;
    private readonly AddressPair _reference;

    public SectionEntry(uint identifier, ulong reference, VisibilityLevel visibility)
    {
        this._reference = new AddressPair(reference, visibility);
        this._identifier = new NodeId(identifier);
    }

    public AddressPair Reference
    {
        get { return this._reference; }
    }

    public NodeId Identifier
    {
        get { return this._identifier; }
    }
}
