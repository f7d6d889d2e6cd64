/// <summary>
/// Holds a constant error message for unexpected CFF font parsing failures.
/// </summary>
internal class CffMessages
{
	public const string CffParseErrorMessage = "Unexpected CFF font parsing error.";
}
