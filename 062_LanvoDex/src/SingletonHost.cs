internal partial class SingletonHost : CodeMapBase
{
    private static SingletonHost instance;

    /// <summary>
    /// Runs once, before the type is first used, creating the instance GetInstance returns.
    /// </summary>
    static SingletonHost()
    {
        instance = new SingletonHost();
    }

    public static SingletonHost GetInstance()
    {
        return instance;
    }
}
