/*
 * Builds a chart text label as one renderable group together with its size. Create either hands
 * plain text to another Create overload or lays out rich text from the source. In the rich-text
 * case it measures the layout, wraps it in a padded and styled rectangle, and returns both in a
 * ChartSeriesElement whose reported Bounds start at the origin.
 */
using System.Drawing;

internal partial class ChartLabel {
    internal static ChartLabel Create(SeriesTextSource source, ChartDocument2 document, ElementConfig config, RunProperties runProperties, float width, ChartRenderContext context, ShapeStyleBase style, bool useConfigOutline) {
        var textProperties = document != null ? document.Metadata() : new RunProperties();
        textProperties.CopyFrom(runProperties);
        // When TextType() is 0, the text from source.BuildText() goes to the overload that takes a
        // text container, and the rest of this method runs only for other text types.
        if (source.TextType() == 0) return Create(TextLayoutHelper.CreateTextContainer(source.BuildText()), document, config, runProperties, width, context, style, useConfigOutline);
        var layoutArea = new RectangleF(0, 0, width, context.PlotSize().Height);
        var state = new LayoutState();
        state.Style = source.SourceRefValue();
        // Before layout, each section's Tabs receive a copy of the merged text properties.
        foreach (ChartSection section in state.Style.GetElements()) { section.Properties.Tabs.CopyFrom(textProperties); }
        var scaler = new ElementScaler(0, 0, null, null, style.ItemStyle(), new FunctionContext());
        var renderContext = new RenderContext3(context.DataSet());
        var layout = state.BuildLayout(renderContext, layoutArea, scaler);
        var calculator = new BoundsCalculator3();
        var bounds = calculator.Measure(layout);
        // Padding is half of nhr on every side: with nhr 4 and measured bounds (10, 5, 40, 12),
        // the frame becomes (8, 3, 44, 16).
        var padding = context.StyleResolver().nhr / 2f;
        var frame = PathGeometry2.FromRect2(new RectangleF(bounds.X - padding, bounds.Y - padding, bounds.Width + (2f * padding), bounds.Height + (2f * padding)));
        frame.Style(TextLayoutHelper.GetOrCreateSeries(config, style, 0, frame));
        // The outline comes from config only when useConfigOutline is true; otherwise it comes
        // from an empty ElementConfig.
        frame.Outline(TextLayoutHelper.GetOrCreateItem(useConfigOutline ? config : new ElementConfig(), style, 0));
        var content = new ChartSeriesElement();
        content.hvi(frame);
        content.hvi(layout);
        content.Data = new TransformMatrix();
        // Effect.ahbe gets the negated measured origin, while the returned Bounds keep only the
        // measured width and height, placed at 0, 0.
        content.Effect.ahbe(-bounds.X, -bounds.Y);
        return new ChartLabel(content, new RectangleF(0, 0, bounds.Width, bounds.Height));
    }
    private readonly RectangleF bounds;
    internal ChartSeriesElement Content { get { return aivs; } }
    internal RectangleF Bounds { get { return bounds; } }
    private ChartLabel(ChartSeriesElement content, RectangleF bounds) { aivs = content; this.bounds = bounds; }
}
