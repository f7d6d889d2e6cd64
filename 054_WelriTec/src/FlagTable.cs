/// <summary>
/// Holds integer option constants; the private constructor blocks creating instances.
/// </summary>
internal sealed class FlagTable
{
    public const int Option4 = 4;
    public const int Option2 = 2;
    /// <summary>
    /// This has the same value as Option4.
    /// </summary>
    public const int AltOption4 = 4;
    public const int Option512 = 512;
    public const int Option8 = 8;

    private FlagTable()
    {
    }
}
