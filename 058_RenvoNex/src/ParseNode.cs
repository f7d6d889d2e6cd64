/// <summary>
/// Endpoint that also stores a label, a parent Endpoint and an array of child Endpoints, passing
/// start and end to the base constructor; the stored values have no setters, and the children array
/// is returned as stored.
/// </summary>
internal class ParseNode : Endpoint
{
    private string label;
    private Endpoint parent;
    private Endpoint[] children;

    public ParseNode(int start, int end, Endpoint parent, string label, Endpoint[] children)
        : base(start, end)
    {
        this.label = label;
        this.children = children;
        this.parent = parent;
    }

    public Endpoint GetParent()
    {
        return parent;
    }

    public Endpoint[] GetChildren()
    {
        return children;
    }

    public string GetLabel()
    {
        return label;
    }
}
