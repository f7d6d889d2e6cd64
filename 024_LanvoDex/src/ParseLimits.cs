/// <summary>
/// Holds a single constant, MaxOperations, whose value is 1000.
/// </summary>
internal class ParseLimits
{
    public const int MaxOperations = 1000;
}
