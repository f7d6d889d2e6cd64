using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
internal partial class LegendLayout
{
    private readonly ChartRenderContext context;

    private readonly float lineHeight;

    private readonly LegendModel legend;

    private readonly ArrayList rows;

    private readonly bool hasSingleEntry;

    private readonly RectangleF bounds;

    private float contentHeight;

    private int entryIndex;

    private PointF centerPoint;

    private PointF rightPoint;

    private PointF leftPoint;

    private RectangleF legendBounds;

    private float maxEntryWidth;

#if LANVODEX_015_LEGEND_NODE // built by 015 ChartLayout2/ChartLayout (not built) from the chart-space node ContainerElement (015 ContainerElement.cs on TreeNode2/ChartSettings, not built); nothing built constructs LegendLayout
    internal LegendLayout(ContainerElement container, ChartRenderContext renderContext, RectangleF area)
    {
        this.rows = new ArrayList();
        this.bounds = RectangleF.Empty;
        this.centerPoint = PointF.Empty;
        this.rightPoint = PointF.Empty;
        this.leftPoint = PointF.Empty;
        this.legendBounds = RectangleF.Empty;
        this.legend = container.Parent.adup();
        this.context = renderContext;
        this.alkn = new ChartSeriesElement();
        this.bounds = TextLayoutHelper.ComputeBounds(area, this.ManualLayout, this.context);
        // True only when there is exactly one chart and that chart has exactly one series.
        this.hasSingleEntry = container.Parent.aduq().alnq().Count == 1 && ((DmlChartBase)container.Parent.aduq().alnq()[0]).GetSeriesList().Count == 1;
        // Without a legend model a fresh default style still gives a usable line height.
        this.lineHeight = TextLayoutHelper.GetMinHeight(this.legend != null ? this.legend.Style : new ChartDocument2(), this.context, false);
        this.Initialize(container);
    }
#endif

    internal RectangleF LegendBounds
    {
        get
        {
            return this.legendBounds;
        }
    }

    internal PointF LeftPoint
    {
        get
        {
            return this.leftPoint;
        }
    }

    internal PointF RightPoint
    {
        get
        {
            return this.rightPoint;
        }
    }

    internal PointF CenterPoint
    {
        get
        {
            return this.centerPoint;
        }
    }

    internal float MaxEntryWidth
    {
        get
        {
            return this.maxEntryWidth;
        }
    }

    internal float ContentHeight
    {
        get
        {
            return this.contentHeight;
        }
    }

    internal LegendPosition Position
    {
        get
        {
            if (this.legend == null)
                return LegendPosition.None;

            return this.legend.Position2();
        }
    }

    internal bool IsOverlay
    {
        get
        {
            if (this.legend == null)
                return false;

            return this.legend.Visible2();
        }
    }

    internal bool HasSingleEntry
    {
        get
        {
            return this.hasSingleEntry;
        }
    }

    private PlotLayout ManualLayout
    {
        get
        {
            if (this.legend == null)
                return null;

            return this.legend.Layout2();
        }
    }

    private bool IsVertical
    {
        get
        {
            // A manual layout always flows entries horizontally and wraps them by width.
            if (this.ManualLayout != null)
                return false;

            switch (this.legend.Position2())
            {
                case LegendPosition.Bottom:
                case LegendPosition.Top:
                    return false;

                case LegendPosition.Left:
                case LegendPosition.Right:
                case LegendPosition.TopRight:
                    return true;
            }

            return true;
        }
    }

    private ShapeRow CurrentRow
    {
        get
        {
            // Created lazily so the first entry always has a row to go into.
            if (this.rows.Count == 0)
                this.rows.Add(new ShapeRow());

            return (ShapeRow)this.rows[this.rows.Count - 1];
        }
    }

