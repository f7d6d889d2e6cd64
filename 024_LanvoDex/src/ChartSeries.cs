/// <summary>
/// Holds the state of one chart series: its index, order, shape, style, format, error bars,
/// trendline elements and three data bindings that are created on first use. Initialize fills an
/// empty primary or secondary source with generated points, then copies the non-empty secondary
/// points into a new tertiary source, and finally asks the writer to prepare. PointCount takes its
/// count from the primary source and falls back to the secondary one. The constructor builds the
/// writer with this series, so the writer exists before any other call.
/// </summary>
internal class ChartSeries
{
	private readonly ChartSeriesWriter writer;

	private ChartSeriesBinding valueData;

	private ChartModel layout;

	private ChartSeriesBinding tertiaryData;

	private ErrorBarCalculator xErrorBars;

	private ChartSeriesBinding primaryData;

	private ErrorBarCalculator yErrorBars;

	private ChartSeriesBinding secondaryData;

	private bool enabled;

	private bool modified;

	private int seriesIndex;

	private int order;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape shape;

	private SeriesCollection format;

	private Layout2 style;

	private readonly ChartColorScheme labels = new ChartColorScheme();

	private readonly System.Collections.ArrayList elements = new System.Collections.ArrayList();

	internal ChartSeries()
	{
		writer = new ChartSeriesWriter(this);
	}

	internal int SeriesIndex()
	{
		return seriesIndex;
	}

	internal void SetSeriesIndex(int value)
	{
		seriesIndex = value;
	}

	internal int Order()
	{
		return order;
	}

	internal void SetOrder(int value)
	{
		order = value;
	}

	internal bool IsEnabled()
	{
		return enabled;
	}

	/// <summary>
	/// Only SetEnabled sets the modified flag; the other setters leave it unchanged, and nothing
	/// here clears it.
	/// </summary>
	internal void SetEnabled(bool value)
	{
		enabled = value;
		modified = true;
	}

	internal bool IsModified()
	{
		return modified;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape Shape()
	{
		return shape;
	}

	internal void SetShape(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape value)
	{
		shape = value;
	}

	/// <summary>
	/// The binding is created on first access, so this never returns null and callers can chain
	/// calls on it.
	/// </summary>
	internal ChartSeriesBinding PrimaryData()
	{
		if (primaryData == null)
		{
			primaryData = new ChartSeriesBinding();
		}
		return primaryData;
	}

	internal ChartSeriesBinding SecondaryData()
	{
		if (secondaryData == null)
		{
			secondaryData = new ChartSeriesBinding();
		}
		return secondaryData;
	}

	internal ChartSeriesBinding TertiaryData()
	{
		if (tertiaryData == null)
		{
			tertiaryData = new ChartSeriesBinding();
		}
		return tertiaryData;
	}

	/// <summary>
	/// The primary source's Index() is used when it is positive, otherwise the secondary's,
	/// otherwise 0; for example, primary 0 and secondary 5 gives 5.
	/// </summary>
	internal int PointCount()
	{
		if (PrimaryData().Source() != null && PrimaryData().Source().Index() > 0)
		{
			return PrimaryData().Source().Index();
		}
		if (SecondaryData().Source() != null && SecondaryData().Source().Index() > 0)
		{
			return SecondaryData().Source().Index();
		}
		return 0;
	}

	internal ChartSeriesBinding ValueData()
	{
		if (valueData == null)
		{
			valueData = new ChartSeriesBinding();
		}
		return valueData;
	}

	internal ErrorBarCalculator XErrorBars()
	{
		return xErrorBars;
	}

	internal ErrorBarCalculator YErrorBars()
	{
		return yErrorBars;
	}

	internal SeriesCollection Format()
	{
		return format;
	}

	internal void SetFormat(SeriesCollection value)
	{
		format = value;
	}

	internal System.Collections.ArrayList Elements()
	{
		return elements;
	}

	internal Layout2 Style()
	{
		return style;
	}

	internal void SetStyle(Layout2 value)
	{
		style = value;
	}

	internal ChartColorScheme Labels()
	{
		return labels;
	}

	internal ChartSeriesWriter Writer()
	{
		return writer;
	}

	/// <summary>
	/// Any Style wins, even if its title is null; otherwise the formatted text gets the one-based
	/// index, so index 2 shows as 3.
	/// </summary>
	internal string DisplayName()
	{
		int num = 19;
		if (Style() != null)
		{
			return Style().Title();
		}
		return string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("", num), SeriesIndex() + 1);
	}

	internal ChartModel Layout()
	{
		return layout;
	}

	/// <summary>
	/// The calculator gets a back-reference first; X direction replaces the X bars, and every other
	/// direction replaces the Y bars.
	/// </summary>
	internal void ApplyErrorBars(ErrorBarCalculator value)
	{
		value.SetChartData(this);
		if (value.Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X)
		{
			xErrorBars = value;
			return;
		}
		yErrorBars = value;
	}

	/// <summary>
	/// No duplicate check is made, so adding the same trendline twice lists it twice.
	/// </summary>
	internal void AddElement(TrendlineSeries value)
	{
		value.SetSeries(this);
		elements.Add(value);
	}

	internal void SetLayout(ChartModel value)
	{
		layout = value;
	}

	/// <summary>
	/// Filling runs before the copy so the tertiary data sees generated points, and the writer
	/// prepares only once all data is complete.
	/// </summary>
	internal void Initialize()
	{
		FillMissingValues(PrimaryData());
		FillMissingValues(SecondaryData());
		CopySecondaryValues();
		Writer().Prepare();
	}

	/// <summary>
	/// Acts only when the source exists but holds no values; it inserts Index() points built from
	/// index and index + 1, so an Index() of 3 gives (0,1), (1,2), (2,3).
	/// </summary>
	private static void FillMissingValues(ChartSeriesBinding binding)
	{
		if (binding.Source() == null || binding.Source().Values().Count() != 0)
		{
			return;
		}
		for (int index = 0; index < binding.Source().Index(); index++)
		{
			binding.Source().Values().Insert(index, new NumericDataPoint(index, index + 1f));
		}
	}

	private void CopySecondaryValues()
	{
		if (SecondaryData().Source() == null)
		{
			return;
		}
		// Each call replaces any earlier tertiary source with one of the same value type and page
		// name.
		TertiaryData().SetSource(new SeriesValues(SecondaryData().Source().ValueType(), false));
		TertiaryData().Source().SetPageName(SecondaryData().Source().PageName());
		for (int index = 0; index < SecondaryData().Source().Index(); index++)
		{
			DataPoint2 point = SecondaryData().GetItem(index);
			// Null or empty points are skipped, so the tertiary source can hold fewer items than
			// the secondary one.
			if (point == null || point.IsEmpty())
			{
				continue;
			}
			TertiaryData().Source().AddItem(point.Clone());
		}
	}
}
