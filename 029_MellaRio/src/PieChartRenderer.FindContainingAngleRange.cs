internal partial struct PieChartRenderer
{
	/// <summary>
	/// Returns the first slice index whose range (start mod 360, start mod 360 + sweep] holds
	/// angle, or -1 if none does.
	/// </summary>
	private static int FindContainingAngleRange(double[] startAngles, double[] sweepAngles, double angle)
	{
		for (int i = 0; i < startAngles.Length; i++)
		{
			if (angle > startAngles[i] % 360.0 && angle <= startAngles[i] % 360.0 + sweepAngles[i])
			{
				return i;
			}
		}
		// A second pass one turn later catches slices that wrap past 360: start 350, sweep 30
		// holds angle 10 as 370.
		angle += 360.0;
		for (int k = 0; k < startAngles.Length; k++)
		{
			if (angle > startAngles[k] % 360.0 && angle <= startAngles[k] % 360.0 + sweepAngles[k])
			{
				return k;
			}
		}
		return -1;
	}
}
