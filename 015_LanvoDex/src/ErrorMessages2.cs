/// <summary>
/// Holds the message text for an invalid, unknown or unsupported format.
/// </summary>
internal class ErrorMessages2
{
    public const string UnsupportedFormatMessage = "Invalid/Unknown/Unsupported format";
}
