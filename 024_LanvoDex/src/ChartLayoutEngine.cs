/*
 * Lays out a chart data table. It has one row per series, a leading label column as wide as the
 * widest series label, and one column per category value that is not string-typed. The constructor
 * measures text height, builds legend geometry only when the frame's aaxp flag is set, counts
 * columns and creates a row layout for every series. LayoutRows then measures the headers and rows
 * and accumulates totalHeight. CreateLayout positions headers, rows and border lines from the
 * headers list and headerHeight that LayoutRows filled, so it has to run after LayoutRows. Each
 * LayoutRows call appends headers and adds to totalHeight again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class ChartLayoutEngine
{
	private readonly ChartLayoutEngine2 chart;

	private readonly ChartContext context;

	private readonly RectangleF bounds;

	private readonly bool alignToBounds;

	private readonly ChartAxis axis;

	private readonly LegendGeometry legend;

	private readonly float textHeight;

	private readonly int columnCount;

	private float totalHeight;

	private float maxWidth;

	private float headerHeight;

	private readonly ArrayList rows = new ArrayList();

	private readonly ArrayList headers = new ArrayList();

	internal ChartLayoutEngine(ChartLayoutEngine2 chart, ChartAxis axis, ChartContext context, RectangleF bounds, bool alignToBounds)
	{
		this.chart = chart;
		this.context = context;
		this.bounds = bounds;
		this.alignToBounds = alignToBounds;
		this.axis = axis;
		textHeight = ChartFormatHelper.ComputeAxisMinimum(Frame().aaxs(), this.context, false);
		LegendGeometry legendGeometry;
		if (Frame().aaxp())
		{
			legendGeometry = LegendGeometry.Create(chart, textHeight, false);
		}
		else
		{
			legendGeometry = LegendGeometry.CreateEmpty();
		}
		legend = legendGeometry;
		columnCount = CountColumns(axis.uzo().rst());
		CreateRows();
	}

	/// <summary>
	/// Labels may be a third of the plot width, or exactly bounds.Left when aligned to bounds. The
	/// index counts across all series of every chart, so rows are numbered 0..n-1 in a single
	/// sequence.
	/// </summary>
	private void CreateRows()
	{
		SizeF contextSize = context.PlotSize();
		float maxLabelWidth = contextSize.Width / 3f;
		if (alignToBounds)
		{
			RectangleF rectangleF = bounds;
			maxLabelWidth = rectangleF.Left;
		}
		int index = 0;
		foreach (ChartBase chartBase in chart.Series)
		{
			IEnumerator enumerator2 = chartBase.GetSeriesList().GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ChartSeries series = (ChartSeries)enumerator2.Current;
					TreeNode legendEntry = null;
					if (Frame().aaxp())
					{
						// When the legend is disabled, legendEntry stays null.
						legendEntry = ChartElementFactory.wry(chartBase, series, legend, context);
					}
					ChartLayoutResult result = ChartLayoutResult.Create(series.aqmx(), Frame().aaxs(), new ChartLines(), legend, legendEntry, textHeight, maxLabelWidth, context);
					rows.Add(new RowLayout2(this, series, result, index));
					SizeF sizeF = result.Size();
					// maxWidth becomes the width of the label column that CreateLayout and
					// BuildCells start from.
					maxWidth = Math.Max(maxWidth, sizeF.Width);
					index++;
				}
			}
			finally
			{
				if (enumerator2 is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
		}
	}

	internal void LayoutRows(float leftMargin, float rightMargin)
	{
		float columnWidth = ComputeColumnWidth(leftMargin, rightMargin);
		LayoutHeaders(columnWidth);
		LayoutRowItems(columnWidth);
	}

	/// <summary>
	/// When axis.uzx() is set, values are read last to first. String-typed values are skipped,
	/// which matches CountColumns, so header count equals columnCount.
	/// </summary>
	private void LayoutHeaders(float columnWidth)
	{
		int i = 0;
		for (; i < Values().Length; i++)
		{
			DataPoint dataPoint;
			if (axis.uzx())
			{
				dataPoint = Values()[Values().Length - (i + 1)];
			}
			else
			{
				dataPoint = Values()[i];
			}
			if (dataPoint.wtj() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.String)
			{
				LabelLayout2 label = CreateLabel(columnWidth, dataPoint);
				headers.Add(label);
				RectangleF rectangleF = label.Bounds();
				headerHeight = Math.Max(rectangleF.Height, headerHeight);
			}
		}
		// The added height includes padding above and below, e.g. headerHeight 10 and textHeight
		// 12 add 10 + 2*3 = 16.
		totalHeight += HeaderHeight();
	}

	private void LayoutRowItems(float columnWidth)
	{
		foreach (RowLayout2 item in rows)
		{
			item.ArrangeItems(columnWidth, Values(), axis.uzx());
			// Each row adds its own height plus two paddings, the same step BuildRows uses to
			// advance y.
			totalHeight += item.RowHeight() + 2f * Padding();
		}
	}

	internal LayoutElement2 CreateLayout(float leftMargin, float rightMargin)
	{
		float columnWidth = ComputeColumnWidth(leftMargin, rightMargin);
		LayoutElement2 layout = new LayoutElement2();
		BuildHeaders(columnWidth, layout);
		BuildRows(columnWidth, layout);
		return layout;
	}

	private void BuildHeaders(float columnWidth, LayoutElement2 target)
	{
		float x = maxWidth;
		LayoutElement2 group = new LayoutElement2();
		foreach (LabelLayout2 item in headers)
		{
			// Centers each header in its column cell. For example, a column of 60 and a label of
			// 40 give an offset of 10.
			float offsetX = (columnWidth - item.Bounds().Width) / 2f;
			float offsetY = (headerHeight - item.Bounds().Height) / 2f;
			item.Group().Page().alhe(x + offsetX, offsetY);
			group.Add3(item.Group());
			x += columnWidth;
		}
		// The header cells are bordered as row 0. The first series row also has index 0, so it is
		// treated as a first row as well.
		BuildCells(columnWidth, headerHeight, 0, group);
		target.Add3(group);
	}

	private void BuildRows(float columnWidth, LayoutElement2 target)
	{
		// Rows start below the header band, including its padding.
		float y = HeaderHeight();
		foreach (RowLayout2 item in rows)
		{
			LayoutElement2 element = item.BuildLayout(columnWidth, maxWidth);
			RectangleF rect = new RectangleF(0f, 0f, maxWidth, item.RowHeight() + 2f * Padding());
			// Borders the label cell as the only column (0 of 1) before the value cells are drawn.
			DrawCellBorders(rect, item.Index(), 0, 1, element);
			BuildCells(columnWidth, item.RowHeight(), item.Index(), element);
			element.SetParentElement(new TransformMatrix2());
			element.Page().alhe(0f, y);
			target.Add3(element);
			y += item.RowHeight() + 2f * Padding();
		}
	}

	internal LabelLayout2 CreateLabel(float width, DataPoint dataPoint)
	{
		if (dataPoint == null)
		{
			return LabelLayout2.CreateEmpty();
		}
		string label = FormatLabel(width, dataPoint);
		ChartDataSource dataSource = ChartFormatHelper.CreateStringCollection(label);
		return LabelLayout2.Create(dataSource, Frame().aaxs(), Frame().aaxo(), context.StyleResolver().owu().PrimaryElement(), context.StyleResolver().owu().CenterStyle(), width, context, context.StyleResolver().oxf(), false);
	}

	/// <summary>
	/// For numeric values whose aizg() has no text, the decimal count is reduced from 9 toward 0
	/// until the text fits the width. If even 0 decimals is too wide, the last attempt is returned.
	/// Other values return their text unchanged.
	/// </summary>
	private string FormatLabel(float width, DataPoint dataPoint)
	{
		string text = dataPoint.__nd4735e3a265e16eee03f5971();
		if (dataPoint.wtj() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric)
		{
			return text;
		}
		DataValue value = (DataValue)dataPoint;
		if (GeneralUtils.HasText(value.aizg()))
		{
			return text;
		}
		int decimals = 9;
		float textWidth = ChartFormatHelper.ComputeTextAxisValue(text, Frame().aaxs(), context, false);
		while (textWidth > width && decimals >= 0)
		{
			text = NumberFormatter2.atfq(value.aizf(), decimals--);
			textWidth = ChartFormatHelper.ComputeTextAxisValue(text, Frame().aaxs(), context, false);
		}
		return text;
	}

	private static int CountColumns(DataPoint[] values)
	{
		int count = 0;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i].wtj() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.String)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// When not aligned to bounds, the left margin grows to at least maxWidth. For example, width
	/// 400, margins 50 and 10, and maxWidth 80 give (400-90)/5 = 62 for 5 columns. With columnCount
	/// 0 the float division gives infinity or NaN and does not throw.
	/// </summary>
	private float ComputeColumnWidth(float leftMargin, float rightMargin)
	{
		RectangleF rectangleF = bounds;
		float width = rectangleF.Width;
		if (!alignToBounds)
		{
			leftMargin = Math.Max(leftMargin, maxWidth);
		}
		width -= leftMargin + rightMargin;
		return width / columnCount;
	}

	private void BuildCells(float columnWidth, float rowHeight, int rowIndex, LayoutElement2 target)
	{
		int column = 0;
		float x = maxWidth;
		for (int i = 0; i < Values().Length; i++)
		{
			if (Values()[i].wtj() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.String)
			{
				RectangleF rect = new RectangleF(x, 0f, columnWidth, rowHeight + 2f * Padding());
				DrawCellBorders(rect, rowIndex, column, columnCount, target);
				x += columnWidth;
				column++;
			}
		}
	}

	/// <summary>
	/// Outer edges need aaxq. Inner verticals (the left edge of every non-first column) need aaxr,
	/// and inner horizontals (the top edge of every non-first row) need aaxn. Right and bottom
	/// edges are drawn only on the last column or last row, so no shared edge is drawn twice.
	/// lastRow is judged against rows.Count, even for header cells.
	/// </summary>
	private void DrawCellBorders(RectangleF rect, int rowIndex, int columnIndex, int columnTotal, LayoutElement2 target)
	{
		bool firstRow = rowIndex == 0;
		bool lastRow = rowIndex == rows.Count - 1;
		bool firstColumn = columnIndex == 0;
		bool lastColumn = columnIndex == columnTotal - 1;
		bool drawLeft;
		if (Frame().aaxq() && firstColumn)
		{
			drawLeft = true;
		}
		else if (Frame().aaxr())
		{
			drawLeft = !firstColumn;
		}
		else
		{
			drawLeft = false;
		}
		bool drawRight = Frame().aaxq() && lastColumn;
		bool drawTop;
		if (Frame().aaxq() && firstRow)
		{
			drawTop = true;
		}
		else if (Frame().aaxn())
		{
			drawTop = !firstRow;
		}
		else
		{
			drawTop = false;
		}
		bool drawBottom = Frame().aaxq() && lastRow;
		if (drawLeft)
		{
			DrawLine(new PointF(rect.Left, rect.Bottom), new PointF(rect.Left, rect.Top), target);
		}
		if (drawRight)
		{
			DrawLine(new PointF(rect.Right, rect.Bottom), new PointF(rect.Right, rect.Top), target);
		}
		if (drawTop)
		{
			DrawLine(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), target);
		}
		if (drawBottom)
		{
			DrawLine(new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Bottom), target);
		}
	}

	private void DrawLine(PointF start, PointF end, LayoutElement2 target)
	{
		LineShape line = LineShape.izv(start, end);
		// Every border line gets the same plot-element style, built from the frame's aaxo and the
		// context style resolver.
		line.izr(ChartFormatHelper.BuildPlotElement(Frame().aaxo(), context.StyleResolver().oxk(), 0));
		target.Add3(line);
	}

	[SpecialName]
	internal float MaxWidth()
	{
		return maxWidth;
	}

	[SpecialName]
	internal float TotalHeight()
	{
		return totalHeight;
	}

	[SpecialName]
	private ChartFrame Frame()
	{
		return chart.Frame;
	}

	[SpecialName]
	private float Padding()
	{
		// Padding is a quarter of text height, e.g. 12 gives 3 on each side of a row.
		return textHeight / 4f;
	}

	[SpecialName]
	private float HeaderHeight()
	{
		return headerHeight + 2f * Padding();
	}

	[SpecialName]
	private DataPoint[] Values()
	{
		// Fetched from the axis on every call, not cached.
		return axis.uzo().rst();
	}
}
