/*
 * Base for chart types that keeps every setting, including the series list and axis ids, in one
 * attribute bag. It lazily builds a renderer through ChartWriterFactory, and Render, Draw and
 * Prepare all delegate to that renderer. Axis ids arrive in order through AddAxisId and series
 * through AddSeries, and PopulateValues turns stacked groupings into cumulative point values
 * across series.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal abstract class ChartBase
{
	private readonly ChartAttributes attributes = new ChartAttributes();
	private int axisIdCount;
	private int maxPointCount = -1;
	private ChartRenderer2 axes;
	private ChartRendererBase renderer;

	protected ChartBase()
	{
	}

	internal abstract DmlChartType GetChartType();

	internal ChartRenderer2 Axes()
	{
		return this.axes;
	}

	/// <summary>
	/// Throws when the list is empty, since it indexes element 0 directly.
	/// </summary>
	internal ChartSeries FirstSeries()
	{
		return (ChartSeries)this.SeriesList()[0];
	}

	internal ArrayList SeriesList()
	{
		return (ArrayList)this.attributes.GetValue(DmlChartAttrs.Series);
	}

	internal bool GetVaryColors()
	{
		return (bool)this.GetAttributes().GetValue(DmlChartAttrs.VaryColors);
	}

	internal void SetVaryColors(bool value)
	{
		this.GetAttributes().SetValue(DmlChartAttrs.VaryColors, value);
	}

	internal ItemIndex GetDataLabels()
	{
		return (ItemIndex)this.GetAttributes().GetValue(DmlChartAttrs.DLbls);
	}

	internal void SetDataLabels(ItemIndex value)
	{
		this.GetAttributes().SetValue(DmlChartAttrs.DLbls, value);
	}

	internal ChartAttributes GetAttributes()
	{
		return this.attributes;
	}

	/// <summary>
	/// Pie-family charts and any type not listed report no axes.
	/// </summary>
	internal bool HasAxes()
	{
		switch (this.GetChartType())
		{
		case DmlChartType.AreaChart:
		case DmlChartType.Area3DChart:
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.StockChart:
		case DmlChartType.RadarChart:
		case DmlChartType.ScatterChart:
		case DmlChartType.BarChart:
		case DmlChartType.Bar3DChart:
		case DmlChartType.SurfaceChart:
		case DmlChartType.Surface3DChart:
		case DmlChartType.BubbleChart:
			return true;
		case DmlChartType.PieChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.OfPieChart:
			return false;
		default:
			return false;
		}
	}

	/// <summary>
	/// Caches the largest PointCount over all series on the first call, so series with 3 and 5
	/// points give 5. With no series the value stays -1 and is recomputed each call.
	/// </summary>
	internal int GetMaxPointCount()
	{
		if (this.maxPointCount < 0)
		{
			foreach (ChartSeries series in this.SeriesList())
			{
				this.maxPointCount = Math.Max(this.maxPointCount, series.PointCount());
			}
		}
		return this.maxPointCount;
	}

	/// <summary>
	/// Created on first use and then reused, so the factory sees the chart as it is configured at
	/// the first Render, Draw or Prepare call.
	/// </summary>
	private ChartRendererBase Renderer()
	{
		if (this.renderer == null)
		{
			this.renderer = ChartWriterFactory.Create(this);
		}
		return this.renderer;
	}

	internal bool IsThreeDimensional()
	{
		switch (this.GetChartType())
		{
		case DmlChartType.Area3DChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.Bar3DChart:
		case DmlChartType.SurfaceChart:
		case DmlChartType.Surface3DChart:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The first id goes to X and the second to Y. The third and fourth both write Z, so the fourth
	/// replaces the third, and a fifth throws before the counter advances.
	/// </summary>
	internal void AddAxisId(int axisId)
	{
		switch (this.axisIdCount)
		{
		case 0:
			this.attributes.SetValue(DmlChartAttrs.AxIdX, axisId);
			break;
		case 1:
			this.attributes.SetValue(DmlChartAttrs.AxIdY, axisId);
			break;
		case 2:
		case 3:
			this.attributes.SetValue(DmlChartAttrs.AxIdZ, axisId);
			break;
		default:
			throw new ArgumentException(PdfNamedAction.b("ý\u0618\u064a\u06a4ࢹॲഛᒞᚅᮿ䒶䲰㲻㲄㊁㞂㮊㎓㢙㲑倊取䂜䖆㥔嶞ꊠ肬\ud8d7鶀䶸䖒蒔䲆䣸㚪㶬㺅慳扢挴搶婞ור𚯑𘫓򾦕󨯗\ue962\ue196󊿘򚾚\U000cd103\U000ede05\U0002ed37\U00039139睇絖\ud8d9滜牞⟬⋮㻰㿷㼹㿻㽽㿿㴰㠲㳨㟨㶯㲮㿭㷫㣾㶰㺲㨳㯵㯷㻹ㇻ㩽㷿㪱㸳㋵", 9));
		}
		this.axisIdCount++;
	}

	internal void SetAxes(ChartRenderer2 value)
	{
		this.axes = value;
	}

	internal void AddSeries(ChartSeries series)
	{
		// The series gets its back-reference to this chart before it joins the list.
		series.SetChart(this);
		this.SeriesList().Add(series);
	}

	internal void PopulateValues()
	{
		// Returning here also keeps GetMaxPointCount from yielding -1 as the array size below.
		if (this.SeriesList().Count == 0)
		{
			return;
		}
		Grouping grouping = (Grouping)this.GetAttributes().GetValue(DmlChartAttrs.Grouping);
		if (grouping == Grouping.Clustered || grouping == Grouping.Standard)
		{
			return;
		}
		bool percentStacked = grouping == Grouping.PercentStacked;
		float[] totals = NumberFormatter.ComputeSeriesValues(this);
		float[] sums = new float[this.GetMaxPointCount()];
		foreach (ChartSeries series in this.SeriesList())
		{
			ChartAxisBinding binding = series.GetBinding();
			// Non-numeric series are skipped and add nothing to the sums that later series see.
			if (binding.Values().ValueType() != DmlChartValueType.Numeric)
			{
				continue;
			}
			for (int index = 0; index < this.GetMaxPointCount(); index++)
			{
				AxisSegment point = binding.GetPoint(index);
				bool isNumeric = point != null && point.ValueType() == DmlChartValueType.Numeric;
				string text = isNumeric ? ((ChartDataLabel)point).Text() : null;
				// Running sums build across series in list order. If series A has 2 and B has 3 at
				// index 0, A gets 2 and B gets 5. Missing or non-numeric points add 0 and carry no
				// text.
				sums[index] += isNumeric ? point.Value() : 0f;
				// Percent stacking divides the running sum by the matching entry from
				// ComputeSeriesValues.
				float value = percentStacked ? sums[index] / totals[index] : sums[index];
				binding.Values().Add(new ChartDataLabel(index, (double)value, text));
			}
		}
	}

	/// <summary>
	/// True only when there is exactly one series and its options flag is set.
	/// </summary>
	internal virtual bool HasSingleSeriesFlag()
	{
		if (this.SeriesList().Count == 1)
		{
			return this.FirstSeries().GetOptions().GetFlag();
		}
		return false;
	}

	internal void Render(IGeometryBuilder builder, ChartContext3 context)
	{
		this.Renderer().Render(builder, context);
	}

	internal void Draw(Canvas6 canvas, ChartContext3 context)
	{
		this.Renderer().Draw(canvas, context);
	}

	internal void Prepare(ChartContext3 context)
	{
		this.Renderer().Prepare(context);
	}
}
