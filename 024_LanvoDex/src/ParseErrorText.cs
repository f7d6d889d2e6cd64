/// <summary>
/// Holds the fixed message text for an unexpected CFF font parsing error.
/// </summary>
internal class ParseErrorText
{
	public const string ParseErrorMessage = "Unexpected CFF font parsing error.";
}
