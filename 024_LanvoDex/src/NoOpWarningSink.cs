/// <summary>
/// Singleton sink that discards every warning, so callers can always pass a non-null receiver
/// instead of checking for one.
/// </summary>
internal class NoOpWarningSink : DocumentPackage
{
    public static readonly NoOpWarningSink Instance;

    // Private constructor to prevent instance creation
    private NoOpWarningSink() { }

    public void __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore warningType, LanvoDex.General.Paper.Base.WarningSourceCore source, string message)
    {
        // This method intentionally does nothing
    }

    /// <summary>
    /// The overload with an extra argument is ignored too; argument is never read.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore warningType, LanvoDex.General.Paper.Base.WarningSourceCore source, string message, object argument)
    {
        // This method intentionally does nothing
    }

    static NoOpWarningSink()
    {
        // Created once by the static constructor, so Instance is set before any use.
        Instance = new NoOpWarningSink();
    }
}
