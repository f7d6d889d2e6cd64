/*
 * Builds color filters as a 4×5 float matrix plus an integer kind tag: 0 from rows, 1 saturation,
 * 2 hue rotation, 3 grayscale. Callers read both back through GetKind and GetMatrix. The
 * saturation and hue factories derive their first three rows from the luminance weights 0.213,
 * 0.715 and 0.072, and keep { 0, 0, 0, 1, 0 } as the fourth row.
 */
using System;
using System.Drawing;

class ColorFilter
{
	private float[,] matrix = null;

	private Bitmap image = null;

	private int kind = 0;

	/// <summary>
	/// Shared by every CreateGrayscale filter, so a write through GetMatrix on one of them shows up
	/// in all of them.
	/// </summary>
	private static float[,] grayscaleMatrix = new float[4, 5]
	{
		{ 0f, 0f, 0f, 0f, 0f },
		{ 0f, 0f, 0f, 0f, 0f },
		{ 0f, 0f, 0f, 0f, 0f },
		{ 0.2125f, 0.7154f, 0.0721f, 0f, 0f }
	};

	/// <summary>
	/// Any failure yields a bare filter with kind 0 and a null matrix: null input, a null row, or a
	/// row not five long. Any row count other than four also ends with a null matrix.
	/// </summary>
	public static ColorFilter FromRows(float[][] rows)
	{
		float[,] values = null;
		if (rows == null)
		{
			return new ColorFilter();
		}
		if (rows.Length == 4)
		{
			values = new float[4, 5];
			for (int i = 0; i < 4; i++)
			{
				float[] row = rows[i];
				for (int j = 0; j < 5; j++)
				{
					if (row == null || row.Length != 5)
					{
						return new ColorFilter();
					}
					values[i, j] = row[j];
				}
			}
		}
		ColorFilter filter = new ColorFilter();
		filter.kind = 0;
		filter.matrix = values;
		return filter;
	}

	public Bitmap GetImage()
	{
		return image;
	}

	public static ColorFilter CreateGrayscale()
	{
		ColorFilter filter = new ColorFilter();
		filter.kind = 3;
		filter.matrix = grayscaleMatrix;
		return filter;
	}

	public int GetKind()
	{
		return kind;
	}

	public float[,] GetMatrix()
	{
		return matrix;
	}

	public static ColorFilter CreateSaturation(float saturation)
	{
		ColorFilter filter = new ColorFilter();
		filter.kind = 1;
		// With saturation 1 each row becomes identity (0.213 + 0.787 = 1 on the diagonal, 0.715 -
		// 0.715 = 0 off it). With 0 every row is the plain luminance weights.
		float[,] values = new float[4, 5]
		{
			{
				0.213f + 0.787f * saturation,
				0.715f - 0.715f * saturation,
				0.072f - 0.072f * saturation,
				0f,
				0f
			},
			{
				0.213f - 0.213f * saturation,
				0.715f + 0.285f * saturation,
				0.072f - 0.072f * saturation,
				0f,
				0f
			},
			{
				0.213f - 0.213f * saturation,
				0.715f - 0.715f * saturation,
				0.072f + 0.928f * saturation,
				0f,
				0f
			},
			{ 0f, 0f, 0f, 1f, 0f }
		};
		filter.matrix = values;
		return filter;
	}

	public void Apply(Bitmap bitmap)
	{
	}

	public static ColorFilter CreateHueRotation(float angle)
	{
		ColorFilter filter = new ColorFilter();
		filter.kind = 2;
		// The angle goes straight into Math.Cos and Math.Sin, so it is in radians. At 0 the sine
		// terms drop out and m00 = 0.213 + 0.787 = 1 while m01 = 0.
		float cos = (float)Math.Cos(angle);
		float sin = (float)Math.Sin(angle);
		float m00 = 0.213f + cos * 0.787f - sin * 0.213f;
		float m10 = 0.213f - cos * 0.213f + sin * 0.143f;
		float m20 = 0.213f - cos * 0.213f - sin * 0.787f;
		float m01 = 0.715f - cos * 0.715f - sin * 0.715f;
		float m11 = 0.715f + cos * 0.285f + sin * 0.14f;
		float m21 = 0.715f - cos * 0.715f + sin * 0.715f;
		float m02 = 0.072f - cos * 0.072f + sin * 0.928f;
		float m12 = 0.072f - cos * 0.072f - sin * 0.283f;
		float m22 = 0.072f + cos * 0.928f + sin * 0.072f;
		filter.matrix = new float[4, 5]
		{
			{ m00, m01, m02, 0f, 0f },
			{ m10, m11, m12, 0f, 0f },
			{ m20, m21, m22, 0f, 0f },
			{ 0f, 0f, 0f, 1f, 0f }
		};
		return filter;
	}
}
