/// <summary>
/// Exposes a static Write method whose empty body discards every message.
/// </summary>
class Logger
{
    public static void Write(string message)
    {
    }
}
