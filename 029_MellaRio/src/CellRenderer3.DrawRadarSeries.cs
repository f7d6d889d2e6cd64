/*
 * Draws a radar chart's value axis inside a rectangle and measures that axis's labels.
 * DrawRadarSeries draws one spoke per category from the centre. It then writes value labels along
 * the upward spoke and draws major and minor tick marks across every spoke through DrawRadarTick.
 * MeasureSeriesLabels formats the same tick values with the same number-format choice and returns
 * the largest label size plus padding. It also stores that size in layout.tickWidth and
 * layout.tickHeight. Both methods read layout.tickValues, which DrawRadarSeries sorts in place.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct CellRenderer3
{
	internal static void DrawRadarSeries(Canvas canvas, ElementList elements, ChartLayout layout, Rectangle bounds)
	{
		if (DrawingUtils.IsDegenerate(bounds))
		{
			return;
		}
		// Hidden gridlines suppress the whole axis: spokes, labels and ticks.
		if (!layout.ShowGridlines())
		{
			return;
		}
		ChartSeriesGroup firstGroup = elements.ElementAt(0);
		TextStyle style = layout.Renderer();
		ShapeElement firstPoint = firstGroup.GetPoints().ItemAt(0);
		// When the text style is active and a first point exists, labels use that point's number
		// format instead of FormatAxisLabel.
		bool useSourceFormat = false;
		if (style.IsActive() && firstPoint != null)
		{
			useSourceFormat = true;
		}
		// One spoke per category, taken from the series with the most points.
		int spokeCount = AxisScaleSolver.GetLargestCount(elements.InnerElements());
		double step = 2 * Math.PI / spokeCount;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		PointF center = new PointF((float)centerX, (float)centerY);
		// Starting one step past straight up means the first decrement puts spoke 0 at π/2. The y
		// term is subtracted because screen y grows downward, so angles run clockwise.
		double angle = Math.PI / 2 + step;
		// Width and 2 are both integers, so the radius is truncated: a width of 101 gives 50.
		double radius = bounds.Width / 2;
		for (int i = 0; i < spokeCount; i++)
		{
			angle -= step;
			PointF outer = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
			LineStyleRenderer.DrawLineBetween(canvas, outer, center, layout.PrimaryAxis());
		}
		// Sorting makes index-1 and index+1 the numeric neighbours for the label test below.
		layout.tickValues.Sort();
		double max = layout.EffectiveLowerLimit();
		double min = layout.EffectiveUpperLimit();
		double majorUnit = layout.EffectiveLowerBoundValue();
		double minorUnit = layout.EffectiveUpperBoundValue();
		ArrayList values = layout.tickValues;
		if (layout.ShowGridlines() && layout.Scaling() != Alignment6.None)
		{
			for (int index = 0; index < layout.tickValues.Count; index++)
			{
				double value = Convert.ToDouble(values[index]);
				double displayValue = layout.IsUpdating() ? DrawingUtils.PowerOfTen(value) : value;
				bool drawLabel;
				// From index 2 on, a label is drawn only if the gap to the previous tick equals
				// majorUnit exactly. Indexes 0 and 1 compare with the next tick, and a lone last
				// tick is always labelled.
				if (index - 1 > 0)
				{
					drawLabel = Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
				}
				else
				{
					drawLabel = index + 1 >= values.Count || Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
				}
				if (!drawLabel)
				{
					continue;
				}
				// Values map linearly onto the spoke: with min 0, max 100 and radius 80, a value
				// of 50 lands 40 pixels from the centre.
				double distance = Math.Abs(value - min);
				double labelRadius = radius * distance / (max - min);
				// Cos(π/2) is about zero, so every label sits on the upward spoke.
				double x = centerX + labelRadius * Math.Cos(Math.PI / 2);
				double y = centerY - labelRadius * Math.Sin(Math.PI / 2);
				string text = FormatAxisLabel(layout, displayValue);
				Color color = layout.Renderer().ForeColor();
				color = CellRenderer2.PickColor(displayValue, layout.Renderer().Caption(), color);
				if (useSourceFormat)
				{
					text = CellRenderer2.FormatValue(layout.Model().RendererHost(), displayValue, firstPoint.GetSubtitleText(), firstPoint.GetIsEnabled());
					color = CellRenderer2.PickColor(displayValue, firstPoint.GetSubtitleText(), color);
				}
				Font font = layout.Renderer().TextFont();
				int rotation = layout.Renderer().GetDepth();
				Size size = TextMeasure.MeasureRotatedSize(layout.Model().GetCanvas(), text, rotation, font, new SizeF((float)bounds.Width, (float)bounds.Height), PatternKind.Center, PatternKind.Center);
				// Right-aligns the label to the left of the spoke, with a gap of 1.1% of the model
				// width, and centres it vertically on the tick.
				x = x - size.Width - layout.Model().GetWidth() * 0.011;
				y -= size.Height / 2;
				Rectangle labelBounds = new Rectangle((int)x, (int)y, size.Width, size.Height);
				DrawAlignedText(canvas, labelBounds, text, rotation, font, color, PatternKind.Center, PatternKind.Center);
			}
		}
		// For the model's title-box layout the tick range comes from the margin fields. When
		// IsUpdating is set, these are converted with Log10Value to match the log-stored tick
		// values.
		if (layout.Model().IsInitialized && layout == layout.Model().GetTitleBox())
		{
			if (layout.IsUpdating())
			{
				max = DrawingUtils.Log10Value(layout.leftMargin);
				min = DrawingUtils.Log10Value(layout.topMargin);
				majorUnit = DrawingUtils.Log10Value(layout.rightMargin);
				minorUnit = DrawingUtils.Log10Value(layout.bottomMargin);
			}
			else
			{
				max = layout.leftMargin;
				min = layout.topMargin;
				majorUnit = layout.rightMargin;
				minorUnit = layout.bottomMargin;
			}
		}
		else
		{
			max = layout.EffectiveLowerLimit();
			min = layout.EffectiveUpperLimit();
			majorUnit = layout.EffectiveLowerBoundValue();
			minorUnit = layout.EffectiveUpperBoundValue();
		}
		// A unit of zero or less would keep the loop from advancing, so ticks are drawn only for a
		// positive unit.
		if (majorUnit > 0d)
		{
			for (double value = min + majorUnit; value <= max; value = DrawingUtils.AddWithPrecision(value, majorUnit))
			{
				double tickRadius = radius * Math.Abs(value - min) / (max - min);
				// Each ring restarts at the upward spoke and steps clockwise through the same
				// angles as the spokes.
				angle = Math.PI / 2;
				for (int i = 0; i < spokeCount; i++)
				{
					if (layout.SecondaryAxis().HasMode() && layout.Fill() != PaneKind.None && layout.TertiaryAxis().HasMode() && layout.ShowGridlines())
					{
						DrawRadarTick(canvas, layout, centerX, centerY, tickRadius, layout.LabelPrecision(), angle);
					}
					angle -= step;
				}
			}
		}
		if (minorUnit > 0d)
		{
			// Minor ticks repeat the major pass with minorUnit, LabelDigits as the tick
			// half-length and their own visibility conditions.
			for (double value = min + minorUnit; value <= max; value = DrawingUtils.AddWithPrecision(value, minorUnit))
			{
				double tickRadius = radius * Math.Abs(value - min) / (max - min);
				angle = Math.PI / 2;
				for (int i = 0; i < spokeCount; i++)
				{
					if (layout.TertiaryAxis().HasMode() && layout.PrintRange() != PaneKind.None && layout.ShowGridlines())
					{
						DrawRadarTick(canvas, layout, centerX, centerY, tickRadius, layout.LabelDigits(), angle);
					}
					angle -= step;
				}
			}
		}
	}

	/// <summary>
	/// Draws a tick perpendicular to the spoke, centred at tickRadius and extending tickLength to
	/// each side. Offsetting the angle by atan(len/r) at distance sqrt(r²+len²) reaches exactly
	/// those two points: r=30, len=4 gives ±0.133 rad at 30.27.
	/// </summary>
	private static void DrawRadarTick(Canvas canvas, ChartLayout layout, double centerX, double centerY, double tickRadius, double tickLength, double angle)
	{
		double halfAngle = Math.Atan(tickLength / tickRadius);
		double distance = Math.Sqrt(Math.Pow(tickRadius, 2d) + Math.Pow(tickLength, 2d));
		PointF start = new PointF((float)(centerX + distance * Math.Cos(angle + halfAngle)), (float)(centerY - distance * Math.Sin(angle + halfAngle)));
		PointF end = new PointF((float)(centerX + distance * Math.Cos(angle - halfAngle)), (float)(centerY - distance * Math.Sin(angle - halfAngle)));
		LineStyleRenderer.DrawLineBetween(canvas, start, end, layout.PrimaryAxis());
	}

	/// <summary>
	/// Returns zero when labels are hidden or the plot area already has valid bounds. Otherwise it
	/// returns the largest label width and height, padded on the axis direction.
	/// </summary>
	internal static Size MeasureSeriesLabels(Canvas canvas, ChartLayout layout, ChartSeriesGroup group, bool vertical)
	{
		if (!layout.ShowGridlines())
		{
			return new Size(0, 0);
		}
		if (layout.Scaling() == Alignment6.None)
		{
			return new Size(0, 0);
		}
		if (layout.Model().GetPlotArea().HasValidBounds())
		{
			return new Size(0, 0);
		}
		ShapeElement firstPoint = group.GetPoints().ItemAt(0);
		PatternKind2 valueKind = group.GetBaseType();
		TextStyle style = layout.Renderer();
		string numberFormat = firstPoint.GetSubtitleText();
		bool sourceLinked = firstPoint.GetIsEnabled();
		bool useSourceFormat = false;
		if (style.IsActive() && firstPoint != null)
		{
			useSourceFormat = true;
		}
		int width = 0;
		int height = 0;
		ArrayList values = layout.tickValues;
		// The expected gap between neighbouring ticks, in log form when IsUpdating is set.
		double majorUnit = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.TopMargin()) : layout.TopMargin();
		double epsilon = 1E-10;
		for (int index = 0; index < layout.tickValues.Count; index++)
		{
			double value = Convert.ToDouble(values[index]);
			double displayValue = layout.IsUpdating() ? DrawingUtils.PowerOfTen(value) : value;
			if (index - 1 > 0)
			{
				// From index 2, a tick is skipped when its gap's difference from majorUnit,
				// divided by majorUnit, exceeds 1e10. For indexes 0 and 1, dividing by epsilon
				// means a skip when that difference exceeds 1.
				if (Math.Abs(DrawingUtils.SubtractWithPrecision(majorUnit, Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))))) / majorUnit > 10000000000.0)
				{
					continue;
				}
			}
			else if (index + 1 < values.Count && Math.Abs(DrawingUtils.SubtractWithPrecision(majorUnit, Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))))) / epsilon > 10000000000.0)
			{
				continue;
			}
			// For this value kind the value is divided by 100, and the number format is replaced
			// by the string RecordTableEnumerator.b returns.
			if (AxisScaleSolver.IsOperatorCode(valueKind))
			{
				displayValue /= 100d;
				numberFormat = RecordTableEnumerator.b("", 9);
			}
			if (!layout.IsUpdating())
			{
				// Linear values are scaled by ten to the power of the legend panel's Status. For
				// instance, a Status of 3 turns 2 into 2000.
				displayValue = displayValue * Math.Pow(10d, (int)layout.LegendPanel().Status());
			}
			string text;
			if (useSourceFormat)
			{
				text = CellRenderer2.FormatValue(layout.Model().RendererHost(), displayValue, numberFormat, sourceLinked);
			}
			else
			{
				text = FormatAxisLabel(layout, displayValue);
			}
			Size size = TextMeasure.MeasureRotatedSize(layout.Model().GetCanvas(), text, style.GetDepth(), style.TextFont(), new SizeF((float)layout.Model().GetPlotArea().GetBounds().Width, (float)layout.Model().GetPlotArea().GetBounds().Height), PatternKind.Center, PatternKind.Center);
			if (size.Width > width)
			{
				width = size.Width;
			}
			if (size.Height > height)
			{
				height = size.Height;
			}
		}
		// Padding of twice LabelPrecision, rounded, goes on the axis direction only: height when
		// vertical, otherwise width.
		if (vertical)
		{
			height += (int)(2 * layout.LabelPrecision() + 0.5);
		}
		else
		{
			width += (int)(2 * layout.LabelPrecision() + 0.5);
		}
		// Cached on the layout so later layout steps can read the measured label size.
		layout.tickWidth = width;
		layout.tickHeight = height;
		return new Size(width, height);
	}
}
