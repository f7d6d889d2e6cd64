/// <summary>
/// Holds an arc's start angle and its signed sweep as one value.
/// </summary>
internal struct AngleRange2
{
	public double StartAngle;

	public double SweepAngle;

	public AngleRange2(double startAngle, double sweepAngle)
	{
		StartAngle = startAngle;
		SweepAngle = sweepAngle;
	}
}
