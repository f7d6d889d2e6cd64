/// <summary>
/// Unsigned constants holding the bit patterns of signed -4, -3, -2 and -1.
/// </summary>
internal class SentinelValues
{
    internal const uint NegativeFour = (uint)0xFFFFFFFC;

    internal const uint NegativeThree = (uint)0xFFFFFFFD;

    internal const uint NegativeTwo = (uint)0xFFFFFFFE;

    internal const uint NegativeOne = (uint)0xFFFFFFFF;
}
