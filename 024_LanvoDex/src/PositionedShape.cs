/*
 * Builds a chart label shape as one annotation together with its extent, or an empty one whose
 * extent is RectangleF.Empty. Create merges the given layout and axis-plot settings into targets,
 * then lays out the provider's content in an area width wide and as high as context.ahnf(). When
 * provider.alej() is zero, it delegates to another overload instead. The content is framed by a
 * border path, and everything is shifted so the bounds' corner sits at the origin.
 */
using System.Drawing;


internal class PositionedShape
{
    private PositionedShape(PdfAnnotation graphic, RectangleF extent) {
        this.graphic = graphic;
        this.extent = extent;
    }

    internal static PositionedShape CreateEmpty() {
        return new PositionedShape(new PdfAnnotation(), RectangleF.Empty);
    }

    internal static PositionedShape Create(ChartLabelProvider provider, TextProperties textProperties, ShapeProperties shapeProperties, ChartLayoutInfo layoutInfo, ChartAxisPlot axisPlot, float width, RenderContext3 context, ChartDataSeries series, bool useShapeProperties) {
        ChartLayoutInfo targetLayout;
        if (textProperties != null)
        {
            targetLayout = textProperties.aqox();
        }
        else
        {
            targetLayout = new ChartLayoutInfo();
        }
        targetLayout.ahir(layoutInfo);
        ChartAxisPlot targetPlot;
        if (textProperties != null)
        {
            targetPlot = textProperties.aqoy().rrc();
        }
        else
        {
            targetPlot = new ChartAxisPlot();
        }
        targetPlot.akzl(axisPlot);
        // This branch hands off to the overload built from ChartDrawing.ajae(provider.alen()); the
        // targets prepared above are not passed on.
        if (provider.alej() == 0) {
            return Create(ChartDrawing.ajae(provider.alen()), textProperties, shapeProperties, layoutInfo, axisPlot, width, context, series, useShapeProperties);
        }
        RectangleF area = new RectangleF(0f, 0f, width, context.ahnf().Height);
        ShapeRenderContext renderContext = new ShapeRenderContext();
        renderContext.atdg(provider.alem());
        if (textProperties != null)
        {
            renderContext.atdg().aixn().adpp(textProperties.aqov());
        }
        foreach (DocumentSource source in renderContext.atdg().aixo())
        {
            source.rrc().akzl(targetPlot);
            source.rrc().akzx().ahir(targetLayout);
        }
        AxisLayout axisLayout = new AxisLayout(0.0, 0.0, null, null, series.jii(), new DefaultPalette());
        ChartArea chartArea = new ChartArea(context.ahnd());
        PdfElement2 plot = renderContext.atdg(chartArea, area, axisLayout, true);
        RectangleF bounds = new Transformer().__nf5ca38f748a1d6eaf726b8a4(plot);
        // The border grows by half of oxc on every side: 100 by 40 bounds with oxc 2 give a 102 by
        // 42 border starting one unit up and to the left.
        float halfLine = context.ahnc().oxc / 2f;
        GraphicsPath3 border = GraphicsPath3.__n1253e9373e781b7500266caa(new RectangleF(bounds.X - halfLine, bounds.Y - halfLine, bounds.Width + 2f * halfLine, bounds.Height + 2f * halfLine));
        // The border gets two jbm calls, one from shapeProperties with the path, then one from
        // shapeProperties or a fresh ShapeProperties depending on useShapeProperties.
        border.jbm(ChartDrawing.aizy(shapeProperties, series, 0, border));
        ShapeProperties borderProperties;
        if (useShapeProperties)
        {
            borderProperties = shapeProperties;
        }
        else
        {
            borderProperties = new ShapeProperties();
        }
        border.jbm(ChartDrawing.aizy(borderProperties, series, 0));
        PdfAnnotation annotation = new PdfAnnotation();
        // The border is added only when aizy(border) holds; the content is always added after it.
        if (ChartDrawing.aizy(border))
        {
            annotation.__n454f63ac30c8322997ef025e(border);
        }
        annotation.__n454f63ac30c8322997ef025e(plot);
        annotation.SetDictionary(new AffineMatrix3());
        // Translating by the negative bounds origin makes the content start at 0,0, matching the
        // stored extent.
        annotation.Root().aliq(-bounds.X, -bounds.Y);
        return new PositionedShape(annotation, new RectangleF(0f, 0f, bounds.Width, bounds.Height));
    }

    internal bool IsBoundsEmpty()
    {
        return this.extent.IsEmpty;
    }

    internal PdfAnnotation Graphic()
    {
        return this.graphic;
    }

    internal RectangleF Extent()
    {
        return this.extent;
    }

    private readonly PdfAnnotation graphic;

    private readonly RectangleF extent;
}
