/*
 * Lays out a chart data table: a header row with one cell per visible axis segment, then one row
 * per series, with the series labels in a column on the left. The constructor resolves the font
 * height and style source and counts visible segments. It then measures every series so that
 * maxWidth holds the widest label. ArrangeCells builds the header cells, sizes the rows and adds
 * to totalHeight. CreateGroup then places the header cells and rows in a LayoutNode tree and draws
 * their borders. CreateGroup reads the header cells and heights that ArrangeCells produced, so
 * ArrangeCells must run first with the same offset and margin. Each ArrangeCells call appends
 * cells and adds to totalHeight again.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using System;
using System.Collections;
using System.Drawing;

internal partial class SeriesLayout
{
	private readonly ChartRenderer2 renderer;

	private readonly ChartContext3 context;

	private readonly RectangleF bounds;

	private readonly bool alignToBounds;

	private readonly ChartAxis axis;

	private readonly ChartStyleSource styleSource;

	private readonly float fontHeight;

	private readonly int visibleCount;

	private float totalHeight;

	private float maxWidth;

	private float headerCellHeight;

	private readonly ArrayList rows = new ArrayList();

	private readonly ArrayList headerCells = new ArrayList();

	internal SeriesLayout(ChartRenderer2 renderer, ChartAxis axis, ChartContext3 context, RectangleF bounds, bool alignToBounds)
	{
		this.renderer = renderer;
		this.context = context;
		this.bounds = bounds;
		this.alignToBounds = alignToBounds;
		this.axis = axis;
		fontHeight = NumberFormatter.ResolveMeasureExtent(Style().aaxv(), this.context, false);
		// Legend keys are built later only when aaxs() is true, with the matching style source.
		styleSource = Style().aaxs() ? ChartStyleSource.adqx(renderer, fontHeight, false) : ChartStyleSource.adqx();
		visibleCount = SeriesLayout.CountVisible(axis.uzo().rst());
		MeasureSeries();
	}

	private void MeasureSeries()
	{
		// With a context width of 600 this gives 200; alignToBounds uses bounds.Left instead.
		float keyWidth = context.ahmh().Width / 3f;
		if (alignToBounds)
		{
			keyWidth = bounds.Left;
		}
		// The index runs across all groups, so rows are numbered in order through every series.
		int index = 0;
		foreach (ChartBase group in renderer.Groups())
		{
			foreach (ChartSeries series in group.SeriesList())
			{
				LayoutNode legendKey = Style().aaxs() ? ChartFactory.BuildChart(group, series, styleSource, context) : null;
				spr7922 measured = spr7922.alcv(series.aqnl(), Style().aaxv(), new LineStyle(), styleSource, legendKey, fontHeight, keyWidth, context);
				rows.Add(new spr8335(this, series, measured, index));
				// maxWidth becomes the x where the first data column starts.
				maxWidth = Math.Max(maxWidth, measured.alcv().Width);
				index++;
			}
		}
	}

	internal void ArrangeCells(float offset, float margin)
	{
		float width = this.ComputeColumnWidth(offset, margin);
		this.BuildHeaderCells(width);
		this.LayoutRows(width);
	}

	private void BuildHeaderCells(float width)
	{
		for (int i = 0; i < this.Segments().Length; i++)
		{
			// When uzx() is true, the order is reversed: with 3 segments, i = 0 takes segment 2.
			AxisSegment segment = axis.uzx() ? this.Segments()[this.Segments().Length - (i + 1)] : this.Segments()[i];
			if (segment.wtj() != default(DmlChartValueType))
			{
				DataLabelLayout cell = this.MakeCell(width, segment);
				headerCells.Add(cell);
				this.headerCellHeight = Math.Max(cell.Bounds().Height, this.headerCellHeight);
			}
		}
		// The header adds its cell height plus padding above and below.
		this.totalHeight += this.HeaderHeight();
	}

	private void LayoutRows(float width)
	{
		foreach (spr8335 row in this.rows)
		{
			row.ahlj(width, this.Segments(), this.axis.uzx());
			// Each row adds its content height plus top and bottom padding.
			this.totalHeight += row.ahlj() + 2f * this.CellPadding();
		}
	}

	internal LayoutNode CreateGroup(float offset, float margin)
	{
		float width = this.ComputeColumnWidth(offset, margin);
		LayoutNode group = new LayoutNode();
		this.AddHeaderCells(width, group);
		this.AddRows(width, group);
		return group;
	}

	private void AddHeaderCells(float width, LayoutNode parent)
	{
		float x = this.maxWidth;
		LayoutNode header = new LayoutNode();
		foreach (DataLabelLayout cell in this.headerCells)
		{
			// This centers the cell: a column 100 wide and a cell 60 wide give dx = 20.
			float dx = (width - cell.Bounds().Width) / 2f;
			float dy = (this.headerCellHeight - cell.Bounds().Height) / 2f;
			cell.Shape().Primary().alhv(x + dx, dy);
			header.__n454f63ac30c8322997ef025e(cell.Shape());
			x += width;
		}
		this.AddCellBorders(width, this.headerCellHeight, 0, header);
		parent.__n454f63ac30c8322997ef025e(header);
	}

	private void AddRows(float width, LayoutNode parent)
	{
		// Rows are stacked starting just below the header.
		float y = this.HeaderHeight();
		foreach (spr8335 row in this.rows)
		{
			LayoutNode rowNode = row.ahlj(width, this.maxWidth);
			RectangleF dest = new RectangleF(0f, 0f, this.maxWidth, row.ahlj() + 2f * this.CellPadding());
			// The label box is passed as column 0 of 1, so it counts as both the first and the
			// last column.
			this.AddBorders(dest, row.ahlk(), 0, 1, rowNode);
			this.AddCellBorders(width, row.ahlj(), row.ahlk(), rowNode);
			rowNode.Marker(new TransformMatrix());
			rowNode.Primary().alhv(0f, y);
			parent.__n454f63ac30c8322997ef025e(rowNode);
			y += row.ahlj() + 2f * this.CellPadding();
		}
	}

	internal DataLabelLayout MakeCell(float width, AxisSegment segment)
	{
		// A null segment yields an empty layout rather than text.
		if (segment == null)
		{
			return DataLabelLayout.Create();
		}
		string text = this.FitText(width, segment);
		ChartContext document = NumberFormatter.CreateTextDocument(text);
		DataLabelLayout result = DataLabelLayout.Create(document, this.Style().aaxv(), this.Style().aaxr(), this.context.ahme().owv().Primary(), this.context.ahme().owv().CenteredParagraph(), width, this.context, this.context.ahme().oxg(), false);
		return result;
	}

	private string FitText(float width, AxisSegment segment)
	{
		string text = segment.Primary();
		// Only numeric labels are shortened; other text is returned even if it overflows.
		if (segment.wtj() != DmlChartValueType.Numeric)
		{
			return text;
		}
		ChartDataLabel label = (ChartDataLabel)segment;
		if (Guard.abpq(label.aizr()))
		{
			return text;
		}
		// The loop tries digit counts 9 down to 0 and stops at the first text that fits. After 0
		// it gives up, so the text may still be too wide.
		int digits = 9;
		float textWidth = NumberFormatter.ResolveTextExtent(text, this.Style().aaxv(), this.context, false);
		while (textWidth > width && digits >= 0)
		{
			text = NumberFormatter3.atge(label.aizq(), digits--);
			textWidth = NumberFormatter.ResolveTextExtent(text, this.Style().aaxv(), this.context, false);
		}
		return text;
	}

	private static int CountVisible(AxisSegment[] segments)
	{
		int count = 0;
		for (int i = 0; i < segments.Length; i++)
		{
			// Segments with the default value type are treated as hidden and get no column.
			if (segments[i].wtj() != default(DmlChartValueType))
			{
				count++;
			}
		}
		return count;
	}

	private float ComputeColumnWidth(float offset, float margin)
	{
		float width = this.bounds.Width;
		if (!this.alignToBounds)
		{
			// Unless aligned to bounds, the columns start after the widest series label.
			offset = Math.Max(offset, this.maxWidth);
		}
		// For example, width 500, offset 100, margin 20 and 3 visible columns give 126.67. This is
		// float division, so zero visible columns gives infinity or NaN instead of an exception.
		return (width - (offset + margin)) / this.visibleCount;
	}

	private void AddCellBorders(float width, float height, int row, LayoutNode parent)
	{
		int column = 0;
		// Borders follow the visible segments left to right from maxWidth, skipping hidden ones.
		float x = this.maxWidth;
		for (int i = 0; i < this.Segments().Length; i++)
		{
			if (this.Segments()[i].wtj() != default(DmlChartValueType))
			{
				RectangleF dest = new RectangleF(x, 0f, width, height + 2f * this.CellPadding());
				this.AddBorders(dest, row, column, this.visibleCount, parent);
				x += width;
				column++;
			}
		}
	}

	private void AddBorders(RectangleF cell, int row, int column, int columnCount, LayoutNode parent)
	{
		bool firstRow = row == 0;
		bool lastRow = row == this.rows.Count - 1;
		bool firstColumn = column == 0;
		bool lastColumn = column == columnCount - 1;
		// aaxt() draws the outer edges. aaxu() adds the vertical lines between columns, and aaxq()
		// adds the horizontal lines between rows.
		bool left = (this.Style().aaxt() && firstColumn) || (this.Style().aaxu() && !firstColumn);
		bool right = this.Style().aaxt() && lastColumn;
		bool top = (this.Style().aaxt() && firstRow) || (this.Style().aaxq() && !firstRow);
		bool bottom = this.Style().aaxt() && lastRow;
		if (left)
		{
			this.AddLine(new PointF(cell.Left, cell.Bottom), new PointF(cell.Left, cell.Top), parent);
		}
		if (right)
		{
			this.AddLine(new PointF(cell.Right, cell.Bottom), new PointF(cell.Right, cell.Top), parent);
		}
		if (top)
		{
			this.AddLine(new PointF(cell.Left, cell.Top), new PointF(cell.Right, cell.Top), parent);
		}
		if (bottom)
		{
			this.AddLine(new PointF(cell.Left, cell.Bottom), new PointF(cell.Right, cell.Bottom), parent);
		}
	}

	private void AddLine(PointF start, PointF end, LayoutNode parent)
	{
		ChartPath path = ChartPath.jab(start, end);
		// Every border line takes its styling from aaxr() and oxl().
		path.izx(NumberFormatter.RenderGroupAt(this.Style().aaxr(), this.context.ahme().oxl(), 0));
		parent.__n454f63ac30c8322997ef025e(path);
	}

	internal float MaxWidth()
	{
		return this.maxWidth;
	}

	internal float TotalHeight()
	{
		return this.totalHeight;
	}

	private ChartStyle Style()
	{
		return this.renderer.Style();
	}

	private float CellPadding()
	{
		// A font height of 12 gives 3, so each row gets 6 extra height.
		return this.fontHeight / 4f;
	}

	private float HeaderHeight()
	{
		return this.headerCellHeight + 2f * this.CellPadding();
	}

	private AxisSegment[] Segments()
	{
		return this.axis.uzo().rst();
	}
}
