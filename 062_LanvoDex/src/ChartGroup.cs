/*
 * Base for chart groups. It holds an attribute table keyed by DmlChartAttrs that subclasses read
 * and write, the series list kept in that table, an axis collection, and a renderer built on first
 * use. Axis ids come in through AddAxisId in X, Y, Z order. ApplyGrouping rewrites numeric series
 * values as running sums across series, or as fractions of per-point totals. The Render overloads
 * all forward to the same cached renderer.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Collections;

internal abstract class ChartGroup
{
	private readonly sprᨛ attributes = new sprᨛ();

	/// <summary>
	/// Number of axis ids added so far; it picks the attribute slot for the next one.
	/// </summary>
	private int axisCount;

	/// <summary>
	/// A value of -1 means not yet computed. After one successful computation the value is cached
	/// and AddSeries does not reset it.
	/// </summary>
	private int maxPointCount = -1;

	private vi axes;

	private sprᮔ renderer;

	protected ChartGroup()
	{
	}

	internal abstract DmlChartType ChartType();

	internal vi GetAxes()
	{
		return this.axes;
	}

	internal sprᬅ GetFirstSeries()
	{
		// An empty series list makes the index 0 access throw.
		return (sprᬅ)this.GetSeries()[0];
	}

	internal ArrayList GetSeries()
	{
		return (ArrayList)this.attributes.ᜀ(DmlChartAttrs.Series);
	}

	internal bool GetVaryColors()
	{
		return (bool)this.GetAttributes().ᜀ(DmlChartAttrs.VaryColors);
	}

	internal void SetVaryColors(bool value)
	{
		this.GetAttributes().ᜀ(DmlChartAttrs.VaryColors, value);
	}

	internal sprᰗ GetDataLabels()
	{
		return (sprᰗ)this.GetAttributes().ᜀ(DmlChartAttrs.DLbls);
	}

	internal void SetDataLabels(sprᰗ value)
	{
		this.GetAttributes().ᜀ(DmlChartAttrs.DLbls, value);
	}

	internal sprᨛ GetAttributes()
	{
		return this.attributes;
	}

	internal bool HasAxes()
	{
		// Pie, doughnut and of-pie types, and any type not listed, report no axes.
		DmlChartType dmlChartType = this.ChartType();
		switch (dmlChartType)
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

	internal int GetMaxPointCount()
	{
		bool flag = this.maxPointCount < 0;
		if (flag)
		{
			foreach (sprᬅ series in this.GetSeries())
			{
				// For series of 3 and 5 points the result is 5. With no series the value stays -1,
				// so the next call scans again.
				this.maxPointCount = Math.Max(this.maxPointCount, series.ᜉ());
			}
		}
		return this.maxPointCount;
	}

	private sprᮔ GetRenderer()
	{
		bool flag = this.renderer == null;
		if (flag)
		{
			// Built once from this group and reused by every Render overload.
			this.renderer = bz.ᜀ(this);
		}
		return this.renderer;
	}

	internal void AddAxisId(int axisId)
	{
		int num = this.axisCount;
		switch (num)
		{
		case 0:
			this.attributes.ᜀ(DmlChartAttrs.AxIdX, axisId);
			break;
		case 1:
			this.attributes.ᜀ(DmlChartAttrs.AxIdY, axisId);
			break;
		case 2:
			this.attributes.ᜀ(DmlChartAttrs.AxIdZ, axisId);
			break;
		default:
			// A fourth call ends up here. The counter is not incremented, so the group stays at
			// three ids.
			throw new ArgumentException("Just 2 or 3 axis allowed for a chart");
		}
		this.axisCount++;
	}

	internal void SetAxes(vi value)
	{
		this.axes = value;
	}

	internal void AddSeries(sprᬅ series)
	{
		series.ᜀ(this);
		this.GetSeries().Add(series);
	}

	internal void ApplyGrouping()
	{
		Grouping grouping = (Grouping)this.GetAttributes().ᜀ(DmlChartAttrs.Grouping);
		// Default and standard grouping leave the values unchanged.
		bool flag = grouping == default(Grouping) || grouping == Grouping.Standard;
		if (!flag)
		{
			bool isPercentStacked = grouping == Grouping.PercentStacked;
			float[] totals = sprᾫ.ᜀ(this);
			// The sums carry over between series in list order. If series A has 2 and series B has
			// 3 at point 0, A stays 2 and B becomes 5.
			float[] sums = new float[this.GetMaxPointCount()];
			foreach (sprᬅ series in this.GetSeries())
			{
				sprᝊ data = series.ᜌ();
				// Non-numeric series are skipped and add nothing to the sums.
				bool flag4 = data.ᜁ().ᜁ() != DmlChartValueType.Numeric;
				if (flag4)
				{
					continue;
				}
				for (int i = 0; i < this.GetMaxPointCount(); i++)
				{
					sprោ point = (sprោ)data.ᜀ(i);
					// A missing point counts as 0 and is written back with null text.
					string text = (point == null) ? null : point.ᜅ();
					sums[i] += ((point == null) ? 0f : point.ᜀ());
					// For percent stacking, the values 2 and 5 with a total of 5 become 0.4 and
					// 1.0. A zero total gives NaN or infinity in float division.
					float num = isPercentStacked ? (sums[i] / totals[i]) : sums[i];
					// The new point keeps index i and the original text and carries the stacked
					// value.
					data.ᜁ().ᜀ(new sprោ(i, num, text));
				}
			}
		}
	}

	internal void Render(sprᭌ target, sprᯇ context)
	{
		this.GetRenderer().ᜀ(target, context);
	}

	internal void Render(sprᬍ target, sprᯇ context)
	{
		this.GetRenderer().ᜂ(target, context);
	}

	internal void Render(sprᯇ context)
	{
		this.GetRenderer().ᜀ(context);
	}
}
