/// <summary>
/// Lays out chart groups inside a plot rectangle. Axes are registered in a keyed element store and
/// chart groups in a list, and both must be added before LayoutSeries runs. LayoutSeries refreshes
/// every stored axis with the context. It then sizes each axis-bearing chart's area and feeds every
/// series' data ranges into the chart's axis pair. When at least two chart groups exist, it finally
/// copies a non-date source axis over its dependent axes.
/// </summary>
internal class ChartLayoutEngine2 {
	private ChartFrame frame;
	private DataLabelLayout plotArea;
	private ChartLines layoutState;
	private ChartHost2 host;
	/// <summary>
	/// Holds only chart groups that had at least one series when added, because AddSeries drops
	/// empty ones.
	/// </summary>
	private System.Collections.ArrayList series = new System.Collections.ArrayList();
	private readonly ElementStore2 elements = new ElementStore2();

	internal ChartLayoutEngine2(ChartHost2 host) {
		this.host = host;
	}

	/// <summary>
	/// Binds the axis back to this engine and stores it under its own uyn() key. GetElement and
	/// ShareAxis rely on that key.
	/// </summary>
	internal void AttachElement(ChartAxis axis) {
		axis.uyp(this);
		elements.aouu(axis.uyn(), axis);
	}

	internal void AddSeries(ChartBase chart) {
		// Empty groups are neither bound to this engine nor listed, so LayoutSeries and
		// HasSingleSeries never see them.
		if (chart.GetSeriesList().Count == 0) {
			return;
		}
		chart.__n5feceb66ffc86f38d952786c(this);
		series.Add(chart);
	}

	internal ChartAxis GetElement(int index) {
		return (ChartAxis)elements.aouw(index);
	}

	private void UpdateElements(ChartContext context) {
		foreach (ChartAxis axis in elements.aout()) {
			axis.uyp(context);
		}
	}

	/// <summary>
	/// True only when exactly one chart group was added and that group itself reports a single
	/// series.
	/// </summary>
	internal bool HasSingleSeries {
		get {
			if (Series.Count == 1) {
				ChartBase chart = (ChartBase)Series[0];
				return chart.HasSingleSeries();
			}
			return false;
		}
	}

	internal System.Collections.ArrayList Series {
		get { return series; }
	}

	internal ElementStore2 Elements {
		get { return elements; }
	}

	internal ChartFrame Frame {
		get { return frame; }
		set { frame = value; }
	}

	internal DataLabelLayout PlotArea {
		get { return plotArea; }
		set { plotArea = value; }
	}

	/// <summary>
	/// Created on first read, so callers never receive null.
	/// </summary>
	internal ChartLines LayoutState {
		get {
			if (layoutState == null) {
				layoutState = new ChartLines();
			}
			return layoutState;
		}
	}

	internal bool HasElements {
		get { return elements.aouw() > 0; }
	}

	/// <summary>
	/// Axes are refreshed with the context before any chart is sized, and groups whose HasAxes() is
	/// false are skipped entirely.
	/// </summary>
	internal void LayoutSeries(System.Drawing.RectangleF bounds, ChartContext context) {
		UpdateElements(context);
		foreach (ChartBase chart in Series) {
			if (!chart.HasAxes()) {
				continue;
			}
			IChannelPair pair = (IChannelPair)chart;
			// The bounds are computed once per chart and given to both axes of the pair. The
			// pair's second axis decides, through uzq(), whether the width or the height is
			// divided among points.
			System.Drawing.RectangleF seriesBounds = ComputeSeriesBounds(chart, bounds, context, pair.__n4e07408562bedb8b60ce05c1().uzq());
			pair.Primary.uyp(seriesBounds);
			pair.__n4e07408562bedb8b60ce05c1().uyp(seriesBounds);
			foreach (ChartSeries item in chart.GetSeriesList()) {
				ApplyAxisFormat(item.aqml(), pair.Primary);
				// The primary axis takes this series' range only when the reference carries a
				// value reference or rsy() is false. The second axis always takes its range.
				if (item.aqml().atfe() != null || !pair.Primary.uzo().rsy()) {
					pair.Primary.uzo().rsp(item.aqml(), item.aqmq(), item.aqmo());
				}
				pair.__n4e07408562bedb8b60ce05c1().uzo().rsp(item.aqmm(), item.aqmr(), item.aqmo());
				if (pair.__n4e07408562bedb8b60ce05c1().uyx() != null) {
					for (int index = 0; index < item.aqmo(); index++) {
						DataValue value = (DataValue)item.aqmn().atff(index);
						if (value != null) {
							value.aize(pair.__n4e07408562bedb8b60ce05c1().uyx().ahow());
						}
					}
				}
				// Each paired series feeds both axes without error bars. The point count comes
				// from that reference's own value reference.
				foreach (ChartSeriesPair seriesPair in item.aqmt()) {
					pair.Primary.uzo().rsp(seriesPair.aoyk(), (ChartErrorBars)null, seriesPair.aoyk().atfe().ahnt());
					pair.__n4e07408562bedb8b60ce05c1().uzo().rsp(seriesPair.aoyl(), (ChartErrorBars)null, seriesPair.aoyl().atfe().ahnt());
				}
			}
			pair.__n4e07408562bedb8b60ce05c1().uzb(IsPercentStacked(chart));
			ChartAxis depthAxis = pair.__n4e07408562bedb8b60ce05c1();
			// These flags are ORed, so once any 3D or surface chart sets them on a shared axis, a
			// later chart cannot clear them.
			depthAxis.uyn(depthAxis.uzz() | chart.Is3DChart());
			ChartAxis surfaceAxis = pair.__n4e07408562bedb8b60ce05c1();
			surfaceAxis.uyp(surfaceAxis.vaa() | chart.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart);
		}
		MergeSharedAxes();
	}

