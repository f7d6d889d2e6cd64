/*
 * Builds the drawable shape and the size of one chart data label. Create renders the label content
 * through a RenderPipeline into an area as wide as datalabelMaxWidth and measures the result. It
 * surrounds the content with a frame path inflated by half the line width. It returns a node
 * translated so the content's top-left corner sits at the origin, together with a bounds rectangle
 * at the origin of the content's size. The parameterless Create gives a label with empty bounds.
 */
using System.Drawing;

internal class DataLabelLayout
{
    private readonly LayoutNode shape;
    private readonly RectangleF bounds;

    private DataLabelLayout(LayoutNode shape, RectangleF bounds)
    {
        this.shape = shape;
        this.bounds = bounds;
    }

    /// <summary>
    /// RectangleF.Empty makes IsEmpty true. A rendered label with zero width or height also reports
    /// empty, since RectangleF.IsEmpty checks for a non-positive size.
    /// </summary>
    internal static DataLabelLayout Create()
    {
        return new DataLabelLayout(new LayoutNode(), RectangleF.Empty);
    }

    internal static DataLabelLayout Create(ChartContext context, ChartDataContainer container, LineStyle lineStyle, ChartDataSource dataSource, DocumentContext6 document, float datalabelMaxWidth,
                                           ChartContext3 chartContext, FillStyle2 fillStyle, bool isFirst)
    {
        ChartDataSource labelSource = container != null ? container.DataSource : new ChartDataSource();
        labelSource.ahht(dataSource);

        DocumentContext6 labelDocument = container != null ? container.DataItem.rpx() : new DocumentContext6();
        labelDocument.akyq(document);

        // When aldo() is zero, the call restarts with a context built by
        // NumberFormatter.CreateTextDocument from alds(), passing every other argument unchanged.
        if (context.aldo() == 0)
            return Create(NumberFormatter.CreateTextDocument(context.alds()), container, lineStyle, dataSource, document, datalabelMaxWidth, chartContext, fillStyle, isFirst);

        SizeF labelSize = chartContext.ahmh();

        RectangleF labelArea = new RectangleF(0f, 0f, datalabelMaxWidth, labelSize.Height);

        RenderPipeline pipeline = new RenderPipeline();
        pipeline.Options = context.aldr();

        if (container != null)
            pipeline.Options.aiwl().ados(container.Options);

        // Every item the pipeline will render gets the label document and the data source applied
        // before Render runs.
        foreach (ChartDataItem item in pipeline.Options.aiwm())
        {
            item.rpx().akyq(labelDocument);
            item.rpx().akzc().ahht(labelSource);
        }

        ShapeLayout2 shapeLayout = new ShapeLayout2(0d, 0d, null, null, fillStyle.jgt(), new ShapeStyle());
        DrawingContext drawingContext = new DrawingContext(chartContext.ahmf());

        ChartElement content = pipeline.Render(drawingContext, labelArea, shapeLayout, true);

        BoundsCalculator2 calculator = new BoundsCalculator2();
        RectangleF contentBounds = calculator.__nf5ca38f748a1d6eaf726b8a4(content);

        // The frame grows by half the stroke width on each side: content at (5,3) sized 40x12 with
        // an ovx of 2 gives a frame at (4,2) sized 42x14.
        float halfLineWidth = chartContext.ahme().ovx / 2f;

        ChartPath frame = ChartPath.__n1253e9373e781b7500266caa(new RectangleF(contentBounds.X - halfLineWidth, contentBounds.Y - halfLineWidth,
                                                                              contentBounds.Width + 2f * halfLineWidth, contentBounds.Height + 2f * halfLineWidth));
        frame.izx(NumberFormatter.LayoutGroup(lineStyle, fillStyle, 0, frame));

        LineStyle frameLine;

        // Only the first label keeps lineStyle in the second group; later labels get a new
        // LineStyle.
        if (isFirst)
            frameLine = lineStyle;
        else
            frameLine = new LineStyle();

        frame.izx(NumberFormatter.RenderGroupAt(frameLine, fillStyle, 0));

        LayoutNode node = new LayoutNode();

        if (NumberFormatter.HasVisibleLayer(frame))
            node.__n454f63ac30c8322997ef025e((ChartElement)frame);

        node.__n454f63ac30c8322997ef025e(content);
        node.Marker = new TransformMatrix();
        // Shifting by the negative content origin lines the content up with Bounds, which starts
        // at (0,0) and uses the content size, not the frame's.
        node.Primary.alhv(-contentBounds.X, -contentBounds.Y);

        return new DataLabelLayout(node, new RectangleF(0f, 0f, contentBounds.Width, contentBounds.Height));
    }

    internal bool IsEmpty
    {
        get { return bounds.IsEmpty; }
    }

    internal LayoutNode Shape
    {
        get { return shape; }
    }

    internal RectangleF Bounds
    {
        get { return bounds; }
    }
}
