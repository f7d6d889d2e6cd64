/// <summary>
/// Unsigned constants holding the 32-bit two's-complement bit patterns of -4 through -1, which are
/// the four largest uint values.
/// </summary>
internal class SentinelValues
{
    internal const uint NegativeFour = uint.MaxValue - 3;
    internal const uint NegativeThree = uint.MaxValue - 2;
    internal const uint NegativeTwo = uint.MaxValue - 1;
    internal const uint NegativeOne = uint.MaxValue;
}
