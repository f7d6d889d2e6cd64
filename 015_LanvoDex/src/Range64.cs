/// <summary>
/// Holds a 64-bit minimum bound and a 64-bit maximum bound.
/// </summary>
internal struct Range64
{
	public long Minimum;

	public long Maximum;
}
