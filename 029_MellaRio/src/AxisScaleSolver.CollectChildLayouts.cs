/*
 * Works out the ticks and limits for one chart axis. ComputeLayout first fixes a zero range.
 * ResolveCellBounds then picks the start, end, step and fill mode, and CollectTickPositions fills
 * the caller's ticks list from them. MeasureExtent adds up the label sizes, and the step is
 * widened until the labels fit the space available. ResolveCellBounds must run before
 * CollectTickPositions, because it sets the mode, step and bounds that CollectTickPositions reads.
 * MeasureExtent reads layout.tickValues rather than the ticks argument.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisScaleSolver
{
	/// <summary>
	/// Returns one int per node, converting each node's Value through ConvertToInt with the given
	/// option; every item must be a TreeNode3 or the cast throws.
	/// </summary>
	internal static ArrayList CollectChildLayouts(IList nodes, bool option)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < nodes.Count; i++)
		{
			int value = ConvertToInt(((TreeNode3)nodes[i]).Value, option);
			arrayList.Add(value);
		}
		return arrayList;
	}

	internal static void ComputeLayout(Canvas canvas, ChartLayout layout, double maxValue, double minValue, ArrayList ticks, PatternKind2 kind, System.Drawing.Rectangle bounds, bool horizontal, ChartSeriesGroup group)
	{
		double originalMax = maxValue;
		double originalMin = minValue;
		layout.Model();
		// A range of exactly zero to zero would give no span, so the maximum is forced to 10 and
		// both limits are seeded.
		if (maxValue == minValue && maxValue == 0.0)
		{
			layout.LowerLimit(10.0);
			maxValue = 10.0;
			originalMax = 10.0;
			layout.UpperLimit(1.0);
		}
		bool centerVertically = layout.CenterVertically();
		bool printComments = layout.PrintComments();
		double step = 0.0;
		int mode = 1;
		// For formula groups, a maximum of exactly 100 or a minimum of at least 1 pins the
		// matching limit before the bounds are resolved.
		bool isFormula = group.IsFormulaType();
		if (isFormula)
		{
			if (maxValue == 100.0 && layout.CenterVertically())
			{
				layout.LowerLimit(100.0);
			}
			if (minValue >= 1.0 && layout.PrintComments())
			{
				layout.UpperLimit(1.0);
			}
		}
		double upper = 0.0;
		double lower = 0.0;
		ResolveCellBounds(ref upper, ref lower, ref minValue, ref maxValue, ref step, ref mode, layout, horizontal);
		CollectTickPositions(layout, mode, step, lower, upper, ticks, originalMax, originalMin, centerVertically, printComments, isFormula);
		int extent = MeasureExtent(canvas, layout, horizontal, group, bounds);
		int available;
		// Multi-series models take the available length from the grid style (OffsetY when
		// horizontal, Margin otherwise), and other models use the bounds width or height.
		if (layout.Model().IsMultiSeriesType())
		{
			if (horizontal)
			{
				available = (int)layout.Model().GetGridStyle().OffsetY();
			}
			else
			{
				available = (int)layout.Model().GetGridStyle().Margin();
			}
		}
		else if (horizontal)
		{
			available = bounds.Width;
		}
		else
		{
			available = bounds.Height;
		}
		// Each pass adds 1 to the step, which thins the ticks, and remeasures. The loop stops once
		// the labels fit, three or fewer ticks remain, gridlines are off, or no space is known.
		while (layout.PrintGridlines() && ticks.Count > 3 && extent > available && available != 0)
		{
			step++;
			CollectTickPositions(layout, mode, step, lower, upper, ticks, originalMax, originalMin, centerVertically, printComments, isFormula);
			extent = MeasureExtent(canvas, layout, horizontal, group, bounds);
		}
		// With fewer than two ticks the layout limits are left as they were.
		if (ticks.Count < 2)
		{
			return;
		}
		layout.LowerLimit(DrawingUtils.PowerOfTen((double)ticks[0]));
		layout.UpperLimit(DrawingUtils.PowerOfTen((double)ticks[ticks.Count - 1]));
		if (layout.PrintGridlines())
		{
			layout.LowerBound(DrawingUtils.PowerOfTen(step));
		}
		if (layout.DraftQuality())
		{
			layout.UpperBound(layout.TopMargin());
		}
	}

	/// <summary>
	/// Sets the step, the tick mode and the lower and upper ends. With gridlines on, the data range
	/// is rounded outward with a step of 1. Otherwise the step comes from TopMargin and the ends
	/// are truncated, with one extra step on the high end. The four CenterVertically/PrintComments
	/// combinations then decide which end is taken from the data and which from the layout margins.
	/// </summary>
	private static void ResolveCellBounds(ref double upper, ref double lower, ref double minValue, ref double maxValue, ref double step, ref int mode, ChartLayout layout, bool horizontal)
	{
		step = 1.0;
		double low;
		double high;
		if (layout.PrintGridlines())
		{
			low = ToSignedMagnitude(minValue);
			high = ToDecimalPlaces(maxValue);
		}
		else
		{
			step = DrawingUtils.Log10Value(layout.TopMargin());
			low = (int)minValue;
			high = (int)maxValue + step;
		}
		lower = low;
		upper = high;
		if (layout.CenterVertically() && layout.PrintComments())
		{
			if (low >= 0.0 && high >= 0.0)
			{
				layout.UpperLimit(DrawingUtils.PowerOfTen(0.0));
				mode = 2;
				lower = 0.0;
				return;
			}
			layout.UpperLimit(DrawingUtils.PowerOfTen(low));
			mode = 2;
			lower = low;
			return;
		}
		if (!layout.CenterVertically() && layout.PrintComments())
		{
			mode = 1;
			upper = DrawingUtils.Log10Value(layout.LeftMargin());
			maxValue = upper;
			return;
		}
		if (layout.CenterVertically() && !layout.PrintComments())
		{
			mode = 2;
			lower = DrawingUtils.Log10Value(layout.BottomMargin());
			minValue = lower;
			return;
		}
		mode = 2;
		lower = DrawingUtils.Log10Value(layout.BottomMargin());
		upper = DrawingUtils.Log10Value(layout.LeftMargin());
		minValue = DrawingUtils.Log10Value(layout.BottomMargin());
		maxValue = DrawingUtils.Log10Value(layout.LeftMargin());
	}

	/// <summary>
	/// The list is always rebuilt from scratch and comes out in descending order. Mode 1 counts
	/// down from upper, and mode 2 counts up from lower and then reverses. The last branch counts
	/// up from zero, reverses, then appends values below zero.
	/// </summary>
	private static void CollectTickPositions(ChartLayout layout, int mode, double step, double lower, double upper, ArrayList ticks, double originalMax, double originalMin, bool centerVertically, bool printComments, bool isFormula)
	{
		ticks.Clear();
		if (mode == 1)
		{
			double value = upper;
			while (value >= lower || DrawingUtils.SubtractWithPrecision(lower, value) < step)
			{
				// Values past the effective upper limit are replaced by that limit when
				// PrintComments is off, so the list can hold repeated limit values.
				if (!layout.PrintComments() && value < layout.EffectiveUpperLimit())
				{
					ticks.Add(layout.EffectiveUpperLimit());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			return;
		}
		if (mode == 2)
		{
			double value = lower;
			// The second test lets the list run one step past upper. For example, lower 0, upper
			// 2.5 and step 1 give 0, 1, 2, 3 (3 < 3.5), which reverses to 3, 2, 1, 0.
			while (value <= upper || value < upper + step)
			{
				if (!layout.CenterVertically() && value > layout.EffectiveLowerLimit())
				{
					ticks.Add(layout.EffectiveLowerLimit());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			ticks.Reverse();
			return;
		}
		double position = 0.0;
		while (position <= upper || DrawingUtils.SubtractWithPrecision(position, upper) < step)
		{
			if (!layout.CenterVertically() && position > layout.EffectiveLowerLimit())
			{
				ticks.Add(layout.EffectiveLowerLimit());
			}
			else
			{
				ticks.Add(position);
			}
			position += step;
		}
		ticks.Reverse();
		position = 0.0 - step;
		while (position >= lower || DrawingUtils.SubtractWithPrecision(lower, position) < step)
		{
			if (!layout.PrintComments() && position < layout.EffectiveUpperLimit())
			{
				ticks.Add(layout.EffectiveUpperLimit());
			}
			else
			{
				ticks.Add(position);
			}
			position -= step;
		}
	}

	/// <summary>
	/// Rounds away from zero: 2.3 gives 3 and -2.3 gives -3.
	/// </summary>
	private static int RoundUpMagnitude(double value)
	{
		if (value >= 0.0)
		{
			return (int)System.Math.Ceiling(value);
		}
		return -(int)System.Math.Ceiling(-value);
	}

	/// <summary>
	/// Returns 0 when scaling is None. Otherwise each tick label is formatted, measured and summed
	/// along the axis direction. End labels count half their size minus 1 and inner labels their
	/// full size minus 2, so three labels 20 wide give 9 + 18 + 9 = 36.
	/// </summary>
	private static int MeasureExtent(Canvas canvas, ChartLayout layout, bool horizontal, ChartSeriesGroup group, System.Drawing.Rectangle bounds)
	{
		if (layout.Scaling() == Alignment6.None)
		{
			return 0;
		}
		TextStyle style = layout.Renderer();
		ShapeElement shape = group.lcu().ncx(0);
		string format = shape.GetSubtitleText();
		bool enabled = shape.GetIsEnabled();
		bool useFormat = false;
		if (style.IsActive() && shape != null)
		{
			useFormat = true;
		}
		int extent = 0;
		for (int i = 0; i < layout.tickValues.Count; i++)
		{
			double value = DrawingUtils.PowerOfTen((double)layout.tickValues[i]);
			if (group.IsFormulaType())
			{
				// Formula values are divided by 100, and the format is replaced before each label
				// is built.
				value /= 100.0;
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
			}
			string text;
			if (useFormat)
			{
				text = CellRenderer2.FormatValue(layout.Model().RendererHost(), value, format, enabled);
			}
			else
			{
				text = CellRenderer3.FormatAxisLabel(layout, value);
			}
			Size area = new Size(bounds.Width, bounds.Height);
			Size size = TextMeasure.MeasureRotatedTextInSize(layout.Model().GetRenderContext(), text, style.GetDepth(), style.TextFont(), area, PatternKind.Center, PatternKind.Center);
			bool isEdge = i == 0 || i == layout.tickValues.Count - 1;
			if (horizontal)
			{
				if (isEdge)
				{
					extent += size.Width / 2;
				}
				else
				{
					extent += size.Width;
				}
			}
			else if (isEdge)
			{
				extent += size.Height / 2;
			}
			else
			{
				extent += size.Height;
			}
			if (isEdge)
			{
				extent--;
			}
			else
			{
				extent -= 2;
			}
		}
		return (int)(extent + 0.5);
	}

	/// <summary>
	/// Positive inputs that RoundDown changes are bumped up by one, which rounds the high end
	/// outward. Negative inputs return the negated RoundDown of their magnitude.
	/// </summary>
	private static double ToDecimalPlaces(double value)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = System.Math.Abs(value);
		if (positive)
		{
			double result = DrawingUtils.RoundDown(value);
			if (result != value)
			{
				result++;
			}
			return result;
		}
		return -DrawingUtils.RoundDown(value);
	}

	/// <summary>
	/// Mirrors ToDecimalPlaces for the low end: positives are only rounded down, and negatives are
	/// bumped outward by one when RoundDown changes their magnitude.
	/// </summary>
	private static double ToSignedMagnitude(double value)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = System.Math.Abs(value);
		if (positive)
		{
			return DrawingUtils.RoundDown(value);
		}
		double result = DrawingUtils.RoundDown(value);
		if (result != value)
		{
			result++;
		}
		return -result;
	}

	/// <summary>
	/// Any item drawn as Outline, Filled or OutlineMarkers makes the result false before smoothness
	/// is checked. Otherwise it is true only if some item is smooth.
	/// </summary>
	private static bool HasStructuredMarkers(ChartView view)
	{
		for (int i = 0; i < view.PageListView().Count; i++)
		{
			CellItem item = view.PageListView().GetItem(i);
			if (item.NextToken() == PatternKind2.Outline || item.NextToken() == PatternKind2.Filled || item.NextToken() == PatternKind2.OutlineMarkers)
			{
				return false;
			}
		}
		for (int j = 0; j < view.PageListView().Count; j++)
		{
			CellItem item = view.PageListView().GetItem(j);
			if (item.IsSmooth())
			{
				return true;
			}
		}
		return false;
	}
}
