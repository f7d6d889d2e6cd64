/// <summary>
/// Holds the single shared message text passed to every exception that the registry throws.
/// </summary>
internal class FormatMessages
{
    public const string InvalidFormat = "Invalid/Unknown/Unsupported format";
    public FormatMessages()
    {
    }
}
