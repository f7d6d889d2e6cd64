/// <summary>
/// Wraps another Canvas3 and hands each getter and Send straight to it without changing arguments
/// or results, so a subclass only has to supply Navigate.
/// </summary>
internal abstract class ForwardingBase : Canvas3
{
    /// <summary>
    /// Set once by the constructor and not checked for null, so a null here makes every forwarding
    /// call throw NullReferenceException.
    /// </summary>
    private Canvas3 inner;

    public abstract void Navigate(string target);

    public ForwardingBase(Canvas3 inner)
    {
        this.inner = inner;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Reader GetReader()
    {
        return inner.GetReader();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Writer GetWriter()
    {
        return inner.GetWriter();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Cache GetCache()
    {
        return inner.GetCache();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Handler GetHandler()
    {
        return inner.GetHandler();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Encoder GetEncoder()
    {
        return inner.GetEncoder();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Record GetRecord()
    {
        return inner.GetRecord();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Buffer GetBuffer()
    {
        return inner.GetBuffer();
    }

    /// <summary>
    /// Forwards the source unchanged, leaving any handling of it to the wrapped canvas.
    /// </summary>
    public void Send(ByteSource source)
    {
        this.inner.Send(source);
    }
}
