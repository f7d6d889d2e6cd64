// The angle conversions and zero test of MathUtil under the names the 015 renderings call (015 MathUtil.cs, the same class in another naming: ToRadians, ToDegrees, IsNearZero).
internal partial class MathUtil
{
	public static double ToRadians(double degrees)
	{
		return DegreesToRadians(degrees);
	}

	public static double ToDegrees(double radians)
	{
		return RadiansToDegrees(radians);
	}

	public static bool IsNearZero(double value)
	{
		return IsZero(value);
	}
}
