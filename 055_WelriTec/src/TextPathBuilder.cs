/*
 * Turns a shape's text-path settings into a RecordSource that holds one path drawn with the
 * shape's fill and stroke. The text is stretched to the shape's width and rotated about the
 * shape's centre. If the first check on the text fails, an empty RecordSource is returned.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextPathBuilder {
    internal static RecordSource CreateTextPath(TextShape shape) {
        FontSettings textPath = shape.ᜉ().TextPath;
        RecordSource result = new RecordSource();
        if (!__nfc31b1f59bb73ad78e1f48d5.ᜋ(textPath.ᜑ())) {
            return result;
        }
        string family = spr᳗.ᜃ(textPath.ᜑ());
        sprᤷ outline = shape.ᜇ();
        sprỒ fill = shape.ᜎ() as sprỒ;
        sprỒ stroke = outline != null ? outline.ᜌ() as sprỒ : null;
        SizeF size = shape.ᜉ().SizeInPoints;
        float width = size.Width;
        float height = size.Height;
        float rotation = (float)shape.ᜉ().Rotation;
        int style = GetFontStyle(textPath.ᜋ(), textPath.ᜇ(), textPath.ᜍ());
        // The shape's height in points is used as the font size.
        __n78d96225b269961b7392ccc8 font = ((spr᱅)__nf6048a4e50a68a6c36a34bef.ᜁ()).ᜀ(textPath.ᜈ(), height, (FontStyle)style, textPath.ᜈ());
        PointF origin = new PointF(0f, font.ᜐ() - (font.ᜎ() - font.ᜃ()));
        // A missing fill or stroke, or one that compares equal to null, falls back to ទ.
        __ne53f4610edc552145acae19b fillBrush = (fill != null && !__ne53f4610edc552145acae19b.ᜁ(fill.ᜀ(), null)) ? fill.ᜀ() : __ne53f4610edc552145acae19b.ទ;
        __ne53f4610edc552145acae19b strokeBrush = (stroke != null && !__ne53f4610edc552145acae19b.ᜁ(stroke.ᜀ(), null)) ? stroke.ᜀ() : __ne53f4610edc552145acae19b.ទ;
        __n343478abb9adc9974c654493 path = new __n343478abb9adc9974c654493(font, fillBrush, strokeBrush, origin, family, SizeF.Empty, (float)textPath.ᜎ());
        SizeF textSize = font.ᜃ(family);
        // The horizontal stretch is the shape's width divided by the measured text width, so a 200
        // pt shape holding text 50 wide gives a factor of 4.
        float scaleX = width / textSize.Width;
        path.ᜀ(new __n95f9c2cd13796c6fa2bde87e(scaleX, 0f, 0f, 1f, 0f, 0f));
        if (rotation != 0f) {
            // Rotation is appended after the stretch and turns the path about the shape's centre.
            path.ᜃ().ᜀ(rotation, new PointF(width * 0.5f, height * 0.5f), MatrixOrder.Append);
        }
        ((__n912783a362cde9bbe4555f7d)result).ᜁ((__n7e070bc9945fe1510259b571)path);
        return result;
    }

    /// <summary>
    /// Uses the System.Drawing FontStyle bits, so bold plus underline gives 1 | 4 = 5.
    /// </summary>
    private static int GetFontStyle(bool bold, bool italic, bool underline) {
        int num = 0;
        if (bold) {
            num |= 1;
        }
        if (italic) {
            num |= 2;
        }
        if (underline) {
            num |= 4;
        }
        return num;
    }
}
