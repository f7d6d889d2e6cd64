/// <summary>
/// Exposes CreateNamedAction, which returns whatever LanvoDex.Actions.PdfNamedAction.b yields for
/// an empty string and key 5. It also holds public integer constants for counts, modes 0 to 4 and
/// levels -6 to 2.
/// </summary>
internal sealed class NamedActionProvider
{
    public static string CreateNamedAction()
    {
        int key = 5;

        return LanvoDex.Actions.PdfNamedAction.b("", key);
    }

    private const string Version = "1.0.2";
    public const int Zero = 0;
    public const int One = 1;
    public const int Nine = 9;
    public const int Negative = -1;
    public const int Unit = 1;
    public const int Two = 2;
    /// <summary>
    /// DefaultMode and ModeNone share the value 0.
    /// </summary>
    public const int DefaultMode = 0;
    public const int ModeNone = 0;
    public const int ModeFirst = 1;
    public const int ModeSecond = 2;
    public const int ModeThird = 3;
    public const int ModeFourth = 4;
    public const int LevelZero = 0;
    public const int LevelOne = 1;
    public const int LevelTwo = 2;
    public const int LevelMinusOne = -1;
    public const int LevelMinusTwo = -2;
    public const int LevelMinusThree = -3;
    public const int LevelMinusFour = -4;
    public const int LevelMinusFive = -5;
    public const int LevelMinusSix = -6;
}
