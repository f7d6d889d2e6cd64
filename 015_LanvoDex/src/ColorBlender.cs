/// <summary>
/// Mixes two ArgbColor values by converting each to a double array through GammaCorrection and a
/// nine-value table, interpolating linearly, and converting back with the second table; all members
/// are static and the private constructor stops outside code from creating instances.
/// </summary>
internal class ColorBlender
{
    private static readonly double[] RgbToXyz;
    private static readonly double[] XyzToRgb;


    private ColorBlender()
    {
    }


    /// <param name="first"> </param>
    /// <param name="second"> </param>
    /// <param name="amount"> </param>
    /// <returns></returns>
    public static ArgbColor Blend(ArgbColor first, ArgbColor second, double amount)
    {
        // Exactly 0.0 and 1.0 return an input unchanged and skip the conversion round trip; other
        // amounts, including ones outside 0 to 1, are not clamped.
        if (amount == 0.0)
        {
            return second;
        }
        if (amount == 1.0)
        {
            return first;
        }
        double[] firstComponents = ToComponents(first);
        double[] secondComponents = ToComponents(second);
        for (int i = 0; i < 3; i++)
        {
            // Only indexes 0 to 2 are mixed, in place in the second array; with amount 0.25 each
            // becomes 0.25 of first plus 0.75 of second.
            secondComponents[i] = firstComponents[i] * amount + secondComponents[i] * (1.0 - amount);
        }
        return FromComponents(secondComponents);
    }


    /// <param name="color"> </param>
    /// <returns></returns>
    internal static double[] ToComponents(ArgbColor color)
    {
        return MathUtil.CircularConvolve(RgbToXyz, GammaCorrection.UnpackComponents(color));
    }


    /// <param name="components"> </param>
    /// <returns></returns>
    internal static ArgbColor FromComponents(double[] components)
    {
        return GammaCorrection.PackComponents(MathUtil.CircularConvolve(XyzToRgb, components));
    }


    /// <summary> Initialises static members of the <see cref="T:ColorBlender"/> class.
    /// 	</summary>
    static ColorBlender()
    {
        RgbToXyz = new double[] { 0.4360747, 0.3850649, 0.1430804, 0.2225045, 0.7168786, 0.0606169, 0.0139322, 0.0971045, 0.7141733 };
        XyzToRgb = new double[] { 3.1338561, -1.6168667, -0.4906146, -0.9787684, 1.9161415, 0.033454, 0.0719453, -0.2289914, 1.4052427 };
    }
}
