/*
 * Builds and places a chart legend. Entries from the plot area's chart groups are measured, packed
 * into rows of columns, stacked down the legend bounds and framed by two rectangle shapes, all
 * under one container element. The constructor runs the whole build, so the geometry and spacing
 * exist before entries arrive through AddSeriesItems. PositionLegend must be called afterwards to
 * move the finished container into the bounds and attach it to the root element. The width and
 * height found during row layout are reused by both the background and the positioning steps.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Collections;
using System.Drawing;

internal class GroupContext
{
    /// <summary>
    /// Counts every AddSeriesItems call, including skipped ones, so each call reads the legend
    /// entry matching its order.
    /// </summary>
    private int entryIndex;

    /// <summary>
    /// Widest row width, or the full bounds width under a manual layout; set by LayoutRows and read
    /// as EntryMaxWidth.
    /// </summary>
    private float legendWidth;

    /// <summary>
    /// Sum of fitted row heights plus spacing, or the full bounds height; read as ContentHeight.
    /// </summary>
    private float legendHeight;

    private readonly float itemSpacing;

    private LegendGeometry geometry;

    private readonly LayoutElement2 legendElement;

    private readonly ChartContext context;

    private readonly ChartLegend legend;

    private readonly RectangleF bounds = RectangleF.Empty;

    private readonly bool allowOverlay;

    /// <summary>
    /// One ChartLayoutResult per added entry, in arrival order; BuildRows reads them row by row.
    /// </summary>
    private readonly ArrayList entries = new ArrayList();

    private readonly ArrayList rows = new ArrayList();

    private readonly BoundsMeasurer measurer = new BoundsMeasurer();

    internal GroupContext(ChartElement2 element, ChartContext chartContext, RectangleF area)
    {
        this.legend = element.GetChartSpace().GetLegend();
        this.context = chartContext;
        this.legendElement = new LayoutElement2();
        // The bounds are the given area, adjusted by the manual layout when the legend has one.
        this.bounds = ChartFormatHelper.ComputeLayoutRectangle(area, this.ManualLayout, this.context);
        this.allowOverlay = element.GetChartSpace().GetPlotArea().IsOverlayAllowed();
        // With no legend, spacing is derived from a fresh default ChartWorkbook, so the field is
        // still set.
        this.itemSpacing = ChartFormatHelper.ComputeAxisMinimum((this.legend == null) ? new ChartWorkbook() : this.legend.GetTextStyle(), this.context, false);
        this.Initialize(element);
    }

    internal void PositionLegend()
    {
        this.legendElement.SetParentElement(new TransformMatrix2());
        RectangleF rectangleF = this.measurer.MeasureBounds(this.legendElement);
        // Moves the measured top-left corner, which includes the background, to the origin before
        // the final offset is applied.
        this.legendElement.Page.Translate(-rectangleF.X, -rectangleF.Y);
        if (this.ManualLayout != null)
        {
            this.legendElement.Page.Translate(this.bounds.X, this.bounds.Y);
        }
        else
        {
            // Positions not listed here leave the legend at the origin.
            switch (this.Position)
            {
                case LegendPosition.Bottom:
                    // Centred horizontally and bottom-aligned; the Top, Right and TopRight cases
                    // mirror this with the same width and height.
                    this.legendElement.Page.Translate(this.bounds.X + (this.bounds.Width - this.EntryMaxWidth) / 2f, this.bounds.Y + this.bounds.Height - this.ContentHeight);
                    break;
                case LegendPosition.Left:
                    this.legendElement.Page.Translate(this.bounds.X, this.bounds.Y + (this.bounds.Height - this.ContentHeight) / 2f);
                    break;
                case LegendPosition.Right:
                    this.legendElement.Page.Translate(this.bounds.X + this.bounds.Width - this.EntryMaxWidth, this.bounds.Y + (this.bounds.Height - this.ContentHeight) / 2f);
                    break;
                case LegendPosition.Top:
                    this.legendElement.Page.Translate(this.bounds.X + (this.bounds.Width - this.EntryMaxWidth) / 2f, this.bounds.Y);
                    break;
                case LegendPosition.TopRight:
                    this.legendElement.Page.Translate(this.bounds.X + this.bounds.Width - this.EntryMaxWidth, this.bounds.Y);
                    break;
            }
        }
        this.context.GetRootElement().AddChild(this.legendElement);
    }

    internal void AddSeriesItems(TreeNode node, string text)
    {
        // The index advances even when the entry is skipped, so the next call still lines up with
        // the next legend entry.
        StateHolder entry = this.legend.GetEntry(this.entryIndex);
        this.entryIndex++;
        if (entry != null && entry.IsReady)
        {
            return;
        }
        this.AddEntry(entry, text, node);
    }

    private void Initialize(ChartElement2 element)
    {
        if (this.legend == null)
        {
            return;
        }
        // Geometry must exist before CollectEntries, because AddEntry passes it to every entry it
        // measures.
        this.geometry = LegendGeometry.Create(element.GetChartSpace().GetPlotArea(), this.itemSpacing, true);
        // Each chart group receives this object; entries reach the list only through
        // AddSeriesItems.
        this.CollectEntries(element);
        this.BuildRows();
        this.LayoutRows();
        this.AddBackground();
    }

    private void CollectEntries(ChartElement2 element)
    {
        foreach (ChartBase chart in element.GetChartSpace().GetPlotArea().GetChartGroups())
        {
            chart.AddLegendEntries(this, this.context);
        }
    }

    /// <summary>
    /// Horizontal legends start with every entry in one row. While the widths plus gaps exceed the
    /// bounds, the column count is halved. Example with widths 30, 40, 50, spacing 10 and bounds
    /// 100: three columns give 110 + 40 = 150, which is too wide, so one column remains and
    /// rowCount becomes 2.
    /// </summary>
    private void BuildRows()
    {
        int rowCount = 1;
        float spacing = 0f;
        float[] widths;
        if (!this.IsVertical)
        {
            int columns = this.entries.Count;
            widths = this.GetColumnWidths(columns);
            float total = this.GetTotalWidth(widths);
            while (total + this.itemSpacing * (widths.Length + 1) > this.bounds.Size.Width && columns > 1)
            {
                columns /= 2;
                widths = this.GetColumnWidths(columns);
                total = this.GetTotalWidth(widths);
                rowCount++;
            }
            if (this.ManualLayout != null)
            {
                float width = this.bounds.Size.Width - total;
                // Under a manual layout, leftover width is spread over each column instead of
                // using the fixed spacing.
                spacing = width / this.entries.Count / rowCount;
            }
            else
            {
                spacing = this.itemSpacing;
            }
        }
        else
        {
            // Vertical legends use one column as wide as the widest entry, with no extra spacing.
            widths = this.GetColumnWidths(1);
        }
        // Entries are chunked row-major, so the last row may hold fewer columns.
        for (int start = 0; start < this.entries.Count; start += widths.Length)
        {
            RowLayout row = new RowLayout();
            this.rows.Add(row);
            for (int i = 0; i < widths.Length && start + i < this.entries.Count; i++)
            {
                ChartLayoutResult entry = (ChartLayoutResult)this.entries[start + i];
                row.AppendColumn(entry.Group, new SizeF(widths[i] + spacing, entry.Size.Height));
            }
        }
    }

    /// <summary>
    /// Column i takes the widest of entries i, i+columns, i+2·columns, matching the row-major
    /// chunking in BuildRows.
    /// </summary>
    private float[] GetColumnWidths(int columns)
    {
        float[] array = new float[columns];
        for (int i = 0; i < columns; i++)
        {
            for (int j = i; j < this.entries.Count; j += columns)
            {
                array[i] = Math.Max(array[i], ((ChartLayoutResult)this.entries[j]).Size.Width);
            }
        }
        return array;
    }

    private float GetTotalWidth(float[] widths)
    {
        float num = 0f;
        foreach (float width in widths)
        {
            num += width;
        }
        // One spacing is subtracted from the plain sum.
        return num - this.itemSpacing;
    }

    private void LayoutRows()
    {
        int fitted = 0;
        bool full = false;
        foreach (RowLayout row in this.rows)
        {
            // The width counts every row, even rows later dropped for lack of height.
            this.legendWidth = Math.Max(this.legendWidth, row.Size.Width);
            // Rows are taken in order until the first one that overflows; after that none are
            // added, even smaller ones.
            if (!full && this.legendHeight + row.Size.Height <= this.bounds.Height)
            {
                fitted++;
                this.legendHeight += row.Size.Height;
            }
            else
            {
                full = true;
            }
        }
        float spacing;
        if (this.ManualLayout == null)
        {
            // Example with spacing 8, two rows of 20 and a height of 100: 40 + 2·4 = 48 fits, so
            // each row gets 4 and the legend height is 48.
            float height = this.legendHeight + fitted * this.itemSpacing / 2f;
            if (height < this.bounds.Height)
            {
                spacing = this.itemSpacing / 2f;
                this.legendHeight = height;
            }
            else
            {
                // When half-spacing does not fit, the remaining height is split evenly and the
                // legend fills the bounds.
                spacing = (this.bounds.Height - this.legendHeight) / fitted;
                this.legendHeight = this.bounds.Height;
            }
        }
        else
        {
            spacing = (this.bounds.Height - this.legendHeight) / fitted;
            this.legendWidth = this.bounds.Width;
            this.legendHeight = this.bounds.Height;
        }
        float offset = 0f;
        for (int j = 0; j < fitted; j++)
        {
            RowLayout row = (RowLayout)this.rows[j];
            // Half the spacing goes above and half below each row. In the example above, the rows
            // start at 2 and 26, and the total is 48.
            offset += spacing / 2f;
            row.Shapes.SetParentElement(new TransformMatrix2());
            row.Shapes.Page.Translate(0f, offset);
            // Rows past the fitted count are never attached, so they do not render.
            this.legendElement.AddChild(row.Shapes);
            offset += row.Size.Height;
            offset += spacing / 2f;
        }
    }

    private void AddBackground()
    {
        RectangleF rectangleF = this.measurer.MeasureBounds(this.legendElement);
        // Grows the measured content symmetrically to the computed legend width and height,
        // keeping it centred.
        float num = this.EntryMaxWidth - rectangleF.Width;
        float num2 = this.ContentHeight - rectangleF.Height;
        rectangleF = new RectangleF(rectangleF.X - num / 2f, rectangleF.Y - num2 / 2f, rectangleF.Width + num, rectangleF.Height + num2);
        LineShape border = LineShape.FromRectangle(rectangleF);
        border.Apply(ChartFormatHelper.BuildSeriesRenderer(this.legend.GetShapeProperties(), this.context.StyleResolver().GetFillStyle(), 0, border));
        border.Apply(new Pen2(BrushElement.CreateEmpty()));
        LineShape fill = LineShape.FromRectangle(rectangleF);
        fill.Apply(ChartFormatHelper.BuildPlotElement(this.legend.GetShapeProperties(), this.context.StyleResolver().GetFillStyle(), 0));
        fill.Apply(BrushElement.CreateEmpty());
        // The first shape goes before the rows at index 0; the second is appended after them.
        this.legendElement.InsertChild(0, border);
        this.legendElement.AddChild(fill);
    }

    private void AddEntry(StateHolder entry, string text, TreeNode node)
    {
        ChartWorkbook style;
        if (entry == null)
        {
            style = this.legend.GetTextStyle();
        }
        else
        {
            style = entry.Engine;
        }
        // Each entry is measured against AvailableEntryWidth, so the orientation and layout mode
        // affect its size.
        ChartLayoutResult value = ChartLayoutResult.Create(text, style, this.legend.GetShapeProperties(), this.geometry, node, this.itemSpacing, this.AvailableEntryWidth, this.context);
        this.entries.Add(value);
    }

    internal LegendGeometry ChartModel
    {
        get
        {
            return this.geometry;
        }
    }

    internal float EntryMaxWidth
    {
        get
        {
            return this.legendWidth;
        }
    }

    internal float ContentHeight
    {
        get
        {
            return this.legendHeight;
        }
    }

    internal LegendPosition Position
    {
        get
        {
            if (this.legend != null)
            {
                return this.legend.GetPosition();
            }
            return LegendPosition.None;
        }
    }

    internal bool IsVisible
    {
        get
        {
            return this.legend != null && this.legend.IsShown();
        }
    }

    internal bool AllowOverlay
    {
        get
        {
            return this.allowOverlay;
        }
    }

    private DataLabelLayout ManualLayout
    {
        get
        {
            if (this.legend == null)
            {
                return null;
            }
            return this.legend.GetLayout();
        }
    }

    /// <summary>
    /// Assumes a legend exists. A manual layout or a Top/Bottom position makes the legend
    /// horizontal; all other positions stack vertically.
    /// </summary>
    private bool IsVertical
    {
        get
        {
            if (this.ManualLayout != null)
            {
                return false;
            }
            switch (this.legend.GetPosition())
            {
                case LegendPosition.Bottom:
                case LegendPosition.Top:
                    return false;
                default:
                    return true;
            }
        }
    }

    private float AvailableEntryWidth
    {
        get
        {
            if (this.ManualLayout != null)
            {
                return this.bounds.Width;
            }
            if (this.IsVertical)
            {
                // Example with plot width 600 and margin 10: vertical gives 220, horizontal gives
                // 580.
                return this.context.PlotSize().Width / 3f + 2f * this.context.StyleResolver().Margin;
            }
            return this.context.PlotSize().Width - 2f * this.context.StyleResolver().Margin;
        }
    }
}
