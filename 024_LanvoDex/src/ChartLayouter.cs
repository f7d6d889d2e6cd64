/// <summary>
/// Lays out and renders one chart element into a ChartContext, and Create returns the context's
/// node tree. Layout first draws the background over the full context area. Arrange then reserves
/// space: uniform padding first, then the chart title, the legend and the axis titles each widen
/// the margin on their side, and the plot area gets whatever rectangle remains. After that the plot
/// area, legend, chart title, axis titles and anchored shapes render in that order. The four margin
/// fields are the shared state: each GetPlotRectangle call reflects the margins added so far, so
/// call order decides each part's box.
/// </summary>
internal class ChartLayouter
{
    private ChartElement2 chartElement;

    private ChartContext context;

    private ChartTitleLayout chartTitle;

    private GroupContext legend;

    private PlotArea2 plotArea;

    /// <summary>
    /// Axis title layouts in render order: titles of axes whose uzq() is false come first, then the
    /// others.
    /// </summary>
    private System.Collections.ArrayList titles;

    /// <summary>
    /// All four margins start at zero and only grow during Arrange; each increase shrinks
    /// GetPlotRectangle on that side.
    /// </summary>
    private float leftMargin;

    private float rightMargin;

    private float topMargin;

    private float bottomMargin;

    /// <summary>
    /// The whole context area, captured before padding; titles and legends that take the first
    /// branch in CreateTitleLayout or CreateLegend are placed against it.
    /// </summary>
    private System.Drawing.RectangleF chartBounds;

    private ChartLayouter(ChartElement2 element, ChartContext chartContext)
        : base()
    {
        this.titles = new System.Collections.ArrayList();
        this.chartElement = element;
        this.context = chartContext;
    }

    /// <summary>
    /// Runs the whole layout once on a fresh instance, so margin state never carries over between
    /// charts; the result is whatever Layout added to chartContext.ahlp().
    /// </summary>
    internal static TreeNode Create(ChartElement2 element, ChartContext chartContext)
    {
        ChartLayouter layouter = new ChartLayouter(element, chartContext);

        layouter.Layout();

        return chartContext.ahlp();
    }

    private void Layout()
    {
        // This call and the argument-less one at the end of Layout bracket everything rendered
        // here; RenderShapes nests the same pair around its shapes.
        this.context.ahlr().__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e((this.chartElement.ouw()));

        // Runs before Arrange, while every margin is still zero, so the background spans the full
        // context size.
        this.RenderBackground();
        this.Arrange();
        // PlotArea2 was built last in Arrange, so it already holds the rectangle left after every
        // margin was reserved.
        this.plotArea.Render();
        this.legend.aqjv();
        this.chartTitle.AddToContext();

        System.Collections.IEnumerator titleEnumerator = this.titles.GetEnumerator();

        try
        {
            while (titleEnumerator.MoveNext())
            {
                ChartTitleLayout title = (ChartTitleLayout)titleEnumerator.Current;

                title.AddToContext();
            }
        }
        finally
        {
            if (titleEnumerator is System.IDisposable)
                (titleEnumerator as System.IDisposable).Dispose();
        }

        // Shapes are added after all chart parts, so they come last in the node tree.
        this.RenderShapes();
        this.Finish();
        this.context.ahlr().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c();
    }

    private void Arrange()
    {
        // Its style is built from the unpadded full area, the same rectangle the background uses.
        LayoutElement2 element = new LayoutElement2();

        this.chartBounds = this.GetPlotRectangle();

        element.SetElementStyle(LineShape.__n1253e9373e781b7500266caa(this.GetPlotRectangle()));
        this.context.ahlo(element);
        // Padding comes after chartBounds is captured, so chartBounds stays the full area while
        // every later plot rectangle is inset by ovw on each side.
        this.ApplyPadding();
        // Title, legend, then axis titles: each reads the plot rectangle already shrunk by the
        // ones before, so reordering these calls moves every part.
        this.chartTitle = this.CreateTitleLayout((TitleSource)this.chartElement.oux());
        this.legend = this.CreateLegend();
        this.LayoutAxisTitles();
        // Built last, once all margins are final. Example: a 500 by 400 area with padding 10 and a
        // 30-high top title with a 10 gap gives margins 10, 50, 10, 10 and a plot rectangle of
        // (10, 50, 480, 340).
        this.plotArea = new PlotArea2(this.chartElement.oux(), this.context, this.GetPlotRectangle());

    }

    private void Finish()
    {
        this.context.ahly();
    }

