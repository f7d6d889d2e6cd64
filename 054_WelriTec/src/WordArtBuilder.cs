/*
 * Builds an AnimationTimeline holding one text layout that draws a field's WordArt text. It
 * returns an empty timeline when the sprḧ.ᜋ check on the text fails. Otherwise it makes a font
 * whose size is the shape height and whose style comes from the bold, italic and underline flags.
 * It then stretches the text horizontally to the shape width and, for a nonzero rotation, turns it
 * about the shape centre.
 */
using System.Drawing;
using WelriTec.Fields;

internal class WordArtBuilder
{
    internal static AnimationTimeline BuildWordArt(sprῸ fieldOrSymbol)
    {
        string text;
        float rotation, sizeWidth, sizeHeight;
        WordArt wordArt = fieldOrSymbol.ᜉ().WordArt;
        AnimationTimeline result = new AnimationTimeline();

        if (!sprḧ.ᜋ(wordArt.Text))
            return result;

        text = sprᮥ.ᜃ(wordArt.Text);
        var separator = fieldOrSymbol.ᜇ();
        // The as-casts give null for other types, and a null range falls back to LineStyle.ទ
        // below.
        TextRange2 pictureRange = (object)fieldOrSymbol.ᜎ() as TextRange2;
        TextRange2 separatorRange = separator != null ? (object)separator.ᜌ() as TextRange2 : null;
        SizeF size = fieldOrSymbol.ᜉ().SizeInPoints;
        sizeWidth = size.Width;
        sizeHeight = size.Height;

        rotation = (float)fieldOrSymbol.ᜉ().Rotation;
        int style = CalculateFontStyle(wordArt.Bold, wordArt.Italic, wordArt.Underline);
        var font = ((FontDescriptor)sprᯐ.ᜂ()).ᜀ(wordArt.FontFamily, sizeHeight, (FontStyle)style, wordArt.FontFamily);
        PointF location = new PointF(0, font.ᜑ() - (font.ᜏ() - font.ᜃ()));

        // ទ is also chosen when LineStyle.ᜁ reports that the range's style compares with null.
        LineStyle pictureStyle = pictureRange == null || LineStyle.ᜁ(pictureRange.ᜀ(), (LineStyle)null) ? LineStyle.ទ : pictureRange.ᜀ();
        LineStyle separatorStyle = separatorRange == null || LineStyle.ᜁ(separatorRange.ᜀ(), (LineStyle)null) ? LineStyle.ទ : separatorRange.ᜀ();
        TextLayout textLayout = new TextLayout(font, pictureStyle, separatorStyle, location, text, SizeF.Empty, (float)wordArt.Spacing);

        SizeF textSize = font.ᜃ(text);
        // Example: a 200-point-wide shape and text measuring 50 points give xScale 4; a text width
        // of 0 gives infinity.
        float xScale = sizeWidth / textSize.Width;
        textLayout.ᜀ(new ScaleTransform(xScale, 0f, 0f, 1f, 0f, 0f));

        if (rotation != 0)
        {
            // For a 200 by 50 shape the pivot is (100, 25), and Append applies the rotation after
            // the horizontal scale.
            float halfWidth = sizeWidth * 0.5f;
            float halfHeight = sizeHeight * 0.5f;

            textLayout.ᜃ().ᜀ(rotation, new PointF(halfWidth, halfHeight), System.Drawing.Drawing2D.MatrixOrder.Append);
        }

        ((IPathContainer)result).ᜁ((IAnimationTarget)textLayout);

        return result;
    }

    private static int CalculateFontStyle(bool bold, bool italic, bool underline)
    {
        // Example: bold and underline give 1 | 4 = 5.
        int style = (int)FontStyle.Regular;
        if (bold)
            style |= (int)FontStyle.Bold;

        if (italic)
            style |= (int)FontStyle.Italic;

        if (underline)
            style |= (int)FontStyle.Underline;

        return style;
    }
}
