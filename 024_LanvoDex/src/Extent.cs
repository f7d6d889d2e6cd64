/// <summary>
/// Holds a start and an end value, plus a Sentinel that stays long.MinValue until it is set.
/// </summary>
internal class Extent
{
	public double Start;
	public double End;
	public long Sentinel = -9223372036854775808L;

	public Extent()
	{
	}
}