    internal void BuildShapes()
    {
        this.alkn.Data = new TransformMatrix();
        // A manual layout pins the legend to the bounds origin. Otherwise the content block is
        // aligned to the edge named by Position and centred along that edge.
        if (this.ManualLayout != null)
        {
            this.alkn.Effect.ahbe(this.bounds.X, this.bounds.Y);
        }
        else
        {
            switch (this.Position)
            {
                case LegendPosition.Bottom:
                    this.alkn.Effect.ahbe(this.bounds.X + (this.bounds.Width - this.MaxEntryWidth) / 2f, this.bounds.Y + this.bounds.Height - this.ContentHeight);
                    break;
                case LegendPosition.Left:
                    this.alkn.Effect.ahbe(this.bounds.X, this.bounds.Y + (this.bounds.Height - this.ContentHeight) / 2f);
                    break;
                case LegendPosition.Right:
                    this.alkn.Effect.ahbe(this.bounds.X + this.bounds.Width - this.MaxEntryWidth, this.bounds.Y + (this.bounds.Height - this.ContentHeight) / 2f);
                    break;
                case LegendPosition.Top:
                    this.alkn.Effect.ahbe(this.bounds.X + (this.bounds.Width - this.MaxEntryWidth) / 2f, this.bounds.Y);
                    break;
                case LegendPosition.TopRight:
                    this.alkn.Effect.ahbe(this.bounds.X + this.bounds.Width - this.MaxEntryWidth, this.bounds.Y);
                    break;
            }
        }

        this.context.CurrentState().hvi(this.alkn);
    }

    internal void AddEntries(PathElement2 marker, string text)
    {
        // The index advances before the check, so skipped entries still consume their slot and
        // later entries stay matched to their state.
        SeriesState entry = this.legend.GetEntry(this.entryIndex);
        this.entryIndex++;
        if (entry != null && entry.Visible)
            return;

        this.AddEntry(entry, text, marker);
    }

#if LANVODEX_015_LEGEND_NODE // built by 015 ChartLayout2/ChartLayout (not built) from the chart-space node ContainerElement (015 ContainerElement.cs on TreeNode2/ChartSettings, not built); nothing built constructs LegendLayout
    /// <summary>
    /// The order matters: labels are placed after legendBounds, so markers are sized first, and the
    /// background needs the final MaxEntryWidth and ContentHeight, so it comes after the rows are
    /// arranged.
    /// </summary>
    private void Initialize(ContainerElement container)
    {
        if (this.legend == null)
            return;

        this.ComputeMarkerBounds(container);
        this.CollectEntries(container);
        this.ArrangeRows();
        this.AddBackground();
    }

    private void CollectEntries(ContainerElement container)
    {
        foreach (DmlChartBase chart in container.Parent.aduq().alnq())
        {
            chart.RenderSeries(this, this.context);
        }
    }
#endif

    private void ArrangeRows()
    {
        foreach (ShapeRow row in this.rows)
        {
            this.maxEntryWidth = Math.Max(this.maxEntryWidth, row.Size.Width);
            this.contentHeight = this.contentHeight + row.Size.Height;
        }

        // With a manual layout, spare height is shared equally between the rows, half above and
        // half below each one. For example, bounds 100 high holding 60 of content in 4 rows gives
        // a spacing of 10, so there is a 5 gap around each row.
        float spacing = 0f;
        if (this.ManualLayout != null)
        {
            if (this.bounds.Height > this.contentHeight)
                spacing = (this.bounds.Height - this.contentHeight) / this.rows.Count;

            // With a manual layout the legend takes the full manual box, so the background and
            // placement use the bounds rather than the measured content.
            this.maxEntryWidth = this.bounds.Width;
            this.contentHeight = this.bounds.Height;
        }

        float offset = 0f;
        foreach (ShapeRow row in this.rows)
        {
            offset += spacing / 2f;
            row.Shapes.Data = new TransformMatrix();
            row.Shapes.Effect.ahbe(0f, offset);
            this.alkn.hvi(row.Shapes);
            offset = offset + row.Size.Height;
            offset += spacing / 2f;
        }
    }

