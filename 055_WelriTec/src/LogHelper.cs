/// <summary>
/// Logging entry points that accept any arguments and ignore them, so calling them has no effect.
/// </summary>
internal class LogHelper
{
    internal static void WriteInfo(params object[] args)
    {
    }

    internal static void WriteWarning(params object[] args)
    {
    }

    internal static void WriteError(params object[] args)
    {
    }

    public LogHelper()
    {
    }
}
