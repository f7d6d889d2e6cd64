using System;
using System.Linq;

/// <summary>
/// 数学运算辅助方法
/// </summary>
internal class MathUtil
{
    private MathUtil()
    {
    }

    /// <summary>
    /// Degree to radian.
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    public static double DegToRad(double A_0)
    {
        return 0.017453292519943295 * A_0;
    }

    /// <summary>
    /// Radian to degree.
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    public static double RadToDeg(double A_0)
    {
        return 57.29577951308232 * A_0;
    }

    /// <summary>
    /// Calc Clamp.
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    /// <param name="A_1">The 1th value.</param>
    /// <param name="A_2">The 2th value.</param>
    public static double Clamp(double A_0, double A_1, double A_2)
    {
        return Math.Min(Math.Max(A_0, A_1), A_2);
    }

    public static float ClampSingle(float A_0, float A_1, float A_2)
    {
        return Math.Min(Math.Max(A_0, A_1), A_2);
    }

    /// <summary>
    /// Multiply.
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    /// <param name="A_1">The 1th value.</param>
    public static double[] Convolve(double[] A_0, double[] A_1)
    {
        var a = A_1.Length;
        var b = new double[a];
        for (int i = 0;
            i < A_0.Length;
            i++)
        {
            b[i / a] += A_0[i] * A_1[i % a];
        }
        return b;
    }

    /// <summary>
    /// To Int32.
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    public static int RoundToInt(double A_0)
    {
        return (int)Math.Round(A_0);
    }

    /// <summary>
    /// To Int32.
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    public static int TruncateToInt(double A_0)
    {
        return (int)A_0;
    }

    /// <summary>
    /// Zero
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    public static bool IsZero(double A_0)
    {
        return Math.Abs(A_0) < double.Epsilon;
    }

    /// <summary>
    /// Equal.
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    /// <param name="A_1">The 1th value.</param>
    public static bool ApproximatelyEqual(double A_0, double A_1)
    {
        return ApproximatelyEqual(A_0, A_1, 0.0000000001);
    }

    /// <summary>
    /// Equal.
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    /// <param name="A_1">The 1th value.</param>
    /// <param name="A_2">The 2th value.</param>
    public static bool ApproximatelyEqual(double A_0, double A_1, double A_2)
    {
        return Math.Abs(A_0 - A_1) < Math.Abs(A_2);
    }
}
