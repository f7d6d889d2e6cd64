/*
 * Builds a chart scene by reserving margins inside the frame's plot size, then placing the title,
 * legend and axis titles in those margins. Four offset fields hold the space used on each side.
 * Every layout step reads the plot rectangle from the current offsets, so each step sees only the
 * space that earlier steps left free. Clip state and style state are pushed and popped in matched
 * pairs around the work. The finished elements are added to the frame's current state, which
 * CreateRenderedChart returns.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Collections;
using System.Drawing;

/// <summary>
/// Lays out items in a given chart.
/// </summary>
internal class ChartLayoutBuilder
{
    private ChartLayoutBuilder(ChartSpace chart, ChartContext2 frame)
    {
        this.chart = chart;
        this.frame = frame;
    }

    /// <summary>
    /// For example, with a plot width of 400, a spacing of 5 and a 60-wide legend on the right,
    /// left is 5 and right is 5 + 60 + 5 = 70, giving 400 - 75 = 325.
    /// </summary>
    private float GetAvailableWidth()
    {
        return this.frame.PlotSize().Width - (this.leftOffset + this.rightOffset);
    }

    private float GetAvailableHeight()
    {
        return this.frame.PlotSize().Height - (this.topOffset + this.bottomOffset);
    }

    /// <summary>
    /// Lays out items in a given chart.
    /// </summary>
    /// <param name="chart">Chart to build.</param>
    /// <param name="chartFrame">chart frame area</param>
    internal static SceneElement CreateRenderedChart(ChartSpace chart, ChartContext2 chartFrame)
    {
        ChartLayoutBuilder helper = new ChartLayoutBuilder(chart, chartFrame);
        // Layout must finish before CurrentState is read, because Layout pops the clip state it
        // pushed. The scene returned is therefore the state beneath that clip node.
        helper.Layout();

        return chartFrame.CurrentState();
    }

    /// <summary>
    /// Lays out items in a given chart.
    /// </summary>
    private void Layout()
    {
        // This chart style stays on the stack for all drawing in Layout and is popped last, after
        // the user-shape style pushed inside it has been popped.
        this.frame.DataSet().GetStyleStack().Push(this.chart.GetChartStyle());

        // This runs before any offsets are added, so the background fills the whole plot size
        // rather than the reduced rectangle.
        this.DrawPlotAreaBackground();
        this.LayoutPlotArea();
        // The plot area is drawn first, so the legend, titles and user shapes added after it sit
        // above it in the scene.
        this.plotArea.Render();
        this.legend.AddToScene();
        this.title.AddToScene();

        foreach (TitleLayout axisTitle in this.axisTitles)
        {
            axisTitle.AddToScene();
        }

        // User shapes are added while the clip node is still current, so they share its clipped
        // state. RestoreState then pops that node.
        this.RenderUserShapes();
        this.RestoreState();
        this.frame.DataSet().GetStyleStack().Pop();
    }

    private void LayoutPlotArea()
    {
        DocumentNode clipNode = new DocumentNode();
        // All offsets are still zero here, so the clip covers the full plot size before any
        // spacing or margins are taken away.
        clipNode.SetHandle(ScenePath.FromRectangleSegment(this.GetPlotRectangle()));
        this.frame.PushState(clipNode);

        this.AddSpacing();
        // The order matters: the title is sized against the rectangle before the legend shrinks
        // it, and the legend before the axis titles. The plot area then gets whatever space is
        // left.
        this.title = this.LayoutTitle(this.chart.GetChart());
        this.legend = this.LayoutLegend();
        this.LayoutAxisTitles();
        this.plotArea = new PlotAreaLayout(this.chart.GetChart().GetPlotArea(), this.frame, this.GetPlotRectangle());
    }

    private void RestoreState()
    {
        this.frame.PopState();
    }

    private void RenderUserShapes()
    {
        this.frame.DataSet().GetStyleStack().Push(this.chart.GetUserShapesStyle());

        RenderCanvas canvas = new RenderCanvas(this.frame.DataSet());

        foreach (ChartUserShape userShape in this.chart.GetUserShapes())
        {
            this.frame.CurrentState().Add3(userShape.Shape().Render(canvas));
        }

        this.frame.DataSet().GetStyleStack().Pop();
    }

    private TitleLayout LayoutTitle(ChartItem item)
    {
        // The title is measured against the current free rectangle. Any space it reserves is its
        // width or height plus one spacing, added on the side given by its position.
        TitleLayout result = new TitleLayout(item, this.frame, this.GetPlotRectangle());

        if (!result.HasTitle() && result.Height() > 0f)
        {
            switch (result.Position())
            {
                case TitlePosition.Left:
                    this.leftOffset += result.Width() + this.frame.StyleResolver().Spacing;
                    break;

                case TitlePosition.Right:
                    this.rightOffset += result.Width() + this.frame.StyleResolver().Spacing;
                    break;

                case TitlePosition.Top:
                    this.topOffset += result.Height() + this.frame.StyleResolver().Spacing;
                    break;

                case TitlePosition.Bottom:
                    this.bottomOffset += result.Height() + this.frame.StyleResolver().Spacing;
                    break;
            }
        }

        return result;
    }

    private void LayoutAxisTitles()
    {
        // Axes are split into two groups. Titles for vertical axes are laid out first, against the
        // rectangle before horizontal axis titles reduce it.
        ArrayList shiftedAxes = new ArrayList();
        ArrayList otherAxes = new ArrayList();

        foreach (DictionaryEntry entry in this.chart.GetChart().GetPlotArea().GetAxes())
        {
            ChartAxis axis = (ChartAxis)entry.Value;

            if (axis.IsVertical())
            {
                shiftedAxes.Add(axis);
            }
            else
            {
                otherAxes.Add(axis);
            }
        }

        ArrayList shiftedTitles = new ArrayList();

        foreach (ChartAxis axis in shiftedAxes)
        {
            shiftedTitles.Add(this.LayoutTitle(axis));
        }

        float top = this.topOffset;
        float bottom = this.bottomOffset;

        foreach (ChartAxis axis in otherAxes)
        {
            this.axisTitles.Add(this.LayoutTitle(axis));
        }

        // The shift is the top margin gained from horizontal axis titles minus the bottom margin
        // they gained. For example, a bottom title adding 20 and nothing added at the top gives 0
        // - 20 = -20. That value is passed as the y offset to every vertical title.
        float shift = this.topOffset - top - (this.bottomOffset - bottom);

        foreach (TitleLayout titleLayout in shiftedTitles)
        {
            titleLayout.DrawAt(0.0f, shift);
            this.axisTitles.Add(titleLayout);
        }
    }

    /// <summary>
    /// Lays out the legend to the left/right/bottom/top of the plot area.
    /// </summary>
    private ChartContext LayoutLegend()
    {
        ChartContext result = new ChartContext(this.chart, this.frame, this.GetPlotRectangle());

        // An overlay legend reserves no margin and is drawn over the plot area.
        if (!result.IsOverlay())
        {
            LegendPosition position = result.Position();

            switch (position)
            {
                case LegendPosition.Left:
                    this.leftOffset += result.Width() + this.frame.StyleResolver().Spacing;
                    break;
                case LegendPosition.Bottom:
                    this.bottomOffset += result.Height() + this.frame.StyleResolver().Spacing;
                    break;
                case LegendPosition.Right:
                // A top-right legend takes space from the right margin, not the top.
                case LegendPosition.TopRight:
                    this.rightOffset += result.Width() + this.frame.StyleResolver().Spacing;
                    break;
                case LegendPosition.Top:
                    this.topOffset += result.Height() + this.frame.StyleResolver().Spacing;
                    break;
                // Any other position reserves no margin.
                default:
                    break;
            }
        }

        return result;
    }

    private void DrawPlotAreaBackground()
    {
        ScenePath path = ScenePath.FromRectangleSegment(this.GetPlotRectangle());
        ChartDrawingUtil.AppendElements(path, this.chart.GetPlotAreaShapeProperties(), (ThemedShapeBase)this.frame.StyleResolver().GetPlotAreaStyle(), 0);
        this.frame.CurrentState().Add3(path);
    }

    private RectangleF GetPlotRectangle()
    {
        return new RectangleF(this.leftOffset, this.topOffset, this.GetAvailableWidth(), this.GetAvailableHeight());
    }

    private void AddSpacing()
    {
        // One spacing unit is added on all four sides before the title, legend or axis titles
        // reserve anything, so an empty chart still keeps this border.
        this.leftOffset += this.frame.StyleResolver().Spacing;
        this.topOffset += this.frame.StyleResolver().Spacing;
        this.rightOffset += this.frame.StyleResolver().Spacing;
        this.bottomOffset += this.frame.StyleResolver().Spacing;
    }

    private readonly ChartSpace chart;
    private readonly ChartContext2 frame;

    /// <summary>
    /// These offsets start at zero and only grow during layout, so the plot rectangle can only
    /// shrink as items are placed.
    /// </summary>
    private float bottomOffset;
    private TitleLayout title;
    private float leftOffset;
    private ChartContext legend;
    private PlotAreaLayout plotArea;
    private float rightOffset;
    private float topOffset;

    /// <summary>
    /// Horizontal axis titles are added before vertical ones. Each title is added to the scene in
    /// that order.
    /// </summary>
    private readonly ArrayList axisTitles = new ArrayList();
}
