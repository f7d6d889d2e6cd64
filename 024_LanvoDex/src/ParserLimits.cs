/// <summary>
/// Integer constants: default 6, minimum 2, maximum 1000.
/// </summary>
internal class ParserLimits
{
    public const int DefaultLimit = 6;
    public const int MinimumCount = 2;
    public const int MaximumCount = 1000;
}
