/*
 * Turns a shape's WordArt into a result object holding one text layout. If the text fails the
 * sprḨ.ᜋ check, the result is returned without a layout. Otherwise a font is chosen by family,
 * with the shape's height as its size and the bold, italic and underline flags. The fill and
 * outline come from the shape's text ranges and fall back to Document2.ទ. The layout is stretched
 * horizontally so the measured text width matches the shape width, then rotated about the shape's
 * centre.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Fields;

internal class WordArtConverter
{
    internal static __n485a3a962c001edef4762ea5 ConvertWordArt(sprῼ shape)
    {
        WordArt wordArt = shape.ᜉ().WordArt;
        __n485a3a962c001edef4762ea5 result = new __n485a3a962c001edef4762ea5();
        // When the check fails, the fresh, empty result is returned.
        if (!sprḨ.ᜋ(wordArt.Text))
        {
            return result;
        }

        string text = sprᮣ.ᜃ(wordArt.Text);
        LinePen linePen = shape.ᜇ();
        TextRange2 fillRange = shape.ᜎ() as TextRange2;
        TextRange2 lineRange;
        if (linePen == null)
        {
            lineRange = null;
        }
        else
        {
            lineRange = linePen.ᜌ() as TextRange2;
        }

        SizeF sizeInPoints = shape.ᜉ().SizeInPoints;
        float width = sizeInPoints.Width;
        float height = sizeInPoints.Height;
        float rotation = (float)shape.ᜉ().Rotation;
        int fontStyle = GetFontStyle(wordArt.Bold, wordArt.Italic, wordArt.Underline);
        __ndf9c5f253ebabc29df565b46 font = ((FontProvider)FontCache.ᜂ()).ᜀ(wordArt.FontFamily, height, (FontStyle)fontStyle, wordArt.FontFamily);
        // The vertical offset combines three font metrics as ᜑ() − (ᜏ() − ᜃ()).
        PointF position = new PointF(0f, font.ᜑ() - (font.ᜏ() - font.ᜃ()));

        Document2 fill;
        // A missing range, or one where Document2.ᜁ of its value against null holds, falls back to
        // Document2.ទ.
        if (fillRange == null || Document2.ᜁ(fillRange.ᜀ(), (Document2)null))
        {
            fill = Document2.ទ;
        }
        else
        {
            fill = fillRange.ᜀ();
        }

        Document2 outline;
        if (lineRange == null || Document2.ᜁ(lineRange.ᜀ(), (Document2)null))
        {
            outline = Document2.ទ;
        }
        else
        {
            outline = lineRange.ᜀ();
        }

        TextLayout layout = new TextLayout(font, fill, outline, position, text, SizeF.Empty, (float)wordArt.Spacing);
        SizeF textSize = font.ᜃ(text);
        // A shape 200 wide with text measured at 50 gives scaleX 4, while y keeps factor 1. A
        // measured width of 0 makes the division infinite or NaN.
        float scaleX = width / textSize.Width;
        layout.ᜀ(new TransformBuilder(scaleX, 0f, 0f, 1f, 0f, 0f));
        if (rotation != 0f)
        {
            float pX = width * 0.5f;
            float pY = height * 0.5f;
            // MatrixOrder.Append applies the rotation after the scale.
            layout.ᜃ().ᜀ(rotation, new PointF(pX, pY), MatrixOrder.Append);
        }

        ((sprἚ)result).ᜁ((ILayerVisitor)layout);
        return result;
    }

    /// <summary>
    /// The bits 1, 2 and 4 match FontStyle.Bold, Italic and Underline, so bold with underline gives
    /// 5.
    /// </summary>
    private static int GetFontStyle(bool bold, bool italic, bool underline)
    {
        int style = 0;
        if (bold)
        {
            style |= 1;
        }

        if (italic)
        {
            style |= 2;
        }

        if (underline)
        {
            style |= 4;
        }

        return style;
    }
}
