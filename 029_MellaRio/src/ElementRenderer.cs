/*
 * Draws and measures chart text boxes. Each render method lays out the box, fills its bounds with
 * a brush built from the text flow, and outlines it with a dashed pen when the format settings are
 * visible. It then passes the text to DrawRotatedText. The measure methods size text through
 * TextMeasure.MeasureRotatedSize without drawing. DrawRotatedText picks its drawing path from the
 * absolute angle.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

internal struct ElementRenderer
{
    public static void RenderElement(ChartView view, StrokeContext element)
    {
        // Elements anchored to a ChartLayout are skipped entirely while the plot area has valid
        // bounds.
        if (element.GetRenderer().GetAnchorObject() is ChartLayout && view.GetPlotArea().HasValidBounds())
        {
            return;
        }
        TextBoxLayout layout = element.GetRenderer();
        // Without a label nothing is drawn, so the canvas and its text hint stay untouched.
        if (!element.HasLabel())
        {
            return;
        }
        Canvas canvas = view.GetCanvas();
        // Layout must run first, because the fill, border and text all read currentBounds
        // afterwards.
        element.GetRenderer().Layout();
        Rectangle bounds = element.GetRenderer().currentBounds;
        Brush brush = BrushFactory3.CreateBrush(element.GetRenderer().GetTextFlow(), GraphicsUtilities.ToRectangleF(bounds));
        // The brush is disposed in finally, so a failing fill still releases it.
        try
        {
            canvas.FillRectangle(brush, bounds);
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        if (element.GetRenderer().GetFormatSettings().IsVisible())
        {
            using (Pen pen = LineStyleRenderer.CreateDashedPen(element.GetRenderer().GetFormatSettings()))
            {
                canvas.DrawRectangle(pen, bounds);
            }
        }
        // The current hint is saved so the antialias override below is undone after the text is
        // drawn.
        TextRenderingHint hint = view.GetCanvas().TextRenderingHint();
        if (view.GetChartArea().GetTextFlow().IsTransparent && element.GetRenderer().GetTextFlow().IsTransparent)
        {
            view.GetCanvas().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }
        DrawRotatedText(view.GetCanvas(), layout.currentBounds, element.Title(), element.GetIndex(), layout.CellFont(), layout.FontColor(), element.GetStartCap(), element.Secondary());
        // The same transparency test as above decides whether to restore, so the hint is only
        // reset when it was changed.
        if (view.GetChartArea().GetTextFlow().IsTransparent && layout.GetTextFlow().IsTransparent)
        {
            view.GetCanvas().SetTextRenderingHint(hint);
        }
    }

    public static void RenderSourceElement(ChartView view, TextFormat element)
    {
        // A zero status or a closed element draws nothing, the same gate MeasureElement uses to
        // skip measuring.
        if (element.Status() == 0)
        {
            return;
        }
        if (!element.IsOpen())
        {
            return;
        }
        Canvas canvas = view.GetCanvas();
        TextBoxLayout layout = element.Metrics();
        layout.Layout();
        Rectangle bounds = layout.currentBounds;
        Brush brush = BrushFactory3.CreateBrush(layout.GetTextFlow(), GraphicsUtilities.ToRectangleF(bounds));
        try
        {
            canvas.FillRectangle(brush, bounds);
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        if (layout.GetFormatSettings().IsVisible())
        {
            using (Pen pen = LineStyleRenderer.CreateDashedPen(layout.GetFormatSettings()))
            {
                canvas.DrawRectangle(pen, bounds);
            }
        }
        DrawRotatedText(view.GetCanvas(), layout.currentBounds, element.Name(), element.Index(), layout.CellFont(), layout.FontColor(), element.Primary(), element.Fill());
    }

    public static Size MeasureElement(ChartView view, TextFormat element, SizeF available, Rectangle bounds)
    {
        TextBoxLayout layout = element.Metrics();
        Size size = new Size(0, 0);
        // The fallback sizes come from the caller's bounds and are set only when the text is
        // actually measured.
        if (element.Status() != 0 && element.IsOpen())
        {
            size = TextMeasure.MeasureRotatedSize(view.GetCanvas(), element.Name(), element.Index(), layout.CellFont(), available, element.Primary(), element.Fill());
            layout.SetFallbackWidth(bounds.Width);
            layout.SetFallbackHeight(bounds.Height);
        }
        // initialBounds is written even when nothing was measured, leaving it at 0x0 for hidden
        // elements.
        layout.initialBounds.Size = size;
        return size;
    }

    public static Size MeasureText(Canvas canvas, StrokeContext element, SizeF available)
    {
        return TextMeasure.MeasureRotatedSize(canvas, element.Title(), element.GetIndex(), element.GetRenderer().CellFont(), available, element.GetStartCap(), element.Secondary());
    }

    public static void DrawRotatedText(Canvas canvas, Rectangle bounds, string text, int angle, Font font, Color color, PatternKind horizontalAlignment, PatternKind verticalAlignment)
    {
        StringFormat format = new StringFormat();
        format.Alignment = TextMeasure.ToStringAlignment(horizontalAlignment);
        format.LineAlignment = TextMeasure.ToStringAlignment(verticalAlignment);
        // The path is chosen by absolute angle, but rotation uses the signed angle, so -90 takes
        // the 90 path and turns the other way.
        int absAngle = Math.Abs(angle);
        if (absAngle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
            format.Dispose();
            return;
        }
        if (absAngle == 90)
        {
            // The origin moves to the box centre, so rotation pivots there; integer halves drop
            // odd remainders.
            canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            canvas.RotateTransform((-angle));
            // Width and height swap for the rotated frame. For a 100x40 box at (10,20), the origin
            // moves to (60,40) and the text rectangle becomes (-20,-50,40,100).
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
            canvas.ResetTransform();
            format.Dispose();
            return;
        }
        if (absAngle == 255)
        {
            TextMeasure.DrawCharacters(canvas, text, font, color, (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
            format.Dispose();
            return;
        }
        // The box diagonal is the widest run rotated text can span. A 30x40 box gives 50, used as
        // the measuring width limit.
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2) + Math.Pow((double)bounds.Height, 2));
        // NoWrap keeps the text on one line, so the measured size is a single rotated strip.
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = canvas.MeasureString(text, font, (int)diagonal, format);
        canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        canvas.RotateTransform((-angle));
        // The measured rectangle is centred on the translated origin, so the text turns about the
        // box centre.
        RectangleF textRect = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        using (SolidBrush textBrush = new SolidBrush(color))
        {
            canvas.DrawString(text, font, textBrush, textRect, format);
        }
        // ResetTransform clears the whole canvas transform, not only the translate and rotate
        // applied here.
        canvas.ResetTransform();
        format.Dispose();
    }
}
