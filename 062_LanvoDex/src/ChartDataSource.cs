/*
 * Supplies chart category entries by index from an explicit Source or, if that is null, from the
 * fallback's Parent. With neither, it makes a string value numbered from one.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal partial class ChartDataSource
{
	private ChartSeriesValues source;

	private sprṇ fallback;

	/// <summary>
	/// A set Source always wins, so the fallback is only read while Source is null.
	/// </summary>
	internal ChartSeriesValues get_Source()
	{
		if (source != null)
		{
			return source;
		}
		if (fallback == null)
		{
			return null;
		}
		return fallback.Parent();
	}

	internal void set_Source(ChartSeriesValues value)
	{
		source = value;
	}

	internal sprṇ get_Fallback()
	{
		return fallback;
	}

	internal void set_Fallback(sprṇ value)
	{
		fallback = value;
	}

	public ChartValue GetEntry(int index)
	{
		if (get_Source() == null)
		{
			// Index 0 yields the label "1".
			return new StringDataValue(index, (index + 1).ToString());
		}
		// Null slots in String or MultiLvlString sources become unlabeled values numbered index +
		// 1. Other types return the null entry through the cast.
		if (get_Source().Entries()[index] == null)
		{
			if (get_Source().ValueType() == DmlChartValueType.String)
			{
				return new UnlabeledChartValue(index, index + 1);
			}
			if (get_Source().ValueType() == DmlChartValueType.MultiLvlString)
			{
				return new UnlabeledChartValue(index, index + 1);
			}
		}
		return (ChartValue)get_Source().Entries()[index];
	}
}
