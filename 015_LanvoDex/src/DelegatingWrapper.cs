/// <summary>
/// Forwards the object model members to an inner model.
/// </summary>
internal abstract partial class DelegatingWrapper : IObjectModel
{
    /// <summary>
    /// Receives every forwarded call; it is not null-checked, so a null inner model makes each call
    /// throw NullReferenceException.
    /// </summary>
    private IObjectModel inner;

    /// <summary>
    /// The only member not forwarded: each derived class implements ProcessOperator itself.
    /// </summary>
    public abstract void ProcessOperator(string name);

    public DelegatingWrapper(IObjectModel inner)
    {
        this.inner = inner;
    }

    public EmptyTable StringPool()
    {
        return inner.StringPool();
    }

    public UnusedPlaceholder Children()
    {
        return inner.Children();
    }

    public ResourceHolder2 Bounds()
    {
        return inner.Bounds();
    }

    public PostScriptStack Style()
    {
        return inner.Style();
    }

    public ReservedHolder Geometry()
    {
        return inner.Geometry();
    }

    public IStringSink Log()
    {
        return inner.Log();
    }

    public ResourceList2 Transform()
    {
        return inner.Transform();
    }

    /// <summary>
    /// Passes the buffer to the inner model unchanged and adds no loading of its own.
    /// </summary>
    public void LoadObject(SegmentedByteBuffer buffer)
    {
        inner.LoadObject(buffer);
    }
}
