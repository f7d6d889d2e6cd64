internal static partial class CssTokenRegistry
{
    /// <summary>
    /// Stores the handler in sdy, keyed by what its sei() returns.
    /// </summary>
    private static void Register(CssTokenRegistry.TokenHandler handler)
    {
        sdy.Add(handler.sei(), handler);
    }
}
