/// <summary>
/// Forwards the object model members to an inner model.
/// </summary>
internal abstract class DelegatingWrapper : IObjectModel
{
    private IObjectModel inner;

    public abstract void ProcessOperator(string name);

    public DelegatingWrapper(IObjectModel inner)
    {
        this.inner = inner;
    }

    public EmptyTable StringPool
    {
        get { return inner.StringPool; }
    }

    public UnusedPlaceholder Children
    {
        get { return inner.Children; }
    }

    public ResourceHolder2 Bounds
    {
        get { return inner.Bounds; }
    }

    public PostScriptStack Style
    {
        get { return inner.Style; }
    }

    public ReservedHolder Geometry
    {
        get { return inner.Geometry; }
    }

    public IStringSink TextSink
    {
        get { return inner.TextSink; }
    }

    public ResourceList2 Transform
    {
        get { return inner.Transform; }
    }

    public void LoadObject(SegmentedByteBuffer buffer)
    {
        inner.LoadObject(buffer);
    }
}
