/// <summary>
/// Plain holder of two ColorValue2 values, with no checks on either.
/// </summary>
internal class RangePair
{
	internal ColorValue2 first;
	internal ColorValue2 second;
}
