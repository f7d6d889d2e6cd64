/*
 * Draws and sizes the value axis of a radial, spoke-based chart inside a bounding rectangle.
 * DrawRadialLabels draws one spoke per category from the centre, labels the axis's tick values
 * along the vertical spoke, then draws major and minor tick marks crossing every spoke at each
 * unit step. MeasureRadialLabels filters and formats the same tick values to find the largest
 * label, adds room for tick marks, and stores the result on the axis in LabelWidth and
 * LabelHeight.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
	internal static void DrawRadialLabels(Canvas context, SegmentCollection segments, AxisScale3 axis, Rectangle bounds)
	{
		if (GeometryHelper2.IsEmpty(bounds))
		{
			return;
		}
		if (!axis.IsVisible())
		{
			return;
		}
		DataSeries2 series = segments.GetSeries(0);
		PageRenderer2 owner = axis.GetOwner();
		LabelStyle labelStyle = axis.GetLabelStyle();
		DataPoint firstPoint = series.Points().Get(0);
		bool useSourceFormat = false;
		if (labelStyle.IsSourceLinked() && firstPoint != null)
		{
			useSourceFormat = true;
		}
		int count = LayoutSolver.MaxChildCount(segments.GetSeriesList());
		// The spoke count is the largest child count across the series list, and the full circle
		// is split evenly among the spokes; for example, 5 spokes give a step of about 1.2566
		// radians (72 degrees).
		double step = 6.283185307179586 / count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		PointF center = new PointF((float)centerX, (float)centerY);
		// Starting one step past straight up means the first decrement in the loop puts spoke 0 at
		// pi/2, vertically above the centre; later spokes go clockwise.
		double angle = 1.5707963267948966 + step;
		double radius = bounds.Width / 2;
		for (int spoke = 0; spoke < count; spoke++)
		{
			angle -= step;
			double spokeX = centerX + radius * Math.Cos(angle);
			// The sine term is subtracted because screen y grows downward.
			double spokeY = centerY - radius * Math.Sin(angle);
			PointF spokeEnd = new PointF((float)spokeX, (float)spokeY);
			axis.LinePainter().DrawLine(spokeEnd, center);
		}

		axis.TickValues.Sort();
		double maximum = axis.GetMaximum();
		double minimum = axis.GetMinimum();
		double majorUnit = axis.GetMajorUnit();
		double minorUnit = axis.GetMinorUnit();
		ArrayList ticks = axis.TickValues;
		if (axis.IsVisible() && axis.TickLabelPosition() != Orientation.None)
		{
			for (int index = 0; index < axis.TickValues.Count; index++)
			{
				double tickValue = Convert.ToDouble(ticks[index]);
				double labelValue = axis.IsLogScale() ? axis.ToDisplayValue(tickValue) : tickValue;
				bool draw;
				// Ticks at index 0 and 1 are compared with the following tick, and later ticks
				// with the previous one. A label is drawn only when that gap equals the major unit
				// exactly, or when there is no following tick.
				if (index - 1 <= 0)
				{
					draw = index + 1 >= ticks.Count
						|| Math.Abs(GeometryHelper2.Subtract(tickValue, Convert.ToDouble(ticks[index + 1]))) == majorUnit;
				}
				else
				{
					draw = Math.Abs(GeometryHelper2.Subtract(tickValue, Convert.ToDouble(ticks[index - 1]))) == majorUnit;
				}
				if (!draw)
				{
					continue;
				}
				double distance = Math.Abs(tickValue - minimum);
				// Maps the tick value linearly onto the radius; for example, with radius 100,
				// minimum 0, maximum 50 and tick 20, the offset is 40.
				double offset = radius * distance / (maximum - minimum);
				// Cos(pi/2) is 0 and sin(pi/2) is 1, so the anchor lies on the vertical spoke at
				// centerY minus offset.
				double labelX = centerX + offset * Math.Cos(1.5707963267948966);
				double labelY = centerY - offset * Math.Sin(1.5707963267948966);
				string text = FormatCellValue(axis, labelValue);
				Color color = axis.GetLabelStyle().ForeColor();
				color = CellTextRenderer.ChooseTextColor(labelValue, axis.GetLabelStyle().NumberFormat(), color);
				// A source-linked label style uses the first data point's number format and local
				// flag, replacing both the axis-formatted text and its colour.
				if (useSourceFormat)
				{
					text = CellTextRenderer.FormatValue(owner.PrintOptions(), labelValue, firstPoint.NumberFormat(), firstPoint.IsLocalFormat());
					color = CellTextRenderer.ChooseTextColor(labelValue, firstPoint.NumberFormat(), color);
				}
				Font font = axis.GetLabelStyle().GetFont();
				int rotation = axis.GetLabelStyle().Rotation();
				Size size = TextMeasurer2.MeasureText(owner.Surface(), text, rotation, font, bounds.Size, Alignment4.Center, Alignment4.Center);
				// Places the label to the left of the spoke, leaving a gap of 1.1% of the owner's
				// width, and centres it vertically on the tick.
				labelX = labelX - size.Width - owner.Width() * 0.011;
				labelY -= size.Height / 2;
				Rectangle layout = new Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
				DrawRotatedText(context, layout, text, rotation, font, color, Alignment4.Center, Alignment4.Center);
			}
		}

		// When the owner uses stored bounds and this axis is its TopMargin, the raw Maximum,
		// Minimum and unit properties are read, passed through TransformValue on a log scale,
		// instead of the getter values used above.
		if (axis.GetOwner().UseStoredBounds && object.ReferenceEquals(axis, axis.GetOwner().TopMargin()))
		{
			maximum = axis.IsLogScale() ? axis.TransformValue(axis.Maximum) : axis.Maximum;
			minimum = axis.IsLogScale() ? axis.TransformValue(axis.Minimum) : axis.Minimum;
			majorUnit = axis.IsLogScale() ? axis.TransformValue(axis.MajorUnit) : axis.MajorUnit;
			minorUnit = axis.IsLogScale() ? axis.TransformValue(axis.MinorUnit) : axis.MinorUnit;
		}
		else
		{
			maximum = axis.GetMaximum();
			minimum = axis.GetMinimum();
			majorUnit = axis.GetMajorUnit();
			minorUnit = axis.GetMinorUnit();
		}

		if (majorUnit > 0d)
		{
			// Starts one unit above the minimum, so no tick ring is drawn at the centre.
			for (double value = minimum + majorUnit; value <= maximum; value = GeometryHelper2.Add(value, majorUnit))
			{
				double tickRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				angle = 1.5707963267948966;
				for (int spoke = 0; spoke < count; spoke++)
				{
					if (!axis.MajorLineFormat().IsNone()
						&& axis.MajorTickMark() != Direction.None
						&& !axis.LineFormat().IsNone()
						&& axis.IsVisible())
					{
						// The tick is a segment perpendicular to the spoke, crossing it at
						// tickRadius and reaching TickLength to each side. Its ends lie at
						// distance reach and angle plus or minus halfAngle; for example,
						// tickRadius 40 and length 3 give a halfAngle of about 0.0749 and a reach
						// of about 40.11.
						double halfAngle = Math.Atan(axis.TickLength() / tickRadius);
						double reach = Math.Sqrt(Math.Pow(tickRadius, 2d) + Math.Pow(axis.TickLength(), 2d));
						PointF start = new PointF((float)(centerX + reach * Math.Cos(angle + halfAngle)), (float)(centerY - reach * Math.Sin(angle + halfAngle)));
						PointF end = new PointF((float)(centerX + reach * Math.Cos(angle - halfAngle)), (float)(centerY - reach * Math.Sin(angle - halfAngle)));
						axis.LinePainter().DrawLine(start, end);
					}
					angle -= step;
				}
			}
		}

		if (minorUnit > 0d)
		{
			for (double value = minimum + minorUnit; value <= maximum; value = GeometryHelper2.Add(value, minorUnit))
			{
				double tickRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				angle = 1.5707963267948966;
				for (int spoke = 0; spoke < count; spoke++)
				{
					if (!axis.LineFormat().IsNone()
						&& axis.MinorTickMark() != Direction.None
						&& axis.IsVisible())
					{
						double halfAngle = Math.Atan(axis.MinorTickLength() / tickRadius);
						double reach = Math.Sqrt(Math.Pow(tickRadius, 2d) + Math.Pow(axis.MinorTickLength(), 2d));
						PointF start = new PointF((float)(centerX + reach * Math.Cos(angle + halfAngle)), (float)(centerY - reach * Math.Sin(angle + halfAngle)));
						PointF end = new PointF((float)(centerX + reach * Math.Cos(angle - halfAngle)), (float)(centerY - reach * Math.Sin(angle - halfAngle)));
						axis.LinePainter().DrawLine(start, end);
					}
					angle -= step;
				}
			}
		}
	}

	/// <summary>
	/// Returns an empty size when the axis is hidden, has no tick-label position, or the owner's
	/// header is hidden.
	/// </summary>
	internal static Size MeasureRadialLabels(Canvas context, AxisScale3 axis, DataSeries2 series, bool vertical)
	{
		if (!axis.IsVisible())
		{
			return new Size(0, 0);
		}
		if (axis.TickLabelPosition() == Orientation.None)
		{
			return new Size(0, 0);
		}
		if (axis.GetOwner().HeaderAccess().IsHidden())
		{
			return new Size(0, 0);
		}
		PageRenderer2 owner = axis.GetOwner();
		DataPoint firstPoint = series.Points().Get(0);
		TokenKind5 kind = series.Kind();
		LabelStyle labelStyle = axis.GetLabelStyle();
		string numberFormat = firstPoint != null ? firstPoint.NumberFormat() : null;
		bool isLocalFormat = firstPoint != null && firstPoint.IsLocalFormat();
		bool useSourceFormat = false;
		if (labelStyle.IsSourceLinked() && firstPoint != null)
		{
			useSourceFormat = true;
		}
		int width = 0;
		int height = 0;
		ArrayList ticks = axis.TickValues;
		double majorStep = axis.IsLogScale() ? axis.TransformValue(axis.GetMajorStep()) : axis.GetMajorStep();
		double tolerance = 1e-10;
		for (int index = 0; index < axis.TickValues.Count; index++)
		{
			double tickValue = Convert.ToDouble(ticks[index]);
			double value = axis.IsLogScale() ? axis.ToDisplayValue(tickValue) : tickValue;
			// Filters ticks the same way the drawing code does, but compares each gap with the
			// major step within a tolerance instead of exact equality with the major unit.
			if (index - 1 <= 0)
			{
				if (index + 1 < ticks.Count
					&& Math.Abs(GeometryHelper2.Subtract(majorStep, Math.Abs(GeometryHelper2.Subtract(tickValue, Convert.ToDouble(ticks[index + 1]))))) / tolerance > 1e+10)
				{
					continue;
				}
			}
			else if (Math.Abs(GeometryHelper2.Subtract(majorStep, Math.Abs(GeometryHelper2.Subtract(tickValue, Convert.ToDouble(ticks[index - 1]))))) / majorStep > 1e+10)
			{
				continue;
			}
			// For series kinds accepted by IsControlKey, the value is divided by 100 and the
			// number format is replaced.
			if (LayoutSolver.IsControlKey(kind))
			{
				value /= 100d;
				numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 7);
			}
			if (!axis.IsLogScale())
			{
				// On a linear scale the value is multiplied by 10 to the power of the display
				// unit's integer kind before formatting.
				value = value * Math.Pow(10d, (int)axis.DisplayUnit().UnitKind());
			}
			string text;
			if (!useSourceFormat)
			{
				text = FormatCellValue(axis, value);
			}
			else
			{
				text = CellTextRenderer.FormatValue(owner.PrintOptions(), value, numberFormat, isLocalFormat);
			}
			Size size = TextMeasurer2.MeasureText(axis.GetOwner().Surface(), text, labelStyle.Rotation(), labelStyle.GetFont(), axis.GetOwner().HeaderAccess().Bounds.Size, Alignment4.Center, Alignment4.Center);
			if (size.Width > width)
			{
				width = size.Width;
			}
			if (size.Height > height)
			{
				height = size.Height;
			}
		}
		// Adds twice the tick length, rounded to the nearest pixel, to the width for a horizontal
		// layout or to the height for a vertical one.
		if (!vertical)
		{
			width += (int)(2 * axis.TickLength() + 0.5);
		}
		else
		{
			height += (int)(2 * axis.TickLength() + 0.5);
		}
		axis.LabelWidth = width;
		axis.LabelHeight = height;
		return new Size(width, height);
	}
}