    private void RenderShapes()
    {
        this.context.ahlr().__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e((this.chartElement.ovj()));

        RenderContext2 renderContext = new RenderContext2(this.context.ahlr());

        System.Collections.IEnumerator anchorEnumerator = this.chartElement.ovk().GetEnumerator();

        try
        {
            while (anchorEnumerator.MoveNext())
            {
                DataPoint2 anchor = (DataPoint2)anchorEnumerator.Current;

                System.Drawing.PointF from;

                // When alcp() is 0 the points are used as they stand; any other value scales them
                // by the context size, so (0.25, 0.5) in a 400 by 300 area becomes (100, 150).
                if (anchor.alcp() == 0)
                {
                    from = anchor.alcq();
                }
                else
                {
                    from = new System.Drawing.PointF(anchor.alcq().X * this.context.ahlt().Width, anchor.alcq().Y
                        *  this.context.ahlt().Height);
                }

                System.Drawing.PointF to;

                if (anchor.alcp() == 0)
                {
                    to = anchor.alcr();
                }
                else
                {
                    to = new System.Drawing.PointF(anchor.alcr().X * this.context.ahlt().Width,
                        anchor.alcr().Y *  this.context.ahlt().Height);
                }

                System.Drawing.PointF end = to;
                // Absolute differences keep the size positive whichever of the two points is
                // larger.
                float width = System.Math.Abs(end.X - from.X);
                float height = System.Math.Abs(end.Y - from.Y);
                GraphicElement graphic = anchor.alcs().__ne629fa6598d732768f7c726b();

                // The factors stretch the graphic to exactly width by height; the translation then
                // reads X and Y as they are after scaling, so its origin lands on from.
                graphic.Scale(width / graphic.Width, height / graphic.Height);
                graphic.Translate(from.X - (float)graphic.X, from.Y - (float)graphic.Y);

                // Each shape is converted through renderContext and added to the same node tree as
                // the chart parts.
                this.context.ahlp().Add3(anchor.alcs().__ne7f6c011776e8db7cd330b54(renderContext));
            }
        }
        finally
        {
            if (anchorEnumerator is System.IDisposable)
                (anchorEnumerator as System.IDisposable).Dispose();
        }

        this.context.ahlr().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c();
    }

    private ChartTitleLayout CreateTitleLayout(TitleSource source)
    {
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition position;

        ChartTitleLayout title = null;

        // A source whose __n4b227777d4dd1fc61c6f884f() is null, or whose oxy() is set, is placed
        // against the full chartBounds; otherwise against the plot rectangle as shrunk so far.
        if (source.__n4b227777d4dd1fc61c6f884f() == null || source.__n4b227777d4dd1fc61c6f884f().oxy() != null)
        {
            title = new ChartTitleLayout(source, this.context, this.chartBounds);
        }
        else
        {
            title = new ChartTitleLayout(source, this.context, this.GetPlotRectangle());
        }

        // Space is reserved only when HasTitle() is false and the height is positive. Top and
        // bottom positions add the height, left and right positions add the width, each plus the
        // ovw gap; for example, topMargin 10, height 24 and gap 10 give 44. Positions without a
        // case reserve nothing.
        if (!title.HasTitle() && title.TitleHeight() > 0f)
        {
            position = title.TitlePosition();

            switch (position)
            {
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Top:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.TopRight:
                    this.topMargin = this.topMargin + title.TitleHeight() + this.context.ahlq().ovw;
                    break;
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Bottom:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.BottomRight:
                    this.bottomMargin = this.bottomMargin + title.TitleHeight() + this.context.ahlq().ovw;
                    break;
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Left:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.LeftTop:
                    this.leftMargin = this.leftMargin + title.TitleWidth() + this.context.ahlq().ovw;
                    break;
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Right:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.RightTop:
                    this.rightMargin = this.rightMargin + title.TitleWidth() + this.context.ahlq().ovw;
                    break;
            }
        }

        return title;
    }

