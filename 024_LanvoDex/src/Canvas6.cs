/*
 * Lays out a chart legend as a tree of nodes under rootNode and then places that tree inside the
 * chart area. The constructor sets the bounds, overlay flag and font extent, then runs Initialize.
 * When a legend exists, Initialize asks every chart in the plot area to call AddEntries back, so
 * the items list fills first. The items are then packed into columns and rows, and a frame is
 * added, which sets legendWidth and legendHeight. Render runs later and reads those sizes to move
 * the finished tree, then attaches it to the context's current state.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Canvas6
{
	/// <summary>
	/// Moves forward on every AddEntries call, including skipped ones, so the Nth call always reads
	/// legend entry N.
	/// </summary>
	private int entryIndex;

	private float legendWidth;

	private float legendHeight;

	private readonly float fontExtent;

	private ChartStyleSource styleSource;

	private readonly LayoutNode rootNode;

	private readonly ChartContext3 context;

	private readonly LegendModel legend;

	private readonly RectangleF bounds = RectangleF.Empty;

	private readonly bool isOverlay;

	private readonly ArrayList items = new ArrayList();

	private readonly ArrayList rows = new ArrayList();

	private readonly BoundsCalculator2 boundsCalculator = new BoundsCalculator2();

	internal Canvas6(ChartPart part, ChartContext3 chartContext, RectangleF area)
	{
		legend = part.GetChart().GetLegend();
		context = chartContext;
		rootNode = new LayoutNode();
		bounds = NumberFormatter.ComputeInnerBounds(area, ManualLayout, context);
		isOverlay = part.GetChart().GetPlotArea().IsLegendOverlay();
		// With no legend, an empty container is measured so fontExtent still gets a value.
		fontExtent = NumberFormatter.ResolveMeasureExtent((legend != null) ? legend.GetTextData() : new ChartDataContainer(), context, false);
		Initialize(part);
	}

	internal void Render()
	{
		// Resets the root transform, then shifts the content so its measured top-left corner sits
		// at 0,0 before placement.
		rootNode.Marker(new TransformMatrix());
		RectangleF rectangleF = boundsCalculator.GetBounds(rootNode);
		rootNode.Primary().Translate(0f - rectangleF.X, 0f - rectangleF.Y);
		if (ManualLayout != null)
		{
			rootNode.Primary().Translate(bounds.X, bounds.Y);
		}
		else
		{
			// Top and Bottom center the legend horizontally, and Left and Right center it
			// vertically. For example, Top with a bounds width of 400 and a LegendWidth of 100
			// gives x = bounds.X + 150.
			switch (Position)
			{
			case LegendPosition.None:
				break;
			case LegendPosition.TopRight:
				rootNode.Primary().Translate(bounds.X + bounds.Width - LegendWidth, bounds.Y);
				break;
			case LegendPosition.Left:
				rootNode.Primary().Translate(bounds.X, bounds.Y + (bounds.Height - LegendHeight) / 2f);
				break;
			case LegendPosition.Right:
				rootNode.Primary().Translate(bounds.X + bounds.Width - LegendWidth, bounds.Y + (bounds.Height - LegendHeight) / 2f);
				break;
			case LegendPosition.Top:
				rootNode.Primary().Translate(bounds.X + (bounds.Width - LegendWidth) / 2f, bounds.Y);
				break;
			case LegendPosition.Bottom:
				rootNode.Primary().Translate(bounds.X + (bounds.Width - LegendWidth) / 2f, bounds.Y + bounds.Height - LegendHeight);
				break;
			}
		}
		context.CurrentState().AddChild(rootNode);
	}

	internal void AddEntries(ChartElement element, string text)
	{
		LegendEntry entry = legend.GetEntry(entryIndex);
		entryIndex++;
		// Deleted entries add no item but have already used up their index.
		if (entry != null && entry.IsDeleted())
		{
			return;
		}
		AddItem(entry, text, element);
	}

	private void Initialize(ChartPart part)
	{
		if (legend == null)
		{
			return;
		}
		styleSource = ChartStyleSource.Create(part.GetChart().GetPlotArea(), fontExtent, true);
		// Order matters here: columns need the collected items, rows need the columns, and the
		// frame measures the placed rows.
		CollectEntries(part);
		ArrangeColumns();
		ArrangeRows();
		AddFrame();
	}

	private void CollectEntries(ChartPart part)
	{
		foreach (ChartBase item in part.GetChart().GetPlotArea().GetCharts())
		{
			item.AddLegendEntries(this, context);
		}
	}

	private void ArrangeColumns()
	{
		// Counts how many column counts were tried, starting at 1, and divides the spread width
		// when a manual layout is set.
		int num = 1;
		float num2 = 0f;
		float[] array;
		if (IsVertical)
		{
			array = ComputeColumnWidths(1);
		}
		else
		{
			int num3 = items.Count;
			array = ComputeColumnWidths(num3);
			float num4 = SumWidths(array);
			// Horizontal legends start with all items in one row and halve the column count (5 ->
			// 2 -> 1) until the widths plus one fontExtent gap per column fit the bounds width.
			while (num4 + fontExtent * (float)(array.Length + 1) > bounds.Width && num3 > 1)
			{
				num3 /= 2;
				array = ComputeColumnWidths(num3);
				num4 = SumWidths(array);
				num++;
			}
			if (ManualLayout != null)
			{
				// With a manual layout, the leftover width is shared across the items as extra
				// cell width.
				num2 = (bounds.Width - num4) / (float)items.Count / (float)num;
			}
			else
			{
				num2 = fontExtent;
			}
		}
		// Fills rows in item order, array.Length items per row, so the last row may be shorter.
		// Each cell is its column width plus the spacing num2.
		for (int i = 0; i < items.Count; i += array.Length)
		{
			LegendRow row = new LegendRow();
			rows.Add(row);
			for (int j = 0; j < array.Length && i + j < items.Count; j++)
			{
				LegendItem item = (LegendItem)items[i + j];
				row.AddItem(item.GetNode(), new SizeF(array[j] + num2, item.GetSize().Height));
			}
		}
	}

	/// <summary>
	/// Column i takes the widest of items i, i+c, i+2c, and so on, where c is columnCount.
	/// </summary>
	private float[] ComputeColumnWidths(int columnCount)
	{
		float[] array = new float[columnCount];
		for (int i = 0; i < columnCount; i++)
		{
			for (int j = i; j < items.Count; j += columnCount)
			{
				float[] array2 = array;
				int num = i;
				float num2 = Math.Max(array[i], ((LegendItem)items[j]).GetSize().Width);
				array2[num] = num2;
			}
		}
		return array;
	}

	private float SumWidths(float[] widths)
	{
		float num = 0f;
		float[] array = widths;
		for (int i = 0; i < array.Length; i++)
		{
			float num2 = (float)array[i];
			num += num2;
		}
		// Removing one fontExtent here means the caller's (Length+1) gaps add up to exactly Length
		// gaps.
		return num - fontExtent;
	}

	private void ArrangeRows()
	{
		int num = 0;
		// legendWidth becomes the widest row. Only rows whose height still fits in bounds.Height
		// add to the height and to the placed count num.
		foreach (LegendRow item in rows)
		{
			legendWidth = Math.Max(legendWidth, item.GetSize().Width);
			if (legendHeight + item.GetSize().Height <= bounds.Height)
			{
				num++;
				legendHeight += item.GetSize().Height;
			}
		}
		float num2;
		if (ManualLayout != null)
		{
			num2 = (bounds.Height - legendHeight) / (float)num;
			legendWidth = bounds.Width;
			legendHeight = bounds.Height;
		}
		else
		{
			// Automatic layout adds half a fontExtent per placed row if that fits. Otherwise the
			// remaining height is spread across the rows.
			float num3 = legendHeight + (float)num * fontExtent / 2f;
			if (num3 < bounds.Height)
			{
				num2 = fontExtent / 2f;
				legendHeight = num3;
			}
			else
			{
				num2 = (bounds.Height - legendHeight) / (float)num;
				legendHeight = bounds.Height;
			}
		}
		float num4 = 0f;
		// Each row gets half the gap above and half below. With a gap of 6 and rows 10 high, the
		// rows start at y = 3 and y = 19.
		for (int i = 0; i < num; i++)
		{
			LegendRow row = (LegendRow)rows[i];
			num4 += num2 / 2f;
			row.GetNode().Marker(new TransformMatrix());
			row.GetNode().Primary().Translate(0f, num4);
			rootNode.AddChild(row.GetNode());
			num4 += row.GetSize().Height;
			num4 += num2 / 2f;
		}
	}

	private void AddFrame()
	{
		// Grows the content bounds evenly on both sides to LegendWidth by LegendHeight, so the
		// rows stay centered in the frame.
		RectangleF rectangleF3 = boundsCalculator.GetBounds(rootNode);
		float num6 = LegendWidth - rectangleF3.Width;
		float num7 = LegendHeight - rectangleF3.Height;
		rectangleF3.X -= num6 / 2f;
		rectangleF3.Y -= num7 / 2f;
		rectangleF3.Width += num6;
		rectangleF3.Height += num7;
		ChartPath chartPath = ChartPath.FromRectangle(rectangleF3);
		chartPath.Apply(NumberFormatter.LayoutGroup(legend.GetShapeProperties(), context.StyleResolver().GetFill(), 0, chartPath));
		chartPath.Apply(new Pen2(Brush2.CreateDefault()));
		ChartPath chartPath2 = ChartPath.FromRectangle(rectangleF3);
		chartPath2.Apply(NumberFormatter.RenderGroupAt(legend.GetShapeProperties(), context.StyleResolver().GetFill(), 0));
		chartPath2.Apply(Brush2.CreateDefault());
		// The pen-styled path goes in at index 0, ahead of the rows. The brush-styled path is
		// appended after them.
		rootNode.AddChild(0, chartPath);
		rootNode.AddChild(chartPath2);
	}

	private void AddItem(LegendEntry entry, string text, ChartElement element)
	{
		// Uses the entry's own text data when there is one, otherwise the legend-wide text data.
		ChartDataContainer obj = (entry == null) ? legend.GetTextData() : entry.GetTextData();
		LegendItem item = LegendItem.Create(text, obj, legend.GetShapeProperties(), styleSource, element, fontExtent, AvailableItemWidth, context);
		items.Add(item);
	}

	internal ChartStyleSource Legend
	{
		get
		{
			return styleSource;
		}
	}

	internal float LegendWidth
	{
		get
		{
			return legendWidth;
		}
	}

	internal float LegendHeight
	{
		get
		{
			return legendHeight;
		}
	}

	internal LegendPosition Position
	{
		get
		{
			return (legend != null) ? legend.GetPosition() : LegendPosition.None;
		}
	}

	internal bool IncludeInLayout
	{
		get
		{
			if (legend != null)
			{
				return legend.GetIncludeInLayout();
			}
			return false;
		}
	}

	internal bool IsOverlay
	{
		get
		{
			return isOverlay;
		}
	}

	private ChartFormat ManualLayout
	{
		get
		{
			if (legend != null)
			{
				return legend.GetManualLayout();
			}
			return null;
		}
	}

	private bool IsVertical
	{
		get
		{
			if (ManualLayout != null)
			{
				return false;
			}
			LegendPosition obj = legend.GetPosition();
			if (obj == LegendPosition.Bottom || obj == LegendPosition.Top)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// A manual layout allows the full bounds width. Vertical legends allow a third of the plot
	/// width plus two margins, and horizontal legends allow the plot width minus two margins.
	/// </summary>
	private float AvailableItemWidth
	{
		get
		{
			if (ManualLayout != null)
			{
				return bounds.Width;
			}
			if (IsVertical)
			{
				SizeF size = context.PlotSize();
				return size.Width / 3f + 2f * context.StyleResolver().Margin;
			}
			SizeF size2 = context.PlotSize();
			return size2.Width - 2f * context.StyleResolver().Margin;
		}
	}
}
