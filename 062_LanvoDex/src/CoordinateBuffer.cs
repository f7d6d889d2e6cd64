/*
 * Turns a stream of doubles into two jagged arrays, x rows first and then y rows, taking one value
 * per AddValue call. Close drops both arrays, so the next value starts a new x count. Open only
 * clears the flag.
 */
using System;

internal class CoordinateBuffer
{
	private bool closed;

	private double[][] xValues;

	private double[][] yValues;

	private int xCount;

	private int yCount;

	private int index;

	public bool IsClosed()
	{
		return closed;
	}

	public double[][] YValues()
	{
		return yValues;
	}

	public double[][] XValues()
	{
		return xValues;
	}

	public CoordinateBuffer()
	{
		closed = false;
	}

	public void Close()
	{
		closed = true;
		xValues = null;
		yValues = null;
	}

	public void Open()
	{
		closed = false;
	}

	public void AddValue(double value)
	{
		double num = value;
		// With no x array, the value is cut to an int and taken as the row count. Once all x rows
		// are done, the same happens for y. Values after the last y row are ignored.
		if (xValues == null)
		{
			xCount = (int)num;
			xValues = new double[xCount][];
			return;
		}
		if (xCount > 0)
		{
			// xValues.Length - xCount picks the current row: with 3 rows and xCount 3 this is row
			// 0. A negative value stores its magnitude and ends that row.
			xValues[xValues.Length - xCount][index] = Math.Abs(num);
			if (num < 0.0)
			{
				xCount--;
				index = 0;
			}
			return;
		}
		if (yValues == null)
		{
			yCount = (int)num;
			yValues = new double[yCount][];
			return;
		}
		if (yCount > 0)
		{
			yValues[yValues.Length - yCount][index] = Math.Abs(num);
			if (num < 0.0)
			{
				yCount--;
				index = 0;
			}
		}
	}
}
