/*
 * Draws a vertical value axis onto a Canvas: the axis line, a text label and major tick at each
 * qualifying tick value, and minor ticks along the full span. RenderCell does the layout and label
 * formatting, calls DrawBorderAt for each kept tick, then calls DrawBorderSpan once. Both tick
 * helpers choose drawing sides from the tick-mark setting and whether the axis lies right of the
 * header's center. Values map linearly from the axis minimum and maximum onto the header's height,
 * measured upward from the chart's anchor point.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelRenderer2
{
	internal static void RenderCell(Canvas context, AxisScale2 axis)
	{
		// A deleted outline stops rendering before anything, including the axis line, is drawn.
		if (axis.GetChart().GetOutline().IsDeleted())
		{
			return;
		}
		ChartData chart = axis.GetChart();
		TokenKind5 valueKind = chart.GetValueKind();
		AxisScale header = chart.GetHeader();
		PointF anchor = ChartLayout.GetAnchorPoint(chart);
		// The axis line runs straight up from the anchor by the header's height.
		LineStyleRenderer.DrawLineXY(context, anchor.X, anchor.Y, anchor.X, anchor.Y - header.GetHeight(), axis.GetLineFormat());
		TextLabel label = axis.GetTickLabel();
		DataSeries3 series = chart.GetPictures().GetAt(0);
		DataPoint3 firstPoint = series.GetPoints().GetPoint(0);
		string numberFormat = firstPoint.GetNumberFormat();
		bool formatLinked = firstPoint.IsFormatLinked();
		bool useSourceFormat = false;
		if (label.IsSourceLinked() && firstPoint != null)
		{
			useSourceFormat = true;
		}
		float labelX = 0f;
		Alignment4 alignment = Alignment4.Right;
		// An axis right of the header's center gets left-aligned labels starting one major tick
		// length past the anchor; otherwise labels are right-aligned and end one tick length
		// before it.
		if (anchor.X > chart.GetHeader().GetCenterX())
		{
			alignment = Alignment4.Left;
			labelX = anchor.X;
			labelX += axis.GetMajorTickLength();
		}
		else
		{
			labelX = anchor.X - axis.LabelWidth;
			labelX -= axis.GetMajorTickLength();
		}
		ArrayList values = axis.TickValues;
		double max;
		// On a logarithmic axis the bounds and major unit are taken as base-10 logarithms so they
		// share a scale with the tick values.
		if (axis.IsLogarithmic())
		{
			max = ChartRenderHelper.ComputeLog10(axis.GetMaxValue());
		}
		else
		{
			max = axis.GetMaxValue();
		}
		double min;
		if (axis.IsLogarithmic())
		{
			min = ChartRenderHelper.ComputeLog10(axis.GetMinValue());
		}
		else
		{
			min = axis.GetMinValue();
		}
		double majorUnit;
		if (axis.IsLogarithmic())
		{
			majorUnit = ChartRenderHelper.ComputeLog10(axis.GetMajorUnit());
		}
		else
		{
			majorUnit = axis.GetMajorUnit();
		}
		for (int index = 0; index < axis.TickValues.Count; index++)
		{
			double tick = (double)axis.TickValues[index];
			double value;
			if (axis.IsLogarithmic())
			{
				value = ChartRenderHelper.PowerOfTen(tick);
			}
			else
			{
				value = tick;
			}
			bool onMajorUnit;
			// Ticks at index 0 and 1 are compared with the next tick, later ones with the previous
			// tick; a tick is kept only when that gap equals the major unit exactly. A single tick
			// has no next neighbor and is always kept.
			if (index - 1 <= 0)
			{
				onMajorUnit = index + 1 >= values.Count || Math.Abs(ChartRenderHelper.SubtractWithPrecision(tick, Convert.ToDouble(values[index + 1]))) == majorUnit;
			}
			else
			{
				onMajorUnit = Math.Abs(ChartRenderHelper.SubtractWithPrecision(tick, Convert.ToDouble(values[index - 1]))) == majorUnit;
			}
			if (!onMajorUnit)
			{
				continue;
			}
			// Linear mapping, e.g. min 0, max 100, header height 200 and tick 25 give 50 pixels;
			// unreversed this becomes anchor.Y - 50, reversed it is measured down from the axis
			// top.
			float labelY = (float)((tick - min) / (max - min) * chart.GetHeader().GetHeight());
			if (axis.IsReversed())
			{
				labelY = anchor.Y - header.GetHeight() + labelY;
			}
			else
			{
				labelY = anchor.Y - labelY;
			}
			if (axis.GetLabelPosition() != Orientation.None)
			{
				if (ListHelper.IsPercentage(valueKind))
				{
					value /= 100.0;
					numberFormat = RecordTableEnumerator.GetString("", 17);
				}
				string text = "";
				double scaled;
				// Display units scale only linear values, e.g. a power of 3 turns 2 into 2000.
				if (axis.IsLogarithmic())
				{
					scaled = value;
				}
				else
				{
					scaled = value * Math.Pow(10.0, (int)axis.GetDisplayUnits().GetPower());
				}
				value = scaled;
				Color color = label.GetForeColor();
				// Without a source link the label uses the axis's own formatting; otherwise the
				// first point's number format and link flag are used.
				if (!useSourceFormat)
				{
					text = FormatCellValue(axis, value);
					color = CellTextLayout.PickColorForValue(value, label.GetText(), color);
				}
				else
				{
					text = CellTextLayout.FormatValue(axis.GetChart().GetPageSetup(), value, numberFormat, formatLinked);
					color = CellTextLayout.PickColorForValue(value, numberFormat, color);
				}
				RectangleF bounds = new RectangleF(labelX, labelY - axis.LabelHeight / 2f, axis.LabelWidth, axis.LabelHeight);
				DrawRotatedText(context, Rectangle.Round(bounds), text, label.GetRotation(), label.GetFont(), color, alignment, Alignment4.Center);
			}
			// The major tick is drawn even when labels are turned off.
			DrawBorderAt(context, axis, anchor.X, labelY);
		}
		DrawBorderSpan(context, axis, anchor.X, anchor.Y - header.GetHeight(), anchor.Y);
	}

	private static void DrawBorderAt(Canvas context, AxisScale2 axis, float x, float y)
	{
		if (axis.GetMajorTickMark() == Direction.None)
		{
			return;
		}
		if (!axis.GetLineFormat().IsVisible())
		{
			return;
		}
		ChartData chart = axis.GetChart();
		chart.GetHeader();
		bool drawRight = false;
		bool drawLeft = false;
		switch (axis.GetMajorTickMark())
		{
		case Direction.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		// Inside ticks point toward the header's center and Outside ticks away from it, so the
		// chosen side flips for an axis right of center.
		case Direction.Inside:
			drawRight = true;
			if (x > chart.GetHeader().GetCenterX())
			{
				drawRight = false;
				drawLeft = true;
			}
			break;
		case Direction.Outside:
			drawLeft = true;
			if (x > chart.GetHeader().GetCenterX())
			{
				drawLeft = false;
				drawRight = true;
			}
			break;
		}
		if (drawRight)
		{
			LineStyleRenderer.DrawLineXY(context, x, y, x + axis.GetMajorTickLength(), y, axis.GetLineFormat());
		}
		if (drawLeft)
		{
			LineStyleRenderer.DrawLineXY(context, x - axis.GetMajorTickLength(), y, x, y, axis.GetLineFormat());
		}
	}

	private static void DrawBorderSpan(Canvas context, AxisScale2 axis, float x, float top, float bottom)
	{
		if (axis.GetMinorTickMark() == Direction.None)
		{
			return;
		}
		if (!axis.GetLineFormat().IsVisible())
		{
			return;
		}
		ChartData chart = axis.GetChart();
		chart.GetHeader();
		bool drawRight = false;
		bool drawLeft = false;
		switch (axis.GetMinorTickMark())
		{
		case Direction.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		case Direction.Inside:
			drawRight = true;
			if (x > chart.GetHeader().GetCenterX())
			{
				drawRight = false;
				drawLeft = true;
			}
			break;
		case Direction.Outside:
			drawLeft = true;
			if (x > chart.GetHeader().GetCenterX())
			{
				drawLeft = false;
				drawRight = true;
			}
			break;
		}
		// Converts the minor unit to pixels, e.g. unit 10 over range 0 to 100 and a 200-pixel span
		// gives 20. This uses the raw minimum and maximum even on a logarithmic axis.
		float step = (float)(axis.GetMinorUnit() / (axis.GetMaxValue() - axis.GetMinValue()) * (bottom - top));
		float start;
		// Unreversed axes start at the bottom and step upward with a negative step.
		if (axis.IsReversed())
		{
			start = top;
		}
		else
		{
			start = bottom;
			step = -step;
		}
		float position = start;
		// The do-while draws at least one tick at the start; a zero step stops after it, and
		// otherwise drawing continues until the position leaves the top-to-bottom span.
		do
		{
			if (drawRight)
			{
				LineStyleRenderer.DrawLineXY(context, x, position, x + axis.GetMinorTickLength(), position, axis.GetLineFormat());
			}
			if (drawLeft)
			{
				LineStyleRenderer.DrawLineXY(context, x - axis.GetMinorTickLength(), position, x, position, axis.GetLineFormat());
			}
			position += step;
		}
		while (step != 0f && top <= position && position <= bottom);
	}
}
