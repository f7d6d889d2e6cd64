/// <summary>
/// Static entry point that the name table calls to report skipped records.
/// </summary>
internal class DebugLog
{
    public static void WriteMessage(string message)
    {
    }
}
