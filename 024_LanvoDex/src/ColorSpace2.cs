/*
 * Keeps one colour as three 0–1 floats and walks pixel grids row by row. SetColor fills the
 * components and GetComponents copies them out, optionally through ToLinear. BuildLayers hands
 * each source row to ProcessRows, which passes every pixel to ApplyPixel with its x and y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class ColorSpace2 : ColorModel2
{
	private float[] components = new float[0];

	public ColorSpace2()
	{
	}

	public ColorSpace2(Color color)
	{
		SetColor(color);
	}

	public virtual void SetColor(Color color)
	{
		// Each byte maps into 0–1, so R = 51 gives 0.2.
		components = new float[3];
		components[0] = (float)(int)color.R / 255f;
		components[1] = (float)(int)color.G / 255f;
		components[2] = (float)(int)color.B / 255f;
	}

	public virtual bool IsReady()
	{
		return true;
	}

	public void ApplyPixel(float x, float y, float value, float[] result)
	{
	}

	public static float ToLinear(float value)
	{
		// This is the sRGB transfer: 0.02 is divided down to about 0.00155, while 0.5 goes through
		// the 2.4 power to about 0.214.
		if (value <= 0.03928f)
		{
			return value / 12.92f;
		}
		return (float)Math.Pow(((double)value + 0.055) / 1.055, 2.4000000953674316);
	}

	public virtual float[] GetComponents(bool linear)
	{
		float[] array = new float[3];
		// Before any SetColor call the array is empty, so three zeros come back.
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

	public virtual float[][][] BuildLayers(float x, float y, float stepX, float stepY, int width, int height, float[][][] source)
	{
		float[][][] array = new float[height][][];
		int row = 0;
		while (row < height)
		{
			array[row] = ProcessRows(x, y, stepX, width, source[row], null);
			row++;
			y += stepY;
		}
		return array;
	}

	public virtual float[][] ProcessRows(float x, float y, float stepX, int width, float[][] source, float[][] result)
	{
		float[][] array = result;
		if (array == null)
		{
			array = MatrixFactory.CreateJaggedArray(width, 3);
		}
		for (int i = 0; i < width; i++)
		{
			ApplyPixel(x, y, source[i][3], array[i]);
			x += stepX;
		}
		return array;
	}
}
