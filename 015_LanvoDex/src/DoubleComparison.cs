/// <summary>
/// Returns true when value equals target or lies strictly within tolerance; with target 1.0 and
/// tolerance 0.5, 1.2 passes but 1.5 fails.
/// </summary>
internal class DoubleComparison
{
    public static bool CompareWithTolerance(double value, double target, double tolerance)
    {

        if (value == target)
        {
            return true;
        }

        if (value < target)
        {
            return value > (target - tolerance);
        }

        if (value > target)
        {
            return value < (target + tolerance);
        }

        return false;
    }
}
