/// <summary>
/// Blends two Color2 values by mapping each into a three-component vector through one fixed matrix,
/// interpolating linearly, and mapping the result back through a second matrix, which the static
/// constructor fills.
/// </summary>
internal class ColorSpaceBlender
{
	private static readonly double[] toVectorMatrix;

	private static readonly double[] fromVectorMatrix;

	private ColorSpaceBlender()
	{
	}

	public static Color2 Blend(Color2 A_0, Color2 A_1, double A_2)
	{
		// Exact endpoints return an input unchanged and skip the matrix round trip.
		if (A_2 == 0.0)
		{
			return A_1;
		}
		if (A_2 == 1.0)
		{
			return A_0;
		}
		double[] array = ToVector(A_0);
		double[] array2 = ToVector(A_1);
		for (int num = 0; num < 3; num++)
		{
			// A_2 weights A_0, so 0.25 gives 0.25·a + 0.75·b, written over array2.
			array2[num] = array[num] * A_2 + array2[num] * (1.0 - A_2);
		}
		return FromVector(array2);
	}

	internal static double[] ToVector(Color2 A_0)
	{
		return AngleConverter.ajga(toVectorMatrix, ColorVectorConverter.spe(A_0));
	}

	internal static Color2 FromVector(double[] A_0)
	{
		return ColorVectorConverter.spe(AngleConverter.ajga(fromVectorMatrix, A_0));
	}

	static ColorSpaceBlender()
	{
		toVectorMatrix = new double[9]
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
		fromVectorMatrix = new double[9]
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
