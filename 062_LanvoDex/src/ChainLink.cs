/// <summary>
/// Singly linked node that pairs a ResourceFile with a FaceInfo, both fixed at construction; the
/// next link starts null and changes only through SetNext.
/// </summary>
internal class ChainLink
{
    private ResourceFile _text;
    private FaceInfo _renderBounds;
    private ChainLink _next;

    public ChainLink(ResourceFile text, FaceInfo renderBounds)
    {
        _text = text;
        _renderBounds = renderBounds;
    }

    public ResourceFile Node
    {
        get { return _text; }
    }

    public FaceInfo Info
    {
        get { return _renderBounds; }
    }

    internal ChainLink Next
    {
        get { return _next; }
    }

    internal void SetNext(ChainLink value)
    {
        _next = value;
    }
}
