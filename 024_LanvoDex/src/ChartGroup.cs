/*
 * Groups chart axes and series contexts for one chart model and lays them out before drawing.
 * AddSeries and AddAxis fill the group. RenderLayout then applies the given options to every
 * series context and computes a rectangle for each qualifying axis with ComputeAxisBounds. It also
 * feeds each axis item's data into that axis's two contexts, and finally calls LinkValueAxes.
 * LinkValueAxes may append copied contexts to the shared series list.
 */
using System;


using System.Collections;

using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartGroup
{
	//Fields
#region                Fields
	private PlotArea plotArea;

	private ChartLayout layout;

	private AxisLineSet labelStyle;
	/// <summary>
	/// Holds ChartAxis objects; AddAxis rejects axes whose ᜏ() list is empty, so every stored axis
	/// has at least one item.
	/// </summary>
	private ArrayList axes = new ArrayList();

	private readonly SeriesList series;

	private ChartModel model;
#endregion
	//Ctors
#region                Ctors
	internal ChartGroup(ChartModel model)
	{
		this.model = model;
		this.series = new SeriesList();
	}
#endregion
	//Methods
#region                Methods
	internal void AddSeries(AxisContext context)
	{
		context.ᜀ(this);
		this.series.ᜀ(context.ᜠ(), context);
	}

	internal void AddAxis(ChartAxis axis)
	{
		// An empty axis is neither stored nor handed this group through ᜀ.
		if (axis.ᜏ().Count == 0)
		{
			return;
		}
		axis.ᜀ(this);
		this.axes.Add(axis);
	}

	internal AxisContext GetSeries(int index)
	{
		return (AxisContext)this.series.ᜅ(index);
	}

	private void ApplyOptions(AxisOptions options)
	{
		foreach (AxisContext context in this.series.ᜂ())
		{
			context.ᜀ(options);
		}
	}
#endregion
	//Properties
#region                Properties

	internal bool IsSingleAxis
	{
		get
		{
			// False when there are zero or several axes; true only for exactly one axis whose ᜋ()
			// is true.
			return this.Axes.Count == 1 && ((ChartAxis)this.Axes[0]).ᜋ();
		}
	}
	internal ArrayList Axes
	{
		get
		{
			return this.axes;
		}
	}

	internal SeriesList Series
	{
		get
		{
			return this.series;
		}
	}

	internal PlotArea PlotArea
	{
		get
		{
			return this.plotArea;
		}
		set
		{
			this.plotArea = value;
		}
	}

	internal ChartLayout Layout
	{
		get
		{
			return this.layout;
		}
		set
		{
			this.layout = value;
		}
	}

	internal AxisLineSet LabelStyle
	{
		get
		{
			// Created on first read, so this getter never returns null.
			if (this.labelStyle == null)
			{
				this.labelStyle = new AxisLineSet();
			}
			return this.labelStyle;
		}
	}

	internal bool HasSeries
	{
		get
		{
			return this.series.ᜃ() > 0;
		}
	}
#endregion
	internal void RenderLayout(RectangleF bounds, AxisOptions options)
	{
		// Options reach every series context before any bounds are computed.
		this.ApplyOptions(options);
		foreach (ChartAxis axis in this.Axes)
		{
			// Axes failing hcq() are left untouched; the rest are cast to SeriesLayout.
			if (!axis.hcq())
			{
				continue;
			}
			SeriesLayout seriesLayout = (SeriesLayout)axis;
			// The ᜁ() context's ᜋ() picks whether ComputeAxisBounds divides the width or the
			// height.
			RectangleF axisBounds = this.ComputeAxisBounds(axis, bounds, options, seriesLayout.ᜁ().ᜋ());
			seriesLayout.ᜀ().ᜀ(axisBounds);
			seriesLayout.ᜁ().ᜀ(axisBounds);
			foreach (SeriesItem item in axis.ᜏ())
			{
				this.SyncValues(item.ᜏ(), seriesLayout.ᜀ());
				// The ᜀ() context takes the item's set when the set's ᜀ() is non-null, or when
				// ᜬ().ᜉ() is false.
				if (item.ᜏ().ᜀ() != null || !seriesLayout.ᜀ().ᜬ().ᜉ())
				{
					seriesLayout.ᜀ().ᜬ().ᜀ(item.ᜏ(), item.ᜎ(), item.ᜉ());
				}
				seriesLayout.ᜁ().ᜬ().ᜀ(item.ᜍ(), item.uxe(), item.ᜉ());
				// Text formats among the item's first ᜉ() entries take a value from ᜤ(); null
				// entries are skipped.
				if (seriesLayout.ᜁ().ᜤ() != null)
				{
					for (int index = 0; index < item.ᜉ(); index++)
					{
						TextFormat format = (TextFormat)item.ᜐ().ᜀ(index);
						if (format != null)
						{
							format.ᜀ(seriesLayout.ᜁ().ᜤ().ᜊ());
						}
					}
				}
				foreach (AxisLink link in item.ᜋ())
				{
					seriesLayout.ᜀ().ᜬ().ᜀ(link.uge(), null, link.uge().ᜀ().ᜆ());
					seriesLayout.ᜁ().ᜬ().ᜀ(link.ugf(), null, link.ugf().ᜀ().ᜆ());
				}
			}
			seriesLayout.ᜁ().ᜂ(IsPercentStacked(axis));
			AxisContext valueContext = seriesLayout.ᜁ();
			// ORed in, so a flag already true is never cleared here.
			valueContext.ᜁ(valueContext.ᜐ() | axis.hcs());
			AxisContext depthContext = seriesLayout.ᜁ();
			depthContext.ᜃ(depthContext.lyp() | axis.ᜀ() == DmlChartType.SurfaceChart);
		}
		// Runs once, after every axis has been laid out.
		this.LinkValueAxes();
	}

	private void LinkValueAxes()
	{
		if (this.Axes.Count < 2)
		{
			return;
		}
		ArrayList secondaries = new ArrayList();
		AxisContext primary = null;
		foreach (AxisContext context in this.Series.ᜂ())
		{
			// Contexts with ᜋ() true are ignored; lyd() marks secondaries, and the last other
			// context becomes the primary.
			if (!context.ᜋ())
			{
				if (context.lyd())
				{
					secondaries.Add(context);
				}
				else
				{
					primary = context;
				}
			}
		}
		if (primary == null)
		{
			return;
		}
		foreach (AxisContext secondary in secondaries)
		{
			this.LinkAxisPair(primary, secondary);
		}
	}

	private void LinkAxisPair(AxisContext primary, AxisContext secondary)
	{
		if (primary == null)
		{
			return;
		}
		// A date axis on either side stops the link.
		if (primary.lyn() == DmlChartAxisType.Date)
		{
			return;
		}
		if (secondary.lyn() == DmlChartAxisType.Date)
		{
			return;
		}
		// The copy takes the secondary's ᜠ() key and ᜃ() value and is stored under that key.
		AxisContext copy = primary.ᜌ();
		copy.ᜄ(secondary.ᜠ());
		copy.ᜃ(secondary.ᜃ());
		copy.ᜩ().ᜀ(primary.ᜩ().ᜱ());
		copy.ᜄ(true);
		this.Series.ᜀ(copy.ᜠ(), copy);
	}

	internal RectangleF ComputeAxisBounds(ChartAxis axis, RectangleF bounds, AxisOptions options, bool horizontal)
	{
		if (axis.ᜀ() == DmlChartType.RadarChart)
		{
			// Square of two thirds the shorter side, kept at the original corner: 300 by 150 gives
			// 100 by 100.
			float num = Math.Min(bounds.Width, bounds.Height) * 2f / 3f;
			return new RectangleF
			{
				X = bounds.X,
				Y = bounds.Y,
				Width = num,
				Height = num
			};
		}
		// Axes with hcs() false use the incoming bounds unchanged.
		if (!axis.hcs())
		{
			return bounds;
		}
		float num2;
		if (horizontal)
		{
			num2 = bounds.Width;
		}
		else
		{
			num2 = bounds.Height;
		}
		// Example: width 400, hcr() 4, jjs 5 gives 400/4 + 10 = 110.
		float num3 = num2 / axis.hcr() + 2f * options.ᜄ().jjs;
		float num4 = ChartMath.ᜀ(axis, num3, this.model.ᜄ().ᜃ());
		float num5 = num4 * (float)Math.Sin((double)AngleHelper.ᜅ(this.model.ᜄ().ᜁ()));
		float num6 = num4 * (float)Math.Sin((double)AngleHelper.ᜅ(this.model.ᜄ().ᜄ()));
		Grouping grouping = (Grouping)axis.ᜐ().ᜀ(DmlChartAttrs.Grouping);
		if (!ChartMath.ᜀ(axis))
		{
			// Offsets scale by the item count unless ChartMath.ᜀ(axis) holds, or the axis is a
			// standard-grouped Bar3D; surface types use one less, so 5 items give 4.
			if (axis.ᜀ() != DmlChartType.Bar3DChart || grouping != Grouping.Standard)
			{
				bool isSurface = axis.ᜀ() == DmlChartType.SurfaceChart || axis.ᜀ() == DmlChartType.Surface3DChart;
				int count;
				if (isSurface)
				{
					count = axis.ᜏ().Count - 1;
				}
				else
				{
					count = axis.ᜏ().Count;
				}
				num5 *= (float)count;
				num6 *= (float)count;
			}
		}
		// Offsets only shrink the size; X and Y stay at the input corner.
		float num10 = bounds.Height - Math.Abs(num6);
		float num11 = bounds.Width - Math.Abs(num5);
		return new RectangleF
		{
			X = bounds.X,
			Y = bounds.Y,
			Width = num11,
			Height = num10
		};
	}

	private void SyncValues(AxisSet axisSet, AxisContext context)
	{
		// Only numeric value axes are synced; the remaining guards leave the set as it is.
		if (context.lyn() != DmlChartAxisType.Val)
		{
			return;
		}
		if (axisSet.ᜀ() == null)
		{
			return;
		}
		if (axisSet.ᜀ().ᜂ() != DmlChartValueType.Numeric)
		{
			return;
		}
		if (context.ᜡ() && axisSet.ᜀ(0).ᜂ())
		{
			return;
		}
		// Context ᜫ() is copied over only when set and different from the current ᜅ().
		if (context.ᜫ() != null && !context.ᜫ().Equals(axisSet.ᜀ().ᜅ()))
		{
			axisSet.ᜀ().ᜀ(context.ᜫ());
		}
		// ᜃ() runs on the fresh copy that replaced the set's ᜀ(), not on the source object.
		axisSet.ᜀ(this.CopyValues(axisSet.ᜀ()));
		axisSet.ᜀ().ᜃ();
	}

	private sprῒ CopyValues(sprῒ source)
	{
		// Rebuilt from the source's ᜂ(), ᜇ() and ᜅ(); text-format entries also receive the
		// source's ᜅ() before being added.
		sprῒ copy = new sprῒ(source.ᜂ(), source.ᜇ());
		copy.ᜀ(source.ᜅ());
		SeriesList.SeriesEntry entries = source.ᜀ().ᜄ();
		while (entries.ᜂ())
		{
			TextFormat format = entries.ᜃ() as TextFormat;
			if (format != null)
			{
				format.ᜀ(source.ᜅ());
			}
			copy.ᜀ((ChartSeries)entries.ᜃ());
		}
		return copy;
	}

	private static bool IsPercentStacked(ChartAxis axis)
	{
		// Result goes to the value context's ᜂ() in RenderLayout.
		Grouping grouping = (Grouping)axis.ᜐ().ᜀ(DmlChartAttrs.Grouping);
		return grouping == Grouping.PercentStacked;
	}
}