    private void LayoutAxisTitles()
    {
        System.Collections.ArrayList deferredAxes = new System.Collections.ArrayList();
        System.Collections.ArrayList directAxes = new System.Collections.ArrayList();

        // Axes are split by uzq(): false goes to directAxes, true to deferredAxes.
        System.Collections.IEnumerator axisEnumerator = this.chartElement.oux().ahmv().aqni().aout()
.GetEnumerator();

        try
        {
            while (axisEnumerator.MoveNext())
            {
                ChartAxis axis = (ChartAxis)axisEnumerator.Current;

                if (axis.uzq() == false)
                {
                    directAxes.Add(axis);
                }
                else
                {
                    deferredAxes.Add(axis);
                }
            }
        }
        finally
        {
            if (axisEnumerator is System.IDisposable)
                (axisEnumerator as System.IDisposable).Dispose();
        }

        System.Collections.ArrayList deferredTitles = new System.Collections.ArrayList();

        // Set as soon as any deferred axis has a __n4b227777d4dd1fc61c6f884f() with a non-null
        // oxy(); after that no deferred title is shifted.
        bool keepPositions = false;
        System.Collections.IEnumerator deferredEnumerator = deferredAxes.GetEnumerator();

        try
        {
            while (deferredEnumerator.MoveNext())
            {
                ChartAxis axis = (ChartAxis)deferredEnumerator.Current;

                if (axis.__n4b227777d4dd1fc61c6f884f() != null && axis.__n4b227777d4dd1fc61c6f884f().oxy() != null)
                {
                    keepPositions = true;
                }

                // Deferred titles are created first, against the plot rectangle before direct
                // titles take their space, and are held back from titles until the end. An axis's
                // own title comes before the one from uyx().
                deferredTitles.Add(this.CreateTitleLayout((TitleSource)axis));

                if (axis.uyx() != null)
                {
                    deferredTitles.Add(this.CreateTitleLayout((TitleSource)axis.uyx()));
                }
            }
        }
        finally
        {
            if (deferredEnumerator is System.IDisposable)
                (deferredEnumerator as System.IDisposable).Dispose();
        }

        // These snapshots are taken after the deferred titles, so the offset below counts only
        // growth caused by direct titles.
        float topBefore = topMargin;
        float bottomBefore = bottomMargin;

        System.Collections.IEnumerator directEnumerator = directAxes.GetEnumerator();

        try
        {
            while (directEnumerator.MoveNext())
            {
                ChartAxis axis = (ChartAxis)directEnumerator.Current;

                this.titles.Add(this.CreateTitleLayout((TitleSource)axis));

                if (axis.uyx() != null)
                {
                    this.titles.Add(this.CreateTitleLayout((TitleSource)axis.uyx()));
                }
            }
        }
        finally
        {
            if (directEnumerator is System.IDisposable)
                (directEnumerator as System.IDisposable).Dispose();
        }

        // Net vertical change from direct titles: top growth minus bottom growth. Example: direct
        // titles add 34 at the top and 20 at the bottom, so offset is 14 and each deferred title
        // moves by (0, 14).
        float offset = topMargin - topBefore - (bottomMargin - bottomBefore);
        System.Collections.IEnumerator titleEnumerator = deferredTitles.GetEnumerator();

        try
        {
            while (titleEnumerator.MoveNext())
            {
                ChartTitleLayout title = (ChartTitleLayout)titleEnumerator.Current;

                if (!keepPositions)
                {
                    title.MoveTitleTo(0f, offset);
                }

                // Appended after every direct title, whether or not it was moved.
                this.titles.Add(title);
            }
        }
        finally
        {
            if (titleEnumerator is System.IDisposable)
                (titleEnumerator as System.IDisposable).Dispose();
        }
    }

    private GroupContext CreateLegend()
    {
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition position;

        GroupContext legendContext = null;

        // The same choice as for titles: a null ahmm() or a non-null aizp() places the legend
        // against chartBounds, otherwise against the current plot rectangle.
        if (this.chartElement.oux().ahmm() == null || this.chartElement.oux().ahmm().aizp() != null)
        {
            legendContext = new GroupContext(this.chartElement, this.context, this.chartBounds);
        }
        else
        {
            legendContext = new GroupContext(this.chartElement, this.context, this.GetPlotRectangle());
        }

        // Margins grow only when aqkf() is false. Top and Bottom add aqkd(), while Left, Right and
        // TopRight add aqkc(), each plus the ovw gap. None reserves nothing.
        if (!legendContext.aqkf())
        {
            position = legendContext.aqke();

            switch (position)
            {
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.None:
                    break;
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Bottom:
                    this.bottomMargin = this.bottomMargin + legendContext.aqkd() + this.context.ahlq().ovw;
                    break;
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Left:
                    this.leftMargin = this.leftMargin + legendContext.aqkc() + this.context.ahlq().ovw;
                    break;
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Right:
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.TopRight:
                    this.rightMargin = this.rightMargin + legendContext.aqkc() + this.context.ahlq().ovw;
                    break;
                case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Top:
                    this.topMargin = this.topMargin + legendContext.aqkd() + this.context.ahlq().ovw;
                    break;
            }
        }

        return legendContext;
    }

    private void RenderBackground()
    {
        LineShape background = LineShape.__n1253e9373e781b7500266caa(this.GetPlotRectangle());

        // The background is styled from ovg() through the shared format helper before it is added
        // to the node tree.
        ChartFormatHelper.RenderChartPart(background, this.chartElement.ovg(), null, this.context.ahlq().owx(), 0);

        this.context.ahlp().Add3(background);
    }

    private System.Drawing.RectangleF GetPlotRectangle()
    {
        // Built from the margins at the moment of the call, so the result changes as Arrange grows
        // them.
        return new System.Drawing.RectangleF(this.leftMargin, this.topMargin, this.GetPlotWidth(), this.GetPlotHeight());
    }

    private void ApplyPadding()
    {
        // Padding of ovw on each side, applied once; titles and the legend later add the same ovw
        // as a gap beside their own size.
        this.leftMargin += this.context.ahlq().ovw;
        this.topMargin += this.context.ahlq().ovw;
        this.rightMargin += this.context.ahlq().ovw;
        this.bottomMargin += this.context.ahlq().ovw;
    }

    private float GetPlotWidth()
    {
        return this.context.ahlt().Width - (this.leftMargin + this.rightMargin);
    }

    private float GetPlotHeight()
    {
        return this.context.ahlt().Height - (this.topMargin + this.bottomMargin);
    }
}
