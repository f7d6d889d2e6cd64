internal sealed partial class ResultCodes
{
    /// <summary>
    /// Distinct negative codes, from -1 to -4, one for each outcome.
    /// </summary>
    public const int Canceled = -1;
    public const int Aborted = -2;
    public const int Timeout = -3;
    public const int Invalid = -4;
}