	/// <summary>
	/// The last axis that is neither skipped by uzq() nor flagged by uyv() becomes the source. For
	/// example, with non-dependent A, dependent B and non-dependent C, C is the source and only B
	/// is shared.
	/// </summary>
	private void MergeSharedAxes() {
		if (Series.Count < 2) {
			return;
		}
		System.Collections.ArrayList dependents = new System.Collections.ArrayList();
		ChartAxis source = null;
		foreach (ChartAxis axis in Elements.aout()) {
			if (axis.uzq()) {
				continue;
			}
			if (axis.uyv()) {
				dependents.Add(axis);
			}
			else {
				source = axis;
			}
		}
		if (source == null) {
			return;
		}
		foreach (ChartAxis axis in dependents) {
			ShareAxis(source, axis);
		}
	}

	/// <summary>
	/// Date axes on either side are left untouched. Otherwise a copy of the source takes the
	/// target's key and uyr() value plus the source's uzr() setting, and then replaces the target
	/// in the store.
	/// </summary>
	private void ShareAxis(ChartAxis source, ChartAxis target) {
		if (source == null) {
			return;
		}
		if (source.uzp() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Date) {
			return;
		}
		if (target.uzp() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Date) {
			return;
		}
		ChartAxis copy = source.uzn();
		copy.uyn(target.uyn());
		copy.uym(target.uyr());
		copy.uzr().uyp(source.uzr().uys());
		copy.uyw(true);
		Elements.aouu(copy.uyn(), copy);
	}

	/// <summary>
	/// Radar charts get a square two-thirds of the shorter side, for example 300x150 becomes
	/// 100x100. Non-3D charts keep the bounds unchanged. 3D charts lose the depth projection: depth
	/// comes from the per-point width, and each offset is depth times the sine of a host angle.
	/// </summary>
	internal System.Drawing.RectangleF ComputeSeriesBounds(ChartBase chart, System.Drawing.RectangleF bounds, ChartContext context, bool horizontal) {
		if (chart.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart) {
			float side = System.Math.Min(bounds.Width, bounds.Height) * 2f / 3f;
			return new System.Drawing.RectangleF(bounds.X, bounds.Y, side, side);
		}
		if (!chart.Is3DChart()) {
			return bounds;
		}
		float length = horizontal ? bounds.Width : bounds.Height;
		float pointWidth = length / chart.GetMaxPointCount();
		pointWidth += 2f * context.StyleResolver().ovw;
		float depth = ChartFormatHelper.ComputeBarWidth(chart, pointWidth, host.ahmw().aawv());
		float offsetX = depth * (float)System.Math.Sin(MathUtil2.ajqw(host.ahmw().aaxb()));
		float offsetY = depth * (float)System.Math.Sin(MathUtil2.ajqw(host.ahmw().aaxa()));
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping grouping = (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)chart.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
		// Depth offsets grow with the series count unless grouping is stacked, or the chart is a
		// Bar3DChart with default grouping. Surface charts count one series fewer. For example, an
		// offset of 5 with 4 series becomes 20, or 15 for a surface chart.
		if (!ChartFormatHelper.IsStackedGrouping(chart)
			&& (chart.__n5feceb66ffc86f38d952786c() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart
				|| grouping != default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping))) {
			bool isSurface = chart.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart
				|| chart.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart;
			int count = isSurface ? chart.GetSeriesList().Count - 1 : chart.GetSeriesList().Count;
			offsetX *= count;
			offsetY *= count;
		}
		// Absolute values ensure negative angles still shrink the area. The origin never moves.
		float height = bounds.Height - System.Math.Abs(offsetY);
		float width = bounds.Width - System.Math.Abs(offsetX);
		return new System.Drawing.RectangleF(bounds.X, bounds.Y, width, height);
	}

	/// <summary>
	/// Acts only on axes whose type is still the default and on numeric value references. It
	/// returns early when uyl() holds and the first point's wtl() is true. Otherwise it applies the
	/// axis's vae() value when it differs, swaps in a cloned value reference and calls ahnu() on
	/// the result.
	/// </summary>
	private void ApplyAxisFormat(ChartDataReference reference, ChartAxis axis) {
		if (axis.uzp() != default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType)) {
			return;
		}
		if (reference.atfe() == null) {
			return;
		}
		if (reference.atfe().ahnr() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric) {
			return;
		}
		if (axis.uyl() && reference.atff(0).wtl()) {
			return;
		}
		if (axis.vae() != null && !axis.vae().Equals(reference.atfe().ahno())) {
			reference.atfe().ahnp(axis.vae());
		}
		reference.atff(CloneValueReference(reference.atfe()));
		reference.atfe().ahnu();
	}

	/// <summary>
	/// The copy keeps the source's ahnr(), ahnq() and ahno() values. Each point is added in cursor
	/// order, and any DataValue first receives the source's ahno() value.
	/// </summary>
	private ChartValueReference CloneValueReference(ChartValueReference source) {
		ChartValueReference copy = new ChartValueReference(source.ahnr(), source.ahnq());
		copy.ahnp(source.ahno());
		ElementStore2.ElementStoreCursor cursor = source.ahnn().aouv();
		while (cursor.aova()) {
			DataValue value = cursor.aovf() as DataValue;
			if (value != null) {
				value.aize(source.ahno());
			}
			copy.ahnp((DataPoint)cursor.aovf());
		}
		return copy;
	}

	/// <summary>
	/// Only PercentStacked counts; every other grouping, including plain stacked, returns false.
	/// </summary>
	private static bool IsPercentStacked(ChartBase chart) {
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping grouping = (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)chart.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
		return grouping == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked;
	}
}