    private void AddBackground()
    {
        RectangleF rect = new RectangleF(0f, 0f, this.MaxEntryWidth, this.ContentHeight);
        PathGeometry2 background = PathGeometry2.FromRect2(rect);
        TextLayoutHelper.AddSeriesItems(background, this.legend.Format2(), this.context.StyleResolver().nja(), 0);
        // Inserted at index 0 so the background is drawn beneath the rows added earlier.
        this.alkn.hvg(0, background);
    }

    private void AddEntry(SeriesState entry, string text, PathElement2 marker)
    {
        ChartSeriesElement element = new ChartSeriesElement();
        TextElement5 label = this.CreateLabel(entry, text);
        element.hvi(marker);
        element.hvi(label);
        SizeF size = this.MeasureEntry(label);
        ShapeRow row = this.GetRow(size);
        row.AddShape(element, size);
    }

    private ShapeRow GetRow(SizeF size)
    {
        // The trailing line-height padding is left out of the fit test, so the last entry on a row
        // may reach into it.
        float width = this.CurrentRow.Size.Width + size.Width - this.lineHeight;
        // A vertical legend puts every entry on its own row. A horizontal one wraps only when the
        // row already holds something, so an oversized entry still gets placed.
        if (this.IsVertical || (!this.CurrentRow.Size.IsEmpty && width > this.bounds.Size.Width))
            this.rows.Add(new ShapeRow());

        return this.CurrentRow;
    }

    private TextElement5 CreateLabel(SeriesState entry, string text)
    {
        ChartDocument2 style = entry == null ? this.legend.Style() : entry.Detail;
        float height = TextLayoutHelper.GetMinHeight(style, this.context, false);
        // The label starts a quarter line height past the marker's right edge. It is centred
        // vertically against the line height, so a taller label gets a negative Y.
        PointF location = new PointF(this.legendBounds.X + this.legendBounds.Width + this.lineHeight / 4f, (this.lineHeight - height) / 2f);
        return TextLayoutHelper.BuildLayoutItem(text, location, style, this.context, false);
    }

    /// <summary>
    /// The width adds one line height of trailing space after the label. The height takes the
    /// taller of line and label, plus half a line of gap. For example, a label at X 9, 30 wide and
    /// 8 high, with a line height of 10, measures 49 x 15.
    /// </summary>
    private SizeF MeasureEntry(TextElement5 label)
    {
        float height = Math.Max(this.lineHeight, label.Frame().Height);
        return new SizeF(label.Location().X + label.Frame().Width + this.lineHeight, height + this.lineHeight / 2f);
    }

#if LANVODEX_015_LEGEND_NODE // built by 015 ChartLayout2/ChartLayout (not built) from the chart-space node ContainerElement (015 ContainerElement.cs on TreeNode2/ChartSettings, not built); nothing built constructs LegendLayout
    /// <summary>
    /// The marker takes 60% of the line height, with a 40% inset. For example, a line height of 10
    /// gives a 6 x 6 box at (4, 4).
    /// </summary>
    private void ComputeMarkerBounds(ContainerElement container)
    {
        float width = this.lineHeight * 0.6f;
        float height = width;
        float top = this.lineHeight * 0.4f;
        float left = top;
        // Every chart overwrites the width, so the last matching chart decides it. Line, scatter
        // and unfilled radar charts get a marker two line heights wide, so a 10-high line gives a
        // width of 20.
        foreach (DmlChartBase chart in container.Parent.aduq().alnq())
        {
            switch (chart.GetChartType())
            {
                case DmlChartType.LineChart:
                case DmlChartType.Line3DChart:
                case DmlChartType.ScatterChart:
                    width = this.lineHeight * 2f;
                    break;

                case DmlChartType.RadarChart:
                    if (((RadarChartModel)chart).Style != RadarStyle.Filled)
                        width = this.lineHeight * 2f;
                    break;
            }
        }

        this.legendBounds = new RectangleF(left, top, width, height);
        // LeftPoint, RightPoint and CenterPoint all sit on the vertical middle of the marker box.
        float middle = top + height / 2f;
        this.leftPoint = new PointF(left, middle);
        this.rightPoint = new PointF(left + width, middle);
        this.centerPoint = new PointF(left + width / 2f, middle);
    }
#endif
}
