/// <summary>
/// The static Log method accepts a message and does nothing with it.
/// </summary>
internal class Logger
{
    public static void Log(string message)
    {
    }
}
