/// <summary>
/// Checks whether a value lies strictly within a tolerance of a reference, and counts exact
/// equality as a match.
/// </summary>
internal class DoubleComparer
{
    public static bool IsWithinTolerance(double value, double reference, double tolerance)
    {
        if (value == reference)
        {
            return true;
        }
        if (value < reference)
        {
            return value > reference - tolerance;
        }
        if (value > reference)
        {
            return value < reference + tolerance;
        }
        // Reached only when a comparison fails both ways, as with NaN.
        return false;
    }
}
