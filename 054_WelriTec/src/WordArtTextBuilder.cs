/*
 * Builds WordArt as one text node rather than outlines. The font size is the shape's height. The
 * colors come from solid fill and stroke brushes, falling back to spr䎛.ផ. The text is stretched
 * horizontally to the shape width and rotated about the shape's center by the shape rotation.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;

internal class WordArtTextBuilder
{
    internal static spr䟎 BuildWordArtText(RenderContext context)
    {
        WordArt wordArt = context.method_28().WordArt;
        spr䟎 group = new spr䟎();
        // When this check on the text fails, the group is returned empty.
        if (!spr㾒.ᜎ(wordArt.Text))
        {
            return group;
        }
        string text = TextUtilities.NormalizeClosingQuotes(wordArt.Text);
        spr䎰 pen = context.method_18();
        spr䎲 fillBrush = context.method_19() as spr䎲;
        spr䎲 strokeBrush = (pen == null) ? null : (pen.ᜆ() as spr䎲);
        System.Drawing.SizeF sizeInPoints = context.method_28().SizeInPoints;
        float width = sizeInPoints.Width;
        float height = sizeInPoints.Height;
        float rotation = (float)context.method_28().Rotation;
        int fontStyle = WordArtTextBuilder.GetFontStyle(wordArt.Bold, wordArt.Italic, wordArt.Underline);
        spr䎠 font = ((spr䣁)spr䢹.ᜄ()).ᜀ(wordArt.FontFamily, height, (System.Drawing.FontStyle)fontStyle, wordArt.FontFamily);
        // The y position is font.ᜍ() minus the difference between the two font metrics in
        // brackets.
        PointF location = new PointF(0f, font.ᜍ() - (font.__ne22aa5195d3e052c35b9387e() - font.ᜎ()));
        spr䎛 fillColor = (fillBrush == null || spr䎛.ᜁ(fillBrush.ᜀ(), null)) ? spr䎛.ផ : fillBrush.ᜀ();
        spr䎛 strokeColor = (strokeBrush == null || spr䎛.ᜁ(strokeBrush.ᜀ(), null)) ? spr䎛.ផ : strokeBrush.ᜀ();
        spr䟔 textNode = new spr䟔(font, fillColor, strokeColor, location, text, System.Drawing.SizeF.Empty, (float)wordArt.Spacing);
        SizeF textSize = font.ᜂ(text);
        // Stretches the measured text to the shape width. For example, width 200 with text
        // measuring 160 gives 1.25.
        float scaleX = width / textSize.Width;
        textNode.ᜀ(new spr䎮(scaleX, 0f, 0f, 1f, 0f, 0f));
        if (rotation != 0f)
        {
            float centerX = width * 0.5f;
            float centerY = height * 0.5f;
            // Rotation is appended after the scale, about the unscaled shape center.
            textNode.__nb90eea43b1018d208bd0d121().ᜀ(rotation, new PointF(centerX, centerY), MatrixOrder.Append);
        }
        ((spr䟑)group).ᜀ(textNode);
        return group;
    }

    /// <summary>
    /// Same bits as the path builder (bold 1, italic 2, underline 4) but with no strike-through.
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
