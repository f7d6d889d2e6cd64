internal partial struct LabelRenderer2
{

	/// <summary>
	/// Draws a value axis along the bottom edge of the plot area: the axis line, one label for each
	/// tick value that lies one major unit from its neighbour, and then the tick marks. Nothing is
	/// drawn when the chart outline is hidden. For a log-scale axis, the tick values, minimum,
	/// maximum and major unit are all handled as base-10 exponents, and labels are converted back
	/// to plain numbers before formatting.
	/// </summary>
	internal static void DrawDataLabels2(Canvas context, AxisScale2 axis)
	{
		ChartData chart;
		TokenKind5 formatKind;
		System.Drawing.PointF[] corners;
		TextLabel label;
		DataSeries3 series;
		DataPoint3 point;
		string numberFormat;
		bool sourceLinked;
		bool useSourceFormat;
		float labelTop;
		System.Collections.ArrayList values;
		double maximum;
		double minimum;
		double majorUnit;
		int index;
		double value;
		double displayValue;
		bool onStep;
		float position;
		string text;
		System.Drawing.Color color;
		System.Drawing.RectangleF bounds;
		int percentFormatKey = 15;

		if (axis.GetChart().GetOutline().IsHidden())
			return;

		chart = axis.GetChart();
		formatKind = chart.GetNumberFormatKind();
		chart.GetHeader();
		// The first two inner corners are the ends of the horizontal axis line. The tick marks
		// drawn later use the same two points.
		corners = ChartLayout.GetInnerCorners(chart);
		LineStyleRenderer.DrawLine(context, corners[0], corners[1], axis.GetLineStyle());
		label = axis.GetTextLabel();
		series = chart.GetPictures().GetSeries(0);
		point = series.GetDataPoints().GetItem(0);
		numberFormat = point.GetNumberFormat();
		sourceLinked = point.IsSourceLinked();
		useSourceFormat = false;
		// Labels use the first data point's own number format only when the label is linked to its
		// source. Otherwise each label goes through FormatCellValue with the axis settings.
		if (label.IsLinkedToSource() && point != null)
			useSourceFormat = true;

		// Labels start one major tick length below the axis line, so they clear outside tick
		// marks. In System.Drawing coordinates, y grows downward.
		labelTop = corners[0].Y + axis.GetMajorTickLength();
		values = axis.TickValues;

		if (axis.IsLogScale())
			maximum = ChartRenderHelper.ComputeLog10(axis.GetMaximum());
		else
			maximum = axis.GetMaximum();

		if (axis.IsLogScale())
			minimum = ChartRenderHelper.ComputeLog10(axis.GetMinimum());
		else
			minimum = axis.GetMinimum();

		if (axis.IsLogScale())
			majorUnit = ChartRenderHelper.ComputeLog10(axis.GetMajorUnit());
		else
			majorUnit = axis.GetMajorUnit();

		for (index = 0; index < values.Count; index++)
		{
			value = (double)values[index];
			if (axis.IsLogScale())
				displayValue = ChartRenderHelper.PowerOfTen(value);
			else
				displayValue = value;

			// From the third tick onward, a tick is labelled only when its gap to the previous
			// tick equals the major unit exactly. The first two ticks are checked against the next
			// tick instead. The last tick of a list shorter than three always passes.
			if (index - 1 > 0)
				onStep = System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, System.Convert.ToDouble(values[index - 1]))) == majorUnit;
			else
				onStep = index + 1 >= values.Count || System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(value, System.Convert.ToDouble(values[index + 1]))) == majorUnit;
			if (!onStep)
				continue;

			// Maps the value linearly onto the plot width. For example, with minimum 0, maximum
			// 100 and width 400, a value of 25 lands 100 pixels from the start. A reversed axis
			// measures that distance back from the right corner instead.
			position = (float)((value - minimum) / (maximum - minimum) * chart.GetHeader().GetWidth());
			if (axis.IsReversed())
				position = corners[1].X - position;
			else
				position = corners[0].X + position;

			// The position is computed before this check, but when tick labels are turned off
			// nothing is drawn for any tick.
			if (axis.GetTickLabelPosition() == Orientation.None)
				continue;

			// For percent-kind number formats, the value is divided by 100 and the format string
			// is replaced by one looked up by key. The replacement persists for every later tick.
			if (ListHelper.IsPercentKind(formatKind))
			{
				displayValue /= 100d;
				numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", percentFormatKey);
			}

			// On a linear axis, the value is scaled by ten to the display unit's exponent. For
			// example, an exponent of 3 turns 2.5 into 2500.
			if (!axis.IsLogScale())
				displayValue = displayValue * System.Math.Pow(10d, (int)axis.GetDisplayUnit().GetExponent());
			color = label.GetForeColor();

			if (useSourceFormat)
			{
				text = CellTextLayout.FormatValue(axis.GetChart().GetPageSetup(), (object)displayValue, numberFormat, sourceLinked);
				color = CellTextLayout.PickColorForValue((object)displayValue, numberFormat, color);
			}
			else
			{
				text = FormatCellValue(axis, (object)displayValue);
				color = CellTextLayout.PickColorForValue((object)displayValue, label.GetText(), color);
			}

			// The label box is centred horizontally on the tick position and has the axis's fixed
			// label width and height.
			bounds = new System.Drawing.RectangleF(position - axis.LabelWidth / 2f, labelTop, axis.LabelWidth, axis.LabelHeight);
			DrawRotatedText(context, System.Drawing.Rectangle.Round(bounds), text, label.GetRotation(), label.GetFont(), color, Alignment4.Center, Alignment4.Top);
		}

		DrawConnectorLines(context, axis);
	}


	/// <summary>
	/// Draws major and then minor tick marks along the axis line, stepping in pixels from the start
	/// corner toward the end corner. Inside marks go up from the line and outside marks go down;
	/// Cross draws both. Nothing is drawn when both mark types are None or the axis line style is
	/// not visible.
	/// </summary>
	private static void DrawConnectorLines(Canvas context, AxisScale2 axis)
	{
		ChartData chart;
		System.Drawing.PointF[] corners;
		System.Drawing.PointF start;
		System.Drawing.PointF end;
		bool inside;
		bool outside;
		float step;
		float x;
		float y;

		chart = axis.GetChart();
		chart.GetHeader();
		if (axis.GetMajorTickMark() == Direction.None && axis.GetMinorTickMark() == Direction.None)
			return;
		if (!axis.GetLineStyle().IsVisible())
			return;

		corners = ChartLayout.GetInnerCorners(chart);
		inside = false;
		outside = false;
		switch (axis.GetMajorTickMark())
		{
			case Direction.Cross:
				inside = true;
				outside = true;
				break;
			case Direction.Inside:
				inside = true;
				break;
			case Direction.Outside:
				outside = true;
				break;
		}

		if (axis.IsReversed())
		{
			start = corners[1];
			end = corners[0];
		}
		else
		{
			start = corners[0];
			end = corners[1];
		}

		// The step is pixels per axis unit. For example, with start 50, end 450, minimum 0 and
		// maximum 100, it is 4, so a major unit of 20 places marks every 80 pixels at 50, 130 and
		// onward up to 450.
		step = (float)((end.X - start.X) / (axis.GetMaximum() - axis.GetMinimum()));
		x = start.X;
		y = start.Y;
		// The two range tests allow the walk to run in either direction, because a reversed axis
		// gives a negative step. The rounded-end tests keep a mark whose float position drifts
		// just past either end.
		while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
			|| System.Math.Round((double)x) == System.Math.Round((double)start.X)
			|| System.Math.Round((double)x) == System.Math.Round((double)end.X))
		{
			if (inside)
				LineStyleRenderer.DrawLineXY(context, x, y - axis.GetMajorTickLength(), x, y, axis.GetLineStyle());
			if (outside)
				LineStyleRenderer.DrawLineXY(context, x, y, x, y + axis.GetMajorTickLength(), axis.GetLineStyle());
			x += step * (float)axis.GetMajorUnit();
		}

		inside = false;
		outside = false;
		switch (axis.GetMinorTickMark())
		{
			case Direction.Cross:
				inside = true;
				outside = true;
				break;
			case Direction.Inside:
				inside = true;
				break;
			case Direction.Outside:
				outside = true;
				break;
		}

		// Minor marks restart from the start corner and reuse the same pixel step, scaled by the
		// minor unit.
		x = start.X;
		y = start.Y;
		while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
			|| System.Math.Round((double)x) == System.Math.Round((double)start.X)
			|| System.Math.Round((double)x) == System.Math.Round((double)end.X))
		{
			if (inside)
				LineStyleRenderer.DrawLineXY(context, x, y - axis.GetMinorTickLength(), x, y, axis.GetLineStyle());
			if (outside)
				LineStyleRenderer.DrawLineXY(context, x, y, x, y + axis.GetMinorTickLength(), axis.GetLineStyle());
			x += step * (float)axis.GetMinorUnit();
		}
	}


	/// <summary>
	/// Draws a vertical category axis: the axis line, a second line where the right section
	/// crosses, one label per level row, and then any multi-level category labels. A horizontal
	/// axis is handed to RenderLabels instead.
	/// </summary>
	internal static void DrawHierarchyLevel(Canvas context, AxisScale2 axis, int levelCount, System.Drawing.Rectangle area)
	{
		ChartData chart;
		System.Drawing.PointF[] corners;
		double span;
		int crossOffset;
		float left;
		float offset;
		Alignment4 horizontalAlignment;
		float rowHeight;
		TextLabel label;
		System.Collections.ArrayList nodes;
		bool useNodeLabels;
		int index;
		float top;
		double center;
		string text;
		System.Drawing.Color color;
		string nodeText;
		bool nodeVisible;
		System.Collections.ArrayList[] levels;
		float levelTop;
		System.Drawing.RectangleF bounds;
		TreeNode3 firstNode;
		string firstText;

		if (axis.GetChart().GetOutline().IsHidden())
			return;

		if (axis.GetOrientation() == Orientation2.Horizontal)
		{
			RenderLabels(context, axis);
			return;
		}

		chart = axis.GetChart();
		chart.GetHeader();
		corners = ChartLayout.GetInnerCorners(chart);
		ChartLayout.GetAnchorPoint(chart);

		if (!chart.GetRightSection().IsReversed())
			span = chart.GetRightSection().GetCrossesAt() - chart.GetRightSection().GetMinimum();
		else
			span = chart.GetRightSection().GetMaximum() - chart.GetRightSection().GetCrossesAt();

		// The crossing offset is the share of the right section's range that lies before its
		// crossing point, scaled to the plot width. For example, with minimum 0, maximum 10,
		// crossing at 5 and width 400, the offset is 200. Equal minimum and maximum give 0 rather
		// than dividing by zero.
		crossOffset = chart.GetRightSection().GetMaximum() == chart.GetRightSection().GetMinimum() ? 0 : (int)(span / (chart.GetRightSection().GetMaximum() - chart.GetRightSection().GetMinimum()) * chart.GetHeader().GetWidth());
		LineStyleRenderer.DrawLineXY(context, corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - chart.GetHeader().GetHeight(), axis.GetLineStyle());
		if (crossOffset > 0)
			LineStyleRenderer.DrawLineXY(context, corners[0].X + crossOffset, corners[0].Y, corners[0].X + crossOffset, corners[0].Y - chart.GetHeader().GetHeight(), axis.GetLineStyle());

		// With next-to-axis labels, everything after this point is placed relative to the crossing
		// line instead of the plot's left edge.
		if (axis.GetTickLabelPosition() == Orientation.NextToAxis)
			corners[0].X += crossOffset;

		offset = axis.GetTextLabel().GetOffset();
		horizontalAlignment = Alignment4.Right;
		left = corners[0].X - axis.CategoryLabelWidth - offset;
		rowHeight = chart.GetHeader().GetHeight() / levelCount;
		label = axis.GetTextLabel();
		nodes = axis.GetChart().GetPictures().GetCategoryNodes();
		useNodeLabels = false;
		if (label.IsLinkedToSource() && nodes.Count > 0)
			useNodeLabels = true;

		for (index = 0; index < levelCount; index++)
		{
			// Rows split the plot height evenly. For example, a height of 300 with 3 levels gives
			// centres at 50, 150 and 250, counted up from the bottom, or down from the top when
			// the axis is reversed.
			center = index * rowHeight;
			center += rowHeight / 2f;
			if (!axis.IsReversed())
				top = (float)(corners[0].Y - center) - axis.CategoryLabelHeight / 2f;
			else
				top = (float)(corners[0].Y - chart.GetHeader().GetHeight() + center) - axis.CategoryLabelHeight / 2f;

			if (axis.GetTickLabelPosition() == Orientation.None)
				continue;
			// Only every label-interval-th row is labelled, and rows with no matching tick value
			// are skipped.
			if (index % axis.GetLabelInterval() != 0)
				continue;
			if (index >= axis.TickValues.Count)
				continue;

			color = label.GetForeColor();
			if (useNodeLabels)
			{
				// Rows beyond the category node list format with an empty label text and a
				// visibility of false.
				nodeText = index < nodes.Count ? ((TreeNode3)nodes[index]).Label : "";
				nodeVisible = index < nodes.Count ? ((TreeNode3)nodes[index]).Visible : false;
				text = CellTextLayout.FormatValue(axis.GetChart().GetPageSetup(), axis.TickValues[index], nodeText, nodeVisible);
				color = CellTextLayout.PickColorForValue(axis.TickValues[index], nodeText, color);
			}
			else
			{
				text = FormatCellValue(axis, axis.TickValues[index]);
				color = CellTextLayout.PickColorForValue(axis.TickValues[index], label.GetText(), color);
			}

			bounds = new System.Drawing.RectangleF(left, top, axis.CategoryLabelWidth, axis.CategoryLabelHeight);
			DrawRotatedText(context, System.Drawing.Rectangle.Round(bounds), text, label.GetRotation(), label.GetFont(), color, horizontalAlignment, Alignment4.Center);
		}

		RenderSeries(context, axis, crossOffset, levelCount);
		chart.GetRightSection().IsReversed();
		levels = chart.GetPictures().GetCategoryLevels();
		// Multi-level labels need category levels, at least one node, and tick labels turned on.
		if (levels == null || levels.Length <= 0 || nodes.Count <= 0 || axis.GetTickLabelPosition() == Orientation.None)
			return;

		firstNode = (TreeNode3)levels[0][0];
		firstText = CellTextLayout.FormatValue(axis.GetChart().GetPageSetup(), firstNode.Value, firstNode.Label, firstNode.Visible);
		TextLayoutHelper.MeasureRotatedText(axis.GetChart().GetRenderContext(), firstText, 0, label.GetFont(), new System.Drawing.SizeF((float)area.Width, (float)area.Height), Alignment4.Center, Alignment4.Center);

		if (axis.IsReversed())
			levelTop = corners[0].Y - chart.GetHeader().GetHeight();
		else
			levelTop = corners[0].Y;

		// The level column sits left of the axis, one offset further out for each level plus one,
		// and one label width wide.
		left = corners[0].X - offset * (levels.Length + 1) - axis.LabelWidth;
		DrawLabelColumn(context, levels, true, axis, label, rowHeight, area, offset, corners[0].X, left, levelTop);
	}
}
