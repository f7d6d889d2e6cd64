/*
 * Turns integer CIELAB triples into XYZ relative to a stored white point, then maps XYZ through a
 * 3x3 matrix and three power-curve lookup tables to integer channel values. BuildTables must run
 * first, since it sets the white point, step sizes and tables that the other two methods read.
 */
using System;

class ColorTableConverter //* the structure of a 3 element lookup table. */
{
	public const int DefaultTableSize = 1500;
	private int tableSize;
	private float step1;
	private float step2;
	private float step3;
	private float whiteX;
	private float whiteY;
	private float whiteZ;
	private MeshParameters parameters;

	/// <summary>
	/// Each table has DefaultTableSize + 1 slots so index tableSize, reached when a value sits at
	/// its upper clamp, stays in range.
	/// </summary>
	private float[] table1 = new float[DefaultTableSize + 1];
	private float[] table2 = new float[DefaultTableSize + 1];
	private float[] table3 = new float[DefaultTableSize + 1];

	public void BuildTables(
		MeshParameters meshParameters,
		float[] whitePoint // white point
		) {
		tableSize = DefaultTableSize;
		parameters = meshParameters;

		double exponent;

		// Entry i is Depth * (i / tableSize)^(1 / Weight); with Weight 2, i = 375 gives Depth *
		// 0.5.
		exponent = 1d / parameters.Weight;
		// The step is the input width per slot; XyzToIndices divides the clamped offset from Ratio
		// by it to pick a slot.
		step1 = (parameters.Threshold - parameters.Ratio) / tableSize;

		int i;
		for (i = 0; i <= tableSize; i++)
			table1[i] = parameters.Depth * (float)Math.Pow((double)i / tableSize, exponent);

		exponent = 1d / parameters.Gain;
		step3 = (parameters.Offset - parameters.Limit) / tableSize;

		for (i = 0; i <= tableSize; i++)
			table3[i] = parameters.Rounds * (float)Math.Pow((double)i / tableSize, exponent);

		exponent = 1d / parameters.Bias;
		step2 = (parameters.Scale - parameters.Tolerance) / tableSize;

		for (i = 0; i <= tableSize; i++)
			table2[i] = parameters.Steps * (float)Math.Pow((double)i / tableSize, exponent);

		/* store white point for L*a*b conversion */
		whiteX = whitePoint[0];
		whiteY = whitePoint[1];
		whiteZ = whitePoint[2];
	}

	public void LabToXyz(
		int l,
		int a,
		int b,
		out float x,
		out float y,
		out float z
		) { /* converts byte CIELAB triples to floats */
		float fy, fz, fx;

		/* rescale to 0-100 */
		float lightness = l * 100F / 255;

		/* see if it is greater than 8.856 (epsilon)  */
		if (lightness >= 8.856F) {
			fy = (lightness + 16F) / 116F;
			y = whiteY * fy * fy * fy;
		} else {
			y = lightness * whiteY / 903.292F;
			fy = ((7.787F * (y / whiteY)) + (16.0F / 116.0F));
		}

		fz = (fy - (float) b / 200);
		// Below 0.2069 the linear inverse subtracts 16/116 (0.13793) and divides by 7.787.
		if (fz >= 0.2069F)
			z = whiteZ * fz * fz * fz;
		else
			z = whiteZ * (fz - 0.13793F) / 7.787F;

		fx = ((float) a / 500) + fy;
		if (fx >= 0.2069F)
			x = whiteX * fx * fx * fx;
		else
			x = whiteX * (fx - 0.13793F) / 7.787F;
	}

	/* Applies the matrix and the channel tables to an XYZ triple */
	public void XyzToIndices(
		float x,
		float y,
		float z,
		out int channel1,
		out int channel2,
		out int channel3
		) {
		float value1 = parameters.Matrices[0][0] * x
			+ parameters.Matrices[0][1] * y
			+ parameters.Matrices[0][2] * z;
		float value2 = parameters.Matrices[1][0] * x
			+ parameters.Matrices[1][1] * y
			+ parameters.Matrices[1][2] * z;
		float value3 = parameters.Matrices[2][0] * x
			+ parameters.Matrices[2][1] * y
			+ parameters.Matrices[2][2] * z;
		// Clamping to each channel's range keeps the slot index non-negative, and Math.Min below
		// keeps it at most tableSize.
		value1 = Math.Max(value1, parameters.Ratio);
		value2 = Math.Max(value2, parameters.Tolerance);
		value3 = Math.Max(value3, parameters.Limit);

		value1 = Math.Min(value1, parameters.Threshold);
		value2 = Math.Min(value2, parameters.Scale);
		value3 = Math.Min(value3, parameters.Offset);

		int round = (int) ((value1 - parameters.Ratio) / step1);
		round = Math.Min(tableSize, round);
		channel1 = Round(table1[round]);
		round = (int) ((value2 - parameters.Tolerance) / step2);
		round = Math.Min(tableSize, round);
		channel2 = Round(table2[round]);
		round = (int) ((value3 - parameters.Limit) / step3);
		round = Math.Min(tableSize, round);
		channel3 = Round(table3[round]);

		// Caps each result at its table's scale factor.
		channel1 = Math.Min(channel1, parameters.Depth);
		channel2 = Math.Min(channel2, parameters.Steps);
		channel3 = Math.Min(channel3, parameters.Rounds);
	}

	/// <summary>
	/// Rounds half away from zero: 2.5 gives 3, and -2.5 gives -3.
	/// </summary>
	private static int Round(float value) // Round the value
	{
		if (value > 0)
			return (int) (value + 0.5);
		return (int) (value - 0.5);
	}
}
