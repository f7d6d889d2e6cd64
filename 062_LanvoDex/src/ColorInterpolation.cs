/// <summary>
/// Blends two colors. Each color is passed with one nine-entry table to a helper that returns a
/// number array. The first three entries of the two arrays are mixed by the weight, and the mix is
/// passed with the other table back to a color.
/// </summary>
internal class ColorInterpolation
{

    private static readonly double[] RgbToXyz = new double[9] {	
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


    private static readonly double[] XyzToRgb = new double[9] {	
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


    private ColorInterpolation()
    {
    }
    /// <summary>
    /// Returns interpolated color from <paramref name="c0"/> to <paramref name="c1"/> by factor <paramref name="tInformation"/>.
    /// </summary>
    /// <param name="c0">Start color</param>
    /// <param name="c1">End color</param>
    /// <param name="tInformation">Interpolation factor.</param>
    /// <returns>Interpolated result</returns>
    public static sprᭅ Interpolate(sprᭅ c0, sprᭅ c1, double tInformation)
    {
        // The factor weights c0, not c1: exactly 1 returns c0 and exactly 0 returns c1, skipping
        // both conversions.
        if (tInformation == 1.0)
        {
            return c0;
        }
        else if (tInformation == 0.0)
        {
            return c1;
        }
        else
        {
            double[] xyz0 = ToXyz(c0);
            double[] xyz1 = ToXyz(c1);

            for (int i = 0; i < 3; i++)
            {
                // With factor 0.25, each component becomes 0.25 of c0's value plus 0.75 of c1's,
                // written back into xyz0.
                xyz0[i] = xyz0[i] * tInformation + xyz1[i] * (1.0 - tInformation);
            }

            return FromXyz(xyz0);
        }
    }

    internal static double[] ToXyz(sprᭅ color)
    {
        return ql.ᜀ(RgbToXyz, sprᝧ.ᜀ(color));
    }

    internal static sprᭅ FromXyz(double[] xyz)
    {
        return sprᝧ.ᜀ(ql.ᜀ(XyzToRgb, xyz));
    }
}
