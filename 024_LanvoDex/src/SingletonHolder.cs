internal partial class SingletonHolder : SingletonBase {
    private static SingletonHolder instance;

    /// <summary>
    /// The runtime runs this once before GetInstance is first used, so instance is already set.
    /// </summary>
    static SingletonHolder() {
        instance = new SingletonHolder();
    }

    public static SingletonHolder GetInstance() {
        return instance;
    }
}
