/*
 * Stores a chart series' data points in a map keyed by point index, alongside the value type, an
 * enabled flag, a page name and an index bound. ConvertToString and FilterValues each build a new
 * map and swap it in.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartSeriesValues
{
	private readonly bool isEnabled;

	private string pageName;

	private DmlChartValueType valueType;

	private AttributeMap values;

	/// <summary>
	/// Exclusive upper key bound that FilterValues scans, which it then resets to the compacted
	/// count.
	/// </summary>
	private int index;

	public ChartSeriesValues(DmlChartValueType valueType, bool isEnabled)
	{
		this.valueType = valueType;
		this.isEnabled = isEnabled;
		values = new AttributeMap();
	}

	public AttributeMap Values()
	{
		return values;
	}

	public string PageName()
	{
		return pageName;
	}

	public void SetPageName(string name)
	{
		if (!StringHelper.HasValue(name))
		{
			return;
		}
		if (StringHelper.AreEqual(name, ""))
		{
			return;
		}
		if (StringHelper.AreEqual(name, ""))
		{
			return;
		}
		pageName = name;
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	public DmlChartValueType ValueType()
	{
		return valueType;
	}

	public int Count()
	{
		return values.Count();
	}

	public int Index()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		index = value;
	}

	public void AddItem(DataPoint2 item)
	{
		if (item == null)
		{
			return;
		}
		values.Add(item.Index(), item);
	}

	internal void ConvertToString()
	{
		// Non-numeric series are left as they are; once converted the type is String, so later
		// calls return here.
		if (valueType != DmlChartValueType.Numeric)
		{
			return;
		}
		valueType = DmlChartValueType.String;
		AttributeMap converted = new AttributeMap();
		AttributeMap.ValueEnumerator enumerator = values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			DataPoint2 point = (DataPoint2)enumerator.CurrentValue();
			DataPoint2 textPoint = new StringDataPoint(point.Index(), point.Text(), point.Format());
			converted.Add(enumerator.CurrentKey(), textPoint);
		}
		values = converted;
	}

	internal void FilterValues()
	{
		AttributeMap filtered = new AttributeMap();
		int position = 0;
		// NaN points are dropped and close up, while missing keys still advance position: keys
		// 0=1, 1=NaN, 3=2 with index 4 become 0=1, 2=2, index 3.
		for (int i = 0; i < Index(); i++)
		{
			object item = values.Get(i);
			if (item != null && float.IsNaN(((DataPoint2)item).Value()))
			{
				continue;
			}
			if (item != null)
			{
				filtered.Add(position, item);
			}
			position++;
		}
		SetIndex(position);
		values = filtered;
	}
}
