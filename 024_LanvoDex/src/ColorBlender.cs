/// <summary>
/// Mixes two colors by converting each through the first fixed nine-entry table into a
/// three-component space, interpolating linearly there, then converting the result back through the
/// second table.
/// </summary>
internal class ColorBlender
{
	private static readonly double[] RgbToXyz = new double[] {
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
	private static readonly double[] XyzToRgb = new double[] {
		3.1338561,
		- 1.6168667,
		- 0.4906146,
		- 0.9787684,
		1.9161415,
		0.033454,
		0.0719453,
		- 0.2289914,
		1.4052427
	};
	private ColorBlender() {
	}
	public static atv Blend(atv first, atv second, double ratio) {
		// Exact end ratios return an input unchanged and skip the conversion round trip.
		if (ratio == 0.0) return second;
		if (ratio == 1.0) return first;
		double[] array = ColorBlender.ToXyz(first);
		double[] array2 = ColorBlender.ToXyz(second);
		for (int i = 0; i < 3; i++) {
			// The ratio weights first. For example, ratio 0.25 with components 0.8 and 0.4 gives
			// 0.2 + 0.3 = 0.5.
			array2[i] = array[i] * ratio + array2[i] * (1.0 - ratio);
		}
		return ColorBlender.FromXyz(array2);
	}
	internal static double[] ToXyz(atv color) {
		return sprℑ.ᜀ(ColorBlender.RgbToXyz, zd.ᜀ(color));
	}
	internal static atv FromXyz(double[] xyz) {
		return zd.ᜀ(sprℑ.ᜀ(ColorBlender.XyzToRgb, xyz));
	}
}
