/*
 * Holds one RGB color as three floats from 0 to 1 and hands them out either as stored or
 * linearized. It also has fill helpers: Convolve walks rows, Blend walks the points of a row, and
 * each point's fourth source value goes to Fill as alpha.
 */
using System;
using System.Drawing;

 abstract class ColorBase : IImageFilter
 {
	/// <summary>
	/// Stays empty until BackColor runs; until then GetComponents returns three zeros.
	/// </summary>
	private float[] components = new float[0];

	public ColorBase()
	{
	}

	public ColorBase(Color color)
	{
		BackColor(color);
	}

	public virtual void BackColor(Color color)
	{
		components = new float[3];
		components[0] = color.R / 255f;
		components[1] = color.G / 255f;
		components[2] = color.B / 255f;
	}

	public virtual bool IsEnabled()
	{
		return true;
	}

	public void Fill(float x, float y, float alpha, float[] result)
	{
	}

	/// <summary>
	/// Expands one gamma-encoded channel: 0.02 gives 0.02 / 12.92 ≈ 0.0015, and 0.5 gives ((0.5 +
	/// 0.055) / 1.055)^2.4 ≈ 0.214.
	/// </summary>
	public static float ToLinear(float value)
	{
		if ((double)value <= 0.03928)
		{
			return value / 12.92f;
		}
		return (float)Math.Pow((value + 0.055f) / 1.055f, 2.4000000953674316);
	}

	public virtual float[] GetComponents(bool linear)
	{
		float[] array = new float[3];
		if (components.Length == 3)
		{
			if (linear)
			{
				array[0] = ToLinear(components[0]);
				array[1] = ToLinear(components[1]);
				array[2] = ToLinear(components[2]);
			}
			else
			{
				array[0] = components[0];
				array[1] = components[1];
				array[2] = components[2];
			}
		}
		return array;
	}

	/// <summary>
	/// Each row i is blended at y + i * stepY from source[i] into a newly allocated row.
	/// </summary>
	public virtual float[][][] Convolve(float x, float y, float stepX, float stepY, int width, int height, float[][][] source)
	{
		float[][][] array = new float[height][][];
		for (int i = 0; i < height; i++)
		{
			array[i] = Blend(x, y + i * stepY, stepX, width, source[i], null);
		}
		return array;
	}

	/// <summary>
	/// Allocates a count-by-3 target when none is given; every source entry needs at least four
	/// values because index 3 is read.
	/// </summary>
	public virtual float[][] Blend(float x, float y, float step, int count, float[][] source, float[][] target)
	{
		float[][] array = target;
		if (array == null)
		{
			array = MatrixFactory.CreateMatrix(count, 3);
		}
		for (int i = 0; i < count; i++)
		{
			Fill(x + i * step, y, source[i][3], array[i]);
		}
		return array;
	}
}
