/*
 * Builds 5x5 color matrices: a tone curve that scales RGB and adds an offset, a cached luminance
 * matrix, and a linear map between two scheme colors.
 */
using System;

internal class ToneCurveFactory
{
	private static ColorMatrix3 luminanceMatrix;

	internal static ColorMatrix3 CreateToneCurve(float level, float shift)
	{
		// A level above 0.99 gives 500, and a level below 0.5 gives 2*level. Otherwise the scale
		// is 1.1*tan(pi*(level-0.5))+1, capped at 500; level 0.75 gives 2.1, and level 0.5 gives
		// 1, matching the lower branch's limit.
		float scale = default(float);
		if (level > 0.99f)
		{
			scale = 500f;
		}
		else if (level < 0.5f)
		{
			scale = 2f * level;
		}
		else
		{
			scale = Math.Min(1.1f * (float)Math.Tan(Math.PI * (double)(level - 0.5f)) + 1f, 500f);
		}
		// For example, scale 2.1 with shift 0.5 gives 2.1*(-0.5)+0.5 = -0.55, which the last row
		// adds to each color channel.
		float offset = scale * (shift - 1f) + shift;
		float[][] rows = new float[5][]
		{
			new float[5] { scale, 0f, 0f, 0f, 0f },
			new float[5] { 0f, scale, 0f, 0f, 0f },
			new float[5] { 0f, 0f, scale, 0f, 0f },
			new float[5] { 0f, 0f, 0f, 1f, 0f },
			new float[5] { offset, offset, offset, 0f, 1f }
		};
		float[][] matrix = rows;
		return new ColorMatrix3(matrix);
	}

	internal static ColorMatrix3 CreateLuminanceMatrix()
	{
		// Built on the first call and reused afterwards; the first three columns repeat the same
		// three weights.
		if (luminanceMatrix == null)
		{
			float[][] matrix = new float[5][]
			{
				new float[5] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f },
				new float[5] { 0.7154f, 0.7154f, 0.7154f, 0f, 0f },
				new float[5] { 0.0721f, 0.0721f, 0.0721f, 0f, 0f },
				new float[5] { 0f, 0f, 0f, 1f, 0f },
				new float[5] { 1E-07f, 1E-07f, 1E-07f, 0f, 1f }
			};
			luminanceMatrix = new ColorMatrix3(matrix);
		}
		return luminanceMatrix;
	}

	/// <summary>
	/// The diagonal holds the end color minus the start color and the last row holds the start
	/// color, each divided by 255. For example, start red 51 and end red 255 give 0.8 on the
	/// diagonal and 0.2 in the offset row.
	/// </summary>
	internal static ColorMatrix3 CreateColorTransform(ColorModifier modifier, IThemeResolver resolver, IColorScheme startScheme, IColorScheme endScheme)
	{
		ArgbColor start = startScheme.Accumulate(resolver, modifier);
		ArgbColor end = endScheme.Accumulate(resolver, modifier);
		float[][] rows = new float[5][]
		{
			new float[5]
			{
				ToUnit(end.Red - start.Red),
				0f,
				0f,
				0f,
				0f
			},
			new float[5]
			{
				0f,
				ToUnit(end.Green - start.Green),
				0f,
				0f,
				0f
			},
			new float[5]
			{
				0f,
				0f,
				ToUnit(end.Blue - start.Blue),
				0f,
				0f
			},
			new float[5] { 0f, 0f, 0f, 1f, 0f },
			new float[5]
			{
				ToUnit(start.Red),
				ToUnit(start.Green),
				ToUnit(start.Blue),
				0f,
				1f
			}
		};
		float[][] matrix = rows;
		return new ColorMatrix3(matrix);
	}

	private static float ToUnit(int value)
	{
		return (float)value / 255f;
	}
}
