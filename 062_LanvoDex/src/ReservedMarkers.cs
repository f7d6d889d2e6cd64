/// <summary>
/// Names the four largest uint values, from MaxValue minus three up to MaxValue.
/// </summary>
internal class ReservedMarkers
{
	internal const uint MaxMinus3 = 4294967292u;

	internal const uint MaxMinus2 = 4294967293u;

	internal const uint MaxMinus1 = 4294967294u;

	internal const uint Max = 4294967295u;
}
