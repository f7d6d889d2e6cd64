/// <summary>
/// Holds uint constants whose bit patterns equal -4 through -1 as int.
/// </summary>
internal class SentinelValues
{
    internal const uint NegativeFour = 4294967292u;
    internal const uint NegativeThree = 4294967293u;
    internal const uint NegativeTwo = 4294967294u;
    internal const uint NegativeOne = 4294967295u;
}
