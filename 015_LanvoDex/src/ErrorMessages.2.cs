/// <summary>
/// Holds the message text used for unknown or unsupported formats.
/// </summary>
internal class ErrorMessages
{
	public const string UnsupportedFormatMessage = "Invalid/Unknown/Unsupported format";
}
