/// <summary>
/// Bundles a header node id with two address pairs, all built from raw values in the constructor.
/// Both addresses get the same visibility level. All three fields are readonly and can only be
/// read, through getters.
/// </summary>
internal class StreamLayout
{
    private readonly NodeId header;

    private readonly AddressPair firstRegion;

    private readonly AddressPair secondRegion;

    public StreamLayout(uint headerId, ulong firstAddress, ulong secondAddress, VisibilityLevel visibility)
    {
        this.header = new NodeId(headerId);
        this.firstRegion = new AddressPair(firstAddress, visibility);
        this.secondRegion = new AddressPair(secondAddress, visibility);
    }

    public NodeId Header
    {
        get
        {
            return this.header;
        }
    }

    public AddressPair FirstRegion
    {
        get
        {
            return this.firstRegion;
        }
    }

    public AddressPair SecondRegion
    {
        get
        {
            return this.secondRegion;
        }
    }
}
