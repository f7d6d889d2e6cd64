/// <summary>
/// Holds the constant 50, matching the shorter fixed length GetLength() returns.
/// </summary>
internal class PageActionLengths
{
    public const int DefaultLength = 50;
}
