/// <summary>
/// Projects length onto the x-direction of (x, y): length 10 with (3, 4) gives 6.
/// </summary>
internal class TextOperand : IInterpolator
{
	public double Interpolate(double length, double x, double y)
	{
		return length * System.Math.Cos(System.Math.Atan2(y, x));
	}
}
