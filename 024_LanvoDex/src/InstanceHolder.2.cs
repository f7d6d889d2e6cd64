internal partial class InstanceHolder
{
    private static InstanceHolder Instance;

    /// <summary>
    /// Protected, so callers go through GetInstance.
    /// </summary>
    protected InstanceHolder()
    {
    }

    public static InstanceHolder GetInstance()
    {
        // Built on the first call, and later calls return that same object.
        if (Instance == null)
            Instance = new InstanceHolder();
        return Instance;
    }
}
