/// <summary>
/// Each of the four logging methods has an empty body and discards its message.
/// </summary>
internal class DebugTrace
{
    internal static void WriteWarning(string gm)
    {
    }

    internal static void WriteInfo(string gm)
    {
    }

    internal static void WriteDebug(string gm)
    {
    }

    internal static void WriteTrace(string gm)
    {
    }
}
