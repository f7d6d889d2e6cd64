/// <summary>
/// Keeps one process-wide instance, built by the static constructor and returned by GetInstance,
/// which holds a store and a reader factory that any caller can swap through its setters.
/// </summary>
internal class AppState
{
    private static AppState instance;
    private IStore store;
    private IReaderFactory registry;

    static AppState()
    {
        AppState.instance = new AppState();
    }

    public static AppState GetInstance()
    {
        return AppState.instance;
    }

    private AppState()
    {
        // These defaults stay in place until SetStore or SetRegistry replaces them.
        this.store = new DefaultLoggerProvider();
        this.registry = new MemoryRegistry();
    }

    public IStore GetStore()
    {
        return this.store;
    }

    public void SetStore(IStore value)
    {
        this.store = value;
    }

    public IReaderFactory GetRegistry()
    {
        return this.registry;
    }

    public void SetRegistry(IReaderFactory value)
    {
        this.registry = value;
    }
}
