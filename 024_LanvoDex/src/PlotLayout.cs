/*
 * Lays out and draws one chart onto a canvas held by the render context, whose root collects the
 * output. Four margins, all starting at zero, grow as padding, the chart title, the legend and the
 * axis titles each reserve space. The current plot rectangle is always the canvas size minus these
 * margins, so the order in which elements are added decides how much room each later element is
 * measured against. The plot area is built last, from whatever space remains. Create makes the
 * layout, runs the whole pass and returns the context's root element.
 */
using System.Collections;
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Ooxml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Ooxml;
using LanvoDex.General.Paper.Main;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Drawing;
internal class PlotLayout
{
    /// <summary>
    /// chartTitle, legend and plotArea are only assigned in ArrangeElements, which Run calls before
    /// any of their Draw calls.
    /// </summary>
    private ChartSpace chart;
    private RenderContext3 context;
    private TitleElement chartTitle;
    private LegendElement legend;
    private PlotAreaElement plotArea;
    private PlotLayout(ChartSpace chart, RenderContext3 context)
    {
        this.chart = chart;
        this.context = context;
    }
    internal static ContentElement Create(ChartSpace chart, RenderContext3 context)
    {
        PlotLayout layout = new PlotLayout(chart, context);
        layout.Run();
        return context.Root();
    }
    /// <summary>
    /// Holds the title elements for the axes and their unit labels. Primary-axis titles are added
    /// first and secondary-axis titles after them.
    /// </summary>
    private ArrayList axisTitles = new System.Collections.ArrayList();
    /// <summary>
    /// Each margin is reserved space in canvas units. A margin only ever grows, and PlotWidth and
    /// PlotHeight subtract these margins from the canvas size.
    /// </summary>
    private float left;
    private float right;
    private float top;
    private float bottom;
    /// <summary>
    /// fullBounds is captured before any margin is reserved, so it spans the whole canvas from
    /// (0,0). Elements with a manual layout are placed against it.
    /// </summary>
    private RectangleF fullBounds;
    private void Run()
    {
        context.Canvas().Tags().Begin(chart.Name());
        // The background is drawn before ArrangeElements while every margin is still zero, so it
        // covers the full canvas.
        DrawBackground();
        ArrangeElements();
        plotArea.Draw();
        legend.Draw();
        chartTitle.Draw();
        foreach (TitleElement title in axisTitles)
        {
            title.Draw();
        }
        DrawUserShapes();
        Finish();
        context.Canvas().Tags().End();
    }
    private void ArrangeElements()
    {
        ShapeGroup2 clip = new ShapeGroup2();
        // The clip and fullBounds are both taken before ApplyPadding, so they cover the whole
        // canvas.
        fullBounds = GetPlotBounds();
        clip.Add(PdfPath2.FromRectangle(GetPlotBounds()));
        context.SetClip(clip);
        // On a 400x300 canvas with padding 5, the plot bounds become (5, 5, 390, 290) before the
        // title is added.
        ApplyPadding();
        chartTitle = AddTitle(chart.Frame());
        legend = AddLegend();
        AddAxisTitles();
        // The plot area is created only after the title, the legend and the axis titles have all
        // reserved their margins.
        plotArea = new PlotAreaElement(chart.Frame(), context, GetPlotBounds());
    }
    private void Finish()
    {
        context.Flush();
    }
    private void DrawUserShapes()
    {
        context.Canvas().Tags().Begin(chart.Footer());
        // One metrics object, built on the canvas, is shared by every user shape that is rendered.
        FontMetrics2 metrics = new FontMetrics2(context.Canvas());
        foreach (DataPoint point in chart.Items())
        {
            PointF from, to;
            // A relative anchor is a fraction of the canvas size. For example, From (0.25, 0.5) on
            // a 400x300 canvas maps to (100, 150).
            if (point.Mode() == AnchorMode.Absolute)
            {
                from = point.From();
            }
            else
            {
                from = new PointF(point.From().X * context.Size().Width, point.From().Y * context.Size().Height);
            }
            if (point.Mode() == AnchorMode.Absolute)
            {
                to = point.To();
            }
            else
            {
                to = new PointF(point.To().X * context.Size().Width, point.To().Y * context.Size().Height);
            }
            PointF corner = to;
            // Absolute differences make the box size independent of which corner comes first,
            // while from is still the corner the shape is moved to.
            float width = Math.Abs(corner.X - from.X);
            float height = Math.Abs(corner.Y - from.Y);
            Element2 shape = point.Shape().ResolveLayout();
            // The shape is stretched to fill the anchor box. For example, a shape 50 units wide in
            // a box 100 units wide is scaled by 2.
            shape.Scale(width / shape.Width(), height / shape.Height());
            // The translation moves the shape's own X,Y onto the from corner.
            shape.Translate(from.X - (float)shape.X(), from.Y - (float)shape.Y());
            context.Root().Add(point.Shape().Render(metrics));
        }
        context.Canvas().Tags().End();
    }
    private TitleElement AddTitle(IContentBlock block)
    {
        TitleElement title = null;
        // A block with no content, or with a manual layout, is measured against the full canvas.
        // Any other block is measured against the plot bounds as they stand now.
        if (block.Content() == null || block.Content().Layout() != null)
        {
            title = new TitleElement(block, context, fullBounds);
        }
        else
        {
            title = new TitleElement(block, context, GetPlotBounds());
        }
        // An overlay title, or one with no positive height, reserves no margin.
        if (title.IsOverlay() || !(title.Height() > 0f))
        {
            return title;
        }
        switch (title.Position())
        {
            case TitlePosition.Top:
            case TitlePosition.TopRight:
                // For example, a top title 20 units high with padding 5 adds 25 to top.
                top += title.Height() + context.Theme().Padding;
                break;
            case TitlePosition.Bottom:
            case TitlePosition.BottomRight:
                bottom += title.Height() + context.Theme().Padding;
                break;
            case TitlePosition.Left:
            case TitlePosition.LeftTop:
                // Left and right positions reserve the title's width, while top and bottom
                // positions reserve its height.
                left += title.Width() + context.Theme().Padding;
                break;
            case TitlePosition.Right:
            case TitlePosition.RightTop:
                right += title.Width() + context.Theme().Padding;
                break;
        }
        return title;
    }
    private void AddAxisTitles()
    {
        ArrayList secondaryAxes = new ArrayList();
        ArrayList primaryAxes = new System.Collections.ArrayList();
        foreach (ChartAxis axis in chart.Frame().PlotArea().AxisSet().Axes())
        {
            if (axis.IsSecondary())
            {
                secondaryAxes.Add(axis);
            }
            else
            {
                primaryAxes.Add(axis);
            }
        }
        ArrayList secondaryTitles = new System.Collections.ArrayList();
        // If any secondary axis has a manual layout, none of the secondary titles are shifted
        // further down.
        bool manualLayout = false;
        // Secondary titles are created first, so they are measured before the primary titles
        // shrink the plot bounds.
        foreach (ChartAxis axis in secondaryAxes)
        {
            if (axis.Placement() != null && axis.Placement().Layout() != null)
            {
                manualLayout = true;
            }
            secondaryTitles.Add(AddTitle(axis));
            if (axis.UnitsLabel() != null)
            {
                secondaryTitles.Add(AddTitle(axis.UnitsLabel()));
            }
        }
        // top and bottom are recorded here so the space reserved by the primary titles alone can
        // be measured afterwards.
        float topBefore = top;
        float bottomBefore = bottom;
        foreach (ChartAxis axis in primaryAxes)
        {
            axisTitles.Add(AddTitle(axis));
            if (axis.UnitsLabel() != null)
            {
                axisTitles.Add(AddTitle(axis.UnitsLabel()));
            }
        }
        // For example, if the primary titles add 25 to top and nothing to bottom, shift is 25 and
        // each secondary title is offset vertically by 25.
        float shift = top - topBefore - (bottom - bottomBefore);
        foreach (TitleElement title in secondaryTitles)
        {
            if (!manualLayout)
            {
                title.Offset(0f, shift);
            }
            axisTitles.Add(title);
        }
    }
    private LegendElement AddLegend()
    {
        LegendElement result = null;
        // This follows the same rule as AddTitle: a missing legend or one with a manual layout is
        // measured against the full canvas.
        if (chart.Frame().Legend() == null || chart.Frame().Legend().Layout() != null)
        {
            result = new LegendElement(chart, context, fullBounds);
        }
        else
        {
            result = new LegendElement(chart, context, GetPlotBounds());
        }
        // An overlay legend draws over the plot without reserving any margin.
        if (result.IsOverlay())
        {
            return result;
        }
        switch (result.Position())
        {
            case LegendPosition.None:
                break;
            case LegendPosition.Bottom:
                bottom += result.Height() + context.Theme().Padding;
                break;
            case LegendPosition.Left:
                left += result.Width() + context.Theme().Padding;
                break;
            case LegendPosition.Right:
                right += result.Width() + context.Theme().Padding;
                break;
            case LegendPosition.Top:
                top += result.Height() + context.Theme().Padding;
                break;
            // Unlike a TopRight title, which reserves space at the top, a TopRight legend reserves
            // its width on the right.
            case LegendPosition.TopRight:
                right += result.Width() + context.Theme().Padding;
                break;
        }
        return result;
    }
    private void DrawBackground()
    {
        PdfPath2 background = PdfPath2.FromRectangle(GetPlotBounds());
        ChartGeometry.ApplyStyle(background, chart.Style(), (IBrushStyle)null, context.Theme().BackgroundFill(), 0);
        context.Root().Add(background);
    }
    private RectangleF GetPlotBounds()
    {
        // The bounds are recomputed from the current margins on every call, so their result
        // depends on how far the layout has progressed.
        return new RectangleF(left, top, PlotWidth, PlotHeight);
    }
    private void ApplyPadding()
    {
        left += context.Theme().Padding;
        top += context.Theme().Padding;
        right += context.Theme().Padding;
        bottom += context.Theme().Padding;
    }
    private float PlotWidth
    {
        get { return context.Size().Width - (left + right); }
    }
    private float PlotHeight
    {
        get { return context.Size().Height - (top + bottom); }
    }
}
