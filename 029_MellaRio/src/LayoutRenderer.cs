/*
 * Draws chart text elements (layout nodes and cursor labels) as a filled, optionally outlined box
 * with possibly rotated text inside. RenderNode and RenderItem each apply the element's layout to
 * get its bounds. They then fill those bounds with a brush built from the border painter and
 * outline them when the shadow painter is visible. Both pass the text to DrawRotatedText, which
 * picks a drawing path from the rotation value. MeasureItem sizes a cursor label and stores that
 * size in the layout's default bounds, while MeasureText only returns a node's size.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

internal struct LayoutRenderer
{

    public static void RenderNode(ChartData data, LayoutNode node)
    {
        // A node whose layout source is an AxisScale2 is skipped entirely while the outline
        // reports a visible area.
        if (node.Layout().Source() is AxisScale2 && data.GetOutline().HasVisibleArea())
        {
            return;
        }
        CellLayout layout = node.Layout();
        if (!node.IsVisible())
        {
            return;
        }
        Canvas context = data.GetRenderContext();
        node.Layout().ApplyLayout();
        Rectangle bounds = node.Layout().bounds;
        using (Brush brush = BrushFactory2.CreateBrush(node.Layout().BorderPainter(), ImageUtil.ToRectangleF(bounds)))
        {
            context.FillRectangle(brush, bounds);
        }
        if (node.Layout().ShadowPainter().IsVisible())
        {
            using (Pen pen = LineStyleRenderer.CreatePen(node.Layout().ShadowPainter()))
            {
                context.DrawRectangle(pen, bounds);
            }
        }
        // The current hint is saved before it is switched to anti-aliasing. The identical
        // condition below restores it only when it was actually changed.
        TextRenderingHint hint = data.GetRenderContext().GetTextRenderingHint();
        if (data.GetDrawing().BorderPainter().IsAntiAliased() && node.Layout().BorderPainter().IsAntiAliased())
        {
            data.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }
        DrawRotatedText(data.GetRenderContext(), layout.bounds, node.Text(), node.Rotation(), layout.ResolvedFont(), layout.ForeColor(), node.HorizontalAlignment(), node.VerticalAlignment());
        if (data.GetDrawing().BorderPainter().IsAntiAliased() && layout.BorderPainter().IsAntiAliased())
        {
            data.GetRenderContext().SetTextRenderingHint(hint);
        }
    }

    public static void RenderItem(ChartData data, SpreadsheetCursor cursor)
    {
        // Nothing is drawn for a cursor with no state or one that is not ready.
        if (cursor.State() == CursorState.None || !cursor.IsReady())
        {
            return;
        }
        Canvas context = data.GetRenderContext();
        CellLayout layout = cursor.Engine();
        layout.ApplyLayout();
        Rectangle bounds = layout.bounds;
        using (Brush brush = BrushFactory2.CreateBrush(layout.BorderPainter(), ImageUtil.ToRectangleF(bounds)))
        {
            context.FillRectangle(brush, bounds);
        }
        if (layout.ShadowPainter().IsVisible())
        {
            using (Pen pen = LineStyleRenderer.CreatePen(layout.ShadowPainter()))
            {
                context.DrawRectangle(pen, bounds);
            }
        }
        DrawRotatedText(data.GetRenderContext(), layout.bounds, cursor.Label(), cursor.Rotation(), layout.ResolvedFont(), layout.ForeColor(), cursor.PrimaryStyle(), cursor.SecondaryStyle());
    }

    public static Size MeasureItem(ChartData data, SpreadsheetCursor cursor, SizeF available, Rectangle area)
    {
        CellLayout layout = cursor.Engine();
        Size size = new Size(0, 0);
        // When the cursor is skipped, size stays 0x0 and is still written to the default bounds,
        // so an inactive cursor takes up no space. The fixed width and height are set from the
        // area only when the label is measured.
        if (cursor.State() != CursorState.None && cursor.IsReady())
        {
            size = TextLayoutHelper.MeasureRotatedText(data.GetRenderContext(), cursor.Label(), cursor.Rotation(), layout.ResolvedFont(), available, cursor.PrimaryStyle(), cursor.SecondaryStyle());
            layout.SetFixedWidth(area.Width);
            layout.SetFixedHeight(area.Height);
        }
        layout.defaultBounds.Size = size;
        return size;
    }

    public static Size MeasureText(Canvas context, LayoutNode node, SizeF available)
    {
        Size size = TextLayoutHelper.MeasureRotatedText(context, node.Text(), node.Rotation(), node.Layout().ResolvedFont(), available, node.HorizontalAlignment(), node.VerticalAlignment());
        return size;
    }

    public static void DrawRotatedText(Canvas context, Rectangle bounds, string text, int rotation, Font font, Color color, Alignment4 horizontal, Alignment4 vertical)
    {
        StringFormat format = new StringFormat();
        format.Alignment = TextLayoutHelper.ToStringAlignment(horizontal);
        format.LineAlignment = TextLayoutHelper.ToStringAlignment(vertical);
        // The sign is dropped only to choose a branch, and the signed value still drives the
        // rotation. So 90 and -90 both take the quarter-turn path but turn in opposite directions.
        int angle = Math.Abs(rotation);
        if (angle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, format);
            }
            format.Dispose();
            return;
        }
        if (angle == 90)
        {
            // The origin moves to the box centre so the rotation pivots there rather than at the
            // canvas corner.
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-rotation));
            // Width and height swap for a quarter turn. For example, a 40x100 box becomes the
            // rectangle (-50, -20, 100, 40), centred on the new origin.
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, format);
            }
            context.ResetTransform();
            format.Dispose();
            return;
        }
        // A magnitude of 255 selects stacked drawing within the unrotated box instead of any
        // rotation.
        if (angle == 255)
        {
            TextLayoutHelper.DrawStackedText(context, text, font, color, (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
            format.Dispose();
            return;
        }
        // For any other angle the text is measured on one line (NoWrap), with its width capped at
        // the box diagonal: a 30x40 box gives 50. The text is then drawn centred on the box
        // centre.
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.RotateTransform((float)(-rotation));
        RectangleF textBounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        using (SolidBrush textBrush = new SolidBrush(color))
        {
            context.DrawString(text, font, textBrush, textBounds, format);
        }
        // ResetTransform clears the whole transform, not only the translate and rotate added in
        // this method.
        context.ResetTransform();
        format.Dispose();
    }
}
