/// <summary>
/// Holds three integers; CopyFrom overwrites all three with the source's values.
/// </summary>
internal class Coordinates
{
	internal int firstValue;

	internal int secondValue;

	internal int thirdValue;

	internal void CopyFrom(Coordinates source)
	{
		firstValue = source.firstValue;
		secondValue = source.secondValue;
		thirdValue = source.thirdValue;
	}
}
