/// <summary>
/// Holds two 64-bit signed integers, First and Second.
/// </summary>
internal struct Int64Pair
{
	public long First;

	public long Second;
}
