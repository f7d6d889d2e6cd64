/// <summary>
/// Supplies a logger and a store, starting from Constants.DefaultLogger and
/// DefaultResources.DefaultStore. The Resolve methods and the explicit interface getters restore
/// those defaults whenever the field has been set to null.
/// </summary>
class DefaultProvider : IStoreSource, ILogSource
{
    private Logger log = Constants.DefaultLogger;
    private IStore store = DefaultResources.DefaultStore;

    public Logger ResolveLog()
    {
        if (log == null)
        {
            log = Constants.DefaultLogger;
        }
        return log;
    }

    Logger ILogSource.GetLogger()
    {
        return this.ResolveLog();
    }

    public IStore ResolveStore()
    {
        if (store == null)
        {
            store = DefaultResources.DefaultStore;
        }
        return store;
    }

    IStore IStoreSource.GetStore()
    {
        return this.ResolveStore();
    }

    public void SetStore(IStore A_0)
    {
        store = A_0;
    }

    public void SetLog(Logger A_0)
    {
        log = A_0;
    }
}
