/// <summary>
/// Four uint constants holding the bit patterns of -4 through -1 as 32-bit integers.
/// </summary>
internal class MarkerValues
{
    internal const uint MarkerMinusFour = 0xFFFFFFFC;

    internal const uint MarkerMinusThree = 0xFFFFFFFD;

    internal const uint MarkerMinusTwo = 0xFFFFFFFE;

    internal const uint MarkerMinusOne = 0xFFFFFFFF;
}
