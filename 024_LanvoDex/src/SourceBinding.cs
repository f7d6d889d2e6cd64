/// <summary>
/// Stores the observer given to AttachSource and passes observer.qxj().akgc() to Host.agov; Host
/// creates its ContextHost on first access and reuses it.
/// </summary>
internal class SourceBinding : BindingBase
{
    private IObserver source;
    private ContextHost host;

    public virtual void AttachSource(IObserver observer)
    {
        source = observer;
        Host.agov(observer.qxj().akgc());
    }

    public IObserver Source
    {
        get { return source; }
    }

    public ContextHost Host
    {
        get
        {
            if (host == null)
            {
                host = new ContextHost();
            }
            return host;
        }
    }
}
