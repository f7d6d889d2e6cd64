/*
 * Lays out chart text, puts a margin-padded background rectangle behind it, and returns both as
 * one node. The node is shifted so that the measured text begins at the origin. Bounds gives the
 * size of the text area, without the margin.
 */
using System.Drawing;

internal class PlacedShape
{
    private readonly DocumentNode shape;
    private readonly RectangleF bounds;

    private PlacedShape(DocumentNode shape, RectangleF bounds)
    {
        this.shape = shape;
        this.bounds = bounds;
    }

    internal DocumentNode Shape
    {
        get
        {
            return this.shape;
        }
    }

    internal RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    internal static PlacedShape Create(ChartText text, TextFormat format, SeriesStyle style, RunProperties runProperties, float width, ChartContext2 context, ThemedShapeBase theme, bool applyStyle)
    {
        RunProperties properties;
        if (format != null)
        {
            // Copies runProperties into the format's run properties, or into new ones when no
            // format is given. These merged properties then supply the paragraph tab settings.
            properties = format.RunProperties;
        }
        else
        {
            properties = new RunProperties();
        }
        properties.CopyFrom(runProperties);

        if (text.Kind == ChartTextKind.PlainText)
        {
            // Plain text is first wrapped in a document and then handled by this same method
            // again.
            return Create(ChartRenderUtil.CreateDocument(text.Text), format, style, runProperties, width, context, theme, applyStyle);
        }

        // The layout area is the requested width by the plot's height.
        RectangleF layoutRect = new RectangleF(0f, 0f, width, context.PlotSize().Height);
        LayoutOptions2 layout = new LayoutOptions2();
        layout.Surface = text.Body;
        foreach (ShapeContainer2 paragraph in layout.Surface.Paragraphs)
        {
            paragraph.TextFrame.Tabs.CopyFrom(properties);
        }

        ShapeScaler scaler = new ShapeScaler(0d, 0d, null, null, theme.ItemStyle(), new FieldContext());
        MeasureContext measureContext = new MeasureContext(context.DataSet);
        RenderNode frame = layout.CreateFrame(measureContext, layoutRect, scaler);
        BoundsVisitor visitor = new BoundsVisitor();
        RectangleF area = visitor.MeasureBounds(frame);
        // Half of the resolver's margin is added on each side. For example, a measured area of
        // (10,5,100,20) with a margin of 8 gives a background of (6,1,108,28).
        float margin = context.StyleResolver().Margin / 2f;
        DmlPath background = DmlPath.FromRectangleSegment(new RectangleF(area.X - margin, area.Y - margin, area.Width + 2f * margin, area.Height + 2f * margin));
        background.Style = ChartRenderUtil.CreateElement(style, theme, 0, background);

        // The background ends with the caller's style only when applyStyle is true. Otherwise it
        // gets a new SeriesStyle, and this assignment replaces the one made just above.
        SeriesStyle borderStyle;
        if (applyStyle)
        {
            borderStyle = style;
        }
        else
        {
            borderStyle = new SeriesStyle();
        }
        background.Style = ChartRenderUtil.GetOrCreateElement(borderStyle, theme, 0);

        DocumentNode node = new DocumentNode();
        node.Add3(background);
        node.Add3(frame);
        node.SetParent(new TransformMatrix());
        // Moves the measured text's top-left corner to the origin. In the example above, the
        // background then starts at (-4,-4).
        node.GetParent().Translate(-area.X, -area.Y);
        return new PlacedShape(node, new RectangleF(0f, 0f, area.Width, area.Height));
    }
}
