/*
 * Builds a page layer holding one text drawing for the WordArt of the shape in config, or an empty
 * layer when the sprḬ.ᜋ check on the WordArt text fails. The font is sized to the shape height.
 * The text is stretched horizontally to the shape width, then rotated about the shape centre when
 * a rotation is set.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Fields;

internal class WordArtShapeFactory
{
    internal static PdfPageLayer CreateWordArtShape(RenderConfig config)
    {
        WordArt wordArt = config.ᜉ().WordArt;
        PdfPageLayer layer = new PdfPageLayer();
        if (!sprḬ.ᜋ(wordArt.Text))
            return layer;

        string text = sprᮧ.ᜃ(wordArt.Text);
        __ndb06d9bcfc742ff1dec43c7b styleSource = config.ᜇ();
        __n7a69c4f5cecc19c2de00df72 primaryStyle = config.ᜎ() as __n7a69c4f5cecc19c2de00df72;
        __n7a69c4f5cecc19c2de00df72 outlineStyle = null;
        if (styleSource != null)
            outlineStyle = styleSource.ᜌ() as __n7a69c4f5cecc19c2de00df72;

        SizeF size = config.ᜉ().SizeInPoints;
        float width = size.Width;
        float height = size.Height;
        float rotation = (float)config.ᜉ().Rotation;
        int style = GetFontStyleFlags(wordArt.Bold, wordArt.Italic, wordArt.Underline);
        // The shape height in points is passed as the font size, so vertical scaling stays at 1
        // below.
        __ndf9c5f253ebabc29df565b46 font = ((FontInstance)FontFactory2.ᜂ()).ᜀ(wordArt.FontFamily, height, (FontStyle)style, wordArt.FontFamily);
        PointF origin = new PointF(0.0f, font.ᜑ() - (font.ᜏ() - font.ᜃ()));

        Arrowhead primary;
        // A missing style, or one whose value Arrowhead.ᜁ matches against null, falls back to the
        // static Arrowhead.ទ; the same rule applies to the outline.
        if (primaryStyle == null || Arrowhead.ᜁ(primaryStyle.ᜀ(), null))
            primary = Arrowhead.ទ;
        else
            primary = primaryStyle.ᜀ();

        Arrowhead outline;
        if (outlineStyle == null || Arrowhead.ᜁ(outlineStyle.ᜀ(), null))
            outline = Arrowhead.ទ;
        else
            outline = outlineStyle.ᜀ();

        TextData textData = new TextData(font, primary, outline, origin, text, SizeF.Empty, (float)wordArt.Spacing);
        SizeF textSize = font.ᜃ(text);
        // Stretches the measured text to the shape width: a 200-point shape with text measuring 50
        // gives 4.
        float scaleX = width / textSize.Width;
        textData.ᜀ(new TransformMatrix(scaleX, 0.0f, 0.0f, 1f, 0.0f, 0.0f));
        // The rotation is appended after the stretch and turns about the shape centre: a 100 by 40
        // shape turns about (50, 20).
        if (rotation != 0.0f)
        {
            float centerX = width * 0.5f;
            float centerY = height * 0.5f;
            textData.ᜃ().ᜀ(rotation, new PointF(centerX, centerY), MatrixOrder.Append);
        }
        ((sprἝ)layer).ᜁ((IPaintVisitor)textData);
        return layer;
    }

    /// <summary>
    /// The bits match System.Drawing.FontStyle: Bold 1, Italic 2, Underline 4, so bold with
    /// underline gives 5.
    /// </summary>
    private static int GetFontStyleFlags(bool bold, bool italic, bool underline)
    {
        int flags = 0;
        if (bold)
            flags |= 1;
        if (italic)
            flags |= 2;
        if (underline)
            flags |= 4;
        return flags;
    }
}
