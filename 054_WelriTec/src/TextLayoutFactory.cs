/*
 * Builds a render context holding one text painter for a shape's text. The text format, shape size
 * and rotation set the font, colors and transform, and the text is stretched horizontally to span
 * the shape's width. Shapes without text get an empty context.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextLayoutFactory
{
    internal static RenderContext BuildLayout(ShapeRenderer renderer)
    {
        AnchorFormat format = renderer.GetShape().GetTextFormat();
        RenderContext context = new RenderContext();
        if (!TextHelper.HasText(format.GetText()))
        {
            return context;
        }

        string text = TextEncoder.Encode(format.GetText());
        StrokeStyle stroke = renderer.GetStrokePen();
        FlaggedNode fill = renderer.GetFillBrush() as FlaggedNode;
        FlaggedNode strokeFill = stroke == null ? null : stroke.GetFill() as FlaggedNode;

        SizeF size = renderer.GetShape().GetSize();
        float width = size.Width;
        float height = size.Height;
        float rotation = (float)renderer.GetShape().GetRotation();
        int style = GetFontStyle(format.IsBold(), format.IsItalic(), format.IsUnderline());
        // The shape height is passed as the font size, so the text height follows the shape.
        RenderFont font = ((FontFactory)FontFactoryProvider.GetInstance()).CreateFont(format.GetFontName(), height, (FontStyle)style, format.GetFontName());
        PointF origin = new PointF(0f, font.GetAscent() - (font.GetLineSpacing() - font.GetDescent()));

        // A missing fill, or one whose color equals null, falls back to ArgbColor.Empty, and the
        // stroke color below follows the same rule.
        ArgbColor fillColor;
        if (fill == null || ArgbColor.AreEqual(fill.GetColor(), null))
        {
            fillColor = ArgbColor.Empty;
        }
        else
        {
            fillColor = fill.GetColor();
        }

        ArgbColor strokeColor;
        if (strokeFill == null || ArgbColor.AreEqual(strokeFill.GetColor(), null))
        {
            strokeColor = ArgbColor.Empty;
        }
        else
        {
            strokeColor = strokeFill.GetColor();
        }

        TextPainter painter = new TextPainter(font, fillColor, strokeColor, origin, text, SizeF.Empty, (float)format.GetTextSpacing());
        SizeF textSize = font.MeasureString(text);
        // Stretches the text to fill the shape width without any vertical scale. For example, a
        // 200-wide shape and text measuring 50 give scaleX 4.
        float scaleX = width / textSize.Width;
        painter.SetTransform(new TransformMatrix(scaleX, 0f, 0f, 1f, 0f, 0f));

        if (rotation != 0f)
        {
            float centerX = width * 0.5f;
            float centerY = height * 0.5f;
            // Appended after the scale, so the stretched text turns around the shape's center.
            painter.GetTransform().RotateAt(rotation, new PointF(centerX, centerY), MatrixOrder.Append);
        }

        ((IContentGroup)context).Add(painter);
        return context;
    }

    /// <summary>
    /// The flags match the System.Drawing FontStyle values Bold 1, Italic 2 and Underline 4, so the
    /// result can be cast straight to FontStyle.
    /// </summary>
    private static int GetFontStyle(bool bold, bool italic, bool underline)
    {
        int flags = 0;
        if (bold)
        {
            flags |= 1;
        }
        if (italic)
        {
            flags |= 2;
        }
        if (underline)
        {
            flags |= 4;
        }
        return flags;
    }
}
