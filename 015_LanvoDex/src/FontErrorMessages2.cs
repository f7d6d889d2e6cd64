/// <summary>
/// Holds a constant message for an unexpected CFF font parsing error.
/// </summary>
internal class FontErrorMessages2
{
    public const string ParseErrorMessage = "Unexpected CFF font parsing error.";

    public FontErrorMessages2()
    {
    }
}
