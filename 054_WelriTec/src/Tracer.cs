/// <summary>
/// Trace entry points for warnings, debug and info; each body is empty, so calls do nothing.
/// </summary>
internal class Tracer
{
    internal static void TraceWarning(params object[] args)
    {
    }

    internal static void TraceDebug(params object[] args)
    {
    }

    internal static void TraceInfo(params object[] args)
    {
    }
}
