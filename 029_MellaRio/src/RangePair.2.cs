/// <summary>
/// Plain holder of two ColorSpec values, with no checks on either.
/// </summary>
internal class RangePair
{
	internal ColorSpec first;
	internal ColorSpec second;
}
