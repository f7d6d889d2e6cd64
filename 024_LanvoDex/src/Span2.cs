/// <summary>
/// Range of 64-bit positions given by a start and an end.
/// </summary>
internal struct Span2
{
	public long Start;
	public long End;
}
