/*
 * Turns a WordArt shape into a ShapeGroup that holds one text layout. Empty text gives an empty
 * group; otherwise the font is as tall as the shape, and the text is stretched to the shape's
 * width and rotated about its center.
 */
using System;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using System.Drawing;

internal class WordArtConverter
{
    #region WordArt

    /// <summary>
    /// 将艺术字形状转换为 ShapeGroup。
    /// </summary>
    /// <param name="shape">艺术字形状</param>
    /// <returns>ShapeGroup</returns>
    internal static ShapeGroup ConvertWordArt(WordArtShape shape)
    {
        WordArt wordArt = shape.GetShapeObject().WordArt;
        ShapeGroup group = new ShapeGroup();
        if (!StringHelper.HasContent(wordArt.Text))
        {
            return group;
        }

        string text = TextNormalizer.Normalize(wordArt.Text);
        LayoutOptions stroke = shape.GetStroke();
        TextRange2 fillSource = (object)shape.GetFill() as TextRange2;
        TextRange2 strokeSource = stroke == null ? null : (object)stroke.GetBrush() as TextRange2;

        SizeF size = shape.GetShapeObject().SizeInPoints;
        float width = size.Width;
        float height = size.Height;
        float rotation = (float)shape.GetShapeObject().Rotation;
        int style = GetFontStyle(wordArt.Bold, wordArt.Italic, wordArt.Underline);
        RenderFont font = ((FontFactory)FontService.GetInstance()).CreateFont(wordArt.FontFamily, height, (FontStyle)style, wordArt.FontFamily);
        // The baseline offset is the line spacing minus the descent (height minus ascent). With
        // spacing 12, height 11 and ascent 9, the origin y is 10.
        PointF origin = new PointF(0f, font.GetLineSpacing() - (font.GetHeight() - font.GetAscent()));

        // A fill that is absent, is not a TextRange2, or equals null falls back to
        // FillStyle.Empty; the stroke follows the same rule.
        FillStyle fill = (fillSource == null || FillStyle.AreEqual(fillSource.GetFillStyle(), (FillStyle)null)) ? FillStyle.Empty : fillSource.GetFillStyle();
        FillStyle strokeFill = (strokeSource == null || FillStyle.AreEqual(strokeSource.GetFillStyle(), (FillStyle)null)) ? FillStyle.Empty : strokeSource.GetFillStyle();

        TextLayout layout = new TextLayout(font, fill, strokeFill, origin, text, SizeF.Empty, (float)wordArt.Spacing);
        SizeF textSize = font.MeasureString(text);
        // Only x is scaled: a 200-point-wide shape whose text measures 100 gives a scaleX of 2,
        // while the height stays 1:1.
        float scaleX = width / textSize.Width;
        layout.SetTransform(new AffineMatrix(scaleX, 0f, 0f, 1f, 0f, 0f));
        if (rotation != 0f)
        {
            // The rotation is appended after the scale, so the stretched text turns about the
            // shape's center.
            layout.GetTransform().RotateAt(rotation, new PointF(width * 0.5f, height * 0.5f), System.Drawing.Drawing2D.MatrixOrder.Append);
        }

        ((IGroupBuilder)group).AddChild((ILayoutVisitor)layout);
        return group;
    }

    private static int GetFontStyle(bool bold, bool italic, bool underline)
    {
        // Combines the System.Drawing flags by OR; for example, bold with italic gives 1 | 2 = 3.
        int fontStyle = (int)FontStyle.Regular;
        if (bold)
        {
            fontStyle |= (int)FontStyle.Bold;
        }
        if (italic)
        {
            fontStyle |= (int)FontStyle.Italic;
        }
        if (underline)
        {
            fontStyle |= (int)FontStyle.Underline;
        }
        return fontStyle;
    }

    #endregion
}
