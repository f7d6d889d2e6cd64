/// <summary>
/// Holds the shared error message text for an invalid, unknown or unsupported format.
/// </summary>
internal class FormatMessages
{
    public const string UnsupportedFormatMessage = "Invalid/Unknown/Unsupported format";

    public FormatMessages()
        : base()
    {
    }
}
