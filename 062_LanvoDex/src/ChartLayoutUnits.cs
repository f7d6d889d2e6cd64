/*
 * Plain holder for a chart layout measurement: a built-in unit, a numeric value and the chart
 * properties that go with it, each read and written through getter and setter methods.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartLayoutUnits
{
	private BuiltInUnit unit;

	private double value;

	private ChartProperties options;

	public BuiltInUnit Unit()
	{
		return unit;
	}

	public void Unit(BuiltInUnit unit)
	{
		this.unit = unit;
	}

	public double Value()
	{
		return value;
	}

	public void Value(double value)
	{
		this.value = value;
	}

	public ChartProperties Options()
	{
		return options;
	}

	public void Options(ChartProperties options)
	{
		this.options = options;
	}

	public ChartLayoutUnits()
	{
	}
}
