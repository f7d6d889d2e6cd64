/// <summary>
/// Holds uint constants whose bit patterns equal the int values -4 through -1.
/// </summary>
internal class UnsignedSentinels
{
	internal const uint MinusFour = 4294967292u;
	internal const uint MinusThree = 4294967293u;
	internal const uint MinusTwo = 4294967294u;
	internal const uint MinusOne = 4294967295u;
	public UnsignedSentinels()
	{
	}
}
