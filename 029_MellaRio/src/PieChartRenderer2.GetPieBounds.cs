/*
 * Measures and draws pie chart pieces: one method gets the bounds of a widened pie wedge, and two
 * build a data label from series name, category, value and percent, one to measure it and one to
 * draw it. MeasureCell and RenderCell find the same data point, axis and group list and build text
 * by the same rules, so the size MeasureCell returns matches what RenderCell fills in the
 * rectangle it is given. Both add CellRenderer2.CellMargin around the text, and when the label's
 * collapsed flag is set both also make room for a legend key. The static constructor sets
 * DefaultInset and DefaultSpacing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial struct PieChartRenderer2
{
	/// <summary>
	/// Widens the wedge path with a 1-unit pen before taking bounds, so the stroke is inside the
	/// result; A_1 and A_2 go to AddPie as start and sweep angles in degrees.
	/// </summary>
	internal static RectangleF GetPieBounds(RectangleF A_0, double A_1, double A_2)
	{
		Pen pen = new Pen(Color.Black, 1f);
		// The finally block disposes the pen even when building or widening the path throws.
		try
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddPie(A_0.X, A_0.Y, A_0.Width, A_0.Height, (float)A_1, (float)A_2);
			graphicsPath.Widen(pen);
			return GraphicsUtilities.GetPathBounds(graphicsPath);
		}
		finally
		{
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}
	/// <summary>
	/// Returns the size of the label for point A_3 of series A_2, measured against the A_5 by A_6
	/// limit; when A_3 is -1, A_7 gives the value and the category comes from
	/// RecordTableEnumerator.b.
	/// </summary>
	internal static SizeF MeasureCell(Canvas A_0, ElementList A_1, int A_2, int A_3, double A_4, float A_5, float A_6, double A_7)
	{
		ChartSeriesGroup series = A_1.ElementAt(A_2);
		ChartView chartView = series.GetChart();
		ShapeElement point = series.DataPoints().GetElement(A_3);
		// Without a per-point element, the series shape supplies the label settings.
		if (point == null)
		{
			point = series.GetShape();
		}
		ChartLayout axis;
		ArrayList arrayList;
		// Category layout uses the X axis and first groups, other layouts the Y axis and second
		// groups; A_3 indexes both lists.
		if (series.GetLayoutMode() == AxisKind.Category)
		{
			axis = chartView.GetXAxis();
			arrayList = chartView.GetDataSeries().FirstGroups();
		}
		else
		{
			axis = chartView.GetYAxis();
			arrayList = chartView.GetDataSeries().SecondGroups();
		}
		PageOverlay label = point.ChildShapes();
		bool flag = label.GetIsCollapsed();
		bool flag2 = label.GetIsActive();
		string format;
		// When GetIsDirty is set, value and category use an empty format; otherwise they use
		// GetSeparator, which is also the percent format unless it is empty.
		if (label.GetIsDirty())
		{
			format = "";
		}
		else
		{
			format = label.GetSeparator();
		}
		string left;
		if (label.GetSeparator() == "")
		{
			left = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		}
		else
		{
			left = label.GetSeparator();
		}
		string seriesName = series.Name();
		string category = "";
		if (A_3 != -1)
		{
			// An index past the tick list leaves the category empty.
			if (A_3 < axis.tickValues.Count)
			{
				category = CellRenderer2.FormatValue(chartView.RendererHost(), axis.tickValues[A_3], format, flag);
			}
		}
		else
		{
			category = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		}
		// With GetIsActive set, the category is formatted again with the group node's name and
		// HasValue flag, which fall back to "" and false when A_3 is outside the group list.
		if (flag2)
		{
			string groupFormat = "";
			if (A_3 >= 0 && A_3 < arrayList.Count)
			{
				groupFormat = ((TreeNode3)arrayList[A_3]).GetName();
			}
			bool groupFlag = false;
			if (A_3 >= 0 && A_3 < arrayList.Count)
			{
				groupFlag = ((TreeNode3)arrayList[A_3]).HasValue();
			}
			if (A_3 != -1)
			{
				if (A_3 < axis.tickValues.Count)
				{
					category = CellRenderer2.FormatValue(chartView.RendererHost(), axis.tickValues[A_3], groupFormat, groupFlag);
				}
			}
			else
			{
				category = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
			}
		}
		string text;
		if (A_3 == -1)
		{
			text = CellRenderer2.FormatValue(chartView.RendererHost(), A_7, format, flag);
		}
		else
		{
			text = CellRenderer2.FormatValue(chartView.RendererHost(), point.GetWidthValue(), format, flag);
		}
		// With GetIsActive set, a real point's value uses its subtitle text and enabled flag as
		// format arguments.
		if (flag2)
		{
			if (A_3 == -1)
			{
				text = CellRenderer2.FormatValue(chartView.RendererHost(), A_7, format, flag);
			}
			else
			{
				text = CellRenderer2.FormatValue(chartView.RendererHost(), point.GetWidthValue(), point.GetSubtitleText(), point.GetIsEnabled());
			}
		}
		string percent = CellRenderer2.FormatValue(chartView.RendererHost(), A_4, left, flag);
		string separator = CellRenderer2.ResolveCellText(label);
		Font cr = label.GetDocument().CellFont();
		int single = label.GetIndex();
		PatternKind horizontalAlign = label.GetHorizontalAlign();
		PatternKind verticalAlign = label.GetVerticalAlign();
		SizeF sizeF = new SizeF((float)label.ComputeLayoutRank(), (float)label.ComputeBaseSize());
		// A caption replaces everything; otherwise parts join in the order name, category, value,
		// percent, with the separator added only after a non-empty prefix. For example, with only
		// category "Q1" and percent "25%" enabled, the text is "Q1", separator, "25%".
		string str1 = "";
		if (label.GetCaption() != null)
		{
			str1 = label.GetCaption();
		}
		else
		{
			if (label.GetIsBusy())
			{
				str1 += seriesName;
			}
			if (label.GetIsPinned())
			{
				if (str1 != "")
				{
					str1 += separator;
				}
				str1 += category;
			}
			if (label.GetIsLocked())
			{
				if (str1 != "")
				{
					str1 += separator;
				}
				str1 += text;
			}
			if (label.GetIsDirty())
			{
				if (str1 != "")
				{
					str1 += separator;
				}
				str1 += percent;
			}
		}
		Size size = TextMeasure.MeasureRotatedSize(A_0, str1, single, cr, new SizeF(A_5, A_6), horizontalAlign, verticalAlign);
		// Empty text gives a zero size, so no margins are added.
		if (str1 == "")
		{
			return new SizeF(0f, 0f);
		}
		SizeF sizeF1;
		// In collapsed mode the legend key width and both side margins are added; height always
		// gets both margins. Text 40x12 with key width 8 and margin m gives (48+2m, 12+2m).
		if (label.GetIsCollapsed())
		{
			sizeF1 = new SizeF(size.Width + sizeF.Width, size.Height);
		}
		else
		{
			sizeF1 = new SizeF((float)size.Width, (float)size.Height);
		}
		if (label.GetIsCollapsed())
		{
			sizeF1.Width += 2 * CellRenderer2.CellMargin;
		}
		sizeF1.Height += 2 * CellRenderer2.CellMargin;
		return sizeF1;
	}
	/// <summary>
	/// Draws the label for point A_3 into A_5, following the same text rules as MeasureCell; A_6 is
	/// the value when A_3 is -1.
	/// </summary>
	internal static void RenderCell(Canvas A_0, ChartView A_1, int A_2, int A_3, double A_4, RectangleF A_5, double A_6)
	{
		ChartSeriesGroup series = A_1.GetDataSeries().ElementAt(A_2);
		ShapeElement point = series.DataPoints().GetElement(A_3);
		if (point == null)
		{
			point = series.GetShape();
		}
		ChartLayout axis;
		ArrayList arrayList;
		if (series.GetLayoutMode() == AxisKind.Category)
		{
			axis = A_1.GetXAxis();
			arrayList = A_1.GetDataSeries().FirstGroups();
		}
		else
		{
			axis = A_1.GetYAxis();
			arrayList = A_1.GetDataSeries().SecondGroups();
		}
		PageOverlay label = point.ChildShapes();
		bool flag = label.GetIsCollapsed();
		bool flag2 = label.GetIsActive();
		string format;
		if (label.GetIsDirty())
		{
			format = "";
		}
		else
		{
			format = label.GetSeparator();
		}
		string left;
		if (label.GetSeparator() == "")
		{
			left = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		}
		else
		{
			left = label.GetSeparator();
		}
		string seriesName = series.Name();
		string category = "";
		if (A_3 != -1)
		{
			if (A_3 < axis.tickValues.Count)
			{
				category = CellRenderer2.FormatValue(A_1.RendererHost(), axis.tickValues[A_3], format, flag);
			}
		}
		else
		{
			category = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		}
		bool categoryRed = false;
		if (flag2)
		{
			string groupFormat = "";
			if (A_3 >= 0 && A_3 < arrayList.Count)
			{
				groupFormat = ((TreeNode3)arrayList[A_3]).GetName();
			}
			bool groupFlag = false;
			if (A_3 >= 0 && A_3 < arrayList.Count)
			{
				groupFlag = ((TreeNode3)arrayList[A_3]).HasValue();
			}
			if (A_3 != -1)
			{
				if (A_3 < axis.tickValues.Count)
				{
					category = CellRenderer2.FormatValue(A_1.RendererHost(), axis.tickValues[A_3], groupFormat, groupFlag);
				}
			}
			else
			{
				category = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
			}
			// When IsNonNegativeNumber returns true for the tick with the group format,
			// categoryRed later makes the text color red.
			if (A_3 >= 0 && A_3 < axis.tickValues.Count)
			{
				categoryRed = CellRenderer2.IsNonNegativeNumber(axis.tickValues[A_3], groupFormat);
			}
		}
		string text;
		if (A_3 == -1)
		{
			text = CellRenderer2.FormatValue(A_1.RendererHost(), A_6, format, flag);
		}
		else
		{
			text = CellRenderer2.FormatValue(A_1.RendererHost(), point.GetWidthValue(), format, flag);
		}
		bool valueRed = false;
		if (flag2)
		{
			if (A_3 == -1)
			{
				text = CellRenderer2.FormatValue(A_1.RendererHost(), A_6, format, flag);
			}
			else
			{
				text = CellRenderer2.FormatValue(A_1.RendererHost(), point.GetWidthValue(), point.GetSubtitleText(), point.GetIsEnabled());
			}
			// valueRed is set from the point's value and subtitle format, but only for a real
			// point.
			if (A_3 != -1)
			{
				valueRed = CellRenderer2.IsNonNegativeNumber(point.GetWidthValue(), point.GetSubtitleText());
			}
		}
		string percent = CellRenderer2.FormatValue(A_1.RendererHost(), A_4, left, flag);
		string separator = CellRenderer2.ResolveCellText(label);
		Font cr = label.GetDocument().CellFont();
		Color white = label.GetDocument().FontColor();
		int single = label.GetIndex();
		PatternKind horizontalAlign = label.GetHorizontalAlign();
		PatternKind verticalAlign = label.GetVerticalAlign();
		SizeF sizeF = new SizeF((float)label.ComputeLayoutRank(), (float)label.ComputeBaseSize());
		// The document's bounds become A_5 truncated to integers and are kept as initialBounds
		// before the border is painted.
		label.GetDocument().Bounds(new Rectangle((int)A_5.X, (int)A_5.Y, (int)A_5.Width, (int)A_5.Height));
		label.GetDocument().initialBounds = label.GetDocument().GetBounds();
		RoundedPainter.PaintRoundedBorder(A_0, label.GetDocument());
		int x;
		// Text is inset on the sides only in collapsed mode; top and bottom always lose
		// CellMargin.
		if (label.GetIsCollapsed())
		{
			x = (int)(A_5.X + CellRenderer2.CellMargin);
		}
		else
		{
			x = (int)A_5.X;
		}
		int y = (int)A_5.Y + CellRenderer2.CellMargin;
		int width;
		if (label.GetIsCollapsed())
		{
			width = (int)(A_5.Width - 2 * CellRenderer2.CellMargin);
		}
		else
		{
			width = (int)A_5.Width;
		}
		int height = (int)A_5.Height - 2 * CellRenderer2.CellMargin;
		// The legend key is drawn at the top left inside the margins, and the text area shifts
		// right by its width. With A_5.X 100, margin 2 and key width 8, the key starts at 102 and
		// the text at 110.
		if (label.GetIsCollapsed())
		{
			RectangleF rectangleF = new RectangleF(A_5.X + CellRenderer2.CellMargin, A_5.Y + CellRenderer2.CellMargin, sizeF.Width, sizeF.Height);
			SheetLayout2.DrawItemAtIndex(A_0, rectangleF, series, A_3);
			x += (int)sizeF.Width;
			width -= (int)sizeF.Width;
		}
		string str4 = "";
		if (label.GetCaption() != null)
		{
			str4 = label.GetCaption();
		}
		else
		{
			if (label.GetIsBusy())
			{
				str4 += seriesName;
			}
			if (label.GetIsPinned())
			{
				if (str4 != "")
				{
					str4 += separator;
				}
				str4 += category;
			}
			if (label.GetIsLocked())
			{
				if (str4 != "")
				{
					str4 += separator;
				}
				str4 += text;
			}
			if (label.GetIsDirty())
			{
				if (str4 != "")
				{
					str4 += separator;
				}
				str4 += percent;
			}
		}
		// The border is already painted, so a label with empty text still shows its border.
		if (str4 != "")
		{
			Rectangle bounds = new Rectangle(x, y, width, height);
			// Either red flag overrides the document's font color.
			if (categoryRed || valueRed)
			{
				white = Color.Red;
			}
			CellRenderer2.DrawCellText(A_0, label, bounds, str4, single, cr, white, horizontalAlign, verticalAlign);
		}
	}
	/// <summary>
	/// Sets the static DefaultInset and DefaultSpacing once, before the type's statics are first
	/// used.
	/// </summary>
	static PieChartRenderer2()
	{
		DefaultInset = 0.05f;
		DefaultSpacing = 0.6f;
	}
}
