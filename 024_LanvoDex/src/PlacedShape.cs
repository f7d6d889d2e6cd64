/*
 * Builds a chart text shape. The layout's text goes into a frame and is styled from the chart
 * options merged with the given format and cell style. The frame is then laid out and measured,
 * and a background path is padded by half the outline width. The result pairs a ShapeGroup2,
 * shifted so the measured text starts at the origin, with bounds of the measured size. Empty gives
 * a group with empty bounds for callers that test IsEmpty.
 */
using System.Drawing;

internal class PlacedShape
{
    private readonly ShapeGroup2 m_content;
    /// <summary>
    /// Create always places these bounds at the origin, so only their size carries information.
    /// </summary>
    private readonly RectangleF m_bounds;

    private PlacedShape(ShapeGroup2 content, RectangleF bounds)
    {
        m_content = content;
        m_bounds = bounds;
    }

    internal static PlacedShape Empty()
    {
        return new PlacedShape(new ShapeGroup2(), RectangleF.Empty);
    }

    internal static PlacedShape Create(Layout2 layout, ChartOptions options, AxisGroup shapeStyle, ValueFormat format, CellStyle style,
                                       float width, RenderContext3 context, FillStyle fill, bool isShapeStroked)
    {
        // The option values are taken first and the given format is copied onto them. Without
        // options, a fresh ValueFormat is the base. The cell style below follows the same pattern.
        ValueFormat valueFormat = options != null ? options.Values() : new ValueFormat();
        valueFormat.CopyFrom(format);

        CellStyle cellStyle = options != null ? options.Items().StyleSheet() : new CellStyle();
        cellStyle.CopyFrom(style);

        // A layout of kind 0 is turned into another layout from its geometry and handled by a
        // recursive call. That call receives the original format and style, not the merged ones
        // built above.
        if ((int)layout.Kind() == 0)
        {
            return Create(ChartGeometry.ToLayout(layout.Geometry()), options, shapeStyle, format, style, width, context, fill, isShapeStroked);
        }

        // Text is laid out at the caller's width and the full height of the render context, then
        // measured. The final size comes from the measured content, not from this rectangle.
        RectangleF layoutRect = new RectangleF(0f, 0f, width, context.Size().Height);
        TextFrame frame = new TextFrame();
        frame.SetText(layout.Text());
        if (options != null)
        {
            frame.Body().Properties().CopyFrom(options.Options());
        }

        foreach (ElementContainer paragraph in frame.Body().Paragraphs())
        {
            paragraph.StyleSheet().CopyFrom(cellStyle);
            paragraph.StyleSheet().TextFormat().CopyFrom(valueFormat);
        }

        ShapeBox box = new ShapeBox(0d, 0d, null, null, fill.Brush(), new TextStyle2());
        FontMetrics2 metrics = new FontMetrics2(context.Fonts());
        ContentElement content = frame.Layout(metrics, layoutRect, box, true);

        BoundsCalculator2 calculator = new BoundsCalculator2();
        RectangleF measuredRect = calculator.Measure(content);

        // Half the outline width is added on each side so the stroke is not clipped. For example,
        // an outline width of 4 gives 2, which moves X left and Y up by 2 and widens the box by 4.
        float outlineWidth = context.Outline().Width / 2f;
        PdfPath2 path = PdfPath2.FromRectangle(new RectangleF(measuredRect.X - outlineWidth, measuredRect.Y - outlineWidth,
                                                              measuredRect.Width + 2f * outlineWidth, measuredRect.Height + 2f * outlineWidth));
        path.SetFill(ChartGeometry.CreateFill(shapeStyle, fill, 0, path));
        // When the shape is not stroked, the outline is built from a fresh AxisGroup instead of
        // shapeStyle.
        path.SetOutline(ChartGeometry.CreateOutline(isShapeStroked ? shapeStyle : new AxisGroup(), fill, 0));

        ShapeGroup2 group = new ShapeGroup2();
        // The background path is added only when it has a fill, and it is added before the content
        // in the group.
        if (ChartGeometry.HasFill(path))
        {
            group.Add(path);
        }
        group.Add(content);
        group.SetTransform(new TransformMatrix3());
        // Shifting by the negative measured origin puts the text's top-left at (0,0). For example,
        // a measured X of 3 and Y of 5 move every element left 3 and up 5, so the padded path
        // starts at minus the half outline width.
        group.Transform().Translate(-measuredRect.X, -measuredRect.Y);

        // The bounds hold the measured text size without the outline padding, so the path reaches
        // half the outline width beyond them on each side.
        return new PlacedShape(group, new RectangleF(0f, 0f, measuredRect.Width, measuredRect.Height));
    }

    internal bool IsEmpty
    {
        get
        {
            // RectangleF.IsEmpty is true when width or height is zero or less, so text measured at
            // zero width also counts as empty, not only the result of Empty().
            return m_bounds.IsEmpty;
        }
    }

    internal ShapeGroup2 Content
    {
        get
        {
            return m_content;
        }
    }

    internal RectangleF Bounds
    {
        get
        {
            return m_bounds;
        }
    }
}
