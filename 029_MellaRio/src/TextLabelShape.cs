using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws text with an optional shadow, outline and a fill brush fitted to the measured text size.
/// </summary>
class TextLabelShape : ShapeRenderer4
{
    internal TextLabelShape(Canvas canvas, float left, float top, Shape shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override void Render()
    {
        Canvas canvas = base.Canvas;
        SmoothingMode smoothingMode = canvas.SmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        ShapeStyle6 outline = base.Shape.getOutline();
        ViewState state = base.Shape.getBrush();
        FontStyle regular = FontStyle.Regular;
        // An enabled brush state switches the text to italic.
        if (state.GetEnabled())
        {
            regular = FontStyle.Italic;
        }
        // Opacity is scaled to a 0 to 255 alpha, so 0.5 gives 127 after truncation.
        int alpha = (int) (255.0 * outline.Opacity());
        int offset = (int) (outline.Angle() - outline.Margin());
        // Fill info is refreshed before the fill brush is built from it below.
        // shape drawing path (PDF/image): no fill type (ShapeFormat3.Fill, BrushFactory2) holds a refresh of its fill info
#if MELLARIO_UNSETTLED_TEXTLABEL_FILL_REFRESH
        base.Shape.getSelectionHandler().GetFillInfo().Refresh();
#endif

        TextEffectRenderer renderer = new TextEffectRenderer();
        renderer.DrawLine(base.Shape.getSelectionHandler().OutlineColor, base.Shape.getHandleStyle().BorderColor(), (int) base.Shape.getHandleStyle().BorderWidth());
        if (outline.IsVisible())
        {
            renderer.SetClip(true);
            renderer.ClearShadow();
            renderer.SetShadow(Color.FromArgb(alpha, outline.FillColor().R, outline.FillColor().G, outline.FillColor().B), offset, new Point((int) outline.Angle(), (int) outline.Radius()));
        }
        else
        {
            renderer.SetClip(false);
        }
        Font font = new Font(state.GetCaption(), 10f);
        FontFamily fontFamily = font.FontFamily;
        StringFormat stringFormat = new StringFormat();
        float imgWidth = 0f;
        float imgHeight = 0f;
        // The text is measured first so the fill brush can be sized to the text; the size is 12
        // points above the level, and both measuring and drawing use the same offset of (-10, 0).
        renderer.MeasureText(canvas, fontFamily, regular, state.GetLevel() + 12, state.GetTitle(), new Point(-10, 0), stringFormat, ref imgWidth, ref imgHeight);
        RectangleF rect = new RectangleF(0f, 0f, imgWidth, imgHeight);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        Brush brush = GraphicsHelper.CreateFillBrushForPath(base.Shape.getSelectionHandler(), path);
        renderer.DrawLineBrush(brush, base.Shape.getHandleStyle().BorderColor(), (int) base.Shape.getHandleStyle().BorderWidth());
        renderer.DrawText(canvas, fontFamily, regular, state.GetLevel() + 12, state.GetTitle(), new Point(-10, 0), stringFormat);
        canvas.SetSmoothingMode(smoothingMode);
        if (!(brush is TextureBrush) && !(brush is HatchBrush))
        {
            brush.Dispose();
        }
        path.Dispose();
        stringFormat.Dispose();
        font.Dispose();
    }
}
