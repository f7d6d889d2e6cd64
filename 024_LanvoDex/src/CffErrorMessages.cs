/// <summary>
/// Holds one constant message string for unexpected CFF font parsing failures.
/// </summary>
internal class CffErrorMessages
{
    public const string UnexpectedParseError = "Unexpected CFF font parsing error.";
}
