/// <summary>
/// Holds four named negative integer constants, -1 through -4.
/// </summary>
internal sealed class StatusCodes
{
    public const int NegativeOne = -1;
    public const int NegativeTwo = -2;
    public const int NegativeThree = -3;
    public const int NegativeFour = -4;
}
