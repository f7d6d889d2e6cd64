/// <summary>
/// Value pair of a start angle and a sweep, both in degrees.
/// </summary>
internal struct ArcSpan
{
	public double Start;

	public double Sweep;

	public ArcSpan(double start, double sweep)
	{
		this.Start = start;
		this.Sweep = sweep;
	}
}
