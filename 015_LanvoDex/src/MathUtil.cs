/// <summary>
/// Static numeric helpers for angle conversion, clamping, rounding and tolerance comparison, plus a
/// bucketed multiply-and-sum of an array against a repeating kernel. The private constructor keeps
/// the class from being instantiated.
/// </summary>
internal class MathUtil
{
    private MathUtil()
    {
    }

    public static double ToRadians(double degrees)
    {
        return 0.017453292519943295 * degrees;
    }

    public static double ToDegrees(double radians)
    {
        return 57.29577951308232 * radians;
    }

    public static double Clamp(double value, double min, double max)
    {
        // Max is applied before Min, so if min exceeds max the result is max.
        return System.Math.Min(System.Math.Max(value, min), max);
    }

    public static float Clamp(float value, float min, float max)
    {
        return System.Math.Min(System.Math.Max(value, min), max);
    }

    public static double[] CircularConvolve(double[] values, double[] kernel)
    {
        int length = kernel.Length;
        double[] result = new double[length];
        for (int i = 0; i < values.Length; i++)
        {
            // Each run of kernel.Length values is multiplied by the kernel and summed into one
            // slot. For 4 values and a 2-element kernel, result[0] is v0k0+v1k1 and result[1] is
            // v2k0+v3k1.
            result[i / length] += values[i] * kernel[i % length];
        }

        return result;
    }

    public static int RoundToInt(double value)
    {
        // Math.Round rounds halves to even by default, so 2.5 gives 2 and 3.5 gives 4.
        return (int)System.Math.Round(value);
    }

    public static int TruncateToInt(double value)
    {
        return (int)value;
    }

    public static bool IsNearZero(double value)
    {
        // double.Epsilon is the smallest positive double, so only zero passes this test.
        return System.Math.Abs(value) < double.Epsilon;
    }

    public static bool AreEqual(double first, double second)
    {
        return AreEqualWithin(first, second, 1e-10);
    }

    public static bool AreEqualWithin(double first, double second, double tolerance)
    {
        // The comparison is strict less-than, and the sign of the tolerance is ignored.
        return System.Math.Abs(first - second) < System.Math.Abs(tolerance);
    }
}
