/*
 * Holds one chart axis's scale settings: major unit, minimum, maximum and orientation. Other code
 * reads and writes them through paired getter and setter methods. Minimum and maximum start as
 * NaN, and orientation starts as MinMax.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AxisScaling
{
	private double majorUnit;

	private double maximum = double.NaN;

	private double minimum = double.NaN;

	private Orientation orientation = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MinMax;

	public double MajorUnit()
	{
		return majorUnit;
	}

	/// <summary>
	/// Only values from 2 through 1000 are stored. Anything else, such as 1.5 or 1500, is silently
	/// dropped, so the unit stays 0 until a value in range arrives.
	/// </summary>
	public void MajorUnit(double value)
	{
		if (value >= 2d && value <= 1000d)
		{
			majorUnit = value;
		}
	}

	public double Minimum()
	{
		return minimum;
	}

	public void Minimum(double value)
	{
		minimum = value;
	}

	public double Maximum()
	{
		return maximum;
	}

	public void Maximum(double value)
	{
		maximum = value;
	}

	public Orientation Orientation()
	{
		return orientation;
	}

	public void Orientation(Orientation value)
	{
		orientation = value;
	}

	public AxisScaling()
	{
	}
}
