/// <summary>
/// Blends two Color2 values in an XYZ space. Each color becomes linear channels via SrgbConverter,
/// which are combined with the XyzFromRgb table through MathHelper.KroneckerProduct, mixed per
/// component, then sent back through RgbFromXyz and packed. Both nine-entry tables are filled once
/// in the static constructor before any method reads them.
/// </summary>
internal class ColorInterpolator
{
    private static readonly double[] XyzFromRgb;

    private static readonly double[] RgbFromXyz;

    private ColorInterpolator()
    {
    }

    public static Color2 Interpolate(Color2 from, Color2 to, double amount)
    {
        // At amount 0 or 1 the input color is returned as is, with no conversion round trip.
        if (amount == 0.0)
        {
            return from;
        }
        if (amount == 1.0)
        {
            return to;
        }
        double[] array = ToXyzVector(from);
        double[] array2 = ToXyzVector(to);
        for (int i = 0; i < 3; i++)
        {
            // The mix overwrites array2 in place. For example, amount 0.25 gives 0.75 of each from
            // component plus 0.25 of the matching to component.
            array2[i] = array[i] * (1.0 - amount) + array2[i] * amount;
        }
        return FromXyzVector(array2);
    }

    internal static double[] ToXyzVector(Color2 color)
    {
        return MathHelper.KroneckerProduct(XyzFromRgb, SrgbConverter.ToLinearChannels(color));
    }

    internal static Color2 FromXyzVector(double[] xyz)
    {
        return SrgbConverter.PackChannels(MathHelper.KroneckerProduct(RgbFromXyz, xyz));
    }

    static ColorInterpolator()
    {
        XyzFromRgb = new double[9]
        {
            0.4360747,
            0.3850649,
            0.1430804,
            0.2225045,
            0.7168786,
            0.0606169,
            0.0139322,
            0.0971045,
            0.7141733
        };
        RgbFromXyz = new double[9]
        {
            3.1338561,
            -1.6168667,
            -0.4906146,
            -0.9787684,
            1.9161415,
            0.033454,
            0.0719453,
            -0.2289914,
            1.4052427
        };
    }
}
